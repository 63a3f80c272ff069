/*
 * Enters stage 2 and checks the setup done as its scene starts, then reads its opening text.
 * IsObjColl is set and the bottom tool bar is hidden while the text is up, and both turn back once
 * it closes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageEntryTests : StageTest
{
    [Fact]
    public void EnteringAStageSetsItUpAndItsOpeningTextUnblocksTapsWhenClosed()
    {
        Enter(2);
        Assert.Equal(1, GameExtention.SceneManager.NowSceneID);
        Assert.IsType<GameManager02>(Manager);
        Assert.Equal("家の応接室", StageGroup.Instance.Location);
        Assert.True(StageGroup.GetStage("家", "応接室").activeSelf);
        Assert.False(StageGroup.GetStage("家", "書斎").activeSelf);
        Assert.Equal("02", UIManager.Instance.GetToolBar.GetTop.StageNumberLabel);
        Assert.True(StageGroup.Instance.IsObjColl);
        Assert.False(UIManager.Instance.GetToolBar.GetBottom.IsActive);
        // SetEquals ignores order, so only the two banner names are checked.
        Assert.True(Ads.Banners.SetEquals(new[] { "上段バナー", "下段バナー" }));

        var lines = ReadAll();
        Assert.Equal(new[] { "二問目は同じ応接室から。", "時計の様子に注目してみて。" }, lines);
        Assert.False(Text.IsActive);
        Assert.False(StageGroup.Instance.IsObjColl);
        Assert.True(UIManager.Instance.GetToolBar.GetBottom.IsActive);
    }
}
