/*
 * Exercises the gun system on a DemoScene: pickups, firing, ammo caps, the wheel and the L key,
 * empty guns, refire delays, the held rifle, and pausing or swapping. Guns are numbered 1 to 5,
 * key k selects Managers[k - 1], and the animator's "weapon" float reads back the gun in hand.
 * Helpers press keys, buttons and the wheel for one frame, and Key and Wheel wait 0.6 s for a swap
 * to finish.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using T = WeaponType;

public class WeaponTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets a fresh scene.
    /// </summary>
    readonly DemoScene s = DemoScene.Create();

    public WeaponTests()
    {
        Engine.Load();
        Input.mousePosition = DemoScene.ScreenPoint(40, 0);
        Engine.Frame();
    }

    float W => s.PlayerAnimator.GetFloat("weapon");
    string Ammo => s.Gui.AmmoText.text;
    /// <summary>
    /// Counts live projectiles cloned from gun k's prefab, with k counted from 1.
    /// </summary>
    int Shots(int k) => GameObject.FindObjectsOfType<ProjectileScript>().Count(p => p.name == s.Managers[k - 1].Projectile.name + "(Clone)");
    static void Mouse(bool b) => Input.SetMouseButton(0, b);
    static void Tap(KeyCode k) { Input.SetKey(k, true); Engine.Frame(); Input.SetKey(k, false); Engine.Frame(); }
    static void Click() { Mouse(true); Engine.Frame(); Mouse(false); Engine.Frame(); }
    /// <summary>
    /// Waiting 0.6 s covers a swap, since the first test reaches W = 2 within 0.55 s.
    /// </summary>
    static void Key(int k) { Tap(KeyCode.Alpha0 + k); Engine.Seconds(0.6f); }
    static void Scroll(float v) { Input.SetAxis("Mouse ScrollWheel", v); Engine.Frame(); }
    static void Wheel(float v) { Scroll(v); Engine.Seconds(0.6f); }
    void Arm(int k, T t, int n) { s.Weapons.AddAmmo(t, n); Key(k); }

    [Fact]
    public void PickupUnlocksShotgunAndKeyReleaseSwapsToIt()
    {
        // Walking the player to z = 3 picks up the shotgun and removes the pickup.
        s.Player.transform.position = new Vector3(0, 0, 3);
        Engine.Frames(2);
        Assert.True(s.ShotgunPickup == null);
        Assert.Contains(GameObject.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "WeaponPickup");
        Assert.StartsWith("ItemPickup", s.Player.GetComponent<AudioSource>().clip.name);
        Input.SetKey(KeyCode.Alpha2, true);
        Engine.Frame();
        // The swap sound waits for the key release, not the press.
        Assert.False(s.Weapons.WeaponChangeAudio.isPlaying);
        Input.SetKey(KeyCode.Alpha2, false);
        Engine.Frame();
        Assert.True(s.Weapons.WeaponChangeAudio.isPlaying);
        Engine.Seconds(0.25f);
        // By 0.25 s the models and managers have switched, but W still reads below 1. It reaches 2
        // by 0.55 s.
        Assert.True(s.WeaponModels[1].activeSelf && !s.WeaponModels[0].activeSelf && s.Managers[1].gameObject.activeSelf && !s.Managers[0].gameObject.activeSelf);
        Assert.True(W < 1);
        Engine.Seconds(0.3f);
        Assert.Equal(2f, W);
        Assert.True(s.Gui.ShotgunIcon.activeSelf && !s.Gui.PistolIcon.activeSelf);
        Assert.Equal("40", Ammo);
    }

    [Fact]
    public void ShotgunFiresFromHoleWithFlashShellAndAmmo()
    {
        Arm(2, T.Shotgun, 40);
        Mouse(true);
        Engine.Frame();
        var m = s.Managers[1];
        Assert.Equal(m.ProjectileHole.transform.position, GameObject.FindObjectsOfType<ProjectileScript>().Single().transform.position);
        Assert.True(m.Muzzle_Object.activeSelf);
        Assert.Equal("39", Ammo);
        Engine.Seconds(0.1f);
        Assert.False(m.Muzzle_Object.activeSelf);
        Assert.Single(GameObject.FindObjectsOfType<ShellForceScript>(), x => x.name == "ShotgunShell(Clone)");
        Assert.Equal(1, Shots(2));
    }

    [Fact]
    public void AmmoIsCappedPerGunAndShownOnlyForGunInHand()
    {
        s.Weapons.AddAmmo(T.Laser, 0);
        // Ammo for a gun not in hand leaves the pistol's 999 on screen.
        Assert.Equal("999", Ammo);
        foreach (var (k, t, n, cap) in new[] { (2, T.Shotgun, 40, "50"), (3, T.Rifle, 250, "600"), (4, T.RocketLauncher, 25, "30"), (5, T.Laser, 20, "30") })
        {
            Arm(k, t, n);
            Assert.Equal(n.ToString(), Ammo);
            s.Weapons.AddAmmo(t, n);
            s.Weapons.AddAmmo(t, n);
            // Adding n three times exceeds every cap: 120 > 50, 750 > 600, 75 > 30 and 60 > 30.
            Assert.Equal(cap, Ammo);
        }
    }

    [Fact]
    public void WheelCyclesUnlockedGunsBothWaysAndLLocksIt()
    {
        Scroll(1);
        // With only the pistol unlocked, the wheel makes no change sound.
        Assert.False(s.Weapons.WeaponChangeAudio.isPlaying);
        s.Weapons.AddAmmo(T.Shotgun, 1);
        s.Weapons.AddAmmo(T.RocketLauncher, 1);
        // Guns 2 and 4 are unlocked. Wheel up cycles 1 → 2 → 4 → 1 and wheel down reverses it,
        // skipping the locked guns 3 and 5.
        foreach (var (v, w) in new[] { (1, 2f), (1, 4f), (1, 1f), (-1, 4f), (-1, 2f), (-1, 1f) })
        {
            Wheel(v);
            Assert.Equal(w, W);
        }
        s.Weapons.AddAmmo(T.Laser, 1);
        Wheel(-1);
        // With the laser unlocked, wheel down from 1 wraps to 5, and wheel up from 5 wraps back to
        // 1.
        Assert.Equal(5f, W);
        Wheel(1);
        Assert.Equal(1f, W);
        Tap(KeyCode.L);
        Wheel(1);
        Key(3);
        // The rifle is still locked, so key 3 changes nothing. W staying at 1 therefore shows that
        // the wheel did nothing after L. Key 4 still works.
        Assert.Equal(1f, W);
        Key(4);
        Assert.Equal(4f, W);
    }

    [Fact]
    public void EmptyGunPlaysEmptyAndFiresNothing()
    {
        foreach (var (k, t) in new[] { (2, T.Shotgun), (3, T.Rifle), (4, T.RocketLauncher), (5, T.Laser) })
        {
            Arm(k, t, 0);
            Mouse(true);
            Engine.Frames(3);
            // With no ammo, holding the button plays the gun's Empty sound.
            Assert.True(s.Managers[k - 1].Empty.isPlaying);
            Mouse(false);
            Engine.Frame();
        }
        Assert.Empty(GameObject.FindObjectsOfType<ProjectileScript>());
    }

    [Fact]
    public void ShotgunRocketLaserRefireOnlyAfterRecoilSound()
    {
        foreach (var (k, t, d) in new[] { (2, T.Shotgun, 0.2f), (4, T.RocketLauncher, 0.6f), (5, T.Laser, 0.2f) })
        {
            Arm(k, t, 5);
            Click();
            Engine.Seconds(d + 0.3f);
            // At d + 0.3 s the recoil sound is still playing, and a click then adds no shot. 0.2 s
            // later a click fires again.
            Assert.True(s.Managers[k - 1].SFX_Recoil.isPlaying);
            Click();
            Assert.Equal(1, Shots(k));
            Engine.Seconds(0.2f);
            Click();
            Assert.Equal(2, Shots(k));
        }
    }

    [Fact]
    public void RifleFiresAboutTenRoundsASecondWhileHeldAtTheCursor()
    {
        Arm(3, T.Rifle, 1);
        // After the refill of 100, this gives the rounds fired since then.
        int Rounds() => 100 - int.Parse(Ammo);
        s.ShotgunPickup.SetActive(false);
        Input.mousePosition = DemoScene.ScreenPoint(.5f, 12);
        Engine.Seconds(0.5f);
        Click();
        Engine.Seconds(0.5f);
        // The single round takes the spider to 97, and the last assert charges each later round 3
        // as well.
        Assert.Equal(97, s.SpiderHealth.health);
        Assert.Equal("0", Ammo);
        s.Weapons.AddAmmo(T.Rifle, 100);
        Mouse(true);
        Engine.Seconds(0.5f);
        int n = Rounds();
        Assert.True(s.Managers[2].SFX_Loop.isPlaying);
        Engine.Seconds(1);
        // One second of holding fires 8 to 10 rounds.
        Assert.InRange(Rounds() - n, 8, 10);
        Mouse(false);
        Engine.Frame();
        n = Rounds();
        // Releasing swaps the loop sound for the end sound and stops firing.
        Assert.True(s.Managers[2].SFX_End.isPlaying && !s.Managers[2].SFX_Loop.isPlaying);
        Engine.Seconds(0.5f);
        Assert.Equal(n, Rounds());
        Assert.Equal(97 - 3 * n, s.SpiderHealth.health);
    }

    [Fact]
    public void NothingFiresWhilePausedOrDuringASwap()
    {
        Tap(KeyCode.Escape);
        Mouse(true);
        // While paused, the held button fires nothing.
        Engine.Frames(5);
        Assert.Equal(0, Shots(1));
        Tap(KeyCode.Escape);
        // Unpausing with the button still held fires one pistol shot.
        Assert.Equal(1, Shots(1));
        Mouse(false);
        Engine.Frame();
        s.Weapons.AddAmmo(T.Shotgun, 5);
        Tap(KeyCode.Alpha2);
        Mouse(true);
        Engine.Seconds(0.4f);
        // During the first 0.4 s of the swap, neither gun fires. By 0.6 s the shotgun has fired
        // once.
        Assert.Equal(1, Shots(1));
        Assert.Equal(0, Shots(2));
        Engine.Seconds(0.2f);
        Assert.Equal(1, Shots(2));
    }
}
