/*
 * Tests armour, health, pickups and death in the DemoScene fixture, reading both bars as the right
 * padding of the GUI masks. Shoot spawns bullets behind the player in rows of five, 0.4 apart in
 * height and 0.5 apart in depth, all moving along +z, then waits 0.3 s.
 */
using UnityEngine;
using Xunit;

public class PlayerHealthTests
{
    DemoScene s = DemoScene.Create();
    GameObject bullet = DemoScene.EnemyBullet("Bullet");

    float Sh => s.Gui.ShieldMask.padding.z;
    float Hp => s.Gui.HealthMask.padding.z;
    /// <summary>
    /// Expected padding for a bar value, for example Pad(100) = −152.9, Pad(45) = −13.09 and Pad(0)
    /// = 101.3.
    /// </summary>
    static float Pad(float v) => 101.3f - v * 2.542f;
    void Go(float x, float z) { s.Player.transform.position = new Vector3(x, 0, z); Engine.Frames(2); }

    void Shoot(int n)
    {
        for (int i = 0; i < n; i++)
            Object.Instantiate(bullet, s.Player.transform.position + new Vector3(0, 0.2f + i % 5 * 0.4f, -1.5f - i / 5 * 0.5f), Quaternion.identity)
                .GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        Engine.Seconds(0.3f);
    }

    [Fact]
    public void SawAndBulletsTakeArmourThenHealth_DeathOpensMenu_RetryRestores()
    {
        DemoScene.Pickup("Med", PickupType.SmallHealth, new Vector3(5, 0.5f, -3));
        var hit = s.Player.GetComponent<AudioSource>();
        Engine.Load();
        Go(0, -6);
        // Reaching z −3 leaves armour at 45. Five bullets then take 25 more armour and no health,
        // 5 each.
        Go(0, -3);
        Assert.Equal(Pad(45), Sh, 2);
        Shoot(5);
        Assert.Equal(Pad(20), Sh, 2);
        Assert.Equal(Pad(100), Hp, 2);
        Assert.True(hit.isPlaying);
        // Over 8 s, armour drains to 0 and health to 95, and the small pickup at x 5 brings health
        // back to 100.
        Engine.Seconds(8);
        Assert.Equal(Pad(0), Sh, 2);
        Assert.Equal(Pad(95), Hp, 2);
        Go(5, -3);
        Assert.Equal(Pad(100), Hp, 2);
        Engine.Seconds(1);
        Shoot(20);
        Assert.True(s.Health.IsDead);
        Assert.True(hit.isPlaying);
        Engine.Seconds(1);
        // A bullet after death plays no hit sound. The menu with retry is still closed 2.8 s after
        // the volley but open by 3.1 s.
        Shoot(1);
        Assert.False(hit.isPlaying);
        Engine.Seconds(1.5f);
        Assert.False(PauseMenu.IsPaused);
        Engine.Seconds(0.3f);
        Assert.True(PauseMenu.IsPaused && s.PauseCanvas.activeSelf && s.RetryButton.activeSelf);
        s.Pause.LoadLastCheckpoint();
        Engine.Frame();
        Assert.False(s.Health.IsDead || PauseMenu.IsPaused || s.PauseCanvas.activeSelf);
        Assert.Equal(new Vector3(0, 1, -6), s.Player.transform.position);
        Assert.Equal(Pad(100), Hp, 2);
    }

    [Fact]
    public void PickupsAddTheirAmountsUpToTheCap()
    {
        var types = new[] { PickupType.Armor, PickupType.Armor, PickupType.Armor, PickupType.HealerItem, PickupType.SmallHealth, PickupType.BigHealth };
        for (int i = 0; i < 6; i++) DemoScene.Pickup("P" + i, types[i], new Vector3(5 * i + 5, 0.5f, 0));
        Engine.Load();
        for (int i = 0; i < 3; i++) Go(5 * i + 5, 0);
        Assert.Equal(Pad(100), Sh, 2);
        // Armour absorbs the first 100 of the 190 damage, leaving health at 10. The healer item
        // then adds 20, small health adds 45, and big health stops at the cap of 100.
        s.Health.DamagePlayer(190);
        Assert.Equal(Pad(10), Hp, 2);
        float[] health = { 30, 75, 100 };
        for (int i = 0; i < 3; i++)
        {
            Go(5 * i + 20, 0);
            Assert.Equal(Pad(health[i]), Hp, 2);
        }
    }
}
