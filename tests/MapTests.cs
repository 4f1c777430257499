/*
 * Tests for world 2's maps. Pointing starts at mapStart, and the mouse is moved onto the pickup, a
 * wall or the finish line. They check the pickup bonus text, the scoring, the reload after a wall,
 * the time bonus, and the sways and explosions of the last map, using the output lines and scene
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Pointing has to be switched on before the mouse reaches mapStart, where the trail begins.
    /// </summary>
    const string Start = "button Start/Stop Pointing\nmouse mapStart";

    [Fact]
    public void AMapDrawnToItsFinishLineWithAPickupScoresAndTheNextMapLoads()
    {
        Host host = Play.Game();
        host.Run(Play.ToWorld2);
        Assert.NotNull(GameObject.Find("Map0(Clone)"));
        Assert.NotNull(GameObject.Find("MapFrameNormal"));
        // Read before the pickup is taken, since taking it destroys the object.
        Vector3 at = GameObject.Find("pickup").transform.position;
        host.Run(Start);
        Assert.NotNull(GameObject.Find("Trail(Clone)"));
        host.Run("mouse pickup");
        // The bonus text sits at the pickup's viewport x and at most 0.01 above its y.
        Vector3 pickup = Camera.main.WorldToViewportPoint(at);
        Assert.Null(GameObject.Find("pickup"));
        Transform text = GameObject.Find("BonusText(Clone)").transform;
        Assert.Equal("+50", text.guiText.text);
        Assert.Equal(pickup.x, text.position.x, 3);
        Assert.InRange(text.position.y - pickup.y, 0f, 0.01f);
        host.Run("wait 0.5\nmouse finish");
        // By the finish, 0.5 s later, the text has risen more than 0.05, and it is gone 1 s after
        // that.
        Assert.True(text.position.y > pickup.y + 0.05f);
        host.Run("wait 1");
        Assert.Null(GameObject.Find("BonusText(Clone)"));
        host.Run("wait 5");
        Assert.True(host.Said("text ScoreTextPos(Clone): time bonus (language 1) 486"));
        Assert.True(host.Said("text ScoreTextPos(Clone): side objective (language 1) 50"));
        Assert.True(host.Said("text ScoreTextPos(Clone): level done (language 1) 100"));
        // The total is the score after world 1 plus 486 + 50 + 100.
        Assert.True(host.Said("text TotalScore: total score: 2383"));
        Assert.Null(GameObject.Find("Map0(Clone)"));
        Assert.NotNull(GameObject.Find("Map1(Clone)"));
        Assert.NotNull(GameObject.Find("MapFrameWide"));
        Assert.Null(GameObject.Find("MapFrameNormal"));
        // Map1 loads in the wide frame and turns on ControlsB.randomMoveOn.
        Assert.True(ControlsB.randomMoveOn);
    }

    [Fact]
    public void AWallResetsThePlayerFlashesWhiteAndReloadsTheMap()
    {
        Host host = Play.Game();
        // The 5 degree tilt is there so the reset to 0 on hitting the wall can be seen.
        host.Run(Play.ToWorld2 + "\nwait 4\ntilt 5");
        GameObject map = GameObject.Find("Map0(Clone)");
        host.Run(Start + "\nmouse wall");
        Assert.True(host.Said("sound: out of bounds"));
        Assert.True(host.Said("screen white flash"));
        Assert.Equal(0f, GameObject.Find("Player").transform.eulerAngles.z);
        host.Run("wait 0.4");
        Assert.Contains(host.Output, l => l.Contains("text Subtitles: general failure"));
        // The old map object now tests false, as it was destroyed, and a fresh Map0 with its wall
        // stands in its place.
        Assert.False(map);
        Assert.NotNull(GameObject.Find("Map0(Clone)"));
        Assert.NotNull(GameObject.Find("wall"));
        host.Run("wait 3\n" + Start + "\nmouse finish\nwait 2");
        // The wall costs -50 once the reloaded map is finished.
        Assert.True(host.Said("text ScoreTextNeg(Clone): wall (language 1) -50"));
    }

    [Fact]
    public void TheTimeBonusShrinksWithTheDrawingAndTheLastMapSwaysInPhases()
    {
        Host host = Play.AtWorld(2);
        GGC game = host.Game;
        host.Run("wait 2.5\n" + Start + "\nwait 10\nmouse finish\nwait 1");
        // About 10 s drawn of the map's 20: (1 - 10.04 / 20) x 500, rounded down.
        Assert.True(host.Said("text ScoreTextPos(Clone): time bonus (language 1) 248"));
        // The last map sways: after a step, a pause, then a sway that shakes the screen, and again.
        host.Run("wait 5\naxis Horizontal 1\nwait 0.1\naxis Horizontal 0");
        // Taken as the end of the step; the first explosion is measured from here.
        float stepEnd = Time.time + 0.26f;
        int from = host.Output.Count;
        bool shaken = false;
        // Steps 1000 frames by hand and records any vertical offset of camStructUber as a screen
        // shake.
        for (int i = 0; i < 1000; i++)
        {
            host.Frame();
            shaken |= game.camStructUber.localPosition.y != 0f;
        }
        List<float> explosions = host.Times("sound: explosion", from);
        Assert.True(shaken);
        // The first explosion comes 2.5 to 3.55 s after the step, then one every 3.2 to 4.8 s.
        Assert.InRange(explosions[0] - stepEnd, 2.5f, 3.55f);
        for (int i = 1; i < explosions.Count; i++) Assert.InRange(explosions[i] - explosions[i - 1], 3.2f, 4.8f);
        Assert.True(explosions.Count >= 4);

        // Past the map's time, no time bonus is listed (a step back first, to where the map lies).
        host.Run("axis Horizontal -1\nwait 0.1\naxis Horizontal 0\nwait 0.5\n" + Start + "\nwait 20.5\nmouse finish\nwait 1");
        // Both maps list "level done", but only the first, finished in time, lists a time bonus.
        Assert.Equal(2, host.Output.FindAll(l => l.EndsWith("level done (language 1) 100")).Count);
        Assert.Single(host.Output, l => l.Contains("time bonus"));
    }
}
