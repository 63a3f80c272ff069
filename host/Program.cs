using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StageSelect;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part. It loads the Title scene, runs the frame loop, takes taps typed on
/// standard input (a button's method name, or a stage number on the stage select, one a line) and prints what
/// the screen shows. Prefs are kept in player.prefs beside the build between runs.
/// </summary>
public static class Program
{
    static readonly Dictionary<UILabel, (string text, int frames)> labels = new Dictionary<UILabel, (string, int)>();
    static readonly Dictionary<GameObject, bool> windows = new Dictionary<GameObject, bool>();
    static readonly HashSet<SceneLabel> stages = new HashSet<SceneLabel>();

    public static int Main()
    {
        var prefs = Path.Combine(AppContext.BaseDirectory, "player.prefs");
        Engine.LoadPrefs(prefs);
        using var server = new GameServer();
        Engine.HttpProxy = server.Address;
        Engine.OnLog = line =>
        {
            if (!line.StartsWith("Sound") && !line.StartsWith("Music") && !line.StartsWith("Warning")) Console.WriteLine("  " + line);
        };
        Engine.Register("Title", Scenes.Title);
        Engine.Register("StageSelect", Scenes.StageSelect);
        Engine.Build(() => UnityEngine.Object.DontDestroyOnLoad(Make.Obj<AdManager>("AdManager").gameObject));
        Engine.LoadScene("Title");
        Settle();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            Console.WriteLine("> " + line);
            Tap(line);
            Settle();
        }
        foreach (var r in server.Requests) Console.WriteLine("  Server got: " + r);
        Engine.SavePrefs(prefs);
        return Engine.Errors.Count == 0 ? 0 : 1;
    }

    /// <summary>A tap on the stage button of that number, or on the button on screen that calls the method named.</summary>
    static void Tap(string line)
    {
        if (int.TryParse(line, out int number))
        {
            var stage = UnityEngine.Object.FindObjectsOfType<SceneLabel>().FirstOrDefault(s => s.Number == number);
            if (stage == null || !Engine.Click(stage.gameObject)) Console.WriteLine("  (stage " + number + " cannot be tapped)");
            return;
        }
        var buttons = UnityEngine.Object.FindObjectsOfType<UIButton>().Where(b => b.onClick.Any(d => d.methodName == line));
        if (!buttons.Any(b => Engine.Click(b.gameObject))) Console.WriteLine("  (no button for " + line + " takes a tap now)");
    }

    /// <summary>Runs frames until the screen has stayed still for a second, printing what changes.</summary>
    static void Settle()
    {
        for (int quiet = 0, frames = 0; quiet < 50 && frames < 6000; frames++)
        {
            Engine.Step();
            bool tweening = UnityEngine.Object.FindObjectsOfType<UITweener>().Any(t => t.enabled);
            quiet = Print() || tweening || global::CameraFade.IsActive ? 0 : quiet + 1;
        }
    }

    /// <summary>Prints dialogue lines once typed out, windows opening and closing, and the stage buttons; true when something moved.</summary>
    static bool Print()
    {
        bool moved = false;
        foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.transform.parent.name.Contains("Window")))
        {
            labels.TryGetValue(label, out var seen);
            if (label.text != seen.text) { labels[label] = (label.text, 0); moved = true; continue; }
            if (++seen.frames == 3 && label.text != "") Console.WriteLine("  [" + label.transform.parent.name + "] " + label.text.Replace("\n", " / "));
            labels[label] = seen;
        }
        foreach (var go in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                     .Concat(windows.Keys.Where(w => w != null)).Distinct().ToList())
        {
            if (!(go.name.Contains("Window") || go.name.StartsWith("Page") || go.name.Contains("Package") || go.name.Contains("Banner"))) continue;
            bool open = go.activeInHierarchy;
            if (windows.TryGetValue(go, out bool was) && was == open) continue;
            if (windows.ContainsKey(go) || open) { Console.WriteLine("  " + go.name + (open ? " opens" : " closes")); moved = true; }
            windows[go] = open;
        }
        foreach (var stage in UnityEngine.Object.FindObjectsOfType<SceneLabel>().Where(s => s.Number > 0 && stages.Add(s)).OrderBy(s => s.Number))
            Console.WriteLine("  Stage " + stage.Number.ToString("d2") + ": " + (stage.IsCollider ? "open" : "locked") +
                              (stage.transform.Find("Clear").gameObject.activeSelf ? ", cleared" : ""));
        return moved;
    }
}
