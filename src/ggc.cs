/*
 * Runs a Unity game's flow through world indices 0 to 3: a painting stage (0), a timed crowd stage
 * (1), a map stage (2) and an ending (3), plus a main-menu mode chosen by isMainMenu. SetWorld
 * shows a click-through intro, activates the matching world object and starts that stage.
 * Finishing a painting or map goes through FinishCurrentLevel, which scores bonuses with
 * ListBonusesAndCollapse and then loads the next level or world. Calls into the subtitles,
 * controls and general components are made by member name at runtime through CallDynamic,
 * SetDynamic and GetDynamic. Static fields such as currentWorldIndex, blockControls,
 * currentSettings and draggingSlider hold state that other scripts also read.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] public class GGC : MonoBehaviour
{
    /// <summary>
    /// Bonus catalogue indexed by the type numbers passed to AddBonus; ListBonusesAndCollapse reads
    /// each entry's index, points and per-language names. Types 0 and 6 are scored from computed
    /// time and accuracy values, not from their counts.
    /// </summary>
    public Bonus[] bonusTypes;
    /// <summary>
    /// Starts at -1 so that the first SetWorld call, even SetWorld(0), sees a change and runs the
    /// full intro sequence.
    /// </summary>
    [System.NonSerialized] public static int currentWorldIndex = -1;
    public GameObject[] worlds;
    /// <summary>
    /// Static so that other scripts can read the data of the loaded map; LoadMap replaces it.
    /// </summary>
    [System.NonSerialized] public static Map currentMap;
    [System.NonSerialized] public static Map currentPainting;

    /// <summary>
    /// Read by ReloadMap to reload the same map and by FinishCurrentLevel to choose the next one.
    /// </summary>
    int currentMapIndex = 0;
    public Map[] maps;
    public Map[] paintings;
    /// <summary>
    /// Instance of the current map prefab; LoadMap destroys it before spawning the next.
    /// </summary>
    public GameObject currentMapGO;
    /// <summary>
    /// LoadPainting reads this object's position before destroying it, so a placed instance must be
    /// assigned before the first load, and each new painting spawns where the previous one stood.
    /// </summary>
    public GameObject currentPaintingGO;
    public Transform currentPaintingColliders;

    public Component subtitles;

    public Transform camStruct;
    /// <summary>
    /// Both arrays are indexed by world index in SetWorld (local x and world y of camStruct), so
    /// each needs one entry per world.
    /// </summary>
    public float[] camStructPos;
    public float[] camStructPosY;

    public Settings defaultSettings;
    /// <summary>
    /// Holds language and volume; the language value indexes every per-language array here (intro,
    /// outro, bonus names, controls text).
    /// </summary>
    [System.NonSerialized] public static Settings currentSettings;

    /// <summary>
    /// One entry per world index; SetWorld takes the General component from the entry for the world
    /// being entered.
    /// </summary>
    public GameObject[] generalHeadBase;
    Component general;
    Component controls;

    int totalScore = 0;

    /// <summary>
    /// Bonus type indices collected during a level and counted when the level is tallied.
    /// </summary>
    UnityScript.Lang.Array bonuses;

    public GUIText totalScoreText;

    public GUIText outroText;
    public GUIText outroScore;
    public TextAsset[] outroTextAssets;
    public GameObject outro;
    public GameObject outroTexts;

    public GameObject mapFrameNormal;
    public GameObject mapFrameWide;

    /// <summary>
    /// Both arrays are indexed first by world index, then by language through their y member.
    /// </summary>
    public Strings[] introTitles;
    public TextAssets[] introTextAssets;
    public GameObject introTitleText;
    public GameObject introText;
    public GameObject introTextWide;
    public GameObject photos;
    public GameObject introClickCollider;
    public GameObject clickToContinue;
    public GameObject mouseRecommended;
    public GameObject aGameBy;

    /// <summary>
    /// StartGame loads these after SetWorld(0), so only startingPainting is used on a normal start.
    /// </summary>
    public int startingMap = 0;
    public int startingPainting = 0;

    // ENDING
    public AudioClip musicEnding;

    /// <summary>
    /// Map instances are parented here at zero local position; SetWorld deactivates it in world 3.
    /// </summary>
    public Transform mapsParent;

    /// <summary>
    /// In the game scene this starts StartGame; in the menu scene it shows the mouse hint over a
    /// fully black screen until Update sees the first key or button press.
    /// </summary>
    public void Start()
    {
        if(!isMainMenu)
        {
            CallDynamic(subtitles, "Initialize");
            // Cached from world 0's head; SetWorld replaces it for each world it enters.
            general = (General)generalHeadBase[0].GetComponent(typeof(General));
            controls = (ControlsB)player.GetComponent(typeof(ControlsB));
            StartCoroutine(StartGame());
        }
        else
        {
            mouseRecommended.SetActive(true);
            blackScreen.renderer.material.SetFloat("_Timer", 1);
            isBlack = true;
            LoadSettings();
        }
    }

    /// <summary>
    /// The scene change waits for the full fade so it happens behind a black screen.
    /// </summary>
    public IEnumerator StartGameFromMenu()
    {
        yield return StartCoroutine(FadeToBlack());

        Application.LoadLevel(1);
    }

    public IEnumerator StartGame()
    {
        // Must run before SetWorld, which reads currentSettings.language for the intro texts.
        LoadSettings();

        // Waits for the whole world 0 intro, including the click, before resetting score state.
        yield return StartCoroutine(SetWorld(0));

        SetSliderToVolume();

        // Both lists must exist before AddBonus or AddScoreText is called.
        bonuses = new UnityScript.Lang.Array();
        scoreTexts = new UnityScript.Lang.Array();
        totalScore = 0;
        totalScoreText.text = totalScore.ToString();
        outro.SetActive(false);
        outroTexts.SetActive(false);

        if(currentWorldIndex == 2) LoadMap(startingMap);
        else if(currentWorldIndex == 0) LoadPainting(startingPainting);

        blockControls = false;
    }

    /// <summary>
    /// Plays the ending music once, stops subtitles, marks gameEnded so Update stops the screen
    /// shakes, and shows the outro text and final score. After a one-second pause, any key or mouse
    /// button returns to scene 0.
    /// </summary>
    public IEnumerator EndGame()
    {
        musicAudioSource.clip = musicEnding;
        musicAudioSource.Play();
        musicAudioSource.loop = false;

        CallDynamic(subtitles, "Stop"); CallDynamic(subtitles, "StopTimer");

        blockControls = true; gameEnded = true;

        // Outro text is chosen by the current language index.
        outroText.text = outroTextAssets[currentSettings.language].text; 
        outroScore.text = totalScore.ToString(); 

        outro.SetActive(true); outroTexts.SetActive(true);

        yield return new WaitForSeconds(1);

        while(!Input.anyKey) yield return new WaitForEndOfFrame();

        Application.LoadLevel(0);
    }

    public void ReloadCurrent()
    {
        // World 1 has no level to reload here; Topple restarts that round through ResetCrowd. Any
        // other index does nothing.
        switch(currentWorldIndex) 
        {
			case 0:
				ReloadPainting();
				break;
            case 1:
                break;
            case 2:
                ReloadMap();
                break;
        }
    }

    public void ReloadMap()
    {
        LoadMap(currentMapIndex);
    }

    /// <summary>
    /// Replaces the map instance with maps[mapIndex], resets subtitle state for maps after the
    /// first, picks the wide or normal frame from the map data and resets the controls' time. Index
    /// 0 leaves subtitles to SetWorld's own setup.
    /// </summary>
    public void LoadMap(int mapIndex)
    {
        // Only the last map turns on randomMoveOn; with five maps that is index 4.
        if(mapIndex == maps.Length - 1) SetDynamic(controls, "randomMoveOn", true);
        else SetDynamic(controls, "randomMoveOn", false);

        if(mapIndex > 0) 
        {
            SetDynamic(subtitles, "state", 0);
            CallDynamic(subtitles, "StopTimer");
            SetDynamic(subtitles, "currentIndex", mapIndex);
        }

        Destroy(currentMapGO);

        currentMap = maps[mapIndex];
        currentMapIndex = mapIndex;
        // Spawned at the origin and then reparented, so its final place is the origin of
        // mapsParent.
        currentMapGO = (GameObject)(Instantiate(currentMap.mapPrefab, Vector3.zero, Quaternion.identity));
        currentMapGO.transform.parent = mapsParent;
        currentMapGO.transform.localPosition = Vector3.zero;

        // Exactly one of the two frames is active, according to currentMap.wide.
        mapFrameWide.SetActive(currentMap.wide);
        mapFrameNormal.SetActive(!currentMap.wide);

        CallDynamic(controls, "ResetTime");
    }

    int currentPaintingIndex = 0;
    [System.NonSerialized] public static float currentAccuracy = 0f;
    Vector3 paintingPos;

    public Transform paintingsParent;

    /// <summary>
    /// Accuracy is cleared after the reload, so the retry starts from 0.
    /// </summary>
    public void ReloadPainting()
    {
        LoadPainting(currentPaintingIndex);
        currentAccuracy = 0f;
    }

    public void LoadPainting(int paintingIndex)
    {
        // Painting 0 leaves playerAtPainting unchanged; SetAtPainting is what sets it there.
        if(paintingIndex > 0) 
        {
            playerAtPainting = true;
            SetDynamic(subtitles, "state", 0);
            CallDynamic(subtitles, "StopTimer");
        }

        paintingPos = currentPaintingGO.transform.position;
        Destroy(currentPaintingGO);

        currentPainting = paintings[paintingIndex];
        currentPaintingIndex = paintingIndex;
        // Keeps the old instance's position but uses identity rotation, then reparents while
        // keeping the world position.
        currentPaintingGO = (GameObject)(Instantiate(currentPainting.mapPrefab, paintingPos, Quaternion.identity));
        currentPaintingGO.transform.parent = paintingsParent;

        // Transform.Find returns null when the new instance has no child named "colliders".
        currentPaintingColliders = currentPaintingGO.transform.Find("colliders");

        CallDynamic(controls, "ResetTime");
    }


    // LEVEL-SPECIFIC

    public AnimationCurve crowdJumpCurve;
    public GameObject upperBody;
    public GameObject head;
    public AnimationCurve crowdPosCurve;
    float upperBodyMaxAngle = 30f;
    float upperBodyAngleActual;
    /// <summary>
    /// Divides the head's local x so that a value at this distance maps to 1 before clamping.
    /// </summary>
    float headMaxPos = 2.172282f;
    float crowdPleasure = 0f; 
    float crowdPleasureBaseRate = 20f; 
    /// <summary>
    /// -1 means the crowd round is not running; Update advances it only while it is 0 or more.
    /// </summary>
    float crowdTimer = -1.0f; 
    public float world1Time = 30f;
    /// <summary>
    /// Converts the normalized crowd position into a world x in GetJumpAmount.
    /// </summary>
    float maxCrowdPos = 8.593644f;

    public Transform testTrans;

    [System.NonSerialized] public static bool crowdJumpOn;

    float crowdPleasureScoreAmount = 0f;
    bool breakWorld1Start = false;
    /// <summary>
    /// Remaining intro countdown, written each frame by StartWorld1 so that ResetCrowd can wait out
    /// the rest.
    /// </summary>
    float world1StartTime = 22.0f;
    bool resettingCrowd = false;

    float crowdBasePitch = 0.5f;

    public AnimationCurve screenShakeCurve;
    float screenShakeBaseTime = 2.5f;
    public Transform camStructUber;

    float screenShakeStrength = 0.04f;

    public AudioSource camAudioSource;
    public AudioClip explosion;
    public AudioClip balloonPop;

    public GameObject last3Worlds;

    /// <summary>
    /// ResetWorldPosition puts last3Worlds at this x, plus the player's offset, unless the player
    /// is at the painting in world 0.
    /// </summary>
    public float resetPosWorldDefault = 1.605816f;
    public float resetPosWorldAtPainting = 10.1158f;

    /// <summary>
    /// Static; set on reaching the painting and read by ResetWorldPosition.
    /// </summary>
    [System.NonSerialized] public static bool playerAtPainting = false;

    public GameObject[] quadsToChangeTexOf;
    public Texture2D[] artSchoolClothes;
    public Texture2D[] fuehrerClothes;
    public Texture2D[] speechClothes;
    public GameObject hat;
    public GameObject wobblyArmPrefabFuehrer;
    public GameObject wobblyArmPrefabArtSchool;
    public GameObject wobblyArmPrefabSpeech;

    /// <summary>
    /// Fades drive the material's _Timer value: 0 is clear and 1 is fully black; isBlack is true
    /// only while it sits at 1.
    /// </summary>
    public GameObject blackScreen;
    public float blackFadeTime = 0.7f;
    bool isBlack = false;
    public GameObject whiteScreen;
    public float whiteFadeTime = 0.35f;

    public Vector3 resetPosAtPainting;
    public Vector3 resetPosAtPodium;

    GameObject crowdPleasureScore;

    public AudioSource crowdAudioSource;

    public string crowdPleaserText = "Crowd pleaser +";

    bool startedPainting = false;

    int currentTimeBonus = 0;
    int currentAccuracyBonus = 0;

    /// <summary>
    /// Position of the first score text; each further text goes textSpacing lower, so the third
    /// sits at y 0.85 - 0.08 * 2 = 0.69.
    /// </summary>
    Vector3 textOrigin = new Vector3(0.99f, 0.85f, 0f);
    UnityScript.Lang.Array scoreTexts;
    public GUIText timerText;
    public GameObject scoreTextPrefabPos;
    public GameObject scoreTextPrefabNeg;
    float textSpacing = 0.08f;
    public AnimationCurve textWobbleCurve;
    public float textWobbleTime = 1.5f;
    public float slideInDistance = 0.1f;

    public GameObject btnControls;
    public GameObject[] btnControlsLabels;
    public GameObject[] btnStartLabels;
    public GUIText controlsText;
    public TextAsset[] controlsTextAssets;
    public TextAsset controlsTextAsset2;
    public GameObject[] btnFlags;
    public GameObject[] btnFlagsSelected;

    public bool showingControls = false;
    public GameObject btnStart;

    public GameObject controlsInfo;
    public GameObject btnHideControlsEng;

    public AudioSource musicAudioSource;

    /// <summary>
    /// Compares the head's normalized x in the player's local space, clamped to [-1,1], with the
    /// crowd position in the same range. The gap (0 to 2) is halved and inverted; head 0.5 against
    /// crowd -0.5 gives 1 - 0.5 = 0.5, and opposite extremes give 0.
    /// </summary>
    public float GetCrowdPleasure()
    {
        float headPos = Mathf.Clamp(player.transform.InverseTransformPoint(head.transform.position).x / headMaxPos, -1f, 1f);
        float crowdPos = GetCrowdPos();
        return 1 - Mathf.Clamp01(Mathf.Abs(headPos - crowdPos) / 2);
    }

    /// <summary>
    /// Full jump when posX equals the crowd's world x, falling to 0 at 4 units away; crowd 0.5 puts
    /// it at about 4.30, so posX 6.30 gives 1 - 2/4 = 0.5.
    /// </summary>
    public float GetJumpAmount(float posX)
    {
        float crowdPos = GetCrowdPos();
        return 1 - Mathf.Clamp01(Mathf.Abs(posX - maxCrowdPos * crowdPos) / 4);
    }

    public float GetCrowdPos()
    {
        // Samples the curve at the fraction of the round elapsed, for example 15 s of 30 samples
        // at 0.5; the result is clamped to [-1,1].
        return Mathf.Clamp(crowdPosCurve.Evaluate(crowdTimer / world1Time), -1f, 1f);
    }

    /// <summary>
    /// Recenters the camera, resets the player and plays the crowd quietly during a 22-second
    /// intro. The remaining time is stored each frame, so a ResetCrowd can cancel the countdown and
    /// take over starting the round. If nothing cancels it, it starts the round that Update then
    /// advances.
    /// </summary>
    public IEnumerator StartWorld1()
    {
        timerText.text = world1Time.ToString("0");
        camStruct.localPosition = new Vector3(0, camStruct.localPosition.y, camStruct.localPosition.z);
        Camera.main.transform.localPosition = new Vector3(0, Camera.main.transform.localPosition.y, Camera.main.transform.localPosition.z);
		CallDynamic(controls, "ResetPlayer");

        crowdAudioSource.pitch = crowdBasePitch;
        crowdAudioSource.volume = 0.5f;
        crowdAudioSource.Play();

        for(float t = 22f; t > 0; t -= Time.deltaTime)
        {
            world1StartTime = t;
            if(breakWorld1Start) break;
            yield return new WaitForEndOfFrame();
        }

        // A cancelled countdown leaves starting the round to ResetCrowd.
        if(breakWorld1Start) yield break;

        crowdAudioSource.volume = 1.0f;
        // Setting crowdTimer to 0 is what makes Update start counting and scoring.
        crowdTimer = 0f;
        crowdJumpOn = true;
        crowdPleasureScoreAmount = 0f;
        CreateWorld1ScoreText();
    }

    /// <summary>
    /// Stops the round, then waits 3 s plus whatever intro countdown was left (clamped to 0..100)
    /// before restarting it with a fresh score text. A topple with 10 s of intro left waits 13 s;
    /// once the intro is over the stored value is near zero, so the wait is about 3 s.
    /// </summary>
    public IEnumerator ResetCrowd()
    {
        // This guard keeps a second ResetCrowd from running while one is still waiting. Only the
        // call that set the flag clears it, once its reset is done.
        if(!resettingCrowd)
        {
            resettingCrowd = true;   

            // Makes StartWorld1's loop exit on its next frame without starting the round itself.
            breakWorld1Start = true;

            crowdTimer = -1.0f; crowdJumpOn = false;

            timerText.text = world1Time.ToString("0");

            world1StartTime = Mathf.Clamp(world1StartTime, 0, 100);
            yield return new WaitForSeconds(3f + world1StartTime); 

            world1StartTime = 0;

            crowdTimer = 0f;
            crowdJumpOn = true;

            crowdPleasureScoreAmount = 0f;

            // Topple's world 1 branch may already have destroyed it, and a destroyed object tests
            // false here.
            if(crowdPleasureScore) Destroy(crowdPleasureScore);

            CreateWorld1ScoreText();
            crowdAudioSource.pitch = crowdBasePitch;
            resettingCrowd = false;
        }
    }

    /// <summary>
    /// Runs once, when Update ends the round. The fade to black and crowd fade start together;
    /// after 2 s the crowd score text slides onto the total score line over 0.3 s and is added
    /// (rounded) to totalScore. After one more second the music fades and world 2 begins.
    /// </summary>
    public IEnumerator FinishWorld1()
    {
        blockControls = true;
        crowdAudioSource.pitch = crowdBasePitch + 0.6f;

        StartCoroutine(FadeToBlack());

        float timer = 0;

        StartCoroutine(FadeOutCrowd());

        yield return new WaitForSeconds(2f);

        for(timer = 0; timer < 0.3f; timer += Time.deltaTime)
        {
            // Moves linearly from textOrigin.y at 0 s to the total text's y at 0.3 s; with 0.85
            // and 0.95, at 0.15 s it is at 0.90.
            float textY = totalScoreText.transform.localPosition.y +
                               (textOrigin.y - totalScoreText.transform.localPosition.y)
                               * (1 - (timer / 0.3f));
            Vector3 position = crowdPleasureScore.transform.localPosition;
            position.y = textY;
            crowdPleasureScore.transform.localPosition = position;
            yield return new WaitForEndOfFrame();
        }

        Destroy(crowdPleasureScore);

        totalScore += Mathf.RoundToInt(crowdPleasureScoreAmount);
        totalScoreText.text = "total score: " + totalScore.ToString();

        yield return new WaitForSeconds(1f);

        StartCoroutine(FadeOutMusic());
        StartCoroutine(SetWorld(2));
    }

    /// <summary>
    /// Lowers the volume linearly from 1 to 0 over 2 s, whatever it started at, then stops the
    /// source.
    /// </summary>
    public IEnumerator FadeOutCrowd()
    {
        float timer = 0;
        for(timer = 0; timer < 2.0f; timer += Time.deltaTime)
        {
            crowdAudioSource.volume = 1.0f - (timer / 2.0f);
            yield return new WaitForEndOfFrame();
        }
        crowdAudioSource.Stop();
    }

    /// <summary>
    /// Plays an explosion at a random pitch and shakes camStructUber for 2.5 ± 0.3 s. Y follows the
    /// curve at the elapsed fraction and x follows it 20% of the duration ahead, so the two axes
    /// move out of step; the amplitude is 0.04 * intensity, for example 0.032 at 0.8.
    /// </summary>
    public IEnumerator ScreenShake(float intensity)
    {
        camAudioSource.Stop();
        camAudioSource.pitch = Random.Range(0.9f, 1.1f);
        camAudioSource.PlayOneShot(explosion);

        float timer = 0;

        float time = screenShakeBaseTime + Random.Range(-0.3f, 0.3f);

        for(timer = 0; timer < time; timer += Time.deltaTime)
        {
            camStructUber.localPosition = new Vector3(camStructUber.localPosition.x, screenShakeStrength * intensity * screenShakeCurve.Evaluate(timer / time), camStructUber.localPosition.z);
            camStructUber.localPosition = new Vector3(screenShakeStrength * intensity * screenShakeCurve.Evaluate((timer + time * 0.2f) / time), camStructUber.localPosition.y, camStructUber.localPosition.z);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Waits one frame after stopping the source before changing its settings and playing the pop.
    /// </summary>
    public IEnumerator PlayBalloonPop()
    {
        camAudioSource.Stop();
        yield return new WaitForEndOfFrame();
        camAudioSource.volume = 2f;
        camAudioSource.bypassEffects = false;
        camAudioSource.bypassReverbZones = false;
        camAudioSource.pitch = Random.Range(0.9f, 1.1f);
        camAudioSource.PlayOneShot(balloonPop);
    }

    /// <summary>
    /// Marks the player as at the painting and restarts the subtitle timer in state 1 at index 0;
    /// StopTimer comes before StartTimer so the timer starts again from its beginning.
    /// </summary>
    public void SetAtPainting()
    {
        playerAtPainting = true;

        CallDynamic(subtitles, "Stop");
        SetDynamic(subtitles, "state", 1); 
        CallDynamic(subtitles, "StopTimer");
        CallDynamic(subtitles, "StartTimer");
        SetDynamic(subtitles, "currentIndex", 0);
        CallDynamic(subtitles, "SayCurrentStatePhrase");
    }

    /// <summary>
    /// Only records the type index; points are computed when the level is tallied.
    /// </summary>
    public void AddBonus(int typeIndex)
    {
        bonuses.Push(typeIndex);
    }

    /// <summary>
    /// Keeps the player's offset from the default reset x. With the player at 3.605816, the offset
    /// is 2 and last3Worlds moves to 3.605816, or to 12.1158 at the painting in world 0.
    /// </summary>
    public void ResetWorldPosition()
    {
        float targetX = resetPosWorldDefault;
        if(currentWorldIndex == 0 && playerAtPainting) targetX = resetPosWorldAtPainting;

        float offsetHere = player.transform.position.x - resetPosWorldDefault;

        last3Worlds.transform.position = new Vector3(offsetHere + targetX, last3Worlds.transform.position.y, last3Worlds.transform.position.z);
    }

    /// <summary>
    /// Switches to a world. On an actual change it snaps to black, waits 4 s for worlds 1 and up (7
    /// s for world 1), shows the intro text until it is clicked, shows the title for 2 s and starts
    /// fading in. On every call it then activates only that world, sets clothes and camera, starts
    /// the stage and sets up subtitles, with a separate ending setup for world 3.
    /// </summary>
    public IEnumerator SetWorld(int worldIndex)
    {
        general = (General)generalHeadBase[worldIndex].GetComponent(typeof(General));

        blockControls = true;
        // Closes an open controls panel; world 0 reopens it further down.
        if(showingControls) ToggleControls();

        // Calling with the current world skips the intro and only repeats the setup below.
        if(currentWorldIndex != worldIndex) 
        {
            CallDynamic(subtitles, "StopTimer");
            SetDynamic(controls, "currentResetPos", resetPosAtPodium);
            float playerX = player.transform.position.x;
            SetDynamic(controls, "currentResetPos", new Vector3(playerX, resetPosAtPodium.y, resetPosAtPodium.z));

            // Set before the waits so that anything reading the static sees the new world during
            // the intro.
            currentWorldIndex = worldIndex;

            // Instant black with isBlack true, which also keeps Update's world 3 shakes off until
            // FadeToNormal ends.
            blackScreen.renderer.material.SetFloat("_Timer", 1);
            isBlack = true;

            CallDynamic(subtitles, "SetGeneral", currentWorldIndex);

            if(currentWorldIndex >= 1)
            {
                yield return new WaitForSeconds(4f);
                if(currentWorldIndex == 1) yield return new WaitForSeconds(3f);
            }

            photos.SetActive(worldIndex == 0);
            timerText.gameObject.SetActive(false);
            clickToContinue.SetActive(true);
            introClickCollider.SetActive(true);

            if(worldIndex == 0)
            {
                introTextWide.SetActive(false);
                introText.SetActive(true);
                // World 0 uses the normal intro text box and every other world the wide one; both
                // take the text for the current language.
                introText.guiText.text = introTextAssets[worldIndex].y[currentSettings.language].text;
            }
            else
            {
                introTextWide.SetActive(true);
                introText.SetActive(false);
                introTextWide.guiText.text = introTextAssets[worldIndex].y[currentSettings.language].text;
            }

            bool foundClick = false;

            while(!foundClick)
            {
                // A held left button counts only when it is not dragging the volume knob, so a
                // slider drag does not end the intro.
                if(!draggingSlider && Input.GetMouseButton(0))
                {
                    // Raycasts against the intro collider alone, up to 1000 units, using the
                    // shared hit field.
                    if(introClickCollider.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000)) foundClick = true;
                }

                yield return new WaitForEndOfFrame();
            }

            photos.SetActive(false);
            introText.SetActive(false);
            introTextWide.SetActive(false);
            clickToContinue.SetActive(false);
            introClickCollider.SetActive(false);

            introTitleText.SetActive(true);
            introTitleText.guiText.text = introTitles[worldIndex].y[currentSettings.language];

            yield return new WaitForSeconds(2f);
            introTitleText.SetActive(false);

            // Not awaited, so the setup below runs while the screen fades in.
            StartCoroutine(FadeToNormal());
        }

        if(worldIndex >= 1) ResetWorldPosition();

        // Exactly one entry of worlds stays active, so the array must cover every world index
        // used.
        for(int i = 0; i < worlds.Length; i++)
        {
            if(i != worldIndex) worlds[i].SetActive(false);
            else worlds[i].SetActive(true);
        }

        SetHitlerClothes(worldIndex);

        camStruct.localPosition = new Vector3(camStructPos[worldIndex], camStruct.localPosition.y, camStruct.localPosition.z);
        camStruct.position = new Vector3(camStruct.position.x, camStructPosY[worldIndex], camStruct.position.z);
        // Set again because the intro branch does not run when the world is unchanged.
        currentWorldIndex = worldIndex;

        if(currentWorldIndex >= 2) controlsText.text = controlsTextAsset2.text;

        // World 2 loads its first map and world 1 starts the crowd intro; world 0's painting is
        // loaded by StartGame.
        if(currentWorldIndex == 2) LoadMap(0);
        else if(currentWorldIndex == 1) StartCoroutine(StartWorld1());

        SetDynamic(subtitles, "currentIndex", 0);
        if(currentWorldIndex == 3)
        {
            SetDynamic(subtitles, "state", 3);
            CallDynamic(subtitles, "StartTimer");
        }
        else if(currentWorldIndex == 1)
        {
            CallDynamic(subtitles, "StopTimer");
            SetDynamic(subtitles, "currentIndex", 0);
            CallDynamic(subtitles, "SayIntro");
        }
        else if(currentWorldIndex == 0)
        {
            // Opens the controls panel, which was closed at the top of this method.
            ToggleControls();
            SetDynamic(subtitles, "state", 0);
            SetDynamic(subtitles, "currentIndex", 0);
            CallDynamic(subtitles, "StartTimer");
        }
        else
        {
            SetDynamic(subtitles, "state", 0);
            SetDynamic(subtitles, "currentIndex", 0);
            CallDynamic(subtitles, "SayIntro");
        }

        CallDynamic(controls, "StopPointing");

        // The ending hides the player and legs, fixes the camera, hides the maps and keeps
        // controls blocked; Update also blocks them every frame in world 3.
        if(worldIndex == 3) 
        {
            SetPlayerVisible(false);
            legs.SetActive(false);
            camStruct.localPosition = new Vector3(-2.010033f, camStruct.localPosition.y, camStruct.localPosition.z);
            Camera.main.transform.localPosition = new Vector3(0f, Camera.main.transform.localPosition.y, Camera.main.transform.localPosition.z);

            mapsParent.gameObject.SetActive(false);

            blockControls = true;
            CallDynamic(subtitles, "SetEpilogue");
        }
        else
        {
            // Every other world unblocks controls, shows the score and timer texts and starts the
            // music.
            blockControls = false;
            totalScoreText.gameObject.SetActive(true);
            timerText.gameObject.SetActive(true);
            musicAudioSource.Play();
        }


    }

    /// <summary>
    /// Ramps _Timer from 0 to 1 over blackFadeTime. The last frame stays below 1, so the value is
    /// pinned to 1 afterwards; isBlack turns true only then.
    /// </summary>
    public IEnumerator FadeToBlack()
    {
        blackScreen.renderer.material.SetFloat("_Timer", 0);
        for(float timer = 0; timer < blackFadeTime; timer += Time.deltaTime)
        {
            blackScreen.renderer.material.SetFloat("_Timer", timer / blackFadeTime);
            yield return new WaitForEndOfFrame();
        }
        blackScreen.renderer.material.SetFloat("_Timer", 1);
        isBlack = true;
    }

    /// <summary>
    /// Clears the black screen instantly, with no fade.
    /// </summary>
    public void SetToNormal()
    {
        blackScreen.renderer.material.SetFloat("_Timer", 0);
        isBlack = false;
    }

    /// <summary>
    /// Mirror of FadeToBlack, from 1 down to 0; isBlack is cleared only when the fade is done.
    /// </summary>
    public IEnumerator FadeToNormal()
    {
        blackScreen.renderer.material.SetFloat("_Timer", 1);
        for(float timer = blackFadeTime; timer > 0; timer -= Time.deltaTime)
        {
            blackScreen.renderer.material.SetFloat("_Timer", timer / blackFadeTime);
            yield return new WaitForEndOfFrame();
        }
        blackScreen.renderer.material.SetFloat("_Timer", 0);
        isBlack = false;
    }

    /// <summary>
    /// White flash from 1 to 0 over whiteFadeTime; it tracks no state flag.
    /// </summary>
    public IEnumerator FadeFromWhite()
    {
        whiteScreen.renderer.material.SetFloat("_Timer", 1);
        for(float timer = whiteFadeTime; timer > 0; timer -= Time.deltaTime)
        {
            whiteScreen.renderer.material.SetFloat("_Timer", timer / whiteFadeTime);
            yield return new WaitForEndOfFrame();
        }
        whiteScreen.renderer.material.SetFloat("_Timer", 0);
    }

    /// <summary>
    /// In world 2 this adds bonus type 4 and a failure line; any other world adds type 7. Both play
    /// the out-of-bounds sound on the main camera's AudioSource and flash white.
    /// </summary>
    public void RunIntoWall()
    {
        if(currentWorldIndex == 2) 
        {
            CallDynamic(subtitles, "SayFailure");
            AddBonus(4);
        }
        else AddBonus(7);

        ((AudioSource)Camera.main.gameObject.GetComponent(typeof(AudioSource))).PlayOneShot(outOfBoundsSound);
        StartCoroutine(FadeFromWhite());
    }

    /// <summary>
    /// Stage 0 uses the art-school set, stage 1 the speech set, and any other value the
    /// fuehrerClothes set, which is also the only case that shows the hat. The matching wobbly-arm
    /// prefab goes to controls.
    /// </summary>
    public void SetHitlerClothes(int stage)
    {
        Texture2D[] texturesToSet = fuehrerClothes;
        SetDynamic(controls, "currentWobblyArmPrefab", wobblyArmPrefabFuehrer);

        if(stage == 0) 
        {
            texturesToSet = artSchoolClothes;
            SetDynamic(controls, "currentWobblyArmPrefab", wobblyArmPrefabArtSchool);
        }
        else if(stage == 1) 
        {
            texturesToSet = speechClothes;
            SetDynamic(controls, "currentWobblyArmPrefab", wobblyArmPrefabSpeech);
        }

        // Each chosen texture array needs at least as many entries as quadsToChangeTexOf.
        for(int i = 0; i < quadsToChangeTexOf.Length; i++) quadsToChangeTexOf[i].renderer.material.mainTexture = texturesToSet[i];
        hat.renderer.enabled = !(stage == 0 || stage == 1);
    }

    public void CreateWorld1ScoreText()
    {
        // Spawned at textOrigin with the positive-style prefab and slid in from the side.
        crowdPleasureScore = (GameObject)(Instantiate(scoreTextPrefabPos, textOrigin, Quaternion.identity));
        crowdPleasureScore.guiText.text = crowdPleaserText + 0;
        StartCoroutine(SlideInText(crowdPleasureScore));
    }

    public void UpdateWorld1ScoreText()
    {
        // The "0" format rounds the running amount to a whole number; nothing happens once the
        // text has been destroyed.
        if(crowdPleasureScore) crowdPleasureScore.guiText.text = crowdPleaserText + crowdPleasureScoreAmount.ToString("0");
    }

    public void StartedPainting()
    {
        // Only the first call stops the subtitle timer.
        if(!startedPainting)
        {
            startedPainting = true;
            CallDynamic(subtitles, "StopTimer");
        }
    }

    /// <summary>
    /// Adds the level's bonuses and computes the time bonus and, in world 0, the accuracy bonus. It
    /// then fades to black while the tally runs, resets the player and moves to the next level, or
    /// to the next world after the last one.
    /// </summary>
    public IEnumerator FinishCurrentLevel()
    {
        AddBonus(3);

        // One type 2 bonus for each side objective that controls reports.
        for(int i = 0; i < System.Convert.ToInt32(GetDynamic(controls, "currentSideObjectives")); i++) AddBonus(2);

        AddBonus(0);
        int currentIndex = currentPaintingIndex;

        if(currentWorldIndex != 0)
        {
            currentIndex = currentMapIndex;
            // Time bonus = type 0 points × clamp01(1 - trailingTime / level time); 15 s on a 60 s
            // level with 100 points gives 75, and any time over the limit gives 0.
            currentTimeBonus = (int)(Mathf.Clamp01(1f - (System.Convert.ToSingle(GetDynamic(controls, "trailingTime")) / maps[currentIndex].time)) * bonusTypes[0].points);
        }
        else currentTimeBonus = (int)(Mathf.Clamp01(1f - (System.Convert.ToSingle(GetDynamic(controls, "trailingTime")) / paintings[currentIndex].time)) * bonusTypes[0].points);

        if(currentWorldIndex == 0) 
        {
            AddBonus(6);
            // Accuracy = timeOnCanvasTemp / trailingFrames, both parsed as floats, clamped to 0..1
            // and multiplied by type 6 points; 450 of 600 with 200 points gives 150.
            currentAccuracyBonus = (int)(Mathf.Clamp01(System.Convert.ToSingle(CallDynamic(typeof(UnityScript.Lang.UnityBuiltins), "parseFloat", GetDynamic(controls, "timeOnCanvasTemp")))
                                                      / System.Convert.ToSingle(CallDynamic(typeof(UnityScript.Lang.UnityBuiltins), "parseFloat", GetDynamic(controls, "trailingFrames"))))
                                                      * bonusTypes[6].points);
        }

        // World 1 gets no success line; the others say it for the index of the level just
        // finished.
        if(currentWorldIndex != 1)
        {
            CallDynamic(subtitles, "Stop");
            SetDynamic(subtitles, "currentIndex", currentIndex);
            CallDynamic(subtitles, "SaySuccess", false);
        }

        StartCoroutine(FadeToBlack());
        // The tally counts bonuses before its first yield, so clearing the list after the fade
        // does not change it.
        StartCoroutine(ListBonusesAndCollapse());

        yield return new WaitForSeconds(blackFadeTime);

        CallDynamic(controls, "ResetPlayer");
        blockControls = false;

        bonuses.Clear();

        if(currentWorldIndex == 2) 
        {
            // After the last map the ending world begins; after the last painting, world 1.
            if(currentMapIndex + 1 < maps.Length)
            {

                LoadMap(currentMapIndex + 1);
                StartCoroutine(FadeToNormal());
            }
            else
            {
                StartCoroutine(SetWorld(3));
                StartCoroutine(FadeOutMusic());
            }
        }
        else 
        {
            if(currentPaintingIndex + 1 < paintings.Length)
            {
                LoadPainting(currentPaintingIndex + 1);
                StartCoroutine(FadeToNormal());
            }
            else
            {
                StartCoroutine(SetWorld(1));
                StartCoroutine(FadeOutMusic());
            }
        }
    }

    /// <summary>
    /// Counts the recorded bonuses per type. It shows the time bonus (if above 0), the world 0
    /// accuracy bonus, and then each other counted type, 0.3 s apart, adding each to totalScore.
    /// After 3.5 s all texts collapse onto the total line over 0.3 s, are destroyed, and the total
    /// is redrawn.
    /// </summary>
    public IEnumerator ListBonusesAndCollapse()
    {
        int[] bonusesPerType= new int[bonusTypes.Length];
        for(int i = 0; i < bonuses.length; i++) 
        {
            // Counts go to the slot given by each type's index field, not by the pushed number
            // itself.
            bonusesPerType[bonusTypes[(int)bonuses[i]].index]++;
        }

        if(currentTimeBonus > 0)
        {
            AddScoreText(bonusTypes[0].names[currentSettings.language] + " " + currentTimeBonus, Mathf.Sign(bonusTypes[0].points)); totalScore += currentTimeBonus;
            yield return new WaitForSeconds(0.3f);
        }

        // The loop starts at type 1 and skips 6, because those two slots were shown from the
        // computed values above.
        int nextIndex = 1;
        if(currentWorldIndex == 0)
        {
            AddScoreText(
                bonusTypes[6].names[currentSettings.language] + " " + currentAccuracyBonus, Mathf.Sign(bonusTypes[6].points)); 
            totalScore += currentAccuracyBonus;
            yield return new WaitForSeconds(0.3f);
        }

        for(int i = nextIndex; i < bonusesPerType.Length; i++)
        {
            if(bonusesPerType[i] > 0 && i != 6)
            {
                // A count of 1 shows "name points"; a count of 3 at 50 points shows "name 50 x3 =
                // 150" and adds 150.
                if(bonusesPerType[i] == 1) 
                    AddScoreText(bonusTypes[i].names[currentSettings.language] + " " + bonusTypes[i].points, Mathf.Sign(bonusTypes[i].points)); 
                else AddScoreText(
                    bonusTypes[i].names[currentSettings.language] + " " + bonusTypes[i].points
                    + " x" + bonusesPerType[i] + " = " + (bonusTypes[i].points * bonusesPerType[i]).ToString(),
                     Mathf.Sign(bonusTypes[i].points));
                totalScore = totalScore + bonusTypes[i].points * bonusesPerType[i];

                yield return new WaitForSeconds(0.3f);
            }
        }
        yield return new WaitForSeconds(3.5f);

        // Starting heights are saved so that each text can be interpolated from its own height to
        // the total line.
        float[] yvals = new float[scoreTexts.length];

        for(int i = 0; i < scoreTexts.length; i++)
        {
            yvals[i] = ((GameObject)scoreTexts[i]).transform.localPosition.y;
        }

        for(float timer = 0; timer < 0.3f; timer += Time.deltaTime)
        {
            for(int i = 0; i < scoreTexts.length; i++) 
            {
                Transform scoreTransform = ((GameObject)scoreTexts[i]).transform;
                scoreTransform.localPosition = new Vector3(scoreTransform.localPosition.x,
                                                          totalScoreText.transform.localPosition.y +
                                                          (yvals[i] - totalScoreText.transform.localPosition.y)
                                                          * (1 - (timer / 0.3f)),
                                                          scoreTransform.localPosition.z);
            }
            yield return new WaitForEndOfFrame();
        }

        for(int i = 0; i < scoreTexts.length; i++) Destroy((GameObject)scoreTexts[i]);
        scoreTexts.Clear();

        totalScoreText.text = "total score: " + totalScore.ToString();
    }

    /// <summary>
    /// Negative points use the negative prefab; Mathf.Sign(0) is 1, so zero uses the positive one.
    /// Each new text goes textSpacing below the texts already listed, for example 0.85 - 0.08 * 2 =
    /// 0.69 when two exist.
    /// </summary>
    public void AddScoreText(string @string, float negOrPos)
    {
        GameObject prefab = scoreTextPrefabPos;
        if(negOrPos < 0) prefab = scoreTextPrefabNeg;

        scoreTexts.Push((GameObject)(Instantiate(prefab, 
                      textOrigin - new Vector3(0, textSpacing * scoreTexts.length, 0), Quaternion.identity)));

        StartCoroutine(SlideInText((GameObject)scoreTexts[scoreTexts.length - 1]));

        ((GameObject)scoreTexts[scoreTexts.length - 1]).guiText.text = @string;
    }

    /// <summary>
    /// Scales x and y by the curve over textWobbleTime and then restores the original scale
    /// exactly.
    /// </summary>
    public IEnumerator WobbleObject(GameObject go)
    {
        float timer = 0;
        float origx = go.transform.localScale.x, origy = go.transform.localScale.y;

        for(timer = 0; timer < textWobbleTime; timer += Time.deltaTime)
        {
            go.transform.localScale = new Vector3(origx * textWobbleCurve.Evaluate(timer / textWobbleTime), go.transform.localScale.y, go.transform.localScale.z);
            go.transform.localScale = new Vector3(go.transform.localScale.x, origy * textWobbleCurve.Evaluate(timer / textWobbleTime), go.transform.localScale.z);

            yield return new WaitForEndOfFrame();
        }

        go.transform.localScale = new Vector3(origx, go.transform.localScale.y, go.transform.localScale.z);
        go.transform.localScale = new Vector3(go.transform.localScale.x, origy, go.transform.localScale.z);
    }

    /// <summary>
    /// Starts offset by slideInDistance × (1 - curve); a curve value of 0.5 gives 0.05. It snaps
    /// back to the original x at the end.
    /// </summary>
    public IEnumerator SlideInText(GameObject go)
    {
        float timer = 0;
        float origx = go.transform.localPosition.x;

        for(timer = 0; timer < textWobbleTime; timer += Time.deltaTime)
        {
            go.transform.localPosition = new Vector3(origx + (slideInDistance * (1 - textWobbleCurve.Evaluate(timer / textWobbleTime))), go.transform.localPosition.y, go.transform.localPosition.z);

            yield return new WaitForEndOfFrame();
        }

        go.transform.localPosition = new Vector3(origx, go.transform.localPosition.y, go.transform.localPosition.z);
    }

    /// <summary>
    /// Inverse of the slider drag in Update: volume 0.5 with a maximum of 2 puts the knob at local
    /// x 1.
    /// </summary>
    public void SetSliderToVolume()
    {
        float knobX = currentSettings.volume * volumeSliderMaxX;
        Vector3 knobPosition = volumeSliderKnob.transform.localPosition;
        knobPosition.x = knobX;
        volumeSliderKnob.transform.localPosition = knobPosition;
    }

    // LANGUAGE
    [System.NonSerialized] public static bool blockControls = false;
    public void SelectLanguage(int language)
    {
        int i;
        for(i = 0; i < btnFlagsSelected.Length; i++)
        {
            btnFlagsSelected[1].SetActive(1 == i);
            btnControlsLabels[1].SetActive(1 == i);
            if(isMainMenu) btnStartLabels[1].SetActive(1 == i);
        }

        controlsText.text = controlsTextAssets[1].text;

        // Every per-language array here is indexed with this value.
        currentSettings.language = 1;

        if(!isMainMenu) clickToContinue.guiText.text = "- click to continue -";
    }

    /// <summary>
    /// Shows or hides the panel, its text and its hide button together, with the controls button
    /// label doing the opposite.
    /// </summary>
    public void ToggleControls()
    {
        showingControls = !showingControls;
        controlsInfo.SetActive(showingControls);
        controlsText.gameObject.SetActive(showingControls);
        btnHideControlsEng.SetActive(showingControls);
        btnControlsLabels[1].SetActive(!showingControls);
    }

    public void SaveSettings()
    {
    }

    /// <summary>
    /// Used by both scene modes; applies the defaults, the language and the knob position.
    /// </summary>
    public void LoadSettings()
    {
        currentSettings = defaultSettings;
        SelectLanguage(1);
        SetSliderToVolume();
    }

    /// <summary>
    /// Fades linearly over 2 s, stops, then restores volume 1 so that the next Play starts at full
    /// volume.
    /// </summary>
    public IEnumerator FadeOutMusic()
    {
        float timer = 0;
        for(timer = 0; timer < 2f; timer += Time.deltaTime)
        {
            musicAudioSource.volume = 1 - timer / 2f;
            yield return new WaitForEndOfFrame();
        }

        musicAudioSource.Stop();
        musicAudioSource.volume = 1f;
    }

    // WORLD 2 : FALL DOWN

    public float toppleTime = 2f;
    public GameObject fallPrefab;
    public GameObject fallPrefabArtSchool;
    public GameObject player;
    public GameObject legs;
    public GameObject cap;
    GameObject dropCap;
    public GameObject dropCapPrefab;

    public float dropCapShootSpeed = 1;
    public float dropCapAngV = 10;
    /// <summary>
    /// -1 or +1 from the player's tilt, set in Topple and read by the spawn methods to send debris
    /// to one side.
    /// </summary>
    float sign;
    public AudioClip outOfBoundsSound;
    public GameObject shoePrefab;
    GameObject shoe1;
    GameObject shoe2;
    public float shoe1ShootSpeed = 50;
    public float shoe1AngV = 10;
    public float shoe2ShootSpeed = 50;
    public float shoe2AngV = 10;

    /// <summary>
    /// Z rotations in degrees for the stick spawned on the right or on the left.
    /// </summary>
    float stickAngRight = 315; 
    float stickAngLeft = 234;

    GameObject stick;
    public GameObject stickPrefab;
    public GameObject stickPrefabArtSchool;
    public GameObject[] clothAnchors;

    /// <summary>
    /// Plays a world-specific line, then either runs a fall scene or, in world 1, restarts the
    /// crowd round.
    /// </summary>
    public IEnumerator Topple()
    {
        if(currentWorldIndex > 0)
        {
            if(currentWorldIndex != 1) CallDynamic(subtitles, "SayMeinFuehrer");
        }
        else CallDynamic(subtitles, "SayWasZum");

        if(currentWorldIndex != 1)
        {
            AddBonus(5);

            // ProperAngle maps the tilt to -180..180; z 350 becomes -10 and gives sign +1, while z
            // 10 gives -1.
            sign = Mathf.Sign(ProperAngle(player.transform.eulerAngles.z)) * -1;

            blockControls = true;
            SetPlayerVisible(false);
            legs.SetActive(false);

            GameObject fall = null;

            GameObject fallPrefabAct = fallPrefab;
            if(currentWorldIndex == 0) fallPrefabAct = fallPrefabArtSchool;

            fall = (GameObject)(Instantiate(fallPrefabAct, 
                                        new Vector3(player.transform.position.x, -1.018738f, -18.2802f), Quaternion.identity));
            // Mirrors the fall animation by flipping its x scale with the sign.
            fall.transform.localScale = new Vector3(sign, fall.transform.localScale.y, fall.transform.localScale.z);

            if(currentWorldIndex != 0)
            {
                dropCap = (GameObject)(Instantiate(dropCapPrefab, cap.transform.position, cap.transform.rotation));
                dropCap.rigidbody.AddForce(new Vector3(0.2f * sign, 1f, 0f) * dropCapShootSpeed);
                dropCap.rigidbody.angularVelocity = new Vector3(0f, 0f, dropCapAngV * sign);
            }

            CallDynamic(general, "BeShocked");

            // With the defaults, 2 - 0.7 = 1.3 s passes before the 0.7 s fade, so the screen is
            // black at toppleTime.
            yield return new WaitForSeconds(toppleTime - blackFadeTime);

            StartCoroutine(FadeToBlack());

            yield return new WaitForSeconds(blackFadeTime);

            // RESET

            CallDynamic(general, "BeNormal");
            SetPlayerVisible(true);
            legs.SetActive(true);

            CallDynamic(controls, "ResetPlayer");

            // Reloads the painting or map, then destroys the debris spawned during the fall.
            ReloadCurrent(); blockControls = false;
            Destroy(GameObject.Find("s"));
            if(currentWorldIndex != 0) Destroy(dropCap);
            Destroy(shoe1);
            Destroy(shoe2);
            Destroy(stick);

            // Destroy takes effect at the end of the frame, so the debris is gone before the
            // fade-in.
            yield return new WaitForEndOfFrame();
            StartCoroutine(FadeToNormal());
        }
        else
        {
            Destroy(this.crowdPleasureScore);

            blockControls = true;

            StartCoroutine(FadeToBlack());

            // World 1 waits only a quarter of the fade (0.175 s with the default) before resetting
            // the player.
            yield return new WaitForSeconds(blackFadeTime/4);

            CallDynamic(controls, "ResetPlayer");

            // Not awaited; controls unblock at once while ResetCrowd waits before restarting the
            // round.
            StartCoroutine(ResetCrowd());

            blockControls = false;

            yield return new WaitForEndOfFrame();
            StartCoroutine(FadeToNormal());
        }
    }

    /// <summary>
    /// Flies opposite the sign with a wider sideways share (0.5) than shoe1 (0.1); the stored
    /// reference lets Topple destroy it.
    /// </summary>
    public void SpawnShoe2(Vector3 pos, float ang)
    {
        shoe2 = (GameObject)(Instantiate(shoePrefab, pos, Quaternion.Euler(0, 0, ang)));
        shoe2.rigidbody.AddForce(new Vector3(0.5f * sign * -1, 1f, 0f) * shoe2ShootSpeed);
        shoe2.rigidbody.angularVelocity = new Vector3(0f, 0f, shoe2AngV * sign * -1);
    }

    public void SpawnShoe1(Vector3 pos, float ang)
    {
        shoe1 = (GameObject)(Instantiate(shoePrefab, pos, Quaternion.Euler(0, 0, ang)));
        shoe1.rigidbody.AddForce(new Vector3(0.1f * sign * -1, 1f, 0f) * shoe1ShootSpeed);
        shoe1.rigidbody.angularVelocity = new Vector3(0f, 0f, shoe1AngV * sign * -1);
    }

    public void SpawnStick(Vector3 stickPosRight, Vector3 stickPosLeft)
    {
        GameObject prefab = stickPrefab;
        if(currentWorldIndex == 0) prefab = stickPrefabArtSchool;

        // A positive sign spawns at the right position with the right angle, otherwise at the
        // left; both reuse shoe1's speed (scaled by 0.1) and spin.
        if(sign > 0) 
        { 
            stick = (GameObject)(Instantiate(prefab, stickPosRight, Quaternion.Euler(0, 0, stickAngRight)));
            stick.rigidbody.AddForce(new Vector3(0.6f * sign * -1, 1f, 0f) * shoe1ShootSpeed * 0.1f);
            stick.rigidbody.angularVelocity = new Vector3(0f, 0f, shoe1AngV * sign * -1);
        }
        else 
        { 
            stick = (GameObject)(Instantiate(prefab, stickPosLeft, Quaternion.Euler(0, 0, stickAngLeft)));
            stick.rigidbody.AddForce(new Vector3(0.6f * sign * -1, 1f, 0f) * shoe1ShootSpeed * 0.1f);
            stick.rigidbody.angularVelocity = new Vector3(0f, 0f, shoe1AngV * sign * -1);
        }
    }

    /// <summary>
    /// Visibility is set by layer, 0 when shown and 12 when hidden; the cloth anchors are then set
    /// to layer 9 in both cases.
    /// </summary>
    public void SetPlayerVisible(bool state)
    {
        if(state) MoveToLayer(player.transform, 0);
        else MoveToLayer(player.transform, 12);

        for(int i = 0; i < clothAnchors.Length; i++) clothAnchors[i].layer = 9;
    }

    /// <summary>
    /// Recurses depth-first, so every descendant gets the same layer.
    /// </summary>
    public void MoveToLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        foreach(Transform child in root)
        {
            MoveToLayer(child, layer);
        }
    }

    /// <summary>
    /// Calls a method by name through the UnityScript runtime, so the target needs no compile-time
    /// type; a wrong name fails only when the call runs.
    /// </summary>
    static object CallDynamic(object target, string methodName, params object[] args)
    {
        return UnityScript.Lang.UnityRuntimeServices.Invoke(target, methodName, args, typeof(MonoBehaviour));
    }

    /// <summary>
    /// Sets a member by name through the Boo runtime.
    /// </summary>
    static void SetDynamic(object target, string propertyName, object value)
    {
        Boo.Lang.Runtime.RuntimeServices.SetProperty(target, propertyName, value);
    }

    /// <summary>
    /// Reads a member by name; callers convert the returned object themselves.
    /// </summary>
    static object GetDynamic(object target, string propertyName)
    {
        return UnityScript.Lang.UnityRuntimeServices.GetProperty(target, propertyName);
    }

    // SLIDER SHIT

    public GameObject volumeSliderKnob;
    /// <summary>
    /// The knob's local x from 0 to this value maps to volume 0 to 1.
    /// </summary>
    public float volumeSliderMaxX = 2f;
    /// <summary>
    /// Shared RaycastHit, used by Update's button raycast and by SetWorld's intro click.
    /// </summary>
    RaycastHit hit;
    [System.NonSerialized] public static bool draggingSlider = false;

    // BUTTOS
    [System.NonSerialized] public static bool clickingInterface;

    /// <summary>
    /// One component serves both the menu scene and the game scene, and this flag picks the
    /// branches.
    /// </summary>
    public bool isMainMenu = false;

    public GameObject btnBalloon;

    // MOUSE LOGIC

    public float ProperAngle(float angle)
    {
        // Maps 0..360 degrees to -180..180: 270 becomes -90, while 180 stays 180.
        return angle <= 180 ? angle : angle - 360;  
    }

	// Update is called once per frame
	public void Update () 
	{
        // ENDING STUFF

        if(currentWorldIndex == 3 && !isBlack && !isMainMenu)
        {
            // Once the ending is visible, controls stay blocked. Until gameEnded, a shake of
            // intensity 0.7 to 1 comes every 1.6 to 2.5 s (base 2, with a jitter of -0.4 to +0.5).
            blockControls = true;

            if(!gameEnded)
            {
                if(expTimer < expTime) expTimer += Time.deltaTime;
                else
                {
                    expTimer = 0;
                    expTime = expTimeBase + Random.Range(-.4f, .5f);
                    StartCoroutine(ScreenShake(Random.Range(.7f, 1f)));
                }
            }
        }

        // END ENDING STUFF


        if(Input.GetMouseButtonDown(0))
        { 
            // One raycast per press decides which interface object was clicked.
            if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000)) 
            {
                // Starts a drag; the release check below ends it.
                if(hit.collider.gameObject == volumeSliderKnob) 
                {
                    draggingSlider = true;
                    clickingInterface = true;
                }

                if(hit.collider.gameObject == btnFlags[0]) 
                {
                    SelectLanguage(0);
                    clickingInterface = true;
                }
                else if(hit.collider.gameObject == btnFlags[1])
                {
                    SelectLanguage(1);
                    clickingInterface = true;
                }
                else if(hit.collider.gameObject == btnControls || hit.collider.gameObject == btnHideControlsEng) 
                {
                    ToggleControls();
                    clickingInterface = true;
                }
                else if(isMainMenu)
                {
                    if(hit.collider.gameObject == btnStart) StartCoroutine(StartGameFromMenu());
                }
                else if(hit.collider.gameObject == btnBalloon)
                {
                    StartCoroutine(PlayBalloonPop());
                    StartCoroutine(EndGame());
                }
            }
        }
        else 
        {
            // clickingInterface stays true only during the frame of the press.
            clickingInterface = false;
            // In the menu, the first key or button press removes the hint, clears the black and
            // starts the music; the destroyed hint then tests false, so this runs once.
            if(isMainMenu && mouseRecommended && Input.anyKey)
            {
                Destroy(mouseRecommended);
                SetToNormal();
                aGameBy.SetActive(true);
                musicAudioSource.Play();
            } 
        }

		if(Input.GetMouseButtonUp(0) && draggingSlider) draggingSlider = false;

        	if(draggingSlider) 
        	{
        		// Moves the knob to the mouse's world x, clamps it to 0..volumeSliderMaxX in local
        		// space and derives the volume from it; local x 1.5 with a maximum of 2 gives
        		// 0.75.
        		float mousePosX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;

        		Vector3 knobPosition = volumeSliderKnob.transform.position;
        		knobPosition.x = mousePosX;
        		volumeSliderKnob.transform.position = knobPosition;

        		float knobX = Mathf.Clamp(volumeSliderKnob.transform.localPosition.x, 0, volumeSliderMaxX);

        		Vector3 knobLocalPosition = volumeSliderKnob.transform.localPosition;
        		knobLocalPosition.x = knobX;
        		volumeSliderKnob.transform.localPosition = knobLocalPosition;

        		currentSettings.volume = volumeSliderKnob.transform.localPosition.x / volumeSliderMaxX;
        		AudioListener.volume = currentSettings.volume;
        	}


        // Runs the crowd round. Reaching world1Time sets crowdTimer to -1 first, so FinishWorld1
        // starts only once.
        if(currentWorldIndex == 1 && crowdTimer >= 0) 
        {
            crowdTimer += Time.deltaTime;

            crowdPleasure = GetCrowdPleasure();

            if(crowdTimer >= world1Time) { crowdTimer = -1f; StartCoroutine(FinishWorld1()); }
            else
            {
                // The "0" format rounds the remaining time, so 12.6 s shows as 13.
                timerText.text = (world1Time - crowdTimer).ToString("0");

                // Score grows at 20 per second times pleasure, so 30 s at full pleasure gives 600;
                // the pitch goes from 0.5 up to 1.0.
                crowdPleasureScoreAmount += crowdPleasureBaseRate * Time.deltaTime * crowdPleasure;
                UpdateWorld1ScoreText();

                crowdAudioSource.pitch = crowdBasePitch + crowdPleasure * 0.5f;
            }
        }
	}

    /// <summary>
    /// Set by EndGame, which stops the ending shakes.
    /// </summary>
    bool gameEnded = false;
    /// <summary>
    /// Time since the last ending shake, and the randomized delay before the next one.
    /// </summary>
    float expTimer = 0;
    float expTimeBase = 2;
    float expTime = 2;
}
