/*
 * Loads the settings asset and checks that it is the object Resources caches, that it lists
 * Stage01 to Stage25 with 25 stage texts and 2 common texts, and that scene numbers and text
 * lookups follow whichever stage scene is loaded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's data as its loaders read it.</summary>
public class DataTests : GameTest
{
    [Fact]
    public void TheSettingListsTheStagesAndEachStageReadsItsOwnTextFile()
    {
        GameDataExtension.LoadSetting();
        var data = GameDataExtension.Data;
        Assert.Same(data, Resources.Load<GameSetting>("GameSetting"));
        Assert.Equal(Enumerable.Range(1, 25).Select(n => "Stage" + n.ToString("d2")), data.SceneList);
        Assert.Equal(25, data.StageText.GetData.Count);
        Assert.Equal(2, data.CommonText.GetData.Count);

        Engine.LoadScene("Stage03");
        GameExtention.SceneManager.Init();
        // Stage03 is third in SceneList, so its zero-based number is 2 and the next scene name is
        // Stage04.
        Assert.Equal(2, GameExtention.SceneManager.NowSceneID);
        Assert.Equal("Stage04", GameExtention.SceneManager.NextSceneName);
        Assert.Contains("三問目", data.StageText.GetText("開始")[0].text);
        // A key the stage lacks is read from the last stage's file.
        Assert.Equal("オウムが何か言いたそうだ。", data.StageText.GetText("オウムをタップ")[0].text);
        Assert.Contains(Engine.Log, l => l.Contains("GetText key--->オウムをタップ"));

        var opening = GameDataExtension.Data.StageText.GetText(0, "開始");
        Assert.Equal(7, opening.Count);
        Assert.Equal("幹事", opening[0].platename);
        var question = data.CommonText.GetText(1, "質問-02");
        Assert.Equal(("3", "D", "はい-いいえ-その他"), (question[0].face, question[0].platetype, question[0].pointtype));
        Assert.Contains("\n", data.StageText.GetText(0, "（終了）鍵を時計に使用")[0].text);
    }
}
