/*
 * Tests for world 1's crowd round. Leans are sent one frame at a time through host.Step, and the
 * gain is read from the crowd score text. The tests check that walking and pointing stay blocked,
 * how the score grows for a good or a bad lean, how the text rises, and the bounds of the jump and
 * pleasure values held by GGC.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class CrowdTests
{
    const float HeadMaxPos = 2.172282f;

    /// <summary>
    /// Cuts the "Crowd pleaser +" prefix off the score text and parses the rest with the invariant
    /// culture.
    /// </summary>
    static float Score() => float.Parse(Play.Get<GUIText>("ScoreTextPos(Clone)").text.Substring("Crowd pleaser +".Length), CultureInfo.InvariantCulture);

    /// <summary>
    /// Sends one lean per frame for the given number of frames and returns the score gained. The
    /// lean is side × GetCrowdPos × HeadMaxPos, e.g. side 1 at crowd position 1 gives 2.172282.
    /// </summary>
    static float Lean(Host host, GGC game, float side, int frames)
    {
        float before = Score();
        for (int i = 0; i < frames; i++) host.Step("lean " + (side * game.GetCrowdPos() * HeadMaxPos).ToString(CultureInfo.InvariantCulture));
        return Score() - before;
    }

    [Fact]
    public void ARoundScoresTheBetterLeanHigherAndAddsItsScoreToTheTotalBeforeWorld2()
    {
        Host host = Play.Game();
        host.Run(Play.ToWorld1 + "\nwait 2");
        GGC game = host.Game;
        Assert.True(host.Said("sound: crowd"));
        Transform player = GameObject.Find("Player").transform;
        float x = player.position.x;
        // During the round, walking and pointing have no effect: x is unchanged, no
        // ArmControllable appears and the camera stays at 0.
        host.Run("axis Horizontal 1\nbutton Start/Stop Pointing\nwait 0.5\naxis Horizontal 0\nwait 21.2");
        Assert.Equal(x, player.position.x);
        Assert.Null(GameObject.Find("ArmControllable"));
        Assert.Equal(0f, Camera.main.transform.localPosition.x);
        // The first score line is not yet out 21.7 s in, but it is 0.5 s later.
        Assert.False(host.Said("text ScoreTextPos(Clone): Crowd pleaser +0"));
        host.Run("wait 0.5");
        Assert.True(host.Said("text ScoreTextPos(Clone): Crowd pleaser +0"));
        Assert.True(GameObject.Find("Person4").transform.localPosition.y > 0f);

        // 500 frames of the matching lean gain between 198 and 201, and the opposite lean gains at
        // least 50 less.
        float good = Lean(host, game, 1f, 500);
        Assert.Equal(1f, game.crowdAudioSource.pitch, 2);
        float bad = Lean(host, game, -1f, 500);
        Assert.InRange(good, 198f, 201f);
        Assert.True(bad < good - 50f);
        Assert.True(host.Said("text Timer: 10"));

        host.Run("wait 11.7");
        float crowd = Score();
        Transform text = GameObject.Find("ScoreTextPos(Clone)").transform;
        float previous = text.localPosition.y;
        // The score text only rises until it is destroyed; the destroyed Transform then tests
        // false and ends the loop.
        for (int i = 0; i < 15; i++)
        {
            host.Frame();
            if (!text) break;
            Assert.True(text.localPosition.y >= previous);
            previous = text.localPosition.y;
        }
        host.Run("wait 1.5");
        // The total is 1316 plus the crowd score rounded to a whole number.
        Assert.True(host.Said("text TotalScore: total score: " + (1316 + Mathf.RoundToInt(crowd))));
        Assert.True(host.Said("world 2"));
    }

    [Fact]
    public void JumpAmountAndPleasureHoldAtTheirBounds()
    {
        Host host = Play.AtWorld(1);
        GGC game = host.Game;
        // 31.5 s in, the crowd position has reached 1.
        host.Run("wait 24\nwait 7.5");
        Assert.Equal(1f, game.GetCrowdPos(), 2);
        Assert.Equal(1f, game.GetJumpAmount(8.593644f), 2);
        Assert.Equal(0f, game.GetJumpAmount(4.5f));
        Assert.Equal(0f, game.GetJumpAmount(-8f));
        Assert.Equal(0f, GameObject.Find("Person0").transform.localPosition.y);
        // A lean of 9 or -9 drives the pleasure straight to its bound, 1 or 0.
        host.Step("lean 9");
        Assert.Equal(1f, game.GetCrowdPleasure(), 2);
        host.Step("lean -9");
        Assert.Equal(0f, game.GetCrowdPleasure(), 2);
    }
}
