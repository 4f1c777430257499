// The host's part: it starts the game at level 0, plays a script of player input frame by
// frame on the engine's stand-in, and tells what a player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Host
{
    /// <summary>
    /// Every line that Say writes, in order, time stamp included.
    /// </summary>
    public readonly List<string> Output = new List<string>();
    public Action<string> Print;
    /// <summary>
    /// The text last told for each GUIText, or null once it was told hidden, so only changes are
    /// told.
    /// </summary>
    readonly Dictionary<GUIText, string> shown = new Dictionary<GUIText, string>();
    /// <summary>
    /// The last _Timer value read for each screen key. A key not yet read counts as 0, so a screen
    /// that starts at 0 is never told.
    /// </summary>
    readonly Dictionary<string, float> screens = new Dictionary<string, float>();
    /// <summary>
    /// The last phrase told for each screen, so a fade that keeps rising is told once rather than
    /// every frame.
    /// </summary>
    readonly Dictionary<string, string> said = new Dictionary<string, string>();
    int level = -1, world = -1;

    /// <summary>A fresh start: the game's static fields at their first values, a seeded random source, level 0.</summary>
    public Host(int seed = 1)
    {
        // Sets every static field of every type in the game's assembly to its type's default (0,
        // false or null), except constants and readonly fields. Field initializers are not run
        // again.
        foreach (Type t in typeof(GGC).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        GGC.currentWorldIndex = -1;
        // The seed makes a script's random draws the same on every run.
        UnityEngine.Random.source = new System.Random(seed);
        AudioListener.volume = 1f;
        // Every sound the engine plays is told by its clip's name.
        AudioSource.played = (source, clip) => Say("sound: " + clip.name);
        Engine.Boot(Levels.Build);
    }

    public GGC Game => GameObject.Find("GlobalFunctions").GetComponent<GGC>();

    void Say(string what)
    {
        // Two decimals in the invariant culture, as "[1.24] sound: explosion".
        string line = "[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] " + what;
        Output.Add(line);
        Print?.Invoke(line);
    }

    public void Frame()
    {
        // The engine reads this frame's input first. Then the one-frame inputs are dropped, while
        // mouseHeld and the axes stay until a script line changes them, and only then is the
        // result observed.
        Engine.Step();
        Input.buttonsDown.Clear();
        Input.keyHeld = Input.mouseDown = Input.mouseUp = false;
        Observe();
    }

    public void Wait(float seconds)
    {
        // The frame count is seconds / deltaTime, rounded. With 0.02, "wait 1" runs 50 frames, and
        // "wait 0.01" rounds 0.5 to even, giving 0, so no frame runs.
        for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--) Frame();
    }

    /// <summary>Each text shown, changed or hidden, the screen's fades, the level and the world.</summary>
    void Observe()
    {
        if (Application.loadedLevel != level)
        {
            Say("level " + (level = Application.loadedLevel) + (level == 0 ? ": the main menu" : ": the game"));
            // Fade state is forgotten on a level change, so the new level's fades are told afresh.
            screens.Clear();
            said.Clear();
        }
        if (level == 1 && GGC.currentWorldIndex != world) Say("world " + (world = GGC.currentWorldIndex));
        List<GUIText> texts = Engine.All<GUIText>().ToList();
        // A text whose object has left the scene is told hidden only if it was last shown.
        foreach (GUIText gone in shown.Keys.Except(texts).ToList())
        {
            if (shown[gone] != null) Say("hidden: " + gone.gameObject.name);
            shown.Remove(gone);
        }
        foreach (GUIText text in texts)
        {
            // A text counts as shown only when it is enabled, active in the hierarchy and not
            // empty.
            string now = text.enabled && text.gameObject.activeInHierarchy && text.text != "" ? text.text : null;
            shown.TryGetValue(text, out string before);
            if (now == before) continue;
            shown[text] = now;
            Say(now == null ? "hidden: " + text.gameObject.name : "text " + text.gameObject.name + ": " + now);
        }
        GGC game = Game;
        Fade("black", game.blackScreen, "black", "fading to black", "fading in", "clear");
        // Only level 1 builds a white screen, hence the check.
        if (game.whiteScreen) Fade("white", game.whiteScreen, "white flash", "white flash", "white flash", "clear of white");
    }

    void Fade(string key, GameObject screen, string full, string rising, string falling, string clear)
    {
        float now = screen.renderer.material.GetFloat("_Timer");
        screens.TryGetValue(key, out float before);
        if (now == before) return;
        screens[key] = now;
        // A value of 1 or more is full and 0 or less is clear. Anything between is rising or
        // falling against the last read. For example, black at 0.2, 0.5, 0.9 and then 1 tells
        // "fading to black" once, then "black".
        string what = now >= 1f ? full : now <= 0f ? clear : now > before ? rising : falling;
        if (what != said.GetValueOrDefault(key)) Say("screen " + (said[key] = what));
    }

    /// <summary>Plays a script, one step a line; a line it cannot read is told with its number.</summary>
    public void Run(IEnumerable<string> lines)
    {
        int number = 0;
        foreach (string raw in lines)
        {
            number++;
            // Anything after # is a comment. Blank lines are skipped but still counted, so the
            // numbers told match the file.
            string line = raw.Split('#')[0].Trim();
            if (line != "" && !Step(line)) Say("line " + number + ": cannot read \"" + line + "\"");
        }
    }

    public void Run(string script) => Run(script.Split('\n'));

    public bool Step(string line)
    {
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // The text after the first word, so a button name may contain spaces.
        string rest = line.Substring(w[0].Length).Trim();
        float a;
        switch (w[0])
        {
            case "wait" when w.Length == 2 && Number(w[1], out a): Wait(a); return true;
            case "key" when w.Length == 1: Input.keyHeld = true; break;
            case "button" when rest != "": Input.buttonsDown.Add(rest); break;
            case "axis" when w.Length == 3 && Number(w[2], out a): Input.axes[w[1]] = a; break;
            // Aim runs inside the when clause and has already set the mouse, as in "mouse 400 300"
            // or "mouse btnStart".
            case "mouse" when Aim(w): break;
            case "down" when w.Length == 1: Input.mouseDown = Input.mouseHeld = true; break;
            case "up" when w.Length == 1: Input.mouseHeld = false; Input.mouseUp = true; break;
            // A click takes two frames: one with the button down, one with it up.
            case "click" when Aim(w): Step("down"); return Step("up");
            case "tilt" when w.Length == 2 && Number(w[1], out a):
                GameObject.Find("Player").transform.eulerAngles = new Vector3(0, 0, a);
                break;
            case "lean" when w.Length == 2 && Number(w[1], out a):
                Transform torso = GameObject.Find("UpperTorso").transform;
                torso.localPosition = new Vector3(a, torso.localPosition.y, torso.localPosition.z);
                break;
            default: return false;
        }
        Frame();
        return true;
    }

    static bool Number(string s, out float value) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /// <summary>The mouse at screen pixels X Y, or over an object.</summary>
    static bool Aim(string[] w)
    {
        // Two numbers are pixels. Otherwise a single word names an object, whose position the main
        // camera turns into pixels. Anything else fails.
        if (w.Length == 3 && Number(w[1], out float x) && Number(w[2], out float y))
        {
            Input.mousePosition = new Vector3(x, y, 0);
            return true;
        }
        GameObject target = w.Length == 2 ? GameObject.Find(w[1]) : null;
        if (!target) return false;
        Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
        Input.mousePosition = new Vector3(p.x, p.y, 0);
        return true;
    }
}
