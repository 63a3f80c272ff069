/*
 * Plays stages 11 to 15 end to end through the StageTest helpers. Each test drives taps and item
 * selections by handler name and asserts the texts, inventory and scene objects each step leaves.
 * Calling ReadAll straight after Enter discards the opening text, so each later ReadAll holds only
 * the messages of the step before it. Every stage ends by placing its chess piece through
 * PieceOnTheBoard, which shares the board, stairs and clear sequence. Several puzzles are given a
 * wrong input before the right one, so both the rejection and the success are asserted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Stages11To15Tests : StageTest
{
    /// <summary>The chess piece goes on the board, the stairs come down, and their third sound clears the stage.</summary>
    void PieceOnTheBoard(int stage, string item, string piece)
    {
        // Tapping the board with nothing selected must give only the missing-piece message before
        // the piece is tried.
        Do("OnPlayRoomChessBord");
        Assert.Equal(new[] { "駒が足りないチェス盤だ。" }, ReadAll());
        Select(item);
        Do("OnPlayRoomChessBord");
        // The second tap uses up the piece item, and both the board object and its zoom view must
        // then show the piece.
        Assert.False(Has(item));
        Assert.True(Stage(piece + "(オブジェ)").activeSelf && Stage(piece + "(ズーム)").activeSelf);
        // RunUntil keeps the engine running until the stairs' animation object is active; the what
        // label names what was awaited.
        RunUntil(() => Stage("遊戯室の階段アニメーション").activeSelf, what: "the stairs");
        // The stairs' animation calls its sound three times; the third starts the clear.
        Do("StairsSound");
        Do("StairsSound");
        // Two seconds pass between the second and third sound with no clear, so the clear is shown
        // to wait for the third call and not for time alone.
        Engine.Run(2f);
        Assert.False(StageClear.Instance.IsActive);
        Do("StairsSound");
        Clears(stage);
    }

    [Fact]
    public void Stage11TheFlashlightShutsTheOwlsEyesAndTheirMouthGivesTheRook()
    {
        Enter(11);
        ReadAll();
        // The sofa handler takes the gap object as its argument; after it the gap is active and
        // the flashlight's zoom is tweening into view.
        Do("OnPlayRoomSofa", Stage("ソファの隙間"));
        Assert.True(Stage("ソファの隙間").activeSelf);
        Assert.True(Stage("懐中電灯(ズーム)").GetComponent<TweenPosition>().enabled);
        Do("OnItemLight");
        Assert.Equal(new[] { "ソファの隙間に懐中電灯があった。" }, ReadAll());
        CloseUps();

        // Without the light an owl only turns its head.
        Do("OnGuestRoomOwl");
        Do("OnUpOwl1");
        Assert.False(Up("フクロウのまぶた(アップ)1").activeSelf);
        // With the light selected the same owl closes its eyes, and the light over it is hidden
        // again once 0.6 s of engine time have passed.
        Select("item(light)");
        Do("OnUpOwl1");
        Assert.True(Up("フクロウのまぶた(アップ)1").activeSelf && Up("フクロウのライト(アップ)1").activeSelf);
        Engine.Run(0.6f);
        Assert.False(Up("フクロウのライト(アップ)1").activeSelf);
        // The light stays selected for owls 2 and 3. Only after the third does the all-closed
        // message appear, the third owl's mouth show and the flashlight leave the inventory.
        Do("OnUpOwl2");
        Do("OnUpOwl3");
        Assert.Equal(new[] { "ふくろうたちが全員目を閉じた。" }, ReadAll());
        Assert.True(Up("フクロウの口(アップ)3").activeSelf);
        Assert.False(Has("item(light)"));
        Do("OnItemRook");
        Assert.Equal(new[] { "ふくろうの口の中にチェスの駒があった。" }, ReadAll());
        CloseUps();
        PieceOnTheBoard(11, "item(rook)", "ルーク駒");
    }

    [Fact]
    public void Stage12TheParrotShowsTheGoldKeyWhoseBoxGivesTheCoinsThatOpenTheCaseToTheKnight()
    {
        Enter(12);
        ReadAll();
        // On the first visit the parrot only sleeps. After the hint behind the stairs has been
        // viewed, a second tap tweens the parrot's zoom in and the gold key can be taken.
        Do("OnZoomPlayTop");
        Do("OnPlayRoomParrot");
        Assert.Equal(new[] { "鳥かごの中でオウムが眠っている。" }, ReadAll());
        Do("OnPlayRoomStairsBack");
        Assert.True(Up("St12_階段裏ヒント(アップ)").activeSelf);
        CloseUps();
        Do("OnZoomPlayTop");
        Do("OnPlayRoomParrot");
        Assert.True(Stage("オウム(ズーム)").GetComponent<TweenPosition>().enabled);
        Do("St12_OnItemGoldKey");
        Assert.Equal(new[] { "金の鍵を手に入れた。" }, ReadAll());
        CloseUps();
        // Closes every zoom screen left open in the play room before the guest-room shelf is
        // tapped.
        Manager.GetZoomScreen.AllScreenDisable();

        Do("OnGuestRoomShelfLeftBox");
        Do("OnUpGuestRoomShelfLeftBox");
        Assert.Equal(new[] { "鍵がかかっている。" }, ReadAll());
        // The gold key opens the box but stays in the inventory; it is used up later by the study
        // shelf door.
        Select("item(gold_key)");
        Do("OnUpGuestRoomShelfLeftBox");
        Assert.Equal(new[] { "開いたようだ。" }, ReadAll());
        Assert.True(Has("item(gold_key)"));
        Do("St12_OnUpLockBoxLidSwitch");
        Assert.True(Up("コイン3つ(アップ)").GetComponent<TweenPosition>().enabled);
        Do("St12_OnUpItemCoins");
        Assert.Equal(new[] { "コインを拾った。" }, ReadAll());
        CloseUps();

        // The opened door is forced inactive first, so the final check proves the handler turned
        // it on. The first call, with the key selected, unlocks and uses up the key; the second
        // opens the door.
        var door = Stage("書斎の棚の扉");
        var opened = Stage("書斎の棚の扉(開)");
        opened.SetActive(false);
        Select("item(gold_key)");
        Do("OnStudyRoomShelfTopDoor", door, opened);
        Assert.Equal(new[] { "開いたようだ。" }, ReadAll());
        Assert.False(Has("item(gold_key)"));
        Do("OnStudyRoomShelfTopDoor", door, opened);
        Assert.True(opened.activeSelf);

        // A coin put in the case comes back when the case is closed mid-way, through the stage's OnUpClose.
        Do("OnStudyRoomCoinCase");
        // The slots are the children of the coin-position close-up in transform order, and the
        // indices below refer to that order.
        var slots = Up("コインの位置(アップ)").transform.Cast<Transform>().ToList();
        Select("item(coin)1");
        // Clicking slot 3 with coin 1 selected takes the coin out of the inventory; one engine
        // step runs before the close-up is closed mid-way.
        Engine.Click(slots[3].gameObject);
        Assert.False(Has("item(coin)1"));
        Engine.Step();
        Text.UpClose();
        Assert.True(Has("item(coin)1") && Has("item(coin)2") && Has("item(coin)3"));
        // After the close all three coins are held again and slot 3 has no child, so the case is
        // left empty.
        Assert.Equal(0, slots[3].childCount);

        Do("OnStudyRoomCoinCase");
        // Coins at slots 1, 6 and 14 are rejected and coin 1 comes back to the inventory. Moving
        // coin 1 to slot 0, with the others unchanged, is accepted, and the answer shows in both
        // the zoom and the close-up.
        foreach (var (coin, slot) in new[] { (1, 1), (2, 6), (3, 14) })
        {
            Select("item(coin)" + coin);
            Engine.Click(slots[slot].gameObject);
        }
        Assert.Equal(new[] { "違うようだ。" }, ReadAll());
        Assert.True(Has("item(coin)1"));
        foreach (var (coin, slot) in new[] { (1, 0), (2, 6), (3, 14) })
        {
            Select("item(coin)" + coin);
            Engine.Click(slots[slot].gameObject);
        }
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        Assert.True(Stage("コインケース答え(ズーム)").activeSelf && Up("コインケース本体答え(アップ)").activeSelf);
        CloseUps();

        Do("St12_OnUpItemKnight");
        Assert.Equal(new[] { "ナイトの駒を手に入れた。" }, ReadAll());
        CloseUps();
        PieceOnTheBoard(12, "item(knight)", "ナイト駒");
    }

    [Fact]
    public void Stage13TheMusicBoxPlaysTheTuneThatOpensThePianoToTheBishop()
    {
        Enter(13);
        ReadAll();
        Do("OnPlayRoomStairsBack");
        CloseUps();
        Do("St13_OnStudyRoomBook");
        Assert.Equal("UpCatalog", UpScreenGroup.Instance.NowUpScreenName);
        CloseUps();
        Do("OnGuestRoomTeddyBear");
        Do("OnUpTeddyBearBack");
        Assert.Equal(new[] { "テディベアの背中にぜんまいがあった。" }, ReadAll());
        Assert.True(Has("item(spring)"));
        CloseUps();

        Do("OnStudyRoomMusicBox");
        Select("item(spring)");
        Do("OnUpStudyRoomMusicBox");
        Assert.True(Up("オルゴールのゼンマイ(アップ)").activeSelf && Stage("オルゴールのゼンマイ(ズーム)").activeSelf);
        Do("OnUpStudyRoomMusicBox");
        var musicbox = Up("書斎のオルゴール(アップ)");
        RunUntil(() => musicbox.GetComponent<Animator>().PlayedState == "アニメーション開始", what: "the music box to play");
        // The music box's animation calls its note five times.
        for (int i = 0; i < 5; i++) musicbox.GetComponent<AddEventDelegate>().StartEvent();
        // Each note is logged as "Sound: music_box_" plus its name. That prefix is 17 characters,
        // so Substring(17) leaves only the name: "Sound: music_box_so" gives "so".
        Assert.Equal(new[] { "so", "so", "re", "si", "si" },
            Engine.Log.Where(l => l.StartsWith("Sound: music_box_")).Select(l => l.Substring(17)));
        CloseUps();

        Do("OnPlayRoomPiano");
        // Five Do keys are rejected. So, So, Re, Si, Si, the notes the music box just logged, open
        // the keyboard lid.
        foreach (var key in new[] { "Do", "Do", "Do", "Do", "Do" }) Do("OnUpPianoKeyBoard_" + key);
        Assert.Equal(new[] { "違うようだ。" }, ReadAll());
        foreach (var key in new[] { "So", "So", "Re", "Si", "Si" }) Do("OnUpPianoKeyBoard_" + key);
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        Assert.True(Up("ピアノの鍵盤の蓋(アップ)").activeSelf);
        Do("St13_OnUpItemBishop");
        Assert.Equal(new[] { "ビショップの駒を手に入れた。" }, ReadAll());
        CloseUps();
        PieceOnTheBoard(13, "item(bishop)", "ビショップ駒");
    }

    [Fact]
    public void Stage14TheButterfliesInTheirPlacesRevealTheQueen()
    {
        Enter(14);
        ReadAll();
        Do("St14_OnUpLightButton");
        Assert.Equal(new[] { "標本の裏からメモが出てきた。" }, ReadAll());
        Assert.True(Has("item(memo_st14)"));
        CloseUps();

        // Raising one butterfly and tapping another swaps their places.
        Do("OnStudyRoomSpecimen");
        // 01 then 04 is one swap, and 03 then 01 another. After these two the answer is still
        // hidden, and swapping 03 with 06 completes it.
        foreach (var n in new[] { "01", "04", "03", "01" }) Do("OnUpButterfly" + n);
        Assert.False(Stage("蝶の標本答え(ズーム)").activeSelf);
        Do("OnUpButterfly03");
        Do("OnUpButterfly06");
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        Assert.True(Stage("蝶の標本答え(ズーム)").activeSelf && Up("書斎の標本本体答え(アップ)").activeSelf);
        CloseUps();

        Do("St14_OnUpItemQueen");
        Assert.Equal(new[] { "クイーンの駒を手に入れた。" }, ReadAll());
        CloseUps();
        PieceOnTheBoard(14, "item(queen)", "クイーン駒");
    }

    [Fact]
    public void Stage15TheRadioAndTheWordOnTheShelfLeadToTheKing()
    {
        Enter(15);
        ReadAll();
        Do("OnStudyRoomRadio");
        // Button 01 four times, 02 once and 03 six times leave no text showing; the seventh tap on
        // 03 brings the voice message.
        for (int i = 0; i < 4; i++) Do("St15_RadioButton01");
        Do("St15_RadioButton02");
        for (int i = 0; i < 6; i++) Do("St15_RadioButton03");
        Assert.False(Text.IsActive);
        Do("St15_RadioButton03");
        Assert.Equal(new[] { "ラジオから声が聞こえてきた。" }, ReadAll());
        CloseUps();

        var door = Stage("テレビ棚の扉");
        var opened = Stage("テレビ棚の扉(開)");
        // As with the study shelf door, the opened object is forced off so the later check proves
        // the handler turned it on.
        opened.SetActive(false);
        Do("OnStudyRoomTVShelfDoor", door, opened);
        // The string only sets the count: six taps on panel 04 make a wrong code.
        foreach (var key in "HHHHHH") Do("OnUpTVShelfDoor04");
        Assert.Equal(new[] { "違うようだ。" }, ReadAll());
        // Six entries (panels 05, 02, N, 03, 05, 03 in that order) are accepted. The door swaps to
        // its open object and the close-up is no longer up.
        foreach (var key in new[] { "05", "02", "N", "03", "05", "03" }) Do("OnUpTVShelfDoor" + key);
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        Assert.True(opened.activeSelf && !door.activeSelf);
        Assert.False(UpScreenGroup.Instance.IsUp);

        Do("St15_OnUpItemKing");
        Assert.Equal(new[] { "キングの駒を手に入れた。" }, ReadAll());
        // Taking the king hides its zoom object.
        Assert.False(Stage("アイテムキング駒(ズーム)").activeSelf);
        CloseUps();
        PieceOnTheBoard(15, "item(king)", "キング駒");
    }
}
