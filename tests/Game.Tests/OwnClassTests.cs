/*
 * Checks, each in isolation, the small helpers that play rests on: session flags, transform walks,
 * list comparison, coroutine timing, object pooling, typed text, shake detection, owl paths, the
 * object liner and stage locations. Object trees are built inside Engine.Build, and private fields
 * are filled by name through Engine.Set. Frames advance only where a test calls Engine.Step or
 * Engine.Run, so each wait is checked frame by frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules of the game's own helper classes that play rests on.</summary>
public class OwnClassTests : GameTest
{
    [Fact]
    public void SessionFlagsFallBackToTheirDefaultAndAllDeleteForgetsThem()
    {
        // An unset key returns the default passed in, or false when none is given. Once set, the
        // stored value wins even when it is false.
        Assert.False(Session.GetBoolean("クリア"));
        Assert.True(Session.GetBoolean("クリア", true));
        Session.SetBoolean("クリア", false);
        Assert.True(Session.HasKey("クリア"));
        Assert.False(Session.GetBoolean("クリア", true));
        Session.SetBoolean("item(spring)", true);
        // AllDelete removes the keys themselves, not just their values, so HasKey turns false
        // afterwards.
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
        // The tree is root with a, inactive b and c, plus a1 under a and b1 under b. The walk
        // lists each child before its own children and never lists root. Without true, b is
        // skipped together with b1, while a1 still appears under active a.
        Assert.Equal(new[] { "a", "a1", "b", "b1", "c" }, root.transform.GetAllChildren(true).Select(t => t.name));
        Assert.Equal(new[] { "a", "a1", "c" }, root.transform.GetAllChildren().Select(t => t.name));
        // The generic form keeps only objects carrying the component, here the single label c.
        Assert.Equal(new[] { "c" }, root.GetAllChildren<UILabel>().Select(l => l.name));
        // Only direct children are listed, so a1 and b1 are absent, but inactive b is included.
        Assert.Equal(new[] { "a", "b", "c" }, root.transform.GetChildComponents<Transform>().Select(t => t.name));
    }

    [Fact]
    public void ListEqualComparesPositionByPositionWhereBothListsHaveItems()
    {
        var answer = new List<int> { 4, 0, 1 };
        Assert.True(new List<int> { 4, 0, 1 }.ListEqual(answer));
        // The same items in another order fail, since comparison is by position.
        Assert.False(new List<int> { 0, 4, 1 }.ListEqual(answer));
        // An owl's five step counts, of which three owls move, against its three answers.
        Assert.True(new List<int> { 4, 0, 1, 0, 0 }.ListEqual(answer));
        // Here {-1} against {7, 2} already differs at position 0. In the line above, only the
        // first three of five counts are compared: 4=4, 0=0, 1=1.
        Assert.False(new List<int> { -1 }.ListEqual(new List<int> { 7, 2 }));
        // Strings work too, through the plain static call. The third place, 1 against 0, makes it
        // false.
        Assert.False(MyExtention.ListEqual(new List<string> { "8", "0", "1" }, new List<string> { "8", "0", "0" }));
    }

    [Fact]
    public void CoroutineCommonWaitsItsTimeAndOutlivesASceneLoad()
    {
        int frames = 0, seconds = 0;
        CoroutineCommon.CallWaitForOneFrame(() => frames++);
        CoroutineCommon.CallWaitForSeconds(0.1f, () => seconds++);
        // Neither callback runs in the frame it was scheduled; one step runs the one-frame wait.
        Assert.Equal(0, frames);
        Engine.Step();
        Assert.Equal(1, frames);
        // A scene load in between does not cancel the timed wait: it has not fired after three
        // steps and has after two more.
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
        // A released instance is deactivated and handed back by the next get, instead of a new
        // one.
        ObjectPool.ReleaseGameObject(first, false);
        Assert.False(first.activeSelf);
        Assert.Same(first, ObjectPool.GetGameObject(prefab));

        // After a scene load, PoolCheck lets the next get return a new active instance rather than
        // the earlier reference.
        Engine.LoadScene("Next");
        ObjectPool.PoolCheck();
        var fresh = ObjectPool.GetGameObject(prefab);
        Assert.True(fresh != null && fresh.activeSelf);
        Assert.NotSame(first, fresh);
    }

    [Fact]
    public void TypedTextStartsOnAClearedLabelAfterTheSkipButtonWasPressedOnAFinishedText()
    {
        var send = new TextSend();
        Engine.Build(() =>
        {
            // The TextSend is built bare, with its window and label wired by field name.
            Engine.Set(send, "textwindow", Make.Obj("Window", null, false));
            Engine.Set(send, "text_label", Make.Obj<UILabel>("Label"));
        });
        int done = 0;
        CoroutineCommon.Start(send.SetText("前の文", true, () => done++, 0f, 0f, active: true));
        Engine.Run(1);
        // The skip button is pressed after the first text has fully shown. The second text must
        // still end with exactly its own words, and each completion callback runs once.
        send.SetTextButton(null);
        CoroutineCommon.Start(send.SetText("次の文", true, () => done++, 0f, 0f, active: true));
        Engine.Run(1);
        Assert.Equal("次の文", send.TextLabel);
        Assert.Equal(2, done);
    }

    [Fact]
    public void AShakeIsReportedOnceItsQuietTimePasses()
    {
        GameExtention.Shake.Init(0.02f, 0.5f, 0.6f);
        var reported = false;
        // The y acceleration goes up, then down, then rests for three frames; reports are
        // collected across all five frames.
        foreach (var y in new[] { 1f, -1f, 0f, 0f, 0f })
        {
            Engine.Acceleration = new Vector3(0, y, 0);
            Engine.Step();
            reported |= GameExtention.Shake.Update();
        }
        Assert.True(reported);
        Assert.Equal(1, GameExtention.Shake.ShakeDir);
        Assert.Equal(1, GameExtention.Shake.ShakeCount);
    }

    [Fact]
    public void AnOwlTurnsBackAtTheLastPointOfItsOwnGroup()
    {
        Transform owls = null, points = null;
        Engine.Build(() =>
        {
            owls = Make.Obj("Owls").transform;
            Make.Obj("Owl", owls.gameObject);
            points = Make.Obj("Points").transform;
            foreach (var n in new[] { "点1", "点位置", "点2", "点3", "点4" }) Make.Obj(n, points.gameObject);
        });
        var owl = new GameExtention.OwlObj(owls, owls, owls.GetAllChildren(), points, points, points.GetAllChildren());
        // Five points sit under one parent. Starting from point 0, four calls go 1, 2, 3 and then
        // back to 2, turning at index 3 instead of running on to index 4.
        Assert.Equal(new[] { 1, 2, 3, 2 }, new[] { owl.NextPoint(0), owl.NextPoint(0), owl.NextPoint(0), owl.NextPoint(0) });
    }

    [Fact]
    public void AnObjectLinerWithNoDurationSnapsToItsTargetAndRunsItsEvent()
    {
        int done = 0;
        GameObject liner = null;
        Engine.Build(() =>
        {
            var target = Make.Obj("Target");
            target.transform.position = new Vector3(3, 0, 0);
            liner = Make.Obj("Liner", null, false);
            liner.AddComponent<AddEventDelegate>().AddEvent(() => done++);
            Engine.Set(liner.AddComponent<ObjectLiner>(), "target_obj", target.transform);
        });
        // With no duration set, activation places the liner on the target within the same call and
        // fires its event once.
        liner.SetActive(true);
        Assert.Equal(new Vector3(3, 0, 0), liner.transform.position);
        Assert.Equal(1, done);
    }

    [Fact]
    public void StageGroupLocationsHoldTheListIndicesOfTheirStages()
    {
        StageGroup group = null;
        Engine.Build(() =>
        {
            group = Make.Obj<StageGroup>("StageGroup");
            Make.Obj("ObjColl", group.gameObject).tag = "ObjColl";
            foreach (var (name, location) in new[] { ("1", "A"), ("2", "B"), ("3", "A") })
                Engine.Set(Make.Obj<StageEventGroup>(name, group.gameObject), "_location", location);
        });
        // Stages 1 and 3 share location A, so A maps to list indices 0 and 2, and B maps to index
        // 1.
        Assert.Equal(new[] { 0, 2 }, group.LocationList["A"]);
        Assert.Equal(new[] { 1 }, group.LocationList["B"]);
    }
}
