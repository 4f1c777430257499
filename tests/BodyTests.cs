/*
 * Tests that check the legs against the body: their angle under a small and a large tilt, and one
 * step's animation from the step sheet back to idle.
 */
using UnityEngine;
using Xunit;

public class BodyTests
{
    [Fact]
    public void LegsStayUprightWithinTipAngleAndFollowTheBodyPastIt()
    {
        Host host = Play.Game();
        host.Run("tilt 15\nwait 0.1");
        Transform legs = GameObject.Find("Legs").transform;
        Assert.Equal(0f, legs.eulerAngles.z, 3);
        // At -30 the legs read 350, that is -10, and still stay under the player's x.
        host.Run("tilt -30\nwait 0.1");
        Assert.Equal(350f, legs.eulerAngles.z, 3);
        Assert.Equal(GameObject.Find("Player").transform.position.x, legs.position.x, 3);
    }

    [Fact]
    public void AStepPlaysTheStepSetOnceAndReturnsToIdle()
    {
        Host host = Play.Game();
        // The axis is pressed and released in one run, yet the whole step set still plays: frame 2
        // with offset 0.25 after 0.1 s, and the idle sheet again 0.5 s later.
        host.Run("axis Horizontal 1\naxis Horizontal 0");
        anim_characterAbridged legs = Play.Get<anim_characterAbridged>("LegsQuad");
        Material quad = legs.renderer.material;
        Assert.Equal("step sheet", quad.mainTexture.name);
        host.Run("wait 0.1");
        Assert.Equal(2, legs.currentFrame);
        Assert.Equal(0.25f, quad.mainTextureOffset.x, 3);
        host.Run("wait 0.5");
        Assert.Equal("idle sheet", quad.mainTexture.name);
        Assert.Equal(1, legs.currentFrame);
    }
}
