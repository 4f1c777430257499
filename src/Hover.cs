/*
 * Sets local Y to height times curve, sampling the curve from 0 up to 2 over each loop of time
 * seconds.
 */
using UnityEngine;

[System.Serializable]
public class Hover : MonoBehaviour
{
    public AnimationCurve curve;
    public float time = 3f;
    private float timer;
    public float height = 1f;

    public virtual void Update()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, height * curve.Evaluate(2 * (timer / time)), transform.localPosition.z);
        timer = Mathf.Repeat(timer + Time.deltaTime, time);
    }

    public virtual void Main()
    {
    }
}
