using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the player afresh: no objects, prefs or flags, and the statics that a run of the game
/// keeps set back to a first start. A test fails when a script threw inside a message or coroutine.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected AdManager Ads;

    protected GameTest()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        Session.AllDelete();
        AdManager.IsAd = true;
        AdManager.IsExclusion = false;
        SetStatic(typeof(CameraFade), "isdont_destory", false);
        SetStatic(typeof(CameraFade), "IsActive", false);
        SetStatic(typeof(CameraFade), "IsLoadingTextShow", true);
        SetStatic(typeof(AppliExtention.NativeToast), "Shown", null);
        Engine.Build(() => Ads = Make.Obj<AdManager>("AdManager"));
        UnityEngine.Object.DontDestroyOnLoad(Ads);
    }

    static void SetStatic(Type type, string name, object value)
    {
        const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        var field = type.GetField(name, flags);
        if (field != null) field.SetValue(null, value);
        else type.GetProperty(name, flags).SetValue(null, value);
    }

    /// <summary>Runs frames until the condition holds, failing the test when it does not within the time.</summary>
    protected static void RunUntil(Func<bool> condition, float seconds = 30f, string what = null) =>
        Assert.True(Engine.RunUntil(condition, seconds), "timed out waiting for " + (what ?? "the condition"));

    /// <summary>The scene's object of that name, inactive or not.</summary>
    protected static GameObject FindObject(string name) => Engine.Objects.First(g => g.name == name);

    protected static T Find<T>(string name) where T : Component => FindObject(name).GetComponent<T>();

    protected static bool Logged(string line) => Engine.Log.Contains(line);

    public virtual void Dispose() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
}
