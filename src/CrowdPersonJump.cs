/*
 * Moves an object's local Y up and down while the static GGC.crowdJumpOn flag is set, scaling both
 * height and speed by an amount GGC computes from the object's local X. When the flag is off, the
 * object drops back to the Y captured in Start.
 */
using UnityEngine;

[System.Serializable]
public class CrowdPersonJump : MonoBehaviour
{
    private GGC ggc;
    public GameObject globalFunctions;
    private float origPos;
    public float timer;
    private float maxJumpHeight = 2f;
    private float jumpTime = 0.7f;
    private float amount;
    private float speed = 1f;

    public virtual void Start()
    {
        ggc = (globalFunctions.GetComponent(typeof(GGC)) as GGC);
        origPos = transform.localPosition.y;
    }

    public virtual void Update()
    {
        if (GGC.crowdJumpOn)
        {
            amount = ggc.GetJumpAmount(transform.localPosition.x);
            // Height is the curve value at the cycle fraction times maxJumpHeight times amount,
            // plus a steady lift of 0.1 times maxJumpHeight times amount. With amount 1 and the
            // curve at 0, the object still sits 0.2 above origPos.
            transform.localPosition = new Vector3(transform.localPosition.x, origPos + ggc.crowdJumpCurve.Evaluate(timer / jumpTime) * maxJumpHeight * amount + amount * .1f * maxJumpHeight, transform.localPosition.z);
            timer = Mathf.Repeat(timer + Time.deltaTime * amount * speed, jumpTime);
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, origPos, transform.localPosition.z);
        }
    }

    public virtual void Main()
    {
    }
}
