/*
 * Runs the first stage. Init places the player in the 家 location with the 応接室 stage active, and
 * caches the parts, the drawer handles, the clock-key tween and two record up-objects. IFade hides
 * the bottom toolbar, waits for the base fade, shows the ads and starts the tutorial text. After
 * that, play moves through tap handlers: taking the coat-rack parts grants item(parts), using it
 * on the left drawer shows the handles, opening the drawer slides the clock key out, and using
 * item(clockkey) on the wall clock runs IStageClear. Each handler picks its branch from Session
 * flags set by earlier steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;


public class GameManager01 : BaseGameManager
{

    /// <summary>
    /// Lets the base caching be run from the Inspector context menu; it adds no work of its own.
    /// </summary>
    [ContextMenu("Cache")]
    private void Cache()
    {
        base.Cache();
    }

    protected override IEnumerator Init()
    {

        GetStageGroup.SetLocation("家");

        GetStageGroup.ActiveStage("応接室");

        // OnParts hides both of these together once the coat-rack parts are taken.
        parts.Add(StageGroup.GetStageObject("応接室のパーツ"));
        parts.Add(StageGroup.GetStageObject("帽子掛け部品"));

        // The handles start hidden. OnGuestRoomShelfLeftDrawer shows them when item(parts) is
        // used, and while none is active it treats the drawer as still missing its handle.
        shelfparts.Add(StageGroup.GetStageObject("棚_左の引き出しの取手"));
        shelfparts.Add(StageGroup.GetStageObject("棚_左の引き出しの取手(小)"));
        shelfparts.ForEach(obj =>
        {
            obj.SetActive(false);
        });

        // Only the TweenPosition is kept. The drawer handler rewinds and plays it, and
        // OnWallClockKey hides it after the key is picked up.
        clockkey = StageGroup.GetStageObject("柱時計の鍵").GetComponent<TweenPosition>();

        records.Add(UpScreenGroup.GetUpObject("アップレコード無し"));
        records.Add(UpScreenGroup.GetUpObject("アップレコード有り"));
        // Passes the two up-objects to ActiveChange in the order they were fetched, 無し first.
        ActiveChange(records[0], records[1]);
        yield return null;
    }

    protected override IEnumerator IFade()
    {
        // Hides the toolbar and switches on StageGroup's ObjColl before the base fade.
        // UpScreenGroup also adds ObjColl to its backgrounds, and it switches ObjColl off again
        // when an up screen closes.
        GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);

        GetStageGroup.IsObjColl = true;
        yield return StartCoroutine(base.IFade());

        // AdManager may be absent, so every ad call here first checks that its instance is not
        // null.
        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerShow("上段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");

            Singleton<AdManager>.Instance.IconShow("アイテムアイコン");
        }
        // Not awaited, so IFade ends while the tutorial text keeps running.
        StartCoroutine(IEventStrat());
    }

    /// <summary>
    /// Tutorial overlays set in the Inspector. IEventStrat indexes bodys[0..1],
    /// toolbar_arrows[0..1] and contact_arrows[0..2], so each list needs at least that many
    /// entries.
    /// </summary>
    [SerializeField]
    TutorialObj tutorial;
    [Serializable]
    public class TutorialObj
    {
        public List<GameObject> bodys;

        public List<GameObject> toolbar_arrows;

        public List<GameObject> contact_arrows;
    }

    /// <summary>
    /// Plays the tutorial as three text blocks, each awaited before the next. LinestartAction
    /// callbacks on chosen entries switch the arrows as those entries begin.
    /// </summary>
    IEnumerator IEventStrat()
    {
        yield return null;
        {
        
        var data = GetStageText.GetText("開始");
        // Entry 3 shows the first body and toolbar arrow, and entry 6 moves the arrow from index 0
        // to index 1, so this text needs at least seven entries.
        data[3].LinestartAction =
        () =>
        {
            tutorial.bodys[0].SetActive(true);
            tutorial.toolbar_arrows[0].SetActive(true);
        }; 
        data[6].LinestartAction =
        () =>
        {
            tutorial.toolbar_arrows[0].SetActive(false);
            tutorial.toolbar_arrows[1].SetActive(true);
        };
        yield return StartCoroutine(GetStageTextSend(data, 0.02f));
        }
        tutorial.bodys[1].SetActive(false);

        ActiveChange(tutorial.bodys[0], tutorial.bodys[1]);

        {
        // The contact arrows advance 0, 1, 2 on entries 1, 2 and 6, and each step hides the
        // previous arrow. The last arrow and the second body are hidden once the block ends.
        var data = GetStageText.GetText("システムに切り替え");
        data[1].LinestartAction =
        () =>
        {
            tutorial.contact_arrows[0].SetActive(true);
        };
        data[2].LinestartAction =
        () =>
        {
            tutorial.contact_arrows[0].SetActive(false);
            tutorial.contact_arrows[1].SetActive(true);
        };
        data[6].LinestartAction =
        () =>
        {
            tutorial.contact_arrows[1].SetActive(false);
            tutorial.contact_arrows[2].SetActive(true);
        };
        yield return StartCoroutine(GetStageTextSend(data, 0.02f));
        }
        tutorial.contact_arrows[2].SetActive(false);
        tutorial.bodys[1].SetActive(false);

        yield return StartCoroutine(GetStageTextSend("幹事に切り替え", 0.02f));
        OnTutorialStart();
    }

    /// <summary>
    /// Clear sequence: marks the window as cleared, keeps stage collision on for good, plays the
    /// clock text, waits out the applause clip, plays the follow-up text and then starts the
    /// stage-clear event.
    /// </summary>
    IEnumerator IStageClear()
    {
        GetTextWindow.IsClear = true;
        GetStageGroup.IsForeverObjColl = true;
        GetTextWindow.IsCloseSound = false;

        {
            var data = GetStageText.GetText("（終了）鍵を時計に使用");
            // Setting IsZoomClosePrior as the first entry begins stops UpScreenClose from bringing
            // the zoom close button back while this text shows.
            data[0].LinestartAction =
            () =>
            {
                GetTextWindow.IsZoomClosePrior = true;
            };

            yield return StartCoroutine(GetStageTextSend(data, 0.02f));

            GetTextWindow.IsUICollid = true;
            AudioObject clip = AudioController.Play("拍手");

            // Waits for the applause clip's full length so the next text starts only after it
            // ends.
            yield return new WaitForSeconds(clip.clipLength);
            GetTextWindow.IsCloseSound = false;

        }
        {
            var data = GetStageText.GetText("拍手が終わった後");
            data[0].LinestartAction =
            () =>
            {
                GetTextWindow.IsZoomClosePrior = true;
            };

            yield return StartCoroutine(GetStageTextSend(data, 0.02f));
        }
        GetTextWindow.IsUICollid = true;

        GetStageClear.EventStart(null);
    }
    protected override void SetText()
    {
    }

    public override void OnStageMoveed()
    {
        base.OnStageMoveed();
    }

    public void OnTutorialStart()
    {
    }

    public override void TutorialFinish()
    {
        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.IconShow(new string[0]);
        }
    }

    /// <summary>
    /// After the base handling, inspecting item(parts) or item(clockkey) reopens its up screen.
    /// Other items get only the base behaviour.
    /// </summary>
    public override void ItemUpScreen(ItemBox itembox)
    {
        base.ItemUpScreen(itembox);

        if (itembox.ItemName == "item(parts)")
            GetUpScreen.OnUpScreen("ShelfParts", true);
        else if (itembox.ItemName == "item(clockkey)")
            GetUpScreen.OnUpScreen("WallClockKey", true);
    }

    List<GameObject> parts = new List<GameObject>();
    /// <summary>
    /// Hides the coat-rack parts, then queues the tap text with IGetShelfParts attached as the
    /// ClickEvent of its first entry, so the item is granted from that text.
    /// </summary>
    public void OnParts()
    {
        parts.ForEach(obj => 
        {
            obj.SetActive(false);
        });

        var data = GetStageText.GetText("コート掛けの先端をタップ");
        data[0].ClickEvent = IGetShelfParts;

        AddToStartStageTextSend(data, "コート掛けの先端をタップ", 0.02f, true);
    }

    /// <summary>
    /// Yields one frame, then grants item(parts) and opens its up screen.
    /// </summary>
    IEnumerator IGetShelfParts()
    {
        yield return null;
        GetItem.OnItemGet(new GameExtention.ItemInfo("item(parts)", "ShelfParts"));
        GetUpScreen.OnUpScreen("ShelfParts");
    }
    public void OnWallClockKey()
    {
        // Later drawer openings read this flag and stop showing and replaying the key tween.
        Session.SetBoolean("柱時計の鍵ゲット", true);
        AddToStartStageTextSend("鍵をタップ", 0.02f, false);


        GetItem.OnItemGet("item(clockkey)", "WallClockKey");
        GetUpScreen.OnUpScreen("WallClockKey");

        clockkey.SetActive(false);
    }

    List<GameObject> shelfparts = new List<GameObject>();
    List<GameObject> records = new List<GameObject>();
    private TweenPosition clockkey;
    /// <summary>
    /// Three cases. While item(parts) is held, it is used up and the handles appear. With no handle
    /// active, only the common drawer text plays. Otherwise the base class toggles the drawer and
    /// the key tween runs until the key is taken.
    /// </summary>
    public override void OnGuestRoomShelfLeftDrawer(GameObject defaultobj, GameObject obj)
    {
        if (Session.GetBoolean("item(parts)"))
        {
            GetItem.ItemUsed("item(parts)");
            shelfparts.ForEach(shelfpart =>
            {
                shelfpart.SetActive(true);
            });
            AddToStartStageTextSend("パーツを左の引き出しに使用", 0.02f, false);
            return;
            
        }
        if (shelfparts.Count(shelfpart => shelfpart.activeSelf) == 0)
        {
            AddToStartCommonTextSend("棚の左下の引き出し", 0.02f, false);
            return;
        }
        

        base.OnGuestRoomShelfLeftDrawer(defaultobj, obj);

        // The tween is rewound when defaultobj is active after the base call. The key is then
        // shown only while defaultobj is inactive.
        if (defaultobj.activeSelf)
        {
            clockkey.ResetToBeginning();
        }

        if (!Session.GetBoolean("柱時計の鍵ゲット", false))
        {
            clockkey.SetActive(!defaultobj.activeSelf);
            clockkey.PlayForward();
        }
    }

    /// <summary>
    /// Without item(clockkey), only the hint text plays. With it, the key is used up, stage and UI
    /// collision are switched on, and IStageClear runs.
    /// </summary>
    public override void OnGuestRoomWallClock()
    {
        if (!Session.GetBoolean("item(clockkey)"))
        {
            AddToStartStageTextSend("柱時計をタップ", 0.02f, false);
        }
        else
        {

            AudioObject audio = AudioController.Play("unlock");

            GetItem.ItemUsed("item(clockkey)");
            GetStageGroup.IsObjColl = true;

            GetTextWindow.IsUICollid = true;
            StartCoroutine(IStageClear());
        }
    }    
}
