/*
 * Runs one stage of a room-based puzzle. Init looks up the stage objects once into fields, most of
 * them paired lists of a scene object at index 0 and its zoom-view twin at index 1, and IFade then
 * shows the UI and the opening text. Tap handlers move the player through a chain of items tracked
 * in Session booleans: handle, faucet, water, bottle, candle, match, shelf answer, mouse and cat
 * animation, then gold key and stage clear. GetTextWindow.IsUICollid and GetStageGroup.IsObjColl
 * are raised while an animation plays and lowered by its finish callback.
 */
using Valbeto.CSV;
using Valbeto.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameManager21 : BaseGameManager
{
    SpriteRenderer handle;

    /// <summary>
    /// Each list holds a scene object and its zoom-view counterpart, so one ForEach call shows or
    /// hides both together.
    /// </summary>
    List<GameObject> itembottles = new List<GameObject>();
    List<GameObject> itemmatch = new List<GameObject>();
    List<GameObject> candleobjs = new List<GameObject>();
    List<GameObject> candlefireobjs = new List<GameObject>();
    List<GameObject> itemgoldkeys = new List<GameObject>();
    GameObject itemcandle;
    GameObject zoom_cat;

    List<GameObject> handles = new List<GameObject>();
    GameObject candlefire;
    Animator mouse_cat;
    Animator water;
    GameObject small_barrelwater;

    BaseUGShelf shelf;
    GameObject hint;

    /// <summary>
    /// Check passes this six-entry list to ListEqual against the shelf's current answer.
    /// </summary>
    List<string> answers = new List<string>()
    {
        "N",
        "E",
        "Z",
        "U",
        "M",
        "I",
    };

    /// <summary>
    /// ContextMenu lets Cache be run from the component's menu in the Unity inspector; it only
    /// delegates to the base class.
    /// </summary>
    [ContextMenu(nameof(Cache))]
    void Cache()
    {
        base.Cache();
    }

    /// <summary>
    /// Every tap handler reads the fields set here, so Init must finish first. The lookups are used
    /// without null checks, so each named object must exist in its group.
    /// </summary>
    protected override IEnumerator Init()
    {
        GetStageGroup.SetLocation("家");
        GetStageGroup.ActiveStage("応接室");

        zoom_cat = StageGroup.GetStageObject("地下室の猫(ズーム)");
        mouse_cat = StageGroup.GetStageObject("ねずみと猫のアニメーション").GetComponent<Animator>();

        itemgoldkeys.Add(StageGroup.GetStageObject("金の鍵(オブジェ)"));
        itemgoldkeys.Add(StageGroup.GetStageObject("金の鍵(ズーム)"));

        itembottles.Add(StageGroup.GetStageObject("アイテム瓶(オブジェ)"));
        itembottles.Add(StageGroup.GetStageObject("アイテム瓶(ズーム)"));

        itemmatch.Add(StageGroup.GetStageObject("アイテムマッチ(オブジェ)"));
        itemmatch.Add(StageGroup.GetStageObject("アイテムマッチ(ズーム)"));

        handles.Add(StageGroup.GetStageObject("アイテム蛇口(オブジェ)"));
        handles.Add(StageGroup.GetStageObject("アイテム蛇口(ズーム)"));

        handle = StageGroup.GetStageObject("地下室の蛇口(ズーム)").GetComponent<SpriteRenderer>();
        water = StageGroup.GetStageObject("樽の水アニメーション(ズーム)").GetComponent<Animator>();
        small_barrelwater = StageGroup.GetStageObject("樽の水(オブジェ)");

        candleobjs.Add(StageGroup.GetStageObject("ろうそく着いてない(オブジェ)"));
        candleobjs.Add(StageGroup.GetStageObject("ろうそく着いてない(ズーム)"));
        candlefireobjs.Add(StageGroup.GetStageObject("ろうそく着いてる(オブジェ)"));
        candlefireobjs.Add(StageGroup.GetStageObject("ろうそく着いてる(ズーム)"));

        itemcandle = UpScreenGroup.GetUpObject("ろうそく(アイテムアップ)");
        itemcandle.SetActive(true);
        candlefire = UpScreenGroup.GetUpObject("ろうそくの火(アップ)");

        shelf = UpScreenGroup.GetUpScreenObj("UnderGroundShelf3").GetComponent<BaseUGShelf>();
        // Registers Check as the shelf's callback, and Check is the only place the answer is
        // tested.
        shelf.SetCheck(Check);

        hint = UpScreenGroup.GetUpObject("St21ヒント2(アップ)");

        yield return null;
    }

    /// <summary>
    /// Hides the bottom toolbar and sets object collision before the base fade runs. Banners and
    /// the icon are shown only when the AdManager singleton exists.
    /// </summary>
    protected override IEnumerator IFade()
    {
        GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
        GetStageGroup.IsObjColl = true;

        camera3d.BackGroundColor = indoor_color;

        yield return StartCoroutine(base.IFade());

        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerShow("上段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
            Singleton<AdManager>.Instance.IconShow("アイテムアイコン");
        }
        // Not yielded, so the opening text runs alongside the rest of the stage.
        StartCoroutine(IEventStrat());
    }

    IEnumerator IEventStrat()
    {
        // Waits one frame before sending the opening text.
        yield return null;

        yield return StartCoroutine(GetStageTextSend("開始"));

    }
    /// <summary>
    /// Runs in order: end text, applause timed by its clip length, a second text, then EventStart.
    /// Each text's first line sets IsZoomClosePrior when it starts, so GetText must return at least
    /// one entry.
    /// </summary>
    IEnumerator IStageClear()
    {
        GetTextWindow.IsClear = true;
        GetStageGroup.IsForeverObjColl = true;

        GetTextWindow.IsCloseSound = false;
        var data = GetStageText.GetText("（終了）樽の上の金の鍵をタップ");
        data[0].LinestartAction = () =>
        {
            GetTextWindow.IsZoomClosePrior = true;
        };

        yield return StartCoroutine(GetStageTextSend(data));

        GetTextWindow.IsUICollid = true;
        var clip = AudioController.Play("拍手");
        yield return new WaitForSeconds(clip.clipLength);

        data = GetStageText.GetText("拍手が終わった後");
        data[0].LinestartAction = () =>
        {
            GetTextWindow.IsZoomClosePrior = true;
        };

        yield return StartCoroutine(GetStageTextSend(data));
        GetTextWindow.IsUICollid = true;

        GetStageClear.EventStart(null);
    }

    protected override void SetText()
    {
    }

    public override void OnStageMoveed()
    {
        base.OnStageMoveed();

        // Garden is tested before the basement, so a location name containing both gets
        // garden_color, and anything else gets indoor_color.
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

    public override void ItemUpScreen(ItemBox itembox)
    {
        base.ItemUpScreen(itembox);
    }

    public override void OnZoomClose()
    {

    }

    public override void OnUpClose(string upname)
    {
    }

    /// <summary>
    /// Hides both handle objects, adds the handle to the inventory, opens its up screen and queues
    /// the pickup text.
    /// </summary>
    public void OnItemHandle()
    {
        handles.ForEach(obj => obj.SetActive(false));
        GetItem.OnItemGet("item(handle)", "ItemHandle");
        GetUpScreen.OnUpScreen("ItemHandle");

        AddToStartStageTextSend("庭園の茂みの蛇口をタップ");


    }
    /// <summary>
    /// Steps through four states. Holding the handle attaches it by enabling the sprite and using
    /// up the item. With no handle and no sprite it only shows a text. Once the handle is attached
    /// and the water flag is unset, it starts the water. After that it falls back to base.
    /// </summary>
    public override void OnUnderGroundFaucet()
    {
        if (Session.GetBoolean("item(handle)"))
        {
            AudioController.Play("discover");

            handle.enabled = true;
            GetItem.ItemUsed("item(handle)");
            AddToStartStageTextSend("ハンドルを蛇口につける");
        }
        else if (!handle.enabled)
        {
            AddToStartStageTextSend("ハンドルのない蛇口をタップ");
        }
        else if (!Session.GetBoolean("樽の水終了"))
        {
            AudioController.Play("water");

            itembottles[0].SetActive(true);
            water.gameObject.SetActive(true);
            small_barrelwater.SetActive(true);
            water.Play("アニメーション");

            // Locks input while the water animation plays; WaterAnimaFinish releases it.
            GetTextWindow.IsUICollid = true;
            GetTextWindow.IsZoomCloseActive = false;
            GetStageGroup.IsObjColl = true;

        }
        else
        {
            base.OnUnderGroundFaucet();
        }
    }

    /// <summary>
    /// Sets the flag that the faucet and barrel handlers read, then restores input on the next
    /// frame rather than inside this call.
    /// </summary>
    public void WaterAnimaFinish()
    {
        Session.SetBoolean("樽の水終了", true);

        CoroutineCommon.CallWaitForOneFrame(() =>
        {
            GetTextWindow.IsUICollid = false;
            GetTextWindow.IsZoomCloseActive = true;
            GetStageGroup.IsObjColl = false;
        });
    }

    public override void OnUnderGroundBarrel()
    {
        // The bottle flag makes the pickup happen once; any later tap does nothing.
        if (Session.GetBoolean("瓶ゲット")) return;

        if (!Session.GetBoolean("樽の水終了"))
        {
            base.OnUnderGroundBarrel();
        }
        else
        {
            Session.SetBoolean("瓶ゲット", true);

            itembottles.ForEach(obj => obj.SetActive(false));
            // The bottle comes as one combined item, which OnItemCandle later splits into a bottle
            // and a candle.
            GetItem.OnItemGet("item(bottle&candle)", "ItemBottle");
            GetUpScreen.OnUpScreen("ItemBottle");

            AddToStartStageTextSend("浮いてきた瓶をタップ");

        }
    }

    public void OnItemMatch()
    {
        itemmatch.ForEach(obj => obj.SetActive(false));
        GetItem.OnItemGet("item(match)", "ItemMatch");
        GetUpScreen.OnUpScreen("ItemMatch");

        AddToStartStageTextSend("棚の上のマッチをタップ");
    }
    /// <summary>
    /// Uses up the combined item and grants the bottle and the candle separately. It closes the
    /// selected up screen before opening the candle view.
    /// </summary>
    public void OnItemCandle()
    {
        itemcandle.SetActive(false);
        GetItem.ItemUsed("item(bottle&candle)");
        GetItem.OnItemGet("item(bottle)", "ItemBottle");
        GetItem.OnItemGet("item(candle)", "ItemCandle");

        GetUpScreen.SelectUpScreenClose();
        GetUpScreen.OnUpScreen("ItemCandle");

        AddToStartStageTextSend("アイテムアップ画面で瓶の中のろうそくをタップ");
    }
    /// <summary>
    /// Acts only when the match is held. The match goes through ItemUsedToFrame while the candle
    /// goes through ItemUsed, and the candle is replaced by item(candle_fire).
    /// </summary>
    public void OnUpItemCandle()
    {
        if (Session.GetBoolean("item(match)"))
        {
            AudioController.Play("fire");

            candlefire.SetActive(true);
            GetItem.ItemUsedToFrame("item(match)");
            GetItem.ItemUsed("item(candle)");
            GetItem.OnItemGet("item(candle_fire)", "ItemCandle", false);
            GetUpScreen.OnUpScreen("ItemCandle");

            AddToStartStageTextSend("ろうそくにマッチを使用");
        }
    }

    /// <summary>
    /// Has three cases. If a lit candle is already placed, nothing happens. An unlit placed candle
    /// is lit with the match and the hint is shown. An empty holder takes whichever candle is held,
    /// and the unlit candle wins if both are held; holding only the lit one also shows the hint.
    /// </summary>
    public override void OnUnderGroundCandlestick()
    {
        if (candlefireobjs.Count(obj => obj.activeSelf) > 0) return;

        if (candleobjs.Count(obj => obj.activeSelf) > 0)
        {
            if (Session.GetBoolean("item(match)"))
            {
                AudioController.Play("fire");

                GetItem.ItemUsedToFrame("item(match)");
                hint.SetActive(true);

                candlefireobjs.ForEach(obj => obj.SetActive(true));
                AddToStartStageTextSend("ろうそくにマッチを使用");
            }
        }
        else
        {
            bool candle = Session.GetBoolean("item(candle)");
            bool fire = Session.GetBoolean("item(candle_fire)");

            if (!candle && !fire)
            {
                base.OnUnderGroundCandlestick();
                return;
            }

            // Both keys are passed even when only one item is held.
            GetItem.ItemUsed("item(candle)", "item(candle_fire)");

            if (candle)
                candleobjs.ForEach(obj => obj.SetActive(true));
            else if (fire)
            {
                candlefireobjs.ForEach(obj => obj.SetActive(true));
                hint.SetActive(true);
            }

            AddToStartStageTextSend("蜀台にろうそくをセット");
        }
    }

    /// <summary>
    /// A wrong answer does nothing. A right one locks input, then after 0.5 s closes every up
    /// screen and zoom screen and swaps the cat zoom for the mouse-and-cat animation.
    /// </summary>
    void Check()
    {
        if (shelf.GetAnswer.ListEqual(answers))
        {
            AudioController.Play("unlock");

            shelf.IsAnswer = true;
            GetTextWindow.IsUICollid = true;
            GetStageGroup.IsObjColl = true;

            CoroutineCommon.CallWaitForSeconds(0.5f, () =>
            {
                GetUpScreen.AllUpScreenClose();
                GetZoomScreen.AllScreenDisable();

                zoom_cat.SetActive(false);
                mouse_cat.gameObject.SetActive(true);

                AudioController.Play("mouse");
                mouse_cat.Play("アニメーション");
            });
        }
    }

    /// <summary>
    /// Counts finish callbacks and is never reset. Call 1 shows the gold keys, call 2 restores
    /// input, and later calls only increment it.
    /// </summary>
    int eventcount = 0;
    public void MouseCatAnimaFinish()
    {
        eventcount++;

        if (eventcount == 1)
        {
            AudioController.Play("cat");
            itemgoldkeys.ForEach(obj => obj.SetActive(true));
        }
        if (eventcount == 2)
        {
            CoroutineCommon.CallWaitForOneFrame(() =>
            {
                GetTextWindow.IsUICollid = false;
                GetStageGroup.IsObjColl = false;
            });
        }
    }

    /// <summary>
    /// Taking the key starts IStageClear, which ends the stage.
    /// </summary>
    public void OnItemGoldKey()
    {
        itemgoldkeys.ForEach(obj => obj.SetActive(false));
        GetItem.OnItemGet("item(gold_key)", "ItemGoldKey");
        GetUpScreen.OnUpScreen("ItemGoldKey");
        StartCoroutine(IStageClear());

    }
    /// <summary>
    /// Overrides without calling base: plays the cat sound and a common text instead.
    /// </summary>
    public override void OnUnderGroundCat()
    {
        AudioController.Play("cat");
        AddToStartCommonTextSend("樽の上の猫をタップ");
    }
}
