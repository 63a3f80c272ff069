/*
 * Drives a stage through its contact chat, its menu, the tutorial pages and the hint page, then
 * checks the typed texts, the objects shown, the ad calls recorded and the requests sent. Each
 * test enters a stage by number and reads off its opening text. It then presses buttons by name in
 * the order a player would, and Next pairs with Press so each assertion checks one typed text
 * before moving on. The chat and menu tests also check StageGroup.Instance.IsObjColl, which the
 * tests expect set while a panel covers the stage and cleared once it closes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The contact chat, the menu, the tutorial and the hint page inside a stage.</summary>
public class MenuTests : StageTest
{
    /// <summary>The text typed out, then a tap on to the next.</summary>
    string Next()
    {
        var text = Shown();
        // The tap happens only while the send button is active. On a text that waits for a choice
        // button, the chat stays put and the next Press answers it.
        if (Text.IsSendButtonActive) Text.OnNextText();
        return text;
    }

    [Fact]
    public void TheContactChatTellsTheMissionHintsQuestionAndAnswer()
    {
        Enter(2);
        ReadAll();
        Press("Contact");
        Assert.Equal("もしもし、どうかした？", Next());
        Press("Mission");
        Assert.Equal("今の目的を確認しよう。", Next());
        Assert.Equal("柱時計の中を調べよう。", Next());
        Assert.Equal("他に聞きたいことはある？", Next());
        Press("Talk");
        Assert.Equal("まずは部屋の中をよく見て回ろう。", Next());
        Assert.Equal("他に聞きたいことはある？", Next());
        Press("Talk");
        Assert.Equal("この部屋は気に入った？", Next());
        Press("Other");
        Assert.Equal("そういう時もあるよね。", Next());
        Assert.Equal("他に聞きたいことはある？", Next());
        // Answering the question is checked two ways: a logged request whose form carries the
        // question and the chosen option, and a stored 1 under stage 2's PlayerPrefs key.
        var log = Server.WaitFor(r => r.Url == "http://questions.example/club/question_log.php");
        Assert.Equal("question1,1", log?.Form["question"]);
        Assert.Equal(1, PlayerPrefs.GetInt("質問-02"));

        // The question is asked once: the next talk goes back to the hints.
        Press("Talk");
        Assert.Equal("手に入れたアイテムも調べてみて。", Next());
        Assert.Equal("他に聞きたいことはある？", Next());

        // GiveUp asks for confirmation first. No returns to the prompt without the answer; Yes
        // types the answer and then returns to the prompt.
        Press("GiveUp");
        Assert.Equal("答えを聞いてしまう？", Next());
        Press("No");
        Assert.Equal("その意気だよ、もう少し頑張って。", Next());
        Assert.Equal("他に聞きたいことはある？", Next());
        Press("GiveUp");
        Assert.Equal("答えを聞いてしまう？", Next());
        Press("Yes");
        Assert.Equal("わかった、答えを教えるね。", Next());
        // Only the opening of the answer line is compared.
        Assert.StartsWith("振り子を揺らしてレコードを取り", Next());
        Assert.Equal("他に聞きたいことはある？", Next());

        Press("Contact");
        Assert.Equal("また何かあったら連絡してね。", Next());
        // Closing is not immediate, so frames run until both the text window and the contact panel
        // are gone before checking that taps reach the stage again.
        RunUntil(() => !Text.IsActive && !FindObject("ContactPanel0").activeSelf, what: "the chat to close");
        Assert.False(StageGroup.Instance.IsObjColl);
    }

    [Fact]
    public void TheMenuOpensOverTheStageAndItsButtonsLeadOut()
    {
        Enter(3);
        ReadAll();
        // With a top banner showing, opening the menu hides every banner and shows the menu's
        // rectangle, and the stage label reads the entered stage.
        Ads.BannerShow("上段バナー");
        OpenMenu();
        Assert.True(FindObject("MenuBody").activeSelf);
        Assert.Equal("3", FindObject("MenuBody").transform.Find("StageNumber").GetComponent<UILabel>().text);
        Assert.Contains("メニュー内レクタングル", Ads.Rectangles);
        Assert.Empty(Ads.Banners);
        Assert.True(StageGroup.Instance.IsObjColl);

        // Each outward button is checked by what it leaves behind: the last URL opened, a count of
        // more-apps calls, and for the stamp page a request whose form carries linestore=1.
        Press("Report");
        Assert.StartsWith("mailto:support@studio.example", Engine.OpenedUrls.Last());
        Press("MoreApp");
        Assert.Equal(1, Ads.MoreApps);
        Press("LineStamp");
        Assert.Equal(ServerExamination.BaseURL + "webview/linestamp/linestamp.php?aid=YOUR_APP_ID&os=android&hash=none&viewtype=inline&mode=appli", Engine.OpenedUrls.Last());
        Assert.NotNull(Server.WaitFor(r => r.Form.TryGetValue("linestore", out var v) && v == "1"));

        // While the hint page is shown, the menu rectangle is hidden; its close button hides frame
        // and view together and brings the rectangle back.
        Press("Hint");
        Assert.True(HintWebView.IsView && FindObject("HintFrame").activeSelf && FindObject("HintWebView").GetComponent<WebViewObject>().Visible);
        Assert.Empty(Ads.Rectangles);
        Press("HintClose");
        Assert.False(HintWebView.IsView || FindObject("HintFrame").activeSelf || FindObject("HintWebView").GetComponent<WebViewObject>().Visible);
        Assert.Contains("メニュー内レクタングル", Ads.Rectangles);

        // Closing the menu shows one interstitial, drops the rectangle and shows both banners.
        // Sorting makes the banner check independent of the order they were shown in.
        Press("MenuClose");
        RunUntil(() => !FindObject("MenuBody").activeSelf, what: "the menu to close");
        Assert.Equal(1, Ads.Interstitials);
        Assert.Empty(Ads.Rectangles);
        Assert.Equal(new[] { "上段バナー", "下段バナー" }, Ads.Banners.OrderBy(b => b));
        Assert.False(StageGroup.Instance.IsObjColl);
        // The tool bar's buttons take taps again.
        Press("Contact");
    }

    [Fact]
    public void TheTutorialPagesTurnWithinTheirBoundsAndClosingEndsIt()
    {
        Enter(1);
        while (Text.IsActive || FindObject("TutorialBody2").activeSelf) ReadAll();
        Ads.IconShow("アイコン");
        OpenMenu();
        Press("Tutorial");
        var pages = FindObject("TutorialPages");
        Assert.True(pages.activeSelf);
        Assert.Empty(Ads.Icons);
        // On the first page the previous arrow is hidden.
        Assert.False(FindObject("TutorialPrev").activeSelf);

        Press("TutorialNext");
        Press("TutorialPrev");
        // The test waits for the next arrow to come back before checking that the previous arrow
        // is hidden again on page one.
        RunUntil(() => FindObject("TutorialNext").activeSelf, what: "the first page");
        Assert.False(FindObject("TutorialPrev").activeSelf);
        Press("TutorialNext");
        Press("TutorialNext");
        // After two turns forward, closing hides the next arrow at once, while the pages hide only
        // over later frames.
        Press("TutorialClose");
        Assert.False(FindObject("TutorialNext").activeSelf);
        RunUntil(() => !pages.activeSelf, what: "the tutorial to close");
        // The pages bring the icons back, then stage 1's end of the tutorial shows them again with none.
        Assert.Equal(2, Engine.Log.Count(l => l == "Ad: icons "));
        Assert.Empty(Ads.Icons);
    }

    [Fact]
    public void TheHintPageLoadsOnceForTheStage()
    {
        Enter(7);
        var view = FindObject("HintWebView").GetComponent<WebViewObject>();
        // Entering the stage loads the hint URL once, built from the stage number and its flags. A
        // later Init of the menu must neither load it again nor make the view visible.
        Assert.Equal(new[] { ServerExamination.BaseURL + "/hint.php?os=android&stage=7&adenable=adon&answer=on" }, view.LoadedUrls);
        UIManager.Instance.GetMenu.Init();
        Assert.Single(view.LoadedUrls);
        Assert.False(view.Visible);
    }
}
