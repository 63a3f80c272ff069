/*
 * Tests for the title scene, run through Engine: each test registers and loads the scene, steps
 * frames, clicks objects by name and checks which objects are active, which banners Ads holds and
 * which scene gets loaded. Launch must run before any lookup, since it registers the scene
 * factory, loads it and steps once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
    TitleManager title;

    void Launch()
    {
        Engine.Register("Title", Scenes.Title);
        Engine.LoadScene("Title");
        // The manager is found right after loading and before the first step.
        title = UnityEngine.Object.FindObjectOfType<TitleManager>();
        Engine.Step();
    }

    /// <summary>
    /// The pattern "is var _" always matches, so this returns the window's first UILabel child,
    /// inactive ones included.
    /// </summary>
    UILabel WindowLabel(string window) => Find<UILabel>("Label") is var _ ? FindObject(window).GetComponentInChildren<UILabel>(true) : null;

    [Fact]
    public void LaunchWaitsForTheFadeThenShowsBothBanners()
    {
        Launch();
        Assert.True(FindObject("Osusume").activeSelf);
        Assert.True(Ads.Banners.SetEquals(new[] { "上段バナー", "下段バナー" }));
    }

    [Fact]
    public void AnAdPackageIsShownInsteadOfTheBannersAndItsCloseShowsTheEscapeBanner()
    {
        // The factory sets the package as available before the first step, so the scene shows it
        // instead of the two banners.
        Engine.Register("Title", () => { Scenes.Title(); Find<ActPackage>("ActPackage").available = true; });
        Engine.LoadScene("Title");
        Engine.Step();
        Assert.True(FindObject("ActPackage").activeSelf);
        Assert.Empty(Ads.Banners);

        Assert.True(Engine.Click(FindObject("CloseButton")));
        Assert.False(FindObject("ActPackage").activeSelf);
        Assert.True(FindObject("EscapeBanner").activeSelf);
    }

    /// <summary>Waits for the line to be typed out and its close mark, then taps the window to move on.</summary>
    static void ReadLine(string window, string line)
    {
        var label = FindObject(window).GetComponentInChildren<UILabel>(true);
        // The script marks line breaks with ";;", so the expected text swaps them for "\n" before
        // comparing with the label.
        RunUntil(() => FindObject(window).transform.Find("CloseButton").gameObject.activeSelf && label.text == line.Replace(";;", "\n"), what: line);
        Engine.Click(FindObject(window));
    }

    [Fact]
    public void NewGamePlaysTheOpeningPagesAndLoadsTheFirstStage()
    {
        Launch();
        Assert.True(Engine.Click(FindObject("StartButton")));
        var system = FindObject("SystemWindow").GetComponentInChildren<UILabel>(true);
        RunUntil(() => system.text.Length > 0, what: "the first line to start typing");
        Assert.True(FindObject("Page1").activeSelf);

        // A tap while a line types shows the whole line at once.
        Engine.Click(FindObject("SystemWindow"));
        // The tap is given two frames to take effect before the text is checked.
        Engine.Step(2);
        Assert.Equal(Scenes.Opening[0][0], system.text);
        ReadLine("SystemWindow", Scenes.Opening[0][0]);
        ReadLine("SystemWindow", Scenes.Opening[0][1]);
        Assert.True(FindObject("MailEffect").activeSelf);
        RunUntil(() => FindObject("Page2").activeSelf, what: "page 2");
        Assert.False(FindObject("SystemWindow").activeSelf);

        Assert.True(Engine.Click(FindObject("EntryButton")));
        // activeInHierarchy is used so the check passes only once Page3's parents are active too.
        RunUntil(() => FindObject("Page3").activeInHierarchy, what: "page 3");
        Assert.False(FindObject("Page1").activeSelf);
        foreach (var line in Scenes.Opening[1]) ReadLine("TextWindow", line);
        RunUntil(() => Engine.SceneName == "Stage01", what: "Stage01 to load");
    }

    [Fact]
    public void SelectWaitsForTheTapSoundThenLoadsTheStageSelectAndTakesNoSecondTap()
    {
        Launch();
        Assert.True(Engine.Click(FindObject("SelectButton")));
        // Once Select is tapped, both buttons refuse clicks.
        Assert.False(Engine.Click(FindObject("StartButton")));
        Assert.False(Engine.Click(FindObject("SelectButton")));
        Assert.False(FindObject("EscapeBanner").activeSelf);
        RunUntil(() => Engine.SceneName == "StageSelect", what: "the stage select");
        // Counting the log entry proves the stage select loaded exactly once.
        Assert.Equal(1, Engine.Log.Count(l => l == "Scene loaded: StageSelect"));
    }
}
