using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpeechTests
{
    static string Shown(anim_characterAbridged head) => head.renderer.material.mainTexture.name + " " + head.currentFrame;

    [Fact]
    public void ATimedLineShowsAfterAPauseWhileTheHeadTalksThenHides()
    {
        Host host = Play.Game();
        anim_characterAbridged head = Play.Get<anim_characterAbridged>("HeadQuad");
        Transform headBase = GameObject.Find("GeneralHead0").transform;
        List<string> frames = new List<string>();
        bool tilted = false;
        for (int i = 0; i < 300; i++)
        {
            host.Frame();
            if (GameObject.Find("Subtitles") != null) frames.Add(Shown(head));
            tilted |= headBase.localEulerAngles.z > 1f && headBase.localEulerAngles.z < 359f;
        }
        float start = host.When("screen fading in"), shown = host.When("text Subtitles: art teacher intro 1, phrase 1");
        // The timer's first line starts 2 s after the timer, and shows 0.3 s after it starts.
        Assert.InRange(shown - start, 2.3f, 2.36f);
        Assert.Equal(shown, host.When("sound: art teacher intro 1 1"));
        Assert.Equal(shown + 1.2f, host.When("text Subtitles: art teacher intro 1, phrase 2"), 2);
        Assert.Equal(shown + 3.4f, host.When("hidden: Subtitles"), 2);
        Assert.Contains(frames, f => f.StartsWith("talk sheet"));
        Assert.True(tilted);
        Assert.Equal("idle sheet 1", Shown(head));
        host.Run("wait 8");
        Assert.InRange(headBase.localEulerAngles.z, 0f, 0.5f);
        // Then one every 10 s.
        Assert.Equal(shown + 10f, host.When("text Subtitles: art teacher intro 2, phrase 1"), 1);
    }

    [Fact]
    public void ASpeechRestsOnItsRules()
    {
        Host host = Play.Game();
        Subtitles subtitles = Play.Get<Subtitles>("GlobalFunctions");
        anim_characterAbridged head = Play.Get<anim_characterAbridged>("HeadQuad");
        host.Run("wait 1");

        // Over the first phrase's six steps the frame changes at each, and is never 0.
        List<string> shown = new List<string> { Shown(head) };
        for (int i = 0; i < 75; i++)
        {
            host.Frame();
            Assert.NotEqual(0, head.currentFrame);
            if (shown[shown.Count - 1] != Shown(head)) shown.Add(Shown(head));
        }
        Assert.True(host.Said("text Subtitles: art teacher intro 1, phrase 1"));
        Assert.True(shown.Count >= 6);

        // A failure line does not cut a speech in progress.
        subtitles.SayFailure();
        host.Run("wait 2.5");
        Assert.False(host.Said("text Subtitles: art teacher failure 1, phrase 1") || host.Said("text Subtitles: art teacher failure 2, phrase 1"));
        Assert.True(host.Said("hidden: Subtitles"));

        // A cut speech stays cut: hidden, silent and idle at once, and no later phrase shows.
        host.Run("wait 6.5");
        Assert.Equal("art teacher intro 2, phrase 1", subtitles.subtitlesText.text);
        subtitles.Stop();
        Assert.Null(GameObject.Find("Subtitles"));
        Assert.Equal("idle sheet 1", Shown(head));
        host.Run("wait 3");
        Assert.False(host.Said("text Subtitles: art teacher intro 2, phrase 2"));

        // Once they run out, world 0's introductions start over; a shout cuts any speech and
        // says one of its own lines on the shout frames.
        host.Run("wait 17");
        Assert.Equal("art teacher intro 1, phrase 1", subtitles.subtitlesText.text);
        subtitles.SayMeinFuehrer();
        host.Run("wait 0.4");
        Assert.StartsWith("mein Fuehrer", subtitles.subtitlesText.text);
        Assert.StartsWith("meinFuehrer sheet", Shown(head));
        host.Run("wait 3");
        Assert.Single(host.Output, l => l.EndsWith("text Subtitles: art teacher intro 1, phrase 2"));
    }

    [Fact]
    public void ASpeechStoppedInItsFirstPauseShowsNoSubtitleAfterTheStop()
    {
        // The second epilogue line starts about 12.06 s after the intro is clicked away and shows
        // 0.3 s later; the balloon pops in between, the first line's last phrase still in the box.
        Host host = Play.AtWorld(3);
        host.Run("wait 12.1\nclick Balloon\nwait 1");
        int pop = host.Output.FindIndex(l => l.EndsWith("sound: balloon pop"));
        Assert.True(pop > 0);
        Assert.DoesNotContain(host.Output.Skip(pop), l => l.Contains("text Subtitles"));
    }

    [Fact]
    public void ASpeechStoppedInItsLastPauseLeavesTheNextSpeechShown()
    {
        // The first success line's last phrase ends about 2.7 s after the first painting is done,
        // and the line hides 1 s later; the second painting is done in between.
        Host host = Play.Game();
        host.Run(ArtSchoolTests.ToPainting + "\n" + ArtSchoolTests.FirstStrokes + "\nmouse stroke4\nwait 2.8\n" + ArtSchoolTests.FirstStrokes + "\nmouse stroke4\nwait 2");
        Assert.True(host.Said("text Subtitles: art teacher success 2, phrase 2"));
    }
}
