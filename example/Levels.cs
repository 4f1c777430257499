// The host's part of the engine's scenes: level 0 (the main menu) and level 1 (the game), built
// in code with blank placeholder art, text and sound, the components' fields wired as an
// inspector would hold them. Camera-space buttons sit on the camera; texts are GUITexts.
using UnityEngine;

public static class Levels
{
    /// <summary>
    /// Reach is the arm's length: the forearm and the hand each sit Reach / 2 further out, and
    /// OnReach places targets at that distance.
    /// </summary>
    public const float PlayerZ = -18.2802f, ArtZ = -17f, Reach = 6f;

    /// <summary>
    /// 0 builds the menu; any other number builds the game.
    /// </summary>
    public static void Build(int level)
    {
        if (level == 0) Menu();
        else Game();
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y and z are relative to the parent. Passing
    /// active as false leaves the whole subtree inactive.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// A square collider, size by size and 0.2 deep. The layer is what raycast masks select on.
    /// </summary>
    static GameObject Box(string name, Transform parent, float x, float y, float z, float size, int layer = 0)
    {
        GameObject g = Obj(name, parent, x, y, z);
        g.AddComponent<BoxCollider>().size = new Vector3(size, size, 0.2f);
        g.layer = layer;
        return g;
    }

    /// <summary>
    /// Texts get no parent. Every call here passes x and y between 0 and 1.
    /// </summary>
    static GameObject Text(string name, string text, float x, float y, bool active = true)
    {
        GameObject g = Obj(name, null, x, y, 0, active);
        g.AddComponent<GUIText>().text = text;
        return g;
    }

    /// <summary>
    /// Each quad gets its own material, named like its object. Host reads the black and white
    /// screens' _Timer from it.
    /// </summary>
    static GameObject Quad(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = Obj(name, parent, x, y, z);
        g.AddComponent<Renderer>().material = new Material(name);
        return g;
    }

    static T With<T>(GameObject g) where T : Component => g.AddComponent<T>();
    static AudioClip Clip(string name, float length = 1f) => new AudioClip(name, length);
    /// <summary>
    /// Two entries, language index 0 then 1; the titles' Strings follow the same order.
    /// </summary>
    static TextAsset[] Texts(string what) => new[] { new TextAsset(what + " (language 0)"), new TextAsset(what + " (language 1)") };
    /// <summary>
    /// Torso, then arm, the same order as quadsToChangeTexOf.
    /// </summary>
    static Texture2D[] Clothes(string what) => new[] { new Texture2D(what + " torso"), new Texture2D(what + " arm") };
    /// <summary>
    /// The point Reach away from (x0, 0), at the given angle counter-clockwise from +x. For
    /// example, OnReach(0, 30, z) gives (5.196, 3, z).
    /// </summary>
    static Vector3 OnReach(float x0, float degrees, float z) =>
        new Vector3(x0 + Reach * (float)System.Math.Cos(degrees * System.Math.PI / 180), Reach * (float)System.Math.Sin(degrees * System.Math.PI / 180), z);

    /// <summary>
    /// The arguments are time, value pairs: Curve(0, 0, 0.5f, 1, 1, 0) rises to 1 at 0.5 and falls
    /// back to 0 at 1. An odd last number is dropped.
    /// </summary>
    static AnimationCurve Curve(params float[] timesAndValues)
    {
        Keyframe[] keys = new Keyframe[timesAndValues.Length / 2];
        for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timesAndValues[2 * i], timesAndValues[2 * i + 1]);
        return new AnimationCurve(keys);
    }

    /// <summary>
    /// One animation per set, with four cells a row, so a 10-frame fall needs 3 rows and a 4-frame
    /// step needs 1.
    /// </summary>
    static aniSetCharacter Set(string name, int frames, int fps) => new aniSetCharacter
    {
        name = name,
        animations = new[] { new aniCharacter { name = name, framesPerRow = 4, frames = frames, fps = fps,
            textureMaterial = new Material(name) { mainTexture = new Texture2D(name + " sheet") } } },
    };

    static GameObject Animated(string name, Transform parent, params aniSetCharacter[] sets)
    {
        GameObject quad = Quad(name, parent);
        quad.AddComponent<anim_characterAbridged>().sets = sets;
        return quad;
    }

    static Speech Speech(string label, int phrases = 2)
    {
        Phrase[] p = new Phrase[phrases];
        // Each phrase gets text and a 1.2-second clip, labeled as in "x intro 1, phrase 2" and "x
        // intro 1 2".
        for (int i = 0; i < phrases; i++) p[i] = new Phrase { text = label + ", phrase " + (i + 1), audioClip = Clip(label + " " + (i + 1), 1.2f) };
        return new Speech { phrases = p };
    }

    static Speech[] Speeches(string label, int count)
    {
        Speech[] s = new Speech[count];
        for (int i = 0; i < count; i++) s[i] = Speech(label + " " + (i + 1));
        return s;
    }

    /// <summary>
    /// Two speeches of each kind, and none for successive introductions.
    /// </summary>
    static CharacterSpeech Lines(string who) => new CharacterSpeech
    {
        introductions = Speeches(who + " intro", 2),
        introductionsStage2 = Speeches(who + " stage-2 intro", 2),
        successResponses = Speeches(who + " success", 2),
        failureResponses = Speeches(who + " failure", 2),
        successiveIntroductions = new Speech[0],
    };

    /// <summary>The camera rig; buttons hang 5 units in front of the camera.</summary>
    static Camera Rig(GGC ggc)
    {
        // CamStructUber holds CamStruct at height 1.6, which holds the camera 30 units back along
        // -z. The camera object carries both the AudioSource and the Camera.
        ggc.camStructUber = Obj("CamStructUber").transform;
        ggc.camStruct = Obj("CamStruct", ggc.camStructUber, 0, 1.6f).transform;
        GameObject cam = Obj("Main Camera", ggc.camStruct, 0, 0, -30f);
        ggc.camAudioSource = With<AudioSource>(cam);
        return With<Camera>(cam);
    }

    /// <summary>The settings both levels have: flags, controls text and buttons, volume knob, black screen, music.</summary>
    static void Settings(GGC ggc, Transform cam, string music)
    {
        ggc.defaultSettings = new Settings { language = 0, volume = 0.8f };
        // These buttons are children of the camera, so they move with it. The flags sit side by
        // side at x -6 and -5.
        ggc.btnFlags = new[] { Box("Flag0", cam, -6f, 4.5f, 5f, 0.6f), Box("Flag1", cam, -5f, 4.5f, 5f, 0.6f) };
        // The selected markers start hidden and have no parent, so they do not follow the camera.
        ggc.btnFlagsSelected = new[] { Obj("Flag0Selected", null, 0, 0, 0, false), Obj("Flag1Selected", null, 0, 0, 0, false) };
        ggc.btnControls = Box("btnControls", cam, 5.5f, 4.5f, 5f, 0.6f);
        ggc.btnHideControlsEng = Box("btnHideControls", cam, 5.5f, 3.5f, 5f, 0.6f);
        ggc.btnHideControlsEng.SetActive(false);
        ggc.btnControlsLabels = new[] { Text("ControlsLabel0", "Controls (language 0)", 0.9f, 0.95f, false), Text("ControlsLabel1", "Controls (language 1)", 0.9f, 0.95f, false) };
        ggc.controlsInfo = Obj("ControlsInfo", null, 0, 0, 0, false);
        // GGC keeps the GUIText component of this inactive object.
        ggc.controlsText = Text("ControlsText", "", 0.5f, 0.5f, false).guiText;
        ggc.controlsTextAssets = Texts("controls");
        ggc.controlsTextAsset2 = new TextAsset("controls for the maps");
        // The knob is a 0.4 box at the origin of its track, which hangs at x 3, y -4.5 relative to
        // the camera.
        ggc.volumeSliderKnob = Box("VolumeKnob", Obj("VolumeTrack", cam, 3f, -4.5f, 5f).transform, 0, 0, 0, 0.4f);
        // This quad sits at local z 1, nearer the camera than the buttons at 5.
        ggc.blackScreen = Quad("BlackScreen", cam, 0, 0, 1f);
        ggc.musicAudioSource = With<AudioSource>(Obj("Music"));
        ggc.musicAudioSource.clip = Clip(music, 60f);
    }

    static void Menu()
    {
        // Both levels give this object the name GlobalFunctions, which Host.Game looks up.
        GGC ggc = With<GGC>(Obj("GlobalFunctions"));
        ggc.isMainMenu = true;
        Transform cam = Rig(ggc).transform;
        Settings(ggc, cam, "menu music");
        ggc.btnStart = Box("btnStart", cam, 0, -1f, 5f, 1f);
        ggc.btnStartLabels = new[] { Text("StartLabel0", "Start (language 0)", 0.5f, 0.4f, false), Text("StartLabel1", "Start (language 1)", 0.5f, 0.4f, false) };
        ggc.mouseRecommended = Text("MouseRecommended", "a mouse is recommended - press any key", 0.5f, 0.3f, false);
        ggc.aGameBy = Text("Credits", "a game by its makers", 0.5f, 0.2f, false);
        MainMenu menu = With<MainMenu>(Obj("MenuLayers"));
        // Three layers, each paired by position with a maxX from -1 to -3.
        menu.layer = new[] { Obj("Layer0", menu.transform).transform, Obj("Layer1", menu.transform).transform, Obj("Layer2", menu.transform).transform };
        menu.maxX = new[] { -1f, -2f, -3f };
        menu.curve = Curve(0, 0, 0.5f, 1, 1, 0);
    }

    static void Game()
    {
        GameObject global = Obj("GlobalFunctions");
        GGC ggc = With<GGC>(global);
        // In the game the same object carries both GGC and Subtitles, which are linked to each
        // other just below.
        Subtitles subtitles = With<Subtitles>(global);
        Camera camera = Rig(ggc);
        Transform cam = camera.transform;
        Settings(ggc, cam, "game music");
        ggc.subtitles = subtitles;
        subtitles.ggc = ggc;
        // One entry per world, four in all. Every world uses x 0 and height 1.6, the same height
        // the rig gives CamStruct.
        ggc.camStructPos = new[] { 0f, 0f, 0f, 0f };
        ggc.camStructPosY = new[] { 1.6f, 1.6f, 1.6f, 1.6f };
        // Only the game has a white screen, which is why Host checks for one.
        ggc.whiteScreen = Quad("WhiteScreen", cam, 0, 0, 1f);
        ggc.crowdAudioSource = With<AudioSource>(Obj("CrowdSound"));
        ggc.crowdAudioSource.clip = Clip("crowd", 30f);
        ggc.musicEnding = Clip("ending music", 30f);
        ggc.explosion = Clip("explosion");
        ggc.balloonPop = Clip("balloon pop", 0.3f);
        ggc.outOfBoundsSound = Clip("out of bounds", 0.5f);

        // Texts: intro, titles, score, timer, outro.
        ggc.introTextAssets = new TextAssets[4];
        ggc.introTitles = new Strings[4];
        for (int w = 0; w < 4; w++)
        {
            // y holds one value per language, in index order.
            ggc.introTextAssets[w] = new TextAssets { y = Texts("world " + w + " intro") };
            ggc.introTitles[w] = new Strings { y = new[] { "world " + w + " title (language 0)", "world " + w + " title (language 1)" } };
        }
        ggc.introText = Text("IntroText", "", 0.5f, 0.6f, false);
        ggc.introTextWide = Text("IntroTextWide", "", 0.5f, 0.6f, false);
        ggc.introTitleText = Text("IntroTitle", "", 0.5f, 0.5f, false);
        ggc.clickToContinue = Text("ClickToContinue", "", 0.5f, 0.1f, false);
        ggc.photos = Obj("Photos", null, 0, 0, 0, false);
        ggc.introClickCollider = Box("IntroClickCollider", cam, 0, 0, 6f, 4f);
        ggc.introClickCollider.SetActive(false);
        ggc.totalScoreText = Text("TotalScore", "", 0.99f, 0.95f).guiText;
        ggc.timerText = Text("Timer", "", 0.5f, 0.95f).guiText;
        subtitles.subtitlesText = Text("Subtitles", "", 0.5f, 0.1f, false).guiText;
        ggc.outro = Obj("Outro");
        ggc.outroTexts = Obj("OutroTexts");
        ggc.outroText = Text("OutroText", "", 0.5f, 0.6f).guiText;
        ggc.outroScore = Text("OutroScore", "", 0.5f, 0.4f).guiText;
        // A chained assignment: both texts become children of OutroTexts.
        ggc.outroText.transform.parent = ggc.outroScore.transform.parent = ggc.outroTexts.transform;
        ggc.outroTextAssets = Texts("outro");
        ggc.scoreTextPrefabPos = Text("ScoreTextPos", "", 0, 0).AsPrefab();
        ggc.scoreTextPrefabNeg = Text("ScoreTextNeg", "", 0, 0).AsPrefab();
        ggc.textWobbleCurve = Curve(0, 0, 1, 1);
        string[] bonusNames = { "time bonus", "bonus 1", "side objective", "level done", "wall", "fall", "accuracy", "wall 2" };
        // These are parallel arrays: bonus i takes name i and points i, and index records that
        // position. For example, "wall" at 4 is worth -50.
        int[] points = { 500, 10, 50, 100, -50, -100, 300, -20 };
        ggc.bonusTypes = new Bonus[bonusNames.Length];
        for (int i = 0; i < bonusNames.Length; i++)
            ggc.bonusTypes[i] = new Bonus { names = new[] { bonusNames[i] + " (language 0)", bonusNames[i] + " (language 1)" }, points = points[i], index = i };

        // The player, the legs and the arms.
        GameObject player = Obj("Player", null, 0, 0, PlayerZ);
        ggc.player = player;
        With<Rigidbody>(player);
        ControlsB controls = With<ControlsB>(player);
        controls.player = player;
        controls.globalFunctions = global;
        controls.movementSpeed = 5f;
        controls.movementCurve = Curve(0, 1, 1, 1);
        controls.torqueCurve = Curve(0, 1, 1, 0);
        controls.clothAnchorMoveCurve = Curve(0, 0, 0.5f, 1, 1, 0);
        controls.clothAnchorMoveCurveToFixed = Curve(0, 0, 1, 1);
        controls.cameraConstraint = new[] { 8f, 0f, 8f, 0f };
        controls.timeText = ggc.timerText;
        // A 0.3 box one unit under the player's origin; it is what the reacher's trigger meets.
        Box("Walker", player.transform, 0, -1f, 0, 0.3f);
        GameObject torso = Obj("UpperTorso", player.transform, 0, 1f);
        // The same torso object is known to both ControlsB and GGC. The head below is likewise
        // shared, and one quad serves as headCap, cap and hat.
        controls.upperTorso = ggc.upperBody = torso;
        controls.middleCube = Obj("MiddleCube", player.transform, 0, 0.5f);
        controls.head = ggc.head = Obj("Head", torso.transform, 0, 1.2f);
        controls.headCap = ggc.cap = ggc.hat = Quad("HeadCap", controls.head.transform, 0, 0.4f);
        ggc.quadsToChangeTexOf = new[] { Quad("TorsoQuad", torso.transform), Quad("ArmQuad", torso.transform) };
        ggc.artSchoolClothes = Clothes("art school");
        ggc.speechClothes = Clothes("speech");
        ggc.fuehrerClothes = Clothes("uniform");
        Transform left = Obj("ClothAnchorBottomLeft", torso.transform).transform;
        Transform right = Obj("ClothAnchorBottomRight", torso.transform).transform;
        controls.clothAnchorBottomLeft = left;
        controls.clothAnchorBottomRight = right;
        // The bottom cloth anchors are kept both one by one on ControlsB and as a pair in GGC.
        ggc.clothAnchors = new[] { left.gameObject, right.gameObject };
        // The arm reaches Reach units from the shoulder toward a far cursor, in the screen plane.
        GameObject shoulder = controls.structureControllable = Obj("ArmControllable", torso.transform, 0, 0.6f, 0, false);
        // The shoulder's forward is world +x and its up is world -z.
        shoulder.transform.localRotation = Quaternion.LookRotation(Vector3.right, new Vector3(0, 0, -1));
        controls.pointer = controls.handPointer = Obj("Pointer", torso.transform, 0, 0.6f).transform;
        controls.pointer.localRotation = Quaternion.LookRotation(Vector3.right, Vector3.up);
        // The upper arm sits at the shoulder, the forearm Reach / 2 along the shoulder's local y,
        // and the hand another Reach / 2 out, so the hand is Reach from the shoulder.
        GameObject upper = controls.upperArm = controls.rightArmUpper = Obj("UpperArm", shoulder.transform);
        GameObject fore = controls.rightArmForearm = Obj("Forearm", upper.transform, 0, Reach / 2);
        GameObject hand = controls.rightHand = Obj("Hand", fore.transform, 0, Reach / 2);
        controls.forearm = fore.transform;
        controls.hand = hand.transform;
        controls.trail = Obj("Trail", hand.transform);
        controls.trailPrefab = Obj("Trail").AsPrefab();
        GameObject paintTrail = Obj("PaintTrail");
        // The splash's toDestroy is its own object.
        SelfDestruct splash = With<SelfDestruct>(Obj("Splash", paintTrail.transform));
        splash.toDestroy = splash.gameObject;
        controls.trailPrefabPaint = paintTrail.AsPrefab();
        // Every moving body part gets a Rigidbody.
        foreach (GameObject part in new[] { torso, controls.middleCube, controls.head, controls.headCap, upper, fore, hand }) With<Rigidbody>(part);
        controls.structureWobbly = Obj("WobblyArm", torso.transform, 0, 0.6f);
        ggc.wobblyArmPrefabArtSchool = Obj("WobblyArmArtSchool").AsPrefab();
        ggc.wobblyArmPrefabSpeech = Obj("WobblyArmSpeech").AsPrefab();
        ggc.wobblyArmPrefabFuehrer = Obj("WobblyArmUniform").AsPrefab();
        // The legs are not under the player. They sit 0.5 below it at the player's depth, and
        // LegsPositioning holds the player's transform.
        GameObject legs = ggc.legs = controls.legs = Obj("Legs", null, 0, -0.5f, PlayerZ);
        With<LegsPositioning>(legs).playerTransform = player.transform;
        // The idle set has 1 frame at 1 fps; step has 4 frames at 12 fps.
        controls.legsQuad = Animated("LegsQuad", legs.transform, Set("idle", 1, 1), Set("step", 4, 12));
        GameObject bonusText = Text("BonusText", "", 0, 0);
        With<BonusTextRise>(bonusText);
        controls.bonusText = bonusText.AsPrefab();

        // What a fall throws.
        ggc.fallPrefabArtSchool = Fall("FallArtSchool");
        // Each fall prefab is a 10-frame animated fall at 10 fps, with a Fallen quad prefab as its
        // replacement.
        ggc.fallPrefab = Fall("Fall");
        ggc.shoePrefab = Thrown("Shoe");
        ggc.stickPrefab = Thrown("Stick");
        ggc.stickPrefabArtSchool = Thrown("Brush");
        ggc.dropCapPrefab = Thrown("DropCap");

        // The worlds: 0 apart, 1 to 3 under last3Worlds, which follows the player on a reset.
        GameObject[] worlds = ggc.worlds = new GameObject[4];
        worlds[0] = Obj("World0");
        // Its x is ggc.resetPosWorldDefault as the new component holds it; y and z are 0.
        ggc.last3Worlds = Obj("Last3Worlds", null, ggc.resetPosWorldDefault);
        // Worlds 1 to 3 start inactive under Last3Worlds; world 0 is active and stands apart.
        for (int w = 1; w < 4; w++) worlds[w] = Obj("World" + w, ggc.last3Worlds.transform, 0, 0, 0, false);
        // GGC and Subtitles share this one array.
        GameObject[] heads = ggc.generalHeadBase = subtitles.generalHeadBase = new GameObject[4];
        for (int w = 0; w < 4; w++)
        {
            // Each world's general head sits at (-4, 3) in its world, at art depth.
            heads[w] = Obj("GeneralHead" + w, worlds[w].transform, -4f, 3f, ArtZ);
            General general = With<General>(heads[w]);
            // Three sets: idle of 1 frame, and talk and meinFuehrer of 4 frames each at 1 fps.
            general.generalHead = Animated("HeadQuad", heads[w].transform, Set("idle", 1, 1), Set("talk", 4, 1), Set("meinFuehrer", 4, 1));
            general.globalFunctions = global;
            general.headMoveCurve = Curve(0, 0, 0.25f, 1, 0.75f, -1, 1, 0);
            With<AudioSource>(heads[w]);
        }
        controls.generalHeadBase = heads[0];
        subtitles.generalSpeech = Lines("art teacher");
        subtitles.generalSpeechSpeech = Lines("speech general");
        subtitles.actualGeneralSpeech = Lines("general");
        subtitles.epilogueSpeech = Lines("epilogue");
        subtitles.meinFuehrer = Speeches("mein Fuehrer", 2);
        subtitles.wasZum = Speeches("was zum", 2);

        // World 0: the walk to the easel, and the paintings, whose strokes lie on the arm's reach
        // from where the player stands after three steps (1.6 each), when the reacher is met.
        PaintingReacher reacher = With<PaintingReacher>(Box("PaintingReacher", worlds[0].transform, 5f, -1f, PlayerZ, 1f));
        // As a trigger, it is one of the boxes the engine's trigger pass tests against every other
        // live collider.
        reacher.collider.isTrigger = true;
        reacher.globalFunctions = global;
        ggc.paintingsParent = Obj("Paintings", worlds[0].transform).transform;
        // The painting spot is at x 10, height 1.6, at art depth.
        ggc.currentPaintingGO = Obj("PaintingPlaceholder", ggc.paintingsParent, 10f, 1.6f, ArtZ);
        ggc.paintings = new[] { Painting("Painting0", 30f), Painting("Painting1", 30f) };

        // World 1: the crowd.
        GameObject crowd = Obj("Crowd", worlds[1].transform, 0, -3f, ArtZ);
        With<EditorCountChildren>(crowd);
        // Nine people, at x -8 to 8, 2 apart.
        for (int i = 0; i < 9; i++) With<CrowdPersonJump>(Obj("Person" + i, crowd.transform, -8f + 2f * i)).globalFunctions = global;
        ggc.crowdJumpCurve = Curve(0, 0, 0.5f, 1, 1, 0);
        ggc.crowdPosCurve = Curve(0, 0, 0.25f, 1, 0.75f, -1, 1, 0);

        // World 2: the maps, on the arm's reach from the player, whom the world follows.
        ggc.mapsParent = Obj("Maps", worlds[2].transform).transform;
        ggc.mapFrameNormal = Obj("MapFrameNormal", null, 0, 0, 0, false);
        ggc.mapFrameWide = Obj("MapFrameWide", null, 0, 0, 0, false);
        ggc.maps = new[] { MapPrefab("Map0", 20f, false), MapPrefab("Map1", 20f, true) };
        ggc.screenShakeCurve = Curve(0, 0, 0.25f, 1, 0.5f, -1, 0.75f, 1, 1, 0);

        // World 3: the balloon.
        GameObject balloonBase = Obj("BalloonBase", worlds[3].transform, 4f, 2f, -20f);
        controls.balloonBase = balloonBase;
        ggc.btnBalloon = Box("Balloon", balloonBase.transform, 0, 0, 0, 1f);
        With<Hover>(ggc.btnBalloon).curve = Curve(0, 0, 1, 1, 2, 0);
    }

    /// <summary>
    /// A quad with a Rigidbody.
    /// </summary>
    static GameObject Thrown(string name)
    {
        GameObject g = Quad(name, null);
        With<Rigidbody>(g);
        return g.AsPrefab();
    }

    static GameObject Fall(string name)
    {
        GameObject fall = Obj(name);
        FallAnim anim = With<FallAnim>(fall);
        anim.quad = Animated("FallQuad", fall.transform, Set("fall", 10, 10));
        anim.replacementPrefab = Quad("Fallen", null).AsPrefab();
        return fall.AsPrefab();
    }

    /// <summary>A start collider, four strokes on "colliders" and the canvas behind them.</summary>
    static Map Painting(string name, float time)
    {
        GameObject p = Obj(name);
        Transform strokes = Obj("colliders", p.transform).transform;
        // Strokes are placed relative to a painting at x 10, so x0 of -5.2 is the player's 4.8
        // seen from there. Their y of 0 lines up with the shoulder's 1.6 when the painting sits at
        // 1.6.
        float x0 = 4.8f - 10f;
        int n = 1;
        // 30° gives a stroke at about (0, 3), 10° at (0.71, 1.04), -10° at (0.71, -1.04) and -30°
        // at (0, -3).
        foreach (float degrees in new[] { 30f, 10f, -10f, -30f })
        {
            Vector3 at = OnReach(x0, degrees, 0);
            // Strokes are on layer 17, the start on 10 and the canvas on 18.
            Box("stroke" + n++, strokes, at.x, at.y, 0, 0.8f, 17);
        }
        // At 45° the start lands at about (-0.96, 4.24), above the first stroke.
        Vector3 start = OnReach(x0, 45f, 0);
        Box("paintStart", p.transform, start.x, start.y, 0, 0.8f, 10);
        GameObject canvas = Box("canvas", p.transform, 0.5f, 0, 0.5f, 1f, 18);
        // The canvas box is widened to 3 by 10, centred 0.5 to the right of and 0.5 behind the
        // strokes' plane.
        canvas.GetComponent<BoxCollider>().size = new Vector3(3f, 10f, 0.2f);
        // colliderAmount matches the four strokes.
        return new Map { mapPrefab = p.AsPrefab(), time = time, colliderAmount = 4 };
    }

    /// <summary>A start, a side-objective pickup, the finish line and a wall.</summary>
    static Map MapPrefab(string name, float time, bool wide)
    {
        GameObject m = Obj(name);
        (string, float, int)[] parts = { ("mapStart", 45f, 10), ("pickup", 20f, 15), ("finish", 0f, 11), ("wall", -25f, 8) };
        foreach (var (part, degrees, layer) in parts)
        {
            Vector3 at = OnReach(0, degrees, ArtZ);
            // Each part is raised 1.6 to shoulder height: the finish at 0° lands at (6, 1.6) and
            // the wall at -25° at about (5.44, -0.94).
            Box(part, m.transform, at.x, at.y + 1.6f, at.z, 0.8f, layer);
        }
        return new Map { mapPrefab = m.AsPrefab(), time = time, wide = wide };
    }
}
