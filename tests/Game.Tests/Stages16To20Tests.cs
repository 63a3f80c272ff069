/*
 * Plays stages 16 to 20 end to end, driving each stage's handlers by name through the StageTest
 * helpers and asserting the texts, inventory and objects each step leaves. Two tests share stage
 * 20 through Stage20ToTheEnding, which plays up to the ending view with the parrot kept or freed.
 * Each of those tests then checks what differs by that choice: the PlayerPrefs flags, the closing
 * texts, the survey dialogs, and the server form and URL that follow. OpenItem, Repeat and Turn
 * drive item close-ups, repeated taps and the sprout's rotation.
 */
using System.Linq;
using AppliExtention;
using UnityEngine;
using Xunit;

public class Stages16To20Tests : StageTest
{
    static void OpenItem(string item)
    {
        // First throws if no item box has the name. A box whose frame is not active is tapped once
        // to make it active and then again to open it; an already active box gets only the opening
        // tap.
        var box = Boxes.First(b => b.IsItem && b.ItemName == item);
        if (!box.IsActiveFrame) box.OnItem();
        box.OnItem();
    }

    void Repeat(string method, int count)
    {
        // A count of zero or less makes no call.
        for (int i = 0; i < count; i++) Do(method);
    }

    [Fact]
    public void Stage16ThePaintedNoticeSpellsTheWordThatOpensTheFence()
    {
        Enter(16);
        ReadAll();
        Do("OnGardenBench");
        Assert.Equal(new[] { "木のベンチだ。" }, ReadAll());
        Do("St16_OnPoster");
        Do("St16_OnItemPoster");
        Assert.Equal(new[] { "注意書きの隅がはがれかけている。" }, ReadAll());
        // Taking the notice removes its object from the scene and leaves item(caution) in the
        // inventory.
        Assert.False(Stage("屋上庭園の注意書き(オブジェ)").activeSelf);
        Select("item(caution)");
        Do("OnGardenBench");
        // Laying the notice on the bench exchanges it for item(caution)2 and shows the paint on it
        // in the close-up.
        Assert.Equal(new[] { "注意書きをベンチの板に重ねた。" }, ReadAll());
        Assert.True(Has("item(caution)2") && Up("注意書きにペンキ(アップ)").activeSelf);
        CloseUps();

        Do("OnGardenLeftFence");
        // Panels 01, 02 and 04 get 5, 2 and 6 taps, and panel 03 is left as it is. The four
        // labels, read in panel order 01 to 04 through Enumerable.Range(1, 4), must then show the
        // expected characters, and one more tap on panel 04 starts the fence opening.
        Repeat("St16_OnUpFacePanel01", 5);
        Repeat("St16_OnUpFacePanel02", 2);
        Repeat("St16_OnUpFacePanel04", 6);
        Assert.Equal(new[] { "ふ", "き", "あ", "ん" }, Enumerable.Range(1, 4).Select(i => Up("柵のパネル(アップ)0" + i).GetComponentInChildren<UILabel>().text));
        Assert.False(Text.IsUICollid);
        Do("St16_OnUpFacePanel04");
        // The fence opens by swapping its first zoom object for its second, which appears only
        // after engine time has passed.
        RunUntil(() => Stage("屋上庭園の柵左(ズーム)02").activeSelf, what: "the fence to open");
        Assert.False(Stage("屋上庭園の柵左(ズーム)01").activeSelf);
        Clears(16);
    }

    [Fact]
    public void Stage17TheCodeOpensTheValveCoverAndTheTurnedValveStartsTheFountain()
    {
        Enter(17);
        ReadAll();
        Do("St17_OnValvePabel");
        // Panels 01, 03 and 04 get 3, 9 and 7 taps with the cover still locked. The eighth tap on
        // 04 unlocks it, and the cover's tween starts.
        Repeat("St17_OnUpValvePanel01", 3);
        Repeat("St17_OnUpValvePanel03", 9);
        Repeat("St17_OnUpValvePanel04", 7);
        Assert.False(Up("噴水のバルブカバー(アップ)").GetComponent<TweenPosition>().enabled);
        Do("St17_OnUpValvePanel04");
        Assert.Equal(new[] { "蓋のロックが外れた。" }, ReadAll());
        Assert.True(Up("噴水のバルブカバー(アップ)").GetComponent<TweenPosition>().enabled);
        Do("St17_OnUpValve");
        RunUntil(() => Stage("噴水アニメーション(ズーム)").activeSelf, what: "the fountain");
        // The fountain animator must have played the state named for stage 17.
        Assert.Equal("St17専用アニメーション", Stage("噴水アニメーション(ズーム)").GetComponent<Animator>().PlayedState);
        Clears(17);
    }

    [Fact]
    public void Stage18TheBoxCodeGivesTheScissorsWhoseScrewACoinLoosensToCutTheFruit()
    {
        Enter(18);
        ReadAll();
        Do("St18_OnItemGoldCoin");
        Assert.Equal(new[] { "コインを拾い直した。" }, ReadAll());
        CloseUps();

        Do("OnGardenLockBox");
        Do("OnUpGardenLockBoxLid");
        Assert.Equal(new[] { "鍵がかかっている。" }, ReadAll());
        // Panel 01 once, 02 four times and 03 eight times open the box with no separate confirm
        // tap. The lid tap afterwards shows it open.
        Do("OnUpGardenLockBoxPanel01");
        Repeat("OnUpGardenLockBoxPanel02", 4);
        Repeat("OnUpGardenLockBoxPanel03", 8);
        Assert.Equal(new[] { "ベンチ横の箱が開いた。" }, ReadAll());
        Do("OnUpGardenLockBoxLid");
        Assert.True(Up("屋上庭園の箱開いてる(アップ)").activeSelf);
        Do("St18_OnUpItemScissors");
        Assert.Equal(new[] { "はさみを手に入れた。" }, ReadAll());
        CloseUps();

        Select("item(scissors)");
        // The scissors first fail on the fruit. The screw close-up refuses an empty hand and
        // accepts coin 1, which is used up.
        Do("OnGardenFruit");
        Assert.Equal(new[] { "はさみが固くて切れない。" }, ReadAll());
        OpenItem("item(scissors)");
        Do("St18_OnUpScissors");
        Assert.Equal(new[] { "はさみのネジがきつく締まっている。" }, ReadAll());
        Select("item(coin)1");
        Do("St18_OnUpScissors");
        Assert.Equal(new[] { "コインでネジを緩めた。" }, ReadAll());
        Assert.False(Has("item(coin)1"));
        CloseUps();

        Select("item(scissors)");
        Do("OnGardenFruit");
        // The fruit arrives only after engine time, so the test runs until it is held before
        // checking the clear and its message.
        RunUntil(() => Has("item(fruit)"), what: "the fruit");
        Clears(18, "緩めたはさみで木の実を切り取った。");
    }

    [Fact]
    public void Stage19TheSeedsBloomIntoFlowersWhereTheButterfliesInOrderClearTheStage()
    {
        Enter(19);
        ReadAll();
        Do("St19_OnUpItemButterfly");
        Assert.Equal(new[] { "標本箱の蝶を手に入れた。" }, ReadAll());
        CloseUps();
        // Setting the second black butterfly on the bench exchanges it for the white one.
        Select("item(butterfly_bk)2");
        Do("OnGardenBench");
        Assert.Equal(new[] { "黒い蝶をベンチにとまらせた。" }, ReadAll());
        Assert.True(Has("item(butterfly_wh)") && !Has("item(butterfly_bk)2"));
        CloseUps();

        // The fruit close-up is cut with the scissors. The cut fruit arrives after engine time,
        // and its half then gives the seeds.
        OpenItem("item(fruit)");
        Select("item(scissors)");
        Do("St19_OnUpItemFruit");
        RunUntil(() => Has("item(fruit_cut)"), what: "the cut fruit");
        Do("St19_OnUpItemHalfFruit");
        Assert.Equal(new[] { "木の実を半分に切ると種が出てきた。" }, ReadAll());
        CloseUps();
        Select("item(seeds)");
        Do("St19_OnPlanting");
        Assert.True(Stage("屋上庭園の咲いた花(オブジェ)").activeSelf);
        // Waits until StageGroup's IsObjColl is false before any flower is tapped.
        RunUntil(() => !StageGroup.Instance.IsObjColl, what: "the flowers to bloom");

        // A black butterfly taken back from its flower, its image shared with the other, is itself again.
        Find<SpriteRenderer>("黒1").sprite = new Sprite { name = "zoom_ob(butterfly_bk)" };
        // Placing the butterfly on flower 01 and tapping again returns it. It must still be
        // item(butterfly_bk)1 even though the flower's sprite carries the shared name.
        Select("item(butterfly_bk)1");
        Do("St19_OnFlower01");
        Do("St19_OnFlower01");
        Assert.True(Has("item(butterfly_bk)1"));

        // Each order names the butterflies for flowers 01 to 06. The wrong order swaps the white
        // and orange ends of the right one, and its sixth placement brings the rejection.
        string[] wrong = { "butterfly_wh", "butterfly_ye", "butterfly_gr", "butterfly_bk)1", "butterfly_or", "butterfly_pu" };
        string[] right = { "butterfly_or", "butterfly_ye", "butterfly_gr", "butterfly_bk)1", "butterfly_wh", "butterfly_pu" };
        foreach (var order in new[] { wrong, right })
            for (int i = 0; i < 6; i++)
            {
                // A name ending in 1 already holds its closing parenthesis: butterfly_bk)1 becomes
                // item(butterfly_bk)1, while butterfly_or becomes item(butterfly_or).
                Select("item(" + order[i] + (order[i].EndsWith("1") ? "" : ")"));
                Do("St19_OnFlower0" + (i + 1));
                if (order == wrong && i == 5) Assert.Equal(new[] { "違うようだ。" }, ReadAll());
            }
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        // The pink bloom is awaited by the third child of its animation object becoming active.
        RunUntil(() => Stage("ピンク花が咲くアニメーション(ズーム)").transform.GetChild(2).gameObject.activeSelf, what: "the pink flowers");
        Clears(19);
    }

    /// <summary>Stage 20 up to the ending: the parrot freed or kept, the sprout turned, its spring set in the pole.</summary>
    void Stage20ToTheEnding(bool free)
    {
        Enter(20);
        ReadAll();
        Do("OnPlayRoomParrot");
        Assert.Equal(new[] { "鳥かごの中のオウムがこちらを見ている。" }, ReadAll());
        var buttons = FindObject("BirdCageButtons");
        // The choice is clicked only once BirdYes's collider is enabled, and the test then waits
        // until the button group hides.
        RunUntil(() => FindObject("BirdYes").GetComponent<Collider2D>().enabled, what: "the choice");
        Engine.Click(FindObject(free ? "BirdYes" : "BirdNo"));
        RunUntil(() => !buttons.activeSelf, what: "the choice to close");
        if (free)
        {
            // When the parrot is freed, its flight must show and the cage's second child must turn
            // on. BirdAnimaFinish is then called by hand for the end of that animation.
            RunUntil(() => FindObject("BirdRunaway").activeSelf, what: "the parrot to fly off");
            Assert.True(Stage("遊戯室の鳥かご(オブジェ)").transform.GetChild(1).gameObject.activeSelf);
            Do("BirdAnimaFinish");
        }
        // Both paths run two engine steps, after which StageGroup's IsObjColl must be false.
        Engine.Step(2);
        Assert.False(StageGroup.Instance.IsObjColl);

        Do("St20_OnPinkFlower");
        Assert.Equal(new[] { "花の中で電球が光っている。" }, ReadAll());
        CloseUps();
        Select("item(light_bulb)");
        Do("OnGuestRoomStandlight");
        Assert.Equal("UpGuestRoomStandlight", UpScreenGroup.Instance.NowUpScreenName);
        Do("St20_OnUpItemMemo");
        Assert.Equal(new[] { "裏側にメモが貼りついていた。" }, ReadAll());
        CloseUps();

        // Turns made before the close-up closes are forgotten, through the stage's OnUpClose.
        Do("OnGardenSproutSpring");
        foreach (var turn in "右右左") Turn(turn);
        CloseUps();
        Do("OnGardenSproutSpring");
        // Eight left turns are rejected. The accepted sequence is also eight turns, and its result
        // shows after the eighth.
        foreach (var turn in "左左左左左左左左") Turn(turn);
        Assert.Equal(new[] { "違うようだ。" }, ReadAll());
        foreach (var turn in "右右左右左左右左") Turn(turn);
        Assert.Equal(new[] { "正解のようだ。" }, ReadAll());
        // ReadAll is read twice in a row: first the result message, then the separate message for
        // getting the golden sprout's spring.
        Assert.Equal(new[] { "金色の芽のぜんまいを手に入れた。" }, ReadAll());
        CloseUps();

        Do("OnGardenCenterPole");
        Assert.Equal(new[] { "庭の中央にポールが立っている。" }, ReadAll());
        Select("item(spring)2");
        Do("OnGardenCenterPole");
        // The stage 20 clear is sent to the server as a form whose clearstage value is "20".
        Assert.NotNull(Server.WaitFor(r => r.Form.TryGetValue("clearstage", out var n) && n == "20"));
        Assert.Equal(new[] { "ぜんまいを中央のポールに挿した。" }, ReadAll());
        RunUntil(() => FindObject("EndingView").activeSelf, what: "the ending view");
        Assert.True(Stage("屋上庭園の足場(オブジェ)").activeSelf);
    }

    void Turn(char turn)
    {
        // '左' turns left and every other character turns right. Each turn is followed by 0.3 s of
        // engine time before the next tap.
        Do(turn == '左' ? "OnUpSproutLeftRote" : "OnUpSproutRightRote");
        Engine.Run(0.3f);
    }

    [Fact]
    public void Stage20KeptParrotEndsTheStoryWithTheSurveyLeadingToTheReview()
    {
        // The review URL is stored first so the only URL opened at the end can be compared with
        // it.
        PlayerPrefs.SetString("reviewurl", "https://store.example/review");
        Stage20ToTheEnding(free: false);
        // Keeping the parrot sets the stage-20 clear flag and leaves the secret unlock at 0; the
        // freed path sets the opposite pair.
        Assert.Equal(1, PlayerPrefs.GetInt("ステージ20_クリア"));
        Assert.Equal(0, PlayerPrefs.GetInt("シークレット解放"));
        Assert.Equal(new[] { "これで全ての謎が解けたね。", "オウムと一緒に洋館を後にした。" }, ReadAll());
        // The survey dialog appears after the closing texts, with a question flag stored. A
        // positive answer leads to the review request; its positive answer sends a review form and
        // opens the stored URL before the title scene loads.
        RunUntil(() => NativeToast.Shown != null, what: "the survey");
        Assert.Equal("アンケート", NativeToast.Shown[0]);
        Assert.Equal(1, PlayerPrefs.GetInt("最後の質問1"));
        NativeToast.PressPositive();
        Assert.Equal("レビューのお願い", NativeToast.Shown[0]);
        NativeToast.PressPositive();
        Assert.NotNull(Server.WaitFor(r => r.Form.ContainsKey("review")));
        Assert.Equal("https://store.example/review", Engine.OpenedUrls.Single());
        RunUntil(() => Engine.SceneName == "Title", what: "the title");
    }

    [Fact]
    public void Stage20FreedParrotUnlocksTheSecretStagesAndTheSurveyLeadsToTheReport()
    {
        Stage20ToTheEnding(free: true);
        Assert.Equal(1, PlayerPrefs.GetInt("シークレット解放"));
        Assert.Equal(0, PlayerPrefs.GetInt("ステージ20_クリア"));
        Assert.Equal(new[] { "オウムは空へ飛び立っていった。", "窓の外から羽ばたく音がした。" }, ReadAll());
        var bird = FindObject("EndingBird");
        RunUntil(() => bird.activeSelf, what: "the bird");
        // The bird's animation calls its event three times: the take-off, the invitation, the end.
        for (int i = 0; i < 3; i++) Do("BirdAnimationEvent");
        Assert.True(FindObject("Invitation").activeSelf);
        Assert.Equal(new[] { "足元に封筒が落ちた。" }, ReadAll());
        RunUntil(() => NativeToast.Shown != null, what: "the survey");
        // A negative survey answer leads instead to the feedback dialog. Its positive answer sends
        // a report form and opens a mail URL as the only opened URL.
        NativeToast.PressNegative();
        Assert.Equal("ご意見等", NativeToast.Shown[0]);
        NativeToast.PressPositive();
        Assert.NotNull(Server.WaitFor(r => r.Form.ContainsKey("report")));
        Assert.StartsWith("mailto:support@studio.example", Engine.OpenedUrls.Single());
        RunUntil(() => Engine.SceneName == "Title", what: "the title");
    }
}
