/*
 * Serializable data for one billboard animation sheet: material, resolution, frame grid and rate,
 * arm position and rotation arrays, and mirroring.
 */
using UnityEngine;

[System.Serializable]
public class aniCharacter
{
    public BillboardSide side;
    public string name;
    public Material textureMaterial;
    public int resolution;
    public int framesPerRow;
    public int frames;
    public int fps;
    public Vector3[] armPositions;
    public Vector3[] armRotations;
    public Vector3[] armPositions2;
    public bool mirrored = false;
}
