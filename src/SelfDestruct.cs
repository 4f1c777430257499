/*
 * Destroys toDestroy once more than time seconds have built up from this component's Update calls.
 */
using UnityEngine;

[System.Serializable]
public class SelfDestruct : MonoBehaviour
{
    public float time = 0.5f;
    private float timer;
    public GameObject toDestroy;

    public virtual void Update()
    {
        timer += Time.deltaTime;
        if (!(timer <= time))
        {
            Destroy(toDestroy);
        }
    }

    public virtual void Main()
    {
    }
}
