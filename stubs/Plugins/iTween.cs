// Stands in for the iTween plug-in: move, rotate, scale, rotate-by and value tweens over the
// engine's simulated time (linear), with delay, local or world space, stop, and path helpers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween
{
    enum Kind { Move, Rotate, Scale, RotateBy, Value }

    class Tween
    {
        public GameObject target;
        public Kind kind;
        public Hashtable args;
        public float delay, duration, elapsed;
        public bool started, local;
        public Vector3 fromV, toV;
        public Quaternion fromQ, toQ;
        public Color fromC, toC;
    }

    static readonly List<Tween> tweens = new List<Tween>();

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        return h;
    }

    /// <summary>
    /// Does nothing in this stub; iTween's Init adds its component to the object ahead of the first
    /// tween.
    /// </summary>
    public static void Init(GameObject target) { }

    public static void MoveTo(GameObject target, Hashtable args) => Add(target, Kind.Move, args);
    public static void MoveTo(GameObject target, Vector3 position, float time) => Add(target, Kind.Move, Hash("position", position, "time", time));
    public static void RotateTo(GameObject target, Hashtable args) => Add(target, Kind.Rotate, args);
    public static void RotateTo(GameObject target, Vector3 rotation, float time) => Add(target, Kind.Rotate, Hash("rotation", rotation, "time", time));
    public static void ScaleTo(GameObject target, Hashtable args) => Add(target, Kind.Scale, args);
    public static void ScaleTo(GameObject target, Vector3 scale, float time) => Add(target, Kind.Scale, Hash("scale", scale, "time", time));
    public static void RotateBy(GameObject target, Hashtable args) => Add(target, Kind.RotateBy, args);
    public static void ValueTo(GameObject target, Hashtable args) => Add(target, Kind.Value, args);

    public static void Stop(GameObject target) => tweens.RemoveAll(t => t.target == target);

    static float F(Hashtable a, string key, float fallback) => a.ContainsKey(key) ? System.Convert.ToSingle(a[key]) : fallback;

    static void Add(GameObject target, Kind kind, Hashtable args)
    {
        if (target == null) return;
        tweens.RemoveAll(t => t.target == target && t.kind == kind);
        tweens.Add(new Tween
        {
            target = target, kind = kind, args = args,
            delay = F(args, "delay", 0), duration = F(args, "time", 1),
            local = args.ContainsKey("islocal") && (bool)args["islocal"],
        });
    }

    static void Begin(Tween t)
    {
        Transform tr = t.target.transform;
        Hashtable a = t.args;
        switch (t.kind)
        {
            case Kind.Move:
                t.fromV = t.local ? tr.localPosition : tr.position;
                t.toV = a.ContainsKey("position") ? (Vector3)a["position"] : t.fromV;
                t.toV = new Vector3(F(a, "x", t.toV.x), F(a, "y", t.toV.y), F(a, "z", t.toV.z));
                break;
            case Kind.Scale:
                t.fromV = tr.localScale;
                t.toV = a.ContainsKey("scale") ? (Vector3)a["scale"] : t.fromV;
                t.toV = new Vector3(F(a, "x", t.toV.x), F(a, "y", t.toV.y), F(a, "z", t.toV.z));
                break;
            case Kind.Rotate:
                t.fromQ = t.local ? tr.localRotation : tr.rotation;
                Vector3 e = a.ContainsKey("rotation") ? (Vector3)a["rotation"] : t.fromQ.eulerAngles;
                t.toQ = Quaternion.Euler(F(a, "x", e.x), F(a, "y", e.y), F(a, "z", e.z));
                break;
            case Kind.RotateBy:
                t.fromV = tr.localEulerAngles;
                t.toV = new Vector3(F(a, "x", 0), F(a, "y", 0), F(a, "z", 0)) * 360f;
                // Speed is read only for RotateBy here; iTween also takes speed in place of time
                // for moves, rotations and scales.
                if (a.ContainsKey("speed")) t.duration = t.toV.magnitude / F(a, "speed", 1);
                break;
            case Kind.Value:
                // Only Color values are tweened here, while iTween's ValueTo also takes floats,
                // vectors and rects.
                t.fromC = (Color)a["from"];
                t.toC = (Color)a["to"];
                break;
        }
        t.started = true;
    }

    static void Apply(Tween t, float p)
    {
        Transform tr = t.target.transform;
        switch (t.kind)
        {
            case Kind.Move:
                Vector3 v = Vector3.Lerp(t.fromV, t.toV, p);
                if (t.local) tr.localPosition = v; else tr.position = v;
                break;
            case Kind.Scale: tr.localScale = Vector3.Lerp(t.fromV, t.toV, p); break;
            case Kind.Rotate:
                Quaternion q = p >= 1 ? t.toQ : Quaternion.Lerp(t.fromQ, t.toQ, p);
                if (t.local) tr.localRotation = q; else tr.rotation = q;
                break;
            case Kind.RotateBy: tr.localEulerAngles = t.fromV + t.toV * p; break;
            case Kind.Value: t.target.SendMessage((string)t.args["onupdate"], Color.Lerp(t.fromC, t.toC, p)); break;
        }
    }

    /// <summary>Advances every tween by one frame; the engine calls it after Update.</summary>
    public static void Tick()
    {
        foreach (Tween t in tweens.ToList())
        {
            if (t.target == null) { tweens.Remove(t); continue; }
            if (t.delay > 0) { t.delay -= Time.deltaTime; continue; }
            if (!t.started) Begin(t);
            t.elapsed += Time.deltaTime;
            // Any easetype is ignored, and no onstart or oncomplete message is sent, unlike
            // iTween.
            float p = t.duration <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.duration);
            Apply(t, p);
            if (p >= 1) tweens.Remove(t);
        }
    }

    /// <summary>
    /// Sums straight segments between the points; iTween measures and walks its paths along a
    /// smoothed curve through them.
    /// </summary>
    public static float PathLength(Vector3[] path)
    {
        float length = 0;
        for (int i = 1; i < path.Length; i++) length += Vector3.Distance(path[i - 1], path[i]);
        return length;
    }

    /// <summary>The point at a fraction of the path's length, along its segments.</summary>
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        float left = Mathf.Clamp01(percent) * PathLength(path);
        for (int i = 1; i < path.Length; i++)
        {
            float d = Vector3.Distance(path[i - 1], path[i]);
            if (left <= d && d > 0) return Vector3.Lerp(path[i - 1], path[i], left / d);
            left -= d;
        }
        return path[path.Length - 1];
    }

    public static void PutOnPath(GameObject target, Vector3[] path, float percent) => target.transform.position = PointOnPath(path, percent);
}
