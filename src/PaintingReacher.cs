using UnityEngine;

[System.Serializable]
public class PaintingReacher : MonoBehaviour
{
    private Component ggc;
    public GameObject globalFunctions;

    public virtual void Start()
    {
        ggc = ((UnityEngine.Component)globalFunctions.GetComponent(typeof(GGC)));
    }


    /// <summary>
    /// Touching it marks the painting reached and destroys both objects. OnTriggerStay repeats this
    /// for a collider that was already inside.
    /// </summary>
    public virtual void OnTriggerEnter(Collider other)
    {
        ((GGC)this.ggc).SetAtPainting();
        Object.Destroy((Object)((Component)other).gameObject);
        Object.Destroy((Object)((Component)this).gameObject);
    }

    public virtual void OnTriggerStay(Collider other)
    {
        ((GGC)this.ggc).SetAtPainting();
        Object.Destroy((Object)((Component)other).gameObject);
        Object.Destroy((Object)((Component)this).gameObject);
    }

    public virtual void Main()
    {
    }
}
