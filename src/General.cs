/*
 * Animates a general's head. TalkForSeconds runs as a coroutine that sets talking and swaps
 * anim_characterAbridged frames at random every frameTime. Update reads talking to either sway the
 * object about Z along headMoveCurve or ease it back to identity. Subtitles starts TalkForSeconds
 * on this object for each phrase, and StopTalking ends every coroutine here and returns to the
 * first idle frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class General : MonoBehaviour
{
    private anim_characterAbridged anim;
    public GameObject generalHead;
    public GameObject globalFunctions;
    private GGC ggc;
    private Subtitles subtitles;
    public float moveBackSpeed = 3f;
    public AnimationCurve headMoveCurve;
    private float moveTimer = 0;
    public float moveTime = 2.5f;
    public float headMoveAngle = 5f;
    private bool talking = false;
    public float frameTime = .2f;

    public virtual void Awake()
    {
        // Initialize runs in Awake so anim, ggc and subtitles are set before other scripts' Start
        // methods call into this one.
        Initialize();
    }

    public virtual void Initialize()
    {
        anim = (generalHead.GetComponent(typeof(anim_characterAbridged)) as anim_characterAbridged);
        anim.Initialize();
        ggc = (globalFunctions.GetComponent(typeof(GGC)) as GGC);
        subtitles = (globalFunctions.GetComponent(typeof(Subtitles)) as Subtitles);
    }

    public virtual void Update()
    {
        if (!talking)
        {
            // Slerp by moveBackSpeed times deltaTime eases back toward identity each frame.
            // Resetting moveTimer makes the next talk begin the sway at the curve's start.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.identity, moveBackSpeed * Time.deltaTime);
            moveTimer = 0;
        }
        else
        {
            // With the defaults, 1.25 seconds into the 2.5 second cycle samples the curve at 0.5,
            // then multiplies by 5 degrees.
            float rot = headMoveAngle * headMoveCurve.Evaluate(moveTimer / moveTime);
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, rot);
            moveTimer += Time.deltaTime;
            if (moveTimer > moveTime)
            {
                moveTimer = 0;
            }
        }
    }

    public virtual IEnumerator TalkForSeconds(float seconds, bool isMeinFuehrer)
    {
        talking = true;
        float timer = 0;
        int rnd = 20;
        // Both start outside the random range, so the first step draws, and its draw always
        // passes the repeat check.
        int rndPrev = 20;
        int maxTries = 500;
        int tries = 0;
        string talkAnim = "talk";
        // Random.Range with int bounds excludes the max, so talk draws are 1 to 5 and meinFuehrer
        // draws are 1 to 4.
        int rndMax = 6;
        if (isMeinFuehrer)
        {
            talkAnim = "meinFuehrer";
            rndMax = 5;
        }
        timer = 0;
        while (timer < seconds)
        {
            tries = 0;
            // Redraws until the frame differs from the previous one, capped at maxTries draws so a
            // range of one value cannot loop forever.
            while (rnd == rndPrev && tries < maxTries)
            {
                rnd = UnityEngine.Random.Range(1, rndMax);
                tries++;
            }
            rndPrev = rnd;
            if (!isMeinFuehrer)
            {
                // A draw of 1 to 4 shows that talk frame, while a draw of 5 shows the first idle
                // frame instead.
                if (rnd <= 4)
                {
                    anim.SwitchSet(talkAnim);
                    anim.GoToAndStop(rnd);
                }
                else
                {
                    anim.GoToAndStop(1);
                    anim.SwitchSet("idle");
                }
            }
            else
            {
                anim.SwitchSet(talkAnim);
                anim.GoToAndStop(rnd);
            }
            yield return new WaitForSeconds(frameTime);
            timer += frameTime;
        }
        anim.GoToAndStop(1);
        anim.SwitchSet("idle");
        talking = false;
    }

    public virtual void StopTalking()
    {
        anim.GoToAndStop(1);
        anim.SwitchSet("idle");
        talking = false;
        StopAllCoroutines();
    }

    public virtual void BeShocked()
    {
    }

    public virtual void BeNormal()
    {
    }

    public virtual void Say(Phrase phrase)
    {
        StartCoroutine(TalkForSeconds(phrase.audioClip.length, false));
    }

    public virtual void Main()
    {
    }
}
