using System.Linq;
using UnityEngine;
using Xunit;

public class Stages01To05Tests : StageTest
{
    [Fact]
    public void Stage01TheCoatHangerPartOpensTheDrawerAndItsKeyTheWallClock()
    {
        Enter(1);
        var tutorial = FindObject("Tutorial");
        Assert.Equal(7, ReadAll().Length);
        Assert.True(FindObject("ToolbarArrow2").activeSelf && FindObject("TutorialBody2").activeSelf);
        Assert.Equal("準備ができたら探索を始めましょう。", ReadAll().Last());
        Assert.Equal(new[] { "それじゃあ、健闘を祈るよ。" }, ReadAll());
        Assert.False(FindObject("TutorialBody2").activeSelf);

        // Without its handles the left drawer does not open, and the clock is locked.
        var drawer = Stage("左の引き出し");
        var opened = Stage("左の引き出し(開)");
        opened.SetActive(false);
        Do("OnGuestRoomShelfLeftDrawer", drawer, opened);
        Assert.Equal(new[] { "引き出しには取っ手がない。" }, ReadAll());
        Do("OnGuestRoomWallClock");
        Assert.Equal(new[] { "柱時計には鍵がかかっている。" }, ReadAll());
        Assert.False(StageClear.Instance.IsActive);

        Do("OnParts");
        Assert.False(Stage("応接室のパーツ").activeSelf);
        Assert.Equal(new[] { "コート掛けの先が外れた。\n何かの部品のようだ。" }, ReadAll());
        Assert.True(Has("item(parts)"));
        Assert.Equal("UpShelfParts", UpScreenGroup.Instance.NowUpScreenName);
        CloseUps();

        Select("item(parts)");
        Do("OnGuestRoomShelfLeftDrawer", drawer, opened);
        Assert.Equal(new[] { "部品が引き出しの取っ手にぴったりはまった。" }, ReadAll());
        Assert.False(Has("item(parts)"));
        Assert.True(Stage("棚_左の引き出しの取手").activeSelf);

        Do("OnGuestRoomShelfLeftDrawer", drawer, opened);
        Assert.True(opened.activeSelf && !drawer.activeSelf);
        Assert.True(Stage("柱時計の鍵").activeSelf);
        Do("OnWallClockKey");
        Assert.Equal(new[] { "引き出しの中に鍵があった。" }, ReadAll());
        Assert.False(Stage("柱時計の鍵").activeSelf);
        CloseUps();

        Select("item(clockkey)");
        Do("OnGuestRoomWallClock");
        Clears(1, "鍵を柱時計に差し込むと\n扉が静かに開いた。");
    }

    [Fact]
    public void Stage02TheSwungPendulumGivesTheRecordAndTheClockHandsOpenToTheSpring()
    {
        Enter(2);
        ReadAll();
        Do("OnGuestRoomWallClock");
        Do("OnUpRecord");
        Assert.False(Has("item(record)"));

        // Tilted to the right, the device swings the pendulum until the record can be taken.
        Engine.Acceleration = new Vector3(0.7f, -0.7f, 0);
        Engine.Run(1f);
        Assert.Equal(-12f, Up("アップ柱時計振り子").transform.localEulerAngles.z - 360f, 1);
        Do("OnUpRecord");
        Assert.Equal(new[] { "振り子の奥からレコードが出てきた。" }, ReadAll());
        Assert.False(Up("アップ柱時計レコード").activeSelf);
        CloseUps();
        Engine.Acceleration = new Vector3(0, -1, 0);

        Do("OnGuestRoomRecordPlayer");
        Select("item(record)");
        Do("OnUpRecordPlayer");
        Assert.True(Stage("レコードオブジェ").activeSelf);
        Assert.False(Has("item(record)"));
        CloseUps();

        Do("OnGuestRoomWallClock");
        Do("OnUpWallClockBord");
        Assert.Equal("UpGuestRoomClock", UpScreenGroup.Instance.NowUpScreenName);
        Do("OnUpClockSecond");
        Engine.Step(10);
        Assert.False(Up("アップ時計ギア開いた").activeSelf);
        for (int i = 0; i < 4; i++) Do("OnUpClockHour");
        for (int i = 0; i < 6; i++) Do("OnUpClockMinute");
        Do("OnUpClockSecond");
        RunUntil(() => Up("アップ時計ギア開いた").activeSelf, what: "the clock to open");
        Assert.Equal("UpGuestRoomWallClock", UpScreenGroup.Instance.NowUpScreenName);

        Do("OnUpSpring");
        Assert.True(Has("item(spring)"));
        Clears(2, "時計の中にぜんまいがあった。");
    }

    [Fact]
    public void Stage03TheWoundBearShowsTheArrowsThatOpenTheDrawerToTheSilverKey()
    {
        Enter(3);
        ReadAll();
        Assert.True(Has("item(spring)"));
        Do("OnGuestRoomTeddyBear");
        Do("OnUpTeddyBearBack");
        Assert.Equal(new[] { "テディベアの背中に縫い目がある。" }, ReadAll());
        Select("item(spring)");
        Do("OnUpTeddyBearBack");
        Assert.True(Up("アップテディベアゼンマイ").activeSelf);
        Assert.False(Has("item(spring)"));

        Do("OnUpTeddyBearBack");
        var bear = Up("アップテディベア表");
        Assert.False(bear.GetComponent<Collider2D>().enabled);
        RunUntil(() => bear.GetComponent<Animator>().PlayedState == "瞬き", what: "the bear to blink");
        Up("左まぶた").SetActive(true);
        bear.GetComponent<AddEventDelegate>().StartEvent();
        Assert.False(Up("左まぶた").activeSelf);
        Assert.True(bear.GetComponent<Collider2D>().enabled);
        CloseUps();

        var drawer = Stage("右の引き出し");
        var opened = Stage("右の引き出し(開)");
        opened.SetActive(false);
        Do("OnGuestRoomShelfRightDrawer", drawer, opened);
        Assert.Equal("UpGuestRoomShelfRightDrawer", UpScreenGroup.Instance.NowUpScreenName);
        foreach (var arrow in "右右左左右") Do(arrow == '右' ? "OnUpSt3ShelfRightArrow" : "OnUpSt3ShelfLeftArrow");
        Assert.Equal(new[] { "違うようだ。" }, ReadAll());
        Assert.False(Session.GetBoolean("引き出し正解"));
        foreach (var arrow in "右左左右右") Do(arrow == '右' ? "OnUpSt3ShelfRightArrow" : "OnUpSt3ShelfLeftArrow");
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        Assert.False(UpScreenGroup.Instance.IsUp);

        Do("OnGuestRoomShelfRightDrawer", drawer, opened);
        Assert.True(opened.activeSelf);
        Assert.True(Stage("銀の鍵").activeSelf);
        Do("OnSt3SliverKey");
        Assert.True(Has("item(silver_key)"));
        Clears(3, "銀色の鍵を見つけた。");
    }
}
