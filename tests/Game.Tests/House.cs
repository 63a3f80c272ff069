/*
 * Builds a whole stage scene in code from the name tables below, so that each of the game's
 * scripts can find the objects it looks up by name or by serialized field. Build first adds the
 * stage's manager component, then builds the room group, the manager's cameras and input, the
 * close-up prefabs, the UI root with its text window, tool bar, menu, contact, ad confirmation and
 * clear screen, and finally the per-stage fields. The static fields roomsroot, uiroot and manager
 * carry state between these builders, and each Build overwrites them. The Taps and Presses tables
 * bind object events to methods on the manager, so manager must exist before any room object or
 * close-up is made. StageHidden decides which room objects Obj receives false for, and StartHidden
 * does the same for children and close-up objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameUI;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using static Make;

/// <summary>
/// The house that every stage scene holds, built by the names its scripts look up: the rooms with their
/// objects and zoom screens, the close-up prefabs, the text window, the tool bar, menu and contact, the clear
/// screen and the stage's GameManagerNN with its cameras and effects. Art is blank: sprites are placeholders.
/// </summary>
public static class House
{
    /// <summary>
    /// Layer given to every room object. BuildManager turns it into the InputEventTrigger mask 1
    /// &lt;&lt; 8 = 256, so only objects on layer 8 are in that mask.
    /// </summary>
    public const int TapLayer = 8;
    /// <summary>
    /// Every name here must be a key of RoomObjects, because BuildStageGroup indexes that table
    /// directly and a missing key throws. A missing Zooms entry is allowed and leaves an empty zoom
    /// body, as for 展望台, which also has no objects.
    /// </summary>
    public static readonly string[] Rooms = { "応接室", "書斎", "遊戯室", "屋上庭園", "地下室", "展望台" };

    /// <summary>
    /// Order inside each array matters. BuildStageGroup creates the zoom screens in this order and
    /// puts every (ズーム) object under child 0 of the zoom body, which is the first of these created
    /// there. A room whose objects include a (ズーム) name needs an entry here.
    /// </summary>
    static readonly Dictionary<string, string[]> Zooms = new Dictionary<string, string[]>
    {
        ["応接室"] = new[] { "応接室の上ズーム", "応接室の下ズーム", "応接室の中央ズーム", "応接室の右ズーム", "応接室の左ズーム" },
        ["書斎"] = new[] { "書斎のズーム上", "書斎のズーム下", "書斎のズーム右", "書斎のズーム左" },
        ["遊戯室"] = new[] { "遊戯室のズーム上", "遊戯室のズーム下", "遊戯室のズーム中", "遊戯室のズーム左" },
        ["屋上庭園"] = new[] { "屋上庭園のズーム上", "屋上庭園のズーム下", "屋上庭園のズーム右", "屋上庭園のズーム左" },
        ["地下室"] = new[] { "地下室のズーム上", "地下室のズーム右", "地下室のズーム左" },
    };

    /// <summary>Objects of each room; a name holding (ズーム) sits on the room's first zoom screen.</summary>
    static readonly Dictionary<string, string[]> RoomObjects = new Dictionary<string, string[]>
    {
        ["応接室"] = new[] { "ドア", "上のズーム", "左の引き出し", "左の引き出し(開)", "右の引き出し", "右の引き出し(開)", "棚のガラス戸", "棚のガラス戸(開)", "カーペット", "めくれたカーペット", "床下収納(開)", "ズームティーカップ位置", "ティーカップオブジェ", "ティーカップオブジェ位置", "ハンカチ", "フクロウ(オブジェ)",
            "フクロウ位置", "レコードオブジェ", "帽子掛け部品", "応接室のテーブル", "応接室のパーツ", "応接室のフクロウ", "応接室のフクロウ位置",
            "応接室の床下", "応接室の棚", "応接室の絵画汚れ", "応接室の鹿_重り有り", "応接室の鹿_重り無し", "柱時計の鍵", "棚_ソーサー1",
            "棚_ティーカップ", "棚_左の引き出しの取手", "棚_左の引き出しの取手(小)", "羽なし帽子", "羽なし帽子(ズーム)", "背景_絵画汚れ",
            "蓄音機のレコード", "銀の鍵", "鹿重り有り", "鹿重り無し" },
        ["書斎"] = new[] { "机の引き出し", "机の引き出し(開)", "テレビ棚の扉", "テレビ棚の扉(開)", "書斎の棚の扉", "書斎の棚の扉(開)", "書斎の右本棚_メモ2", "書斎の左本棚_バラバラ本", "書斎の左本棚_メモ(迷路)", "書斎の左本棚_本1引き抜く", "書斎の棚_コインケース",
            "書斎の棚_標本", "書斎の棚_標本St19以降", "オルゴールのゼンマイ(ズーム)", "コインケース答え(ズーム)", "ネズミオブジェクト", "書斎のストーブ火",
            "書斎のストーブ火(ズーム)", "書斎のバラバラ本", "書斎のメモ1", "書斎のメモ2", "書斎の火かき棒", "書斎の火かき棒(ズーム)", "書斎の猫(ズーム)",
            "蝶の標本答え(ズーム)", "鍵付き箱" },
        ["遊戯室"] = new[] { "ソファの隙間", "St25オウム(ズーム)", "アイテムキング駒(ズーム)", "オウム(ズーム)", "オウムいない(ズーム)", "キング駒(オブジェ)", "キング駒(ズーム)",
            "クイーン駒(オブジェ)", "クイーン駒(ズーム)", "ナイト駒(オブジェ)", "ナイト駒(ズーム)", "ビショップ駒(オブジェ)", "ビショップ駒(ズーム)",
            "ビリヤードのボール(ズーム)", "ビリヤードのボール4個(ズーム)", "ピアノ奥のライト(オブジェクト)", "ルーク駒(オブジェ)", "ルーク駒(ズーム)",
            "懐中電灯(ズーム)", "遊戯室のボール10個(オブジェ)", "遊戯室のボール4個(オブジェ)", "遊戯室の猫(オブジェ)", "遊戯室の猫(ズーム)",
            "遊戯室の階段アニメーション", "遊戯室の鳥かご(オブジェ)" },
        ["屋上庭園"] = new[] { "St25オウム(オブジェ)", "ぜんまい(オブジェ)", "アイテム蛇口(オブジェ)", "アイテム蛇口(ズーム)", "ハイスプラッシュ(オブジェ)",
            "ハイスプラッシュ(ズーム)", "ピンク花が咲くアニメーション(ズーム)", "中央金芽のゼンマイ(ズーム)", "噴水アニメーション(オブジェ)",
            "噴水アニメーション(ズーム)", "屋上庭園のゼンマイ(オブジェ)", "屋上庭園の中央ゼンマイ(オブジェ)", "屋上庭園の咲いた花(オブジェ)",
            "屋上庭園の木の実(ズーム)", "屋上庭園の柵右(ズーム)01", "屋上庭園の柵右(ズーム)02", "屋上庭園の柵左(ズーム)01", "屋上庭園の柵左(ズーム)02",
            "屋上庭園の注意書き(オブジェ)", "屋上庭園の注意書き(ズーム)", "屋上庭園の花壇(ズーム)", "屋上庭園の足場(オブジェ)",
            "屋上庭園の金芽のぜんまい(ズーム)", "肥料(オブジェ)", "緑色の花(ズーム)", "赤色の花(ズーム)", "水色の花(ズーム)", "橙色の花(ズーム)",
            "紫色の花(ズーム)", "黃色の花(ズーム)", "肥料(ズーム)", "花が咲くアニメーション(ズーム)", "蝶7つ(ズーム)", "電球(オブジェ)",
            "電球(ズーム)", "鳥の羽根(オブジェ)" },
        ["地下室"] = new[] { "ねずみと猫のアニメーション", "ろうそく着いてない(オブジェ)", "ろうそく着いてない(ズーム)", "ろうそく着いてる(オブジェ)",
            "ろうそく着いてる(ズーム)", "アイテムスコップ(ズーム)", "アイテムマッチ(オブジェ)", "アイテムマッチ(ズーム)", "アイテム瓶(オブジェ)",
            "アイテム瓶(ズーム)", "地下室のバルブ(オブジェ)", "地下室のバルブ(ズーム)", "地下室の丸太(オブジェ)", "地下室の丸太(ズーム)", "地下室の斧(オブジェ)",
            "地下室の斧(ズーム)", "地下室の猫(オブジェ)", "地下室の猫(ズーム)", "地下室の蛇口(ズーム)", "地下室の鎖付きバルブ(オブジェ)",
            "地下室の鎖付きバルブ(ズーム)", "樽の水(オブジェ)", "樽の水アニメーション(ズーム)", "猫アニメーション", "金の鍵(オブジェ)", "金の鍵(ズーム)" },
        ["展望台"] = new string[0],
    };

    /// <summary>Close-up screens (their prefabs are named "Up" + the name) and the objects inside each.</summary>
    static readonly Dictionary<string, string[]> UpScreens = new Dictionary<string, string[]>
    {
        ["GuestRoomTeddyBear"] = new[] { "アップテディベア表", "アップテディベア裏", "左まぶた", "右まぶた", "アップテディベアゼンマイ" },
        ["GuestRoomOwl"] = new[] { "アップフクロウ1", "アップフクロウ2", "アップフクロウ3", "アップフクロウ1位置", "アップフクロウ2位置", "アップフクロウ3位置",
            "アップフクロウ口", "フクロウのライト(アップ)1", "フクロウのライト(アップ)2", "フクロウのライト(アップ)3", "フクロウのまぶた(アップ)1",
            "フクロウのまぶた(アップ)2", "フクロウのまぶた(アップ)3", "フクロウの口(アップ)3" },
        ["GuestRoomRecordPlayer"] = new[] { "St2以降のレコード", "アップレコード無し", "アップレコード有り" },
        ["GuestRoomWallClock"] = new[] { "アップ時計ギア閉じた", "アップ時計ギア開いた", "アップ柱時計レコード", "アップ柱時計振り子" },
        ["GuestRoomClock"] = new[] { "アップ時針", "アップ分針", "アップ秒針", "アップ時針ボタン", "アップ分針ボタン", "アップ秒針ボタン" },
        ["GuestRoomShelfRightBox"] = new[] { "棚_右箱開ける", "棚_右箱閉じる", "床下の磁石" },
        ["GuestRoomShelfLeftBox"] = new[] { "棚_左箱開ける", "棚_左箱閉じる", "棚_左鍵穴" },
        ["GuestRoomPainting"] = new[] { "応接室の絵画汚れ" },
        ["GuestRoomTable"] = new[] { "アップティーカップ", "アップティーカップ位置" },
        ["GuestRoomDeer"] = new[] { "鹿の角_重り有り(アップ)", "鹿の角_重り無し(アップ)" },
        ["StudyRoomCoinCase"] = new[] { "書斎の空コインケースの蓋(アップ)", "St13以降コインケース本体(アップ)", "コインケース本体(アップ)", "コインケース本体答え(アップ)",
            "コインケース内の金コイン(アップ)", "コインケース内の銀コイン(アップ)", "コインケース内の銅コイン(アップ)", "コインの位置(アップ)" },
        ["ItemAllCoin"] = new[] { "コイン3つ(アップ)" },
        ["StudyRoomSpecimen"] = new[] { "書斎の標本の蓋(アップ)", "書斎の標本本体(アップ)", "書斎の標本本体答え(アップ)", "St14以降書斎の標本本体(アップ)",
            "黒色の蝶(アップ)01", "紫色の蝶(アップ)", "橙色の蝶(アップ)", "緑色の蝶(アップ)", "黃色の蝶(アップ)", "黒色の蝶(アップ)02" },
        ["StudyRoomMusicBox"] = new[] { "書斎のオルゴール(アップ)", "オルゴールのゼンマイ(アップ)" },
        ["StudyRoomStandClock"] = new[] { "書斎の置き時計開いてる(アップ)", "St10_鉛の重り" },
        ["StandClockBord"] = new[] { "置き時計の分針(アップ)", "置き時計の時針(アップ)", "時針ボタン", "分針ボタン" },
        ["ApartBooks"] = new[] { "赤い本(アップ)", "青い本(アップ)", "ピンクの本(アップ)", "緑の本(アップ)" },
        ["DumyBook"] = new[] { "アイテム(マッチ)" },
        ["StudyRoomStaub"] = new[] { "書斎のストーブ火着いてる" },
        ["StudyRoomStaubFire"] = new[] { "置いた皿(アップ)", "雪印の皿変化前(アップ)", "雪印の皿変化後(アップ)" },
        ["StudyRoomStep"] = new[] { "書斎の踏み台", "ネズミ(アップ)" },
        ["StudyRoomRadio"] = new[] { "ラジオのつまみ(アップ)01", "ラジオのつまみ(アップ)02", "ラジオのつまみ(アップ)03" },
        ["GardenLockBox"] = new[] { "屋上庭園の箱閉じてる(アップ)", "屋上庭園の箱開いてる(アップ)", "屋上庭園の箱パネル(アップ)01", "屋上庭園の箱パネル(アップ)02",
            "屋上庭園の箱パネル(アップ)03", "アイテムハサミ(アップ)" },
        ["GardenLeftFence"] = Numbered("柵のパネル(アップ)0", 4),
        ["ValveCover"] = new[] { "噴水のバルブカバー(アップ)", "噴水のバルブ(アップ)", "噴水のパネル(アップ)01", "噴水のパネル(アップ)02", "噴水のパネル(アップ)03",
            "噴水のパネル(アップ)04" },
        ["GardenSproutSpring"] = new[] { "屋上庭園の金芽ぜんまい(アップ)" },
        ["BilliardBalls"] = new[] { "ビリヤードのボール(アップ)", "ビリヤードのボール4個(アップ)" },
        ["PlayRoomPiano"] = new[] { "ピアノの鍵盤の蓋(アップ)", "ピアノの鍵盤消える場所(アップ)" },
        ["PlayRoomStairsBack"] = new[] { "St12_階段裏ヒント(アップ)", "St13_階段裏ヒント(アップ)", "St14_階段裏ヒント(アップ)", "St15_階段裏ヒント(アップ)" },
        ["ItemLockBox"] = new[] { "鍵付き箱", "鍵付き箱ふた(閉してる)", "鍵付き箱ふた(開いてる)", "St8_鉛の重り" },
        ["ItemSilverBox"] = new[] { "銀の箱(アップ)", "銀の箱閉じてる(アップ)", "銀の箱開いてる(アップ)", "時計の時針(アップ)" },
        ["ItemScissors"] = new[] { "ハサミ(アップ)" },
        ["ItemFruit"] = new[] { "フルーツ(アップ)", "フルーツ半分(アップ)" },
        ["ItemPoster"] = new[] { "アイテム注意書き(アップ)", "注意書きにペンキ(アップ)" },
        ["ItemCandle"] = new[] { "ろうそくの火(アップ)" },
        ["St23ItemMemo"] = new[] { "St23メモを濡らした(アイテムアップ)" },
        ["Spring"] = new[] { "アイテム(ゼンマイ1)" },
        ["ItemQueen"] = new[] { "クイーン駒(アップ)" },
        ["ItemKnight"] = new[] { "ナイト駒(アップ)" },
        ["ItemBishop"] = new[] { "ビショップ駒(アップ)" },
        ["UnderGroundShelf3"] = new[] { "St21ヒント2(アップ)" },
        ["ItemBottle"] = new[] { "ろうそく(アイテムアップ)" },
    };

    /// <summary>
    /// Close-ups with no listed objects. BuildUpScreens makes an "Up" + name prefab for each after
    /// all UpScreens keys, so their events follow those of UpScreens in the upobjevent list. Names
    /// that are also Shelves keys, such as UnderGroundShelf1, still get their panels.
    /// </summary>
    static readonly string[] OtherScreens = { "MouseNest", "ItemMatch", "AllButterfly", "AllTeaCup", "Catalog", "Chief", "EnglishBook",
        "GardenFlowerSignboard", "GardenSproutSignboard", "GuestRoomHat", "GuestRoomInVase", "GuestRoomShelfRightDrawer",
        "GuestRoomStandlight", "GuestRoomWallClockKey", "HomeGardenBook", "ItemAx", "ItemBlackButterfly", "ItemBottleInAsh", "ItemBottleInManure",
        "ItemBottleInSoil", "ItemClockNeedle", "ItemCopperCoin", "ItemFeather", "ItemFeatherNeedle", "ItemFireWood", "ItemGoldCoin", "ItemGoldKey",
        "ItemGreenButterfly", "ItemHandle", "ItemKing", "ItemLead", "ItemLeads", "ItemLight", "ItemLightBulb", "ItemMaze", "ItemMaze2", "ItemMaze3",
        "ItemMemoSt14", "ItemMemoSt20", "ItemOrangeButterfly", "ItemPoker", "ItemPrrotFeather", "ItemPurpleButterfly", "ItemRook", "ItemScoop",
        "ItemSeed", "ItemSilverCoin", "ItemSnowDish", "ItemSpring2", "ItemWhiteButterfly", "ItemYellowButterfly", "Magnet", "Record", "ShelfParts",
        "SilverKey", "St21GuestRoomClock", "St21GuestRoomWallClock", "St21StandClockBord", "St21StudyRoomStandClock", "StudyKey",
        "StudyRoomDeskDrawer", "StudyRoomTVShelfDoor", "StudyRoomTrophy", "StudyRoomTypewriter", "TeaCup1", "TeaCup2", "TeaCup3", "UnderGroundCipher", "UnderGroundPadlock", "UnderGroundShelf1", "UnderGroundShelf2", "WallClockKey", "EscapeIcon", "GuestRoomWallClockZoom" };

    /// <summary>Close-ups that are a shelf of panels turning through their contents: the shelf, its panels and contents.</summary>
    static readonly Dictionary<string, (Type type, int panels, string contents)> Shelves = new Dictionary<string, (Type, int, string)>
    {
        // Each character of contents is one value a panel can show, and every panel's label starts
        // at the first character. For UnderGroundShelf3 that gives six panels, each reading "A",
        // and a contents list of seven one-letter strings in the listed order. UnderGroundPadlock
        // uses the base type itself.
        ["UnderGroundShelf1"] = (typeof(UGShelf1), 3, "0123456789"),
        ["UnderGroundShelf2"] = (typeof(UGShelf2), 4, "0123456789"),
        ["UnderGroundShelf3"] = (typeof(UGShelf3), 6, "AEIMNUZ"),
        ["UnderGroundPadlock"] = (typeof(BaseUGShelf), 4, "0123456789"),
    };

    /// <summary>Children that the scripts count or index: owls, their points, cups and saucers, weights.</summary>
    static readonly Dictionary<string, string[]> Children = new Dictionary<string, string[]>
    {
        ["フクロウ(オブジェ)"] = Numbered("フクロウ", 3),
        ["応接室のフクロウ"] = Numbered("フクロウ", 3),
        ["フクロウ位置"] = Numbered("点", 15),
        ["応接室のフクロウ位置"] = Numbered("点", 15),
        ["アップフクロウ1位置"] = Numbered("点", 5),
        ["アップフクロウ2位置"] = Numbered("点", 5),
        ["アップフクロウ3位置"] = Numbered("点", 5),
        ["アップティーカップ"] = Numbered("item(cup)", 3),
        ["アップティーカップ位置"] = Numbered("ソーサー", 3),
        ["ティーカップオブジェ"] = Numbered("カップ", 3),
        ["応接室のテーブル"] = Numbered("カップ", 3),
        ["ティーカップオブジェ位置"] = Numbered("ソーサー", 3),
        ["ズームティーカップ位置"] = Numbered("ソーサー", 3),
        ["鹿の角_重り有り(アップ)"] = new[] { "角", "重り" },
        ["コインの位置(アップ)"] = Numbered("コイン穴", 15),
        ["蝶7つ(ズーム)"] = new[] { "橙", "黃", "緑", "紫", "黒1", "黒2", "白" },
        ["花が咲くアニメーション(ズーム)"] = Numbered("花", 2),
        ["ピンク花が咲くアニメーション(ズーム)"] = Numbered("ピンクの花", 3),
        ["緑色の花(ズーム)"] = new[] { "止まる所" }, ["赤色の花(ズーム)"] = new[] { "止まる所" }, ["水色の花(ズーム)"] = new[] { "止まる所" },
        ["橙色の花(ズーム)"] = new[] { "止まる所" }, ["紫色の花(ズーム)"] = new[] { "止まる所" }, ["黃色の花(ズーム)"] = new[] { "止まる所" },
        ["遊戯室の鳥かご(オブジェ)"] = new[] { "オウムのいる鳥かご", "空の鳥かご" },
    };

    /// <summary>What a tap (up) or a drag (move, and moved when it ends) on a room object calls, as its StageObjEvent holds it.</summary>
    static readonly (string obj, string list, string method)[] Taps =
    {
        ("ドア", "upevent", "OnGuestRoomDoor"), ("上のズーム", "upevent", "OnZoomGuestTop"),
        ("応接室の絵画汚れ", "moveevent", "St5_OnDirtDragStart"), ("応接室の絵画汚れ", "movedevent", "St5_OnDirtDragEnd"),
    };

    /// <summary>What a press on a close-up object calls, as the close-up events hold it.</summary>
    static readonly Dictionary<string, string> Presses = new Dictionary<string, string>
    {
        ["アップ時計ギア閉じた"] = "OnUpWallClockBord",
    };

    /// <summary>Objects that their scene holds hidden until a stage's code shows them.</summary>
    static readonly HashSet<string> StartHidden = new HashSet<string>
    {
        "アップテディベアゼンマイ", "St2以降のレコード", "応接室の絵画汚れ", "St13以降コインケース本体(アップ)", "オルゴールのゼンマイ(アップ)",
        "ビリヤードのボール4個(アップ)", "アップ柱時計レコード", "アイテム(ゼンマイ1)", "重り", "アップフクロウ口",
        "置いた皿(アップ)", "雪印の皿変化後(アップ)", "書斎のストーブ火着いてる", "鍵付き箱ふた(開いてる)", "ネズミ(アップ)", "置き時計の時針(アップ)",
        "時針ボタン", "分針ボタン", "書斎の置き時計開いてる(アップ)", "銀の箱開いてる(アップ)", "フクロウのまぶた(アップ)1", "フクロウのまぶた(アップ)2",
        "フクロウのまぶた(アップ)3", "フクロウのライト(アップ)1", "フクロウのライト(アップ)2", "フクロウのライト(アップ)3", "フクロウの口(アップ)3",
        "コインケース内の金コイン(アップ)", "コインケース内の銀コイン(アップ)", "コインケース内の銅コイン(アップ)", "コインケース本体答え(アップ)",
        "ナイト駒(アップ)", "コイン3つ(アップ)", "St12_階段裏ヒント(アップ)", "St13_階段裏ヒント(アップ)", "St14_階段裏ヒント(アップ)",
        "St15_階段裏ヒント(アップ)", "棚_左箱閉じる", "ピアノの鍵盤の蓋(アップ)", "ビショップ駒(アップ)", "クイーン駒(アップ)", "書斎の標本本体答え(アップ)",
        "注意書きにペンキ(アップ)", "屋上庭園の箱開いてる(アップ)", "フルーツ半分(アップ)", "橙", "黃", "緑", "紫", "黒1", "黒2", "白", "花1", "花2",
        "ピンクの花1", "ピンクの花2", "ピンクの花3", "空の鳥かご",
        "ろうそく(アイテムアップ)", "ろうそくの火(アップ)", "St21ヒント2(アップ)", "St23メモを濡らした(アイテムアップ)",
    };

    /// <summary>
    /// Room objects for which StageObject hands Obj false. Unlike StartHidden, it is read only in
    /// StageObject and never for children or close-up objects.
    /// </summary>
    static readonly HashSet<string> StageHidden = new HashSet<string>
    {
        "書斎のストーブ火", "書斎のストーブ火(ズーム)", "ネズミオブジェクト", "書斎の左本棚_本1引き抜く", "ソファの隙間",
        "ルーク駒(オブジェ)", "ルーク駒(ズーム)", "ナイト駒(オブジェ)", "ナイト駒(ズーム)", "ビショップ駒(オブジェ)", "ビショップ駒(ズーム)",
        "クイーン駒(オブジェ)", "クイーン駒(ズーム)", "キング駒(オブジェ)", "キング駒(ズーム)", "遊戯室の階段アニメーション", "コインケース答え(ズーム)",
        "オルゴールのゼンマイ(ズーム)", "蝶の標本答え(ズーム)", "屋上庭園の柵左(ズーム)02", "屋上庭園の柵右(ズーム)02", "噴水アニメーション(ズーム)",
        "屋上庭園の咲いた花(オブジェ)", "書斎の棚_標本St19以降", "オウムいない(ズーム)", "屋上庭園の中央ゼンマイ(オブジェ)", "屋上庭園の足場(オブジェ)",
        "中央金芽のゼンマイ(ズーム)", "アイテム瓶(オブジェ)", "樽の水アニメーション(ズーム)", "樽の水(オブジェ)", "ろうそく着いてない(オブジェ)",
        "ろうそく着いてない(ズーム)", "ろうそく着いてる(オブジェ)", "ろうそく着いてる(ズーム)", "ねずみと猫のアニメーション", "ハイスプラッシュ(オブジェ)",
        "ハイスプラッシュ(ズーム)", "St25オウム(オブジェ)", "St25オウム(ズーム)", "地下室のバルブ(オブジェ)", "地下室のバルブ(ズーム)", "書斎の猫(ズーム)",
        "遊戯室の猫(オブジェ)", "遊戯室の猫(ズーム)", "遊戯室のボール4個(オブジェ)", "ビリヤードのボール4個(ズーム)",
    };

    /// <summary>Every item sprite the item atlas holds, and the empty box.</summary>
    public static readonly string[] Items =
    {
        "UI(アイテムボックス・オフ)", "item(ash)", "item(ax)", "item(bishop)", "item(bottle&candle)", "item(bottle)", "item(butterfly_bk)1",
        "item(butterfly_bk)2", "item(butterfly_gr)", "item(butterfly_or)", "item(butterfly_pu)", "item(butterfly_wh)", "item(butterfly_ye)",
        "item(candle)", "item(candle_fire)", "item(caution)", "item(caution)2", "item(chief)", "item(clockkey)", "item(coin)1", "item(coin)2",
        "item(coin)3", "item(cup)1", "item(cup)2", "item(cup)3", "item(feather)", "item(feather_box)", "item(firewood)", "item(fruit)",
        "item(fruit_cut)", "item(gold_key)", "item(handle)", "item(hour)", "item(king)", "item(knight)", "item(lead)1", "item(lead)2",
        "item(leads)", "item(light)", "item(light_bulb)", "item(magnet)", "item(manure)", "item(match)", "item(maze)", "item(maze)2", "item(maze)3",
        "item(memo_st14)", "item(memo_st20)", "item(memo_st23)1", "item(memo_st23)2", "item(needle)", "item(parrot_feather)", "item(parts)",
        "item(poker)", "item(queen)", "item(record)", "item(rook)", "item(scissors)", "item(scoop)", "item(seeds)", "item(silver_key)",
        "item(snow_dish)", "item(snow_dish)2", "item(soil)", "item(spring)", "item(spring)2", "item(study_key)", "item(sv_box)",
    };

    /// <summary>
    /// Names are counted from 1 with no padding: Numbered("点", 5) gives 点1 to 点5.
    /// Numbered("柵のパネル(アップ)0", 4) gives ...01 to ...04 only because the 0 is part of the base name.
    /// A count of 0 gives an empty array.
    /// </summary>
    static string[] Numbered(string name, int count) => Enumerable.Range(1, count).Select(i => name + i).ToArray();

    /// <summary>
    /// Pads to at least two digits: 1 gives "Stage01", 25 gives "Stage25" and 100 gives "Stage100".
    /// Build also derives the manager type name from this result by replacing "Stage".
    /// </summary>
    public static string SceneName(int stage) => "Stage" + stage.ToString("d2");

    /// <summary>Registers the house as the scene of that stage.</summary>
    public static void Register(int stage) => Engine.Register(SceneName(stage), () => Build(stage));

    /// <summary>
    /// Shared by the builders of one Build call: the rooms hang under roomsroot and all UI hangs
    /// under uiroot. Each Build replaces both, so StageObject and UpObject called later act on the
    /// most recent build.
    /// </summary>
    static GameObject roomsroot, uiroot;
    /// <summary>
    /// The stage's manager. Every tap, press and per-stage delegate built here calls a method on
    /// this instance.
    /// </summary>
    static BaseGameManager manager;

    public static void Build(int stage)
    {
        // A CameraFade is made only when none is found in the scene, so building again while one
        // is present does not add a second.
        if (UnityEngine.Object.FindObjectOfType<CameraFade>() == null) Scenes.CameraFade();
        // Stage 7 gives "Stage07" and then "GameManager07". That full name is looked up, with no
        // namespace, in the assembly that holds BaseGameManager. The added component is cast to
        // BaseGameManager, so the found type must derive from it.
        manager = (BaseGameManager)Obj("GameManager").AddComponent(typeof(BaseGameManager).Assembly.GetType(SceneName(stage).Replace("Stage", "GameManager")));
        // Runs after manager is set, because StageObject binds the Taps entries to manager
        // methods.
        BuildStageGroup();
        // Runs after the room group exists, because the zoom screen's zoombodys list is read from
        // roomsroot's children.
        BuildManager();
        // Also needs manager, for the Presses delegates.
        BuildUpScreens();
        // uiroot must be set before the text window, UI and clear-screen builders run, because all
        // of them parent to it.
        uiroot = Obj<UIRoot>("UI Root").gameObject;
        // Moves the UI root to x = -1000, away from the rooms. The close-up group sits at x =
        // -2000.
        uiroot.transform.position = new Vector3(-1000, 0, 0);
        BuildTextWindow();
        BuildUI();
        BuildStageClear();
        Obj<ItemManager>("ItemManager");
        // Runs last because it looks up room objects by name and needs them already built.
        StageFields(stage);
    }

    static void BuildStageGroup()
    {
        roomsroot = Obj<StageGroup>("StageGroup").gameObject;
        // A 10000 by 10000 collider tagged ObjColl at local z -10, a smaller z than the zoom
        // bodies at -6 and the zoom screen's collider at -5. Obj receives false for it.
        var coll = Obj<BoxCollider2D>("ObjColl", roomsroot, false);
        coll.tag = "ObjColl";
        coll.size = new Vector2(10000, 10000);
        coll.transform.localPosition = new Vector3(0, 0, -10);
        foreach (var room in Rooms)
        {
            var group = Obj<StageEventGroup>(room, roomsroot);
            // Every room gets the same _location value. Only _tag differs, and it is set to the
            // room's name.
            Engine.Set(group, "_location", "家");
            Engine.Set(group, "_tag", room);
            Engine.Set(group, "background", Obj<SpriteRenderer>("背景", group.gameObject));
            // 展望台 has no Zooms entry, so its zoom body is created but left empty.
            var zooms = Zooms.TryGetValue(room, out var names) ? names : new string[0];
            var zoombody = Obj("ズーム", group.gameObject);
            // Each room's zoom body sits at local (0, 10, -6) inside its room. BuildManager later
            // finds it by the name ズーム.
            zoombody.transform.localPosition = new Vector3(0, 10, -6);
            foreach (var z in zooms) Obj(z, zoombody, false);
            // A name holding (ズーム) goes under child 0 of the zoom body, and the rest go straight
            // under the room. A room with such a name but no zoom screens would make GetChild(0)
            // throw.
            foreach (var name in RoomObjects[room])
                StageObject(name, name.Contains("(ズーム)") ? zoombody.transform.GetChild(0).gameObject : group.gameObject);
        }
    }

    /// <summary>
    /// First throws when no object has that name. With duplicate names, only the first in
    /// Engine.Objects is returned.
    /// </summary>
    static GameObject Named(string name) => Engine.Objects.First(g => g.name == name);

    /// <summary>
    /// Builds one tappable room object. Obj gets false for StageHidden names, and the object is put
    /// on TapLayer and given a StageObjEvent, a sprite renderer, the tween set and any Children
    /// entries as sprite children. It can be called after Build, since it binds to the current
    /// manager.
    /// </summary>
    public static GameObject StageObject(string name, GameObject parent)
    {
        var go = Obj(name, parent, !StageHidden.Contains(name));
        // x is twice the parent's child count at this point. Objects added one after another under
        // one parent therefore each get a different x, two units apart.
        go.transform.localPosition = new Vector3(parent.transform.childCount * 2, 0, 0);
        go.layer = TapLayer;
        var tap = go.AddComponent<StageObjEvent>();
        // Each Taps entry for this name adds a manager-method delegate to the StageObjEvent list
        // field it names. For 応接室の絵画汚れ that means one on moveevent and one on movedevent. A list
        // name that is not a public instance field of StageObjEvent makes the Add throw.
        foreach (var (_, list, method) in Taps.Where(t => t.obj == name))
            ((List<EventDelegate>)typeof(StageObjEvent).GetField(list).GetValue(tap)).Add(Call(manager, method));
        go.AddComponent<SpriteRenderer>();
        AddTweens(go);
        AddChildren(go, false);
        return go;
    }

    static void AddTweens(GameObject go)
    {
        // Both tweens are added disabled, so they do not run until a script enables them.
        go.AddComponent<TweenPosition>().enabled = false;
        go.AddComponent<TweenRotation>().enabled = false;
        go.AddComponent<Animator>();
        go.AddComponent<AddEventDelegate>();
    }

    static void AddChildren(GameObject go, bool up)
    {
        // Adds the Children entries keyed by this object's own name, or nothing when there are
        // none. up selects close-up children (UI2DSprite and UIEventTrigger) instead of room
        // children (SpriteRenderer). Obj gets false for children in StartHidden: 鹿の角_重り有り(アップ)
        // gets 角 and, with false, 重り.
        if (!Children.TryGetValue(go.name, out var names)) return;
        foreach (var n in names)
        {
            var child = Obj(n, go, !StartHidden.Contains(n));
            if (up) { child.AddComponent<UI2DSprite>(); child.AddComponent<UIEventTrigger>(); }
            else child.AddComponent<SpriteRenderer>();
        }
    }

    static void BuildManager()
    {
        // Everything built here is parented to the manager's object: the main camera, input
        // trigger, stage fade, background effect, zoom screen and 3D camera.
        var gm = manager.gameObject;
        var camera = Obj<Camera>("ViewCamera", gm);
        camera.tag = "MainCamera";
        // The main camera carries a Blur effect, added disabled.
        camera.gameObject.AddComponent<Blur>().enabled = false;
        var input = Obj<InputEventTrigger>("InputEventTrigger", gm);
        var tap = Engine.Prefab("TapEffect");
        // The tap effect prefab gets an Animator, and the pooling component's anima field points
        // at that same Animator.
        Engine.Set(tap.AddComponent<AnimatorCompleted2DToPool>(), "anima", tap.AddComponent<Animator>());
        // Only layer 8, the layer StageObject gives room objects, is in the tap mask.
        Engine.Set(input, "taplayers", (LayerMask)(1 << TapLayer));
        Engine.Set(input, "tapprefab", tap);
        var fade = Obj<StageFade>("StageFade", gm);
        Engine.Set(fade, "bgfade", Obj<SpriteRenderer>("FadeBg", fade.gameObject));
        var effect = Obj<BackGroundEffect>("BackGroundEffect", gm);
        Engine.Set(effect, "haze", new List<Transform> { Obj("Haze1", effect.gameObject).transform, Obj("Haze2", effect.gameObject).transform });
        var zoom = Obj<ZoomScreen>("ZoomScreen", gm);
        // A 10000 by 10000 background collider for the zoom screen at local z -5. Obj gets false
        // for it.
        var zoomcoll = Obj<BoxCollider2D>("ZoomBgColl", zoom.gameObject, false);
        zoomcoll.size = new Vector2(10000, 10000);
        zoomcoll.transform.localPosition = new Vector3(0, 0, -5);
        Engine.Set(zoom, "zoombgcoll", zoomcoll);
        // Takes each child of the room group that has a ズーム child. ObjColl has none and is dropped
        // by the null filter, which leaves the six zoom bodies in Rooms order.
        Engine.Set(zoom, "zoombodys", roomsroot.transform.Cast<Transform>().Select(t => t.Find("ズーム")).Where(t => t != null).ToList());
        var camera3d = Obj<GameExtention.Camera3D>("Camera3D", gm);
        // The tk2dCamera object also gets a Camera component.
        Obj<tk2dCamera>("tk2dCamera", camera3d.gameObject).gameObject.AddComponent<Camera>();
    }

    static void BuildUpScreens()
    {
        var group = Obj<UpScreenGroup>("UpScreenGroup");
        // The close-up group sits at x = -2000, apart from the UI root at -1000 and the rooms.
        group.transform.position = new Vector3(-2000, 0, 0);
        Obj<BoxCollider2D>("UpScreenBg", group.gameObject).tag = "UpScreenBg";
        var events = new List<UpScreenGroup.UpObjEvent>();
        // UpScreens keys come first, then OtherScreens, and each adds one event entry in that
        // order. events[i] therefore matches the i-th prefab made here.
        foreach (var screen in UpScreens.Keys.Concat(OtherScreens))
        {
            // Each close-up is a prefab from Engine.Prefab named "Up" + the screen name, for
            // example UpGuestRoomOwl. Every one gets an Animator, an AddEventDelegate and a
            // UI2DSprite, whatever else it holds.
            var prefab = Engine.Prefab("Up" + screen);
            prefab.AddComponent<Animator>();
            prefab.AddComponent<AddEventDelegate>();
            prefab.AddComponent<UI2DSprite>();
            if (Shelves.TryGetValue(screen, out var shelf))
            {
                // For a shelf, the listed component type is added, and its panels, labels and
                // contents fields are set.
                var component = (BaseUGShelf)prefab.AddComponent(shelf.type);
                var panels = Obj("パネル", prefab);
                // Panels are named "0" upward under パネル, each made like any close-up object and
                // given a 文字 label showing the first character. UnderGroundShelf2 gets panels 0 to
                // 3, each reading "0".
                var labels = Enumerable.Range(0, shelf.panels).Select(i => Label("文字", UpObject(i.ToString(), panels), shelf.contents.Substring(0, 1))).ToList();
                Engine.Set(component, "panels", panels);
                Engine.Set(component, "labels", labels);
                // The contents string is split into one string per character, so "0123456789"
                // becomes ten entries.
                Engine.Set(component, "contents", shelf.contents.Select(c => c.ToString()).ToList());
            }
            // A screen listed in UpScreens gets its objects after any shelf panels.
            // UnderGroundShelf3 gets both.
            if (UpScreens.TryGetValue(screen, out var objects))
                foreach (var name in objects) UpObject(name, prefab);
            events.Add(new UpScreenGroup.UpObjEvent { prefabs = prefab });
        }
        foreach (var press in Presses)
        {
            // Each press becomes an event matched by object name, and its addevent calls the
            // listed manager method.
            var e = new UpScreenGroup.UpObjEvent.Event { objname = press.Key };
            e.addevent.Add(Call(manager, press.Value));
            // All press events are attached to events[0], the event of the first UpScreens key
            // enumerated, whichever screen holds the named object.
            events[0].upevent.Add(e);
        }
        Engine.Set(group, "upobjevent", events);
    }

    public static GameObject UpObject(string name, GameObject parent)
    {
        // Builds one close-up object. Obj gets false for StartHidden names, and each object gets a
        // UI2DSprite, UIEventTrigger, BoxCollider2D, the tween set and any close-up children.
        // Shelf panels are also built through here.
        var go = Obj(name, parent, !StartHidden.Contains(name));
        go.AddComponent<UI2DSprite>();
        go.AddComponent<UIEventTrigger>();
        go.AddComponent<BoxCollider2D>();
        AddTweens(go);
        // Names holding パネル(アップ) get a 文字 label. It reads "あ" when the name starts with 柵, as in
        // 柵のパネル(アップ)01, and "1" otherwise, as in 噴水のパネル(アップ)01.
        if (name.Contains("パネル(アップ)")) Label("文字", go, name.StartsWith("柵") ? "あ" : "1");
        AddChildren(go, true);
        return go;
    }

    static void BuildTextWindow()
    {
        // The text window lives under the UI root. Its two speaker windows, the close, next and
        // collider objects go under TextBody, while ZoomClose and UpClose go straight under the UI
        // root.
        var window = Obj<TextWindow>("TextWindow", uiroot);
        var body = Obj("TextBody", window.gameObject);
        var names = new[] { "KanjiWindow", "PlayerWindow" };
        // Index 0 is KanjiWindow and index 1 is PlayerWindow. Each button serves as both the
        // textwindow and the textplate of its entry, and carries a CharacterBase and a Text label.
        for (int i = 0; i < 2; i++)
        {
            var w = Button(names[i], body, window, "OnTextWindowFrame");
            w.AddComponent<CharacterBase>();
            Engine.Set(window, "windows[" + i + "].textwindow", w);
            Engine.Set(window, "windows[" + i + "].textplate", w);
            Engine.Set(window, "windows[" + i + "].textlabel", Label("Text", w));
        }
        // The close button gets its label first and is then made inactive.
        var close = Button("CloseButton", body, window, "OnTextWindowClose");
        Label("Label", close, "閉じる");
        close.SetActive(false);
        Engine.Set(window, "closebtn", close);
        // Hidden returns the same object, so a button can be made inactive and handed to
        // Engine.Set in one expression.
        Engine.Set(window, "sendbtn", Hidden(Button("NextButton", body, window, "OnNextText")));
        Engine.Set(window, "ui_collbg", Obj<BoxCollider2D>("UICollBg", body, false));
        Engine.Set(window, "next", Obj("NextMark", body, false));
        // Both close buttons call methods on the text window, not on the close-up group.
        Engine.Set(window, "zoomclose", Hidden(Button("ZoomClose", uiroot, window, "UpZoomClose")));
        Engine.Set(window, "upclose", Hidden(Button("UpClose", uiroot, window, "UpClose")));
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static void BuildUI()
    {
        // The UIManager sits on the UI root itself. Its camera, tool bar, menu, contact and ad
        // confirmation are built and assigned here.
        var ui = uiroot.AddComponent<UIManager>();
        var camera = Obj<Camera>("UICamera", uiroot);
        camera.tag = "UICamera";
        Engine.Set(ui, "uicamera", camera.gameObject);
        Engine.Set(ui, "toolbar", BuildToolBar());
        Engine.Set(ui, "menu", BuildMenu());
        Engine.Set(ui, "contact", BuildContact());
        // The ad confirmation gets Obj false, a background, and two buttons calling its OnYes and
        // OnClose.
        var confirm = Obj<ActAdConfirmation>("ActAdConfirmation", uiroot, false);
        Engine.Set(confirm, "bg", Obj<UI2DSprite>("Bg", confirm.gameObject));
        Button("AdYes", confirm.gameObject, confirm, "OnYes");
        Button("AdClose", confirm.gameObject, confirm, "OnClose");
        Engine.Set(ui, "adconfirmation", confirm);
    }

    static ToolBar BuildToolBar()
    {
        var toolbar = Obj<ToolBar>("ToolBar", uiroot);
        var go = toolbar.gameObject;
        Obj<BoxCollider2D>("BgColl", go, false);

        var top = Obj("Top", go);
        // Top holds the menu button, stage labels, frame, contact label, close objects, the three
        // top buttons and the item box area.
        Engine.Set(toolbar, "top.obj", top);
        Engine.Set(toolbar, "top.menu_button", Obj("MenuButton", top));
        Engine.Set(toolbar, "top.stage_label", Label("StageLabel", top));
        Engine.Set(toolbar, "top.stagenumber_label", Label("StageNumber", top));
        // The frame starts at local x -400. It carries a TweenWidth, which is set as topframe, and
        // a TweenPosition.
        var frame = Obj<UISprite>("TopFrame", top);
        frame.transform.localPosition = new Vector3(-400, 0, 0);
        Engine.Set(toolbar, "top.topframe", frame.gameObject.AddComponent<TweenWidth>());
        frame.gameObject.AddComponent<TweenPosition>();
        Engine.Set(toolbar, "top.contact_label", Label("ContactLabel", top));
        Label("ContactLabel", top).gameObject.SetActive(false);
        // closes holds ContactClose and then ItemClose, both with Obj false.
        Engine.Set(toolbar, "top.closes", new List<GameObject> { Obj("ContactClose", top, false), Obj("ItemClose", top, false) });
        var buttons = Obj<TweenPosition>("Buttons", top);
        buttons.gameObject.AddComponent<BoxCollider2D>();
        // Item, Contact and Menu buttons under Buttons, each calling OnTopButton with its own
        // transform. Their TweenAlpha components, in that order, form the hide list, while the
        // Buttons tween is the only move object.
        var hides = new[] { "Item", "Contact", "Menu" }.Select(n =>
        {
            return SelfButton(n, buttons.gameObject, toolbar, "OnTopButton").AddComponent<TweenAlpha>();
        }).ToList();
        Engine.Set(toolbar, "top.tweenobjs.hideobjs", hides);
        Engine.Set(toolbar, "top.tweenobjs.moveobjs", new List<TweenPosition> { buttons });
        Engine.Set(toolbar, "top.tweenobjs.tween_target", new List<Vector3> { new Vector3(-100, 0, 0), new Vector3(-200, 0, 0) });

        // Three pages, Page1 to Page3, each with a Slots object holding item boxes named 1, 2 and
        // 3. That makes nine boxes in all, all using the one atlas.
        var items = Obj("ItemGroup", top);
        var scroll = items.AddComponent<UIScrollView>();
        items.AddComponent<UICenterOnChild>();
        // The atlas is made under the UI root with Obj false and holds every name in Items.
        var atlas = Obj<UIAtlas>("ItemAtlas", uiroot, false);
        atlas.spriteNames.AddRange(Items);
        for (int p = 1; p <= 3; p++)
        {
            var slots = Obj("Slots", Obj("Page" + p, items));
            for (int i = 1; i <= 3; i++) ItemBox(i, slots, atlas);
        }
        Engine.Set(toolbar, "top.itembox_group", items);
        var arrows = Obj("ItemArrows", top, false);
        Engine.Set(toolbar, "top.itembox_arrow.body", arrows);
        Engine.Set(toolbar, "top.itembox_arrow.scrollview", scroll);
        // LeftArrow and RightArrow call OnItemBoxArrow with their own transform. The list holds
        // their UISprite components in that order.
        Engine.Set(toolbar, "top.itembox_arrow.arrows", new[] { "LeftArrow", "RightArrow" }.Select(n =>
        {
            return SelfButton(n, arrows, toolbar, "OnItemBoxArrow").AddComponent<UISprite>();
        }).ToList());

        var bottom = Obj("Bottom", go);
        bottom.AddComponent<UIAnchor>();
        Engine.Set(toolbar, "bottom.obj", bottom);
        foreach (var side in new[] { "left", "right" })
        {
            // LeftMove and RightMove both call OnArrow and differ only in the transform passed.
            // Each is set as leftarrow or rightarrow through its UI2DSprite.
            var arrow = SelfButton(side == "left" ? "LeftMove" : "RightMove", bottom, toolbar, "OnArrow");
            Engine.Set(toolbar, "bottom." + side + "arrow", arrow.AddComponent<UI2DSprite>());
        }
        // UpArrow and DownArrow are plain sprites with no button.
        Engine.Set(toolbar, "bottom.addarrow", new List<UI2DSprite> { Obj<UI2DSprite>("UpArrow", bottom), Obj<UI2DSprite>("DownArrow", bottom) });
        return toolbar;
    }

    /// <summary>A button that hands its own transform to the method, as the tool bar's buttons do.</summary>
    static GameObject SelfButton(string name, GameObject parent, MonoBehaviour target, string method)
    {
        // The object Button returns must carry a UIButton, because the next line reads it.
        var go = Button(name, parent, target, method);
        // Replaces the parameters of the first onClick delegate with a single one holding the
        // button's transform.
        go.GetComponent<UIButton>().onClick[0].parameters = new[] { new EventDelegate.Parameter(go.transform) };
        return go;
    }

    static void ItemBox(int number, GameObject slots, UIAtlas atlas)
    {
        // One slot, named by its number and clickable through a UIButton that calls the box's
        // OnItem. It has an Item sprite showing the empty box from the atlas and an active frame
        // that gets Obj false.
        var go = Obj(number.ToString(), slots);
        go.AddComponent<UISprite>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<TweenAlpha>();
        var box = go.AddComponent<ItemBox>();
        go.AddComponent<UIButton>().onClick.Add(Call(box, "OnItem"));
        var item = Obj<UISprite>("Item", go);
        item.atlas = atlas;
        item.spriteName = "UI(アイテムボックス・オフ)";
        Engine.Set(box, "item", item);
        Engine.Set(box, "active_frame", Obj<UISprite>("Frame", go, false));
    }

    static Menu BuildMenu()
    {
        var menu = Obj<Menu>("Menu", uiroot);
        var go = menu.gameObject;
        // The menu body gets Obj false and a TweenAlpha. The close button, stage label and button
        // row sit inside it.
        var body = Obj<UI2DSprite>("MenuBody", go, false).gameObject;
        body.AddComponent<TweenAlpha>();
        Engine.Set(menu, "menuobj.body", body);
        Engine.Set(menu, "menuobj.menubgcoll", Obj<BoxCollider2D>("MenuBgColl", go, false));
        Engine.Set(menu, "menuobj.closebutton", Button("MenuClose", body, menu, "OnMenuClose"));
        Engine.Set(menu, "menuobj.stage_label", Label("StageNumber", body));
        var moves = Obj<TweenPosition>("MenuButtons", body);
        // Button names drop the "On" prefix, so OnTutorial gives Tutorial and OnHint gives Hint.
        // All seven call the menu.
        foreach (var m in new[] { "OnTutorial", "OnTitle", "OnStageSelect", "OnReport", "OnMoreApp", "OnLineStamp", "OnHint" })
            Button(m.Substring(2), moves.gameObject, menu, m);
        Engine.Set(menu, "menuobj.tween_moves", new List<TweenPosition> { moves });

        // The hint web view sits beside the body under Menu. Its close button calls the menu's
        // OnHintClose, not a method on the view.
        var hint = Obj<HintWebView>("HintWebView", go);
        var frame = Obj("HintFrame", hint.gameObject);
        Button("HintClose", frame, menu, "OnHintClose");
        Engine.Set(hint, "frame", frame);
        Engine.Set(menu, "hint", hint);

        var tutorial = Obj<Tutorial>("Tutorial", go);
        // TutorialPage1 to TutorialPage3 sit under an object given Obj false, together with next,
        // previous and close buttons that call the Tutorial.
        var pages = Obj("TutorialPages", tutorial.gameObject, false);
        Engine.Set(tutorial, "pageobj", pages);
        Engine.Set(tutorial, "pagelist", Numbered("TutorialPage", 3).Select(n => Obj(n, pages).transform).ToList());
        Engine.Set(tutorial, "next_button", Button("TutorialNext", pages, tutorial, "OnNext"));
        Engine.Set(tutorial, "prev_button", Button("TutorialPrev", pages, tutorial, "OnPrev"));
        Engine.Set(tutorial, "close_button", Button("TutorialClose", pages, tutorial, "OnClose"));
        Engine.Set(menu, "tutorial", tutorial);
        return menu;
    }

    static Contact BuildContact()
    {
        var contact = Obj<Contact>("Contact", uiroot);
        var go = contact.gameObject;
        Obj("ContactBody", go, false);
        // One row per contact panel, by panel index 0 to 2.
        var panels = new[]
        {
            new[] { "OnMission", "OnTalk", "OnGiveUp" },
            new[] { "OnAnswerYes", "OnAnswerNo" },
            new[] { "OnAnswerYes", "OnAnswerNo", "OnAnswerOther" },
        };
        for (int i = 0; i < panels.Length; i++)
        {
            // Each panel gets Obj false and a TweenPosition to (0, 100, 0) over 0.3 seconds. Panel
            // i is then set as the _contents of buttons[i].
            var contents = Obj<TweenPosition>("ContactPanel" + i, go, false);
            contents.to = new Vector3(0, 100, 0);
            contents.duration = 0.3f;
            // Panel 0 strips "On", so OnMission gives Mission. Panels 1 and 2 strip "OnAnswer", so
            // OnAnswerYes gives Yes and OnAnswerOther gives Other. Panels 1 and 2 therefore both
            // hold buttons named Yes and No, and a lookup by name returns only one of them.
            foreach (var m in panels[i]) Label("Label", Button(m.Replace("OnAnswer", "").Substring(i == 0 ? 2 : 0), contents.gameObject, contact, m));
            Engine.Set(contact, "buttons[" + i + "]._contents", contents);
        }
        // Both contact colliders are created with Obj false.
        Engine.Set(contact, "toolbarcoll", Obj<BoxCollider2D>("ContactToolbarColl", go, false));
        Engine.Set(contact, "bgcoll", Obj<BoxCollider2D>("ContactBgColl", go, false));
        return contact;
    }

    static void BuildStageClear()
    {
        var clear = Obj<StageClear>("StageClear", uiroot);
        // ClearScreen holds the background, clear button, collider, stage number label and a Joint
        // holding Next, Retry and Others.
        var screen = Obj("ClearScreen", clear.gameObject);
        Engine.Set(clear, "clearobj.obj", screen);
        Engine.Set(clear, "clearobj.bg", Obj<UI2DSprite>("ClearBg", screen));
        Engine.Set(clear, "clearobj.button", Button("ClearButton", screen, clear, "OnClear").AddComponent<UI2DSprite>());
        Engine.Set(clear, "bgcoll", Obj<BoxCollider2D>("ClearBgColl", screen, false));
        Engine.Set(clear, "stagenumber.label", Label("ClearStageNumber", screen));
        var joint = Obj("Joint", screen);
        Engine.Set(clear, "jointobj", joint);
        var next = Button("Next", joint, clear, "OnNext").AddComponent<TweenPosition>();
        var retry = Button("Retry", joint, clear, "OnRetry").AddComponent<TweenPosition>();
        var others = Obj<TweenPosition>("Others", joint);
        // Others holds five buttons named by the method minus "On" (StageSelect, Home, MoreApp,
        // Report, Share), all calling the clear screen.
        foreach (var m in new[] { "OnStageSelect", "OnHome", "OnMoreApp", "OnReport", "OnShare" }) Button(m.Substring(2), others.gameObject, clear, m);
        // bodys lists Next, Retry and Others in that order.
        Engine.Set(clear, "tweenobj.bodys", new List<TweenPosition> { next, retry, others });
    }

    /// <summary>The fields that one stage's manager holds in its scene.</summary>
    static void StageFields(int stage)
    {
        // Only stages 1, 20, 21, 24 and 25 get extras, and stages 20 and 25 each pass through two
        // blocks.
        var gm = manager.gameObject;
        // Stages 20 and 25 share the ending: EndingBody with a view fading from 0 to 1, a bird
        // Animator and an invitation, all with Obj false.
        if (stage == 20 || stage == 25)
        {
            var body = Obj("EndingBody", gm, false);
            var view = Obj<TweenAlpha>("EndingView", body, false);
            view.from = 0; view.to = 1;
            Engine.Set(manager, "ending.body", body);
            Engine.Set(manager, "ending.viewscreen", view);
            Engine.Set(manager, "ending.bird", Obj<Animator>("EndingBird", body, false));
            Engine.Set(manager, "ending.invitation", Obj("Invitation", body, false));
        }
        if (stage == 21)
        {
            // Stage 21 makes both gold key objects inactive and hides the faucet zoom's renderer
            // while leaving that object active. Named throws if any of these 地下室 objects is
            // missing.
            Named("金の鍵(オブジェ)").SetActive(false);
            Named("金の鍵(ズーム)").SetActive(false);
            Named("地下室の蛇口(ズーム)").GetComponent<SpriteRenderer>().enabled = false;
        }
        if (stage == 24)
        {
            // Stage 24 hides one renderer and deactivates one object in the 屋上庭園 set.
            Named("屋上庭園の金芽のぜんまい(ズーム)").GetComponent<SpriteRenderer>().enabled = false;
            Named("屋上庭園のゼンマイ(オブジェ)").SetActive(false);
        }
        if (stage == 25)
        {
            // Stage 25's chat Animator gets an AddEventDelegate and is set both as chat and,
            // through its object, as chatbody.
            var chat = Obj<Animator>("Chat", gm, false);
            chat.gameObject.AddComponent<AddEventDelegate>();
            Engine.Set(manager, "chat", chat);
            Engine.Set(manager, "chatbody", chat.gameObject);
            var black = Obj<TweenAlpha>("BlackFade", gm, false);
            Engine.Set(manager, "blackfade", black);
            var black1 = Obj<TweenAlpha>("BlackFade1", gm, false);
            // BlackFade1 calls the manager's BlackTweenFinish1 when it finishes. BlackFade has no
            // such call.
            black1.onFinished.Add(Call(manager, "BlackTweenFinish1"));
            Engine.Set(manager, "blackfade1", black1);
            Engine.Set(manager, "tobe_label", Label("ToBe", gm));
            // EndTap's object is built with no false flag, but its collider component is disabled.
            var tap = Obj<BoxCollider2D>("EndTap", gm);
            tap.enabled = false;
            Engine.Set(manager, "endtap", tap);
        }
        if (stage == 20)
        {
            // Stage 20's bird cage buttons: the tween gets Obj false and is also disabled, calls
            // SelectButtonFinish when done, and holds BirdYes and BirdNo, which call the manager.
            var buttons = Obj<TweenPosition>("BirdCageButtons", gm, false);
            buttons.enabled = false;
            buttons.onFinished.Add(Call(manager, "SelectButtonFinish"));
            Button("BirdYes", buttons.gameObject, manager, "OnBirdCageYes");
            Button("BirdNo", buttons.gameObject, manager, "OnBirdCageNo");
            Engine.Set(manager, "button._contents", buttons);
            Engine.Set(manager, "bird_runaway", Obj<Animator>("BirdRunaway", gm, false).gameObject);
        }
        if (stage == 1)
        {
            // Stage 1's tutorial object holds two bodies, two tool-bar arrows and three contact
            // arrows, all with Obj false, set on the manager as three lists.
            var tutorial = Obj("Tutorial", manager.gameObject);
            Engine.Set(manager, "tutorial.bodys", Numbered("TutorialBody", 2).Select(n => Obj(n, tutorial, false)).ToList());
            Engine.Set(manager, "tutorial.toolbar_arrows", Numbered("ToolbarArrow", 2).Select(n => Obj(n, tutorial, false)).ToList());
            Engine.Set(manager, "tutorial.contact_arrows", Numbered("ContactArrow", 3).Select(n => Obj(n, tutorial, false)).ToList());
        }
    }
}
