/*
 * Covers enemy behaviour: the alien shoots, taunts, walks, stops at boundaries and shields, the
 * spider walks and fires, and the saw turns, charges and hits. Alien builds a player on layer 9
 * with a tagged center child and an alien on layer 12, wiring each AI reference to a created
 * object. It also makes a bullet prefab, so fired shots can be counted by their BulletPlayerLookAt
 * component.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyAITests
{
    static AlienEnemyAI Alien(out Transform player)
    {
        Engine.Reset("T");
        // IsPaused is static and must be cleared so state from another test cannot leave enemies
        // paused.
        PauseMenu.IsPaused = false;
        var p = Build.Obj("Player", null, new Vector3(0, 0, -8.6f), 9);
        Build.Box(p, new Vector3(1, 2, 1)).center = Vector3.up;
        Build.Obj("C", p.transform, Vector3.up, 9, "Player_Center");
        player = p.transform;
        var a = Build.Obj("Alien", null, new Vector3(0, 0, 10), 12);
        a.AddComponent<Rigidbody>();
        var ai = a.AddComponent<AlienEnemyAI>();
        ai.BoxCollider = Build.Box(a, new Vector3(1, 2, 1));
        ai.animator = ai.shootAnimator = a.AddComponent<Animator>();
        var eye = Build.Obj("Eye", a.transform, new Vector3(0, 1.5f, 0), 12);
        ai.EnemyEye = ai.groundCheck = eye.transform;
        ai.PlayerLookAt = eye.AddComponent<PlayerLookAt>();
        ai.AlienEnemyBoneRotatorScript = a.AddComponent<AlienEnemyBoneRotator>();
        // The bone rotator is disabled so the shield test can watch only whether the AI reports it
        // as active.
        ai.AlienEnemyBoneRotatorScript.enabled = false;
        ai.HeadCollider = ai.BodyCollider = ai.BulletHole = eye;
        ai.ShieldObj = Build.Obj("Shield", a.transform);
        ai.ShootingAudio = Build.Audio(a, "Shot");
        // The mask holds layer 0, where walls sit, and layer 9, the player, so a default-layer
        // wall blocks line of sight.
        ai.raycastLayerMask = 1 | 1 << 9;
        var b = Build.Obj("AlienBullet");
        b.AddComponent<Rigidbody>();
        b.AddComponent<BulletPlayerLookAt>();
        ai.AlienBullet = Engine.MakePrefab(b);
        return ai;
    }

    static float Vz(Component c) => c.GetComponent<Rigidbody>().velocity.z;

    [Fact]
    public void AlienFiresOncePerSecondAtSeenPlayerAndTaunts()
    {
        var ai = Alien(out var p);
        var vocal = Build.Obj("Vocal", null, default, 0, "Alien_Vocal").AddComponent<AlienVocalManager>();
        Build.Audio(vocal.gameObject);
        vocal.die_Intruder_Clip = vocal.pathetic_Clip = vocal.surrend_Clip = vocal.target_identified_Clip =
            vocal.you_are_not_Clip = vocal.you_cannot_hide_Clip = vocal.you_must_die_Clip = Build.Clip("Taunt", 5);
        var wall = Build.Obj("Wall", null, Vector3.up);
        Build.Box(wall, Vector3.one);
        wall.SetActive(false);
        Engine.Load();
        // With the player at -8.6, 18.6 from the alien at z 10, nothing is fired in the first
        // second.
        Engine.Seconds(1);
        wall.SetActive(true);
        // At z = -5 (15 away) the player is in reach, but the reactivated wall at (0, 1, 0) stands
        // between them.
        p.position = new Vector3(0, 0, -5);
        Engine.Seconds(1);
        Assert.Empty(Object.FindObjectsOfType<BulletPlayerLookAt>());
        Object.Destroy(wall);
        Engine.Seconds(1.5f);
        var shots = Object.FindObjectsOfType<BulletPlayerLookAt>();
        // Once the wall is destroyed, two shots come in 1.5 s, one per second. Each flies at -10
        // along z toward the player.
        Assert.Equal(2, shots.Length);
        Assert.True((shots[0].GetComponent<Rigidbody>().velocity - new Vector3(0, 0, -10)).magnitude < .01f);
        Assert.True(vocal.m_AudioSource.isPlaying);
        Assert.Equal(10, vocal.transform.position.z);
        // The taunt plays from the vocal object, which has moved to the alien's z. The alien's
        // scale of -1 on z shows it facing the player.
        Assert.Equal(-1, ai.transform.localScale.z);
        p.position = new Vector3(0, 0, -10);
        Engine.Seconds(1);
        foreach (var b in Object.FindObjectsOfType<BulletPlayerLookAt>()) Object.Destroy(b.gameObject);
        // After the player steps back to 20 units and the shots are cleared, no new shot appears
        // in two seconds.
        Engine.Seconds(2);
        Assert.Empty(Object.FindObjectsOfType<BulletPlayerLookAt>());
    }

    [Fact]
    public void AlienWalksAtPlayerIdlesAtBoundaryShieldsOnThirdHit()
    {
        var ai = Alien(out var p);
        var bound = Build.Obj("AlienBoundary", null, new Vector3(0, 1, 7.5f));
        Build.Box(bound, Vector3.one, true);
        Engine.Load();
        Engine.Frame();
        ai.Trigger();
        Engine.Frames(3);
        // After Trigger the alien walks toward the player at 1.4 along -z with the walk animation
        // value 1.
        Assert.Equal(-1.4f, Vz(ai), 3);
        Assert.Equal(1, ai.animator.GetFloat("anim"));
        Engine.Seconds(2.5f);
        // The boundary trigger at z 7.5 stops it: anim is 0, speed is 0 and it stays between 7 and
        // 8.5.
        Assert.Equal(0, ai.animator.GetFloat("anim"));
        Assert.Equal(0, Vz(ai));
        Assert.InRange(ai.transform.position.z, 7, 8.5f);
        Object.Destroy(bound);
        ai.Trigger();
        Assert.False(ai.ShieldObj.activeSelf);
        ai.Trigger();
        // Counting the first Trigger, the third hit raises the shield. The bone rotator is off and
        // the alien stands still while shielded.
        Assert.True(ai.ShieldObj.activeSelf);
        Assert.False(ai.AlienEnemyBoneRotatorScript.IsActive);
        Engine.Seconds(1);
        Assert.Equal(0, Vz(ai));
        ai.Trigger();
        Engine.Seconds(1.2f);
        Assert.True(ai.ShieldObj.activeSelf);
        p.position = new Vector3(0, 0, 20);
        Engine.Seconds(.5f);
        // A fourth hit keeps the shield up for 1.2 s. When the player moves behind it to z 20, the
        // shield drops within 0.5 s, the alien turns to +z and then walks that way at 1.4.
        Assert.False(ai.ShieldObj.activeSelf);
        Assert.Equal(1, ai.transform.localScale.z);
        Engine.Seconds(2);
        Assert.Equal(1.4f, Vz(ai), 3);
    }

    /// <summary>
    /// Collects the z speed of every spawned ball.
    /// </summary>
    static float[] Balls() => Object.FindObjectsOfType<Rigidbody>().Where(r => r.name == "Ball(Clone)").Select(r => r.velocity.z).ToArray();

    [Fact]
    public void SpiderNearPlayerWalksToItAndFiresBothWaysEvery3s()
    {
        var s = DemoScene.Create();
        // The saw is disabled so only the spider acts.
        s.Saw.SetActive(false);
        var ball = Build.Obj("Ball");
        ball.AddComponent<Rigidbody>();
        s.Spider.GetComponent<RobotSpiderAI>().ElectricityBallPrefab = Engine.MakePrefab(ball);
        Engine.Load();
        Engine.Seconds(2);
        Assert.Empty(Balls());
        Assert.Equal(0, Vz(s.Spider.transform));
        s.Player.transform.position = new Vector3(0, 0, 8);
        Engine.Seconds(2.5f);
        // With the player at z 8, within 2.5 s the spider fires one ball each way (+10 and -10 on
        // z) and walks at -1.4.
        Assert.Equal(new[] { 10f, -10f }, Balls());
        Assert.Equal(-1.4f, Vz(s.Spider.transform), 3);
        s.Player.transform.position = new Vector3(0, 0, 12);
        Engine.Seconds(3);
        // With the player at z 12 it turns to +1.4, and three more seconds add a second pair of
        // balls. With the player at 40 it stops.
        Assert.Equal(4, Balls().Length);
        Assert.Equal(1.4f, Vz(s.Spider.transform), 3);
        s.Player.transform.position = new Vector3(0, 0, 40);
        Engine.Seconds(3);
        Assert.Equal(0, Vz(s.Spider.transform));
    }

    [Fact]
    public void SawTurnsToPlayerThenChargesAndHitsFor25()
    {
        var s = DemoScene.Create();
        var an = s.Saw.GetComponent<Animator>();
        Engine.Load();
        PauseMenu.IsPaused = true;
        // While paused the saw neither turns nor moves from z = -25.
        Engine.Seconds(2);
        Assert.False(an.GetBool("TurnRight"));
        Assert.Equal(-25, s.Saw.transform.position.z);
        PauseMenu.IsPaused = false;
        Engine.Seconds(.1f);
        Assert.True(an.GetBool("TurnRight"));
        // Once unpaused it turns right within 0.1 s and moves at 2. After 3.6 s it charges at 6.
        Assert.Equal(2, Vz(s.Saw.transform));
        Engine.Seconds(3.6f);
        Assert.Equal(6, Vz(s.Saw.transform));
        Assert.False(an.GetBool("TurnLeft"));
        Engine.Seconds(3);
        // The hit leaves health at 75. The bar padding is 101.3 - 2.542 × health, so 101.3 -
        // 190.65 = -89.35.
        Assert.Equal(101.3f - 75 * 2.542f, s.Gui.HealthMask.padding.z, 2);
        Assert.True(an.GetBool("TurnLeft"));
    }
}
