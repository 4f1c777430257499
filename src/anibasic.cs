/*
 * Serializable settings for a simple animation: side, material, frame data, collider scale and
 * sound cues.
 */
using UnityEngine;

[System.Serializable]
public class anibasic
{
    public BillboardSide side;
    public string name;
    public Material textureMaterial;
    public int resolution;
    public int frames;
    public int fps;
    public Vector2 ColliderScale;
    public int[] SoundCues;
}
