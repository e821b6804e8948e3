// iTween replacement: a small working tween engine written from the scripts' calls, not the library.
// Keys and enum names are read case-insensitively; numbers may be int, float or double.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuint, easeInOutExpo, easeInOutBack }
    public enum LoopType { none, loop, pingPong }

    public bool isRunning = true;
    float time, runningTime;
    EaseType easeType;
    LoopType loopType;
    bool reverse;
    string onComplete;
    GameObject onCompleteTarget;
    Action<float> apply;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        // With an odd number of arguments the last one is dropped here; iTween's own Hash logs an
        // error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var t = target.transform;
        var path = Get(args, "path") as Vector3[];
        if (path != null)
        {
            Launch(target, args, p => t.position = PointOnPath(path, p));
            return;
        }
        // Only "position" or "path" is read; iTween's MoveTo also takes separate "x", "y", "z"
        // values and a "speed" that sets the time from the distance.
        Vector3 from = t.position, to = (Vector3)Get(args, "position");
        Launch(target, args, p => t.position = from + (to - from) * p);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        var t = target.transform;
        Vector3 from = t.position, by = Amount(args);
        Launch(target, args, p => t.position = from + by * p);
    }

    /// <summary>The amount is in whole turns.</summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        var t = target.transform;
        var from = t.localRotation;
        var by = Amount(args) * 360;
        Launch(target, args, p => t.localRotation = from * Quaternion.Euler(by.x * p, by.y * p, by.z * p));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var t = target.transform;
        Vector3 from = t.localScale, to = (Vector3)Get(args, "scale");
        Launch(target, args, p => t.localScale = from + (to - from) * p);
    }

    /// <summary>Tweens the colour of the object's Renderer material; "alpha" sets the target's alpha.</summary>
    public static void ColorTo(GameObject target, Hashtable args)
    {
        var material = target.GetComponent<Renderer>().material;
        Color from = material.color, to = Get(args, "color") is Color c ? c : from;
        to.a = Number(args, "alpha", to.a);
        Launch(target, args, p => material.color = new Color(from.r + (to.r - from.r) * p, from.g + (to.g - from.g) * p, from.b + (to.b - from.b) * p, from.a + (to.a - from.a) * p));
    }

    /// <summary>Puts the object at that share of the path's length.</summary>
    public static void PutOnPath(GameObject target, Vector3[] path, float percent)
    {
        target.transform.position = PointOnPath(path, percent);
    }

    public void SetRunningTime(float elapsed) { runningTime = elapsed; }

    void Update()
    {
        if (!isRunning) return;
        runningTime += Time.deltaTime;
        if (runningTime < 0) return;
        float p = time > 0 ? Mathf.Clamp01(runningTime / time + 1e-5f) : 1;
        apply(Ease(reverse ? 1 - p : p));
        if (p < 1) return;
        if (onComplete != null) onCompleteTarget.SendMessage(onComplete);
        if (loopType == LoopType.none)
        {
            Destroy(this);
            return;
        }
        runningTime = 0;
        if (loopType == LoopType.pingPong) reverse = !reverse;
    }

    static void Launch(GameObject target, Hashtable args, Action<float> apply)
    {
        var tween = target.AddComponent<iTween>();
        tween.apply = apply;
        tween.time = Number(args, "time", 1);
        tween.runningTime = -Number(args, "delay", 0);
        // A missing easeType gives linear here, while iTween defaults to easeOutExpo.
        tween.easeType = Parse<EaseType>(Get(args, "easeType"));
        tween.loopType = Parse<LoopType>(Get(args, "loopType"));
        tween.onComplete = Get(args, "oncomplete") as string;
        tween.onCompleteTarget = Get(args, "oncompletetarget") as GameObject ?? target;
    }

    float Ease(float t)
    {
        const float back = 1.70158f * 1.525f;
        switch (easeType)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuint: return 1 - MathF.Pow(1 - t, 5);
            case EaseType.easeInOutExpo:
                return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? MathF.Pow(2, 20 * t - 10) / 2 : (2 - MathF.Pow(2, 10 - 20 * t)) / 2;
            case EaseType.easeInOutBack:
                return t < 0.5f ? MathF.Pow(2 * t, 2) * ((back + 1) * 2 * t - back) / 2 : (MathF.Pow(2 * t - 2, 2) * ((back + 1) * (2 * t - 2) + back) + 2) / 2;
            default: return t;
        }
    }

    /// <summary>
    /// Moves along straight lines between the nodes by share of total length; iTween follows a
    /// Catmull-Rom curve through them, so points between nodes differ.
    /// </summary>
    static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        float length = 0;
        for (int i = 1; i < path.Length; i++) length += (path[i] - path[i - 1]).magnitude;
        float left = percent * length;
        for (int i = 1; i < path.Length; i++)
        {
            float segment = (path[i] - path[i - 1]).magnitude;
            if (left <= segment && segment > 0) return path[i - 1] + (path[i] - path[i - 1]) * (left / segment);
            left -= segment;
        }
        return path[path.Length - 1];
    }

    static object Get(Hashtable args, string key)
    {
        foreach (DictionaryEntry e in args)
            if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
        return null;
    }

    static float Number(Hashtable args, string key, float missing)
    {
        var value = Get(args, key);
        return value == null ? missing : Convert.ToSingle(value);
    }

    static Vector3 Amount(Hashtable args)
    {
        var amount = Get(args, "amount");
        return amount != null ? (Vector3)amount : new Vector3(Number(args, "x", 0), Number(args, "y", 0), Number(args, "z", 0));
    }

    static T Parse<T>(object value) where T : struct
    {
        return value is string s ? (T)Enum.Parse(typeof(T), s, true) : value is T t ? t : default(T);
    }
}

/// <summary>Named points of a path; registers itself while enabled so GetPath finds it by name.</summary>
public class iTweenPath : MonoBehaviour
{
    static readonly List<iTweenPath> paths = new List<iTweenPath>();
    public string pathName;
    public List<Vector3> nodes;

    void OnEnable() { paths.Add(this); }
    void OnDisable() { paths.Remove(this); }

    public static Vector3[] GetPath(string requestedName)
    {
        // Names match exactly and a miss gives null silently; iTween's path lookup ignores case
        // and logs a message for an unknown name.
        var path = paths.Find(p => p.pathName == requestedName);
        return path == null ? null : path.nodes.ToArray();
    }
}
