/*
 * Runs stage 12 in the house play room. Init caches the stage and up-screen objects and wires the
 * coin-slot triggers to fifteen handlers that call SetCoin with their slot index. Progress is
 * carried in Session keys: the stairs-back hint allows the parrot tween, the gold key opens the
 * box or shelf, and the box lid reveals three coins. Placing gold, silver and copper coins in the
 * slots set by answers shows the coin case answer; a wrong set returns the coins. The knight on
 * the chess board reveals the stairs, and the third StairsSound call starts the stage clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

/// <summary>
/// ステージ12用GameManager
/// </summary>
public class GameManager12 : BaseGameManager
{
    private GameObject stairs;
    private TweenPosition parrot;
    /// <summary>
    /// True after the parrot tween has played; OnZoomPlayTop resets it so the parrot can play
    /// again.
    /// </summary>
    private bool isparrot;
    private GameObject goldkey;
    private GameObject stairsback;
    /// <summary>
    /// Slot triggers in the order GetAllChildren returns them. The list index is the slot number
    /// that SetCoin receives and that answers refers to.
    /// </summary>
    private List<UIEventTrigger> coinstap;
    /// <summary>
    /// Gold, silver and copper coin transforms, in that order. The index matches the select value
    /// in SetCoin and the coinname order.
    /// </summary>
    private List<Transform> coins = new List<Transform>();
    private GameObject keylock;
    private TweenPosition itemcoin;
    /// <summary>
    /// Two lid objects that St12_OnUpLockBoxLidSwitch toggles. When index 1 is active after the
    /// toggle, the coin tween plays.
    /// </summary>
    private List<GameObject> lockboxlids = new List<GameObject>();
    /// <summary>
    /// Index 0 is the coin case body shown at start; index 1 replaces it once the coins are in the
    /// right slots.
    /// </summary>
    private List<GameObject> coincases = new List<GameObject>();
    private Transform coinstap_parent;
    /// <summary>
    /// Required slot indices for gold, silver and copper, in that order. They are compared with
    /// order, which SetCoin builds in the same coin order.
    /// </summary>
    private readonly List<int> answers = new List<int>()
    {
        0, 6, 14
    };
    private readonly List<GameObject> knights = new List<GameObject>();
    private GameObject itemkight;
    private GameObject coincase_answer;
    /// <summary>
    /// Session keys and item names for the three coins. They are granted or returned together as
    /// one set.
    /// </summary>
    private readonly List<GameExtention.ItemInfo> coininfos = new List<GameExtention.ItemInfo>()
    {
        new GameExtention.ItemInfo("item(coin)1", "ItemGoldCoin"),
        new GameExtention.ItemInfo("item(coin)2", "ItemSilverCoin"),
        new GameExtention.ItemInfo("item(coin)3", "ItemCopperCoin")
    };
    /// <summary>
    /// Slot indices of the placed coins in gold, silver, copper order. SetCoin rebuilds it on every
    /// call.
    /// </summary>
    private List<int> order = new List<int>();
    private int eventcount;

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

        // 拡大処理に必要なオブジェクトを取得
        stairs = StageGroup.GetStageObject("遊戯室の階段アニメーション");
        goldkey = StageGroup.GetStageObject("金の鍵(ズーム)");
        parrot = StageGroup.GetStageObject("オウム(ズーム)").GetComponent<TweenPosition>();

        // アップ処理に必要なオブジェクトを取得
        string hinttag = PublicMethod.StringBuild("St", (GameExtention.SceneManager.NowSceneID + 1), "_階段裏ヒント(アップ)");
        stairsback = UpScreenGroup.GetUpObject(hinttag);
        stairsback.SetActive(true);

        // Index into addevent, advanced once per trigger. Fifteen delegates exist, so more than
        // fifteen triggers would index past the list.
        int count = 0;
        coinstap_parent = UpScreenGroup.GetUpTransfom("コインの位置(アップ)");
        coinstap = MyExtention.GetAllChildren<UIEventTrigger>(coinstap_parent, true);
        List<EventDelegate> addevent = new List<EventDelegate>
        {
            new EventDelegate(St12_OnUpCoin01)  ,
            new EventDelegate(St12_OnUpCoin02)  ,
            new EventDelegate(St12_OnUpCoin03)  ,
            new EventDelegate(St12_OnUpCoin04)  ,
            new EventDelegate(St12_OnUpCoin05)  ,
            new EventDelegate(St12_OnUpCoin06)  ,
            new EventDelegate(St12_OnUpCoin07)  ,
            new EventDelegate(St12_OnUpCoin08)  ,
            new EventDelegate(St12_OnUpCoin09)  ,
            new EventDelegate(St12_OnUpCoin10)  ,
            new EventDelegate(St12_OnUpCoin11)  ,
            new EventDelegate(St12_OnUpCoin12)  ,
            new EventDelegate(St12_OnUpCoin13)  ,
            new EventDelegate(St12_OnUpCoin14)  ,
            new EventDelegate(St12_OnUpCoin15)  ,
        };
        // The k-th trigger gets the k-th handler, so trigger k (from zero) calls SetCoin(k).
        coinstap.ForEach(trigger =>
        {
            trigger.onPress.Add(addevent[count]);
            ++count;
        });
        coincase_answer = StageGroup.GetStageObject("コインケース答え(ズーム)");

        itemkight = UpScreenGroup.GetUpObject("ナイト駒(アップ)");
        itemkight.SetActive(true);

        knights.Add(StageGroup.GetStageObject("ナイト駒(オブジェ)"));
        knights.Add(StageGroup.GetStageObject("ナイト駒(ズーム)"));

        coincases.Add(UpScreenGroup.GetUpObject("コインケース本体(アップ)"));
        coincases.Add(UpScreenGroup.GetUpObject("コインケース本体答え(アップ)"));
        coincases[0].SetActive(true);

        coins.Add(UpScreenGroup.GetUpObject("コインケース内の金コイン(アップ)").transform);
        coins.Add(UpScreenGroup.GetUpObject("コインケース内の銀コイン(アップ)").transform);
        coins.Add(UpScreenGroup.GetUpObject("コインケース内の銅コイン(アップ)").transform);

        keylock = UpScreenGroup.GetUpObject("棚_左鍵穴");
        itemcoin = UpScreenGroup.GetUpObject("コイン3つ(アップ)").GetComponent<TweenPosition>();
        itemcoin.SetActive(true);

        lockboxlids.Add(UpScreenGroup.GetUpObject("棚_左箱開ける"));
        lockboxlids.Add(UpScreenGroup.GetUpObject("棚_左箱閉じる"));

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
        GetTextWindow.IsClear = true;
        GetStageGroup.IsForeverObjColl = true;
        GetTextWindow.IsCloseSound = false;
        GetTextWindow.IsUICollid = true;

        // 拍手再生
        AudioObject clip = AudioController.Play("拍手");
        yield return new WaitForSeconds(clip.clipLength);

        List<TextData.Data.Content.Line> data = GetStageText.GetText("拍手が終わった後");
        data[0].LinestartAction = () =>
        {
            GetTextWindow.IsZoomClosePrior = true;
        };
        yield return StartCoroutine(GetStageTextSend(data));
        GetTextWindow.IsUICollid = true;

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
    /// アップのバツボタン選択時の処理
    /// </summary>
    public override void OnUpClose(string upname)
    {
        // Closing the coin case while coins are placed clears the flag and returns every placed
        // coin.
        if (upname == "StudyRoomCoinCase" && Session.GetBoolean("コイン使用"))
        {
            Session.SetBoolean("コイン使用", false);
            ResetCoin();
        }
    }

    /// <summary>
    /// 遊戯室のチェス盤を選択した
    /// </summary>
    public override void OnPlayRoomChessBord()
    {
        // Holding the knight locks input, uses the item, and shows both knight objects. After the
        // unlock sound ends it closes all zoom screens, then shows the stairs animation 0.5 s
        // later.
        if (Session.GetBoolean("item(knight)"))
        {
            GetTextWindow.IsClear = true;
            GetTextWindow.IsUICollid = true;
            GetStageGroup.IsForeverObjColl = true;
            GetItem.ItemUsed("item(knight)");
            AudioObject unlock = AudioController.Play("unlock");

            knights.ForEach(obj => obj.SetActive(true));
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
    /// 階段の音
    /// </summary>
    public override void StairsSound()
    {
        ++eventcount;
        // Calls 1 and 2 play the base stair sound; each call from the third on starts IStageClear.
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
    /// オウムの所をタッチした時の処理
    /// </summary>
    public override void OnZoomPlayTop()
    {
        // Rewinds and stops the parrot tween and clears the flag, so OnPlayRoomParrot can play it
        // again.
        isparrot = false;
        parrot.ResetToBeginning();
        parrot.enabled = false;
        base.OnZoomPlayTop();
    }

    /// <summary>
    /// 遊戯室の止まり木の鳥の選択
    /// </summary>
    public override void OnPlayRoomParrot()
    {
        // The parrot tween plays only after the stairs-back hint has been seen, while the gold key
        // is still in the zoom, and when it has not already played; otherwise the base handling
        // runs.
        if (Session.HasKey("階段裏ヒント") && goldkey.activeSelf && !isparrot)
        {
            AudioController.Play("discover");
            isparrot = true;
            parrot.PlayForward();
        }
        else
        {
            base.OnPlayRoomParrot();
        }
    }
    #endregion

    #region 遊戯室イベント
    /// <summary>
    /// 遊戯室で金の鍵を入手
    /// </summary>
    public void St12_OnItemGoldKey()
    {
        goldkey.SetActive(false);
        GetItem.OnItemGet("item(gold_key)", "ItemGoldKey");

        GetUpScreen.OnUpScreen("ItemGoldKey");
        AddToStartStageTextSend("金の鍵をタップ");
    }

    /// <summary>
    /// 階段の裏を調べた時の関数
    /// </summary>
    public override void OnPlayRoomStairsBack()
    {
        // Only the key's presence is checked later, so setting it once is enough.
        if (!Session.HasKey("階段裏ヒント"))
        {
            Session.SetBoolean("階段裏ヒント", true);
        }
        base.OnPlayRoomStairsBack();
    }

    /// <summary>
    /// 遊戯室にある金庫コインケースを選択した
    /// </summary>
    public override void OnStudyRoomCoinCase()
    {
        base.OnStudyRoomCoinCase();
    }

    /// <summary>
    /// アップの1番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin01()
    {
        // Each of the fifteen handlers passes its slot index, starting at zero.
        SetCoin(0);
    }

    /// <summary>
    /// アップの2番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin02()
    {
        SetCoin(1);
    }

    /// <summary>
    /// アップの3番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin03()
    {
        SetCoin(2);
    }

    /// <summary>
    /// アップの4番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin04()
    {
        SetCoin(3);
    }

    /// <summary>
    /// アップの5番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin05()
    {
        SetCoin(4);
    }

    /// <summary>
    /// アップの6番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin06()
    {
        SetCoin(5);
    }

    /// <summary>
    /// アップの7番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin07()
    {
        SetCoin(6);
    }

    /// <summary>
    /// アップの8番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin08()
    {
        SetCoin(7);
    }

    /// <summary>
    /// アップの9番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin09()
    {
        SetCoin(8);
    }

    /// <summary>
    /// アップの10番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin10()
    {
        SetCoin(9);
    }

    /// <summary>
    /// アップの11番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin11()
    {
        SetCoin(10);
    }

    /// <summary>
    /// アップの12番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin12()
    {
        SetCoin(11);
    }

    /// <summary>
    /// アップの13番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin13()
    {
        SetCoin(12);
    }

    /// <summary>
    /// アップの14番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin14()
    {
        SetCoin(13);
    }

    /// <summary>
    /// アップの15番目の部分を触った時
    /// </summary>
    private void St12_OnUpCoin15()
    {
        SetCoin(14);
    }

    /// <summary>
    /// 配置処理
    /// </summary>
    /// <param name="index"></param>
    private void SetCoin(int index)
    {
        // コインケースの答えが表示されていた場合、処理を行わない
        if (coincase_answer.activeSelf)
        {
            return;
        }

        // Picks the first coin held in gold, silver, copper order, or -1 if none is held. For
        // example, holding silver and copper gives 1.
        int select = -1;
        if (Session.GetBoolean("item(coin)1"))
        {
            select = 0;
        }
        else if (Session.GetBoolean("item(coin)2"))
        {
            select = 1;
        }
        else if (Session.GetBoolean("item(coin)3"))
        {
            select = 2;
        }

        Transform parent = coinstap[index].transform;

        // コインが設置されている場合
        if (parent.childCount >= 1)
        {
            // Only a slot's first child is checked, since each slot holds at most one coin.
            Transform obj = parent.GetChild(0);
            UI2DSprite spreite = obj.GetComponent<UI2DSprite>();

            // コインを持っていない場合は設置済みのコインを回収する
            if (spreite != null && select == -1)
            {
                string[] item_goldcoin = new string[]
                {
                    "ItemGoldCoin", "ItemSilverCoin", "ItemCopperCoin"
                };
                int spritenum = 0;
                // Takes the digits after the sprite prefix. For example, "up_ob(coin)2" gives 2,
                // so the key is "item(coin)2", and after the decrement, index 1 selects
                // "ItemSilverCoin".
                int.TryParse(spreite.sprite2D.name.Replace("up_ob(coin)", string.Empty), out spritenum);
                string key = PublicMethod.StringBuild("item(coin)", spritenum);
                --spritenum;
                // Moving the coin out from under the slot empties it, so the order scan below no
                // longer finds it there.
                obj.parent = coinstap_parent.parent;
                MyExtention.SetActive(obj, false);

                GetItem.OnItemGet(key, item_goldcoin[spritenum], false);
            }
        }
        else
        {
            // 設置するコインを持っていなかったら何もせず終了
            if (select == -1)
            {
                return;
            }

            // Marks that coins sit in the slots, so OnUpClose knows to return them.
            if (!Session.GetBoolean("コイン使用"))
            {
                Session.SetBoolean("コイン使用", true);
            }

            // 使用したコインをアイテムボックスから削除
            string itemnum = PublicMethod.StringBuild("item(coin)", select + 1);
            GetItem.ItemUsed(itemnum);

            // Reparents the coin into the slot and zeroes its local position to centre it there.
            coins[select].parent = parent;
            coins[select].localPosition = Vector3.zero;
            MyExtention.SetActive(coins[select], true);
        }

        // コインの配置順を取得
        string[] coinname = new string[]
        {
            "金コイン", "銀コイン", "銅コイン"
        };
        order.Clear();
        // For each coin name, records the first slot whose child name contains it. For example,
        // gold in slot 0, silver in 6 and copper in 14 gives [0, 6, 14], which equals answers.
        for (int i = 0; i < coinname.Length; ++i)
        {
            for (int j = 0; j < coinstap.Count; ++j)
            {
                Transform child = coinstap[j].transform;
                if (child.childCount >= 1)
                {
                    Transform getobj = child.GetChild(0);
                    if (getobj.name.Contains(coinname[i]))
                    {
                        order.Add(j);
                        break;
                    }
                }
            }
        }

        // コインが足りないのでここまで
        if (order.Count < answers.Count)
        {
            return;
        }

        // 全て設置が終わったたので正誤判定
        if (order.ListEqual(answers))
        {
            // OKだったら見本を本体に変更
            Session.SetBoolean("コイン使用", false);
            // Swaps the case body for its answer version and shows the answer object, which also
            // blocks later SetCoin calls.
            ActiveChange(coincases[0], coincases[1]);
            coincase_answer.SetActive(true);
            AudioController.Play("ok");
            AddToStartCommonTextSend("正解のようだ");
        }
        else
        {
            // 違った場合リセットする
            if (Session.GetBoolean("コイン使用"))
            {
                Session.SetBoolean("コイン使用", false);
            }
            // Returns every placed coin so all three can be tried again.
            ResetCoin();
            AudioController.Play("ng");
            AddToStartCommonTextSend("違うようだ");
        }
    }

    /// <summary>
    /// コイン3つをリセット
    /// </summary>
    private void ResetCoin()
    {
        // Moves each slot's coin out under the slot container's parent and hides it. Then it
        // passes all three coin items to ItemUsed and then OnItemGet, giving the coins back.
        coinstap.ForEach(obj =>
        {
            Transform child = obj.transform;
            if (child.childCount >= 1)
            {
                Transform cindata = child.GetChild(0);
                cindata.parent = coinstap_parent.parent;
                MyExtention.SetActive(cindata, false);
            }
        });
        GetItem.ItemUsed(coininfos);
        GetItem.OnItemGet(coininfos, false);
    }

    /// <summary>
    /// アップの棚にあるボックスの金庫開閉
    /// </summary>
    public void St12_OnUpLockBoxLidSwitch()
    {
        // Toggles the lid first, so the check below sees the new state.
        ActiveChange(lockboxlids[0], lockboxlids[1]);

        // 演出に必要なオブジェクトが存在しなかったら処理は行わない
        if (!itemcoin.gameObject.activeSelf)
        {
            return;
        }

        if (lockboxlids[1].activeSelf)
        {
            AudioController.Play("open");
            itemcoin.PlayForward();
        }
        else
        {
            // Closing rewinds and stops the coin tween, so reopening plays it from the start.
            itemcoin.ResetToBeginning();
            itemcoin.enabled = false;
        }
    }

    /// <summary>
    /// ゲストルームの小部屋の金庫を選択した場合
    /// </summary>
    public override void OnUpGuestRoomShelfLeftBox()
    {
        // 金の鍵を持っていなかったら処理を行わない
        if (!Session.GetBoolean("item(gold_key)"))
        {
            AddToStartCommonTextSend("鍵がかかっている");
            return;
        }

        // 金庫の鍵を開けて終了する
        AudioController.Play("unlock");
        // The gold key serves two locks. The first lock opened, whether this box or the shelf
        // door, calls ItemUsedToFrame and sets "金の鍵使用"; the second, seeing that key, calls
        // ItemUsed.
        if (Session.HasKey("金の鍵使用"))
        {
            GetItem.ItemUsed("item(gold_key)");
        }
        else
        {
            Session.SetBoolean("金の鍵使用", true);
            GetItem.ItemUsedToFrame("item(gold_key)");
        }
        // Disables the 2D collider on the keyhole object once the box is unlocked.
        MyExtention.Collider2DEnable(keylock, false);
        AddToStartCommonTextSend("開いたようだ");
    }

    /// <summary>
    /// コイン3枚を入手する処理
    /// </summary>
    public void St12_OnUpItemCoins()
    {
        itemcoin.SetActive(false);
        GetItem.OnItemGet(coininfos, true);

        GetUpScreen.SelectUpScreenClose(string.Empty);
        GetUpScreen.OnUpScreen("ItemAllCoin");

        AddToStartStageTextSend("コインをタップ");
    }

    /// <summary>
    /// 遊戯室の棚の上の小部屋を開ける関数
    /// </summary>
    public override void OnStudyRoomShelfTopDoor(GameObject defaultobj, GameObject obj)
    {
        // 小部屋の鍵が開いていたら開閉のみ行う
        if (Session.GetBoolean("棚開いた"))
        {
            ActiveChange(defaultobj, obj);
            if (obj.activeSelf)
            {
                AudioController.Play("open");
            }
            return;
        }

        // 金の鍵を保有していなかったら処理を行わない
        if (!Session.GetBoolean("item(gold_key)"))
        {
            AddToStartCommonTextSend("鍵がかかっている");
            return;
        }

        AudioController.Play("unlock");
        // Records that the shelf is open, so later taps take the toggle-only path above.
        Session.SetBoolean("棚開いた", true);
        AddToStartCommonTextSend("開いたようだ");
        if (Session.HasKey("金の鍵使用"))
        {
            GetItem.ItemUsed("item(gold_key)");
        }
        else
        {
            Session.SetBoolean("金の鍵使用", true);
            GetItem.ItemUsedToFrame("item(gold_key)");
        }
    }

    /// <summary>
    /// ゲストルームのナイトの駒を手に入れた時の処理
    /// </summary>
    public void St12_OnUpItemKnight()
    {
        // Hides the knight in the up-screen, grants the item, and closes the current up-screen
        // before opening the item's up-screen.
        itemkight.SetActive(false);
        GetItem.OnItemGet("item(knight)", "ItemKnight");

        GetUpScreen.SelectUpScreenClose(string.Empty);
        GetUpScreen.OnUpScreen("ItemKnight");
        AddToStartStageTextSend("ナイトの駒をタップ");
    }
    #endregion
}
