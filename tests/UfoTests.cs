/*
 * Tests UfoAI with waypoints tagged FlyingObjectPath and a UfoManager. The player's tagged centre
 * sits one unit above a box on layer 9. Each UFO has a turning body, fire holes at x = ±1, a
 * bullet prefab and a 4-unit projectile detector pointing back at it. Run steps 60 frames per
 * second and logs each new moving clip as a reposition.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static UnityEngine.Engine;
using Xunit;

public class UfoTests
{
    /// <summary>
    /// A and B are 12 units apart along z at height 10.
    /// </summary>
    static Vector3 A = new Vector3(0, 10, 0), B = new Vector3(0, 10, 12);
    List<float> moves = new List<float>();
    UfoAI u;

    static void Scene(params Vector3[] points)
    {
        Reset();
        // The pause flag is static, so a paused state from another test would carry over into this
        // one.
        PauseMenu.IsPaused = false;
        Random.InitState(3);
        Build.Obj("UfoManager").AddComponent<UfoManager>();
        foreach (var p in points) Build.Obj("WP" + p, null, p, 0, "FlyingObjectPath");
    }

    static GameObject Player(float z)
    {
        var p = Build.Box(Build.Obj("Player", null, Vector3.forward * z, 9), Vector3.one);
        return Build.Obj("Center", p.transform, Vector3.up, 9, "Player_Center");
    }

    static UfoAI Ufo(Vector3 at)
    {
        var u = Build.Obj("Ufo", null, at).AddComponent<UfoAI>();
        u.RotateToPlayerScript = Build.Obj("Body", u.transform).AddComponent<RotateToPlayer>();
        u.MovingSource = u.ShootingSource = Build.Audio(u.gameObject);
        u.MovingSound01 = u.MovingSound02 = u.MovingSound03 = Build.Clip("Move", 0.5f);
        u.Fire_Hole_Right = Build.Obj("R", u.transform, Vector3.right).transform;
        u.Fire_Hole_Left = Build.Obj("L", u.transform, -Vector3.right).transform;
        u.UfoBulletPrefab = MakePrefab(Build.Obj("Bullet"));
        Build.Box(Build.Obj("Detector", u.transform), Vector3.one * 4, true).gameObject.AddComponent<ProjectileDetector>().UfoAIScript = u;
        return u;
    }

    static GameObject[] Bullets() => GameObject.FindObjectsOfType<GameObject>().Where(g => g.name == "Bullet(Clone)").ToArray();

    // Each reposition sets the moving sound's clip.
    void Run(float s)
    {
        for (int i = 0; i < s * 60; i++)
        {
            Frame();
            // Clearing the clip makes the next reposition visible as a new assignment.
            if (u.MovingSource.clip) { moves.Add(Time.time); u.MovingSource.clip = null; }
        }
    }

    [Fact]
    public void UfoGlidesToWaypointFacesAndFiresFromAlternateHoles()
    {
        // From A, the nearer waypoint is (0, 10, 5), at 5 units, against 20 for the other.
        Scene(new Vector3(0, 10, 20), new Vector3(0, 10, 5));
        var p = Player(-30);
        u = Ufo(A);
        Load();
        Seconds(1);
        // After 1 s the UFO is between z = 1 and 4, still gliding toward z = 5.
        Assert.InRange(u.transform.position.z, 1, 4);
        Seconds(1.1f);
        // The first two bullets come from the right hole (x = 1), then the left (x = -1).
        Assert.Equal(new[] { 1f, -1f }, Bullets().Take(2).Select(b => b.transform.position.x));
        Seconds(8);
        var body = u.RotateToPlayerScript.transform;
        // A dot product above 0.97 means the body points within about 14 degrees of the player.
        Assert.True(Vector3.Dot(body.forward, (p.transform.position - body.position).normalized) > 0.97f);
        Time.timeScale = 1000;
        Frames(60);
        Time.timeScale = 1;
        var look = body.forward;
        p.transform.position = new Vector3(0, 0, 40);
        Frame();
        // One frame after the player jumps, the body has turned only slightly, so turning is
        // gradual.
        Assert.True(Vector3.Dot(body.forward, look) > 0.9f);
    }

    [Fact]
    public void UfosClaimNearestFreeWaypointOrShareNearest()
    {
        var C = A + Vector3.up * 10;
        Scene(C, A);
        // The UFOs sit 2, 2.5 and 3 above A, so A is nearest for all of them: 2 to 3 away, against
        // 7 to 8 from C.
        var ufos = new[] { 2, 2.5f, 3 }.Select(y => Ufo(A + Vector3.up * y)).ToArray();
        Load();
        Seconds(10);
        // No object keeps the waypoint tag.
        Assert.Empty(GameObject.FindGameObjectsWithTag("FlyingObjectPath"));
        // The middle UFO ends at C and the other two share A.
        for (int i = 0; i < 3; i++) Assert.InRange(Vector3.Distance(ufos[i].transform.position, i == 1 ? C : A), 0, 0.1f);
    }

    [Fact]
    public void InRangeUfoMovesEvery2To4SecondsOutOfRangeStops()
    {
        Scene(A, B);
        var p = Player(2);
        u = Ufo(A);
        Load();
        Run(20);
        // With the player at z = 2, successive moves come 2 to 5.1 s apart.
        for (int i = 1; i < moves.Count; i++) Assert.InRange(moves[i] - moves[i - 1], 2, 5.1f);
        Assert.InRange((moves.Last() - moves[0]) / (moves.Count - 1), 2.5f, 5.1f);
        Assert.InRange(Vector3.Distance(u.transform.position, A), 0, 1);
        p.transform.position = Vector3.forward * 51;
        // After 1.1 s to settle with the player 51 away, moves, bullets and body rotation are
        // snapshot. The following 5 s must change none of them.
        Run(1.1f);
        int n = moves.Count, shots = Bullets().Length;
        var turn = u.RotateToPlayerScript.transform.rotation;
        Run(5);
        Assert.True(n == moves.Count && shots == Bullets().Length && turn.Equals(u.RotateToPlayerScript.transform.rotation));
    }

    [Fact]
    public void ProjectileMakesUfoDodgeRateLimited()
    {
        // The player at z = 96 is farther away than the 51 that stopped moves in the previous
        // test, so no timed moves occur and any move here is a dodge.
        Scene(A, B * 8);
        Player(96);
        u = Ufo(A);
        // Only the shot is on layer 14. The rock keeps the default layer.
        var shot = Build.Box(Build.Obj("Shot", null, Vector3.right * 50, 14), Vector3.one).gameObject;
        var rock = Build.Box(Build.Obj("Rock", null, Vector3.right * 60), Vector3.one).gameObject;
        Load();
        void Hit(GameObject g)
        {
            var away = g.transform.position;
            g.transform.position = u.transform.position;
            Run(0.05f);
            g.transform.position = away;
            Run(0.05f);
        }
        Hit(shot);
        Run(5);
        Hit(rock);
        // Neither the shot right after loading nor the rock causes a move.
        Assert.Empty(moves);
        Hit(shot);
        Hit(shot);
        // Two shots 0.1 s apart cause a single dodge.
        Assert.Single(moves);
        Run(0.5f);
        // Within 0.5 s the dodge carries the UFO past z = 10, toward the far waypoint.
        Assert.True(u.transform.position.z > 10);
    }
}
