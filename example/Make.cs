// The example host's helpers for the repeated object shapes its scenes are built from (blank art).
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static class Make
{
    /// <summary>
    /// A new object under parent (world root when null) at a local position, with an optional tag and layer.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, string tag = null, string layer = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        if (tag != null)
            go.tag = tag;
        if (layer != null)
            go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.AddComponent<T>();
        if (init != null)
            init(c);
        return c;
    }

    public static TextMeshPro Text(string name, Transform parent, string text = "", float x = 0f, float y = 0f)
    {
        TextMeshPro t = Obj(name, parent, x, y).AddComponent<TextMeshPro>();
        t.text = text;
        return t;
    }

    public static TextMeshProUGUI UIText(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI t = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static Texture2D Tex(string name)
    {
        Texture2D t = new Texture2D(4, 4);
        t.name = name;
        return t;
    }

    public static Sprite Sprite(string name)
    {
        Sprite s = UnityEngine.Sprite.Create(Tex(name), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static Sprite[] Sprites(string prefix, int count)
    {
        Sprite[] s = new Sprite[count];
        for (int i = 0; i < count; i++)
            s[i] = Sprite(prefix + "_" + (i + 1));
        return s;
    }

    public static SpriteRenderer Renderer(GameObject go, string sprite = null)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        if (sprite != null)
            r.sprite = Sprite(sprite);
        return r;
    }

    public static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, Mathf.Max(1, (int)(seconds * 44100)), 1, 44100, false);
    }

    public static AudioSource Source(GameObject go, AudioClip clip = null, bool loop = false)
    {
        AudioSource s = go.AddComponent<AudioSource>();
        s.clip = clip;
        s.loop = loop;
        return s;
    }

    public static ParticleSystem Particles(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// A box collider of a size (solid unless trigger) centred on a new object at a local position.
    /// </summary>
    public static BoxCollider2D Box(string name, Transform parent, float x, float y, float w, float h, bool trigger = false, string layer = null)
    {
        GameObject go = Obj(name, parent, x, y, null, layer);
        BoxCollider2D b = go.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// An object kept at a viewport point of the main camera (ContainInsideCamera).
    /// </summary>
    public static GameObject Anchored(string name, Transform parent, float vx, float vy, string tag = null)
    {
        GameObject go = Obj(name, parent, 0f, 0f, tag);
        go.AddComponent<ContainInsideCamera>().m_Position = new Vector3(vx, vy, 10f);
        return go;
    }

    /// <summary>
    /// Builds a prefab (outside the scene) and registers it for Resources.Load under its name.
    /// </summary>
    public static GameObject Prefab(string name, Action<GameObject> build, bool register = true)
    {
        GameObject go;
        using (Host.PrefabScope())
        {
            go = new GameObject(name);
            build(go);
        }
        if (register)
            Host.RegisterPrefab(name, go);
        return go;
    }
}
