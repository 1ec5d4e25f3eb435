/*
 * Builds a car emitter with three lanes, each holding four child cars, and logs when each lane's
 * "Trigger" fires and which car is then active. Separate tests check the whoosh a car plays when
 * near the player centre, and the per-car random paint.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

public class TrafficTests
{
    /// <summary>
    /// Each car sits at x = 50 at the given z, with its own audio source and five one-second woosh
    /// clips.
    /// </summary>
    static CarWooshSFX Car(Transform lane, float z)
    {
        var w = Build.Obj("Car", lane, new Vector3(50, 0, z)).AddComponent<CarWooshSFX>();
        w.AudioSource = Build.Audio(w.gameObject);
        (w.Woosh_1, w.Woosh_2, w.Woosh_3, w.Woosh_4, w.Woosh_5) = (Build.Clip("1", 1), Build.Clip("2", 1), Build.Clip("3", 1), Build.Clip("4", 1), Build.Clip("5", 1));
        return w;
    }

    [Fact]
    public void LanesLaunchRandomCarsApartFor35sThenMainCarTrigger()
    {
        Engine.Reset("FallingScene");
        // A fixed seed makes the car choices and the launch gaps repeat from run to run.
        Random.InitState(3);
        var em = Build.Obj("Emitter").AddComponent<CarEmitterScript>();
        var scene = em.SceneAnimator = em.gameObject.AddComponent<Animator>();
        var (an, rc) = (new Animator[3], new RandomCarScript[3]);
        for (int i = 0; i < 3; i++)
        {
            var r = rc[i] = Build.Obj("Lane").AddComponent<RandomCarScript>();
            (an[i] = r.gameObject.AddComponent<Animator>()).SetCurrentClip(0, $"car_anim_0{i + 1}_idle");
            var c = Enumerable.Range(0, 4).Select(_ => Car(r.transform, 99).gameObject).ToArray();
            (r.car1, r.car2, r.car3, r.car4) = (c[0], c[1], c[2], c[3]);
        }
        (em.animator1, em.animator2, em.animator3, em.RandomCarScript1, em.RandomCarScript2, em.RandomCarScript3) = (an[0], an[1], an[2], rc[0], rc[1], rc[2]);
        Engine.Load();
        var t = new List<float>[] { new(), new(), new() };
        var used = new HashSet<string>();
        float main = 0;
        while (Time.time < 40)
        {
            Engine.Frame();
            if (main == 0 && scene.GetBool("MainCarTrigger")) main = Time.time;
            for (int i = 0; i < 3; i++)
                if (an[i].GetBool("Trigger"))
                {
                    // Clearing the trigger lets the next launch show up as a new set.
                    an[i].ResetTrigger("Trigger");
                    t[i].Add(Time.time);
                    // The four cars' active flags become a string; "0100" means only car2 is
                    // shown.
                    used.Add(string.Concat(rc[i].GetComponentsInChildren<CarWooshSFX>(true).Select(c => c.gameObject.activeSelf ? 1 : 0)));
                }
        }
        // Each launch shows exactly one car, and all four cars get used.
        True(used.SetEquals(new[] { "1000", "0100", "0010", "0001" }));
        // The main car fires at 35 s, give or take a few frames.
        InRange(main, 35f, 35.05f);
        // Each lane launches more than six times and stops before the main car.
        All(t, l => True(l.Count > 6 && l.Last() < main));
        var gaps = t.SelectMany(l => l.Zip(l.Skip(1), (a, b) => b - a)).ToList();
        // Each gap lies in one of two bands, 2 to 3 s or 4 to 5 s, with 0.02 s allowed for frame
        // steps. The next line requires both bands to occur.
        All(gaps, g => True(g >= 2 && g < 3.02f || g >= 4 && g < 5.02f));
        True(gaps.Min() < 3.02f && gaps.Max() > 4);
    }

    [Fact]
    public void WhooshOnceWithin12AlongZUntilReset()
    {
        Engine.Reset("FallingScene");
        Random.InitState(1);
        Build.Obj("PC", null, Vector3.up, 9, "Player_Center");
        // The car starts at z = 12.5, just outside the 12-unit distance along z.
        var w = Car(null, 12.5f);
        var a = w.AudioSource;
        Engine.Load();
        Engine.Frame();
        False(a.isPlaying);
        // Moving to z = 11.9 brings it within range, so it plays on the next frame.
        w.transform.position = new Vector3(50, 0, 11.9f);
        Engine.Frame();
        True(a.isPlaying);
        // After 2 s the one-second clip has ended and does not replay while the car stays in
        // range.
        Engine.Seconds(2);
        False(a.isPlaying);
        // ResetAudio rearms the car, so it plays again on the next frame.
        w.ResetAudio();
        Engine.Frame();
        True(a.isPlaying);
    }

    [Fact]
    public void OwnRandomBodyColourAndBlueWindows()
    {
        Engine.Reset("FallingScene");
        Random.InitState(2);
        var mats = new[] { new Material("Car_Body"), new Material("Window"), new Material("Tyre") };
        var r = new MeshRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            (r[i] = Build.Obj("Car").AddComponent<MeshRenderer>()).sharedMaterials = mats;
            r[i].gameObject.AddComponent<CarColorTexture>();
        }
        Engine.Load();
        Engine.Frame();
        // The materials property gives each renderer its own copies, leaving the shared array to
        // compare against.
        var (a, b) = (r[0].materials, r[1].materials);
        NotEqual(a[0].color, b[0].color);
        NotEqual(mats[0].color, a[0].color);
        // Each car gets a different random body colour from the other car and from the shared
        // material, while the window is set to (0.1, 0.1, 0.8).
        Equal(new Color(.1f, .1f, .8f), b[1].color);
        True(a[0].IsKeywordEnabled("_METALLICGLOSSMAP") && b[1].IsKeywordEnabled("_METALLICGLOSSMAP") && !a[2].IsKeywordEnabled("_METALLICGLOSSMAP"));
        // Body and window both get gloss scale 0.86 and metallic 1. The tyre keeps its colour and
        // gets no gloss keyword.
        Equal(new[] { .86f, 1, 1, 1 }, new[] { a[0].GetFloat("_GlossMapScale"), a[0].GetFloat("_Metallic"), b[1].GetFloat("_GlossMapScale"), b[1].GetFloat("_Metallic") });
        Equal(mats[2].color, a[2].color);
    }
}
