/*
 * Plays the ending, the share and camera screenshots, the review prompts and the ads through
 * scenes put together in code. Fader and EndingScene build object trees with Obj and hand their
 * parts to the components' named fields with Engine.Set. PlayEnding registers those builders and
 * runs the ending up to its last page. Each test then clicks, calls handlers or steps frames. It
 * reads the outcome from which objects are active, Engine.OpenedUrls, the engine log, PlayerPrefs,
 * Ads and the requests Server receives.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Make;

/// <summary>Share and screenshots, reviews, the ending screen and the ads, through the classes that hold them.</summary>
public class ExtrasTests : StageTest
{
    /// <summary>
    /// It is stored under reviewurl before a scene starts, and the tests expect it to come back in
    /// Engine.OpenedUrls when a review is chosen.
    /// </summary>
    const string ReviewUrl = "https://store.example/review";

    /// <summary>The fader that outlives scene loads, with its cover and loading animation.</summary>
    static FadeManager Fader()
    {
        // The cover sits under the fader. The icon and text sit under a separate LoadingAnimation,
        // each with a UI2DSprite, and are set as that animation's objs list, which the title check
        // later watches turn on and off.
        var fade = Obj<FadeManager>("FadeManager");
        Engine.Set(fade, "cover", Obj<UI2DSprite>("FadeCover", fade.gameObject));
        var loading = Obj<LoadingAnimation>("LoadingAnimation");
        Engine.Set(loading, "objs", new[] { "LoadingIcon", "LoadingText" }.Select(n =>
        {
            var alpha = Obj<AnimatedAlpha>(n, loading.gameObject, false);
            alpha.gameObject.AddComponent<UI2DSprite>();
            return alpha;
        }).ToList());
        return fade;
    }

    /// <summary>The ending screen as its scene would hold it: three pages, the feedback popup and the closing buttons.</summary>
    static void EndingScene()
    {
        Fader();
        var root = Obj("UI Root");
        var ending = Obj<Ending>("Ending", root);
        var pages = Obj("Pages", ending.gameObject);
        foreach (var n in new[] { "Page1", "Page2", "Page3" }) Obj<UI2DSprite>(n, pages);
        Engine.Set(ending, "pageobj", pages.transform);
        var popup = Obj("Popup", root, false);
        Engine.Set(ending, "popup.body", popup);
        // Each tuple names the Ending field that receives a panel, the panel's name, and the
        // handler that its Yes and No buttons call with their answer; the third Obj argument is
        // true only for HowWas.
        foreach (var (field, ask, method) in new[] { ("popupobj", "HowWas", "OnHowWas"), ("reviewobj", "ReviewAsk", "OnReview"), ("reportobj", "ReportAsk", "OnReport") })
        {
            var panel = Obj(ask, popup, field == "popupobj");
            foreach (var answer in new[] { "Yes", "No" }) Pulsing(Button(answer, panel, ending, method, answer));
            Engine.Set(ending, "popup." + field, panel);
        }
        // The closing buttons call their handlers with no answer; both pulse, which the LineStamp
        // check reads as a local scale above 1 one step after the tap.
        var buttons = Obj("EndingButtons", root, false);
        Pulsing(Button("LineStamp", buttons, ending, "OnLineStamp"));
        Pulsing(Button("ToTitle", buttons, ending, "OnTitle"));
        Engine.Set(ending, "buttons", buttons);
    }

    /// <summary>A button that pulses when tapped, as the ending's buttons do.</summary>
    static void Pulsing(GameObject button) =>
        button.GetComponent<UIButton>().onClick.Add(Call(button.AddComponent<ButtonTweenScale>(), "StarUp"));

    /// <summary>
    /// Registers the builders so that loading a scene name runs them, then loads Ending and waits
    /// through its pages. It first checks that Page1 shows with the cover gone and the title music
    /// logged, then that the popup or the closing buttons appear with only Page3 still showing.
    /// </summary>
    void PlayEnding()
    {
        Engine.Register("Ending", EndingScene);
        Engine.Register("Title", Scenes.Title);
        PlayerPrefs.SetString("reviewurl", ReviewUrl);
        Engine.LoadScene("Ending");
        RunUntil(() => FindObject("Page1").activeSelf, what: "the first page");
        Assert.False(FindObject("FadeCover").activeSelf);
        Assert.True(Logged("Music: タイトル・リザルト"));
        RunUntil(() => FindObject("Popup").activeSelf || FindObject("EndingButtons").activeSelf, what: "the last page");
        Assert.False(FindObject("Page1").activeSelf || FindObject("Page2").activeSelf);
        Assert.True(FindObject("Page3").activeSelf);
    }

    /// <summary>
    /// Every panel has its own Yes and No children, so a child is looked up under its parent rather
    /// than by its name alone.
    /// </summary>
    static GameObject In(string parent, string name) => FindObject(parent).transform.Find(name).gameObject;

    [Fact]
    public void TheEndingAsksForAReviewThenLeadsToTheLineStampAndTheTitle()
    {
        PlayEnding();
        // Yes to the first question leads to the review question. Yes there stores 1 under 感想,
        // sends review=1, closes the popup and at last opens the review URL.
        Assert.True(Engine.Click(In("HowWas", "Yes")));
        Assert.True(FindObject("ReviewAsk").activeSelf);
        Assert.True(Engine.Click(In("ReviewAsk", "Yes")));
        Assert.Equal(1, PlayerPrefs.GetInt("感想"));
        Assert.NotNull(Server.WaitFor(r => r.Form.TryGetValue("review", out var v) && v == "1"));
        Assert.False(FindObject("Popup").activeSelf);
        RunUntil(() => Engine.OpenedUrls.Contains(ReviewUrl), what: "the review page");

        Assert.True(Engine.Click(FindObject("LineStamp")));
        Engine.Step();
        Assert.True(FindObject("LineStamp").transform.localScale.x > 1);
        // The whole line stamp address, built on ServerExamination.BaseURL, is compared, and the
        // server must also see linestore=1.
        Assert.Equal(ServerExamination.BaseURL + "webview/linestamp/linestamp.php?aid=YOUR_APP_ID&os=android&hash=none&viewtype=inline&mode=appli", Engine.OpenedUrls.Last());
        Assert.NotNull(Server.WaitFor(r => r.Form.TryGetValue("linestore", out var v) && v == "1"));

        // Going to the title shows the loading icon during the load, and afterwards both the fade
        // cover and the icon must go away.
        Assert.True(Engine.Click(FindObject("ToTitle")));
        RunUntil(() => Engine.SceneName == "Title", what: "the title");
        Assert.True(FindObject("LoadingIcon").activeSelf);
        RunUntil(() => !FindObject("FadeCover").activeSelf && !FindObject("LoadingIcon").activeSelf, 1f, "the title to brighten");
    }

    [Fact]
    public void TheEndingsReportGoesByMailAndOnceGivenThePopupIsNotAskedAgain()
    {
        PlayEnding();
        // No and then Yes takes the report path: report=1 reaches the server, a single mailto URL
        // is opened and the closing buttons show.
        Assert.True(Engine.Click(In("HowWas", "No")));
        Assert.True(Engine.Click(In("ReportAsk", "Yes")));
        Assert.NotNull(Server.WaitFor(r => r.Form.TryGetValue("report", out var v) && v == "1"));
        RunUntil(() => Engine.OpenedUrls.Any(), what: "the mail");
        Assert.StartsWith("mailto:feedback@mail.example?subject=", Engine.OpenedUrls.Single());
        Assert.True(FindObject("EndingButtons").activeSelf);

        // Loading the ending a second time goes straight to the closing buttons with the popup
        // left hidden, because a report was already given.
        Engine.LoadScene("Ending");
        RunUntil(() => FindObject("EndingButtons").activeSelf, what: "the closing buttons");
        Assert.False(FindObject("Popup").activeSelf);
    }

    [Fact]
    public void AScreenshotIsTakenUnderTheFlashAndShownUntilClosed()
    {
        Enter(4);
        ReadAll();
        Share share = null;
        Engine.Build(() =>
        {
            Fader();
            share = Obj<Share>("Share", FindObject("UI Root"));
            Engine.Set(share, "uicoll", Obj<BoxCollider2D>("ShareColl", share.gameObject));
            Engine.Set(share, "menu", UIManager.Instance.GetMenu);
            var panel = Obj("ScreenShotPanel", share.gameObject);
            Obj("ClipBoard", Obj("Frame", panel));
            Engine.Set(share, "screenshot.obj", panel);
            Engine.Set(share, "screenshot.screenshot", Obj<UI2DSprite>("Shot", panel));
            Engine.Set(share, "shareobj.shareobj", Obj("SNS", share.gameObject));
        });
        // Before anything is pressed, the share screen, its collider and the clipboard object are
        // all off while banners are showing.
        Assert.False(share.IsActive || share.IsUICollActive || FindObject("ClipBoard").activeSelf);
        Assert.NotEmpty(Ads.Banners);

        // The collider turns on at once; the panel then appears under the fade cover with the
        // shutter sound logged, and every banner is hidden.
        share.OnScreenShot();
        Assert.True(share.IsUICollActive);
        RunUntil(() => FindObject("ScreenShotPanel").activeSelf, what: "the screenshot");
        Assert.True(FindObject("FadeCover").activeSelf);
        Assert.True(Logged("Sound: 撮影"));
        Assert.Empty(Ads.Banners);
        var shot = Find<UI2DSprite>("Shot");
        // The shot's size is checked against these fixed numbers, not against the 640 by 1136
        // screen.
        Assert.Equal((326, 580), (shot.width, shot.height));
        RunUntil(() => !FindObject("FadeCover").activeSelf, what: "the flash to pass");
        share.OnClose();
        Assert.False(share.IsActive || share.IsUICollActive);
        Assert.True(Ads.Banners.SetEquals(new[] { "上段バナー", "下段バナー" }));

        // The rectangle ad is gone while the SNS panel is open and is back after ten steps once
        // the panel closes.
        Ads.RectangleShow("メニュー内レクタングル");
        share.OnSNS();
        Assert.True(FindObject("SNS").activeSelf);
        Assert.Empty(Ads.Rectangles);
        share.OnClose();
        Assert.False(FindObject("SNS").activeSelf);
        Engine.Step(10);
        Assert.Single(Ads.Rectangles);

        share.OnClipBoardCopy();
        Assert.Equal("テスト1", GUIUtility.systemCopyBuffer);
    }

    [Fact]
    public void TheCameraShotAndTheSharePreviewShowTheCaptureAndTheShareTextStaysEmptyWhenItsDownloadFails()
    {
        Enter(4);
        ReadAll();
        CameraObj camera = null;
        UIInfo.ShareInfo info = null;
        Engine.Build(() =>
        {
            camera = Obj<CameraObj>("CameraObj", FindObject("UI Root"));
            Engine.Set(camera, "obj", Obj("CameraPreview", camera.gameObject));
            Engine.Set(camera, "screenshot", Obj<UI2DSprite>("CameraShot", camera.gameObject));
            info = Obj<UIInfo.ShareInfo>("ShareInfo", FindObject("UI Root"));
            Engine.Set(info, "obj", info.gameObject);
            Engine.Set(info, "screenshot", Obj<UITexture>("SharePreview", info.gameObject));
            Engine.Set(info, "button.android", Obj("AndroidShare", info.gameObject, false));
            Engine.Set(info, "android_label", Obj<UIInput>("ShareText", info.gameObject));
        });
        Assert.False(camera.IsActive);
        // The camera's shot arrives over later frames, so the test waits for IsActive before it
        // checks the 270 by 380 size and the clipboard text.
        camera.OnScreenShot();
        RunUntil(() => camera.IsActive, what: "the camera's shot");
        Assert.Equal((270, 380), (camera.GetScreenShot.width, camera.GetScreenShot.height));
        camera.OnClipBoardCopy();
        Assert.Equal("テスト1", GUIUtility.systemCopyBuffer);
        camera.OnClose();
        Assert.False(camera.IsActive);

        // The download that Init starts is given a URL the WWW stub rejects as malformed without
        // sending anything. After two steps ShareText is therefore still empty, the error is
        // logged and the Android share button stays off.
        info.Init();
        Engine.Step(2);
        Assert.Equal("", info.ShareText);
        Assert.True(Logged("<url> malformed"));
        Assert.False(FindObject("AndroidShare").activeSelf);
        info.OnShare();
        // OnShare sizes the preview to the whole Screen. The texture is then cleared, so the wait
        // below can only pass once OnScreenShotShare puts a new one in.
        Assert.Equal((Screen.width, Screen.height), (Find<UITexture>("SharePreview").width, Find<UITexture>("SharePreview").height));
        Find<UITexture>("SharePreview").mainTexture = null;
        info.OnScreenShotShare();
        RunUntil(() => Find<UITexture>("SharePreview").mainTexture != null, what: "the share preview");
        Assert.Equal(2, Engine.Log.Count(l => l == "Sound: ボタン"));
    }

    [Fact]
    public void ReviewsMarkTheReviewAndOpenTheStorePage()
    {
        PlayerPrefs.SetString("reviewurl", ReviewUrl);
        Enter(5);
        ReadAll();
        Review review = null;
        Engine.Build(() =>
        {
            review = Obj<Review>("Review", FindObject("UI Root"));
            Engine.Set(review, "obj", Obj("ReviewPopup", review.gameObject));
        });
        Engine.Step();
        review.OnLaterReview();
        Assert.False(FindObject("ReviewPopup").activeSelf);
        Assert.Empty(Engine.OpenedUrls);

        FindObject("ReviewPopup").SetActive(true);
        // OnReview closes the popup, stores 1 under レビュー and opens the saved URL. StageClear's own
        // review call opens it a second time and leaves AdManager.IsExclusion true.
        review.OnReview();
        Assert.False(FindObject("ReviewPopup").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("レビュー"));
        Assert.Equal(new[] { ReviewUrl }, Engine.OpenedUrls);

        StageClear.Instance.OnReview();
        Assert.Equal(new[] { ReviewUrl, ReviewUrl }, Engine.OpenedUrls);
        Assert.True(AdManager.IsExclusion);
    }

    [Fact]
    public void AdsFollowTheirSwitchTheResumeAndTheEscapeIconConfirmation()
    {
        Enter(6);
        ReadAll();
        // With IsAd false, the ad-only object is off after one step.
        AdManager.IsAd = false;
        Engine.Build(() => Obj<AdEnableObject>("AdOnly", FindObject("UI Root")));
        Engine.Step();
        Assert.False(FindObject("AdOnly").activeSelf);

        // Coming back to the game asks for the full-screen ad, once for each pause.
        Engine.Pause(false);
        Assert.Equal(0, Ads.FullScreenAds);
        Engine.Pause(true);
        Engine.Pause(false);
        Engine.Pause(false);
        Assert.Equal(1, Ads.FullScreenAds);

        // The escape-icon close-up shows its page; the menu hides it and shows it again on closing.
        UpScreenGroup.Instance.OnUpScreen("EscapeIcon");
        // The close-up adds its own banner and shows the common web view on the Android escape
        // icon page.
        Assert.Contains("アップ画面下段バナー", Ads.Banners);
        var view = Find<WebViewObject>("CommonWebView");
        Assert.True(view.Visible);
        Assert.Equal(new[] { ServerExamination.BaseURL + "webview/escapeicon/escapeicon.php?os=android" }, view.LoadedUrls);
        // SelectUpScreenClose leaves the web view visible. Only the menu hides it, and closing the
        // menu brings it back over later frames.
        UpScreenGroup.Instance.SelectUpScreenClose("EscapeIcon");
        Assert.True(view.Visible);
        OpenMenu();
        Assert.False(view.Visible);
        Press("MenuClose");
        RunUntil(() => view.Visible, what: "the escape icons' page again");

        // A tap on the page's icon asks first; closing the question takes the page away and leaves the link alone.
        const string link = "https://promo.example/app";
        // The web view stub keeps the callback passed to Init, so calling it stands in for a tap
        // on a link inside the page.
        view.Callback(link);
        var confirm = FindObject("ActAdConfirmation");
        Assert.True(confirm.activeSelf);
        Press("AdClose");
        Assert.False(confirm.activeSelf || view.Visible);
        Assert.Empty(Engine.OpenedUrls);

        // Yes opens the link and closes the question, which then opens and answers again.
        UpScreenGroup.Instance.OnUpScreen("EscapeIcon");
        view.Callback(link);
        Press("AdYes");
        RunUntil(() => !confirm.activeSelf, what: "the question to close");
        Assert.Equal(new[] { link }, Engine.OpenedUrls);
        view.Callback(link);
        Press("AdYes");
        // The second Yes opens the same link again, which makes two entries.
        RunUntil(() => Engine.OpenedUrls.Count == 2 && !confirm.activeSelf, what: "the second answer");

        Text.UpClose();
        Assert.False(view.Visible);
    }
}
