/*
 * Tests projectiles by instantiating DemoScene.Projectile prefabs at a point and running frames,
 * then checking enemy health, spawned effects and whether objects were destroyed. N counts live
 * objects named after a prefab plus "(Clone)", as Unity names instances. Near asserts that two
 * vectors are within 0.001. Part gives the i-th AlienColConnector under an enemy, offset 0.3 along
 * +z.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProjectileTests
{
    internal static GameObject Shoot(WeaponType t, Vector3 at, int frames = 6)
    {
        var g = Object.Instantiate(DemoScene.Projectile(t + "Shot", t), at, Quaternion.identity);
        Engine.Frames(frames);
        return g;
    }

    internal static int N(string n) => Object.FindObjectsOfType<GameObject>().Count(g => g.name == n + "(Clone)");

    internal static GameObject F(string n) => Object.FindObjectsOfType<GameObject>().First(g => g.name == n + "(Clone)");

    internal static void Near(Vector3 a, Vector3 b) => Assert.True(Vector3.Distance(a, b) < 1e-3f, a + " " + b);

    static Vector3 Part(EnemyHealthManager h, int i) => h.GetComponentsInChildren<AlienColConnector>()[i].transform.position + Vector3.forward * .3f;

    [Fact]
    public void PistolShotFliesIntoSpiderBodyAndTakesFive()
    {
        var s = DemoScene.Create();
        Input.mousePosition = DemoScene.ScreenPoint(.5f, 12);
        Engine.Load();
        Engine.Frame();
        // Thirty frames carry the shot from z 6 into the spider; the spider loses 5 health and the
        // shot is destroyed.
        var shot = Shoot(WeaponType.Pistol, new Vector3(0, 1, 6), 30);
        Assert.Equal(95, s.SpiderHealth.health);
        Assert.True(shot == null);
    }

    [Fact]
    public void DamageByWeaponOnHeadAndBody()
    {
        var s = DemoScene.Create();
        var head = DemoScene.BodyPart("Head", s.Spider, s.SpiderHealth, "AlienHead", Vector3.up * 3, Vector3.one);
        Engine.Load();
        var h = s.SpiderHealth;
        h.health = 1000;
        // Each weapon hits the head, then a body point, with each shot placed 0.3 along +z from
        // its target: Pistol 10/5, Shotgun 75/30, Rifle 5/3. Health of 1000 keeps the 128 total
        // from killing.
        foreach (var (t, hd, bd) in new[] { (WeaponType.Pistol, 10, 5), (WeaponType.Shotgun, 75, 30), (WeaponType.Rifle, 5, 3) })
            foreach (var (p, d) in new[] { (head.transform.position, hd), (new Vector3(0, .5f, 12), bd) })
            {
                var before = h.health;
                Shoot(t, p + Vector3.forward * .3f);
                Assert.Equal(before - d, h.health);
            }
    }

    [Fact]
    public void PistolEffectsByTargetAndLayersOutsideMaskPassedThrough()
    {
        var s = DemoScene.Create();
        foreach (var (n, y, l) in new[] { ("Wall", 6, 0), ("AlienShieldCube", 9, 0), ("Blocker", 0, 9) })
            Build.Box(Build.Obj(n, null, new Vector3(0, y, 14), l), Vector3.one * 2);
        var alien = EnemyHealthTests.Alien(30);
        Engine.Load();
        // After each shot, the counts of Ricochet, ShieldRicochet, GreenBlood and
        // RicochetParticles clones must be exactly as listed, so each shot's effects must be gone
        // after the one-second wait. The targets are the wall, the shield cube, an alien part,
        // then a point inside the layer-9 Blocker, which must give the same effects as the wall.
        foreach (var (p, fx) in new[] { (new Vector3(0, 6, 14), "1,0,0,1"), (new Vector3(0, 9, 14), "0,1,0,1"), (Part(alien, 1), "0,0,1,0"), (new Vector3(0, .5f, 14.5f), "1,0,0,1") })
        {
            Shoot(WeaponType.Pistol, p);
            Assert.Equal(fx, string.Join(",", new[] { "Ricochet", "ShieldRicochet", "GreenBlood", "RicochetParticles" }.Select(N)));
            Engine.Seconds(1);
        }
        Assert.Equal(95, alien.health);
        Assert.Equal(95, s.SpiderHealth.health);
    }

    [Fact]
    public void RocketExplodesFor100AndItsBlastOrBigPelletsBurstAliens()
    {
        DemoScene.Create();
        var a = EnemyHealthTests.Alien(30);
        var b = EnemyHealthTests.Alien(60);
        var c = EnemyHealthTests.Alien(31.5f);
        Engine.Load();
        Engine.Frame();
        // A destroyed Unity object compares equal to null, yet its fields still read, so a.health
        // is 0 after the blast kills a and c but spares b; two head prefabs appear.
        var rocket = Shoot(WeaponType.RocketLauncher, Part(a, 1));
        Assert.True(rocket == null && a == null && c == null);
        Assert.Equal(0, a.health);
        Assert.Equal(2, N("AlienHeadPrefab"));
        // The big pellet bursts b on its own, adding a third head and leaving no corpse.
        Shoot(WeaponType.ShotgunBig, Part(b, 1));
        Assert.True(b == null);
        Assert.Equal(3, N("AlienHeadPrefab"));
        Assert.Equal(0, N("Corpse"));
    }

    [Fact]
    public void LasersStickAndAfter4766msAllOnTheAlienBlowFor45Each()
    {
        DemoScene.Create();
        var h = EnemyHealthTests.Alien(30);
        Engine.Load();
        h.health = 80;
        var l1 = Shoot(WeaponType.Laser, Part(h, 1), 3);
        var l2 = Shoot(WeaponType.Laser, Part(h, 0), 3);
        var y = l1.transform.position.y;
        // Three frames in, the laser already sits past the part's original z. After the alien
        // rises by 1, the laser has risen with it.
        Assert.True(l1.transform.position.z > Part(h, 1).z - .3f);
        h.transform.position += Vector3.up;
        Engine.Seconds(4.6f);
        Assert.Equal(y + 1, l1.transform.position.y, 3);
        Assert.Equal(80, h.health);
        // Between 4.6 and 4.8 s, both lasers blow: 80 − 2 × 45 = −10.
        Engine.Seconds(.2f);
        Assert.True(l1 == null && l2 == null && h == null);
        Assert.Equal(-10, h.health);
        Assert.Equal(2, N("LaserExplosion"));
        Assert.Equal(1, N("LaserBlast"));
        Assert.Equal(0, N("ElectroBall"));
        Assert.Equal(1, N("AlienHeadPrefab"));
    }

    [Fact]
    public void RocketHomesOnUfoTheCursorTouchedWithin3s()
    {
        DemoScene.Create();
        var ufo = Build.Obj("Ufo", null, new Vector3(0, 8, 20));
        Build.Box(ufo, Vector3.one);
        // The cursor rests on the ufo for three frames, then moves away. A rocket fired next
        // closes 5 on the ufo in six frames, while one fired 3 s later flies at (0, 0, −10).
        Input.mousePosition = DemoScene.ScreenPoint(8, 20);
        Engine.Load();
        Engine.Frames(3);
        Input.mousePosition = DemoScene.ScreenPoint(1, -5);
        var o = new Vector3(0, 1, 1);
        var a = Shoot(WeaponType.RocketLauncher, o, 6);
        Assert.Equal(Vector3.Distance(o, ufo.transform.position) - 5, Vector3.Distance(a.transform.position, ufo.transform.position), .01);
        Engine.Seconds(3);
        var b = Shoot(WeaponType.RocketLauncher, o, 2);
        Near(Vector3.forward * -10, b.GetComponent<Rigidbody>().velocity);
    }
}
