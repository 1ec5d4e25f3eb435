/*
 * Tests trigger volumes. An enemy emitter wakes its listed enemies when the player centre enters
 * it, and an elevator moves once per rider entry, alternating direction. Visit moves a body into
 * the shared spot for a while and back, so tests can script enter and exit.
 */
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.Engine;
using Xunit;

public class TriggerTests
{
    /// <summary>
    /// At (0, 0, 10) this point lies inside both the z = 10 emitter and the elevator.
    /// </summary>
    static Vector3 Spot = Vector3.forward * 10;

    /// <summary>
    /// Bodies get a unit box collider at height y, with the layer and tag set by the caller.
    /// </summary>
    static GameObject Body(string name, float y, int layer = 0, string tag = "Untagged") =>
        Build.Box(Build.Obj(name, null, Vector3.up * y, layer, tag), Vector3.one).gameObject;

    static EnemyEmitterWithTrigger Emitter(float z, bool onStart, params GameObject[] enemies)
    {
        // The emitter is a 2-unit box with a renderer, so the test can check that it is hidden.
        var g = Build.Box(Build.Obj("Emitter", null, Vector3.forward * z), Vector3.one * 2, true).gameObject;
        g.AddComponent<MeshRenderer>();
        var e = g.AddComponent<EnemyEmitterWithTrigger>();
        e.Enemies.AddRange(enemies);
        e.TriggerOnStart = onStart;
        return e;
    }

    static void Visit(GameObject g, float stay = 0.05f)
    {
        var from = g.transform.position;
        g.transform.position = Spot;
        Seconds(stay);
        g.transform.position = from;
        // Two frames after returning give the exit time to register before the next step.
        Frames(2);
    }

    [Fact]
    public void PlayerWakesEmitterEnemiesButDestroyedOnes()
    {
        Reset();
        // The player is on layer 9 with tag Player_Center. The rock keeps the defaults.
        GameObject p = Body("Player", 0, 9, "Player_Center"), rock = Body("Rock", 5), b = Build.Obj("B"), c = Build.Obj("C");
        var e = Emitter(10, false, b);
        // The second emitter fires on start, so c is active and the emitter already gone after the
        // first frame.
        var s = Emitter(50, true, c);
        // A saw placed after its emitter: its Start, and so its first second of waiting, comes when it wakes.
        var a = Build.Obj("Saw");
        var saw = a.AddComponent<Rigidbody>();
        a.AddComponent<KillerSawAI>().KillerModelAnimator = a.AddComponent<Animator>();
        e.Enemies.Add(a);
        Load();
        Frame();
        // Enemies start inactive and the emitter's renderer is off.
        Assert.False(a.activeSelf || b.activeSelf || e.GetComponent<MeshRenderer>().enabled);
        Assert.True(c.activeSelf && !s);
        // b is destroyed before the player arrives, and waking must skip it without failing.
        Object.Destroy(b);
        // An untagged body entering wakes nothing, and the emitter survives.
        Visit(rock);
        Seconds(1);
        Assert.True(!a.activeSelf && e);
        // The player wakes the saw, and the emitter then destroys itself.
        Visit(p);
        Assert.True(a.activeSelf && !b.activeSelf && !e);
        Assert.Equal(0, saw.velocity.z);
        Seconds(1);
        // The saw starts moving at 2 units along z one second after waking.
        Assert.Equal(2, saw.velocity.z);
    }

    static Animator Elevator(out ElevatorScript el)
    {
        Reset();
        var g = Build.Box(Build.Obj("Elevator", null, Spot), Vector3.one * 2, true).gameObject;
        el = g.AddComponent<ElevatorScript>();
        // Only bodies with these tags count as riders.
        el.Tags = new List<string> { "Player", "AlienBody" };
        el.PlayerBlockerUp = Build.Obj("BlockerUp");
        el.PlayerBlockerDown = Build.Obj("BlockerDown");
        el.ElevatorSfx = Build.Audio(g, "Lift", 3);
        return g.AddComponent<Animator>();
    }

    [Fact]
    public void RiderMovesElevatorUpBehindBlockers()
    {
        var anim = Elevator(out var el);
        var p = Body("Player", 0, 9, "Player");
        Load();
        Frame();
        p.transform.position = Spot;
        // After 0.4 s inside there is no move yet. By 0.6 s MoveUp is set and the lift sound
        // plays.
        Seconds(0.4f);
        Assert.False(anim.GetBool("MoveUp"));
        Seconds(0.2f);
        Assert.True(anim.GetBool("MoveUp") && el.ElevatorSfx.isPlaying);
        Seconds(1.2f);
        // The blockers are still up 1.8 s after entry and drop by 2.1 s.
        Assert.True(el.PlayerBlockerUp.activeSelf && el.PlayerBlockerDown.activeSelf);
        Seconds(0.3f);
        Assert.False(el.PlayerBlockerUp.activeSelf || el.PlayerBlockerDown.activeSelf);
    }

    [Fact]
    public void ElevatorAlternatesPerRiderCountedOnce()
    {
        var anim = Elevator(out var el);
        var crate = Body("Crate", 5);
        var alien = Body("Alien", -5, 12, "AlienBody");
        // A second, smaller collider gives the alien two colliders, yet it counts as one rider.
        Build.Box(alien, Vector3.one * 0.5f);
        Load();
        bool Moved() => anim.GetBool("MoveUp") || anim.GetBool("MoveDown");
        // The untagged crate moves nothing and raises no blocker.
        Visit(crate, 1);
        Assert.False(el.PlayerBlockerUp.activeSelf || Moved());
        alien.transform.position = Spot;
        Seconds(1);
        // The first entry moves up, not down.
        Assert.False(anim.GetBool("MoveDown"));
        anim.ResetTrigger("MoveUp");
        // Staying 3 s more adds no move, so each entry moves only once.
        Seconds(3);
        Assert.False(Moved());
        alien.transform.position = Vector3.zero;
        Frames(2);
        // Leaving and re-entering moves down, opposite to the last move.
        Visit(alien, 1);
        Assert.True(anim.GetBool("MoveDown"));
        anim.ResetTrigger("MoveDown");
        // A 0.2 s stay followed by leaving produces no move.
        Visit(alien, 0.2f);
        Seconds(1);
        Assert.False(Moved());
    }
}
