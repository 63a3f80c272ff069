/*
 * Runs the play-room stage in the house, with its owl-eyelid puzzle, rook piece, flashlight and
 * stairs. Init caches the up-screen owl lights, eyelids and mouth, and the stage's stairs, rook
 * pieces and flashlight tween; IFade then shows the ads and starts the opening text. Once the
 * light item is held, tapping an owl closes its eyelid through Check and ICheck. When all three
 * are closed, the light is used up and the owl mouth appears. OnItemRook grants the rook, and
 * using it on the chess board reveals the stairs animation. StairsSound counts its calls in
 * eventcount and starts the stage clear from the third call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 遊戯室(家) ゲームマネージャー クラス
/// </summary>
public class GameManager11 : BaseGameManager
{
    /// <summary>
    /// Filled in tag order 1 to 3, so index 0 is owl 1; lights and owleyes share indices, and Check
    /// relies on that.
    /// </summary>
    private List<GameObject> lights = new List<GameObject>();
    private List<GameObject> owleyes = new List<GameObject>();
    private GameObject owlmouth;
    private List<GameObject> rooks = new List<GameObject>();
    /// <summary>
    /// Tween on the flashlight in the sofa zoom. Its GameObject being active means the flashlight
    /// has not been taken yet, which OnPlayRoomSofa checks.
    /// </summary>
    private TweenPosition itemlight;
    private GameObject stairs;
    /// <summary>
    /// Number of StairsSound calls so far. Calls 1 and 2 play the base sound; from call 3 on, each
    /// call starts IStageClear.
    /// </summary>
    private int eventcount;
    /// <summary>
    /// Set once the flashlight tween has started for the sofa. OnZoomClose clears it when the left
    /// zoom closes, so the next sofa tap plays the tween again.
    /// </summary>
    private bool issofa;

    /// <summary>
    /// キャッシュ生成処理
    /// </summary>
    [ContextMenu("Cache")]
	private void Cache()
    {
        base.Cache();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override IEnumerator Init()
    {
        GetStageGroup.SetLocation("家");
        GetStageGroup.ActiveStage("遊戯室");

        // アップ処理に必要なオブジェクト取得
        for (int i = 1; i <= 3; ++i)
        {
            // Builds the tags for owls 1, 2 and 3 in turn, so list order follows the owl number.
            string tag = PublicMethod.StringBuild("フクロウのライト(アップ)", i);
            lights.Add(UpScreenGroup.GetUpObject(tag));
        }
        for (int i = 1; i <= 3; ++i)
        {
            string tag = PublicMethod.StringBuild("フクロウのまぶた(アップ)", i);
            owleyes.Add(UpScreenGroup.GetUpObject(tag));
        }
        owlmouth = UpScreenGroup.GetUpObject("フクロウの口(アップ)3");

        // 拡大処理に必要なオブジェクトを取得
        stairs = StageGroup.GetStageObject("遊戯室の階段アニメーション");
        rooks.Add(StageGroup.GetStageObject("ルーク駒(オブジェ)"));
        rooks.Add(StageGroup.GetStageObject("ルーク駒(ズーム)"));
        itemlight = StageGroup.GetStageObject("懐中電灯(ズーム)").GetComponent<TweenPosition>();

        yield return null;
    }

    /// <summary>
    /// 画面フェードイン処理
    /// </summary>
    protected override IEnumerator IFade()
    {
        // UIの削除
        GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
        // 全て見えない壁を消す
        GetStageGroup.IsObjColl = true;

        // The base fade must finish before the ads appear and the opening text starts.
        yield return StartCoroutine(base.IFade());

        if (AdManager.Instance != null)
        {
            AdManager.Instance.BannerShow("上段バナー");
            AdManager.Instance.BannerShow("下段バナー");
            AdManager.Instance.IconShow("アイテムアイコン");
        }

        StartCoroutine(IEventStrat());
    }

    /// <summary>
    /// ステージ演出用コルーチン
    /// </summary>
    private IEnumerator IEventStrat()
    {
        yield return null;
        // ステージの最初に再生されるテキスト文を送る
        yield return StartCoroutine(GetStageTextSend("開始"));
    }

    /// <summary>
    /// ステージクリア処理
    /// </summary>
    private IEnumerator IStageClear()
    {
        // Waits one second before the input locks and the applause begin.
        yield return new WaitForSeconds(1f);
        GetTextWindow.IsClear = true;
        GetStageGroup.IsForeverObjColl = true;
        GetTextWindow.IsCloseSound = false;
        GetTextWindow.IsUICollid = true;

        // 拍手再生
        AudioObject clip = AudioController.Play("拍手");
        // Waits the applause clip's length so the closing text starts only after the applause
        // ends.
        yield return new WaitForSeconds(clip.clipLength);

        List<TextData.Data.Content.Line> data = GetStageText.GetText("拍手が終わった後");
        // Runs when the first line of the closing text starts, setting IsZoomClosePrior before
        // that text plays.
        data[0].LinestartAction = () =>
        {
            GetTextWindow.IsZoomClosePrior = true;
        };
        yield return StartCoroutine(GetStageTextSend(data));
        GetTextWindow.IsUICollid = true;

        // Reached only after the closing text coroutine has finished.
        GetStageClear.EventStart();
    }

    #region 選択テキスト
    protected override void SetText()
    {
    }
    #endregion

    #region リジューマネージャーインターフェース
    /// <summary>
    /// ステージ移動後の処理
    /// </summary>
    public override void OnStageMoveed()
    {
        base.OnStageMoveed();
    }

    /// <summary>
    /// インベントリのアップ演出処理
    /// </summary>
    /// <param name="itembox">アップ演出を行うアイテムボックス</param>
    public override void ItemUpScreen(ItemBox itembox)
    {
        base.ItemUpScreen(itembox);
    }

    /// <summary>
    /// 拡大の閉じる演出が終わった直前
    /// </summary>
    public override void OnZoomClose()
    {
        // Only closing the left zoom resets the sofa flag; other zooms leave it set.
        if (GetZoomScreen.GetActiveName == "遊戯室のズーム左" && issofa)
        {
            issofa = false;
        }
    }

    /// <summary>
    /// 階段の音
    /// </summary>
    public override void StairsSound()
    {
        ++eventcount;
        // With eventcount at 1 or 2 this plays the base stair sound; on the third call it goes to
        // the clear.
        if (eventcount <= 2)
        {
            base.StairsSound();
        }
        else
        {
            StartCoroutine(IStageClear());
        }
    }

    /// <summary>
    /// 遊戯室のチェス盤を選択した
    /// </summary>
    public override void OnPlayRoomChessBord()
    {
        // Holding the rook locks input, uses the item, and shows both rook objects. After the
        // unlock sound ends it closes all zoom screens, then shows the stairs animation 0.5 s
        // later.
        if (Session.GetBoolean("item(rook)"))
        {
            GetTextWindow.IsClear = true;
            GetTextWindow.IsUICollid = true;
            GetStageGroup.IsForeverObjColl = true;
            GetItem.ItemUsed("item(rook)");
            AudioObject unlock = AudioController.Play("unlock");

            rooks.ForEach(obj => obj.SetActive(true));
            CoroutineCommon.CallWaitForSeconds(unlock.clipLength, () =>
            {
                GetZoomScreen.AllScreenDisable();
                CoroutineCommon.CallWaitForSeconds(0.5f, () =>
                {
                    stairs.SetActive(true);
                });
            });
        }
        else
        {
            base.OnPlayRoomChessBord();
        }
    }

    /// <summary>
    /// 遊戯室のソファを選択した
    /// </summary>
    public override void OnPlayRoomSofa(GameObject obj)
    {
        base.OnPlayRoomSofa(obj);

        // Once the flashlight is taken, only the base handling runs.
        if (!itemlight.gameObject.activeSelf)
        {
            return;
        }

        if (obj.activeSelf && !issofa)
        {
            issofa = true;
            // Resets the tween, disables it, then plays it forward so it always runs from its
            // start.
            itemlight.ResetToBeginning();
            itemlight.enabled = false;
            itemlight.PlayForward();
        }
    }
    #endregion

    #region 遊戯室イベント
    /// <summary>
    /// 遊戯室でチェスの駒を入手
    /// </summary>
    public void OnItemRook()
    {
        owlmouth.SetActive(false);
        GetUpScreen.SelectUpScreenClose(string.Empty);
        GetItem.OnItemGet("item(rook)", "ItemRook");
        GetUpScreen.OnUpScreen("ItemRook");
        AddToStartStageTextSend("開いたふくろうの口をタップ");
    }

    /// <summary>
    /// 遊戯室で懐中電灯を入手
    /// </summary>
    public void OnItemLight()
    {
        itemlight.SetActive(false);
        GetItem.OnItemGet("item(light)", "ItemLight");
        GetUpScreen.OnUpScreen("ItemLight");
        AddToStartStageTextSend("ソファの懐中電灯をタップ");
    }
    #endregion

    #region ゲストルームイベント
    public override void OnGuestRoomVase()
    {
        // Without the light item the base handling runs; with it, the vase opens the
        // "GuestRoomInVase" up-screen instead.
        if (!Session.GetBoolean("item(light)"))
        {
            base.OnGuestRoomVase();
            return;
        }
        GetUpScreen.OnUpScreen("GuestRoomInVase");
    }

    /// <summary>
    /// ゲストルームで右フクロウが選択された
    /// </summary>
    public override void OnUpOwl1()
    {
        // A closed eyelid is active, so a second tap on an owl already done is ignored. The same
        // guard is used for all three owls.
        if (owleyes[0].activeSelf)
        {
            return;
        }

        if (!Session.GetBoolean("item(light)"))
        {
            base.OnUpOwl1();
            return;
        }
        Check(0);
    }

    /// <summary>
    /// ゲストルームで左フクロウが選択された
    /// </summary>
    public override void OnUpOwl2()
    {
        if (owleyes[1].activeSelf)
        {
            return;
        }

        if (!Session.GetBoolean("item(light)"))
        {
            base.OnUpOwl2();
            return;
        }
        Check(1);
    }

    /// <summary>
    /// ゲストルームでフクロウの絵が選択された
    /// </summary>
    public override void OnUpOwl3()
    {
        if (owleyes[2].activeSelf)
        {
            return;
        }

        if (!Session.GetBoolean("item(light)"))
        {
            base.OnUpOwl3();
            return;
        }
        Check(2);
    }

    /// <summary>
    /// フクロウのまぶたとライトを表示する
    /// </summary>
    private void Check(int index)
    {
        // Locks UI input and the up-screen close button until ICheck decides whether to give them
        // back.
        GetTextWindow.IsUICollid = true;
        GetTextWindow.IsUpCloseActive = false;
        owleyes[index].SetActive(true);
        lights[index].SetActive(true);

        StartCoroutine(ICheck());
    }

    /// <summary>
    /// フクロウのまぶたとライトの表示演出
    /// </summary>
    private IEnumerator ICheck()
    {
        yield return new WaitForSeconds(0.5f);
        
        // フクロウのライトを消す
        lights.Where(obj => obj.activeSelf).ToList().ForEach(obj => obj.SetActive(false));
        yield return null;

        // 閉じたまぶたの数を取得
        int count = owleyes.Count(obj => obj.activeSelf);

        // 閉じたまぶたの数で処理分岐
        if (count < 3)
        {
            // Input and the close button come back only in this branch. In the all-closed branch
            // this method leaves them locked.
            GetTextWindow.IsUICollid = false;
            GetTextWindow.IsUpCloseActive = true;
            // 音声再生
            AudioController.Play("discover");
        }
        else
        {
            // 音声再生
            AudioController.Play("unlock");

            // フクロウの口を表示させる
            GetItem.ItemUsed("item(light)");
            owlmouth.SetActive(true);
            AddToStartStageTextSend("全部つぶらせたら");
        }
    }
    #endregion
}
