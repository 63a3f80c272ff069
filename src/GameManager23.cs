/*
 * Runs the next stage in the same house. The player starts with the memo from the previous stage
 * and a bottle, the stove fire is already lit, and the second basement shelf is wired to Check.
 * Dipping the memo at either the barrel or the garden fountain swaps "item(memo_st23)1" for
 * "item(memo_st23)2" and shows the wet version. The shelf opens when its input matches, and
 * picking up the scoop runs IStageClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager23 : BaseGameManager
{
    /// <summary>
    /// Zoomed scoop object hidden on pickup, and the wet-memo up object shown by WetMemo.
    /// </summary>
    GameObject wetmemo, scoop;
    List<GameObject> staubfires = new List<GameObject>();

    /// <summary>
    /// Four-entry shelf answer compared with shelf.GetAnswer in Check.
    /// </summary>
    List<string> answers = new List<string>(new string[] { "8", "2", "5", "7" });

    BaseUGShelf shelf;

    [ContextMenu("Cache")]
	private void Cache()
	{
        base.Cache();
	}

    protected override IEnumerator Init()
    {
		GetStageGroup.SetLocation("家");
		GetStageGroup.ActiveStage("地下室");

        List<GameExtention.ItemInfo> items = new List<GameExtention.ItemInfo>() {
            { new GameExtention.ItemInfo("item(memo_st23)1", "St23ItemMemo") },
            { new GameExtention.ItemInfo("item(bottle)" ,"ItemBottle") },
        };

		GetItem.OnItemGet(items, false);

        scoop = StageGroup.GetStageObject("アイテムスコップ(ズーム)");

        wetmemo= UpScreenGroup.GetUpObject("St23メモを濡らした(アイテムアップ)");

        staubfires.Add(StageGroup.GetStageObject("書斎のストーブ火"));
        staubfires.Add(StageGroup.GetStageObject("書斎のストーブ火(ズーム)"));
        staubfires.Add(UpScreenGroup.GetUpObject("書斎のストーブ火着いてる"));
        // The stove fire is shown in all three views from the start.
        staubfires.ForEach(obj => obj.SetActive(true));

        shelf = UpScreenGroup.GetUpScreenObj("UnderGroundShelf2").GetComponent<BaseUGShelf>();
        shelf.SetCheck(Check);

        yield return  null;
    }
        
    protected override IEnumerator IFade()
    {
		GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
		GetStageGroup.IsObjColl = true;

		camera3d.BackGroundColor = underground_color;
		yield return StartCoroutine(base.IFade());

        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerShow("上段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
            Singleton<AdManager>.Instance.IconShow(new string[] { "アイテムアイコン" });
        }

        // Not awaited, so the opening text runs after IFade returns.
        StartCoroutine( IEventStrat());
    }

    #region 開始イベント
    private IEnumerator IEventStrat()
    {
        yield return null;
        yield return StartCoroutine(GetStageTextSend("開始"));

    }
    #endregion

    #region 終了イベント
    private IEnumerator IStageClear()
    {
		GetTextWindow.IsClear = true;
		GetStageGroup.IsForeverObjColl = true;
		GetTextWindow.IsCloseSound = false;

        // Same clear sequence as the previous stage, except the first text is keyed to the scoop.
        List<TextData.Data.Content.Line> data = GetStageText.GetText("（終了）中のスコップをタップ");
        data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;

        yield return StartCoroutine(GetStageTextSend(data));

		GetTextWindow.IsUICollid = true;

        AudioObject clip = AudioController.Play("拍手");
        // The next text waits for the clapping clip to end.
        yield return new WaitForSeconds(clip.clipLength);

        data = GetStageText.GetText("拍手が終わった後");
        data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;

        yield return StartCoroutine(GetStageTextSend(data));

		GetTextWindow.IsUICollid = true;

		GetStageClear.EventStart(null);
    }
    #endregion

    protected override void SetText()
    {
    }
        
    /// <summary>
    /// ステージを移動ボタンから移動した時よばれる
    /// </summary>
    public override void OnStageMoveed()
    {
        base.OnStageMoveed();

        // Locations are checked in order, and anything matching neither test gets indoor_color.
        if (GetStageGroup.Location.Contains("屋上庭園"))
        {
            camera3d.BackGroundColor = garden_color;
        }
        else if (GetStageGroup.Location.Contains("地下室"))
        {
            camera3d.BackGroundColor = underground_color;
        }
        else
        {
            camera3d.BackGroundColor = indoor_color;
        }
    }

    /// <summary>
    /// アイテムのズーム画面を開く前に呼ばれる
    /// </summary>
    /// <param name="itembox">Itembox.</param>
    public override void ItemUpScreen(ItemBox itembox)
    {
        base.ItemUpScreen(itembox);
    }

    /// <summary>
    /// ズーム画面を閉じる前に呼ばれる
    /// </summary>
    public override void OnZoomClose() 
    {
    }

    public override void OnUpClose(string upname) 
    {
    }

    public override void OnUnderGroundBarrel()
    {
        // The barrel reacts only while the dry memo is held and otherwise does nothing. The
        // fountain falls back to its base behaviour instead.
        if (Session.GetBoolean("item(memo_st23)1", false))
        {
            WetMemo();
        }
    }

    public override void OnGardenFountain(GameObject obj)
    {
        if (!Session.GetBoolean("item(memo_st23)1", false))
        {
            base.OnGardenFountain(obj);
        }
        else {
            WetMemo();
        }
    }

    /// <summary>
    /// Shared by the barrel and the fountain. It consumes the dry memo and gives the wet memo under
    /// the same up-screen name, then opens that screen and queues the wetting text.
    /// </summary>
    private void WetMemo()
    {
        AudioController.Play("discover");
        wetmemo.SetActive(true);
        GetItem.ItemUsed(new string[] { "item(memo_st23)1" });
        GetItem.OnItemGet("item(memo_st23)2", "St23ItemMemo", false);
        GetUpScreen.OnUpScreen("St23ItemMemo", true);
        AddToStartStageTextSend("メモを水につける");
    }

    void Check()
    {
        if (shelf.GetAnswer.ListEqual(answers))
        {
            AudioController.Play("unlock");

            // IsAnswer stays set, so later taps open the shelf directly.
            shelf.IsAnswer = true;
            AddToStartCommonTextSend("正解のようだ");
        }
    }

    public void OnItemShovel()
    {
        // Hides the zoomed scoop so it can't be taken twice, then gives the item and starts the
        // clear sequence.
        scoop.SetActive(false);

        GetItem.OnItemGet("item(scoop)", "ItemScoop", true);
        GetUpScreen.OnUpScreen("ItemScoop", true);
        StartCoroutine(IStageClear());
    }


    public override void OnUnderGroundShelf2(GameObject defaultobj, GameObject obj)
    {
        // An unsolved shelf opens its input screen, and a solved one calls ActiveChange. The open
        // sound plays only if obj ends up active.
        if (shelf.IsAnswer)
        {
            ActiveChange(defaultobj, obj);
        }
        else {
            GetUpScreen.OnUpScreen("UnderGroundShelf2", true);
        }

        if (obj.activeSelf)
            AudioController.Play("open");
    }
}
