/*
 * Plays the clear screen that follows a finished stage. Each test enters a stage through the
 * StageTest base, reads its opening text and starts the clear event by hand, then checks what the
 * event records and where each of its buttons leads. The event's effects are read back from the
 * saved PlayerPrefs flags, the log request caught by the shared test server and the ad rectangles.
 * Each scene change is awaited with RunUntil, since a load takes frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageClearTests : StageTest
{
    StageClear Clear => StageClear.Instance;

    /// <summary>
    /// Enter stops once the opening text is typed out, and ReadAll taps through that text and
    /// closes it, so the clear event starts with no text on screen.
    /// </summary>
    void ClearStage(int stage)
    {
        Enter(stage);
        ReadAll();
        Clear.EventStart();
    }

    [Fact]
    public void EventStartLogsTheClearUnlocksTheNextStageAndItsButtonsLeadOn()
    {
        ClearStage(3);
        // The log request is matched by its URL and by a clearstage form field equal to the stage
        // number, so the assertion needs WaitFor to find the request for stage 3.
        Assert.NotNull(Server.WaitFor(r => r.Url.EndsWith("/log.php") && r.Form.TryGetValue("clearstage", out var n) && n == "3"));
        Assert.Equal(1, PlayerPrefs.GetInt("ステージ4_解放"));
        Assert.Equal(1, PlayerPrefs.GetInt("ステージ3_クリア"));
        Assert.True(Clear.IsActive);
        Assert.Equal("3", Find<UILabel>("ClearStageNumber").text);
        Assert.True(StageGroup.Instance.IsObjColl);

        // The clear button takes taps only after it fades in, and Next still takes none at that
        // point; each Click result tells whether the tap landed.
        RunUntil(() => FindObject("ClearButton").GetComponent<Collider2D>().enabled, what: "the clear button to fade in");
        Assert.False(FindObject("Next").GetComponent<Collider2D>().enabled);
        Assert.True(Engine.Click(FindObject("ClearButton")));
        RunUntil(() => FindObject("Next").GetComponent<Collider2D>().enabled, what: "the buttons to slide in");
        Assert.True(Clear.IsJointActive);
        Assert.Contains("クリア時レクタングル", Ads.Rectangles);

        // Tapping Next removes the rectangle ad before Stage04 loads.
        Assert.True(Engine.Click(FindObject("Next")));
        Assert.Empty(Ads.Rectangles);
        RunUntil(() => Engine.SceneName == "Stage04", what: "the next stage");
    }

    [Theory]
    [InlineData("Retry", "Stage05")]
    [InlineData("StageSelect", "StageSelect")]
    [InlineData("Home", "Title")]
    [InlineData("Menu/Title", "Title")]
    [InlineData("Menu/StageSelect", "StageSelect")]
    public void EachWayOutLoadsItsScene(string button, string scene)
    {
        ClearStage(5);
        var menu = button.StartsWith("Menu/");
        // Menu buttons are looked up under MenuButtons by the name after the five-letter prefix,
        // so Menu/Title finds Title; other buttons are looked for under Others first and then by
        // name anywhere.
        var go = menu ? FindObject("MenuButtons").transform.Find(button.Substring(5)).gameObject : FindObject("Others").transform.Find(button)?.gameObject ?? FindObject(button);
        // The button's onClick delegates are run directly with no tap, so no wait for the buttons
        // to become tappable comes first.
        EventDelegate.Execute(go.GetComponent<UIButton>().onClick);
        RunUntil(() => Engine.SceneName == scene, what: scene);
    }

    [Fact]
    public void ReportOpensTheReportMail()
    {
        // The report is opened in stage 1 without the clear event. It sets the ad exclusion flag
        // and opens a single URL, a mailto link whose subject starts with the platform and a
        // version.
        Enter(1);
        Clear.OnReport();
        Assert.True(AdManager.IsExclusion);
        Assert.StartsWith("mailto:support@studio.example?subject=android%201.0.3%20", Engine.OpenedUrls.Single());
    }
}
