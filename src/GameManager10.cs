/*
 * Runs the final stage in this set, starting with both leads, the poker and the silver key. Three
 * chains meet: the poker pulls a silver box from the stove, the key opens it to reveal an hour
 * hand, and the hand fitted to the stand clock enables a two-button dial puzzle. Solving it opens
 * the clock lid to the lead weight, which turns the two carried leads into one combined item.
 * Setting the combined leads on the guest-room deer plays the horn animation and slides the shelf,
 * and the shelf tween's finish callback starts the clear. Progress is held in Session flags, and
 * the animation relies on the fixed list indices set in Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using GameExtention;

public class GameManager10 : BaseGameManager
{
	private List<GameObject> staubfire = new List<GameObject>();
	/// <summary>
	/// Index 0 is the box body, 1 the closed lid and 2 the open lid.
	/// </summary>
	private List<GameObject> silverboxs = new List<GameObject>();
	private GameObject lead;

	/// <summary>
	/// Tween that moves the hour hand into view when the silver box lid opens.
	/// </summary>
	private TweenPosition clockneedle;
	/// <summary>
	/// Index 0 is the hour hand and 1 the minute hand, matching the index passed to
	/// ClockNeedleRotation.
	/// </summary>
	private List<Transform> clockneedles = new List<Transform>();
	private List<Collider2D> clockbuttons = new List<Collider2D>();
	private GameObject clocklid;
	/// <summary>
	/// Tap counts for the hour and minute hands, each kept in 0 to 11.
	/// </summary>
	private List<int> needlecounts = new List<int>(){ 0, 0 };
	/// <summary>
	/// Target counts: the hour hand must sit 7 steps and the minute hand 2 steps from its start.
	/// </summary>
	private List<int> answers = new List<int>(){ 7, 2 };

	private List<GameObject> deers = new List<GameObject>();
	private List<GameObject> deerleads = new List<GameObject>();
	/// <summary>
	/// Horn states in animation order: without weights, then the two children of the weighted horn
	/// object.
	/// </summary>
	private List<GameObject> deerhorns = new List<GameObject>();

	private TweenPosition guestroom_shelf;

	//--------------------------------------

	[ContextMenu ("Cache")]
	void Cache ()
	{
		base.Cache ();
	}

	protected override IEnumerator Init ()
	{
		GetStageGroup.SetLocation ("家");
		GetStageGroup.ActiveStage ("書斎");

		List<ItemInfo> itemlist = new List<ItemInfo>
		{
			new ItemInfo ("item(lead)2", "ItemLead"),
			new ItemInfo ("item(lead)1", "ItemLead"),
			new ItemInfo ("item(poker)", "ItemPoker"),
			new ItemInfo ("item(silver_key)", "SilverKey"),
		};
		GetItem.OnItemGet (itemlist, false);

		silverboxs.Add (UpScreenGroup.GetUpObject ("銀の箱(アップ)"));
		silverboxs.Add (UpScreenGroup.GetUpObject ("銀の箱閉じてる(アップ)"));
		silverboxs.Add (UpScreenGroup.GetUpObject ("銀の箱開いてる(アップ)"));

		clockneedles.Add (UpScreenGroup.GetUpObject ("置き時計の時針(アップ)").transform);
		clockneedles.Add (UpScreenGroup.GetUpObject ("置き時計の分針(アップ)").transform);
		clockbuttons.Add (UpScreenGroup.GetUpObject ("時針ボタン").GetComponent<Collider2D>());
		clockbuttons.Add (UpScreenGroup.GetUpObject ("分針ボタン").GetComponent<Collider2D>());

		lead = UpScreenGroup.GetUpObject ("St10_鉛の重り");
		clockneedle = UpScreenGroup.GetUpObject ("時計の時針(アップ)").GetComponent<TweenPosition>();
		clocklid = UpScreenGroup.GetUpObject ("書斎の置き時計開いてる(アップ)");


		deers.Add (StageGroup.GetStageObject ("鹿重り無し"));
		deers.Add (StageGroup.GetStageObject ("応接室の鹿_重り無し"));
		deerleads.Add (StageGroup.GetStageObject ("鹿重り有り"));
		deerleads.Add (StageGroup.GetStageObject ("応接室の鹿_重り有り"));
		deerhorns.Add (UpScreenGroup.GetUpObject ("鹿の角_重り無し(アップ)"));

		var hornleads = UpScreenGroup.GetUpObject ("鹿の角_重り有り(アップ)").transform.GetAllChildren<Transform> (true);
		deerhorns.Add (hornleads[0].gameObject);
		deerhorns.Add (hornleads[1].gameObject);

		guestroom_shelf = StageGroup.GetStageObject ("応接室の棚").GetComponent<TweenPosition>();
		// The clear sequence starts only when the shelf tween finishes.
		guestroom_shelf.SetOnFinished (GuestRoomShelfFinish);


		yield return null;
	}

	protected override IEnumerator IFade ()
	{
		GetUI.GetToolBar.IsToolBarInActive (ToolBar.Type.Bottom);
		GetStageGroup.IsObjColl = true;

		yield return StartCoroutine (base.IFade ());

		if (Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.BannerShow ("上段バナー");
			Singleton<AdManager>.Instance.BannerShow ("下段バナー");
			Singleton<AdManager>.Instance.IconShow ("アイテムアイコン");
		}

		StartCoroutine (IEventStrat ());
	}

	IEnumerator IEventStrat ()
	{
		yield return null;

		yield return StartCoroutine (GetStageTextSend ("開始"));
	}

	/// <summary>
	/// Unlike the earlier stages, no closing text comes before the applause.
	/// </summary>
	IEnumerator IStageClear ()
	{
		GetTextWindow.IsClear = true;
		GetStageGroup.IsForeverObjColl = true;
		GetTextWindow.IsCloseSound = false;

		GetTextWindow.IsUICollid = true;

		var clip = AudioController.Play ("拍手");
		yield return new WaitForSeconds (clip.clipLength);

		var data = GetStageText.GetText ("拍手が終わった後");
		data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;
		yield return StartCoroutine (GetStageTextSend (data));

		GetTextWindow.IsUICollid = true;
		GetStageClear.EventStart ();
	}


//Set Text

	protected override void SetText ()
	{
	}


//Event

//Stage

	public override void OnStageMoveed ()
	{
		base.OnStageMoveed ();
	}

//Item

	public override void ItemUpScreen (ItemBox itembox)
	{
		base.ItemUpScreen (itembox);
	}

//Guest Room

	public override void OnUpGuestRoomDeer ()
	{
		// Once the weights are set the deer ignores taps, so the animation cannot run twice.
		if (Session.GetBoolean ("鹿の角重りセット", false))
			return;

		if (!Session.GetBoolean ("item(leads)", false))
		{
			base.OnUpGuestRoomDeer ();
		}
		else
		{
			GetItem.ItemUsed ("item(leads)");
			// The UI is locked and close-up closing is turned off for the animation, which closes
			// the screens itself.
			GetTextWindow.IsUICollid = true;
			GetTextWindow.IsUpCloseActive = false;

			Session.SetBoolean ("鹿の角重りセット", true);

			StartCoroutine (IDeerHornAnima ());
		}
	}

	IEnumerator IDeerHornAnima ()
	{
		// Each horn state is shown for half a second, so the shelf moves about 1.5 seconds after
		// the tap.
		yield return new WaitForSeconds (0.5f);

		ActiveChange (deerhorns[0], deerhorns[1]);
		yield return new WaitForSeconds (0.5f);

		ActiveChange (deerhorns[1], deerhorns[2]);

		// Both stage deer, in the study view and the guest-room view, switch to their weighted
		// versions at the same moment.
		deers.ForEach (obj => obj.SetActive (false));
		deerleads.ForEach (obj => obj.SetActive (true));

		yield return new WaitForSeconds (0.5f);

		GetUpScreen.AllUpScreenClose ();
		GetZoomScreen.AllScreenDisable ();
		GetUI.GetToolBar.IsToolBarInActive (ToolBar.Type.Bottom);

		AudioController.Play ("popup");
		guestroom_shelf.PlayForward ();
	}

	public void GuestRoomShelfFinish ()
	{
		StartCoroutine (IStageClear ());
	}


//Study Room

	public void St10_OnUpStudyRoomStaub ()
	{
		// The stove gives the silver box once; the flag blocks later taps.
		if (Session.GetBoolean ("銀の小箱ゲット", false))
			return;

		if (!Session.GetBoolean ("item(poker)", false))
		{
			AddToStartStageTextSend ("ストーブをタップ");
			return;
		}

		Session.SetBoolean ("銀の小箱ゲット", true);

		GetItem.ItemUsed ("item(poker)");
		GetItem.OnItemGet ("item(sv_box)", "ItemSilverBox", true);
		GetUpScreen.OnUpScreen ("ItemSilverBox", false);
		AddToStartStageTextSend ("火かき棒でストーブの中の物を取る");
	}

	/// <summary>
	/// The stove fire text tap runs the same handler, so either tap can take the box.
	/// </summary>
	public override void OnUpStudyRoomStaubFireText ()
	{
		St10_OnUpStudyRoomStaub ();
	}


	public void St10_OnUpItemSilverBox ()
	{
		if (!Session.GetBoolean ("item(silver_key)", false))
		{
			AddToStartCommonTextSend ("鍵がかかっている");
			return;
		}
		else

		{
			AudioController.Play ("unlock");
			GetItem.ItemUsed ("item(silver_key)");
			// Turning off the body collider hands later taps to the lid handler; using up the key
			// makes the key check fail on later body taps.
			silverboxs[0].Collider2DEnable (false);
			AddToStartCommonTextSend ("開いたようだ");
		}
	}

	public void St10_OnUpItemSilverBoxLid ()
	{
		ActiveChange (silverboxs[1], silverboxs[2]);

		//エラー防止の為スキップ
		if (!clockneedle.gameObject.activeSelf)
		{
			return;
		}

		// Opening plays the hour hand tween; closing rewinds it and disables it so it can play
		// again.
		if (silverboxs[2].activeSelf)
		{
			AudioController.Play ("open");
			clockneedle.PlayForward ();
		}
		else
		{
			clockneedle.ResetToBeginning ();
			clockneedle.enabled = false;
		}
	}

	public void St10_OnUpStandClock ()
	{
		// Once the clock is solved, tapping it no longer opens the dial close-up.
		if (!Session.GetBoolean ("時計正解", false))
		{
			GetUpScreen.OnUpScreen ("StandClockBord");
		}
	}

	public void St10_OnUpStandClockBord ()
	{
		// The hand is fitted only while the hour item is held; it is used up at once, so this
		// happens one time.
		if (Session.GetBoolean ("item(hour)", false))
		{
			GetItem.ItemUsed ("item(hour)");
			clockneedles[0].SetActive (true);
			clockbuttons.ForEach (obj => obj.gameObject.SetActive (true));
		}
	}

	public void St10_OnUpClockHour ()
	{
		ClockNeedleRotation (0);
	}

	public void St10_OnUpClockMinute ()
	{
		ClockNeedleRotation (1);
	}

	void ClockNeedleRotation (int index)
	{
		var count = needlecounts[index];
		// The count wraps after 11, so twelve taps return a hand to 0, and a hand reached 7 by
		// tapping 19 times counts the same as 7 taps.
		count = count < 11 ? count + 1 : 0;
		needlecounts[index] = count;

		// Each tap turns the hand 30 degrees in the negative z direction, twelve steps to a full
		// turn; only z is kept, so x and y become 0.
		var rotation = clockneedles[index].localRotation.eulerAngles;
		rotation.z -= 30;
		clockneedles[index].localRotation = Quaternion.Euler (0f, 0f, rotation.z);

		// The check runs after every tap of either hand. For example, 7 hour taps then 2 minute
		// taps make the counts 7 and 2, which match answers.
		if (needlecounts.ListEqual (answers))
		{
			// The button colliders are disabled so no tap can move the hands off the answer after
			// it is solved.
			clockbuttons.ForEach (button => button.enabled = false);

			Session.SetBoolean ("時計正解", true);
			AudioController.Play ("open");
			StartCoroutine (IClockOpen ());
		}
		else
		{
			AudioController.Play ("push");
		}
	}

	IEnumerator IClockOpen ()
	{
		yield return new WaitForSeconds (0.5f);
		// The close-up is closed first, then the open lid appears once the close finishes.
		GetUpScreen.SelectUpScreenClose ("StudyRoomStandClock");

		yield return new WaitForSeconds (0.35f);
		clocklid.SetActive (true);
	}

	public void St10_OnUpItemClockNeedle ()
	{
		GetUpScreen.SelectUpScreenClose (string.Empty);

		// Hiding the hand makes later lid toggles stop at the active check before the tween is
		// touched.
		clockneedle.SetActive (false);

		GetItem.ItemUsed ("item(sv_box)");
		GetItem.OnItemGet ("item(hour)", "ItemClockNeedle", true);

		GetUpScreen.OnUpScreen ("ItemClockNeedle", false);
		AddToStartStageTextSend ("金のパーツをタップ");
	}

	public void St10_OnUpItemLead ()
	{
		lead.SetActive (false);

		// Both single leads are used up together and swapped for the combined item that the deer
		// handler checks.
		GetItem.ItemUsed ("item(lead)1", "item(lead)2");
		GetItem.OnItemGet ("item(leads)", "ItemLeads", true);

		GetUpScreen.OnUpScreen ("ItemLeads", false);
		AddToStartStageTextSend ("鉛玉を取ったら");
	}
}
