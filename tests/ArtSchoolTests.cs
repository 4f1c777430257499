/*
 * Tests that drive the art school stage through script lines run by Host: the horizontal axis
 * walks, tilt leans, "button" toggles pointing and "mouse" aims at a named scene object. They
 * check positions, animation frames and the timed output lines. Each test starts from Play.Game,
 * so the menu and intro are already past. Play.Said and Play.When match an output line by its
 * ending after the "] " time stamp.
 */
using UnityEngine;
using Xunit;

public class ArtSchoolTests
{
    /// <summary>
    /// Walks right for 0.9 s, then stands for 0.5 s. Play.ToWorld1 and SpeechTests reuse it, so
    /// changing its timing shifts their expected times too.
    /// </summary>
    public const string ToPainting = "axis Horizontal 1\nwait 0.9\naxis Horizontal 0\nwait 0.5";
    /// <summary>
    /// Starts pointing and draws from paintStart through stroke3 but leaves out stroke4, so callers
    /// add "mouse stroke4" when the painting is to be finished.
    /// </summary>
    public const string FirstStrokes = "button Start/Stop Pointing\nmouse paintStart\nmouse stroke1\nwait 0.2\nmouse stroke2\nmouse stroke3\nwait 0.5";

    /// <summary>
    /// Texture name plus frame number of the legs quad, e.g. "step sheet 3" for the third frame of
    /// the step sheet.
    /// </summary>
    static string Legs() => Play.Get<Renderer>("LegsQuad").material.mainTexture.name + " " + Play.Get<anim_characterAbridged>("LegsQuad").currentFrame;

    [Fact]
    public void StepsAndLeansMoveThePlayerLegsClothAndCameraAndTheReacherStartsTheLines()
    {
        Host host = Play.Game();
        Transform player = GameObject.Find("Player").transform, legs = GameObject.Find("Legs").transform;
        Transform left = GameObject.Find("ClothAnchorBottomLeft").transform, right = GameObject.Find("ClothAnchorBottomRight").transform;
        Transform camera = Camera.main.transform;
        // After only 0.2 s of the walk, the legs are mid-step and face right (scale x 1), and the
        // right cloth anchor is pushed out past 1.
        host.Run("axis Horizontal 1\nwait 0.2");
        Assert.Equal("step sheet 3", Legs());
        Assert.Equal(1f, legs.localScale.x);
        Assert.True(right.localPosition.x > 1f);
        // The rest of ToPainting, split off so the mid-walk state above can be checked. After it,
        // the player rests at x 4.8, the legs sit under it on the idle frame, and the camera lags
        // somewhere between 1 and 4.8.
        host.Run("wait 0.7\naxis Horizontal 0\nwait 0.5");
        Assert.Equal(4.8f, player.position.x, 2);
        Assert.Equal(player.position.x, legs.position.x, 3);
        Assert.Equal("idle sheet 1", Legs());
        Assert.InRange(camera.localPosition.x, 1f, 4.8f);
        Assert.Null(GameObject.Find("PaintingReacher"));
        Assert.Null(GameObject.Find("Walker"));
        Assert.NotNull(GameObject.Find("Player"));
        Assert.Equal(1, Subtitles.state);
        Assert.True(host.Said("text Subtitles: art teacher stage-2 intro 1, phrase 1"));
        // A 0.1 s press to the left moves the player from 4.8 to 3.2 and flips the legs to scale x
        // -1.
        host.Run("axis Horizontal -1\nwait 0.1\naxis Horizontal 0\nwait 1");
        Assert.Equal(3.2f, player.position.x, 2);
        Assert.Equal(-1f, legs.localScale.x);

        // A lean past legsAnimChangeAngle holds step frame 2 and lifts a cloth anchor; upright, both go back.
        host.Run("tilt -15\nwait 0.5");
        Assert.Equal("step sheet 2", Legs());
        Assert.Equal(-6f, left.localPosition.x, 1);
        Assert.Equal(3f, left.localPosition.y, 1);
        host.Run("tilt 0\nwait 0.5");
        Assert.Equal("idle sheet 1", Legs());
        Assert.InRange(left.localPosition.y, 0f, 0.5f);
    }

    [Fact]
    public void APaintingPaintedToItsEndScoresAndTheNextOneLoads()
    {
        Host host = Play.Game();
        host.Run(ToPainting + "\nbutton Start/Stop Pointing");
        Assert.Null(GameObject.Find("WobblyArm"));
        Assert.NotNull(GameObject.Find("ArmControllable"));
        // Saved so the next painting can be checked to load at the same spot.
        Vector3 place = GameObject.Find("Painting0(Clone)").transform.position;
        // Pointing at paintStart brings the Hand to its height and spawns a paint trail and a
        // Splash.
        host.Run("mouse paintStart");
        Assert.Equal(GameObject.Find("paintStart").transform.position.y, GameObject.Find("Hand").transform.position.y, 1);
        Assert.NotNull(GameObject.Find("PaintTrail(Clone)"));
        Assert.NotNull(GameObject.Find("Splash"));
        // By stroke3 the Splash is gone, and stroke3 has been moved to layer 9.
        host.Run("mouse stroke1\nmouse stroke2\nmouse stroke3\nwait 0.5");
        Assert.Null(GameObject.Find("Splash"));
        Assert.Equal(9, GameObject.Find("stroke3").layer);
        Assert.True(host.Said("text Timer: 0.5"));
        host.Run("mouse stroke4\nwait 6");
        // 30 frames drawn (0.6 s of 30 s), 26 of them on the canvas.
        Assert.True(host.Said("text Subtitles: art teacher success 1, phrase 1"));
        // The score lines come 0.3 s apart, and the total follows about 4.7 s after the first: 490
        // + 260 + 100 = 850.
        float first = host.When("text ScoreTextPos(Clone): time bonus (language 1) 490");
        Assert.Equal(first + 0.3f, host.When("text ScoreTextPos(Clone): accuracy (language 1) 260"), 2);
        Assert.Equal(first + 0.6f, host.When("text ScoreTextPos(Clone): level done (language 1) 100"), 2);
        Assert.Equal(first + 4.7f, host.When("text TotalScore: total score: 850"), 1);
        Assert.Null(GameObject.Find("Painting0(Clone)"));
        // Painting1 replaces Painting0, and every one of its stroke colliders starts on layer 17.
        GameObject next = GameObject.Find("Painting1(Clone)");
        Assert.Equal(place, next.transform.position);
        foreach (Transform stroke in next.transform.Find("colliders")) Assert.Equal(17, stroke.gameObject.layer);
        Assert.Equal(0f, GameObject.Find("Player").transform.position.y);
        Assert.NotNull(GameObject.Find("WobblyArmArtSchool(Clone)"));
        // Finishing the second painting moves the game on to world 1.
        host.Run(FirstStrokes + "\nmouse stroke4\nwait 2");
        Assert.True(host.Said("world 1"));
    }

    [Fact]
    public void AStrokeCountsOnceTheEndComesAt85PercentAndRepeatedBonusesAreSummed()
    {
        Host host = Play.Game();
        // Two 90 degree tilts 2.5 s apart make two falls; FirstStrokes alone, without stroke4,
        // does not finish the painting.
        host.Run(ToPainting + "\ntilt 90\nwait 2.5\ntilt 90\nwait 2.5\n" + FirstStrokes);
        Assert.False(host.Said("text ScoreTextPos(Clone): level done (language 1) 100"));
        host.Run("mouse stroke4\nwait 5");
        // Both falls are summed into one line, -100 x2 = -200, rather than listed twice.
        Assert.True(host.Said("text ScoreTextNeg(Clone): fall (language 1) -100 x2 = -200"));
        Assert.True(host.Said("text TotalScore: total score: 656"));
    }
}
