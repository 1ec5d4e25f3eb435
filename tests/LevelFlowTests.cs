/*
 * Checks level scripts that act on public flags or triggers: intro and outro, player and object
 * activators, audio, particle and explosion triggers, and scene changes by key, flag and trigger.
 * There are also sections that disappear and windows that fall. O makes objects at a z and layer,
 * Put moves one and waits three frames, and On checks that all given objects share one active
 * state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Xunit.Assert;

public class LevelFlowTests
{
    static GameObject O(string n, float z = 0, int layer = 0, bool box = false)
    {
        var go = Build.Obj(n, null, new Vector3(0, 0, z), layer);
        // The box is a trigger only for an object named "T". The rest get solid boxes that can
        // enter it.
        if (box) Build.Box(go, Vector3.one, n == "T");
        return go;
    }

    /// <summary>
    /// Waits three frames so trigger entry and exit are processed.
    /// </summary>
    static void Put(GameObject g, float z) { g.transform.position = new Vector3(0, 0, z); Engine.Frames(3); }

    static bool On(bool on, params GameObject[] g) => g.All(x => x.activeSelf == on);

    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void AnimationFlagsSwitchObjectsOnceAndLoadFallingScene()
    {
        Engine.Reset("Level");
        // Twelve objects at z 7, used by index in this order: 0 Player, 1 Fake, 2 GUI, 3 Cam, 4
        // IntroCam, 5 Chamber, 6 Target, 7 AT, 8 Outro, 9 Intro, 10 Flags, 11 Explo.
        var g = "Player Fake GUI Cam IntroCam Chamber Target AT Outro Intro Flags Explo".Split().Select(n => O(n, 7)).ToArray();
        var intro = g[9].AddComponent<IntroScript>();
        intro.Monolog = Build.Audio(g[9], "Monolog", 5);
        (intro.Player, intro.PlayerFake, intro.GUI, intro.VirtualCamera, intro.VirtualCameraIntro, intro.CryChamber) = (g[0], g[1], g[2], g[3], g[4], g[5]);
        var pa = g[10].AddComponent<PlayerActivator>();
        (pa.Player, pa.FakePlayer) = (g[0], g[1]);
        var oa = g[10].AddComponent<ObjectActivator>();
        oa.GameObject = g[6];
        g[7].AddComponent<ActivateToPlayerPosition>().Player = g[0];
        var outro = g[8].AddComponent<OutroScript>();
        outro.GUI = g[2];
        var at = g[10].AddComponent<AudioTrigger>();
        var a = at.AudioSource = Build.Audio(g[10], "Boom", 5);
        var pp = g[10].AddComponent<ParticleSystemPlayer>();
        var ps = pp.ParticleSystem = g[10].AddComponent<ParticleSystem>();
        (ps.duration, ps.playOnAwake) = (5, false);
        var et = g[11].AddComponent<ExploTrigger>();
        et.ExplosionPrefab = Build.Effect("Explosion", 5);
        var mr = g[11].AddComponent<MeshRenderer>();
        // IntroCam, AT and Outro start inactive.
        foreach (var i in new[] { 4, 7, 8 }) g[i].SetActive(false);
        Engine.Load();
        Engine.Frame();
        // The first frame plays the monologue and shows the intro camera with the real player,
        // GUI, camera, chamber and target off. The explosion trigger hides its renderer.
        True(intro.Monolog.isPlaying && g[4].activeSelf && et != null && !mr.enabled);
        True(On(false, g[0], g[2], g[3], g[5], g[6]) && !a.isPlaying && !ps.IsAlive());
        intro.EndOfIntro = true;
        Engine.Frame();
        // EndOfIntro removes the intro script and switches to the real player, GUI, camera and
        // chamber, with the fake player and intro camera off.
        True(intro == null && On(true, g[0], g[2], g[3], g[5]) && On(false, g[1], g[4]));
        g[0].SetActive(false);
        g[1].SetActive(true);
        pa.Activate = oa.isActivated = at.IsPlaying = pp.IsPlaying = et.CreateExplosion = true;
        Engine.Frames(2);
        // The flags swap the fake for the real player at (0.02, 7.75, -0.18) and show the target.
        // They start the sound and particles, and replace the explosion trigger with one
        // self-destroying explosion at its position (0, 0, 7).
        True(On(true, g[0], g[6]) && !g[1].activeSelf && g[0].transform.position == new Vector3(.02f, 7.75f, -.1803082f));
        True(a.isPlaying && ps.IsAlive() && et == null && Single(Object.FindObjectsOfType<ParticleSystemAutoDestroy>()).transform.position == new Vector3(0, 0, 7));
        a.Stop();
        ps.Stop();
        g[0].SetActive(false);
        Engine.Frame();
        // Once stopped by hand, the sound and particles stay off on the next frame even with the
        // flags set.
        False(g[0].activeSelf || a.isPlaying || ps.IsAlive());
        g[0].SetActive(true);
        g[7].SetActive(true);
        // Activating AT places it at the player position offset by (-2, 11, 0) and deactivates the
        // player.
        True(g[7].transform.position == new Vector3(-1.98f, 18.75f, -.1803082f) && !g[0].activeSelf);
        g[8].SetActive(true);
        False(g[2].activeSelf);
        outro.NextLevelPhase = true;
        Engine.Frame();
        // The outro hides the GUI when activated, and its NextLevelPhase flag loads FallingScene.
        Equal("FallingScene", Scene);
    }

    [Fact]
    public void MenuFlagEscapeQuitsEndSceneForActivatedPlayer()
    {
        Engine.Reset("End");
        var go = O("Goto").AddComponent<GotoScene>();
        Engine.Load();
        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        // Escape requests quit but stays in the scene. The Activate flag loads Menu.
        True(Application.QuitRequested && Scene == "End");
        go.Activate = true;
        Engine.Frame();
        Equal("Menu", Scene);
        Engine.Reset("Falling");
        var cpt = O("T", 5, 0, true).AddComponent<CarPlayerTrigger>();
        var (p, other) = (O("P", 0, 9, true), O("O", 0, 0, true));
        Engine.Load();
        Put(p, 5);
        cpt.IsActivated = true;
        Put(other, 5);
        // Before activation, the layer-9 player entering does nothing. After activation, another
        // object entering does nothing.
        Equal("Falling", Scene);
        Put(p, 0);
        Put(p, 5);
        // Only when the player leaves and enters again after activation does EndScene load.
        Equal("EndScene", Scene);
    }

    [Fact]
    public void PastZ27SectionsGoWindowBreaksThenGoes()
    {
        Engine.Reset("Level");
        var p = O("P", 0, 9, true);
        var lm = O("LM").AddComponent<LevelManager>();
        var s = new[] { O("S1"), O("S2"), O("S3") };
        (lm.PlayerObj, lm.Section_01_Hangar_Obj, lm.Section_02_Weapon_Room_Obj, lm.Section_03_Concrete_Obj) = (p, s[0], s[1], s[2]);
        var wb = O("T", 40, 0, true).AddComponent<PlayerWindowBreaker>();
        var w = Enumerable.Range(0, 5).Select(i => O("W")).ToArray();
        foreach (var x in w) x.AddComponent<Rigidbody>().velocity = new Vector3(1, 0, 2);
        (wb.WindowBreakerObj1, wb.WindowBreakerObj2, wb.WindowBreakerObj3, wb.WindowBreakerObj4, wb.WindowBreakerObj5, wb.Funnel_01, wb.Funnel_02) = (w[0], w[1], w[2], w[3], w[4], O("F1"), O("F2"));
        var other = O("O", 0, 0, true);
        Engine.Load();
        p.transform.position = new Vector3(0, 0, 27);
        Put(other, 40);
        // With the player at z 27 but outside the breaker, another object entering it changes
        // nothing and the windows stay inactive.
        True(s.All(x => x != null) && On(false, w));
        Put(p, 40);
        True(s.All(x => x == null) && wb != null && wb.Funnel_01 != null);
        // When the player enters at z 40, the sections are removed. The windows turn on with
        // gravity and a velocity of (0, -4.1, 2): x cleared, z kept.
        True(w.All(x => x.activeSelf && x.GetComponent<Rigidbody>() is var r && r.useGravity && r.velocity == new Vector3(0, -4.1f, 2)));
        // 0.2 seconds later the breaker and both funnels are gone.
        Engine.Seconds(.2f);
        True(wb == null && wb.Funnel_01 == null && wb.Funnel_02 == null);
    }
}
