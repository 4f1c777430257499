using UnityEngine;

[System.Serializable]
public class CrowdPersonJump : MonoBehaviour
{
    private Component ggc;
    public GameObject globalFunctions;
    private float origPos;
    public float timer;
    private float maxJumpHeight = 2f;
    private float jumpTime = 0.7f;
    private float amount;
    private float speed = 1f;

    public virtual void Start()
    {
        ggc = (((GameObject)globalFunctions).GetComponent(typeof(GGC)) as GGC);
        origPos = ((UnityEngine.Component)((MonoBehaviour)this).transform).transform.localPosition.y;
    }

    public virtual void Update()
    {
        if (GGC.crowdJumpOn)
        {
            // The jump strength comes from GGC by x position. Both the jump speed and its height
            // scale with it.
            amount = ((GGC)ggc).GetJumpAmount(((UnityEngine.Component)((MonoBehaviour)this).transform).transform.localPosition.x);
            ((UnityEngine.Component)((MonoBehaviour)this).transform).transform.localPosition = new Vector3(((UnityEngine.Component)((MonoBehaviour)this).transform).transform.localPosition.x, origPos + ((GGC)ggc).crowdJumpCurve.Evaluate(timer / jumpTime) * maxJumpHeight * amount + amount * .1f * maxJumpHeight, ((UnityEngine.Component)((MonoBehaviour)this).transform).transform.localPosition.z);
            // The timer advances faster for a larger amount and wraps every jumpTime.
            timer = Mathf.Repeat(timer + Time.deltaTime * amount * speed, jumpTime);
        }
        else
        {
            ((UnityEngine.Component)((MonoBehaviour)this).transform).transform.localPosition = new Vector3(((UnityEngine.Component)((MonoBehaviour)this).transform).transform.localPosition.x, origPos, ((UnityEngine.Component)((MonoBehaviour)this).transform).transform.localPosition.z);
        }
    }

    public virtual void Main()
    {
    }
}
