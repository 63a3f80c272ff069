/*
 * Runs one escape-game stage. Init hands out the starting items, caches the stage and up-screen
 * objects into lists, and registers callbacks on the cat animator, the cat tween and the shelf.
 * IFade then shows the banners and starts the opening text. Puzzle progress lives in Session
 * booleans: the gold key becomes an axe, the axe splits the log into firewood, and firewood plus a
 * match light the stove, which starts the cat animation chain. The shelf opens once Check accepts
 * its input, and taking the memo runs IStageClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager22 : BaseGameManager
{

    /// <summary>
    /// Scene and zoom versions of the axe, hidden together when the gold key is used.
    /// </summary>
    List<GameObject> axes = new List<GameObject>();
    List<GameObject> logs= new List<GameObject>();
    List<GameObject> staubfires= new List<GameObject>();
    Animator catanima;
    TweenPosition cat;
    GameObject ug_cat;

    /// <summary>
    /// Objects that CatAnimaFinish shows or hides together on its second call: the playroom cats
    /// and balls appear, and allballs is hidden.
    /// </summary>
    List<GameObject> playroom_cats = new List<GameObject>();
    List<GameObject> allballs = new List<GameObject>();
    List<GameObject> balls = new List<GameObject>();

    BaseUGShelf shelf;
    /// <summary>
    /// Shelf answer that Check compares with shelf.GetAnswer through ListEqual.
    /// </summary>
    List<string> answers = new List<string>(new string[] { "8", "0", "0" });

    /// <summary>
    /// Number of CatAnimaFinish calls. The first shows the tweened cat, the second hides the
    /// animator and swaps the balls, and later calls only clear the input flags.
    /// </summary>
    int eventcount = 0;
    /// <summary>
    /// Taps that restarted the cat tween, capped at 2 by OnUnderGroundCat. CatTweenFinish acts only
    /// when it equals 2.
    /// </summary>
    int cat_tapcount;
    
    /// <summary>
    /// Unity's ContextMenu attribute lets base.Cache be run from the component's Inspector menu.
    /// </summary>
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
            { new GameExtention.ItemInfo("item(gold_key)", "ItemGoldKey") },
            { new GameExtention.ItemInfo("item(match)" ,"ItemMatch") },
            { new GameExtention.ItemInfo("item(bottle)" ,"ItemBottle") },
        };

		GetItem.OnItemGet(items, false);

		axes.Add(StageGroup.GetStageObject("地下室の斧(オブジェ)"));
		axes.Add(StageGroup.GetStageObject("地下室の斧(ズーム)"));

        logs.Add(StageGroup.GetStageObject("地下室の丸太(オブジェ)"));
        logs.Add(StageGroup.GetStageObject("地下室の丸太(ズーム)"));

        catanima = StageGroup.GetStageObject("猫アニメーション").GetComponent<Animator>();
        // Animation events on the cat animator are routed to CatAnimaFinish through
        // AddEventDelegate.
        catanima.GetComponent<AddEventDelegate>().AddEvent(CatAnimaFinish);

        ug_cat = StageGroup.GetStageObject("地下室の猫(オブジェ)");
        cat = StageGroup.GetStageObject("書斎の猫(ズーム)").GetComponent<TweenPosition>();
        // CatTweenFinish runs each time the cat tween finishes, whatever tap started it.
        cat.SetOnFinished(CatTweenFinish);

        playroom_cats.Add(StageGroup.GetStageObject("遊戯室の猫(オブジェ)"));
        playroom_cats.Add(StageGroup.GetStageObject("遊戯室の猫(ズーム)"));

        staubfires.Add(StageGroup.GetStageObject("書斎のストーブ火"));
        staubfires.Add(StageGroup.GetStageObject("書斎のストーブ火(ズーム)"));
        // The lit stove is switched on in all three views at once, so this list mixes stage and
        // up-screen objects.
        staubfires.Add(UpScreenGroup.GetUpObject("書斎のストーブ火着いてる"));

        allballs.Add(StageGroup.GetStageObject("遊戯室のボール10個(オブジェ)"));
        allballs.Add(StageGroup.GetStageObject("ビリヤードのボール(ズーム)"));
        allballs.Add(UpScreenGroup.GetUpObject("ビリヤードのボール(アップ)"));

        balls.Add(StageGroup.GetStageObject("遊戯室のボール4個(オブジェ)"));
        balls.Add(StageGroup.GetStageObject("ビリヤードのボール4個(ズーム)"));
        balls.Add(UpScreenGroup.GetUpObject("ビリヤードのボール4個(アップ)"));

        shelf = UpScreenGroup.GetUpScreenObj("UnderGroundShelf1").GetComponent<BaseUGShelf>();
        // The shelf calls Check to test its current input.
        shelf.SetCheck(Check);

        yield return null;
    }

    protected override IEnumerator IFade()
    {
		// The bottom toolbar and the object collision flag are set before the base fade runs.
		GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
		GetStageGroup.IsObjColl = true;

		camera3d.BackGroundColor = underground_color;
		yield return StartCoroutine(base.IFade());

        // Ads are optional. When no AdManager instance exists, the banners and icon are skipped
        // and the stage still starts.
        if (Singleton<AdManager>.Instance != null) {
            Singleton<AdManager>.Instance.BannerShow("上段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
            Singleton<AdManager>.Instance.IconShow(new string[] { "アイテムアイコン" });
        }

        // Started without being awaited, so IFade finishes while the opening text runs.
        StartCoroutine(IEventStrat());
    }

    #region 開始イベント
    private IEnumerator IEventStrat()
    {
        // Waits one frame before sending the opening text.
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

        List<TextData.Data.Content.Line> data = GetStageText.GetText("（終了）中のメモをタップ");
        // When the first line starts, the text window is told to close the zoom first.
        data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;

        yield return StartCoroutine(GetStageTextSend(data));

		GetTextWindow.IsUICollid = true;

        // The next text waits for the full length of the clapping clip.
        AudioObject clip = AudioController.Play("拍手");
        yield return new WaitForSeconds(clip.clipLength);

        data = GetStageText.GetText("拍手が終わった後");
        data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;

        yield return StartCoroutine(GetStageTextSend(data));

		GetTextWindow.IsUICollid = true;

		// Control passes to the stage-clear screen once both texts have finished.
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

        // Locations are tested in order, so a name containing the garden location gets
        // garden_color first. Any name matching neither test gets indoor_color.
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

    public override void OnUnderGroundChainAx()
    {
        // Without the gold key, the base behaviour runs. With it, the key is consumed and the axe
        // item replaces both axe objects.
        if (!Session.GetBoolean("item(gold_key)", false))
        { 
            base.OnUnderGroundChainAx();
            return;
        }

        axes.ForEach(obj => obj.SetActive(false));
        GetItem.ItemUsed(new string[] { "item(gold_key)" });

        GetItem.OnItemGet("item(ax)", "ItemAx", true);
        // The current up screen is closed before the axe item's up screen is opened.
        GetUpScreen.SelectUpScreenClose(string.Empty);
        GetUpScreen.OnUpScreen("ItemAx", true);

        AddToStartStageTextSend("斧に金の鍵を使用");
    }

    public override void OnUnderGroundLog()
    {

        // The flag is set before the sound delay, so a second tap during the cutting sound returns
        // here and the swap runs only once.
        if (Session.GetBoolean("丸太を割る", false))
        {
            return;
        }

        if (!Session.GetBoolean("item(ax)", false))
        {
            base.OnUnderGroundLog();
            return;
        }

        Session.SetBoolean("丸太を割る", true);
        AudioObject clip= AudioController.Play("cut_wood");

        // Hiding the logs and handing over the firewood waits until the cutting sound ends.
        CoroutineCommon.CallWaitForSeconds(clip.clipLength, () =>
        {
            logs.ForEach(obj => obj.SetActive(false));
            GetItem.ItemUsed(new string[] { "item(ax)" });

            GetItem.OnItemGet("item(firewood)", "ItemFireWood", true);
            GetUpScreen.SelectUpScreenClose(string.Empty);
            GetUpScreen.OnUpScreen("ItemFireWood", true);

            AddToStartStageTextSend("斧で丸太を割る");
        });
    }

    public override void OnUpStudyRoomStaubFire()
    {
        OnUpStudyRoomStaubFireText();
    }

    /// <summary>
    /// Branches in order on the stove's state: already lit, firewood inserted, no firewood held, or
    /// firewood held. For example, a first tap while holding firewood sets 薪入れた. A later tap with
    /// the match then lights the stove and starts the cat sequence.
    /// </summary>
    public override void OnUpStudyRoomStaubFireText()
    {
        if (Session.GetBoolean("火をつけた", false))
        {
            AddToStartCommonTextSend("ストーブ(燃えている)をタップ");
        }
        //薪入れた→火をつける
        else if(Session.GetBoolean("薪入れた", false))
        {
            if (Session.GetBoolean("item(match)", false))
            {
                AudioController.Play("fire");
                Session.SetBoolean("火をつけた", true);

                staubfires.ForEach(obj => obj.SetActive(true));

                GetItem.ItemUsed(new string[] { "item(match)" });

                // The basement cat is hidden as the animated cat takes over.
                ug_cat.SetActive(false);
                StartCoroutine(IAnimaStart());
            }
            else
            {
                AddToStartCommonTextSend("ストーブをタップ");
            }
        }
        //薪なし
        else if (!Session.GetBoolean("item(firewood)", false))
        {
            AddToStartCommonTextSend("ストーブ(St21以降)をタップ");
        }
        //薪あり→薪をいれる
        else
        {
            AudioController.Play("popup");

            Session.SetBoolean("薪入れた", true);
            GetItem.ItemUsed(new string[] { "item(firewood)" });
            AddToStartStageTextSend("薪をストーブに入れる");
        }
    }

    /// <summary>
    /// Sends the lighting text, sets the UI and object collision flags, and closes every screen.
    /// After half a second it plays the cat animation. CatAnimaFinish clears those flags one frame
    /// after each animation event.
    /// </summary>
    private IEnumerator IAnimaStart() {
        yield return AddToStartStageTextSend("マッチで火をつける");

        GetTextWindow.IsUICollid = true;
        GetStageGroup.IsObjColl = true;

        GetUpScreen.AllUpScreenClose();
        GetZoomScreen.AllScreenDisable();

        yield return new WaitForSeconds(0.5f);

        AudioController.Play("cat");
        catanima.Play("猫アニメーション");
    }


    public void CatAnimaFinish() {
        eventcount++;

        if (eventcount == 1)
        {
            cat.SetActive(true);
        }
        else if (eventcount == 2) {
            catanima.gameObject.SetActive(false);

            playroom_cats.ForEach(obj => obj.SetActive(true));
            allballs.ForEach(obj => obj.SetActive(false));
            balls.ForEach(obj => obj.SetActive(true));
        }
        // On every call, the flags are cleared one frame later rather than immediately.
        CoroutineCommon.CallWaitForOneFrame(() => {
            GetTextWindow.IsUICollid = false;
            GetStageGroup.IsObjColl = false;
        });
    }

    public override void OnUnderGroundCat() {

        // The tween is restarted only while it is idle and fewer than two taps have been counted.
        // Any other tap just meows.
        if (cat.enabled==false && cat_tapcount < 2)
        {
            AudioController.Play("cat");
            cat.ResetToBeginning();
            cat.enabled = false;
            cat_tapcount++;
            cat.PlayForward();
        }
        else {
            AudioController.Play("cat");
        }
    }

    private void CatTweenFinish()
    {
        // Runs only after the second tap's tween. It disables the collider so no further taps
        // register and sets the input flags. Half a second later it disables the zoom screens and
        // hides the cat, and after another half second it plays the escape animation, whose event
        // becomes the second CatAnimaFinish call.
        if (cat_tapcount == 2)
        {
            cat.GetCollider2D().enabled = false;
            GetTextWindow.IsUICollid = true;
            GetStageGroup.IsObjColl = true;
            CoroutineCommon.CallWaitForSeconds(0.5f, () =>
            {
                GetZoomScreen.AllScreenDisable();
                cat.SetActive(false);
                CoroutineCommon.CallWaitForSeconds(0.5f, () =>
                {
                    catanima.Play("猫アニメーション逃げる");
                });
            });
        }
    }

    void Check() {
        if (shelf.GetAnswer.ListEqual( answers))
        {
            AudioController.Play("unlock");

            // IsAnswer stays true, so OnUnderGroundShelf1 opens the shelf directly from then on.
            shelf.IsAnswer = true;
            AddToStartCommonTextSend("正解のようだ");
        }
    }

    public override void OnUnderGroundShelf1(GameObject defaultobj, GameObject obj)
    {
        // Before the shelf is solved, a tap opens the shelf's up screen for input. After that,
        // ActiveChange is called on the two objects.
        if (shelf.IsAnswer)
        {
            ActiveChange(defaultobj, obj);
        }
        else {
            GetUpScreen.OnUpScreen("UnderGroundShelf1", true);
        }

        // The open sound plays only when obj is active after the call.
        if (obj.activeSelf)
            AudioController.Play("open");
    }

    /// <summary>
    /// Taking the memo gives the item, shows it, and starts the clear sequence.
    /// </summary>
    public void OnItemSt23Memo() {
        GetItem.OnItemGet("item(memo_st23)1", "St23ItemMemo", true);
        GetUpScreen.OnUpScreen("St23ItemMemo", true);
        StartCoroutine(IStageClear());
    }
}
