/*
 * Plays a general's spoken lines. Phrase pairs an audio clip with its text, Speech lists Phrases,
 * and CharacterSpeech groups Speech arrays by situation. SetGeneral picks the General, AudioSource
 * and CharacterSpeech for a world and must run before any Say method. SaySpeech plays each clip,
 * shows its text and makes the General talk for the clip's length. Stop cancels a running speech
 * by setting stopTalkingPlease and flipping speechState, which SaySpeech checks around each wait.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Phrase
{
    public AudioClip audioClip;
    public string text;
}

[System.Serializable]
public class Speech
{
    public Phrase[] phrases;
}

[System.Serializable]
public class CharacterSpeech
{
    public Speech[] introductions;
    public Speech[] introductionsStage2;
    public Speech[] successResponses;
    public Speech[] failureResponses;
    public Speech[] successiveIntroductions;
}

[System.Serializable]
public class Subtitles : MonoBehaviour
{
    public Component ggc;
    public GUIText subtitlesText;
    private General general;
    public GameObject[] generalHeadBase;
    private AudioSource audioSource;
    public Speech[] meinFuehrer;
    public Speech[] wasZum;
    public CharacterSpeech generalSpeech;
    public CharacterSpeech generalSpeechSpeech;
    public CharacterSpeech actualGeneralSpeech;
    public CharacterSpeech epilogueSpeech;
    private float afterSpeechTextTime = 1;
    private CharacterSpeech currentCharSpeech;

    /// <summary>
    /// Because currentIndex is static, every Subtitles instance shares the position in sequential
    /// intros and success responses.
    /// </summary>
    [System.NonSerialized]
    public static int currentIndex = 0;

    [System.NonSerialized]
    public static int state;
    private bool sayingSpeech = false;
    private bool speechState;
    private bool stopTalkingPlease;
    private float timer = -1;
    private float currentTime = 2;

    public virtual void SayCurrentStatePhrase()
    {
        stopTalkingPlease = false;
        // Any state other than 0, 1 or 3, including 2, says nothing.
        switch (state)
        {
            case 0:
                SayIntro();
                break;
            case 1:
                SayIntroStage2();
                break;
            case 3:
                SayRandomIntro();
                break;
        }
    }

    public virtual void StartTimer()
    {
        timer = 0;
    }

    public virtual void StopTimer()
    {
        timer = -1;
    }

    public virtual void SayMeinFuehrer()
    {
        Stop();
        StopAllCoroutines();
        stopTalkingPlease = false;
        // Random.Range with int bounds excludes the max, so every entry can be picked. An empty
        // array throws when indexed.
        StartCoroutine(SaySpeech(meinFuehrer[UnityEngine.Random.Range(0, meinFuehrer.Length)], true));
    }

    public virtual void SayWasZum()
    {
        Stop();
        StopAllCoroutines();
        stopTalkingPlease = false;
        StartCoroutine(SaySpeech(wasZum[UnityEngine.Random.Range(0, wasZum.Length)], true));
    }

    public virtual void SayIntro()
    {
        if (currentIndex < currentCharSpeech.introductions.Length)
        {
            stopTalkingPlease = false;
            StartCoroutine(SaySpeech(currentCharSpeech.introductions[currentIndex], false));
            currentIndex++;
        }
        else
        {
            // Once the introductions run out, the index rewinds to 0 only in world 0. Other worlds
            // stay silent here until SetGeneral resets it.
            if (GGC.currentWorldIndex == 0)
            {
                currentIndex = 0;
            }
        }
    }

    public virtual void SayRandomIntro()
    {
        StartCoroutine(SaySpeech(currentCharSpeech.introductions[UnityEngine.Random.Range(0, currentCharSpeech.introductions.Length)], false));
    }

    public virtual void SayIntroStage2()
    {
        if (currentIndex < currentCharSpeech.introductionsStage2.Length)
        {
            StartCoroutine(SaySpeech(currentCharSpeech.introductionsStage2[currentIndex], false));
            currentIndex++;
        }
    }

    public virtual void SaySuccess(bool rnd)
    {
        if (rnd)
        {
            StartCoroutine(SaySpeech(currentCharSpeech.successResponses[UnityEngine.Random.Range(0, currentCharSpeech.successResponses.Length)], false));
        }
        else
        {
            // Sequential success responses share currentIndex with the intros, so each one moves
            // the other's position forward.
            if (currentIndex < currentCharSpeech.successResponses.Length)
            {
                stopTalkingPlease = false;
                StartCoroutine(SaySpeech(currentCharSpeech.successResponses[currentIndex], false));
                currentIndex++;
            }
        }
    }

    public virtual void SayFailure()
    {
        // sayingSpeech turns true only after SaySpeech's 0.3 second pause, so a failure called
        // during that pause still cuts in.
        if (!sayingSpeech)
        {
            Stop();
            StopAllCoroutines();
            stopTalkingPlease = false;
            StartCoroutine(SaySpeech(currentCharSpeech.failureResponses[UnityEngine.Random.Range(0, currentCharSpeech.failureResponses.Length)], false));
        }
    }

    public virtual IEnumerator SaySpeech(Speech speech, bool isMeinFuehrer)
    {
        // Captures the current token. Stop flips the field, so a mismatch later means this
        // coroutine was replaced and must not touch the subtitle box.
        bool speechState = this.speechState;
        general.StopTalking();
        audioSource.Stop();
        subtitlesText.gameObject.SetActive(false);
        // Shows the subtitle only after a 0.3 second pause, and only if nothing stopped the speech
        // during setup or during the pause.
        if (((!stopTalkingPlease) && (speechState == this.speechState)))
        {
            yield return new WaitForSeconds(0.3f);
        }
        if (((!stopTalkingPlease) && (speechState == this.speechState)))
        {
            sayingSpeech = true;
            subtitlesText.gameObject.SetActive(true);
        }
        int i = 0;
        while (i < speech.phrases.Length && ((!stopTalkingPlease) && (speechState == this.speechState)))
        {
            // TalkForSeconds runs on the General's own coroutine list, so general.StopTalking ends
            // it without touching this coroutine.
            general.StartCoroutine(general.TalkForSeconds(speech.phrases[i].audioClip.length, isMeinFuehrer));
            audioSource.Stop();
            audioSource.PlayOneShot(speech.phrases[i].audioClip);
            subtitlesText.text = speech.phrases[i].text;
            if (!stopTalkingPlease)
            {
                yield return new WaitForSeconds(speech.phrases[i].audioClip.length);
            }
            i += 1;
        }
        if ((!stopTalkingPlease) && (speechState == this.speechState))
        {
            // Keeps the last line visible for afterSpeechTextTime before hiding it, unless a stop
            // during that pause handed the box to another speech.
            yield return new WaitForSeconds(afterSpeechTextTime);
        }
        if ((!stopTalkingPlease) && (speechState == this.speechState))
        {
            subtitlesText.gameObject.SetActive(false);
            sayingSpeech = false;
        }
        stopTalkingPlease = false;
    }

    public virtual void Stop()
    {
        general.StopTalking();
        audioSource.Stop();
        stopTalkingPlease = true;
        // Flipping the token cancels any running SaySpeech, even one already past its
        // stopTalkingPlease check.
        speechState = !speechState;
        sayingSpeech = false;
        subtitlesText.gameObject.SetActive(false);
    }

    public virtual void Initialize()
    {
        SetGeneral(0);
    }

    public virtual void SetGeneral(int worldIndex)
    {
        currentIndex = 0;
        general = (generalHeadBase[worldIndex].GetComponent(typeof(General)) as General);
        audioSource = (generalHeadBase[worldIndex].GetComponent(typeof(AudioSource)) as AudioSource);
        // An index outside 0 to 3 still switches General and AudioSource but keeps the previous
        // CharacterSpeech. generalHeadBase needs an entry for each world.
        switch (worldIndex)
        {
            case 0:
                currentCharSpeech = generalSpeech;
                break;
            case 1:
                currentCharSpeech = generalSpeechSpeech;
                break;
            case 2:
                currentCharSpeech = actualGeneralSpeech;
                break;
            case 3:
                currentCharSpeech = epilogueSpeech;
                break;
        }
    }

    public virtual void SetEpilogue()
    {
        SetTime(5f);
        // A timer just under the currentTime of 5 makes SayCurrentStatePhrase fire within a frame
        // or two.
        timer = 4.99f;
    }

    public virtual void SetTime(float setTo)
    {
        currentTime = setTo;
    }

    public virtual void Update()
    {
        // A negative timer means stopped. Once started, the first phrase fires after currentTime,
        // 2 by default, and later ones every 10 seconds, because currentTime is set to 10 after
        // each.
        if (!(timer < 0))
        {
            if (timer > currentTime)
            {
                timer = 0;
                SayCurrentStatePhrase();
                currentTime = 10;
            }
            timer += Time.deltaTime;
        }
    }

    public virtual void Main()
    {
    }
}
