/*
 * Runs the second study stage: the match lights the stove, the snow-pattern dish is heated on it
 * and given back changed, and a six-button code on the desk drawer unlocks the box whose pickup
 * starts the clear sequence. Init gives the silver key and the match and looks up the box tween,
 * the stove fire objects and the dish objects by name. A dish can be placed only after
 * OnUpStudyRoomStaubFireText sets the "マッチ使用" flag. The drawer keypad collects presses in
 * snoworder until the "解錠" flag is set, after which the drawer toggles open and shut with the box
 * animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 書斎のストーブにつけると火がつく
/// オルゴールを開けると１つのキーと雪印の小皿
/// 正解が６桁の数字の鍵のふた穴にさしてあけます
/// 正解は応接室の雪印の小皿と同じ絵柄を探る
/// 	雪印の小皿と火を取得
///     火はストーブにつかい絵柄を赤くさせる
///     赤く染まると絵柄の部分がとれる
/// 絵柄を順に拭いて正解の絵柄を出す(不正解はやり直し)
/// 書斎のデスクの引き出しをあける(書斎の鍵)
/// </summary>
public class GameManager07 : BaseGameManager
{
	/// <summary>
	/// Box inside the drawer; its tween plays when the drawer opens and is rewound when it closes.
	/// </summary>
	[SerializeField]
	private TweenPosition lockbox;				// 鍵付き箱

	/// <summary>
	/// Compared as a whole string once six presses are collected; each press adds its button number
	/// 1 to 6.
	/// </summary>
	private string answer = "625314";			// 鍵付き箱の回答
	/// <summary>
	/// Presses so far; cleared each time the keypad opens while locked and after a wrong code.
	/// </summary>
	private string snoworder;					// 鍵付き箱の回答を入力するのに使用する

	[SerializeField]
	private GameObject snowdish;				// 雪印の小皿

	/// <summary>
	/// Scene, zoom and up-screen fire objects, all shown together when the match is used.
	/// </summary>
	[SerializeField]
	private List<GameObject> staubfire = new List<GameObject>();		// 書斎のストーブ火

	/// <summary>
	/// Index 0 is the dish before heating and 1 after; ActiveChange is called with them in that
	/// order when the dish goes on the stove.
	/// </summary>
	[SerializeField]
	private List<GameObject> snowdishs = new List<GameObject>();		// アップの雪印の小皿

	[SerializeField]
	private GameObject putdish;                                         // アイテムを乗せた小皿

	[ContextMenu("Cache")]
	private void Cache()
	{
		base.Cache();
	}

	protected override IEnumerator Init()
	{
		GetStageGroup.SetLocation("家");
		GetStageGroup.ActiveStage("書斎");

		var itemlist = new List<GameExtention.ItemInfo>()
		{
			new GameExtention.ItemInfo("item(silver_key)", "SilverKey"),
			new GameExtention.ItemInfo("item(match)", "ItemMatch"),
		};
		GetItem.OnItemGet(itemlist, false);

		lockbox = StageGroup.GetStageObject("鍵付き箱").GetComponent<TweenPosition>();
		snowdish = StageGroup.GetStageObject("棚_ソーサー1");
		staubfire.Add(StageGroup.GetStageObject("書斎のストーブ火"));
		staubfire.Add(StageGroup.GetStageObject("書斎のストーブ火(ズーム)"));
		staubfire.Add(UpScreenGroup.GetUpObject("書斎のストーブ火着いてる"));

		snowdishs.Add(UpScreenGroup.GetUpObject("雪印の皿変化前(アップ)"));
		snowdishs.Add(UpScreenGroup.GetUpObject("雪印の皿変化後(アップ)"));
		putdish = UpScreenGroup.GetUpObject("置いた皿(アップ)");

		yield return null;
	}

	// ゲーム開始時のフェードアニメ
	protected override IEnumerator IFade()
	{
		GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
		GetStageGroup.IsObjColl = true;

		yield return StartCoroutine(base.IFade());

		if (Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.BannerShow("上段バナー");
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.IconShow("アイテムアイコン");
		}

		StartCoroutine(IEventStrat());
	}

	private IEnumerator IEventStrat()
	{
		yield return null;

		yield return StartCoroutine(GetStageTextSend("開始", 0.02f, true, true));
	}

	private IEnumerator IStageClear()
	{
		GetTextWindow.IsClear = true;
		GetStageGroup.IsForeverObjColl = true;
		GetTextWindow.IsCloseSound = false;

		var data = GetStageText.GetText("（終了）羽根の箱をタップ");
		data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;
		yield return StartCoroutine(GetStageTextSend(data, 0.02f, true, true));

		GetTextWindow.IsUICollid = true;

		// 拍手音
		var clip = AudioController.Play("拍手");
		yield return new WaitForSeconds(clip.clipLength);

		data = GetStageText.GetText("拍手が終わった後");
		data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;
		yield return StartCoroutine(GetStageTextSend(data, 0.02f, true, true));

		GetTextWindow.IsUICollid = true;
		GetStageClear.EventStart();
	}

	protected override void SetText() { }

	public override void OnStageMoveed()
	{
		base.OnStageMoveed();
	}

	public override void ItemUpScreen(ItemBox itembox)
	{
		base.ItemUpScreen(itembox);
	}

	// 応接室の雪印の絵皿
	public void St7_OnGuestRoomShelfDish()
	{
		// The dish object is hidden after the first pickup, so the item is given only once.
		if (!snowdish.activeSelf)
		{
			return;
		}

		snowdish.SetActive(false);

		GetItem.OnItemGet("item(snow_dish)", "ItemSnowDish", true);
		GetUpScreen.OnUpScreen("ItemSnowDish", false);

		AddToStartStageTextSend("応接室の雪印の絵皿をタップ", 0.02f, false, true);
	}

	/// <summary>
	/// Does nothing until the match flag is set, and places a dish only if one is held.
	/// </summary>
	public void St7_OnUpStudyRoomStaub()
	{
		// マッチを使用していなかったら処理行わず抜ける
		if (!Session.GetBoolean("マッチ使用"))
		{
			return;
		}

		// 絵皿を持っていたらストーブに置く処理を行う
		if (Session.GetBoolean("item(snow_dish)"))
		{

			GetItem.ItemUsed("item(snow_dish)");
			putdish.SetActive(true);

			// Turns off IsUpCloseActive and sets IsUICollid before the one-second wait. After it,
			// the heated dish is given back as "item(snow_dish)2" under the same sprite name.
			GetTextWindow.IsUpCloseActive = false;
			GetTextWindow.IsUICollid = true;

			ActiveChange(snowdishs[0], snowdishs[1]);

			CoroutineCommon.CallWaitForSeconds(1f, () =>
			{
				putdish.SetActive(false);

				GetItem.OnItemGet("item(snow_dish)2", "ItemSnowDish", true);
				GetUpScreen.OnUpScreen("ItemSnowDish", false);

				AddToStartStageTextSend("絵皿をストーブに乗せる", 0.02f, false, true);
				return;
			});

		}
	}

	IEnumerator IPutDishGet()
	{
		yield return new WaitForSeconds(1);
		GetItem.OnItemGet("item(snow_dish)2", "ItemSnowDish", true);
		GetUpScreen.OnUpScreen("ItemSnowDish", false);

		AddToStartStageTextSend("絵皿をストーブに乗せる", 0.02f, false, true);
	}

	// 書斎のストーブ
	public override void OnUpStudyRoomStaubFire()
	{
		// With the stove lit and a dish held, the tap places the dish; otherwise the base handling
		// runs.
		if (Session.GetBoolean("マッチ使用") && Session.GetBoolean("item(snow_dish)"))
		{
			St7_OnUpStudyRoomStaub();
			return;
		}

		base.OnUpStudyRoomStaubFire();
	}

	/// <summary>
	/// Without the match only a common hint is shown. With it, the flag is set, every fire object
	/// is shown and the match is consumed.
	/// </summary>
	public void OnUpStudyRoomStaubFireText()
	{
		if (!Session.GetBoolean("item(match)"))
		{
			AddToStartCommonTextSend("ストーブをタップ", 0.02f, false, true);
			return;
		}

		AudioController.Play("fire");
		Session.SetBoolean("マッチ使用", true);
		staubfire.ForEach(fire => fire.SetActive(true));

		GetItem.ItemUsed("item(match)");

		AddToStartStageTextSend("ストーブにマッチを使用", 0.02f, false, true);
	}

	// 書斎のデスクの引き出し
	public override void OnStudyRoomDeskDrawer(GameObject defaultobj, GameObject obj)
	{
		// 鍵を開けなきゃボタンを有効化を行わない
		if (!Session.GetBoolean("解錠"))
		{
			// While locked, input restarts from empty each time the keypad up screen opens.
			snoworder = string.Empty;
			GetUpScreen.OnUpScreen("StudyRoomDeskDrawer", true);
		}
		else
		{
			// Once unlocked, the drawer toggles. The box tween plays on opening and is rewound and
			// disabled on closing, so the next opening replays it.
			ActiveChange(defaultobj, obj);

			// ボタン押してアップ開けたときのアニメーション
			if (obj.activeSelf)
			{
				AudioController.Play("popup");
				lockbox.PlayForward();
			}
			else
			{
				lockbox.ResetToBeginning();
				lockbox.enabled = false;
			}
		}
	}

	// アップの鍵付き箱
	public void St7_OnLockBox()
	{
		// Hides the box, gives it as "item(feather_box)" and starts the clear sequence.
		lockbox.SetActive(false);

		GetItem.OnItemGet(new GameExtention.ItemInfo("item(feather_box)", "ItemLockBox"), true);
		GetUpScreen.OnUpScreen("ItemLockBox", false);

		StartCoroutine(IStageClear());
	}

	// 鍵付き箱：アップの鍵の順序
	public void St7_OnUpDeskDrawerSnow1()
	{
		Check(1);
	}

	public void St7_OnUpDeskDrawerSnow2()
	{
		Check(2);
	}

	public void St7_OnUpDeskDrawerSnow3()
	{
		Check(3);
	}

	public void St7_OnUpDeskDrawerSnow4()
	{
		Check(4);
	}

	public void St7_OnUpDeskDrawerSnow5()
	{
		Check(5);
	}

	public void St7_OnUpDeskDrawerSnow6()
	{
		Check(6);
	}

	// 正解
	private void Check(int index)
	{
		if (Session.GetBoolean("解錠"))
		{
			return;
		}

		// Appends the button number as a digit: pressing 6, 2, 5 gives "625", still shorter than
		// answer, so only the push sound plays.
		snoworder += index;

		// まだ入力中
		if (snoworder.Length < answer.Length)
		{
			AudioController.Play("push");
			return;
		}

		// At six digits the code is judged. A wrong code clears the input for six fresh presses;
		// the right one sets "解錠", and later presses are ignored.
		if (snoworder != answer)
		{
			AudioController.Play("ng");

			snoworder = string.Empty;
			AddToStartCommonTextSend("違うようだ", 0.02f, false, true);
		}
		else
		{
			AudioController.Play("ok");

			Session.SetBoolean("解錠", true);
			AddToStartCommonTextSend("正解のようだ", 0.02f, false, true);
		}
	}
}
