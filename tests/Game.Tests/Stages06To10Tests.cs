/*
 * Plays stages 6 to 10 in the same way as the earlier stages: manager methods are called by name,
 * texts are read with ReadAll and each stage ends in Clears. Item close-ups here are opened with
 * OpenItem, which taps an item's box twice. Stages start with items handed out earlier; for
 * example, stage 7 selects the match.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Stages06To10Tests : StageTest
{
    /// <summary>Two taps on the box holding the item: the first selects it, the second opens its close-up.</summary>
    static void OpenItem(string item)
    {
        var box = Boxes.First(b => b.IsItem && b.ItemName == item);
        // If the box's frame is already active, the selecting tap is skipped and only the opening
        // tap is made.
        if (!box.IsActiveFrame) box.OnItem();
        box.OnItem();
    }

    [Fact]
    public void Stage06TheBooksInOrderFreeTheDummyBookAndItsMatch()
    {
        Enter(6);
        ReadAll();
        // The two memos are taken in turn, and combining them in the item close-up leaves only the
        // third maze item, with the first two used up.
        Do("St6_OnMemo1");
        Assert.Equal(new[] { "左の本棚にメモが挟まっていた。" }, ReadAll());
        Do("St6_OnMemo2");
        Assert.Equal(new[] { "本棚から透ける紙のメモが出てきた。" }, ReadAll());
        Do("St6_OnUpItemMemo");
        Assert.Equal(new[] { "二枚のメモを重ねると\n迷路の道が浮かび上がった。" }, ReadAll());
        Assert.True(Has("item(maze)3") && !Has("item(maze)") && !Has("item(maze)2"));
        CloseUps();

        // Raising a book and tapping another swaps them; red and green, then pink and red, give the order.
        Do("St6_OnApartBooks");
        Do("St6_OnUpRedBook");
        Assert.True(Up("赤い本(アップ)").GetComponent<TweenPosition>().enabled);
        Do("St6_OnUpGreenBook");
        Assert.False(Stage("書斎の左本棚_本1引き抜く").activeSelf);
        Do("St6_OnUpPinkBook");
        Do("St6_OnUpRedBook");
        Assert.Equal(new[] { "本を並べ替えると奥で音がした。" }, ReadAll());
        Assert.True(Stage("書斎の左本棚_本1引き抜く").activeSelf);
        Assert.False(Stage("書斎のバラバラ本").activeSelf);
        Assert.False(UpScreenGroup.Instance.IsUp);

        // The dummy book slides the match out, and the match is then taken.
        Do("St6_DummyBook");
        Assert.True(Up("アイテム(マッチ)").GetComponent<TweenPosition>().enabled);
        Do("St6_OnUpMatch");
        Assert.True(Has("item(match)"));
        Clears(6, "マッチを手に入れた。");
    }

    [Fact]
    public void Stage07TheDishHeatedOnTheLitStoveShowsTheCodeOfTheBox()
    {
        Enter(7);
        ReadAll();
        // The stove stays unlit until the match is selected; once lit, the fire shows both in the
        // room and in the close-up.
        Do("OnStudyRoomStaub");
        Do("OnUpStudyRoomStaubFireText");
        Assert.Equal(new[] { "ストーブの火は消えている。" }, ReadAll());
        Select("item(match)");
        Do("OnUpStudyRoomStaubFireText");
        Assert.Equal(new[] { "ストーブに火がついた。" }, ReadAll());
        Assert.True(Stage("書斎のストーブ火").activeSelf && Up("書斎のストーブ火着いてる").activeSelf);
        CloseUps();

        Do("St7_OnGuestRoomShelfDish");
        Assert.Equal(new[] { "雪の印が描かれた絵皿だ。" }, ReadAll());
        CloseUps();
        Do("OnStudyRoomStaub");
        Select("item(snow_dish)");
        // The placed dish shows at once. The text comes only after 1.1 seconds of simulated time,
        // and the second dish item is then held.
        Do("OnUpStudyRoomStaubFire");
        Assert.True(Up("置いた皿(アップ)").activeSelf);
        Engine.Run(1.1f);
        Assert.Equal(new[] { "絵皿をストーブに乗せた。" }, ReadAll());
        Assert.True(Has("item(snow_dish)2") && Up("雪印の皿変化後(アップ)").activeSelf);
        CloseUps();

        var drawer = Stage("机の引き出し");
        var opened = Stage("机の引き出し(開)");
        opened.SetActive(false);
        Do("OnStudyRoomDeskDrawer", drawer, opened);
        // The digits name the drawer's snow buttons: 625341 is wrong, and 625314, with the last
        // two digits swapped, is right.
        foreach (var digit in "625341") Do("St7_OnUpDeskDrawerSnow" + digit);
        Assert.Equal(new[] { "違うようだ。" }, ReadAll());
        foreach (var digit in "625314") Do("St7_OnUpDeskDrawerSnow" + digit);
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        CloseUps();
        // Once the code is solved, the drawer opens and the lock box slides in.
        Do("OnStudyRoomDeskDrawer", drawer, opened);
        Assert.True(opened.activeSelf);
        Assert.True(Stage("鍵付き箱").GetComponent<TweenPosition>().enabled);
        Do("St7_OnLockBox");
        Assert.True(Has("item(feather_box)"));
        Clears(7, "羽根の絵が描かれた箱を手に入れた。");
    }

    [Fact]
    public void Stage08TheHatsFeatherUnlocksTheFeatherBoxToItsLeadWeight()
    {
        Enter(8);
        ReadAll();
        // Stage 8 starts with the study stove fire shown.
        Assert.True(Stage("書斎のストーブ火").activeSelf);
        Do("OnGuestRoomHat");
        Assert.Equal("UpGuestRoomHat", UpScreenGroup.Instance.NowUpScreenName);
        // Pulling out the feather leaves the featherless hat in the room.
        Do("St8_OnUpItemFeather");
        Assert.Equal(new[] { "帽子から羽根を抜き取った。" }, ReadAll());
        Assert.True(Has("item(feather)") && Stage("羽なし帽子").activeSelf);
        CloseUps();

        OpenItem("item(feather_box)");
        Assert.Equal("UpItemLockBox", UpScreenGroup.Instance.NowUpScreenName);
        // The feather box's lid takes no taps until the selected feather unlocks the box, which
        // uses the feather up.
        Assert.False(Up("鍵付き箱ふた(閉してる)").GetComponent<Collider2D>().enabled);
        Do("St8_OnUpLockBox");
        Assert.Equal(new[] { "鍵がかかっている。" }, ReadAll());
        Select("item(feather)");
        Do("St8_OnUpLockBox");
        Assert.Equal(new[] { "開いたようだ。" }, ReadAll());
        Assert.False(Has("item(feather)"));
        Assert.True(Up("鍵付き箱ふた(閉してる)").GetComponent<Collider2D>().enabled);
        // Opening the lid slides the lead weight in. Taking the weight gives lead 1 and removes
        // the feather box.
        Do("St8_OnUpBoxLidSwitch");
        Assert.True(Up("鍵付き箱ふた(開いてる)").activeSelf);
        Assert.True(Up("St8_鉛の重り").GetComponent<TweenPosition>().enabled);
        Do("St8_OnUpItemLead");
        Assert.True(Has("item(lead)1") && !Has("item(feather_box)"));
        Clears(8, "箱の中に鉛の玉が入っていた。");
    }

    [Fact]
    public void Stage09TheWobblingStepScaresTheMouseFromItsNestWhereThePokerReachesTheLead()
    {
        Enter(9);
        ReadAll();
        // This first poker tap only describes the poker; the same tap later takes it.
        Do("OnStudyRoomPoker");
        Assert.Equal(new[] { "ストーブ用の火かき棒だ。" }, ReadAll());

        Do("OnStudyRoomStep");
        Assert.Equal(new[] { "踏み台に乗れば上まで届きそうだ。" }, ReadAll());
        var step = Up("書斎の踏み台");
        // The first tap on the step disables its collider while the step wobbles, so the second
        // tap has to wait before it brings out the mouse.
        Do("OnUpStudyRoomStep");
        Assert.False(step.GetComponent<Collider2D>().enabled);
        RunUntil(() => step.GetComponent<Collider2D>().enabled, what: "the step to stop wobbling");
        Do("OnUpStudyRoomStep");
        // The mouse text comes after some frames. Reading it closes the close-up and leaves the
        // mouse object active with IsObjColl set.
        RunUntil(() => Text.IsActive, what: "the mouse");
        Assert.True(Up("ネズミ(アップ)").activeSelf);
        Assert.Equal(new[] { "ねずみが逃げていった。" }, ReadAll());
        Assert.False(UpScreenGroup.Instance.IsUp);
        Assert.True(Stage("ネズミオブジェクト").activeSelf);
        Assert.True(StageGroup.Instance.IsObjColl);

        // The mouse's run ends in its animation event.
        Do("St9_MouseMoveFinish");
        Engine.Step();
        Assert.False(StageGroup.Instance.IsObjColl);
        Do("St9_OnMouseNest");
        Assert.Equal("UpMouseNest", UpScreenGroup.Instance.NowUpScreenName);
        // Without the poker the lead is out of reach, and only the reach text is shown.
        Do("St9_OnUpItemLead");
        Assert.Equal(new[] { "巣の奥に何かある。\n手が届かない。" }, ReadAll());
        CloseUps();

        Do("OnStudyRoomPoker");
        Assert.Equal(new[] { "火かき棒を手に入れた。" }, ReadAll());
        Assert.False(Stage("書斎の火かき棒").activeSelf);
        CloseUps();
        Do("St9_OnMouseNest");
        Select("item(poker)");
        // With the poker selected, the nest gives lead 2 and uses up the poker.
        Do("St9_OnUpItemLead");
        Assert.True(Has("item(lead)2") && !Has("item(poker)"));
        Clears(9, "火かき棒で奥の鉛玉を引き寄せた。");
    }

    [Fact]
    public void Stage10TheClockHandFromTheSilverBoxGivesTheLeadsThatWeighTheDeerAndMoveTheShelf()
    {
        Enter(10);
        ReadAll();
        Do("OnStudyRoomStaub");
        // The stove tap shows only a text until the poker is selected; with the poker, it takes
        // out what is inside.
        Do("OnUpStudyRoomStaubFireText");
        Assert.Equal(new[] { "ストーブの奥に何か見える。" }, ReadAll());
        Select("item(poker)");
        Do("OnUpStudyRoomStaubFireText");
        Assert.Equal(new[] { "火かき棒で中の物を取り出した。" }, ReadAll());
        CloseUps();

        OpenItem("item(sv_box)");
        // The silver box stays locked until the silver key is selected. Opening its lid shows the
        // clock hand, which is taken as the hour item, and the box item is removed.
        Do("St10_OnUpItemSilverBox");
        Assert.Equal(new[] { "鍵がかかっている。" }, ReadAll());
        Select("item(silver_key)");
        Do("St10_OnUpItemSilverBox");
        Assert.Equal(new[] { "開いたようだ。" }, ReadAll());
        Do("St10_OnUpItemSilverBoxLid");
        Assert.True(Up("銀の箱開いてる(アップ)").activeSelf);
        Do("St10_OnUpItemClockNeedle");
        Assert.Equal(new[] { "金色の部品を手に入れた。" }, ReadAll());
        Assert.True(Has("item(hour)") && !Has("item(sv_box)"));
        CloseUps();

        Do("OnStudyRoomStandClock");
        Do("St10_OnUpStandClock");
        Select("item(hour)");
        // Fitting the hour hand to the stand clock shows the hand and its button.
        Do("St10_OnUpStandClockBord");
        Assert.True(Up("置き時計の時針(アップ)").activeSelf && Up("時針ボタン").activeSelf);
        // Two minute taps and six hour taps leave the clock shut even after a second; a seventh
        // hour tap opens it.
        for (int i = 0; i < 2; i++) Do("St10_OnUpClockMinute");
        for (int i = 0; i < 6; i++) Do("St10_OnUpClockHour");
        Engine.Run(1f);
        Assert.False(Up("書斎の置き時計開いてる(アップ)").activeSelf);
        Do("St10_OnUpClockHour");
        RunUntil(() => Up("書斎の置き時計開いてる(アップ)").activeSelf, what: "the clock to open");
        Assert.Equal("UpStudyRoomStandClock", UpScreenGroup.Instance.NowUpScreenName);
        // The lead from the clock joins leads 1 and 2 into one leads item.
        Do("St10_OnUpItemLead");
        Assert.Equal(new[] { "置き時計から鉛玉を取り出した。鉛玉が二つそろった。" }, ReadAll());
        Assert.True(Has("item(leads)") && !Has("item(lead)1") && !Has("item(lead)2"));
        CloseUps();

        // The left move button returns to the guest room, where the leads placed on the deer move
        // the shelf. Clears gets no closing texts here, so only the applause line is read.
        Engine.Click(FindObject("LeftMove"));
        Assert.True(StageGroup.GetStage("家", "応接室").activeSelf);
        Do("OnGuestRoomDeer");
        Select("item(leads)");
        Do("OnUpGuestRoomDeer");
        RunUntil(() => Stage("応接室の棚").GetComponent<TweenPosition>().enabled, what: "the shelf to move");
        Assert.True(Stage("鹿重り有り").activeSelf && !Stage("鹿重り無し").activeSelf);
        Clears(10);
    }
}
