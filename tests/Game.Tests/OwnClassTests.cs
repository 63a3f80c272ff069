using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules of the game's own helper classes that the jobs rest on.</summary>
public class OwnClassTests : GameTest
{
    [Fact]
    public void SessionFlagsFallBackToTheirDefaultAndAllDeleteForgetsThem()
    {
        Assert.False(Session.GetBoolean("クリア"));
        Assert.True(Session.GetBoolean("クリア", true));
        Session.SetBoolean("クリア", false);
        Assert.True(Session.HasKey("クリア"));
        Assert.False(Session.GetBoolean("クリア", true));
        Session.SetBoolean("item(spring)", true);
        Session.AllDelete();
        Assert.False(Session.HasKey("item(spring)"));
        Assert.False(Session.GetBoolean("item(spring)"));
    }

    [Fact]
    public void GetAllChildrenGoesDepthFirstWithoutTheRootAndTakesInactiveOnesOnlyWhenAsked()
    {
        GameObject root = null;
        Engine.Build(() =>
        {
            root = Make.Obj("root");
            var a = Make.Obj("a", root);
            Make.Obj("a1", a);
            var b = Make.Obj("b", root, false);
            Make.Obj("b1", b);
            Make.Obj<UILabel>("c", root);
        });
        Assert.Equal(new[] { "a", "a1", "b", "b1", "c" }, root.transform.GetAllChildren(true).Select(t => t.name));
        Assert.Equal(new[] { "a", "a1", "c" }, root.transform.GetAllChildren().Select(t => t.name));
        Assert.Equal(new[] { "c" }, root.GetAllChildren<UILabel>().Select(l => l.name));
        Assert.Equal(new[] { "a", "b", "c" }, root.transform.GetChildComponents<Transform>().Select(t => t.name));
    }

    [Fact]
    public void ListEqualNeedsTheSameItemsInTheSameOrder()
    {
        var answer = new List<int> { 4, 3, 11 };
        Assert.True(new List<int> { 4, 3, 11 }.ListEqual(answer));
        Assert.False(new List<int> { 3, 4, 11 }.ListEqual(answer));
        Assert.False(new List<int> { 4, 3 }.ListEqual(answer));
        Assert.False(MyExtention.ListEqual(new List<string> { "右", "左" }, new List<string> { "右", "左", "左" }));
    }

    [Fact]
    public void CoroutineCommonWaitsItsTimeAndOutlivesASceneLoad()
    {
        int frames = 0, seconds = 0;
        CoroutineCommon.CallWaitForOneFrame(() => frames++);
        CoroutineCommon.CallWaitForSeconds(0.1f, () => seconds++);
        Assert.Equal(0, frames);
        Engine.Step();
        Assert.Equal(1, frames);
        Engine.LoadScene("Elsewhere");
        Engine.Step(3);
        Assert.Equal(0, seconds);
        Engine.Step(2);
        Assert.Equal(1, seconds);
    }

    [Fact]
    public void ObjectPoolReusesAReleasedInstanceAndForgetsDestroyedOnes()
    {
        GameObject prefab = null;
        Engine.Build(() => prefab = Engine.Prefab("TapEffect"));
        var first = ObjectPool.GetGameObject(prefab);
        var second = ObjectPool.GetGameObject(prefab);
        Assert.NotSame(first, second);
        Assert.True(first.activeSelf);
        ObjectPool.ReleaseGameObject(first, false);
        Assert.False(first.activeSelf);
        Assert.Same(first, ObjectPool.GetGameObject(prefab));

        Engine.LoadScene("Next");
        ObjectPool.PoolCheck();
        var fresh = ObjectPool.GetGameObject(prefab);
        Assert.True(fresh != null && fresh.activeSelf);
        Assert.NotSame(first, fresh);
    }
}
