/*
 * Drives the aiming code by moving the simulated cursor and advancing frames. It then checks bone
 * local rotations within a tenth of a degree: the player's spine and arm bones respond to the
 * cursor and the current weapon, and an alien's spine follows its look angle at the player.
 */
using UnityEngine;
using Xunit;

public class AimTests
{
    /// <summary>
    /// Compares by the angle between quaternions rather than by Euler parts, so equal rotations
    /// written differently pass (352 and -8 degrees). A failure reports the bone name and its
    /// actual Euler angles.
    /// </summary>
    static void Pose(Transform b, float x, float y, float z) =>
        Assert.True(Quaternion.Angle(b.localRotation, Quaternion.Euler(x, y, z)) < .1f, b.name + " " + b.localEulerAngles);

    /// <summary>
    /// Waits two frames after moving the cursor so the bone update runs on the new input.
    /// </summary>
    static void Aim(float y, float z)
    {
        Input.mousePosition = DemoScene.ScreenPoint(y, z);
        Engine.Frames(2);
    }

    [Fact]
    public void CursorPosesBonesByWeaponAndSwapLeavesThem()
    {
        var s = DemoScene.Create();
        Engine.Load();
        // With the pistol, a cursor at (11.4, 10) gives spine -12 and arm 31. The mirrored point
        // below gives 13 and -30, so the two sides are not exact opposites.
        Aim(11.4f, 10);
        Pose(s.Bones[0], -12, 0, 0);
        Pose(s.Bones[1], 0, 0, 31);
        Aim(-8.6f, -10);
        Pose(s.Bones[0], 13, 0, 0);
        Pose(s.Bones[1], 0, 0, -30);
        s.Weapons.AddAmmo(WeaponType.Shotgun, 40);
        // To the shotgun by the wheel, back to the pistol by releasing 1.
        foreach (var (key, spine, arm) in new[] { (KeyCode.None, -14, 32), (KeyCode.Alpha1, -12, 31) })
        {
            Input.SetKey(key, true);
            Engine.Frame();
            Input.SetKey(key, false);
            // The wheel axis is set only on the first pass, after one frame has run, so that pass
            // switches weapon by scrolling.
            if (key == KeyCode.None) Input.SetAxis("Mouse ScrollWheel", 1);
            Engine.Frame();
            // The bones are cleared to identity so the next asserts show that nothing writes them
            // right after the swap.
            s.Bones[0].localRotation = s.Bones[1].localRotation = Quaternion.identity;
            Aim(11.4f, 10);
            Assert.False(s.UpperBodyRotater.IsActive);
            Pose(s.Bones[0], 0, 0, 0);
            Pose(s.Bones[1], 0, 0, 0);
            // One second later the rotater is active again and poses by the new weapon: shotgun
            // -14/32, then pistol -12/31 again.
            Engine.Seconds(1);
            Assert.True(s.UpperBodyRotater.IsActive);
            Pose(s.Bones[0], spine, 0, 0);
            Pose(s.Bones[1], 0, 0, arm);
        }
    }

    [Fact]
    public void AlienBonesFollowLookAngleFoldedByFacing()
    {
        Engine.Reset("T");
        var c = Build.Obj("C", null, default, 0, "Player_Center").transform;
        var a = Build.Obj("Alien");
        var look = a.AddComponent<PlayerLookAt>();
        var r = a.AddComponent<AlienEnemyBoneRotator>();
        r.PlayerLookAt = look;
        // Every public Transform field of the rotator gets a child object named after the field,
        // so no bone reference is left unset.
        foreach (var f in typeof(AlienEnemyBoneRotator).GetFields())
            if (f.FieldType == typeof(Transform)) f.SetValue(r, Build.Obj(f.Name, a.transform).transform);
        Engine.Load();
        // Moves the player center, waits two frames and returns the angle read from PlayerLookAt.
        float At(float y, float z) { c.position = new Vector3(0, y, z); Engine.Frames(2); return look.GetAngle(); }
        Assert.Equal(45, At(10, 10), 2);
        Pose(r.Spine, 7.64933f, 20.81049f, 352.0825f);
        // Looking down gives -45 and a different spine pose. The Z-axis term 363.917 is compared
        // as a rotation, so it means 3.917.
        Assert.Equal(-45, At(-10, 10), 2);
        Pose(r.Spine, 46.25885f, .42546f, 363.917f);
        // With the target behind (z = -10) the alien faces left and the angle folds: (10, -10)
        // reads -45, and (-10, -10) reads 45 with the same pose as (10, 10).
        Assert.Equal(-45, At(10, -10), 2);
        Assert.True(look.facingLeft);
        Assert.Equal(45, At(-10, -10), 2);
        Pose(r.Spine, 7.64933f, 20.81049f, 352.0825f);
    }
}
