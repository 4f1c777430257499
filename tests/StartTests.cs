/*
 * Drives the menu and start-up flow through a scripted host that takes newline-separated commands
 * and records what it said. Each test builds a fresh menu with Play.Menu, runs command scripts,
 * then checks the recorded output lines alongside scene objects and GGC.currentSettings. The
 * scripts depend on order: a key press must come before btnStart is clicked.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheMenuScrollsAKeyOpensItAndStartLoadsTheGame()
    {
        Host host = Play.Menu();
        // The unreadable second line is reported by its line number, and the rest of the script
        // still runs, so the key press still opens the menu.
        host.Run("wait 1\nfly away\nkey");
        Assert.True(host.Said("line 2: cannot read \"fly away\""));
        // After one second the scroll has moved this layer more than one unit to the left.
        Assert.True(GameObject.Find("Layer2").transform.localPosition.x < -1f);
        Assert.True(host.Said("screen black"));
        Assert.True(host.Said("hidden: MouseRecommended"));
        Assert.True(host.Said("screen clear"));
        Assert.True(host.Said("text Credits: a game by its makers"));
        Assert.True(host.Said("sound: menu music"));
        host.Run("click btnStart\nwait 1");
        Assert.True(host.Said("screen fading to black"));
        Assert.True(host.Said("level 1: the game"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheSettingsWorkOnBothLevels(bool inGame)
    {
        Host host = Play.Menu();
        // With the flag set, the settings are checked on the in-game level. They are reached by
        // the same key, start and wait sequence the intro test uses.
        if (inGame) host.Run("key\nclick btnStart\nwait 1.5");
        // SelectLanguage, as written, selects language 1 whichever flag is clicked.
        host.Run("click Flag0");
        Assert.Equal(1, GGC.currentSettings.language);
        Assert.NotNull(GameObject.Find("Flag1Selected"));
        host.Run("click btnControls");
        Assert.Equal("controls (language 1)", Play.Get<GUIText>("ControlsText").text);
        Assert.NotNull(GameObject.Find("btnHideControls"));
        host.Run("click btnHideControls");
        Assert.Null(GameObject.Find("ControlsText"));
        Transform knob = GameObject.Find("VolumeKnob").transform;
        // Dragging the knob to the far right of the screen is expected to give volume 1 in both
        // the settings and the AudioListener, with the knob at local x 2.
        host.Run("mouse VolumeKnob\ndown\nmouse 790 10\nup");
        Assert.Equal(1f, GGC.currentSettings.volume);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(2f, knob.localPosition.x);
        // Dragging to the far left is expected to give volume 0, with the knob back at local x 0.
        host.Run("mouse VolumeKnob\ndown\nmouse 10 10\nup");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0f, knob.localPosition.x);
        // Opening and closing the settings leaves the in-game intro text in place.
        if (inGame) Assert.NotNull(GameObject.Find("IntroText"));
    }

    [Fact]
    public void TheGameStartsWithTheIntroThenTheTitleThenTheFirstPainting()
    {
        Host host = Play.Menu();
        host.Run("key\nclick btnStart\nwait 1.5");
        Assert.True(host.Said("text IntroText: world 0 intro (language 1)"));
        Assert.True(host.Said("text ClickToContinue: - click to continue -"));
        Assert.NotNull(GameObject.Find("Photos"));
        // A click away from IntroClickCollider does not advance the intro.
        host.Run("mouse 400 50\ndown\nup\nwait 0.5");
        Assert.NotNull(GameObject.Find("IntroText"));
        // IntroText is gone within 1.9 s of the collider click, and the title is still up. It is
        // gone 0.2 s later, when the fade-in begins.
        host.Run("click IntroClickCollider\nwait 1.9");
        Assert.Null(GameObject.Find("IntroText"));
        Assert.Equal("world 0 title (language 1)", Play.Get<GUIText>("IntroTitle").text);
        host.Run("wait 0.2");
        Assert.Null(GameObject.Find("IntroTitle"));
        Assert.True(host.Said("screen fading in"));
        host.Run("wait 1");
        Assert.True(host.Said("screen clear"));
        Assert.True(host.Said("text ControlsText: controls (language 1)"));
        Assert.True(host.Said("text TotalScore: 0"));
        Assert.True(host.Said("text Timer: 0"));
        Assert.True(host.Said("sound: game music"));
        Assert.NotNull(GameObject.Find("Painting0(Clone)"));
        Assert.Null(GameObject.Find("PaintingPlaceholder"));
    }
}
