/*
 * Tests of world 3 and the ending. The first plays the whole game through Play's step strings,
 * then the balloon, the outro and the key presses back to the menu and into a new game. The second
 * measures the times between explosions and between epilogue lines. Times are taken from output
 * lines after the one that ends "world 3".
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EndingTests
{
    [Fact]
    public void TheEndingRunsFromWorld3ToTheBalloonTheOutroAndBackToTheMenu()
    {
        Host host = Play.Game();
        host.Run(Play.ToWorld2 + "\n" + Play.Maps);
        Assert.True(host.Said("text IntroTextWide: world 3 intro (language 1)"));
        // Once the intro is clicked away, the legs and maps are gone, the player moves to layer 12
        // and controls are blocked.
        host.Run("click IntroClickCollider\nwait 2.4");
        Assert.Null(GameObject.Find("Legs"));
        Assert.Equal(12, GameObject.Find("Player").layer);
        Assert.Null(GameObject.Find("Maps"));
        Assert.True(GGC.blockControls);
        Assert.Equal(-2.010033f, host.Game.camStruct.localPosition.x);
        // The first epilogue subtitle comes 0.34 s after IntroTitle is hidden. The search starts
        // at the "world 3" line so that earlier intros do not match.
        Assert.Equal(host.When("hidden: IntroTitle", host.Output.FindIndex(l => l.EndsWith("world 3"))) + 0.34f,
            Play.At(host.Output.Find(l => l.Contains("text Subtitles: epilogue intro"))), 2);
        Transform balloon = GameObject.Find("Balloon").transform;
        float y = balloon.localPosition.y;
        host.Run("wait 0.5");
        Assert.NotEqual(y, balloon.localPosition.y);
        Assert.Equal(0f, Camera.main.transform.localPosition.x);

        // Popping the balloon starts the outro and shows the final score of 2945, and the
        // subtitles box is removed.
        host.Run("click Balloon\nwait 0.1");
        Assert.True(host.Said("sound: balloon pop"));
        Assert.True(host.Said("sound: ending music"));
        Assert.True(host.Said("text OutroText: outro (language 1)"));
        Assert.True(host.Said("text OutroScore: 2945"));
        Assert.Null(GameObject.Find("Subtitles"));
        // Each key press after a 0.5 s wait steps the loaded level, first to 1, then to 0, and
        // from 0 the start button begins a new game in world 0.
        host.Run("wait 0.5\nkey\nwait 0.1");
        Assert.Equal(1, Application.loadedLevel);
        host.Run("wait 0.5\nkey\nwait 0.1");
        Assert.Equal(0, Application.loadedLevel);
        host.Run("key\nclick btnStart\nwait 1.5");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("world 0 intro (language 1)", Play.Get<GUIText>("IntroText").text);
    }

    [Fact]
    public void ExplosionsComeAboutEveryTwoSecondsOnceTheScreenIsClearAndTheEpilogueEveryTen()
    {
        Host host = Play.AtWorld(3);
        host.Run("wait 24");
        int from = host.Output.FindIndex(l => l.EndsWith("world 3"));
        List<float> explosions = host.Times("sound: explosion", from);
        // The first explosion comes 2.04 s after "screen clear", then one every 1.6 to 2.52 s, at
        // least seven within the 24 s.
        Assert.Equal(host.When("screen clear", from) + 2.04f, explosions[0], 2);
        for (int i = 1; i < explosions.Count; i++) Assert.InRange(explosions[i] - explosions[i - 1], 1.6f, 2.52f);
        Assert.True(explosions.Count >= 7);
        List<string> lines = host.Output.FindAll(l => l.Contains("text Subtitles: epilogue intro") && l.EndsWith("phrase 1"));
        Assert.Equal(host.When("hidden: IntroTitle", from) + 0.34f, Play.At(lines[0]), 2);
        // The epilogue's first phrase repeats about 10 s after its first showing.
        Assert.Equal(host.When("hidden: IntroTitle", from) + 10.36f, Play.At(lines[1]), 1);
    }
}
