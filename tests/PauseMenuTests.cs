/*
 * Tests the pause menu in the DemoScene fixture; xUnit builds a new class instance, and so a new
 * fixture, for each test. Esc presses and releases Escape over two frames. Shown and Hidden each
 * check the whole pause state at once: the static IsPaused flag, time scale, pause canvas, menu
 * cursor object and system cursor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PauseMenuTests
{
    DemoScene s = DemoScene.Create();

    static void Esc()
    {
        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Input.SetKey(KeyCode.Escape, false);
        Engine.Frame();
    }

    bool Shown => PauseMenu.IsPaused && Time.timeScale == 0 && s.PauseCanvas.activeSelf && s.Pause.MouseCursor.activeSelf && Cursor.visible;
    bool Hidden => !PauseMenu.IsPaused && Time.timeScale == 1 && !s.PauseCanvas.activeSelf && !s.Pause.MouseCursor.activeSelf && !Cursor.visible;

    [Fact]
    public void EscapePausesAndResumes_RetryOnlyAfterCheckpoint()
    {
        Engine.Load();
        Engine.Frames(2);
        Assert.True(Hidden);
        Esc();
        Assert.True(Shown);
        // Retry stays hidden on this pause. It appears on the next pause after the player spends
        // two frames at z −6.
        Assert.False(s.RetryButton.activeSelf);
        Esc();
        Assert.True(Hidden);
        s.Player.transform.position = new Vector3(0, 0, -6);
        Engine.Frames(2);
        Esc();
        Assert.True(Shown && s.RetryButton.activeSelf);
    }

    [Fact]
    public void KillerZoneKillsAfterOneSecond_EscapeCannotDismiss_RetryRevives()
    {
        var zone = Build.Obj("Killer", null, new Vector3(10, 1, 0));
        Build.Box(zone, Vector3.one, true);
        zone.AddComponent<PlayerKillerScript>().VirtualCamera = s.VirtualCamera;
        Engine.Load();
        Engine.Frame();
        s.Player.transform.position = new Vector3(10, 0, 0);
        // The kill comes between 0.9 and 1.1 s in the zone: the menu opens, the virtual camera
        // turns off and Escape no longer dismisses the menu.
        Engine.Seconds(0.9f);
        Assert.True(Hidden && s.VirtualCamera.activeSelf);
        Engine.Seconds(0.2f);
        Assert.True(Shown && !s.VirtualCamera.activeSelf);
        Esc();
        Assert.True(Shown);
        // LoadLastCheckpoint resumes, turns the camera back on and returns the player to the
        // origin.
        s.Pause.LoadLastCheckpoint();
        Engine.Frame();
        Assert.True(Hidden && s.VirtualCamera.activeSelf);
        Assert.Equal(Vector3.zero, s.Player.transform.position);
    }

    [Fact]
    public void ButtonsRestartGoToMenuAndQuit()
    {
        Engine.Load();
        Esc();
        s.Pause.ReloadDemoScene();
        Engine.Frame();
        Assert.Equal("DemoScene", SceneManager.GetActiveScene().name);
        // The reload destroys the fixture's player and resets the pause state, so a fresh fixture
        // is built before testing the menu button.
        Assert.True(s.Player == null && !PauseMenu.IsPaused && Time.timeScale == 1 && !Cursor.visible);
        s = DemoScene.Create();
        Engine.Load();
        Esc();
        s.Pause.GoToMainMenu();
        Engine.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
        Assert.False(PauseMenu.IsPaused);
        // Going to the menu resets the time scale and IsPaused without asking to quit; only
        // QuitGame asks to quit.
        Assert.False(Application.QuitRequested);
        s.Pause.QuitGame();
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void FallingSceneRetryRestartsCarEmitter()
    {
        s.Saw.SetActive(false);
        var emitter = Build.Obj("Emitter").AddComponent<CarEmitterScript>();
        // All four animator fields share one Animator, and all three lane fields share one
        // RandomCarScript whose four cars are a single object far along z.
        var anim = emitter.animator1 = emitter.animator2 = emitter.animator3 = emitter.SceneAnimator = emitter.gameObject.AddComponent<Animator>();
        anim.SetCurrentClip(0, "car");
        var car = Build.Obj("Car", null, new Vector3(0, 0, 1000));
        car.AddComponent<CarWooshSFX>();
        var lane = emitter.RandomCarScript1 = emitter.RandomCarScript2 = emitter.RandomCarScript3 = Build.Obj("Lane").AddComponent<RandomCarScript>();
        lane.car1 = lane.car2 = lane.car3 = lane.car4 = car;
        s.Pause.IsFallingScene = true;
        s.Pause.CarEmitterScript = emitter;
        Engine.Load();
        Engine.Seconds(20);
        // In the falling scene, retry is offered once the player is disabled. Retry then
        // reactivates the player where it stands, keeping y −30.
        s.Player.SetActive(false);
        Esc();
        Assert.True(Shown && s.RetryButton.activeSelf);
        s.Player.transform.position = new Vector3(0, -30, 0);
        s.Pause.LoadLastCheckpoint();
        Engine.Frame();
        Assert.True(Hidden && s.Player.activeSelf);
        Assert.Equal(-30, s.Player.transform.position.y);
        // After retry, the emitter leaves MainCarTrigger false for 20 s and sets it by 36 s.
        Engine.Seconds(20);
        Assert.False(anim.GetBool("MainCarTrigger"));
        Engine.Seconds(16);
        Assert.True(anim.GetBool("MainCarTrigger"));
    }
}
