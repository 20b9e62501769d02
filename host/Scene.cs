// Helpers that build scene objects the way Unity's editor would: named objects in a hierarchy,
// with components, colliders, placeholder art and the references the Inspector gives.
using UnityEngine;

public static class Scene
{
    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>A blank placeholder: a renderer with a mesh and a default material.</summary>
    public static GameObject Art(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject go = Obj(name, parent, x, y, z, active);
        Add<MeshRenderer>(go);
        Add<MeshFilter>(go).mesh = new Mesh { name = name };
        return go;
    }

    /// <summary>Something to tap: a box collider, sized w by d on the table.</summary>
    public static GameObject Button(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, float w = 10, float d = 10, bool active = true)
    {
        GameObject go = Art(name, parent, x, y, z, active);
        Add<BoxCollider>(go).size = new Vector3(w, 1, d);
        return go;
    }

    public static T Button<T>(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true) where T : Component =>
        Add<T>(Button(name, parent, x, y, z, active: active));

    public static TextMesh Text(string name, GameObject parent = null, string text = "", float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject go = Obj(name, parent, x, y, z, active);
        Add<MeshRenderer>(go);
        TextMesh t = Add<TextMesh>(go);
        t.text = text;
        return t;
    }

    public static Animator Animated(GameObject go) => Add<Animator>(go);

    public static GameObject Prefab(GameObject go) => Engine.MakePrefab(go);

    public static Material Material(string name) => new Material { name = name };
    public static Texture2D Texture(string name) => new Texture2D(1, 1) { name = name };

    /// <summary>A silent clip of the given length.</summary>
    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    public static SoundEffect Sound(string name, float seconds = 0.5f) => new SoundEffect { clip = Clip(name, seconds), volume = 1 };
}
