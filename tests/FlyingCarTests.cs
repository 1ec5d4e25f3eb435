/*
 * Tests the flying car AI, which floor triggers start and steer. Scene builds a player on layer 9,
 * the car at (5, -30, 20) and two floor triggers parked at away. Enter touches one trigger to the
 * player and parks it again. Shots are counted by clone name, and the fire animator's bools show
 * the burst cycle.
 */
using System.Linq;
using UnityEngine;
using static UnityEngine.Engine;
using Xunit;

public class FlyingCarTests
{
    FlyingCarAI car;
    GameObject second, first;
    /// <summary>
    /// Parks the triggers 100 units behind the player, out of reach of anything in the scene.
    /// </summary>
    Vector3 away = Vector3.forward * -100;

    void Scene()
    {
        Reset();
        PauseMenu.IsPaused = false;
        var p = Build.Box(Build.Obj("Player", null, Vector3.zero, 9), Vector3.one);
        Build.Obj("Center", p.transform, Vector3.up, 9, "Player_Center");
        var go = Build.Obj("FlyingCar", null, new Vector3(5, -30, 20));
        car = go.AddComponent<FlyingCarAI>();
        // The minigun loop has its own audio source so its playing state can be checked.
        car.Flying_Loop_Audio = car.Flying_Start_Audio = car.Minigun_End_Audio = Build.Audio(go, "Fly", 1);
        car.Minigun_Loop_Audio = Build.Audio(go, "Minigun", 9);
        car.RotateToPlayerScript = go.AddComponent<RotateToPlayer>();
        car.FireAnimator = go.AddComponent<Animator>();
        car.LeftFireHole = car.RightFireHole = go.transform;
        car.ProjectilePrefab = MakePrefab(Build.Obj("Shot"));
        car.FlyingCarDestroyerCube = Build.Obj("Destroyer", null, Vector3.forward * 300);
        (car.MyVirtualCamera = Build.Obj("CarCam")).SetActive(false);
        second = Floor(FloorType.SecondFloor);
        first = Floor(FloorType.FirstFloor);
        Load();
    }

    GameObject Floor(FloorType t)
    {
        var s = Build.Box(Build.Obj("Floor", null, away), Vector3.one, true).gameObject.AddComponent<PlayerFloorTrigger>();
        s.FloorType = t;
        s.FlyingCarAIScript = car;
        return s.gameObject;
    }

    // Puts the trigger at height y (0: on the player), then away, and waits.
    void Enter(GameObject floor, float wait, float y = 0)
    {
        // The trigger stays on the player for two frames so the enter registers. It is then moved
        // away so a later Enter is a fresh entry.
        floor.transform.position = Vector3.up * y;
        Frames(2);
        floor.transform.position = away;
        Seconds(wait);
    }

    int Shots => GameObject.FindObjectsOfType<GameObject>().Count(g => g.name == "Shot(Clone)");
    Vector3 Pos => car.transform.position;
    bool Fire(string t) => car.FireAnimator.GetBool(t);

    void UntilShootOn()
    {
        // Waits up to 900 frames for ShootOn, so a car that never fires ends the wait rather than
        // hanging.
        for (int i = 0; i < 900 && !Fire("ShootOn"); i++) Frame();
    }

    [Fact]
    public void SecondFloorLiftsCarThatFiresFourSecondBursts()
    {
        Scene();
        Enter(second, 2);
        // Two seconds after the second floor, the car has risen from -30 to between -22 and -18.
        Assert.InRange(Pos.y, -22, -18);
        UntilShootOn();
        Assert.True(Shots == 0 && car.Minigun_Loop_Audio.isPlaying);
        Seconds(4.1f);
        int n = Shots;
        // A burst starts with the loop sound and no shots, and in 4.1 s fires 36 to 42. Then
        // ShootOff is set, the sound stops and the car hovers near y = -18 closer to the player.
        Assert.InRange(n, 36, 42);
        Assert.True(Fire("ShootOff") && !car.Minigun_Loop_Audio.isPlaying);
        Assert.True(Pos.z < 10 && Pos.y > -18.5f && Pos.y < -17.5f);
        car.FireAnimator.ResetTrigger("ShootOn");
        Seconds(3.8f);
        // After the ShootOn trigger is cleared, the next burst waits more than 3.8 s and starts
        // within 4.2 s.
        Assert.True(n == Shots && !Fire("ShootOn"));
        Seconds(0.4f);
        Assert.True(Fire("ShootOn") && Shots > n);
    }

    [Fact]
    public void FloorTriggersStartThenSwitchFloors()
    {
        Scene();
        Build.Box(Build.Obj("Rock", null, Vector3.up * 5), Vector3.one);
        // The second-floor trigger, raised to y = 5, meets only the rock. After that, three
        // seconds of the first floor still leave the car at -30.
        Enter(second, 0, 5);
        Enter(first, 3);
        Assert.Equal(-30, Pos.y);
        Enter(second, 1);
        Enter(first, 6);
        Assert.True(Pos.y < -16 && Pos.x > 4);
        Enter(first, 5);
        // Alternating floors moves the car between positions: after the first floor it is high
        // near x = 0 and z about 10. After the second it is low, at x above 4 and z under 3.
        Assert.True(Pos.y > -10 && Pos.x < 1 && Pos.z > 9 && Pos.z < 12.5f);
        Enter(second, 5);
        Assert.True(Pos.y < -15 && Pos.x > 4 && Pos.z < 3);
    }

    [Fact]
    public void EndingFliesToDestroyerWithCameraOnce()
    {
        Scene();
        Enter(second, 5);
        car.IsEndAnimation = true;
        Frame();
        // Ending turns the car camera on and stops the minigun. The camera is switched off by hand
        // to see whether it comes on again.
        Assert.True(car.MyVirtualCamera.activeSelf && !car.Minigun_Loop_Audio.isPlaying);
        car.MyVirtualCamera.SetActive(false);
        int n = Shots;
        Seconds(2);
        Assert.True(Pos.y > 0 && Pos.z < 195);
        Seconds(5);
        // The car climbs, then flies toward the destroyer at z = 300 and drops below y = 2 past z
        // = 270. It fires no new shots and leaves the camera off.
        Assert.True(Pos.y < 2 && Pos.z > 270 && n == Shots && !car.MyVirtualCamera.activeSelf);
    }

    [Fact]
    public void ActivatorReactsOnceToFlyingCarObj()
    {
        Reset();
        var a = Build.Box(Build.Obj("Act"), Vector3.one * 4, true).gameObject.AddComponent<FlyingCarActivator>();
        (a.ActivateObj = Build.Obj("On")).SetActive(false);
        a.DeactivateObj = Build.Obj("Off");
        (a.VirtualCam = Build.Obj("Cam")).SetActive(false);
        a.ExplosionAnimator = Build.Obj("Anim").AddComponent<Animator>();
        a.CreateObj = MakePrefab(Build.Obj("New"));
        a.CarPiecesPrefab = MakePrefab(Build.Obj("Pieces"));
        a.ExplosionPrefab = MakePrefab(Build.Obj("Boom"));
        var c = new[] { "Other", "FlyingCar_Obj", "FlyingCar_Obj" }
            .Select(n => Build.Box(Build.Obj(n, null, Vector3.up * 50), Vector3.one).transform).ToArray();
        // Both car objects get a 30-degree yaw, which the spawned pieces must copy.
        c[1].localEulerAngles = c[2].localEulerAngles = new Vector3(0, 30, 0);
        Load();
        c[0].position = Vector3.zero;
        Frames(2);
        Assert.True(a && a.DeactivateObj.activeSelf && !a.ActivateObj.activeSelf);
        c[1].position = c[2].position = Vector3.right;
        Frames(2);
        // An untagged box changes nothing. When the two car objects arrive together, the activator
        // reacts once: it is destroyed with exactly one of them, swaps the two objects and starts
        // the camera and the explosion.
        Assert.True(!a && c[0] && !c[1] != !c[2] && !a.DeactivateObj.activeSelf && a.ActivateObj.activeSelf);
        Assert.True(a.VirtualCam.activeSelf && a.ExplosionAnimator.GetBool("Explode"));
        var o = GameObject.FindObjectsOfType<Transform>();
        Assert.Equal(30, o.Single(t => t.name == "Pieces(Clone)").localEulerAngles.y, 3);
        // Pieces and explosion spawn at the car's position (1, 0, 0), and the created object at
        // the origin.
        Assert.Equal(new[] { Vector3.right, Vector3.right, Vector3.zero },
            new[] { "Pieces(Clone)", "Boom(Clone)", "New(Clone)" }.Select(n => o.Single(t => t.name == n).position));
    }
}
