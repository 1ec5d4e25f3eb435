// Stand-in for the Unity engine: scripted input, time, and the small static services (Application,
// Debug, Cursor). The host sets the keys, buttons, mouse position and axes frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Escape, Space, Return, Tab, Backspace, LeftShift, RightShift, LeftControl, RightControl,
        UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _wasHeld = new HashSet<KeyCode>();
        private static readonly bool[] _buttons = new bool[3], _wasButtons = new bool[3];
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static HashSet<KeyCode> _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        private static readonly bool[] _buttonDown = new bool[3];

        /// <summary>Pixels, set by the host.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Host side: holds or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool held) { if (held) _held.Add(key); else _held.Remove(key); }

        /// <summary>Host side: holds or releases a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool held) { _buttons[button] = held; }

        /// <summary>Host side: an axis value such as "Mouse ScrollWheel", for the next frame only.</summary>
        public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool GetMouseButton(int button) { return _buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return _buttonDown[button]; }
        public static bool anyKeyDown { get { return _down.Count > 0 || _buttonDown.Any(b => b); } }
        /// <summary>
        /// An axis name that was not set this frame gives 0 here, whereas Unity throws an
        /// ArgumentException for an axis that is not set up in the input manager.
        /// </summary>
        public static float GetAxis(string axisName) { return _axes.TryGetValue(axisName, out var v) ? v : 0f; }

        internal static void BeginFrame()
        {
            _down = new HashSet<KeyCode>(_held.Except(_wasHeld));
            _up = new HashSet<KeyCode>(_wasHeld.Except(_held));
            for (var i = 0; i < 3; i++) _buttonDown[i] = _buttons[i] && !_wasButtons[i];
        }

        internal static void EndFrame()
        {
            _wasHeld.Clear();
            _wasHeld.UnionWith(_held);
            Array.Copy(_buttons, _wasButtons, 3);
            _axes.Clear();
        }

        internal static void Reset()
        {
            _held.Clear();
            _axes.Clear();
            Array.Clear(_buttons, 0, 3);
            EndFrame();
            BeginFrame();
            mousePosition = Vector3.zero;
        }
    }

    public static class Time
    {
        private static float _timeScale = 1f;
        private static float _frameDelta;
        internal static bool inFixedStep;

        public static float time { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _frameDelta; } }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Math.Max(0f, value); }
        }

        internal static void BeginFrame(float frame)
        {
            unscaledDeltaTime = frame;
            _frameDelta = frame * _timeScale;
            time += _frameDelta;
        }

        internal static void Reset()
        {
            time = 0f;
            _frameDelta = 0f;
            unscaledDeltaTime = 0f;
            _timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Application
    {
        /// <summary>Host side: set by Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Quit only raises this flag in the stub and the program keeps running, whereas Unity
        /// closes the player.
        /// </summary>
        public static void Quit() { QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Empty body: unlike Unity, nothing is drawn or recorded.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }

        /// <summary>
        /// The cursor mode argument is ignored here.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }
    }
}
