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
    public void ListEqualComparesPositionByPositionWhereBothListsHaveItems()
    {
        var answer = new List<int> { 4, 0, 1 };
        Assert.True(new List<int> { 4, 0, 1 }.ListEqual(answer));
        Assert.False(new List<int> { 0, 4, 1 }.ListEqual(answer));
        // An owl's five step counts, of which three owls move, against its three answers.
        Assert.True(new List<int> { 4, 0, 1, 0, 0 }.ListEqual(answer));
        Assert.False(new List<int> { -1 }.ListEqual(new List<int> { 7, 2 }));
        Assert.False(MyExtention.ListEqual(new List<string> { "8", "0", "1" }, new List<string> { "8", "0", "0" }));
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
