/*
 * Plays the last "fall" shot on the quad's anim_characterAbridged and asks GGC to spawn props at
 * offsets given in the quad's local space. One shoe and a stick spawn in Start, and a second shoe
 * spawns once the animation first reaches frame 7.
 */
using UnityEngine;

[System.Serializable]
public class FallAnim : MonoBehaviour
{
    private anim_characterAbridged anim;
    public GameObject quad;
    public GameObject replacementPrefab;
    private Vector3 shoe2Pos = new Vector3(-0.4169446f, -0.24f, -0.03673419f);
    private float shoe2Ang = 167.7f;
    private Vector3 shoe1Pos = new Vector3(-0.462165f, -0.1826513f, -0.03673419f);
    private float shoe1Ang = 233.7f;
    private GGC ggc;
    private Vector3 stickPosRight = new Vector3(0.1852711f, 0.2911944f, -0.036f);
    private float stickAngRight = 315f;
    private Vector3 stickPosLeft = new Vector3(0.249886f, -0.1314216f, -0.036f);
    private float stickAngLeft = 234f;
    private GameObject shoe;
    private bool spawnedShoe = false;

    public virtual void Start()
    {
        ggc = (GameObject.Find("GlobalFunctions").GetComponent(typeof(GGC)) as GGC);
        anim = (quad.GetComponent(typeof(anim_characterAbridged)) as anim_characterAbridged);
        anim.Initialize();
        anim.SetPlayLastShot("fall", gameObject, replacementPrefab);
        // TransformPoint turns the fixed quad-local offsets into world positions, so the props
        // land where the quad sits however it is moved, rotated or scaled.
        ggc.SpawnShoe1(quad.transform.TransformPoint(shoe1Pos), shoe1Ang);
        ggc.SpawnStick(quad.transform.TransformPoint(stickPosRight), quad.transform.TransformPoint(stickPosLeft));
    }

    public virtual void Update()
    {
        // The flag lets the second shoe spawn once even when frame 7 lasts over several Update
        // calls.
        if ((spawnedShoe != true))
        {
            if (anim.currentFrame == 7)
            {
                ggc.SpawnShoe2(quad.transform.TransformPoint(shoe2Pos), shoe2Ang);
                spawnedShoe = true;
            }
        }
    }

    public virtual void Main()
    {
    }
}
