/*
 * Tests the random sound players, the singleton audio components and the rules that keep vocals
 * from overlapping. Clips makes n named clips. Random.InitState seeds Unity's generator in each
 * test, so the counted rates come out the same on every run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SoundTests
{
    static AudioClip[] Clips(int n)
    {
        var c = new AudioClip[n];
        for (var i = 0; i < n; i++) c[i] = Build.Clip("c" + i, 0.5f);
        return c;
    }

    // Calls play n times from rest; returns the clips played; pitches vary within lo..hi
    static HashSet<AudioClip> Rolls(AudioSource s, Action play, float lo, float hi, int n = 200)
    {
        var got = new HashSet<AudioClip>();
        var ps = new HashSet<float>();
        for (var i = 0; i < n; i++)
        {
            s.Stop();
            s.clip = null;
            play();
            // Rolls where the source stays silent are skipped, so a player that only sometimes
            // sounds can still be rolled.
            if (!s.isPlaying) continue;
            got.Add(s.clip);
            Assert.InRange(s.pitch, lo, hi);
            ps.Add(s.pitch);
        }
        Assert.True(ps.Count > 9);
        return got;
    }

    [Fact]
    public void RandomPlayersPickEveryAssignedClipWithVariedPitch()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(3);
        var go = Build.Obj("S");
        var s = Build.Audio(go);
        var p = go.AddComponent<SimpleAudioPlayer>();
        var c = Clips(3);
        (p.Audio_1, p.Audio_2, p.Audio_3) = (c[0], c[1], c[2]);
        var tg = Build.Obj("T");
        var ts = Build.Audio(tg);
        var t = tg.AddComponent<TriggeredAudio>();
        var d = Clips(5);
        (t.Audio_1, t.Audio_2, t.Audio_3, t.Audio_4, t.Audio_5) = (d[0], d[1], d[2], d[3], d[4]);
        Engine.Load();
        Engine.Frame();
        // SimpleAudioPlayer already plays one of its three clips on the first frame.
        Assert.True(s.isPlaying);
        Assert.Contains(s.clip, c);
        Assert.Equal(new HashSet<AudioClip>(c), Rolls(s, p.PlayRandomAudio, 0.9f, 1.1f));
        // TriggeredAudio is held to a pitch of 0.91 to 1.1, tighter than the simple player's 0.9
        // lower bound.
        Assert.Equal(new HashSet<AudioClip>(d), Rolls(ts, t.PlayRandomAudio, 0.91f, 1.1f));
    }

    [Fact]
    public void RicochetPlaysFortyPercentAndSingletonsDestroyDuplicates()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(5);
        var a = Build.Obj("R");
        var s = Build.Audio(a);
        var r = a.AddComponent<RicochetSfx>();
        var c = Clips(6);
        (r.Audio_1, r.Audio_2, r.Audio_3, r.Audio_4, r.Audio_5, r.Audio_6) = (c[0], c[1], c[2], c[3], c[4], c[5]);
        var b = Build.Obj("R2").AddComponent<RicochetSfx>();
        var i1 = Build.Obj("I").AddComponent<ItemPickupSoundEffects>();
        var i2 = Build.Obj("I2").AddComponent<ItemPickupSoundEffects>();
        var v1 = Build.Obj("V").AddComponent<PlayerVocal>();
        var v2 = Build.Obj("V2").AddComponent<PlayerVocal>();
        Engine.Load();
        Engine.Frame();
        // The second instance of each singleton type is destroyed within a frame of loading, and
        // the first stays as Instance.
        Assert.True(b == null && i2 == null && v2 == null);
        Assert.True(r != null && i1 != null && v1 != null);
        Assert.Same(r, RicochetSfx.Instance);
        Assert.Same(i1, ItemPickupSoundEffects.Instance);
        Assert.Same(v1, PlayerVocal.Instance);
        var n = 0;
        // Of 2000 calls, 720 to 900 must sound, which is 36 to 45 percent. They must use all six
        // clips, with pitch from 0.6 to 1.2.
        var got = Rolls(s, () => { r.PlayAudio(); if (s.isPlaying) n++; }, 0.6f, 1.2f, 2000);
        Assert.InRange(n, 720, 900);
        Assert.Equal(new HashSet<AudioClip>(c), got);
    }

    [Fact]
    public void VocalsDoNotOverlap()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        var go = Build.Obj("P");
        var s = Build.Audio(go);
        var v = go.AddComponent<PlayerVocal>();
        var c = Clips(5);
        (v.JumpSound1, v.JumpSound2, v.JumpSound3, v.Hit1, v.Hit2) = (c[0], c[1], c[2], c[3], c[4]);
        var ag = Build.Obj("A");
        var a = Build.Audio(ag);
        var al = ag.AddComponent<AlienVocalManager>();
        var d = Clips(7);
        (al.die_Intruder_Clip, al.pathetic_Clip, al.surrend_Clip, al.target_identified_Clip, al.you_are_not_Clip, al.you_cannot_hide_Clip, al.you_must_die_Clip) = (d[0], d[1], d[2], d[3], d[4], d[5], d[6]);
        Engine.Load();
        Engine.Frame();
        v.PlayJumpSound();
        var jump = s.clip;
        Assert.Contains(jump, c[..3]);
        Engine.Seconds(0.4f);
        // A hit 0.4 s into the jump sound leaves the jump playing; 0.6 s in, a hit clip replaces
        // it.
        v.PlayHitSound();
        Assert.Same(jump, s.clip);
        Engine.Seconds(0.2f);
        v.PlayHitSound();
        Assert.Contains(s.clip, c[3..]);
        Assert.True(s.isPlaying);
        // Both quote fields share one clip. Each of the 100 calls starts from a stopped source
        // holding c[0], and 5 to 35 of them must play the quote.
        v.Q_Dodge_This = v.Q_Eat_This = Build.Clip("Quote", 0.5f);
        var quotes = 0;
        for (var i = 0; i < 100; i++)
        {
            s.Stop();
            s.clip = c[0];
            v.PlayFiringDialog();
            if (s.isPlaying) { Assert.Same(v.Q_Eat_This, s.clip); quotes++; }
        }
        Assert.InRange(quotes, 5, 35);
        var pos = new Vector3(1, 2, 3);
        // The vocal object moves to the attack point and plays one of seven clips. A call 3.9 s
        // later is ignored, even with the source stopped, and the object stays put; a call 5.1 s
        // after the first plays again.
        al.PlayAttackVocal(pos);
        Assert.Equal(pos, ag.transform.position);
        Assert.Contains(a.clip, d);
        Assert.True(a.isPlaying);
        Engine.Seconds(3.9f);
        a.Stop();
        al.PlayAttackVocal(Vector3.zero);
        Assert.False(a.isPlaying);
        Assert.Equal(pos, ag.transform.position);
        Engine.Seconds(1.2f);
        al.PlayAttackVocal(Vector3.zero);
        Assert.True(a.isPlaying);
    }

    [Fact]
    public void GroundHitPlaysOnceForFirstDeadBodyAndPlayOncePlaysAtStart()
    {
        Engine.Reset();
        var g = Build.Obj("G");
        Build.Box(g, Vector3.one, true);
        var mr = g.AddComponent<MeshRenderer>();
        var s = Build.Audio(g);
        var h = g.AddComponent<AlienBodyGroundHitSFX>();
        var c = Clips(3);
        (h.AudioClip1, h.AudioClip2, h.AudioClip3) = (c[0], c[1], c[2]);
        // Bodies start 9 above the trigger and are dropped into it by moving them to the origin.
        GameObject Body(string tag) { var o = Build.Obj(tag, null, Vector3.up * 9, 0, tag); Build.Box(o, Vector3.one); return o; }
        var alive = Body("AlienBody");
        var b1 = Body("AlienDeadBody");
        var b2 = Body("AlienDeadBody");
        var o1 = Build.Obj("O");
        var once = o1.AddComponent<PlayOnceSFX>();
        once.AudioSource = Build.Audio(o1, "x");
        Engine.Load();
        Engine.Frame();
        // PlayOnceSFX plays at start, and the ground-hit object's renderer is turned off.
        Assert.True(once.AudioSource.isPlaying);
        Assert.False(mr.enabled);
        // A body tagged AlienBody gives no sound. The first AlienDeadBody plays one of three clips
        // at a pitch of 0.91 to 1.1, and a second dead body arriving after the stop gives silence.
        alive.transform.position = Vector3.zero;
        Engine.Frames(3);
        Assert.False(s.isPlaying);
        b1.transform.position = Vector3.zero;
        Engine.Frames(3);
        Assert.True(s.isPlaying);
        Assert.Contains(s.clip, c);
        Assert.InRange(s.pitch, 0.91f, 1.1f);
        s.Stop();
        b2.transform.position = Vector3.zero;
        Engine.Frames(3);
        Assert.False(s.isPlaying);
    }
}
