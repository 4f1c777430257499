/*
 * Named group of aniCharacter animations with jump settings and integer sound cues.
 */
using UnityEngine;

[System.Serializable]
public class aniSetCharacter
{
    public string name;
    public aniCharacter[] animations;
    public bool jumping;
    public AnimationCurve jumpCurve;
    public float jumpHeight;
    public int[] soundCues;
}
