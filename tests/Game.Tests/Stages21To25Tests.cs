/*
 * Plays stages 21 to 25 end to end, driving handlers by name and checking texts, items and scene
 * objects at each step. A local Enter overload sets the code locks on shelf and padlock close-ups.
 * It taps each panel of the screen's BaseUGShelf as many times as its target character lies from
 * the start of a character list. Stage 25 goes on past its clear through the closing chat and the
 * survey back to the title scene. OpenItem and Turn drive item close-ups and the sprout's
 * rotation.
 */
using System.Linq;
using AppliExtention;
using UnityEngine;
using Xunit;

public class Stages21To25Tests : StageTest
{
    static void OpenItem(string item)
    {
        // First throws if no item box has the name. An inactive frame takes one tap to activate
        // before the tap that opens it.
        var box = Boxes.First(b => b.IsItem && b.ItemName == item);
        if (!box.IsActiveFrame) box.OnItem();
        box.OnItem();
    }

    /// <summary>Turns each panel of the shelf close-up, as taps on them do, to show the code.</summary>
    static void Enter(string screen, string code, string contents)
    {
        // Panel i is tapped as often as code[i]'s index in contents. For "NEZUMI" over "AEIMNUZ",
        // panels 0 to 5 get 4, 1, 6, 5, 3 and 2 taps. The count is an offset from contents[0], so
        // it gives the code only if each panel starts there. A character missing from contents
        // gives IndexOf -1, which means no taps.
        var shelf = UpScreenGroup.GetUpScreenObj(screen).GetComponent<BaseUGShelf>();
        for (int i = 0; i < code.Length; i++)
            for (int n = 0; n < contents.IndexOf(code[i]); n++) shelf.OnPanel(i.ToString());
    }

    /// <summary>
    /// Presses the toolbar arrow whose object is named for the side, such as RightMove, to change
    /// rooms.
    /// </summary>
    void Move(string side) => UIManager.Instance.GetToolBar.OnArrow(FindObject(side + "Move").transform);

    [Fact]
    public void Stage21TheWaterFloatsTheCandleWhoseLightShowsTheShelfCodeAndTheCatBringsTheGoldKey()
    {
        Enter(21);
        ReadAll();
        // The faucet first has no handle; fitting the handle lets it run. The barrel is still
        // plain water before that.
        Do("OnItemHandle");
        Assert.Equal(new[] { "茂みの中に蛇口がある。" }, ReadAll());
        CloseUps();
        Do("OnUnderGroundFaucet");
        Assert.Equal(new[] { "蛇口にハンドルが付いていない。" }, ReadAll());
        Select("item(handle)");
        Do("OnUnderGroundFaucet");
        Assert.Equal(new[] { "ハンドルを蛇口に取り付けた。" }, ReadAll());
        Do("OnUnderGroundBarrel");
        Assert.Equal(new[] { "蓋のない樽には水が溜まっている。" }, ReadAll());
        Do("OnUnderGroundFaucet");
        // The water animation's end is signalled by hand, and one engine step runs before the
        // barrel is tapped again to show the bottle.
        Assert.Equal("アニメーション", Stage("樽の水アニメーション(ズーム)").GetComponent<Animator>().PlayedState);
        Do("WaterAnimaFinish");
        Engine.Step();
        Do("OnUnderGroundBarrel");
        Assert.Equal(new[] { "水面に瓶が浮かんできた。" }, ReadAll());
        CloseUps();

        Do("OnItemMatch");
        Assert.Equal(new[] { "棚の上のマッチを手に入れた。" }, ReadAll());
        CloseUps();
        // Opening the bottle-with-candle item and taking the candle leaves both item(bottle) and
        // item(candle) held.
        OpenItem("item(bottle&candle)");
        Do("OnItemCandle");
        Assert.Equal(new[] { "瓶の中からろうそくを取り出した。" }, ReadAll());
        Assert.True(Has("item(bottle)") && Has("item(candle)"));
        Select("item(match)");
        // Lighting the candle keeps the match, which stage 22 uses again on the stove.
        Do("OnUpItemCandle");
        Assert.Equal(new[] { "ろうそくに火をともした。" }, ReadAll());
        Assert.True(Has("item(candle_fire)") && Has("item(match)"));
        CloseUps();
        Select("item(candle_fire)");
        // Setting the lit candle on the candlestick shows it in the scene and shows the hint
        // close-up.
        Do("OnUnderGroundCandlestick");
        Assert.Equal(new[] { "燭台にろうそくを立てた。" }, ReadAll());
        Assert.True(Stage("ろうそく着いてる(オブジェ)").activeSelf && Up("St21ヒント2(アップ)").activeSelf);

        // The cat object is passed as both arguments, and the tap must bring up the third shelf's
        // close-up.
        Do("OnUnderGroundShelf3", Stage("地下室の猫(オブジェ)"), Stage("地下室の猫(オブジェ)"));
        Assert.Equal("UpUnderGroundShelf3", UpScreenGroup.Instance.NowUpScreenName);
        // No confirm tap follows the code; setting the last panel is enough to start the
        // mouse-and-cat animation.
        Enter("UnderGroundShelf3", "NEZUMI", "AEIMNUZ");
        var mousecat = Stage("ねずみと猫のアニメーション");
        RunUntil(() => mousecat.activeSelf, what: "the mouse and the cat");
        Assert.Equal("アニメーション", mousecat.GetComponent<Animator>().PlayedState);
        // The animation calls its event twice: the cat's catch, then the end.
        Do("MouseCatAnimaFinish");
        Assert.True(Stage("金の鍵(オブジェ)").activeSelf);
        // The second event ends the animation, after which the gold key can be taken.
        Do("MouseCatAnimaFinish");
        Do("OnItemGoldKey");
        Assert.True(Has("item(gold_key)"));
        Clears(21, "樽の上の金の鍵を手に入れた。");
    }

    [Fact]
    public void Stage22TheKeyFreesTheAxWhoseFirewoodWarmsTheCatAwayFromTheShelfCode()
    {
        Enter(22);
        ReadAll();
        Do("OnUnderGroundChainAx");
        Assert.Equal(new[] { "斧は鎖と鍵で留められている。" }, ReadAll());
        // The gold key frees the ax, and the ax splits the log into firewood.
        Select("item(gold_key)");
        Do("OnUnderGroundChainAx");
        Assert.Equal(new[] { "金の鍵で斧の鎖が外れた。" }, ReadAll());
        CloseUps();
        Select("item(ax)");
        Do("OnUnderGroundLog");
        Assert.Equal(new[] { "丸太を割って薪にした。" }, ReadAll());
        CloseUps();

        Do("OnStudyRoomStaub");
        Do("OnUpStudyRoomStaubFireText");
        // The stove needs three taps of its fire text: with nothing selected it is cold, then the
        // firewood goes in, then the match lights it.
        Assert.Equal(new[] { "ストーブは冷えきっている。" }, ReadAll());
        Select("item(firewood)");
        Do("OnUpStudyRoomStaubFireText");
        Assert.Equal(new[] { "薪をストーブに入れた。" }, ReadAll());
        Select("item(match)");
        Do("OnUpStudyRoomStaubFireText");
        Assert.Equal(new[] { "ストーブに火がついた。" }, ReadAll());
        var cat = Stage("猫アニメーション");
        RunUntil(() => cat.GetComponent<Animator>().PlayedState == "猫アニメーション", what: "the cat");
        // Two events of the cat's animation are raised by hand. After them the cat is hidden and
        // the four-ball object replaces the ten-ball one before one engine step runs.
        cat.GetComponent<AddEventDelegate>().StartEvent();
        cat.GetComponent<AddEventDelegate>().StartEvent();
        Assert.False(cat.activeSelf);
        Assert.True(Stage("遊戯室のボール4個(オブジェ)").activeSelf && !Stage("遊戯室のボール10個(オブジェ)").activeSelf);
        Engine.Step();

        var shelf = Stage("地下室の丸太(オブジェ)");
        Do("OnUnderGroundShelf1", shelf, shelf);
        // With digits "0123456789", "800" means eight taps on panel 0 and none on panels 1 and 2.
        Enter("UnderGroundShelf1", "800", "0123456789");
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        Do("OnItemSt23Memo");
        Assert.True(Has("item(memo_st23)1"));
        Clears(22, "中からメモが出てきた。");
    }

    [Fact]
    public void Stage23TheMemoWetInTheFountainShowsTheShelfCodeToTheScoop()
    {
        Enter(23);
        ReadAll();
        var fountain = Stage("噴水アニメーション(オブジェ)");
        // The fountain object is forced off before it is passed to the handler, which still says
        // the water has stopped.
        fountain.SetActive(false);
        Do("OnGardenFountain", fountain);
        Assert.Equal(new[] { "噴水の水は止まっている。" }, ReadAll());
        Select("item(memo_st23)1");
        // Wetting the first memo exchanges it for item(memo_st23)2 and shows the wet memo's item
        // close-up.
        Do("OnGardenFountain", fountain);
        Assert.Equal(new[] { "メモを水につけると数字が浮かんだ。" }, ReadAll());
        Assert.True(Has("item(memo_st23)2") && Up("St23メモを濡らした(アイテムアップ)").activeSelf);
        CloseUps();

        var shelf = Stage("地下室の丸太(オブジェ)");
        var opened = Stage("地下室の斧(オブジェ)");
        Do("OnUnderGroundShelf2", shelf, opened);
        // "8257" means 8, 2, 5 and 7 taps on panels 0 to 3. After the close-up closes, a second
        // tap on the shelf hides the shelf object so the scoop can be taken.
        Enter("UnderGroundShelf2", "8257", "0123456789");
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        CloseUps();
        Do("OnUnderGroundShelf2", shelf, opened);
        Assert.False(shelf.activeSelf);
        Do("OnItemShovel");
        Assert.True(Has("item(scoop)"));
        Clears(23, "棚の中のスコップを手に入れた。");
    }

    [Fact]
    public void Stage24AshAndSoilMakeTheManureThatGrowsTheSproutWhoseSpringGoesInThePole()
    {
        Enter(24);
        ReadAll();
        // With the scoop selected the empty stove gives ash. Using the scoop on the soil then
        // makes manure and leaves neither the scoop nor the ash held.
        Do("OnUpStudyRoomStaubFireText");
        Assert.Equal(new[] { "ストーブには薪がない。" }, ReadAll());
        Select("item(scoop)");
        Do("OnUpStudyRoomStaubFireText");
        Assert.Equal(new[] { "スコップで灰をすくった。" }, ReadAll());
        CloseUps();
        Select("item(scoop)");
        Do("OnGardenSoil");
        Assert.Equal(new[] { "灰と土を混ぜて肥料ができた。" }, ReadAll());
        Assert.True(Has("item(manure)") && !Has("item(scoop)") && !Has("item(ash)"));
        CloseUps();

        Do("OnGardenSproutSpring");
        // The sprout is wilted until the manure is used, after which the new sprout object shows.
        Assert.Equal(new[] { "ぜんまいの茎はしおれている。" }, ReadAll());
        Select("item(manure)");
        Do("OnGardenSproutSpring");
        Assert.Equal(new[] { "新しい芽が生えてきた。" }, ReadAll());
        Assert.True(Stage("屋上庭園のゼンマイ(オブジェ)").activeSelf);

        Do("OnGardenSproutSpring");
        // Six right turns are rejected; the accepted order is the six turns that follow.
        foreach (var turn in "右右右右右右") Turn(turn);
        Assert.Equal(new[] { "違うようだ。" }, ReadAll());
        foreach (var turn in "左左右左右右") Turn(turn);
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        Assert.Equal(new[] { "金色の芽のぜんまいを手に入れた。" }, ReadAll());
        CloseUps();
        Select("item(spring)2");
        Do("OnGardenCenterPole");
        // The expected clear text holds a line break.
        Clears(24, "ぜんまいを中央のポールに挿すと\n庭の仕掛けが動き出した。");
        Assert.True(Stage("屋上庭園の足場(オブジェ)").activeSelf);
    }

    void Turn(char turn)
    {
        Do(turn == '左' ? "OnUpSproutLeftRote" : "OnUpSproutRightRote");
        Engine.Run(0.3f);
    }

    [Fact]
    public void Stage25TheTunesCallTheParrotForThePadlockCodeAndTheValveOpensTheWayToTheTrueEnd()
    {
        PlayerPrefs.SetString("reviewurl", "https://store.example/review");
        Enter(25);
        ReadAll();
        // The feather and spring handlers each take their scene object as an argument.
        Do("St25_OnItemFeather", Stage("鳥の羽根(オブジェ)"));
        Assert.Equal(new[] { "オウムの羽根を手に入れた。" }, ReadAll());
        CloseUps();
        Do("St25_OnItemSpring", Stage("ぜんまい(オブジェ)"));
        Assert.Equal(new[] { "ぜんまいを手に入れた。" }, ReadAll());
        CloseUps();
        // Opening the feather item turns it into item(needle), which is then selected for the
        // record player.
        OpenItem("item(parrot_feather)");
        Do("St25_OnUpItemFeather");
        Assert.Equal(new[] { "羽根の先が針のように尖っている。" }, ReadAll());
        CloseUps();

        Do("OnGuestRoomRecordPlayer");
        Select("item(needle)");
        // The first tap with the needle sets it, and a second plays the record player's animation.
        Do("OnUpRecordPlayer");
        Assert.Equal(new[] { "羽根の針を蓄音器にセットした。" }, ReadAll());
        Do("OnUpRecordPlayer");
        Assert.Equal("アニメーション", UpScreenGroup.GetUpScreenObj("GuestRoomRecordPlayer").GetComponent<Animator>().PlayedState);
        CloseUps();
        Do("OnStudyRoomMusicBox");
        Select("item(spring)");
        // The spring is set in the music box and a second tap plays it, ending in the stage-25
        // animation state.
        Do("OnUpStudyRoomMusicBox");
        Do("OnUpStudyRoomMusicBox");
        RunUntil(() => Up("書斎のオルゴール(アップ)").GetComponent<Animator>().PlayedState == "St25アニメーション", what: "the music box");
        CloseUps();

        Do("OnPlayRoomPiano");
        // Twelve Do taps are rejected. The accepted tune is twelve notes, mapped through the
        // dictionary ('フ' to Fa, 'ラ' to Ra) to the key handler names.
        foreach (var key in "ドドドドドドドドドドドド") Do("OnUpPianoKeyBoard_Do");
        Assert.Equal(new[] { "違うようだ。" }, ReadAll());
        var keys = new System.Collections.Generic.Dictionary<char, string> { ['ド'] = "Do", ['レ'] = "Re", ['ミ'] = "Mi", ['フ'] = "Fa", ['ソ'] = "So", ['ラ'] = "Ra", ['シ'] = "Si" };
        foreach (var key in "ドドレミミフフソララシシ") Do("OnUpPianoKeyBoard_" + keys[key]);
        Assert.Equal(new[] { "どこかで羽ばたく音がした。" }, ReadAll());
        Assert.True(Stage("St25オウム(オブジェ)").activeSelf);
        CloseUps();
        Do("St25_OnParrot");
        Assert.Equal(new[] { "オウムが何か言いたそうだ。" }, ReadAll());

        // Down in the basement, with the padlock's zoom open.
        Move("Right");
        Assert.Equal("地下室", UIManager.Instance.GetToolBar.GetTop.StageLabel);
        Do("OnUnderGroundZoomTop");
        Do("OnUnderGroundPadlock");
        // "5963" means 5, 9, 6 and 3 taps on panels 0 to 3. The padlock then gives way to the free
        // valve in the zoom.
        Enter("UnderGroundPadlock", "5963", "0123456789");
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        Assert.True(Stage("地下室のバルブ(ズーム)").activeSelf && !Stage("地下室の鎖付きバルブ(ズーム)").activeSelf);
        CloseUps();
        // Tapping the padlock spot again turns the valve. This sets the session's clear flag and
        // shows the splash object before the zoom is closed.
        Do("OnUnderGroundPadlock");
        Assert.Equal(new[] { "バルブを回しきった。\n上の方で水の音がする。" }, ReadAll());
        Assert.True(Session.GetBoolean("クリア"));
        Assert.True(Stage("ハイスプラッシュ(オブジェ)").activeSelf);
        Text.UpZoomClose();

        // The next right move finishes stage 25. It stores the clear flag, sends clearstage "25"
        // to the server and yields two batches of closing text.
        Move("Right");
        Assert.Equal(1, PlayerPrefs.GetInt("ステージ25_クリア"));
        Assert.NotNull(Server.WaitFor(r => r.Form.TryGetValue("clearstage", out var n) && n == "25"));
        Assert.Equal(new[] { "展望台から庭園が見渡せる。", "最後の謎まで解いてくれてありがとう。" }, ReadAll());
        Assert.Equal(new[] { "洋館の扉が開き\n朝の光が差し込んできた。", "また次の集まりで会おう。" }, ReadAll());
        // No ad banners remain at this point.
        Assert.Empty(Ads.Banners);
        var chat = FindObject("Chat");
        Assert.True(chat.activeSelf);
        // The chat's event is raised by hand and one step runs; the first end tap starts the last
        // words.
        chat.GetComponent<AddEventDelegate>().StartEvent();
        Engine.Step();
        Do("OnChatEndTap");
        RunUntil(() => FindObject("ToBe").GetComponent<UILabel>().text == "To Be Continued..." && FindObject("EndTap").GetComponent<Collider2D>().enabled,
            what: "the last words");
        // The second end tap, made once the last words and the EndTap collider are ready, brings
        // up the survey.
        Do("OnChatEndTap");
        Assert.Equal("アンケート", NativeToast.Shown[0]);
        Assert.Equal(1, PlayerPrefs.GetInt("最後の質問2"));
        // The two positive presses go through the survey and then the review request. They end
        // with a review form sent, the stored URL opened and the title scene loaded.
        NativeToast.PressPositive();
        NativeToast.PressPositive();
        Assert.NotNull(Server.WaitFor(r => r.Form.ContainsKey("review")));
        Assert.Equal("https://store.example/review", Engine.OpenedUrls.Single());
        RunUntil(() => Engine.SceneName == "Title", what: "the title");
    }
}
