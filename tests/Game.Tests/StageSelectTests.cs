/*
 * Drives the stage select screen reached from the title. Open registers both scenes, loads the
 * title, taps its select button and waits for the switch. One test seeds unlock and clear flags in
 * PlayerPrefs, checks how the 25 stage buttons reflect them and checks that a tap loads the stage.
 * The other test returns to the title.
 */
using System.Linq;
using StageSelect;
using UnityEngine;
using Xunit;

public class StageSelectTests : GameTest
{
    SceneLabel Button(int n) => Find<SceneLabel>("Stage" + n.ToString("d2"));

    void Open()
    {
        Engine.Register("StageSelect", Scenes.StageSelect);
        Engine.Register("Title", Scenes.Title);
        Engine.LoadScene("Title");
        // A frame is run after each load before the scene's objects are tapped or inspected.
        Engine.Step();
        Engine.Click(FindObject("SelectButton"));
        RunUntil(() => Engine.SceneName == "StageSelect", what: "the stage select");
        Engine.Step();
    }

    [Fact]
    public void TheButtonsFollowTheUnlockAndClearFlagsAndATapLoadsItsStage()
    {
        PlayerPrefs.SetInt("ステージ1_クリア", 1);
        PlayerPrefs.SetInt("ステージ2_解放", 1);
        // Setting the secret flag is what stage 21's unlock is expected to follow from.
        PlayerPrefs.SetInt("シークレット解放", 1);
        Open();

        Assert.Equal(Enumerable.Range(1, 25).Select(n => "Stage" + n.ToString("d2")),
            Object.FindObjectsOfType<SceneLabel>().Select(s => s.name).OrderBy(n => n));
        // Opening the screen writes unlock flags of its own: stage 1 is unlocked though never set,
        // and stage 21 is unlocked from the secret flag.
        Assert.Equal(1, PlayerPrefs.GetInt("ステージ1_解放"));
        Assert.Equal(1, PlayerPrefs.GetInt("ステージ21_解放"));
        // Stage 1 is cleared, so its Clear mark shows. Stage 2 is only unlocked, so it is
        // tappable, shows no mark and is labelled 2. Stage 3 is locked, untappable and grey, and
        // stage 22 stays locked although stage 21 is open.
        Assert.True(Button(1).IsCollider && FindObject("Stage01").transform.Find("Clear").gameObject.activeSelf);
        Assert.True(Button(2).IsCollider && !FindObject("Stage02").transform.Find("Clear").gameObject.activeSelf);
        Assert.Equal("2", FindObject("Stage02").GetComponentInChildren<UILabel>().text);
        Assert.False(Button(3).IsCollider);
        Assert.Equal(Color.gray, FindObject("Stage03").GetComponent<UI2DSprite>().color);
        Assert.True(Button(21).IsCollider);
        Assert.False(Button(22).IsCollider);

        // The click on locked stage 3 does not land. Once stage 2 is tapped, the other buttons
        // stop taking taps, as stage 1 shows, while Stage02 loads.
        Assert.False(Engine.Click(Button(3).gameObject));
        Assert.True(Engine.Click(Button(2).gameObject));
        Assert.False(Button(1).IsCollider);
        RunUntil(() => Engine.SceneName == "Stage02", what: "Stage02 to load");
    }

    [Fact]
    public void TheTitleButtonGoesBackToTheTitle()
    {
        Open();
        Assert.True(Engine.Click(FindObject("TitleButton")));
        RunUntil(() => Engine.SceneName == "Title", what: "the title");
        Assert.NotNull(Object.FindObjectOfType<TitleManager>());
    }
}
