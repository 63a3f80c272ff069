/*
 * Runs the stage that starts with the first lead and the key, where a mouse must be chased from
 * the study to reach a second lead. Session flags chain the steps: visiting the guest room and
 * coming back plays a mouse cue, tapping the step shows the mouse, and two step kicks make it run
 * off. The mouse then reaches its nest, which reveals the weight and enables the poker. The poker
 * pulls the second lead from the nest and starts the clear sequence. The issuccess and tapcount
 * fields are shared between the step tap handler and its tween callback.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using GameExtention;

public class GameManager09 : BaseGameManager
{
	private List<GameObject> staubfire = new List<GameObject>();
	private List<GameObject> mouse = new List<GameObject>();
	private List<GameObject> pokers = new List<GameObject>();
	private TweenRotation step;
	/// <summary>
	/// Set once the step has been kicked twice; after that, later step taps are ignored.
	/// </summary>
	bool issuccess;
	/// <summary>
	/// Counts step taps; the handler returns early once issuccess is set.
	/// </summary>
	int tapcount;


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
			new ItemInfo ("item(lead)1", "ItemLead"),
			new ItemInfo ("item(silver_key)", "SilverKey"),
		};
		GetItem.OnItemGet (itemlist, false);

		Shake.Init (0.02f, 0.5f, 0.6f);

		staubfire.Add (StageGroup.GetStageObject ("書斎のストーブ火"));
		staubfire.Add (StageGroup.GetStageObject ("書斎のストーブ火(ズーム)"));
		staubfire.Add (UpScreenGroup.GetUpObject ("書斎のストーブ火着いてる"));
		staubfire.ForEach (fire => fire.SetActive (true));

		mouse.Add (StageGroup.GetStageObject ("ネズミオブジェクト"));
		mouse.Add (UpScreenGroup.GetUpObject ("ネズミ(アップ)"));

		pokers.Add (StageGroup.GetStageObject ("書斎の火かき棒"));
		pokers.Add (StageGroup.GetStageObject ("書斎の火かき棒(ズーム)"));

		step = UpScreenGroup.GetUpObject ("書斎の踏み台").GetComponent<TweenRotation>();
		// StepTweenFinish runs at the end of every step tween, and the mouse escape is decided
		// there.
		step.SetOnFinished (StepTweenFinish);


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

	IEnumerator IStageClear ()
	{
		GetTextWindow.IsClear = true;
		GetStageGroup.IsForeverObjColl = true;
		GetTextWindow.IsCloseSound = false;

		var data = GetStageText.GetText ("（終了）火かき棒で巣の奥の物を取る");
		data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;
		yield return StartCoroutine (GetStageTextSend (data));

		GetTextWindow.IsUICollid = true;

		var clip = AudioController.Play ("拍手");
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

		// Location is checked by substring, so any location whose name contains the guest-room
		// name sets the visit flag.
		if (GetStageGroup.Location.Contains ("応接室"))
		{
			Session.SetBoolean ("応接室に行った", true);
		}

		// The cue fires once: it needs a prior guest-room visit, and it is skipped if it already
		// played or the mouse was already found at the step.
		if (GetStageGroup.Location.Contains ("書斎") &&
			Session.GetBoolean ("応接室に行った", false) &&
			!Session.GetBoolean ("書斎に戻ってきた", false) &&
			!Session.GetBoolean ("ねずみ発見", false))
		{
			AudioController.Play ("mouse");
			Session.SetBoolean ("書斎に戻ってきた", true);

			AddToStartStageTextSend ("部屋移動して書斎に戻る");
		}
	}


//Guest Room

	public override void ItemUpScreen (ItemBox itembox)
	{
		base.ItemUpScreen (itembox);
	}

	public override void OnStudyRoomPoker ()
	{
		// Until the nest has been opened, the poker gives only text and stays in place.
		if (!Session.GetBoolean ("重り発見", false))
		{
			AddToStartCommonTextSend ("火かき棒をタップ");
			return;
		}


		// Both poker objects are hidden, so it cannot be taken twice.
		pokers.ForEach (obj => obj.SetActive (false));

		GetItem.OnItemGet ("item(poker)", "ItemPoker", true);
		GetUpScreen.OnUpScreen ("ItemPoker");

		AddToStartStageTextSend ("火かき棒をタップ");
	}

	public void St9_OnMouseNest ()
	{
		// The nest opens only after the mouse has finished moving; its first opening sets the flag
		// that unlocks the poker.
		if (Session.GetBoolean ("ネズミ移動", false))
		{
			if (!Session.GetBoolean ("重り発見", false))
			{
				Session.SetBoolean ("重り発見", true);
			}

			GetUpScreen.OnUpScreen ("MouseNest");
		}
	}


	public void St9_OnUpItemLead ()
	{
		// Without the poker, the item in the nest gives only a hint.
		if (!Session.GetBoolean ("item(poker)", false))
		{
			AddToStartStageTextSend ("奥にある物をタップ");
			return;
		}

		GetItem.ItemUsed ("item(poker)");
		GetItem.OnItemGet ("item(lead)2", "ItemLead", true);

		GetUpScreen.OnUpScreen ("ItemLead", false);
		StartCoroutine (IStageClear ());
	}

	public override void OnStudyRoomStep ()
	{
		// The first tap plays the mouse cue, sets the found flag and enables toolbar colliders;
		// every tap then opens the step close-up.
		if (!Session.GetBoolean ("ねずみ発見", false))
		{
			AudioController.Play ("mouse");

			Session.SetBoolean ("ねずみ発見", true);

			GetUI.GetToolBar.IsColl2D = true;
			AddToStartStageTextSend ("踏み台をタップでアップに");
		}

		GetUpScreen.OnUpScreen ("StudyRoomStep");
	}

	public override void OnUpStudyRoomStep ()
	{
		if (issuccess)
			return;

		// The collider stays off until StepTweenFinish, so a tap cannot restart the tween
		// mid-play. For example, the first tap sets tapcount to 1 and the finish just rewinds; the
		// second sets 2 and issuccess, and the finish starts IMouseRunAway.
		step.GetCollider2D ().enabled = false;
		tapcount++;
		step.PlayForward ();

		if (tapcount >= 2 && !issuccess)
		{
			issuccess = true;
		}
	}

	void StepTweenFinish ()
	{
		// The tween is rewound and disabled so the next tap can play it again from the start.
		step.GetCollider2D ().enabled = true;
		step.ResetToBeginning ();
		step.enabled = false;

		if (issuccess)
		{
			StartCoroutine (IMouseRunAway ());
		}
	}

	IEnumerator IMouseRunAway ()
	{
		// The close-up mouse is shown only while the text is playing; the coroutine resumes after
		// it.
		mouse[1].SetActive (true);

		yield return AddToStartStageTextSend ("端末を振る");

		mouse[1].SetActive (false);

		GetUpScreen.AllUpScreenClose ();
		GetZoomScreen.AllScreenDisable ();

		// Input is locked while the stage mouse moves; St9_MouseMoveFinish clears these same
		// flags.
		GetTextWindow.IsUICollid = true;
		GetStageGroup.IsObjColl = true;

		GetUI.GetToolBar.IsToolBarInActive (ToolBar.Type.Bottom);

		mouse[0].SetActive (true);
	}

	public void St9_MouseMoveFinish ()
	{
		Session.SetBoolean ("ネズミ移動", true);
		mouse[0].SetActive (false);

		// Unlocking is put off one frame, so input is restored only after the mouse is hidden.
		CoroutineCommon.CallWaitForOneFrame (() =>
		{
			GetStageGroup.IsObjColl = false;
			GetTextWindow.IsUICollid = false;
			GetUI.GetToolBar.IsToolBarActive (ToolBar.Type.Bottom);
		});
	}

}
