/*
 * Tests MusicHandler and MusicVolumeHandler with MusicFadeTrigger. MusicHandler should stay silent
 * outside DemoScene, fade in after a delay, duck for speech, switch to boss music and keep a
 * single instance across loads. MusicVolumeHandler and MusicFadeTrigger should respond to the N
 * and M keys, a fade flag and a trigger box.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MusicTests
{
    static AudioSource Src(string n, float v)
    {
        var s = Build.Audio(Build.Obj(n), n, 300);
        s.volume = v;
        return s;
    }

    [Fact]
    public void MusicPlaysOnlyInDemoSceneFadesDucksAndSurvivesLoads()
    {
        Engine.Reset("Menu");
        var src = Src("Music", 1);
        src.playOnAwake = true;
        var m = src.gameObject.AddComponent<MusicHandler>();
        m.AudioPlayer = src;
        m.InGameMusic = src.clip;
        m.BossMusic = Build.Clip("Boss", 300);
        Engine.Load();
        Engine.Frame();
        // Despite playOnAwake and a PlayInGameMusic call, nothing plays while the Menu scene is
        // active.
        Assert.False(src.isPlaying);
        m.PlayInGameMusic();
        Engine.Seconds(4.1f);
        Assert.False(src.isPlaying);
        SceneManager.LoadScene("DemoScene");
        Engine.Frame();
        // The later MusicHandler is destroyed within a frame, and Instance stays the original,
        // which outlived the scene load.
        var dup = Build.Obj("Dup").AddComponent<MusicHandler>();
        dup.AudioPlayer = Build.Audio(dup.gameObject);
        Engine.Frame();
        Assert.True(dup == null && m != null && MusicHandler.Instance == m);
        m.PlayInGameMusic();
        // In DemoScene, playback starts between 3.9 and 4.1 s after the call at volume 0. It then
        // climbs 0.08 in the first second and reaches 0.649 by 13 s.
        Engine.Seconds(3.9f);
        Assert.False(src.isPlaying);
        Engine.Seconds(0.2f);
        Assert.True(src.isPlaying);
        Assert.Equal(0, src.volume);
        Engine.Seconds(1);
        Assert.Equal(0.08f, src.volume, 3);
        Engine.Seconds(12);
        Assert.Equal(0.649f, src.volume, 3);
        // SpeechAdd(1) lowers the volume by 0.2 within eight frames and to 0.329 after fifty more.
        // It then returns to 0.649 within 0.7 s.
        m.SpeechAdd(1);
        Engine.Frames(8);
        Assert.Equal(0.449f, src.volume, 3);
        Engine.Frames(50);
        Assert.Equal(0.329f, src.volume);
        Engine.Seconds(0.7f);
        Assert.Equal(0.649f, src.volume);
        m.PlayBossMusic();
        Assert.Same(m.BossMusic, src.clip);
        Assert.True(src.isPlaying);
        Engine.Seconds(13);
        Assert.Equal(0.649f, src.volume, 3);
        // After FadeOut reaches 0, a new boss call fades back in to 0.649.
        m.FadeOut();
        Engine.Seconds(10);
        Assert.Equal(0, src.volume);
        m.PlayBossMusic();
        Engine.Seconds(13);
        Assert.Equal(0.649f, src.volume, 3);
    }

    [Fact]
    public void VolumeKeysAndBossCrossfade()
    {
        Engine.Reset();
        var s = Src("S", 0.5f);
        var h = s.gameObject.AddComponent<MusicVolumeHandler>();
        var qb = Src("Qb", 0.56f);
        var boss = Src("Boss", 1);
        var t = Build.Obj("T");
        Build.Box(t, Vector3.one, true);
        var f = t.AddComponent<MusicFadeTrigger>();
        f.QbMusic = qb;
        f.MusicBoss = boss;
        var other = Build.Obj("O", null, Vector3.up * 9);
        Build.Box(other, Vector3.one);
        var p = Build.Obj("P", null, Vector3.up * 5, 9);
        Build.Box(p, Vector3.one);
        Engine.Load();
        qb.Play();
        // Holding N for 20 frames raises S by 0.02 and Qb by 0.1. Holding M for 200 frames brings
        // both to just under 0.1.
        Input.SetKey(KeyCode.N, true);
        Engine.Frames(20);
        Assert.Equal(0.52f, s.volume, 3);
        Assert.Equal(0.66f, qb.volume, 3);
        Input.SetKey(KeyCode.N, false);
        Input.SetKey(KeyCode.M, true);
        Engine.Frames(200);
        Assert.InRange(s.volume, 0.095f, 0.1f);
        Assert.InRange(qb.volume, 0.095f, 0.1f);
        Input.SetKey(KeyCode.M, false);
        h.FadeOut = true;
        Engine.Seconds(0.25f);
        Assert.InRange(s.volume, 0.045f, 0.05f);
        qb.volume = 0.56f;
        // O, made without a fourth Build.Obj argument, leaves Qb alone inside the trigger. P, made
        // with 9 there, starts the crossfade, which drops Qb to about 0.5 in a second, then stops
        // it and plays Boss near 0.47.
        other.transform.position = Vector3.zero;
        Engine.Seconds(1);
        Assert.Equal(0.56f, qb.volume);
        p.transform.position = Vector3.zero;
        Engine.Seconds(1);
        Assert.InRange(qb.volume, 0.49f, 0.51f);
        Assert.False(boss.isPlaying);
        Engine.Seconds(10);
        Assert.False(qb.isPlaying);
        Assert.True(boss.isPlaying);
        Assert.InRange(boss.volume, 0.46f, 0.48f);
    }
}
