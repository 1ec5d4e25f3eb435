/*
 * Exercises small effect components: timed self-destruction, a key-released projectile, one-off
 * physics pushes, an explosion sphere that spawns cubes, a tag-filtered collision listener, and
 * material, billboard and animator helpers. Each test resets the engine, builds root objects
 * through Add, loads, then advances frames or seconds. Destroyed objects are detected through
 * Unity's overloaded == null.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EffectTests
{
    /// <summary>
    /// Creates a root object at (x, 0, z) with the given tag and returns the newly added component.
    /// </summary>
    static T Add<T>(string n, float x = 0, float z = 0, string tag = "Untagged") where T : Component
        => Build.Obj(n, null, new Vector3(x, 0, z), 0, tag).AddComponent<T>();

    [Fact]
    public void LifetimesEndObjectsAfterTheirTime()
    {
        Engine.Reset("T");
        var a = Add<LifeTimeScript>("a"); a.lifeTime = 1;
        var b = Add<LifeTimeScript>("b"); b.lifeTime = 1;
        var v = Add<AllIn1VfxAutoDestroy>("v");
        var e = Add<LifeTimeFromEnabled>("e");
        var t = Add<TriggeredLifeTime>("t"); t.lifeTime = 1;
        var p = Add<ParticleSystem>("p"); p.duration = 0.5f;
        // p's auto-destroy points at its own particle system with duration 0.5. q has no particle
        // system assigned.
        p.gameObject.AddComponent<ParticleSystemAutoDestroy>().particleSystem = p;
        var q = Add<ParticleSystemAutoDestroy>("q");
        Engine.Load();
        // At 0.45 s the 0.5 s particle system still exists.
        Engine.Seconds(0.45f);
        Assert.False(p == null);
        b.AddMoreTime(0.2f);
        Engine.Seconds(0.3f);
        // After AddMoreTime(0.2) at 0.45 s, b is gone by 0.75 s. a has the same lifetime of 1 and
        // no extra time, and is still present at 0.75 s.
        Assert.True(p == null && b == null);
        Assert.False(a == null || v == null);
        Engine.Seconds(0.3f);
        // a and the VFX auto-destroy, left at its default, are both gone by 1.05 s.
        Assert.True(a == null && v == null);
        Engine.Seconds(100);
        // Over 100 seconds e, t and q never end on their own, because they wait for an explicit
        // call or a particle system.
        Assert.False(e == null || t == null || q == null);
        e.ActivatePart(1); t.ActivateDestroy();
        // After activation, e and t end between 0.9 and 1.1 seconds later, matching t's lifetime
        // of 1.
        Engine.Seconds(0.9f);
        Assert.False(e == null || t == null);
        Engine.Seconds(0.2f);
        Assert.True(e == null && t == null);
    }

    [Fact]
    public void SpaceReleaseShowsProjectileUntilItsParticlesEnd()
    {
        Engine.Reset("T");
        var ps = Add<ParticleSystem>("proj"); ps.duration = 1;
        ps.gameObject.SetActive(false);
        var k = Add<PlayAnimOnKeyUp>("k");
        k.mainProjectile = ps.gameObject; k.mainParticleSystem = ps;
        Engine.Load();
        // A press frame and then a release frame activate the projectile. Its 1 s particle system
        // has ended after 1.05 s and the object is inactive again. The second pass shows the cycle
        // repeats.
        for (int i = 0; i < 2; i++)
        {
            Input.SetKey(KeyCode.Space, true); Engine.Frame();
            Input.SetKey(KeyCode.Space, false); Engine.Frame();
            Assert.True(ps.gameObject.activeSelf);
            Engine.Seconds(1.05f);
            Assert.False(ps.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ForcesPushBodies()
    {
        Engine.Reset("T");
        Rigidbody Body(string n, float x, bool col = true)
        {
            var r = Add<Rigidbody>(n, x);
            if (col) r.gameObject.AddComponent<BoxCollider>();
            return r;
        }
        // near (x = 2) and far (x = 8) lie on either side of the explosion's reach from the
        // origin. The wall at x = -2 has no body.
        var near = Body("near", 2); var far = Body("far", 8);
        Add<BoxCollider>("wall", -2);
        Add<ExplosionArea>("boom");
        var shell = Body("shell", 50, false); shell.gameObject.AddComponent<ShellForceScript>();
        var bullet = Body("bullet", 60, false); bullet.gameObject.AddComponent<SimpleBullet>();
        var piece = Body("piece", 70, false); piece.isKinematic = true;
        piece.gameObject.AddComponent<RandomForce>();
        var neg = Add<NegativeColliderHandler>("neg");
        neg.transform.localScale = new Vector3(1, 2, -3);
        Engine.Load();
        Engine.Frame();
        // The shell's velocity is captured after the first frame and must be unchanged after the
        // second, so its push is applied once.
        var s = shell.velocity;
        Engine.Frame();
        // near is pushed up more than outward and away from the origin, along +x. far stays at
        // rest.
        Assert.True(near.velocity.y > near.velocity.x && near.velocity.x > 0);
        Assert.Equal(Vector3.zero, far.velocity);
        Assert.Equal(s, shell.velocity);
        Assert.InRange(s.x, 30, 156); Assert.InRange(s.y, -13, 0); Assert.InRange(s.z, -13, 0);
        Assert.Equal(new Vector3(50, 0, 0), bullet.velocity);
        // RandomForce makes the piece dynamic and gives it 0.3 up plus 0.3 of horizontal speed in
        // some direction.
        Assert.False(piece.isKinematic);
        Assert.Equal(0.3f, piece.velocity.y, 4);
        Assert.Equal(0.3f, new Vector3(piece.velocity.x, 0, piece.velocity.z).magnitude, 4);
        // The negative scale component becomes positive: (1, 2, -3) turns into (1, 2, 3).
        Assert.Equal(new Vector3(1, 2, 3), neg.transform.localScale);
    }

    [Fact]
    public void ExploSphereLaunchesCubeAtGlassOnly()
    {
        Engine.Reset("T");
        var cube = Engine.MakePrefab(Build.Obj("Cube"));
        cube.AddComponent<Rigidbody>();
        var s = Add<ExploSphereColl>("s"); s.ExploCube = cube;
        // The sphere gets an 8-unit trigger box, which reaches both the glass at (3, 4, 0) and the
        // wall at (-3, 0, 0).
        Build.Box(s.gameObject, Vector3.one * 8, true);
        Build.Obj("Glass", null, new Vector3(3, 4, 0)).AddComponent<BoxCollider>();
        Build.Obj("Wall", null, new Vector3(-3, 0, 0)).AddComponent<BoxCollider>();
        Engine.Load();
        Engine.Frames(3);
        var v = System.Array.FindAll(Object.FindObjectsOfType<Rigidbody>(), r => r.name == "Cube(Clone)");
        // Only one cube is spawned, for the glass. Its velocity (18, 24, 0) is the unit direction
        // to the glass, (0.6, 0.8, 0), times 30.
        Assert.Single(v);
        Assert.True((v[0].velocity - new Vector3(18, 24, 0)).magnitude < 1e-3f);
    }

    [Fact]
    public void CollisionListenerCountsListedTagsAndTracksStay()
    {
        Engine.Reset("T");
        var l = Add<CollisionListener>("l");
        l.gameObject.AddComponent<BoxCollider>();
        // AlienHead appears twice in the list.
        l.Tags = new List<string> { "AlienHead", "AlienBody", "AlienHead" };
        // The untagged body overlaps the listener from the start. Five frames later it has added
        // nothing to the count and stay is false.
        var other = Add<Rigidbody>("o", 0, 0.5f);
        other.gameObject.AddComponent<BoxCollider>();
        var head = Add<Rigidbody>("h", 0, 2, "AlienHead");
        head.gameObject.AddComponent<BoxCollider>();
        var n = 0;
        l.CollisionDetected += () => n++;
        Engine.Load();
        Engine.Frames(5);
        Assert.Equal(0, n);
        Assert.False(l.GetCollisionStay());
        other.transform.position = new Vector3(0, 0, 9);
        // The untagged body is moved clear and the tagged head is sent at the listener. One
        // contact of the head, whose tag is listed twice, leaves the count at 2.
        head.velocity = new Vector3(0, 0, -5);
        Engine.Frames(20);
        Assert.Equal(2, n);
        Assert.True(l.GetCollisionStay());
        head.velocity = Vector3.zero;
        // The head is stopped and teleported away. Two frames later stay reports false.
        head.transform.position = new Vector3(0, 0, 20);
        Engine.Frames(2);
        Assert.False(l.GetCollisionStay());
    }

    [Fact]
    public void VisualHelpersPulseScrollFaceCameraAndBlend()
    {
        Engine.Reset("T");
        var cam = Add<Camera>("cam", 0, -10);
        var tex = new Texture2D(2, 2);
        var m = Add<ItemMarker>("m");
        var mr = Build.Obj("c", m.transform).AddComponent<MeshRenderer>();
        var mat = new Material("Item");
        mat.SetTexture("_MainTex", tex);
        mr.sharedMaterials = new[] { mat };
        var scroll = Add<MeshRenderer>("w");
        var water = new Material("Water");
        scroll.sharedMaterials = new[] { water, new Material("B") };
        scroll.gameObject.AddComponent<MaterialOffsetAnimation>();
        var r1 = Add<SpriteRotator>("r1", 3).transform;
        var r2 = Add<SpriteCameraRotator>("r2", 6).transform;
        var bf = Add<BlendFacade>("bf");
        bf.BlendAnimator = bf.gameObject.AddComponent<Animator>();
        bf.Blend = 0.7f;
        Engine.Load();
        Engine.Frame();
        var em = mr.sharedMaterials[0];
        // The item marker turns emission on, reuses the main texture as the emission map and turns
        // shadows off. Its first frame has a green emission of 21/255, and 25 frames later red
        // reads 136/255.
        Assert.True(em.IsKeywordEnabled("_EMISSION") && !mr.receiveShadows);
        Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, mr.shadowCastingMode);
        Assert.Same(tex, em.GetTexture("_EmissionMap"));
        Assert.Equal(21 / 255f, em.GetColor("_EmissionColor").g, 4);
        Assert.Equal(0.7f, bf.BlendAnimator.GetFloat("Blend"));
        bf.Blend = 0.2f;
        cam.transform.position = new Vector3(3, 5, 0);
        Engine.Frames(25);
        Assert.Equal(136 / 255f, em.GetColor("_EmissionColor").r, 4);
        // After 26 frames the renderer's first material has scrolled 0.26 on y. The sum of the
        // original Water material's offset and the second slot's offset is asserted to be zero.
        Assert.Equal(0.26f, scroll.sharedMaterials[0].GetTextureOffset("_MainTex").y, 4);
        Assert.Equal(0, water.GetTextureOffset("_MainTex").y + scroll.sharedMaterials[1].GetTextureOffset("_MainTex").y);
        // The animator's "Blend" parameter follows the facade's Blend value after each change.
        Assert.Equal(0.2f, bf.BlendAnimator.GetFloat("Blend"));
        // After the camera moves to (3, 5, 0), both sprites' forward vectors point at it.
        foreach (var r in new[] { r1, r2 })
            Assert.True((r.forward - (cam.transform.position - r.position).normalized).magnitude < 1e-4f);
    }
}
