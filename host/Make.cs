using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shorthands for building a scene's objects as its file would hold them.
/// </summary>
public static class Make
{
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static T Obj<T>(string name, GameObject parent = null, bool active = true) where T : Component =>
        Obj(name, parent, active).AddComponent<T>();

    /// <summary>An EventDelegate as the inspector wires it: the target's method by name, with its arguments.</summary>
    public static EventDelegate Call(MonoBehaviour target, string method, params object[] args) =>
        new EventDelegate(target, method) { parameters = args.Select(a => new EventDelegate.Parameter(a)).ToArray() };

    public static List<EventDelegate> Calls(MonoBehaviour target, string method, params object[] args) =>
        new List<EventDelegate> { Call(target, method, args) };

    /// <summary>A UI button: a collider that NGUI's camera taps, running the target's method.</summary>
    public static GameObject Button(string name, GameObject parent, MonoBehaviour target, string method, params object[] args)
    {
        var go = Obj(name, parent);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<UIButton>().onClick.Add(Call(target, method, args));
        return go;
    }

    public static UILabel Label(string name, GameObject parent, string text = "")
    {
        var label = Obj<UILabel>(name, parent);
        label.text = text;
        return label;
    }
}
