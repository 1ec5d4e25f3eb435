/*
 * Builds a main menu in code and drives it with simulated mouse and key input: a camera looking
 * along −x, a mouse collider, a fade Animator whose object also holds the shared hit sound, an
 * inactive info canvas, and menu items at z 3, 6 and 9. Menu must run before Item, because each
 * item's handler is wired to those shared objects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Xunit.Assert;

public class MainMenuTests
{
    GameObject mouse, start, info, quit, canvas;
    Animator fade;
    AudioSource hit;

    GameObject Item(MenuType t, float z)
    {
        var go = Build.Obj("" + t, null, new Vector3(0, 1, z));
        go.AddComponent<MeshRenderer>();
        Build.Box(go, Vector3.one);
        var h = go.AddComponent<MainMenu_Handler>();
        (h.MenuType, h.audioSource, h.mouseUpAudioClip, h.MouseObj, h.InfoCanvas, h.FadeOutCanvas, h.Music, h.MenuHitSfx) = (t, Build.Audio(go), Build.Clip("Up", .5f), mouse, canvas, fade.gameObject, hit, hit);
        return go;
    }

    void Menu()
    {
        Engine.Reset("Menu");
        Build.Obj("Cam", null, new Vector3(75, 1, 0), 0, "MainCamera").AddComponent<Camera>().transform.localRotation = Quaternion.Euler(0, -90, 0);
        mouse = Build.Obj("Mouse_Collider");
        mouse.AddComponent<MeshRenderer>();
        Build.Box(mouse, Vector3.one / 2);
        mouse.AddComponent<Mouse_Controller>();
        fade = Build.Obj("Fade").AddComponent<Animator>();
        hit = Build.Audio(fade.gameObject, "Hit");
        canvas = Build.Obj("Info");
        var ih = canvas.AddComponent<InfoCanvasHandler>();
        (start, info, quit) = (Item(MenuType.StartGame, 3), Item(MenuType.Info, 6), Item(MenuType.Quit, 9));
        (ih.StarGameObject, ih.InfoObject, ih.ExitObject, ih.MouseObj) = (start, info, quit, mouse);
        canvas.SetActive(false);
        Engine.Load();
    }

    static void Hover(float z) { Input.mousePosition = DemoScene.ScreenPoint(1, z); Engine.Frames(3); }

    /// <summary>
    /// With click true, only mouse button 0 is held on the first frame; with false, only Space is.
    /// Both are released on the second frame.
    /// </summary>
    static void Press(bool click = true)
    {
        foreach (var down in new[] { true, false })
        {
            Input.SetMouseButton(0, down && click);
            Input.SetKey(KeyCode.Space, down && !click);
            Engine.Frame();
        }
    }

    Color Glow => start.GetComponent<Renderer>().material.GetColor("_EmissionColor");

    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void HoverThenClickStartFadesOutAndLoadsDemoScene()
    {
        Menu();
        Hover(3);
        // Hovering start moves the collider under the pointer, hides the system cursor, scales the
        // item to 1.5 on y, plays its sound and turns its emission green with no red.
        True(mouse.transform.position == new Vector3(0, 1, 3) && !Cursor.visible);
        Equal(1.5f, start.transform.localScale.y, 4);
        True(start.GetComponent<AudioSource>().isPlaying && Glow.r == 0 && Glow.g > 0);
        Press();
        // A click sets FadeOut, plays the hit sound and hides the mouse collider. The scene must
        // still be Menu 1.9 s later and DemoScene by 2.1 s.
        True(fade.GetBool("FadeOut") && hit.isPlaying && !mouse.activeSelf);
        Engine.Seconds(1.9f);
        Equal("Menu", Scene);
        Engine.Seconds(.2f);
        Equal("DemoScene", Scene);
    }

    [Fact]
    public void HoverSoundOncePulseTurnsLeaveShrinksQuit()
    {
        Menu();
        Hover(3);
        // The hover sound plays once. Green rises during the first second, and after 14 s it stays
        // within 0.5 to 0.95.
        var g = Glow.g;
        Engine.Seconds(1);
        True(!start.GetComponent<AudioSource>().isPlaying && Glow.g > g);
        Engine.Seconds(13);
        InRange(Glow.g, .5f, .95f);
        // Leaving the item restores scale one and red 255, so a click now does nothing. Only
        // hovering quit at z 9 and then clicking requests quit.
        Hover(0);
        True(start.transform.localScale == Vector3.one && Glow.r == 255);
        Press();
        False(fade.GetBool("FadeOut") || Application.QuitRequested);
        Hover(9);
        Press();
        True(Application.QuitRequested);
    }

    [Fact]
    public void InfoHidesMenuUntilKeyAfterGraceDelay()
    {
        Menu();
        Hover(6);
        // The click opens info, and a Space press straight after does not close it. After 0.2 s,
        // Space closes it and brings back the items and the mouse.
        Press();
        Press(false);
        True(canvas.activeSelf && !(start.activeSelf || info.activeSelf || quit.activeSelf || mouse.activeSelf));
        Engine.Seconds(.2f);
        Press(false);
        True(!canvas.activeSelf && start.activeSelf && info.activeSelf && quit.activeSelf && mouse.activeSelf);
    }

    [Fact]
    public void PointerScaleCursorHotspotGuiCursor()
    {
        Engine.Reset("Menu");
        var b = Build.Obj("Button");
        b.transform.localScale = new Vector3(5, 4, 1);
        var a = Build.Audio(b);
        var s = b.AddComponent<OnMouseScale>();
        s.MenuSelect = Build.Clip("Select", .5f);
        var tex = new Texture2D(33, 20);
        // BindingFlags 36 is NonPublic | Instance (32 + 4), so reflection writes the private
        // cursorTexture field.
        typeof(CursorManager).GetField("cursorTexture", (System.Reflection.BindingFlags)36).SetValue(Build.Obj("Cursor").AddComponent<CursorManager>(), tex);
        var gui = Build.Obj("Gui").AddComponent<MouseGUI>();
        Cursor.visible = false;
        Input.mousePosition = new Vector3(100, 200, 0);
        Engine.Load();
        Engine.Frame();
        s.PointerEnter();
        // Entering scales x and y by 1.2, from 5 × 4 to 6 × 4.8, keeps z at 1 and plays the select
        // clip.
        True(b.transform.localScale == new Vector3(6, 4.8f, 1) && a.isPlaying);
        s.PointerExit();
        True(b.transform.localScale == new Vector3(5, 4, 1) && Cursor.texture == tex && Cursor.visible && gui.transform.position == Input.mousePosition);
        // The hotspot is half of the 33 by 20 texture, with the odd width rounded down to 16.
        Equal(new Vector2(16, 10), Cursor.hotspot);
    }
}
