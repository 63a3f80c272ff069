/*
 * Runs one stage of an item puzzle that starts in the study with a feather box and a silver key in
 * the inventory. Init caches the box parts, the lead weight tween, the hat objects and the stove
 * fire objects that the tap handlers later share. Progress is held in Session flags: picking up
 * the feather sets its flag, which reroutes the guest-room hat tap and unlocks the box. Opening
 * the lid slides the lead weight out, and taking the lead starts the scripted clear sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using GameExtention;

public class GameManager08 : BaseGameManager
{
	/// <summary>
	/// Tween that moves the lead weight into view when the box lid opens; the lid switch plays it
	/// forward and resets it.
	/// </summary>
	private TweenPosition lead;
	private List<GameObject> staubfire = new List<GameObject>();
	private List<GameObject> hats = new List<GameObject>();
	/// <summary>
	/// Index 0 is the box body, 1 the closed lid and 2 the open lid; the handlers rely on this
	/// order.
	/// </summary>
	private List<GameObject> boxparts = new List<GameObject>();


	//--------------------------------------

	[ContextMenu ("Cache")]
	void Cache ()
	{
		base.Cache ();
	}


	//--------------------------------------

	protected override IEnumerator Init ()
	{
		GetStageGroup.SetLocation ("家");
		GetStageGroup.ActiveStage ("書斎");

		List<ItemInfo> itemlist = new List<ItemInfo>
		{
			new ItemInfo ("item(feather_box)", "ItemLockBox"),
			new ItemInfo ("item(silver_key)", "SilverKey"),
		};
		GetItem.OnItemGet (itemlist, false);

		boxparts.Add (UpScreenGroup.GetUpObject ("鍵付き箱"));
		boxparts.Add (UpScreenGroup.GetUpObject ("鍵付き箱ふた(閉してる)"));
		boxparts.Add (UpScreenGroup.GetUpObject ("鍵付き箱ふた(開いてる)"));
		// Both lids stay untappable until the box is unlocked, so taps reach only the box body
		// first.
		boxparts[1].Collider2DEnable (false);
		boxparts[2].Collider2DEnable (false);

		lead = UpScreenGroup.GetUpObject ("St8_鉛の重り").GetComponent<TweenPosition>();

		hats.Add (StageGroup.GetStageObject ("羽なし帽子"));
		hats.Add (StageGroup.GetStageObject ("羽なし帽子(ズーム)"));

		staubfire.Add (StageGroup.GetStageObject ("書斎のストーブ火"));
		staubfire.Add (StageGroup.GetStageObject ("書斎のストーブ火(ズーム)"));
		staubfire.Add (UpScreenGroup.GetUpObject ("書斎のストーブ火着いてる"));
		staubfire.ForEach (fire => fire.SetActive (true));

		yield return null;
	}

	/// <summary>
	/// Input is locked before the base fade runs, and the opening text starts without this
	/// coroutine waiting for it.
	/// </summary>
	protected override IEnumerator IFade ()
	{
		GetUI.GetToolBar.IsToolBarInActive (ToolBar.Type.Bottom);
		GetStageGroup.IsObjColl = true;

		yield return StartCoroutine (base.IFade ());

		// Ads are shown only when an AdManager singleton exists, so the stage also runs without
		// one.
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

	IEnumerator IStageClear ()
	{
		GetTextWindow.IsClear = true;
		GetStageGroup.IsForeverObjColl = true;
		GetTextWindow.IsCloseSound = false;

		var data = GetStageText.GetText ("（終了）鉛玉をタップ");
		// The flag is set when the first line starts, not before the text is sent.
		data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;
		yield return StartCoroutine (GetStageTextSend (data));

		GetTextWindow.IsUICollid = true;

		var clip = AudioController.Play ("拍手");
		// The coroutine waits for the full length of the applause clip before the closing text.
		yield return new WaitForSeconds (clip.clipLength);

		data = GetStageText.GetText ("拍手が終わった後");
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


	public override void OnGuestRoomHat ()
	{
		// Until the feather flag is set, tapping the hat opens the hat close-up instead of the
		// base behaviour.
		if (!Session.GetBoolean ("羽ゲット", false))
		{
			GetUpScreen.OnUpScreen ("GuestRoomHat");
			return;
		}
		else
		{
			base.OnGuestRoomHat ();
		}
	}

	public void St8_OnGuestRoomHatText ()
	{
		base.OnGuestRoomHat ();
	}


	public void St8_OnUpItemFeather ()
	{
		Session.SetBoolean ("羽ゲット", true);
		// Both hat objects are switched on when the feather is taken.
		hats.ForEach (obj => obj.SetActive (true));
		GetUpScreen.SelectUpScreenClose (string.Empty);
		GetItem.OnItemGet ("item(feather)", "ItemFeather", true);
		GetUpScreen.OnUpScreen ("ItemFeather", false);
		GetUpScreen.SelectUpScreenClose ("ItemFeather");
		AddToStartStageTextSend ("帽子の羽をタップ");
	}


	public void St8_OnUpLockBox ()
	{
		if (!Session.GetBoolean ("解錠", false))
		{
			// Unlocking reads the session flag named after the feather item id, so the box opens
			// only after St8_OnUpItemFeather has run.
			if (!Session.GetBoolean ("item(feather)", false))
			{
				AddToStartCommonTextSend ("鍵がかかっている");
				return;
			}
			else

			{
				AudioController.Play ("unlock");
				Session.SetBoolean ("解錠", true);

				// The body collider is turned off and both lid colliders on, so later taps reach
				// St8_OnUpBoxLidSwitch; the unlock flag keeps this branch from running twice.
				boxparts[0].Collider2DEnable (false);
				boxparts[1].Collider2DEnable (true);
				boxparts[2].Collider2DEnable (true);

				GetItem.ItemUsed ("item(feather)");
				AddToStartCommonTextSend ("開いたようだ");
			}
		}
	}

	public void St8_OnUpBoxLidSwitch ()
	{
		ActiveChange (boxparts[1], boxparts[2]);

		// After ActiveChange, the open lid being active means the box was just opened; otherwise
		// the weight tween is rewound and stopped so it can play again.
		if (boxparts[2].activeSelf)
		{
			AudioController.Play ("open");
			lead.PlayForward ();
		}
		else
		{
			lead.ResetToBeginning ();
			lead.enabled = false;
		}
	}

	public void St8_OnUpItemLead ()
	{
		lead.SetActive (false);
		// The box is used up and the first lead is given, which GameManager09 later loads at
		// start.
		GetItem.ItemUsed ("item(feather_box)");
		GetItem.OnItemGet ("item(lead)1", "ItemLead", true);

		GetUpScreen.OnUpScreen ("ItemLead", false);
		StartCoroutine (IStageClear ());
	}
}
