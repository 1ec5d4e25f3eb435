using UnityEngine;

/// <summary>
/// Small helpers for building a scene in code, as a scene file would hold it.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, Vector3 localPosition = default, int layer = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { layer = layer, tag = tag };
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    public static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static AudioSource Audio(GameObject go, string clipName = null, float seconds = 0.5f)
    {
        var source = go.AddComponent<AudioSource>();
        if (clipName != null) source.clip = Clip(clipName, seconds);
        return source;
    }

    /// <summary>A short-lived effect: particles that remove their object once they end.</summary>
    public static GameObject Effect(string name, float seconds = 0.5f)
    {
        var go = Obj(name);
        var particles = go.AddComponent<ParticleSystem>();
        particles.duration = seconds;
        go.AddComponent<ParticleSystemAutoDestroy>().particleSystem = particles;
        return Engine.MakePrefab(go);
    }

    /// <summary>An object that plays its sound once when spawned, then goes.</summary>
    public static GameObject SoundEffect(string name, float seconds = 0.5f)
    {
        var go = Obj(name);
        Audio(go, name, seconds).playOnAwake = true;
        go.AddComponent<LifeTimeScript>().lifeTime = seconds;
        return Engine.MakePrefab(go);
    }
}
