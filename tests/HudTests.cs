/*
 * Checks the HUD on a demo scene that is loaded and run for one frame before each test. The health
 * bar's padding and tint follow the health value, weapon keys show the right icon and ammo, and
 * each weapon type shows only its own icon.
 */
using UnityEngine;
using Xunit;

public class HudTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts from its own scene.
    /// </summary>
    readonly DemoScene s = DemoScene.Create();

    public HudTests() { Engine.Load(); Engine.Frame(); }

    /// <summary>
    /// The green byte of the health bar tint.
    /// </summary>
    byte G => ((Color32)s.Gui.HealthImage.color).g;
    float Pad => s.Gui.HealthMask.padding.z;

    [Fact]
    public void HudStartsFullWithPistolAndShowsItAgainAfterASwap()
    {
        // Padding is 101.3 - 2.542 × health, so full health (100) gives -152.9 and 50 gives -25.8.
        Assert.Equal(-152.9f, Pad, 3);
        Assert.Equal(101.3f, s.Gui.ShieldMask.padding.z, 3);
        Assert.Equal(255, G);
        Assert.True(s.Gui.PistolIcon.activeSelf && !s.Gui.RifleIcon.activeSelf);
        Assert.Equal("999", s.Gui.AmmoText.text);
        s.Weapons.AddAmmo(WeaponType.Rifle, 250);
        foreach (var (k, icon, text) in new[] { (KeyCode.Alpha3, s.Gui.RifleIcon, "250"), (KeyCode.Alpha1, s.Gui.PistolIcon, "999") })
        {
            Input.SetKey(k, true);
            Engine.Frame();
            Input.SetKey(k, false);
            // Each press is followed by 0.6 s before the icon and ammo text are checked: rifle
            // with 250, then pistol with 999.
            Engine.Seconds(0.6f);
            Assert.True(icon.activeSelf);
            Assert.Equal(text, s.Gui.AmmoText.text);
        }
        Assert.False(s.Gui.RifleIcon.activeSelf);
    }

    [Fact]
    public void BarPaddingAndTintFollowThePercentage()
    {
        s.Gui.SetHealthValue(50);
        Assert.Equal(-25.8f, Pad, 3);
        // Green is 255 above 60, 190 down to 31, 125 down to 21, 60 down to 11 and 0 at 10 or
        // less.
        foreach (var (v, g) in new[] { (61f, 255), (60f, 190), (31f, 190), (30f, 125), (21f, 125), (20f, 60), (11f, 60), (10f, 0), (-50f, 0) })
        {
            s.Gui.SetHealthValue(v);
            Assert.Equal(g, G);
        }
        // After -50 the padding is 101.3, the same as zero health, and the tint is red with alpha
        // 225.
        Assert.Equal(101.3f, Pad, 3);
        Assert.Equal(new Color32(255, 0, 0, 225), (Color32)s.Gui.HealthImage.color);
    }

    [Fact]
    public void EachWeaponShowsOnlyItsIcon()
    {
        var icons = new[] { s.Gui.PistolIcon, s.Gui.ShotgunIcon, s.Gui.RifleIcon, s.Gui.RocketIcon, s.Gui.LaserIcon };
        var types = new[] { WeaponType.Pistol, WeaponType.Shotgun, WeaponType.Rifle, WeaponType.RocketLauncher, WeaponType.Laser };
        for (int i = 0; i < 5; i++)
        {
            // Each weapon type must turn on only its own icon among the five.
            s.Gui.ChangeWeaponIcon(types[i]);
            for (int j = 0; j < 5; j++)
                Assert.Equal(i == j, icons[j].activeSelf);
        }
    }
}
