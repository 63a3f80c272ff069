/*
 * Runs a rooftop-garden stage in which the player collects a coin, unlocks a three-panel box to
 * reveal scissors, loosens the scissors' screw with the coin and cuts the fruit to clear the
 * stage. Progress is kept in Session booleans: "item(coin)N" for coins, "解錠" for the box, "ネジ緩めた"
 * for the screw and "item(scissors)" for the scissors. Each tap handler checks these flags before
 * acting, which forces the steps into that order. Init caches the objects the handlers touch,
 * IFade plays the opening text, and OnGardenFruit ends in IStageClear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class GameManager18 : BaseGameManager
{
    GameObject fruit;//木の実
    TweenPosition itemscissors;//はさみ（アイテム）
    TweenRotation scissors_screw;//はさみのネジ
    GameObject coincase_answer;//コインケースの答え表示

    GameObject zoom_case;

    /// <summary>
    /// Holds a Session key such as "item(coin)2", set by GetCoin and spent by St18_OnUpScissors; it
    /// stays null until a coin is taken.
    /// </summary>
    string itemcoin;//保管してあるコインのアイテム名

    [ContextMenu("Cache")]
    void Cache()
    {
        base.Cache();
    }

    protected override IEnumerator Init()
    {
        GetStageGroup.SetLocation("家");
        GetStageGroup.ActiveStage("屋上庭園");

        zoom_case = StageGroup.GetStageObject("書斎の棚_コインケース");
        coincase_answer = StageGroup.GetStageObject("コインケース答え(ズーム)");

        fruit = StageGroup.GetStageObject("屋上庭園の木の実(ズーム)");

        itemscissors = UpScreenGroup.GetUpObject("アイテムハサミ(アップ)").GetComponent<TweenPosition>();
        scissors_screw = UpScreenGroup.GetUpObject("ハサミ(アップ)").GetComponentInChildren<TweenRotation>();
        // The follow-up text is queued from the tween's finish callback, so it appears only after
        // the screw animation ends.
        scissors_screw.SetOnFinished(St18_ScrewTweenFinish);
        yield return null;
    }


    protected override IEnumerator IFade()
    {
        GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
        GetStageGroup.IsObjColl = true;
        camera3d.BackGroundColor = garden_color;
        yield return StartCoroutine(base.IFade());

        // Ads are shown only when an AdManager instance exists, so the stage also runs without
        // one.
        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerShow("上段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
            Singleton<AdManager>.Instance.IconShow("アイテムアイコン");
        }

        StartCoroutine(IEventStrat());
    }

    IEnumerator IEventStrat()
    {
        yield return null;

        yield return StartCoroutine(GetStageTextSend("開始"));
    }

    IEnumerator IStageClear()
    {
        GetTextWindow.IsClear = true;
        GetStageGroup.IsForeverObjColl = true;
        GetTextWindow.IsCloseSound = false;
        var data = GetStageText.GetText("（終了）木の実に緩めたはさみを使う");
        // As the first line of the text starts, IsZoomClosePrior is set; the same hook is used
        // again for the text after the applause.
        data[0].LinestartAction = () =>
        {
            GetTextWindow.IsZoomClosePrior = true;
        };

        yield return StartCoroutine(GetStageTextSend(data));
        GetTextWindow.IsUICollid = true;

        var clip = AudioController.Play("拍手");
        // Waits the applause clip's full length before the closing text and the clear event.
        yield return new WaitForSeconds(clip.clipLength);
        data = GetStageText.GetText("拍手が終わった後");
        data[0].LinestartAction = () =>
        {
            GetTextWindow.IsZoomClosePrior = true;
        };

        yield return StartCoroutine(GetStageTextSend(data));
        GetTextWindow.IsUICollid = true;

        GetStageClear.EventStart();
    }


    protected override void SetText()
    {
    }

    public override void OnStageMoveed()
    {
        base.OnStageMoveed();

        if (GetStageGroup.Location.Contains("屋上庭園"))
        {
            camera3d.BackGroundColor = garden_color;
        }
        else if (GetStageGroup.Location.Contains("地下"))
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

    public override void OnGardenFruit()
    {
        // There are three cases: without scissors, the base behavior runs; with scissors but no
        // loosened screw, only a hint text plays; with both flags set, the fruit is cut.
        if (!Session.GetBoolean("item(scissors)",false))
        {
            base.OnGardenFruit();
            return;
        }

        if (!Session.GetBoolean("ネジ緩めた",false))
        {
            AddToStartStageTextSend("木の実にはさみを使う");
            return;
        }

        var clip = AudioController.Play("cut");
        // The collider is turned off at once, so the fruit can't be tapped again while the cut
        // sound plays.
        fruit.Collider2DEnable(false);
        // Once the cut clip ends, the fruit is hidden, the scissors are marked used, the fruit
        // item is granted and shown, and then the clear sequence starts.
        CoroutineCommon.CallWaitForSeconds(clip.clipLength, () =>
        {
            fruit.SetActive(false);
            GetItem.ItemUsedToFrame("item(scissors)");
            GetItem.OnItemGet("item(fruit)", "ItemFruit");
            GetUpScreen.OnUpScreen("ItemFruit");

            StartCoroutine(IStageClear());
        });
    }

    //セット
    public void St18_OnUpItemScissors()
    {
        itemscissors.SetActive(false);
        GetItem.OnItemGet("item(scissors)", "ItemScissors");
        GetUpScreen.SelectUpScreenClose();
        GetUpScreen.OnUpScreen("ItemScissors");
        AddToStartStageTextSend("はさみをタップ");
    }

    public void St18_OnUpScissors()
    {         
        // Returns after the screw is loosened, so the coin is spent only once.
        if(Session.GetBoolean("ネジ緩めた", false))
        {
            return;
        }

        bool cointake = false;
        // Checks "item(coin)1" to "item(coin)3"; holding any one of them is enough.
        for (int i = 1; i <= 3; i++)
        {
            string key = "item(coin)" + i;
            cointake |= Session.GetBoolean(key, false);
        }

        if (!cointake)
        {
            AddToStartStageTextSend("はさみをアップにして調べる");
            return;
        }

        Session.SetBoolean("ネジ緩めた", true);
        GetItem.ItemUsed( itemcoin);

        // Blocks UI taps and the up-screen close while the screw tween plays.
        GetTextWindow.IsUICollid = true;
        GetTextWindow.IsUpCloseActive = false;
        scissors_screw.PlayForward();
    }

    void St18_ScrewTweenFinish()
    {
        AddToStartStageTextSend("コインでネジを緩める");
    }

    //secret
    public override void OnUpGardenLockBoxLid()
    {
        // Until "解錠" is set, the lid uses the base behavior. After that, st16box.ActiveSwitch is
        // called and IsOpen decides the branch: an open box with the scissors still present plays
        // the discover sound and slides them in; otherwise the tween is reset and disabled, so it
        // starts from the beginning next time.
        if (!Session.GetBoolean("解錠", false))
        {
            base.OnUpGardenLockBoxLid();
            return;
        }

        st16box.ActiveSwitch();
        if (st16box.IsOpen && itemscissors.gameObject.activeSelf)
        {
            //効果音
            var clip = AudioController.Play("discover");
            itemscissors.PlayForward();
        }
        else
        {
            itemscissors.ResetToBeginning();
            itemscissors.enabled = false;
        }
    }

    /// <summary>
    /// Panel labels Check expects from st16box, compared in order with ListEqual.
    /// </summary>
    List<string> answers = new List<string>()
        {
            "2", "5", "9"
        };

    public override void OnUpGardenLockBoxPanel01()
    {
        // After unlocking, panel taps are ignored; otherwise the base handler changes the panel
        // first, and Check then sees the new labels.
        if(Session.GetBoolean("解錠", false))
        {
            return;
        }
        base.OnUpGardenLockBoxPanel01();
        Check();
    }

    public override void OnUpGardenLockBoxPanel02()
    {
        if (Session.GetBoolean("解錠", false))
        {
            return;
        }
        base.OnUpGardenLockBoxPanel02();
        Check();
    }

    public override void OnUpGardenLockBoxPanel03()
    {
        if (Session.GetBoolean("解錠", false))
        {
            return;
        }
        base.OnUpGardenLockBoxPanel03();
        Check();
    }

    void Check()
    {
        if (st16box.GetLabel().ListEqual( answers))
        {
            AudioController.Play("unlock");
            Session.SetBoolean("解錠",true);
            AddToStartStageTextSend("ベンチ横の箱に正しく入力");
        }
    }

    public void St18_OnItemGoldCoin()
    {
        GetCoin(0);
    }

    public void St18_OnItemSilverCoin()
    {
        GetCoin(1);
    }

    public void St18_OnItemCopperCoin()
    {
        GetCoin(2);
    }


    /// <summary>
    /// Maps index 0 to 2 onto the key "item(coin)1" to "item(coin)3" and an up-screen name; for
    /// example, 1 (silver) gives "item(coin)2" and "ItemSilverCoin". An index outside 0 to 2
    /// throws.
    /// </summary>
    void GetCoin(int coin)
    {
        string item = "item(coin)" + (coin + 1);
        string[] itemcoins = new string[] { "ItemGoldCoin", "ItemSilverCoin", "ItemCopperCoin" };
        GetItem.OnItemGet(item, itemcoins[coin]);
        GetUpScreen.SelectUpScreenClose();
        GetUpScreen.OnUpScreen(itemcoins[coin]);
        itemcoin = item;

        // After any coin is taken, the answer display is hidden and the case stops taking taps.
        coincase_answer.SetActive(false);
        zoom_case.Collider2DEnable(false);

        AddToStartStageTextSend("コインを回収");
    }

}
