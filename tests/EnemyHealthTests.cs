/*
 * Checks how enemies die through EnemyHealthManager. An alien becomes a corpse posed like its
 * bones, or bursts into part prefabs. Other enemy types spawn their explosion at a fixed height
 * offset, and the flying car starts its ending instead. Corpses are removed below -50. Near, F and
 * N come from ProjectileTests through using static.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static ProjectileTests;

public class EnemyHealthTests
{
    /// <summary>
    /// Each public Transform field gets a child named "mixamorig1:" plus the field name. Each
    /// GameObject field gets a prefab named after the field, so its clones show up as
    /// "&lt;Field&gt;(Clone)".
    /// </summary>
    static T Fill<T>(GameObject g) where T : Component
    {
        var c = g.AddComponent<T>();
        foreach (var f in typeof(T).GetFields())
            if (f.FieldType == typeof(Transform)) f.SetValue(c, Build.Obj("mixamorig1:" + f.Name, g.transform).transform);
            else if (f.FieldType == typeof(GameObject)) f.SetValue(c, Engine.MakePrefab(Build.Obj(f.Name)));
        return c;
    }

    /// <summary>An alien at (0, 0, z): AI, bones, parts, corpse and burst prefabs named after their fields.</summary>
    internal static EnemyHealthManager Alien(float z)
    {
        var a = Build.Obj("Alien", null, Vector3.forward * z);
        // Gravity is off so the alien stays at its z while frames run.
        a.AddComponent<Rigidbody>().useGravity = false;
        var h = a.AddComponent<EnemyHealthManager>();
        var d = h.DeathAnimationManagerScript = Fill<DeathAnimationManager>(a);
        d.AlienDeadBodyPrefab = Engine.MakePrefab(Fill<AlienDeadBodyManager>(Build.Obj("Corpse")).gameObject);
        var ai = h.AlienEnemyAIScript = a.AddComponent<AlienEnemyAI>();
        ai.ShieldObj = Build.Obj("Shield", a.transform);
        ai.animator = a.AddComponent<Animator>();
        ai.PlayerLookAt = Build.Obj("Aim", a.transform).AddComponent<PlayerLookAt>();
        ai.groundCheck = a.transform;
        // The head and body parts hang on the Head and Spine bones with the AlienHead and
        // AlienBody tags.
        ai.HeadCollider = DemoScene.BodyPart("Head", d.Head.gameObject, h, "AlienHead", Vector3.up * 1.7f, Vector3.one * .6f).gameObject;
        ai.BodyCollider = DemoScene.BodyPart("Body", d.Spine.gameObject, h, "AlienBody", Vector3.up * .9f, new Vector3(.6f, .8f, .6f)).gameObject;
        ai.BoxCollider = ai.BodyCollider.GetComponent<BoxCollider>();
        return h;
    }

    [Fact]
    public void AlienBelowZeroTurnsIntoRagdollPosedFromItsBones()
    {
        DemoScene.Create();
        var h = Alien(30);
        var d = h.DeathAnimationManagerScript;
        d.Hips.localPosition = new Vector3(0, .9f, .2f);
        d.Hips.localEulerAngles = new Vector3(10, 20, 30);
        d.Head.localEulerAngles = Vector3.right * 40;
        Engine.Load();
        Engine.Frames(2);
        // World poses are captured before the lethal hit. The corpse must reproduce them after the
        // alien is destroyed.
        var (hips, head, scale) = (d.Hips.position, d.Head.rotation, h.transform.localScale);
        h.GetComponentsInChildren<AlienColConnector>()[0].Damage(101);
        Engine.Frame();
        var c = Object.FindObjectOfType<AlienDeadBodyManager>();
        Assert.True(h == null);
        Near(hips, c.Hips.position);
        Assert.True(Quaternion.Angle(d.Hips.rotation, c.Hips.rotation) < .1f);
        // The head does not keep the 40-degree pose: its corpse rotation differs by more than 10
        // degrees.
        Assert.True(Quaternion.Angle(head, c.Head.rotation) > 10);
        Near(scale, c.transform.localScale);
    }

    [Fact]
    public void BelowZeroKillsWithTheTypesExplosionExactlyZeroLives()
    {
        var s = DemoScene.Create();
        var ufo = Build.Obj("Ufo").AddComponent<EnemyHealthManager>();
        ufo.enemyType = EnemyType.Ufo;
        ufo.ExplosionPrefab = Build.Effect("UfoExplosion");
        var car = Build.Obj("Car").AddComponent<EnemyHealthManager>();
        car.enemyType = EnemyType.FlyingCar;
        var ai = car.gameObject.AddComponent<FlyingCarAI>();
        Engine.Load();
        Engine.Frames(2);
        var saw = s.Saw.GetComponent<EnemyHealthManager>();
        // A hit of 100 leaves the saw at exactly zero. It survives and spawns no explosion.
        saw.Damage(100);
        Engine.Frame();
        Assert.True(saw != null);
        Assert.Equal(0, N("SawExplosion"));
        // A hit of 101 kills each enemy. Its explosion appears at its position plus the type's
        // height: -1 for the saw and 0.41 for the spider and the UFO.
        foreach (var (h, y) in new[] { (saw, -1f), (s.SpiderHealth, .41f), (ufo, .41f) })
        {
            var p = h.transform.position;
            h.Damage(101);
            Near(p + Vector3.up * y, F(h.ExplosionPrefab.name).transform.position);
        }
        Engine.Frame();
        Assert.True(saw == null && s.SpiderHealth == null && ufo == null);
        car.Damage(101);
        // For the flying car, a lethal hit starts its ending animation instead.
        Assert.True(ai.IsEndAnimation);
    }

    [Fact]
    public void BurstBeatsLaterRagdollRagdollOnceCorpseGoesBelowMinus50()
    {
        DemoScene.Create();
        var a = Alien(30);
        var b = Alien(60);
        Engine.Load();
        Engine.Frames(2);
        var p = a.transform.position;
        // Bursting the body through the second part connector comes before the lethal hit on the
        // same alien.
        a.GetComponentsInChildren<AlienColConnector>()[1].ExplodeBody();
        a.Damage(101);
        b.Damage(101);
        b.Damage(101);
        Engine.Frame();
        Assert.True(a == null && b == null);
        // Only b leaves a corpse, even though it was killed twice. The burst alien produces 16
        // part clones, including 4 blood effects and 1 splash sound.
        Assert.Equal(1, N("Corpse"));
        Assert.Equal(16, Object.FindObjectsOfType<GameObject>().Count(g => g.name.EndsWith("Prefab(Clone)")));
        Assert.Equal(4, N("BloodEffectPrefab"));
        Assert.Equal(1, N("SplashSfxPrefab"));
        var head = F("AlienHeadPrefab").transform;
        // The burst head appears at the alien's position plus (0, 0.754, 0.015), with the alien's
        // facing sign on z.
        Near(p + new Vector3(0, .754f, .015f), head.position);
        Assert.Equal(a.transform.localScale.z, head.localScale.z);
        var c = F("Corpse").transform;
        c.position = Vector3.up * -49.9f;
        Engine.Frame();
        Assert.True(c != null);
        // At -49.9 the corpse survives. At -50.1 it is removed on the next frame.
        c.position = Vector3.up * -50.1f;
        Engine.Frame();
        Assert.True(c == null);
    }
}
