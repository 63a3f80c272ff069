/*
 * Runs a similar stage in the house, with a queen piece in place of the bishop. The same opening,
 * ads, stairs-count and clear sequence are used. A light button behind the stairs gives a memo
 * once and then disables the stairs-back hint. The specimen puzzle holds six butterflies, each
 * tagged with its starting slot. Tapping one selects it, and tapping a second swaps the two and
 * checks the order against two accepted answers. Solving it sets the Session flag "解錠", which
 * blocks further butterfly taps.
 */
using System.Collections.Generic;
using System.Linq;
using GameExtention;
using Game;
using UnityEngine;

public class GameManager14 : BaseGameManager
{
    #region 変数

    #region GameObject変数

    /// <summary>
    /// 階段
    /// </summary>
    private GameObject stairs;

    /// <summary>
    /// 階段裏
    /// </summary>
    private GameObject stairsback;

    /// <summary>
    /// クイーン駒のリスト
    /// </summary>
    private List<GameObject> bishops;

    /// <summary>
    /// アイテムクイーン
    /// </summary>
    private GameObject itemqueen;

    /// <summary>
    /// ライト
    /// </summary>
    private GameObject light;

    /// <summary>
    /// 標本
    /// </summary>
    private List<GameObject> specimens;

    /// <summary>
    /// 蝶
    /// </summary>
    private List<ButterflyObj> butterflys;

    /// <summary>
    /// 蝶の答え
    /// </summary>
    private List<int> answers1;

    /// <summary>
    /// 蝶の答え
    /// </summary>
    private List<int> answers2;

    /// <summary>
    /// 蝶答え
    /// </summary>
    private GameObject answer_sprite;
    #endregion

    /// <summary>
    /// Counts StairsSound calls; the first two use the base sound, and the third or later starts
    /// the clear sequence.
    /// </summary>
    private int eventcount;     // スプリングイベント連打防止

    #endregion 変数

    public GameManager14()
    {
        this.butterflys = new List<ButterflyObj>();
        this.bishops = new List<GameObject>();
        this.specimens = new List<GameObject>();
        // The two answers differ only in slots 2 and 3 (0,5 against 5,0), so either order of those
        // two butterflies is accepted.
        this.answers1 = new List<int>() { 3, 1, 0, 5, 4, 2 };
        this.answers2 = new List<int>() { 3, 1, 5, 0, 4, 2 };
    }

    [ContextMenu("Cache")]
    private new void Cache()
    {
        base.Cache();
    }

    protected override System.Collections.IEnumerator Init()
    {
        GetStageGroup.SetLocation("家");
        GetStageGroup.ActiveStage("遊戯室");
        // 蝶答え
        this.answer_sprite = StageGroup.GetStageObject("蝶の標本答え(ズーム)");
        // 階段アニメーション
        this.stairs = StageGroup.GetStageObject("遊戯室の階段アニメーション");
        // 階段裏ヒント
        var hinttag = PublicMethod.StringBuild("St", GameExtention.SceneManager.NowSceneID + 1, "_階段裏ヒント(アップ)");
        // With NowSceneID 13 the tag becomes "St14_階段裏ヒント(アップ)". The object is shown here, and the
        // light button hides it later.
        this.stairsback = UpScreenGroup.GetUpObject(hinttag);
        this.stairsback.SetActive(true);
        // クイーンオブジェ
        this.bishops.Add(StageGroup.GetStageObject("クイーン駒(オブジェ)"));
        // クイーンズーム
        this.bishops.Add(StageGroup.GetStageObject("クイーン駒(ズーム)"));
        // アイテムクイーン
        this.itemqueen = UpScreenGroup.GetUpObject("クイーン駒(アップ)");
        this.itemqueen.SetActive(true);
        // ピアノ裏ライト
        this.light = StageGroup.GetStageObject("ピアノ奥のライト(オブジェクト)");
        // 標本
        this.specimens.Add(UpScreenGroup.GetUpObject("書斎の標本本体(アップ)"));
        this.specimens.Add(UpScreenGroup.GetUpObject("書斎の標本本体答え(アップ)"));
        this.specimens.Add(UpScreenGroup.GetUpObject("St14以降書斎の標本本体(アップ)"));
        // The plain specimen starts shown and the later-stage specimen hidden. Index 1, the answer
        // specimen, is switched in by ActiveChange once the puzzle is solved.
        this.specimens[0].SetActive(true);
        this.specimens[2].SetActive(false);
        // 蝶
        var upbutterflys = new[]
        {
            "黒色の蝶(アップ)01","紫色の蝶(アップ)",
            "橙色の蝶(アップ)","緑色の蝶(アップ)",
            "黃色の蝶(アップ)","黒色の蝶(アップ)02"
        };
        var count = 0;
        // The post-increment hands out indices 0 to 5 in array order, so each ButterflyObj keeps
        // its starting slot as Index, which the answer lists refer to.
        upbutterflys.ToList().ForEach((butterfly) =>
        {
            var tween = UpScreenGroup.GetUpObject(butterfly).GetComponent<TweenPosition>();
            this.butterflys.Add(new ButterflyObj(tween, count++));
        });

        yield return null;
    }

    protected override System.Collections.IEnumerator IFade()
    {
        // Hides the bottom toolbar and re-enables colliders before the base fade, then shows ads
        // only when an AdManager exists.
        this.GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
        this.GetStageGroup.IsObjColl = true;          // コライダー再生
        yield return StartCoroutine(base.IFade());

        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerShow("上段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
            Singleton<AdManager>.Instance.IconShow("アイテムアイコン");
        }

        StartCoroutine(this.IEventStrat());
    }

    /// <summary>
    /// 開始イベント
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator IEventStrat()
    {
        yield return null;
        yield return StartCoroutine(this.GetStageTextSend("開始"));
    }

    /// <summary>
    /// ステージクリア
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator IStageClear()
    {
        // Puts the window and colliders in the clear state, waits for the applause clip, and sends
        // the closing text with zoom-close priority set on its first line. It then starts the
        // clear event.
        this.GetTextWindow.IsClear = true;
        this.GetStageGroup.IsForeverObjColl = true;  // コライダー再生
        this.GetTextWindow.IsCloseSound = false;
        this.GetTextWindow.IsUICollid = true;
        // 拍手再生
        AudioObject clip = AudioController.Play("拍手");
        yield return new WaitForSeconds(clip.clipLength);

        // 途中拍手の中断
        var data = this.GetStageText.GetText("拍手が終わった後");
        data[0].LinestartAction = () =>
        {
            this.GetTextWindow.IsZoomClosePrior = true;
        };

        yield return StartCoroutine(this.GetStageTextSend(
                data));

        this.GetTextWindow.IsUICollid = true;
        this.GetStageClear.EventStart();
    }

    /// <summary>
    /// テキスト用意
    /// </summary>
    protected override void SetText()
    {
    }

    public override void OnStageMoveed()
    {
        base.OnStageMoveed();
    }

    public override void ItemUpScreen(ItemBox itembox)
    {
        base.ItemUpScreen(itembox);
    }

    public override void OnPlayRoomChessBord()
    {
        // With the queen held, the item is used and both queen objects are shown. The zoom screens
        // close after the unlock sound, and the stairs appear 0.5 s later.
        if (Session.GetBoolean("item(queen)", false))
        {
            this.GetTextWindow.IsClear = true;
            this.GetTextWindow.IsUICollid = true;
            this.GetStageGroup.IsForeverObjColl = true;
            this.GetItem.ItemUsed("item(queen)");
            AudioObject clip = AudioController.Play("unlock");
            this.bishops.ForEach(obj => obj.SetActive(true));
            CoroutineCommon.CallWaitForSeconds(clip.clipLength, () =>
            {
                this.GetZoomScreen.AllScreenDisable();
                CoroutineCommon.CallWaitForSeconds(0.5f, () =>
                {
                    this.stairs.SetActive(true);
                });
            });
        }
        else
        {
            base.OnPlayRoomChessBord();
        }
    }

    public override void StairsSound()
    {
        // ステージクリア
        this.eventcount++;
        // The first two calls play the base stairs sound; the third call and any later one start
        // IStageClear.
        if (eventcount <= 2)
        {
            base.StairsSound();
        }
        else
        {
            StartCoroutine(IStageClear());
        }
    }

    public override void OnPlayRoomStairsBack()
    {
        // Once the light button has hidden the stairs-back hint, taps there are ignored and the
        // hint flag is not set.
        if (!this.stairsback.activeSelf)
        {
            return;
        }
        if (!Session.GetBoolean("階段裏ヒント", false))
        {
            Session.SetBoolean("階段裏ヒント", true);
        }
        base.OnPlayRoomStairsBack();
    }

    public void St14_OnUpItemQueen()
    {
        this.itemqueen.SetActive(false);
        this.GetItem.OnItemGet("item(queen)", "ItemQueen");
        this.GetUpScreen.SelectUpScreenClose();
        this.GetUpScreen.OnUpScreen("ItemQueen", true);
        this.AddToStartStageTextSend("クイーンの駒をタップ");
    }

    public void St14_OnUpLightButton()
    {
        // Works only while the stairs-back hint is shown, and hides it, so the memo is given just
        // once.
        if (this.stairsback.activeSelf)
        {
            this.stairsback.SetActive(false);
            var audio = AudioController.Play("push");
            this.GetUpScreen.SelectUpScreenClose();
            this.GetItem.OnItemGet("item(memo_st14)", "ItemMemoSt14");
            this.GetUpScreen.SelectUpScreenClose();
            this.GetUpScreen.OnUpScreen("ItemMemoSt14", true);
            this.AddToStartStageTextSend("メモを手に入れた");
        }
    }

    public override void OnUpButterfly01()
    {
        this.OnButterfly("黒色の蝶(アップ)01");
    }

    public override void OnUpButterfly02()
    {
        this.OnButterfly("紫色の蝶(アップ)");
    }

    public override void OnUpButterfly03()
    {
        this.OnButterfly("橙色の蝶(アップ)");
    }

    public override void OnUpButterfly04()
    {
        this.OnButterfly("緑色の蝶(アップ)");
    }

    public override void OnUpButterfly05()
    {
        this.OnButterfly("黃色の蝶(アップ)");
    }

    public override void OnUpButterfly06()
    {
        this.OnButterfly("黒色の蝶(アップ)02");
    }

    /// <summary>
    /// 蝶アップ
    /// </summary>
    /// <param name="butterflyname"></param>
    private void OnButterfly(string butterflyname)
    {
        // After the puzzle is solved, butterfly taps do nothing.
        if (Session.GetBoolean("解錠", false))
        {
            return;
        }
        // Looks for the butterfly by name in the current list, so the index found is its present
        // slot after earlier swaps, not its starting one.
        for (var count = 0; count < this.butterflys.Count; count++)
        {
            if (this.butterflys[count].Name.Contains(butterflyname))
            {
                this.Check(count);
                break;
            }
        }
    }

    /// <summary>
    /// 蝶チェック
    /// </summary>
    /// <param name="index"></param>
    private void Check(int index)
    {
        var selectbutterfly = this.butterflys[index];
        var iphonebook = this.butterflys.Where(book => book.IsTap).ToList();
        // With nothing selected, the tap only marks this butterfly and returns without checking
        // the answer.
        if (iphonebook.Count == 0)
        {
            selectbutterfly.IsTap = !selectbutterfly.IsTap;
            return;
        }
        else
        {
            // 半透明切り替え
            selectbutterfly.Change(iphonebook[0]);
            // イベント用順番
            for (var count = 0; count < this.butterflys.Count; count++)
            {
                if (this.butterflys[count].IsTap)
                {
                    // Exchanges the tapped slot with the selected slot, then clears every
                    // selection so the next tap starts a new pair.
                    this.butterflys.Swap(index, count);
                    break;
                }
            }
            // 押す狀態を戻す
            this.butterflys.ForEach(book =>
            {
                book.IsTap = false;
            });
        }

        // The order is read as each slot's starting Index. For example, from 0,1,2,3,4,5, swapping
        // slots 0 and 3, then 2 and 3, then 3 and 5 gives 3,1,0,5,4,2, which matches answers1.
        var order = new List<int>();
        this.butterflys.ForEach(butterfly =>
        {
            order.Add(butterfly.Index);
        });
        if (answers1.ListEqual(order.ToList())
            || answers2.ListEqual(order.ToList()))
        {
            this.answer_sprite.SetActive(true);
            AudioController.Play("discover");
            // Sets the solved flag, which makes OnButterfly ignore later taps, and switches the
            // plain specimen for the answer specimen.
            Session.SetBoolean("解錠", true);
            this.ActiveChange(this.specimens[0], this.specimens[1]);
            this.AddToStartCommonTextSend("正解のようだ");
        }
    }
}
