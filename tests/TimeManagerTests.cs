/*
 * Drives a TimeManager through the stepped engine and checks the global time scale, physics step,
 * weapon fire intervals and the clip its audio source plays. It also checks that only one instance
 * survives.
 */
using UnityEngine;
using Xunit;

public class TimeManagerTests
{
    [Fact]
    public void SlowMotionHalvesTimeAndRampsBackInOneSecond()
    {
        Engine.Reset("DemoScene");
        var go = Build.Obj("TimeManager");
        var audio = Build.Audio(go);
        var tm = go.AddComponent<TimeManager>();
        tm.SlowdownSound = Build.Clip("Slow", 1);
        tm.SpeedUpSound = Build.Clip("Fast", 1);
        Engine.Load();
        Engine.Frame();
        Assert.Equal((0.1f, 0.02f), (tm.GetPistolRate(), tm.GetMp4Rate()));
        tm.DoSlowMotion();
        // Slow motion halves both values, from 1 and 0.02. The fire intervals on the next line
        // double instead: 0.1 to 0.2 and 0.02 to 0.04.
        Assert.Equal((0.5f, 0.01f), (Time.timeScale, Time.fixedDeltaTime));
        Assert.Equal((0.2f, 0.04f), (tm.GetPistolRate(), tm.GetMp4Rate()));
        Assert.True(tm.IsSlowMotion() && audio.isPlaying && audio.clip == tm.SlowdownSound);
        Engine.Seconds(1.5f);
        Assert.Equal(0.5f, Time.timeScale);
        tm.StopSlowMotion();
        Assert.True(!tm.IsSlowMotion() && audio.isPlaying && audio.clip == tm.SpeedUpSound);
        Assert.Equal((0.1f, 0.02f), (tm.GetPistolRate(), tm.GetMp4Rate()));
        Engine.Seconds(0.5f);
        // 0.5 s after stopping, the scale is 0.75, midway between 0.5 and 1. After 1.1 s it is
        // back at 1.
        Assert.Equal(0.75f, Time.timeScale, 2);
        Engine.Seconds(0.6f);
        Assert.Equal(1f, Time.timeScale, 3);
    }

    [Fact]
    public void SecondInstanceDestroysItself()
    {
        Engine.Reset("DemoScene");
        var first = Build.Obj("First").AddComponent<TimeManager>();
        Engine.Load();
        var second = Object.Instantiate(first.gameObject);
        Engine.Frame();
        // Unity's overloaded == reports a destroyed object as null, so the copy removed itself on
        // its first frame.
        Assert.True(second == null);
        Assert.Same(first, TimeManager.Instance);
    }
}
