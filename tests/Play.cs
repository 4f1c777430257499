using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The host of example/, started afresh, and the script steps that bring it into the game.</summary>
static class Play
{
    public const string ToGame = "key\nclick btnStart\nwait 1.5\nclick IntroClickCollider\nwait 3";
    public const string Paint = "button Start/Stop Pointing\nmouse paintStart\nmouse stroke1\nmouse stroke2\nmouse stroke3\nmouse stroke4";
    /// <summary>From the game's start: both paintings, then world 1's intro clicked away.</summary>
    public const string ToWorld1 = ArtSchoolTests.ToPainting + "\n" + Paint + "\nwait 6\n" + Paint + "\nwait 8\nclick IntroClickCollider";
    /// <summary>Then the round, without a lean, and world 2's intro clicked away: map 0 is loaded.</summary>
    public const string ToWorld2 = ToWorld1 + "\nwait 65\nclick IntroClickCollider\nwait 2.5";
    /// <summary>Then both maps, until world 3's intro shows.</summary>
    public const string Maps = "button Start/Stop Pointing\nmouse mapStart\nmouse finish\nwait 6\nbutton Start/Stop Pointing\nmouse mapStart\nmouse finish\nwait 5";

    public static Host Menu() => new Host();

    public static Host Game()
    {
        Host host = new Host();
        host.Run(ToGame);
        return host;
    }

    /// <summary>The game's start, then world n set at once by the game's own SetWorld, its intro clicked away.</summary>
    public static Host AtWorld(int n)
    {
        Host host = Game();
        host.Game.StartCoroutine(host.Game.SetWorld(n));
        host.Run((n == 1 ? "wait 7.5" : "wait 4.5") + "\nclick IntroClickCollider");
        return host;
    }

    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    public static bool Said(this Host host, string line) => host.Output.Any(l => l.EndsWith("] " + line));

    /// <summary>The game time of an output line.</summary>
    public static float At(string outputLine) => float.Parse(outputLine.Substring(1, outputLine.IndexOf(']') - 1), System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>The game times of the output lines, from line number from on, that end so.</summary>
    public static List<float> Times(this Host host, string line, int from = 0) =>
        host.Output.Skip(from).Where(l => l.EndsWith("] " + line)).Select(At).ToList();

    public static float When(this Host host, string line, int from = 0) => host.Times(line, from)[0];
}
