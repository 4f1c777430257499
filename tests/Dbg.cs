using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class Dbg
{
    readonly ITestOutputHelper o; public Dbg(ITestOutputHelper o) { this.o = o; }
    [Fact] public void Go()
    {
        Host h = Play.Game();
        h.Run("axis Horizontal 1\nwait 0.9\naxis Horizontal 0\nwait 0.5\nbutton Start/Stop Pointing\nmouse paintStart");
        foreach (var n in new[]{"Player","Pointer","ArmControllable","UpperArm","Forearm","Hand","paintStart"}) { var t = GameObject.Find(n)?.transform; if (t) o.WriteLine(n + " " + t.position + " fwd " + t.forward + " up " + t.up + " local " + t.localEulerAngles); }
        var q = Quaternion.Euler(90, -15, 0); o.WriteLine("e " + (q * Vector3.up) + " " + q.eulerAngles);
        var l = Quaternion.LookRotation(new Vector3(1,2,0), new Vector3(0,0,-1)); o.WriteLine("l " + (l*Vector3.forward) + (l*Vector3.up) + (l*Vector3.right));
    }
}
