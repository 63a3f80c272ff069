/*
 * Runs the next garden stage, which starts with fruit and scissors in hand. The player collects
 * butterflies from a specimen, cuts the fruit for seeds and plants them so flowers bloom, then
 * places butterflies on six flowers in a set order to make pink flowers bloom and clear the stage.
 * Each held butterfly is a Session key; its zoom object moves between the hidden parent
 * zoomobj_parent and the six zoom points. SetButterfly places or takes back one butterfly per tap
 * and checks the order once all six points are filled, and a wrong order or closing the garden
 * zoom after placing returns every butterfly. Trading a black butterfly at the bench adds the
 * white one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class GameManager19 : BaseGameManager
{
    List<GameObject> fruits = new List<GameObject>();
    List<Transform> flowers = new List<Transform>();
    List<Transform> pinkflowers = new List<Transform>();

    /// <summary>
    /// The two lists differ only in the last entry: the second black butterfly before the bench
    /// trade, the white one after it. ReturnButterfly picks between them by "白色の蝶ゲット".
    /// </summary>
    List<GameExtention.ItemInfo> butterflys= new List<GameExtention.ItemInfo>();
    List<GameExtention.ItemInfo> w_butterflys = new List<GameExtention.ItemInfo>();

    List<GameObject> specimens = new List<GameObject>();
    List<Transform> zoom_butterflys;
    /// <summary>
    /// The first child of each flower listed in pointnames, in that order; St19_OnFlower01 to 06
    /// index it from 0 to 5.
    /// </summary>
    List<Transform> zoom_points = new List<Transform>();

    Transform zoomobj_parent;

    /// <summary>
    /// Maps a butterfly object name to its up-screen name; both black entries share one image.
    /// </summary>
    Dictionary<string, string> itemups = new Dictionary<string, string>();

    GameObject flowerbed;//花壇
    GameObject bloomflower;//咲いた花（オブジェ）

    [ContextMenu("Cache")]
    void Cache()
    {
        base.Cache();
    }

    protected override IEnumerator Init()
    {
        GetStageGroup.SetLocation("家");
        GetStageGroup.ActiveStage("屋上庭園");

        var iteminfo = new List<GameExtention.ItemInfo>()
        {
            new GameExtention.ItemInfo("item(fruit)","ItemFruit"),
            new GameExtention.ItemInfo("item(scissors)","ItemScissors")
        };
        // The fruit and scissors carried over are granted as the stage starts.
        GetItem.OnItemGet(iteminfo, false);

        butterflys.Add(new GameExtention.ItemInfo("item(butterfly_or)", "ItemOrangeButterfly"));
        butterflys.Add(new GameExtention.ItemInfo("item(butterfly_ye)", "ItemYellowButterfly"));
        butterflys.Add(new GameExtention.ItemInfo("item(butterfly_gr)", "ItemGreenButterfly"));
        butterflys.Add(new GameExtention.ItemInfo("item(butterfly_pu)", "ItemPurpleButterfly"));
        butterflys.Add(new GameExtention.ItemInfo("item(butterfly_bk)1", "ItemBlackButterfly"));
        butterflys.Add(new GameExtention.ItemInfo("item(butterfly_bk)2", "ItemBlackButterfly"));

        w_butterflys.Add(new GameExtention.ItemInfo("item(butterfly_or)", "ItemOrangeButterfly"));
        w_butterflys.Add(new GameExtention.ItemInfo("item(butterfly_ye)", "ItemYellowButterfly"));
        w_butterflys.Add(new GameExtention.ItemInfo("item(butterfly_gr)", "ItemGreenButterfly"));
        w_butterflys.Add(new GameExtention.ItemInfo("item(butterfly_pu)", "ItemPurpleButterfly"));
        w_butterflys.Add(new GameExtention.ItemInfo("item(butterfly_bk)1", "ItemBlackButterfly"));
        w_butterflys.Add(new GameExtention.ItemInfo("item(butterfly_wh)", "ItemWhiteButterfly"));
       
        itemups.Add("黒1", "ItemBlackButterfly");
        itemups.Add("黒2", "ItemBlackButterfly");
        itemups.Add("緑", "ItemGreenButterfly");
        itemups.Add("橙", "ItemOrangeButterfly");
        itemups.Add("紫", "ItemPurpleButterfly");
        itemups.Add("黃", "ItemYellowButterfly");
        itemups.Add("白", "ItemWhiteButterfly");

        bloomflower = StageGroup.GetStageObject("屋上庭園の咲いた花(オブジェ)");
        flowerbed = StageGroup.GetStageObject("屋上庭園の花壇(ズーム)");
        specimens.Add(StageGroup.GetStageObject("書斎の棚_標本"));
        specimens.Add(StageGroup.GetStageObject("書斎の棚_標本St19以降"));
        flowers = StageGroup.GetStageObject("花が咲くアニメーション(ズーム)").transform.GetAllChildren<Transform>(true);
        pinkflowers = StageGroup.GetStageObject("ピンク花が咲くアニメーション(ズーム)").transform.GetAllChildren<Transform>(true);

        fruits.Add(UpScreenGroup.GetUpObject("フルーツ(アップ)"));
        fruits.Add(UpScreenGroup.GetUpObject("フルーツ半分(アップ)"));

        zoomobj_parent = StageGroup.GetStageTransform("蝶7つ(ズーム)");
        zoom_butterflys = MyExtention.GetAllChildren<Transform>(zoomobj_parent, true);
        // This order fixes each zoom point's index, which the flower handlers pass in and answers
        // is matched against.
        var pointnames = new string[]
        {"緑色の花(ズーム)","赤色の花(ズーム)","水色の花(ズーム)","橙色の花(ズーム)","紫色の花(ズーム)","黃色の花(ズーム)"};

        foreach (var name in pointnames)
        {
            var item = StageGroup.GetStageTransform(name);
            // Butterflies are parented under this slot, so the slot's childCount shows whether the
            // point is occupied.
            var obj = item.GetChild(0);
            zoom_points.Add(obj);
        }

        yield return null;
    }

    protected override IEnumerator IFade()
    {
        GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
        GetStageGroup.IsObjColl = true;
        camera3d.BackGroundColor = garden_color;
        yield return StartCoroutine(base.IFade());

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

    /// <summary>
    /// Marks the stage as cleared and blocks input, waits out the applause, shows the closing text,
    /// then starts the clear event.
    /// </summary>
    IEnumerator IStageClear()
    {
        GetTextWindow.IsClear = true;
        GetStageGroup.IsForeverObjColl = true;
        GetTextWindow.IsCloseSound = false;

        GetTextWindow.IsUICollid = true;
        var clip = AudioController.Play("拍手");
        yield return new WaitForSeconds(clip.clipLength);
        var data = GetStageText.GetText("拍手が終わった後");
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

    //////////

    public override void OnZoomClose()
    {
        // Placed butterflies are taken back only when the garden's upper zoom closes after at
        // least one was placed.
        if (GetZoomScreen.GetActiveName == "屋上庭園のズーム上" && Session.GetBoolean("蝶使用", false))
        {
            ReturnButterfly();
        }
    }

    void ReturnButterfly()
    {
        // Every visible butterfly goes back under zoomobj_parent, hidden, which empties all six
        // points.
        zoom_butterflys.Where(obj => obj.gameObject.activeSelf).ToList().ForEach(obj =>
        {
            obj.parent = zoomobj_parent;
            obj.SetActive(false);
        });

        // All items in the current set are removed and granted again, so the inventory returns to
        // the full set whichever butterflies were placed.
        if (!Session.GetBoolean("白色の蝶ゲット", false))
        {
            GetItem.ItemUsed( butterflys);
            GetItem.OnItemGet(butterflys, false);
        }
        else
        {
            GetItem.ItemUsed(w_butterflys);
            GetItem.OnItemGet(w_butterflys, false);
        }

        Session.SetBoolean("蝶使用",false);
    }

    public void St19_OnUpItemButterfly()
    {
        // Swaps to the specimen object shown from this stage on, then grants all six butterflys
        // entries at once.
        specimens[0].Collider2DEnable(false);
        specimens[1].SetActive(true);

        GetUpScreen.SelectUpScreenClose();

        GetItem.OnItemGet(butterflys, true);
        GetUpScreen.OnUpScreen("AllButterfly");
        AddToStartStageTextSend("標本の蝶をタップ");
    }

    public override void OnGardenBench()
    {
        // A one-time trade: it needs either black butterfly and no earlier trade; otherwise the
        // base bench behavior runs.
        if (Session.GetBoolean("白色の蝶ゲット", false))
        {
            base.OnGardenBench();
            return;
        }

        if (!Session.GetBoolean("item(butterfly_bk)1", false) && !Session.GetBoolean("item(butterfly_bk)2", false))
        {
            base.OnGardenBench();
            return;
        }

        Session.SetBoolean("白色の蝶ゲット", true);

        // The last w_butterflys entry is the white butterfly, so this gives "ItemWhiteButterfly".
        var upname = w_butterflys[w_butterflys.Count - 1].UpName;
        GetItem.ItemUsed( "item(butterfly_bk)2");
        GetItem.OnItemGet("item(butterfly_wh)", upname);
        GetUpScreen.OnUpScreen(upname);
        AddToStartStageTextSend("黒い蝶をベンチにつける");

    }

    public void St19_OnUpItemFruit()
    {
        if (Session.GetBoolean("item(scissors)", false) == false)
        {
            return;
        }

        GetItem.ItemUsed("item(scissors)");
        var clip = AudioController.Play("cut");

        GetTextWindow.IsUICollid = true;
        GetTextWindow.IsUpCloseActive = false;
        // Input stays locked until the cut clip ends; the fruit is then swapped for its cut half,
        // and one frame later UI and up-screen close are restored.
        CoroutineCommon.CallWaitForSeconds(clip.clipLength, () =>
        {
            ActiveChange( fruits[0], fruits[1]);
            GetItem.ItemUsed("item(fruit)");
            GetItem.OnItemGet("item(fruit_cut)", "ItemFruit");


            CoroutineCommon.CallWaitForOneFrame(() =>
            {
                GetTextWindow.IsUICollid = false;
                GetTextWindow.IsUpCloseActive = true;
            });
        });
    }

    public void St19_OnUpItemHalfFruit()
    {
        GetUpScreen.SelectUpScreenClose();
        GetItem.ItemUsed("item(fruit_cut)");
        GetItem.OnItemGet("item(seeds)", "ItemSeed");
        GetUpScreen.OnUpScreen("ItemSeed");

        AddToStartStageTextSend("木の実をハサミで切る");
    }

    public void St19_OnPlanting()
    {
        if(Session.GetBoolean("item(seeds)", false) == false)
        {
            return;
        }

        // Shows the bloomed flower in place of the flowerbed, and locks zoom close, UI and object
        // taps until IFlowersAnimation finishes.
        bloomflower.SetActive(true);
        flowerbed.SetActive(false);
        GetItem.ItemUsed( "item(seeds)");
        GetTextWindow.IsZoomCloseActive = false;
        GetTextWindow.IsUICollid = true;
        GetStageGroup.IsObjColl = true;
        StartCoroutine(IFlowersAnimation());
    }


    IEnumerator IFlowersAnimation()
    {
        flowers[0].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        ActiveChange(flowers[0], flowers[1]);
        yield return new WaitForSeconds(0.5f);

        // The locks are released one frame after the last half-second step.
        CoroutineCommon.CallWaitForOneFrame(() =>
        {
            GetTextWindow.IsZoomCloseActive = true;
            GetTextWindow.IsUICollid = false;
            GetStageGroup.IsObjColl = false;
        });
    }


    public void St19_OnFlower01()
    {
        SetButterfly(0);
    }

    public void St19_OnFlower02()
    {
        SetButterfly(1);
    }

    public void St19_OnFlower03()
    {
        SetButterfly(2);
    }

    public void St19_OnFlower04()
    {
        SetButterfly(3);
    }

    public void St19_OnFlower05()
    {
        SetButterfly(4);
    }

    public void St19_OnFlower06()
    {
        SetButterfly(5);
    }


    /// <summary>
    /// The object names each zoom point must hold, in zoom_points order. 黒2 never appears and 白
    /// does, so solving needs the bench trade.
    /// </summary>
    List<string> answers = new List<string>()
        {
            "橙","黃","緑","黒1","白","紫"
        };

    void SetButterfly(int  index)
    {
        // Once solved, taps on the flowers do nothing.
        if(Session.GetBoolean("解錠",false))
        {
            return;
        }

        string item = "アイテム無し";
        string itemobj = "オブジェ無し";

        // The held butterfly is chosen by this fixed priority, not by the player: holding yellow
        // and purple places yellow first. With none held, item stays "アイテム無し".
        if (Session.GetBoolean("item(butterfly_or)", false) )
        {
            item = "item(butterfly_or)";
            itemobj = "橙";
        }
        else if (Session.GetBoolean("item(butterfly_ye)", false) )
        {
            item = "item(butterfly_ye)";
            itemobj = "黃";
        }
        else if (Session.GetBoolean("item(butterfly_gr)", false) )
        {
            item = "item(butterfly_gr)";
            itemobj = "緑";
        }
        else if (Session.GetBoolean("item(butterfly_pu)", false) )
        {
            item = "item(butterfly_pu)";
            itemobj = "紫";
        }
        else if (Session.GetBoolean("item(butterfly_bk)1", false) )
        {
            item = "item(butterfly_bk)1";
            itemobj = "黒1";
        }
        else if (Session.GetBoolean("item(butterfly_bk)2", false) )
        {
            item = "item(butterfly_bk)2";
            itemobj = "黒2";
        }
        else if (Session.GetBoolean("item(butterfly_wh)", false) )
        {
            item = "item(butterfly_wh)";
            itemobj = "白";
        }


        var nowtap = zoom_points[index];

        // At an occupied point, a tap with a butterfly held changes nothing, but the order check
        // below still runs.
        if (nowtap.childCount >= 1)
        {
            var obj = nowtap.GetChild(0);
            var sprite = obj.GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                // A tap on an occupied flower while no butterfly is held takes its butterfly back;
                // the sprite name with zoom_ob replaced by item gives the item key, and a black
                // butterfly's number, which its shared image lacks, comes from its name.
                if (item == "アイテム無し" && obj.gameObject.activeSelf)
                {
                    obj.parent = zoomobj_parent;
                    obj.SetActive(false);

                    var actionitem = sprite.sprite.name.Replace("zoom_ob", "item");
                    if (obj.name.StartsWith("黒")) actionitem += obj.name.Substring(1);
                    // sprite.name is the renderer's GameObject name, equal to obj.name, which is
                    // the itemups key.
                    GetItem.OnItemGet(actionitem, itemups[sprite.name], false);
                }
            }
        }
        else
        {
            // An empty point tapped while no butterfly is held does nothing.
            if (item == "アイテム無し" || itemobj == "オブジェ無し")
            {
                return;
            }

            if(Session.GetBoolean("蝶使用",false) == false)
            {
                Session.SetBoolean("蝶使用", true);
            }
            GetItem.ItemUsed(item);
            // Every zoom object whose name matches is moved onto the tapped point at its local
            // origin.
            var objs = zoom_butterflys.Where(obj => obj.name == itemobj).ToList();
            objs.ForEach(obj =>
            {
                obj.parent = nowtap;
                obj.localPosition = Vector3.zero;
                obj.SetActive(true);
            });
        }

        // Collects the names of the filled points in point order; with five filled, Count 5 is
        // below 6 and the method returns.
        List<string> order = new List<string>();
        zoom_points.ForEach(obj =>
        {
            if (obj.childCount >= 1)
            {
                order.Add(obj.GetChild(0).name);
            }
        });


        if (order.Count < answers.Count)
        {
            return;
        }

        // The right order locks all input and zoom close, plays "ok" and starts the pink flower
        // sequence. A wrong one plays "ng", then ReturnButterfly empties every point and refills
        // the inventory.
        if (order.ListEqual(answers))
        {
            GetStageGroup.IsForeverObjColl = true;
            GetTextWindow.IsUICollid = true;
            GetTextWindow.IsZoomCloseActive = false;
            GetTextWindow.IsZoomClosePrior = true;
            AudioController.Play("ok");
            StartCoroutine(IPiknFlowerAnimation());
        }
        else
        {
            AudioController.Play("ng");
            ReturnButterfly();
            AddToStartCommonTextSend("違うようだ");
           
        }
    }

    IEnumerator IPiknFlowerAnimation()
    {
        yield return AddToStartCommonTextSend("正解のようだ");

        GetTextWindow.IsZoomCloseActive = false;
        var audio = AudioController.Play("discover");
        yield return new WaitForSeconds(audio.clipLength);

        // The pink flowers bloom in half-second steps before the clear sequence starts.
        pinkflowers[0].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        ActiveChange(pinkflowers[0], pinkflowers[1]);
        yield return new WaitForSeconds(0.5f);

        pinkflowers[2].SetActive(true);
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(IStageClear());
    }
}
