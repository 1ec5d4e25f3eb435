using UnityEngine;
using Xunit;

public class PlayerHealthTests
{
    [Fact]
    public void ArmourPickupThenSawAndBulletsTakeArmourThenHealth()
    {
        var scene = DemoScene.Create();
        Engine.Load();
        Engine.Frames(2);
        scene.Player.transform.position = new Vector3(0, 0, -3);
        Engine.Frames(2);
        Assert.Equal(101.3f - 45 * 2.542f, scene.Gui.ShieldMask.padding.z, 2);
    }
}
