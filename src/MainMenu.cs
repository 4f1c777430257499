/*
 * Sets each layer's local X to its maxX entry times one shared curve value that loops every time
 * seconds. maxX needs at least as many entries as layer.
 */
using UnityEngine;

[System.Serializable]
public class MainMenu : MonoBehaviour
{
    public Transform[] layer;
    public float[] maxX;
    public AnimationCurve curve;
    private float timer = 0;
    public float time = 5;

    public virtual void Update()
    {
        for (int i = 0; i < layer.Length; i++)
        {
            layer[i].localPosition = new Vector3(maxX[i] * curve.Evaluate(timer / time), layer[i].localPosition.y, layer[i].localPosition.z);
        }
        timer = Mathf.Repeat(timer + Time.deltaTime, time);
    }

    public virtual void Main()
    {
    }
}
