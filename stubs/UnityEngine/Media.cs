// Stand-in for the Unity engine: media kept as values. Nothing is rendered or heard: an AudioSource
// plays for its clip's length in game seconds, an Animator keeps its parameters, a material its
// colours, floats, keywords and textures.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The stubbed clip ignores channels and stream and holds no sample data; only its name
            // and length in seconds are kept.
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private float _playingUntil = float.NegativeInfinity;

        public AudioClip clip;
        public float pitch = 1f;
        public bool playOnAwake;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float spatialBlend;

        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }

        public bool isPlaying { get { return Time.time < _playingUntil; } }

        public void Play()
        {
            if (clip is null || !isActiveAndEnabled) return;
            // Pitch is not applied, so playing always lasts the clip's length; in Unity a higher
            // or lower pitch changes the playback rate and so the time the clip plays.
            _playingUntil = Time.time + clip.length;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip is null || !isActiveAndEnabled) return;
            _playingUntil = Math.Max(_playingUntil, Time.time + clip.length);
        }

        public void Stop() { _playingUntil = float.NegativeInfinity; }

        internal override void OnHostAwake() { if (playOnAwake) Play(); }
    }

    public class AnimationClip : Object { }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly Dictionary<int, AnimationClip> _clips = new Dictionary<int, AnimationClip>();

        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { return _floats.TryGetValue(name, out var v) ? v : 0f; }

        /// <summary>A trigger stays set until reset, as no state machine consumes it here.</summary>
        public void SetTrigger(string name) { _triggers.Add(name); }
        public void ResetTrigger(string name) { _triggers.Remove(name); }
        public bool GetBool(string name) { return _triggers.Contains(name); }

        /// <summary>Host side: the clip that the animation plays on a layer.</summary>
        public void SetCurrentClip(int layerIndex, string clipName)
        {
            _clips[layerIndex] = new AnimationClip { name = clipName };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return _clips.TryGetValue(layerIndex, out var clip) ? new[] { new AnimatorClipInfo { clip = clip } } : new AnimatorClipInfo[0];
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private readonly HashSet<string> _keywords = new HashSet<string>();

        /// <summary>Host side: a material asset of the given name.</summary>
        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            // Unity's Material copy constructor keeps the source's name; the " (Instance)" suffix
            // comes from Renderer.material in Unity, but this stub adds it on every copy.
            name = source.name + " (Instance)";
            foreach (var p in source._colors) _colors[p.Key] = p.Value;
            foreach (var p in source._floats) _floats[p.Key] = p.Value;
            foreach (var p in source._textures) _textures[p.Key] = p.Value;
            foreach (var p in source._offsets) _offsets[p.Key] = p.Value;
            _keywords.UnionWith(source._keywords);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { _colors[name] = value; }
        public Color GetColor(string name) { return _colors.TryGetValue(name, out var c) ? c : new Color(0, 0, 0, 0); }
        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { return _floats.TryGetValue(name, out var v) ? v : 0f; }
        public void SetTexture(string name, Texture value) { _textures[name] = value; }
        public Texture GetTexture(string name) { return _textures.TryGetValue(name, out var t) ? t : null; }
        public void SetTextureOffset(string name, Vector2 value) { _offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return _offsets.TryGetValue(name, out var v) ? v : default; }
        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
        public bool IsKeywordEnabled(string keyword) { return _keywords.Contains(keyword); }
    }

    public class Renderer : Component
    {
        private bool _instanced;

        public bool enabled = true;
        public bool receiveShadows = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public Material[] sharedMaterials = new Material[0];

        /// <summary>Reading gives this renderer its own copies of its materials.</summary>
        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray();
                    _instanced = true;
                }
                return sharedMaterials.ToArray();
            }
        }

        public Material material
        {
            get
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material("Default-Material") };
                return materials[0];
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class ParticleSystem : Component
    {
        private float _startTime = float.NegativeInfinity;

        /// <summary>Host side: how long the particles live after Play.</summary>
        public float duration = 1f;
        public bool playOnAwake = true;

        public bool isPlaying { get { return IsAlive(); } }

        public void Play() { _startTime = Time.time; }
        public void Stop() { _startTime = float.NegativeInfinity; }
        /// <summary>
        /// withChildren is ignored, and liveness is only a time window of duration after Play;
        /// Unity's IsAlive checks for live particles and, by default, those of child systems.
        /// </summary>
        public bool IsAlive(bool withChildren = true) { return Time.time < _startTime + duration; }

        internal override void OnHostAwake() { if (playOnAwake) Play(); }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public int pixelWidth = 1280;
        public int pixelHeight = 720;

        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        /// <summary>Maps pixels onto the plane at depth z in front of the camera, through its field of view.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var unitsPerPixel = 2f * position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) / pixelHeight;
            var local = new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, (position.y - pixelHeight / 2f) * unitsPerPixel, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }
}
