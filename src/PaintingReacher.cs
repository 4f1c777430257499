/*
 * On any trigger contact, entering or staying, tells GGC it is at the painting and destroys both
 * the other collider's object and this object.
 */
using UnityEngine;

[System.Serializable]
public class PaintingReacher : MonoBehaviour
{
    private GGC ggc;
    public GameObject globalFunctions;

    public virtual void Start()
    {
        ggc = (GGC)globalFunctions.GetComponent(typeof(GGC));
    }


    public virtual void OnTriggerEnter(Collider other)
    {
        this.ggc.SetAtPainting();
        Object.Destroy(other.gameObject);
        Object.Destroy(gameObject);
    }

    public virtual void OnTriggerStay(Collider other)
    {
        this.ggc.SetAtPainting();
        Object.Destroy(other.gameObject);
        Object.Destroy(gameObject);
    }

    public virtual void Main()
    {
    }
}
