/*
 * Checks how the player falls over in each world. The host tilts the player and advances time,
 * then the tests check the pieces the fall throws, the scene reset and the score messages written
 * to the host output. Pieces are counted by exact object name over Engine.objects, so spawned
 * clones show up as counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToppleTests
{
    static int Count(string name) => Engine.objects.Count(g => g.name == name);

    [Fact]
    public void AFallInWorld2ThrowsItsPiecesThenAllGoesAndTheMapReloads()
    {
        Host host = Play.Game();
        host.Run(Play.ToWorld2);
        GameObject map = GameObject.Find("Map0(Clone)");
        // The fall is taken to happen after the 0.02 s wait that follows the tilt, so fell is set
        // 0.02 s ahead.
        float x = GameObject.Find("Player").transform.position.x, fell = Time.time + 0.02f;
        // The output index at this point lets When search only the lines written after the fall.
        int from = host.Output.Count;
        host.Run("tilt 90\nwait 0.02");
        Assert.True(GGC.blockControls);
        Assert.Null(GameObject.Find("Legs"));
        Assert.Equal(12, GameObject.Find("Player").layer);
        GameObject fall = GameObject.Find("Fall(Clone)");
        Assert.Equal(x, fall.transform.position.x);
        Assert.Equal(-1f, fall.transform.localScale.x);
        Assert.Equal(1, Count("Shoe(Clone)"));
        Assert.Equal(1, Count("Stick(Clone)"));
        Assert.Equal(1, Count("DropCap(Clone)"));
        anim_characterAbridged anim = Play.Get<anim_characterAbridged>("FallQuad");
        // Up to frame 7 of FallQuad only one shoe exists, and the frame after that adds the
        // second.
        while (anim.currentFrame < 7)
        {
            Assert.Equal(1, Count("Shoe(Clone)"));
            host.Frame();
        }
        host.Frame();
        Assert.Equal(2, Count("Shoe(Clone)"));
        host.Run("wait 0.5");
        // Unity objects that have been destroyed convert to false, so this checks that the fall
        // object was removed.
        Assert.False(fall);
        Assert.Equal(-1f, GameObject.Find("s").transform.localScale.x);
        host.Run("wait 0.3");
        Assert.Contains(host.Output, l => l.Contains("text Subtitles: mein Fuehrer"));
        host.Run("wait 0.8");
        // The screen goes black about 2 s after the fall; the check rounds to one decimal place.
        Assert.Equal(fell + 2f, host.When("screen black", from), 1);
        Assert.Equal(0, Count("Shoe(Clone)") + Count("Stick(Clone)") + Count("DropCap(Clone)") + Count("s"));
        Assert.False(map);
        Assert.NotNull(GameObject.Find("Map0(Clone)"));
        Assert.NotNull(GameObject.Find("Legs"));
        Assert.Equal(0, GameObject.Find("Player").layer);
        Assert.Equal(0f, GameObject.Find("Player").transform.eulerAngles.z);
        Assert.False(GGC.blockControls);
        // After the reload, finishing a pointing run shows the fall penalty of -100.
        host.Run("wait 1\nbutton Start/Stop Pointing\nmouse mapStart\nmouse finish\nwait 2");
        Assert.True(host.Said("text ScoreTextNeg(Clone): fall (language 1) -100"));
    }

    [Fact]
    public void AFallInWorld1DropsTheCrowdScoreAndRestartsTheRound()
    {
        Host host = Play.Game();
        // The world 1 round is almost over at 29 s when the fall happens.
        host.Run(Play.ToWorld1 + "\nwait 29\ntilt -90");
        float fell = Time.time;
        Assert.True(host.Said("hidden: ScoreTextPos(Clone)"));
        Assert.False(GameObject.Find("Fall(Clone)"));
        host.Run("wait 0.2");
        Assert.Equal(0f, GameObject.Find("Player").transform.eulerAngles.z);
        // 0.2 s later the player is upright and the timer reads 30 again, so the round has
        // restarted.
        Assert.Equal("30", Play.Get<GUIText>("Timer").text);
        Assert.False(GGC.crowdJumpOn);
        host.Run("wait 3.2");
        Assert.True(GGC.crowdJumpOn);
        // The last crowd-pleaser message is expected 0.16 + 3.02 s after the fall.
        Assert.Equal(fell + 0.16f + 3.02f, host.Times("text ScoreTextPos(Clone): Crowd pleaser +0").Last(), 1);
    }

    [Fact]
    public void AFallGoesToTheSideOfTheLean()
    {
        Host host = Play.Game();
        host.Run("tilt 90\nwait 0.4");
        // A tilt of 90 sends the fall to scale x -1 with the brush at 234 degrees. A tilt of 270
        // mirrors this to scale x 1 with the brush at 315 degrees.
        Assert.Equal(-1f, GameObject.Find("FallArtSchool(Clone)").transform.localScale.x);
        Assert.Equal(234f, GameObject.Find("Brush(Clone)").transform.eulerAngles.z, 1);
        Assert.Contains(host.Output, l => l.Contains("text Subtitles: was zum"));
        host.Run("wait 3\ntilt 270\nwait 0.02");
        Assert.Equal(1f, GameObject.Find("FallArtSchool(Clone)").transform.localScale.x);
        Assert.Equal(315f, GameObject.Find("Brush(Clone)").transform.eulerAngles.z, 1);
    }

    [Fact]
    public void ThreeFallsInWorld1sCountdownStartTheRoundOnce()
    {
        Host host = Play.AtWorld(1);
        // Three falls one second apart, all inside the countdown, must give one crowd-pleaser
        // message and one timer reset to 30.
        host.Run("wait 5\ntilt 90\nwait 1\ntilt 90\nwait 1\ntilt 90\nwait 25");
        Assert.Single(host.Output, l => l.EndsWith("Crowd pleaser +0"));
        Assert.Single(host.Output, l => l.EndsWith("text Timer: 30"));
    }
}
