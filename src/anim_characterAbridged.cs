using UnityEngine;

/// <summary>
/// Plays frame animations from sprite sheets on its quad. Each set's first animation holds the
/// sheet: framesPerRow cells a row, frames cells in all, played at fps. Frames count from 1.
/// </summary>
[System.Serializable]
public class anim_characterAbridged : MonoBehaviour
{
    public aniSetCharacter[] sets;
    public int currentFrame = 1;
    private aniSetCharacter currentSet;
    private bool playing = false;
    private float frameTimer = 0;
    private string thenSet;
    private GameObject lastShotObject;
    private GameObject lastShotReplacement;

    /// <summary>
    /// Shows the current frame of the current set, the first set at first. Callers run it from
    /// their own Awake or Start, and it may run more than once.
    /// </summary>
    public virtual void Initialize()
    {
        if (currentSet == null) currentSet = sets[0];
        ShowFrame();
    }

    /// <summary>
    /// Keeps the frame and whether it plays.
    /// </summary>
    public virtual void SwitchSet(string setName)
    {
        currentSet = System.Array.Find(sets, s => s.name == setName);
        ShowFrame();
    }

    public virtual void GoToAndStop(int frame)
    {
        playing = false;
        currentFrame = frame;
        ShowFrame();
    }

    public virtual void Stop()
    {
        playing = false;
    }

    /// <summary>
    /// Plays the set once from frame 1 at its fps, then shows the first frame of nextSet.
    /// </summary>
    public virtual void SetPlayOneShot(string setName, string nextSet)
    {
        thenSet = nextSet;
        lastShotObject = null;
        Play(setName);
    }

    /// <summary>
    /// Plays the set once; after its last frame go gives way to a copy of replacementPrefab, named
    /// "s", in go's place and mirroring.
    /// </summary>
    public virtual void SetPlayLastShot(string setName, GameObject go, GameObject replacementPrefab)
    {
        thenSet = null;
        lastShotObject = go;
        lastShotReplacement = replacementPrefab;
        Play(setName);
    }

    private void Play(string setName)
    {
        SwitchSet(setName);
        GoToAndStop(1);
        frameTimer = 0;
        playing = true;
    }

    public virtual void Update()
    {
        if (!playing) return;
        aniCharacter anim = currentSet.animations[0];
        frameTimer += Time.deltaTime;
        while (playing && frameTimer >= 1f / anim.fps)
        {
            frameTimer -= 1f / anim.fps;
            if (currentFrame < anim.frames)
            {
                currentFrame++;
                ShowFrame();
            }
            else if (lastShotObject != null)
            {
                playing = false;
                GameObject s = (GameObject)Instantiate(lastShotReplacement, lastShotObject.transform.position, lastShotObject.transform.rotation);
                s.name = "s";
                s.transform.localScale = lastShotObject.transform.localScale;
                Destroy(lastShotObject);
            }
            else
            {
                SwitchSet(thenSet);
                GoToAndStop(1);
            }
        }
    }

    /// <summary>
    /// Gives the quad's renderer the set's sheet, and the offset and scale of the current cell
    /// (flipped in x for a mirrored set). Rows run from the top of the sheet.
    /// </summary>
    private void ShowFrame()
    {
        aniCharacter anim = currentSet.animations[0];
        int rows = (anim.frames + anim.framesPerRow - 1) / anim.framesPerRow;
        int cell = currentFrame - 1;
        float width = 1f / anim.framesPerRow, height = 1f / rows;
        float x = (cell % anim.framesPerRow) * width;
        Material material = renderer.material;
        material.mainTexture = anim.textureMaterial.mainTexture;
        material.mainTextureScale = new Vector2(anim.mirrored ? -width : width, height);
        material.mainTextureOffset = new Vector2(anim.mirrored ? x + width : x, 1f - (cell / anim.framesPerRow + 1) * height);
    }

    public virtual void Main()
    {
    }
}
