/*
 * Plays stages 1 to 5 through. Later stages start with items that earlier stages hand out; for
 * example, stage 3 finds the spring already held. Puzzle steps call the stage manager's methods by
 * name with Do, as the scenes' EventDelegates would. Results are read from the texts shown, the
 * items held, which objects are active and the close-up on screen. Each test ends in Clears, which
 * checks the closing texts, the applause line, the next stage's unlock and the clear log.
 */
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
        // Stage 1 opens with a seven-line tutorial. The next text shows the second tool bar arrow
        // and tutorial body and ends on the line that starts the search.
        Assert.Equal(7, ReadAll().Length);
        Assert.True(FindObject("ToolbarArrow2").activeSelf && FindObject("TutorialBody2").activeSelf);
        Assert.Equal("準備ができたら探索を始めましょう。", ReadAll().Last());
        // The third text ends the tutorial and hides its second body.
        Assert.Equal(new[] { "それじゃあ、健闘を祈るよ。" }, ReadAll());
        Assert.False(FindObject("TutorialBody2").activeSelf);

        // Without its handles the left drawer does not open, and the clock is locked.
        var drawer = Stage("左の引き出し");
        var opened = Stage("左の引き出し(開)");
        // The open drawer is hidden first, so that its activation later shows that the drawer
        // opened.
        opened.SetActive(false);
        // With no parts held, the drawer tap gives the no-handle text and the clock tap gives the
        // locked text; neither clears the stage.
        Do("OnGuestRoomShelfLeftDrawer", drawer, opened);
        Assert.Equal(new[] { "引き出しには取っ手がない。" }, ReadAll());
        Do("OnGuestRoomWallClock");
        Assert.Equal(new[] { "柱時計には鍵がかかっている。" }, ReadAll());
        Assert.False(StageClear.Instance.IsActive);

        // Taking the parts hides them from the room, adds the item and leaves the shelf close-up
        // open, which CloseUps then shuts.
        Do("OnParts");
        Assert.False(Stage("応接室のパーツ").activeSelf);
        Assert.Equal(new[] { "コート掛けの先が外れた。\n何かの部品のようだ。" }, ReadAll());
        Assert.True(Has("item(parts)"));
        Assert.Equal("UpShelfParts", UpScreenGroup.Instance.NowUpScreenName);
        CloseUps();

        Select("item(parts)");
        // With the parts selected, the first drawer tap fits the handle and uses up the item; only
        // the second tap opens the drawer and shows the key.
        Do("OnGuestRoomShelfLeftDrawer", drawer, opened);
        Assert.Equal(new[] { "部品が引き出しの取っ手にぴったりはまった。" }, ReadAll());
        Assert.False(Has("item(parts)"));
        Assert.True(Stage("棚_左の引き出しの取手").activeSelf);

        Do("OnGuestRoomShelfLeftDrawer", drawer, opened);
        Assert.True(opened.activeSelf && !drawer.activeSelf);
        Assert.True(Stage("柱時計の鍵").activeSelf);
        // Taking the key removes it from the drawer. Selecting the key and tapping the clock then
        // ends the stage.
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
        // Before the pendulum swings, tapping the record gives no item.
        Do("OnUpRecord");
        Assert.False(Has("item(record)"));

        // Tilted to the right, the device swings the pendulum until the record can be taken.
        Engine.Acceleration = new Vector3(0.7f, -0.7f, 0);
        // One second of simulated time at this tilt leaves the pendulum at about -12 degrees.
        // localEulerAngles reports that angle as about 348, so 360 is taken off before the
        // comparison to one decimal place.
        Engine.Run(1f);
        Assert.Equal(-12f, Up("アップ柱時計振り子").transform.localEulerAngles.z - 360f, 1);
        Do("OnUpRecord");
        Assert.Equal(new[] { "振り子の奥からレコードが出てきた。" }, ReadAll());
        Assert.False(Up("アップ柱時計レコード").activeSelf);
        CloseUps();
        // Acceleration is put back to straight down before the rest of the stage.
        Engine.Acceleration = new Vector3(0, -1, 0);

        Do("OnGuestRoomRecordPlayer");
        Select("item(record)");
        // The record, selected in the player's close-up, is placed on the player and used up.
        Do("OnUpRecordPlayer");
        Assert.True(Stage("レコードオブジェ").activeSelf);
        Assert.False(Has("item(record)"));
        CloseUps();

        Do("OnGuestRoomWallClock");
        Do("OnUpWallClockBord");
        Assert.Equal("UpGuestRoomClock", UpScreenGroup.Instance.NowUpScreenName);
        // A tap on the second hand with the hands unset does not open the gear, even after ten
        // frames.
        Do("OnUpClockSecond");
        Engine.Step(10);
        Assert.False(Up("アップ時計ギア開いた").activeSelf);
        // Four hour taps and six minute taps, followed by a second-hand tap, open the clock. The
        // open gear appears only after some frames, and the view then moves to the wall clock
        // close-up.
        for (int i = 0; i < 4; i++) Do("OnUpClockHour");
        for (int i = 0; i < 6; i++) Do("OnUpClockMinute");
        Do("OnUpClockSecond");
        RunUntil(() => Up("アップ時計ギア開いた").activeSelf, what: "the clock to open");
        Assert.True(Session.GetBoolean("時計正解"));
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
        // With nothing selected, tapping the bear's back gives the seam text; with the spring
        // selected, the tap fits the spring and uses it up.
        Do("OnGuestRoomTeddyBear");
        Do("OnUpTeddyBearBack");
        Assert.Equal(new[] { "テディベアの背中に縫い目がある。" }, ReadAll());
        Select("item(spring)");
        Do("OnUpTeddyBearBack");
        Assert.True(Up("アップテディベアゼンマイ").activeSelf);
        Assert.False(Has("item(spring)"));

        // A third tap on the back disables the bear's collider until its blink state plays.
        Do("OnUpTeddyBearBack");
        var bear = Up("アップテディベア表");
        Assert.False(bear.GetComponent<Collider2D>().enabled);
        RunUntil(() => bear.GetComponent<Animator>().PlayedState == "瞬き", what: "the bear to blink");
        // The blink's animation event is fired by hand with StartEvent. It hides the left eyelid,
        // which is set active first so the hiding can be seen, and it gives the bear back its
        // collider.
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
        // Each string spells an arrow sequence. Right, right, left, left, right gives the wrong
        // text; right, left, left, right, right gives the correct text and closes the close-up.
        foreach (var arrow in "右右左左右") Do(arrow == '右' ? "OnUpSt3ShelfRightArrow" : "OnUpSt3ShelfLeftArrow");
        Assert.Equal(new[] { "違うようだ。" }, ReadAll());
        Assert.False(Session.GetBoolean("引き出し正解"));
        foreach (var arrow in "右左左右右") Do(arrow == '右' ? "OnUpSt3ShelfRightArrow" : "OnUpSt3ShelfLeftArrow");
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        Assert.False(UpScreenGroup.Instance.IsUp);

        // Once the arrows are solved, the drawer opens on the first tap with the silver key
        // inside.
        Do("OnGuestRoomShelfRightDrawer", drawer, opened);
        Assert.True(opened.activeSelf);
        Assert.True(Stage("銀の鍵").activeSelf);
        Do("OnSt3SliverKey");
        Assert.True(Has("item(silver_key)"));
        Clears(3, "銀色の鍵を見つけた。");
    }

    [Fact]
    public void Stage04TheSilverKeyOpensTheShelfAndTheCupsCodeOpensTheBoxToTheMagnet()
    {
        Enter(4);
        ReadAll();
        var door = Stage("棚のガラス戸");
        var opened = Stage("棚のガラス戸(開)");
        opened.SetActive(false);
        // The glass door needs the silver key selected. Unlocking it keeps the key, and a third
        // tap opens the door.
        Do("OnGuestRoomShelfTopDoor", door, opened);
        Assert.Equal(new[] { "ガラス戸には鍵がかかっている。" }, ReadAll());
        Select("item(silver_key)");
        Do("OnGuestRoomShelfTopDoor", door, opened);
        Assert.Equal(new[] { "銀の鍵でガラス戸が開いた。" }, ReadAll());
        Assert.True(Has("item(silver_key)"));
        Do("OnGuestRoomShelfTopDoor", door, opened);
        Assert.True(opened.activeSelf);

        // Taking the tea cups adds three items, cups 1 to 3.
        Do("OnGuestRoomShelfTeaCup");
        Assert.Equal(new[] { "ティーカップを手に取った。" }, ReadAll());
        Assert.True(Has("item(cup)1") && Has("item(cup)2") && Has("item(cup)3"));
        Assert.False(Stage("棚_ティーカップ").activeSelf);
        CloseUps();

        // A held cup goes on the saucer tapped in all three views; a tap on it with no cup held takes it back.
        Do("OnGuestRoomTable");
        Select("item(cup)2");
        Do("St4_OnUpTeaSaucer3");
        Assert.False(Has("item(cup)2"));
        var cup = Up("アップティーカップ").transform.parent.GetComponentsInChildren<Transform>(true).First(t => t.name == "item(cup)2");
        Assert.Equal("ソーサー3", cup.parent.name);
        Assert.True(cup.gameObject.activeSelf);
        Assert.Equal(1, Stage("ティーカップオブジェ位置").transform.GetChild(2).childCount);
        Do("St4_OnUpTeaSaucer3");
        Assert.True(Has("item(cup)2"));
        Assert.Equal(0, Stage("ズームティーカップ位置").transform.GetChild(2).childCount);
        CloseUps();

        Do("OnGuestRoomShelfRightBox");
        Do("OnUpGuestRoomShelfRightBox");
        Assert.Equal(new[] { "鍵がかかっている。" }, ReadAll());
        // Each string spells a panel sequence by letter: B, E, F is wrong, and E, Q, R unlocks the
        // box. The box's next tap shows it open and slides the magnet in.
        foreach (var panel in "BEF") Do("St4_OnUpBoxPanel_" + panel);
        Assert.Equal(new[] { "違うようだ。" }, ReadAll());
        foreach (var panel in "EQR") Do("St4_OnUpBoxPanel_" + panel);
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        Do("OnUpGuestRoomShelfRightBox");
        Assert.True(Up("棚_右箱閉じる").activeSelf && !Up("棚_右箱開ける").activeSelf);
        Assert.True(Up("床下の磁石").GetComponent<TweenPosition>().enabled);
        Do("St4_OnUpMagnet");
        Assert.True(Has("item(magnet)"));
        Clears(4, "箱の中から磁石が出てきた。");
    }

    [Fact]
    public void Stage05TheMagnetLiftsTheLidTheHandkerchiefWipesThePaintingAndTheOwlsGiveTheKey()
    {
        Enter(5);
        ReadAll();
        var lid = Stage("応接室の床下").GetComponent<SpriteRenderer>();
        // The lid's renderer is disabled first, so that its enabling later shows the lid lifted.
        lid.enabled = false;
        Do("OnGuestRoomCarpet", Stage("カーペット"), Stage("めくれたカーペット").GetComponent<SpriteRenderer>());
        Assert.True(Stage("めくれたカーペット").activeSelf);
        // Without the magnet the lid does not open. With the magnet selected the lid lifts, and a
        // third tap opens the storage and slides the handkerchief in.
        Do("OnGuestRoomUnderFloor", lid, Stage("床下収納(開)"));
        Assert.Equal(new[] { "床下収納の蓋は重くて開かない。" }, ReadAll());
        Select("item(magnet)");
        Do("OnGuestRoomUnderFloor", lid, Stage("床下収納(開)"));
        Assert.Equal(new[] { "磁石で床下収納の蓋が持ち上がった。" }, ReadAll());
        Assert.True(lid.enabled);
        Do("OnGuestRoomUnderFloor", lid, Stage("床下収納(開)"));
        Assert.True(Stage("床下収納(開)").activeSelf);
        Assert.True(Stage("ハンカチ").GetComponent<TweenPosition>().enabled);
        Do("St5_OnUpChief");
        Assert.Equal(new[] { "ハンカチを手に入れた。\n汚れを拭けそうだ。" }, ReadAll());
        CloseUps();

        // Three swipes across the dirt with the handkerchief wipe it off.
        var dirt = Stage("応接室の絵画汚れ");
        Select("item(chief)");
        // Each swipe is a touch moved onto the dirt and then away, one frame apart. After swipe 1
        // the dirt's alpha is 1 - 1/3, about 0.667, and after swipe 2 it is about 0.333, both
        // checked to three decimals. The third swipe hides the dirt and uses up the handkerchief.
        for (int i = 1; i <= 3; i++)
        {
            Engine.Touch(dirt.transform.position, TouchPhase.Moved);
            Engine.Step();
            Engine.Touch(new Vector2(500, 500), TouchPhase.Moved);
            Engine.Step();
            if (i < 3) Assert.Equal(1f - i / 3f, dirt.GetComponent<SpriteRenderer>().color.a, 3);
        }
        Assert.False(dirt.activeSelf);
        Assert.False(Has("item(chief)"));

        Do("OnGuestRoomOwl");
        // Tapping owl 3 alone leaves the mouth shut. Four taps on owl 1 then open it, and the owl
        // object's first child ends up at the fifth owl position.
        Do("OnUpOwl3");
        Assert.False(Up("アップフクロウ口").activeSelf);
        for (int i = 0; i < 4; i++) Do("OnUpOwl1");
        Assert.Equal(new[] { "ふくろうの口が開いた。" }, ReadAll());
        Assert.True(Up("アップフクロウ口").activeSelf);
        Assert.Equal(StageGroup.GetStageObject("フクロウ位置").transform.GetChild(4).position, Stage("フクロウ(オブジェ)").transform.GetChild(0).position);
        Do("St5_OnUpStudyKey");
        Assert.True(Has("item(study_key)"));
        Clears(5, "光る物は書斎の鍵だった。");
    }
}
