/*
 * Drives the demo scene from text commands and prints its visible changes. Main builds the scene,
 * hooks a print on sceneLoaded, loads it and reads standard input line by line. Each command sets
 * input or calls a pause-menu method, then runs frames through Frames, which calls Report after
 * every frame. Report compares against the state it saw last, so each change is printed once. A
 * malformed line throws FormatException, which Main catches per line, so the run goes on.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the host's part for the example scene: reads one command a line from standard input, runs
/// frames, and prints what the HUD shows whenever it changes, pauses and resumes, scene loads, the
/// quit, pickups taken, the checkpoint reached, enemies dying and what Debug.Log says.
/// </summary>
public static class Program
{
    private const string Help = "commands: frames N | seconds S | key NAME | hold NAME | release NAME | mouse X Y | mouse down | mouse up | wheel N | move X Y Z | button Retry|Restart|Menu|Quit";

    private static DemoScene scene;
    private static string lastHud = "";
    private static bool wasPaused;
    private static (GameObject obj, string message)[] watched;
    private static bool quit;

    public static void Main()
    {
        scene = DemoScene.Create();
        // Only loads that Engine.Frame completes raise this; Engine.Load raises nothing, so the
        // starting scene is not printed.
        SceneManager.sceneLoaded += (loaded, mode) => Console.WriteLine($"[{Time.time:F2}s] scene loaded: {loaded.name}");
        Engine.Load();
        watched = new (GameObject, string)[]
        {
            (scene.ShotgunPickup, "the shotgun was picked up"), (scene.ArmorPickup, "the armour was picked up"),
            (scene.Checkpoint, "the checkpoint was reached"), (scene.Spider, "the robot spider died"), (scene.Saw, "the killer saw died"),
        };
        string line;
        int lineNumber = 0;
        while ((line = Console.ReadLine()) != null)
        {
            lineNumber++;
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            try
            {
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (FormatException e)
            {
                Console.WriteLine($"line {lineNumber}: {e.Message}, skipped ({Help})");
            }
        }
    }

    private static void Run(string[] words)
    {
        // Both helpers throw FormatException for Main to catch. number parses with the invariant
        // culture, so "0.5" works whatever the machine's locale.
        string arg(int i) => i < words.Length ? words[i] : throw new FormatException($"'{string.Join(' ', words)}' lacks an argument");
        float number(int i) => float.TryParse(arg(i), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : throw new FormatException($"'{arg(i)}' is not a number");
        switch (words[0])
        {
            // The cast truncates: "frames 2.9" runs 2 frames.
            case "frames": Frames((int)number(1)); break;
            // Rounds up to whole frames: "seconds 0.51" is 30.6 frames, so 31 run.
            case "seconds": Frames((int)Math.Ceiling(number(1) / Engine.FrameTime)); break;
            // The key is down for one frame and up in the next, so a tap costs two frames.
            case "key": Input.SetKey(Key(arg(1)), true); Frames(1); Input.SetKey(Key(arg(1)), false); Frames(1); break;
            case "hold": Input.SetKey(Key(arg(1)), true); Frames(1); break;
            case "release": Input.SetKey(Key(arg(1)), false); Frames(1); break;
            case "wheel": Input.SetAxis("Mouse ScrollWheel", number(1)); Frames(1); break;
            case "move": scene.Player.transform.position = new Vector3(number(1), number(2), number(3)); Frames(1); break;
            case "mouse":
                if (arg(1) == "down" || arg(1) == "up") Input.SetMouseButton(0, arg(1) == "down");
                else Input.mousePosition = new Vector3(number(1), number(2), 0);
                Frames(1);
                break;
            case "button":
                if (arg(1) == "Retry") scene.Pause.LoadLastCheckpoint();
                else if (arg(1) == "Restart") scene.Pause.ReloadDemoScene();
                else if (arg(1) == "Menu") scene.Pause.GoToMainMenu();
                else if (arg(1) == "Quit") scene.Pause.QuitGame();
                else throw new FormatException($"unknown button '{arg(1)}'");
                Frames(1);
                break;
            default: throw new FormatException($"unknown command '{words[0]}'");
        }
    }

    private static KeyCode Key(string name)
    {
        // Enum.TryParse also accepts any integer string, so "5" would otherwise pass as a key.
        // Names are matched case-sensitively.
        if (Enum.TryParse(name, out KeyCode key) && !int.TryParse(name, out _)) return key;
        throw new FormatException($"unknown key '{name}'");
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
            Report();
        }
    }

    /// <summary>Prints what changed since the last frame.</summary>
    private static void Report()
    {
        var gui = scene.Gui;
        string weapon = gui == null ? "" : gui.PistolIcon.activeSelf ? "Pistol" : gui.ShotgunIcon.activeSelf ? "Shotgun"
            : gui.RifleIcon.activeSelf ? "Rifle" : gui.RocketIcon.activeSelf ? "RocketLauncher" : gui.LaserIcon.activeSelf ? "Laser" : "none";
        string hud = gui == null ? "" : $"weapon {weapon}, ammo {gui.AmmoText.text}, health {Bar(gui.HealthMask)}, shield {Bar(gui.ShieldMask)}";
        if (hud != lastHud && gui != null) Console.WriteLine($"[{Time.time:F2}s] HUD: {hud}");
        lastHud = hud;
        if (PauseMenu.IsPaused != wasPaused) Console.WriteLine($"[{Time.time:F2}s] {(PauseMenu.IsPaused ? "paused" : "resumed")}");
        wasPaused = PauseMenu.IsPaused;
        for (int i = 0; i < watched.Length; i++)
        {
            // The "is null" test skips entries already reported (nulled below). The "!=" test uses
            // UnityEngine.Object's equality, which counts a destroyed object as null, so a message
            // prints once, on the first frame after its object is gone.
            if (watched[i].obj is null || watched[i].obj != null) continue;
            Console.WriteLine($"[{Time.time:F2}s] {watched[i].message}");
            watched[i].obj = null;
        }
        // Prints only when QuitRequested turns true.
        if (!quit && Application.QuitRequested) Console.WriteLine($"[{Time.time:F2}s] quit");
        quit = Application.QuitRequested;
    }

    /// <summary>The value a bar shows, from its mask's right padding (GuiHandler's 101.3 at 0, 254.2 units for 100).</summary>
    private static string Bar(UnityEngine.UI.RectMask2D mask)
    {
        // Padding 101.3 shows 0. A full bar, 100, needs padding 101.3 - 254.2 = -152.9, and -25.8
        // shows 50. A missing mask shows "-".
        return mask == null ? "-" : Math.Round((101.3f - mask.padding.z) / 2.542f).ToString(CultureInfo.InvariantCulture);
    }
}
