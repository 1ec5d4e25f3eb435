// Stand-in for the Unity engine: the packages the scripts import. UI components keep their values;
// SceneManager makes a named scene the active one (what a scene holds is not written).
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeSceneName = "";

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = activeSceneName }; }

        /// <summary>At the end of the frame the scene becomes the active one and the objects not kept over loads go.</summary>
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        internal static void Loaded(string sceneName) { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class RectMask2D : Behaviour
    {
        /// <summary>Left, bottom, right, top.</summary>
        public Vector4 padding;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>The mixer group an AudioSource plays into; nothing is mixed here.</summary>
    public class AudioMixerGroup : Object { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace Cinemachine
{
    /// <summary>The virtual camera that the scene's camera objects hold; nothing is filmed here.</summary>
    public class CinemachineVirtualCamera : UnityEngine.Behaviour { }
}
