/*
 * Runs one room stage. Init looks up the up-screen and stage objects, IFade shows the intro text,
 * and taps routed to the OnUp methods drive three puzzles whose progress is kept in Session flags.
 * While the wall clock up-screen is open, Update tilts the pendulum each frame from the device
 * reading, and a wide enough swing sets "振り子OK", which OnUpRecord needs before the record can be
 * taken. The record is then placed on the player, the needles are set to the answer to open the
 * clock, and taking the spring runs IStageClear.
 */
using System;
using UnityEngine;
using System.Collections;
using GameExtention;
using System.Collections.Generic;
using UI.Tween;

public class GameManager02 : BaseGameManager
{
	private Transform pendulam;
	private GameObject clockrecord;
	private List<UI2DSprite> clockneedles = new List<UI2DSprite>();
	private List<Collider2D> clockbuttons = new List<Collider2D>();
	/// <summary>
	/// Current step of the hour, minute and second needles, each 0 to 11; a needle is drawn rotated
	/// by step × -30 degrees.
	/// </summary>
	private List<int> needlecounts = new List<int>(){0, 9, 9};
	/// <summary>
	/// Compared element by element with needlecounts. From the start {0, 9, 9} this takes 4 hour
	/// taps, 6 minute taps (9, 10, 11, 0, 1, 2, 3) and 2 second taps.
	/// </summary>
	private List<int> answers = new List<int>(){4, 3, 11};
	
	private GameObject spring;
	private List<Transform> records = new List<Transform>();
	private GameObject smallrecord;

	private float record_rote_z;
	/// <summary>
	/// Needle tapped last. It starts at 0, so a first tap on the hour needle leaves the depths
	/// unchanged.
	/// </summary>
	private int pre_index;
	/// <summary>
	/// Pendulum angle in degrees, held near the range -12 to 12.
	/// </summary>
	private float z_rote;

	[ContextMenu("Cache")]
	private void Cache()
	{
		base.Cache();
	}

	protected override IEnumerator Init()
	{
		GetStageGroup.SetLocation("家");
		GetStageGroup.ActiveStage("応接室");

		pendulam = UpScreenGroup.GetUpObject("アップ柱時計振り子").transform;
		clockrecord = UpScreenGroup.GetUpObject("アップ柱時計レコード");
		clockrecord.SetActive(true);

		clockneedles.Add(UpScreenGroup.GetUpObject("アップ時針").GetComponent<UI2DSprite>());
		clockneedles.Add(UpScreenGroup.GetUpObject("アップ分針").GetComponent<UI2DSprite>());
		clockneedles.Add(UpScreenGroup.GetUpObject("アップ秒針").GetComponent<UI2DSprite>());

		clockbuttons.Add(UpScreenGroup.GetUpObject("アップ時針ボタン").GetComponent<Collider2D>());
		clockbuttons.Add(UpScreenGroup.GetUpObject("アップ分針ボタン").GetComponent<Collider2D>());
		clockbuttons.Add(UpScreenGroup.GetUpObject("アップ秒針ボタン").GetComponent<Collider2D>());

		spring = UpScreenGroup.GetUpObject("アイテム(ゼンマイ1)");
		spring.SetActive(true);

		records.Add(StageGroup.GetStageObject("蓄音機のレコード").transform);
		records.Add(UpScreenGroup.GetUpObject("アップレコード無し").transform);
		records.Add(UpScreenGroup.GetUpObject("アップレコード有り").transform);
		records.Add(UpScreenGroup.GetUpObject("St2以降のレコード").transform);
		ActiveChange(records[1].gameObject, records[2].gameObject);
		records[3].SetActive(false);

		UpScreenGroup.GetUpScreenObj("GuestRoomRecordPlayer")
			.GetComponent<Animator>().enabled = false;

		UpScreenGroup.GetUpObject("アップ時計ギア閉じた").Collider2DEnable(true);
	
		smallrecord = StageGroup.GetStageObject("レコードオブジェ");
		smallrecord.SetActive(false);
		
		yield return null;
	}

	protected override IEnumerator IFade()
	{
		// The bottom toolbar and object colliders are set before the base fade, so they already
		// hold while it runs.
		GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
		GetStageGroup.IsObjColl = true;

		yield return StartCoroutine(base.IFade());

		if(Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.BannerShow("上段バナー");
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.IconShow("アイテムアイコン");
		}

		// Started without waiting, so IFade ends while the intro text is still playing.
		StartCoroutine(IEventStrat());
	}

	private IEnumerator IEventStrat()
	{
		yield return null;
		
		yield return StartCoroutine(GetStageTextSend("開始", 0.02f, true));
	}

	private IEnumerator IStageClear()
	{
		GetTextWindow.IsClear = true;
		GetStageGroup.IsForeverObjColl = true;
		GetTextWindow.IsCloseSound = false;
		// The first line of each text block sets IsZoomClosePrior when it starts, and IsUICollid
		// is set after each block ends. Between the two blocks the full applause clip is waited
		// out, and only then does the stage clear event start.
		var data = GetStageText.GetText("（終了）ぜんまいをタップ");
		data[0].LinestartAction = () => {
			GetTextWindow.IsZoomClosePrior = true;
		};
		yield return StartCoroutine(GetStageTextSend(data, 0.02f, true));
		GetTextWindow.IsUICollid = true;	

		var clip = AudioController.Play("拍手");
		yield return new WaitForSeconds(clip.clipLength);

		GetTextWindow.IsCloseSound = false;
		data = GetStageText.GetText("拍手が終わった後");
		data[0].LinestartAction = () => {
			GetTextWindow.IsZoomClosePrior = true;
		};
		yield return StartCoroutine(GetStageTextSend(data, 0.02f, true));
		GetTextWindow.IsUICollid = true;	

		GetStageClear.EventStart(null);
	}

	private void Update()
	{
		Pendulum();
	}

	protected override void SetText()
	{
	}

	public override void OnStageMoveed()
	{
		base.OnStageMoveed();
	}

	public override void ItemUpScreen(ItemBox itembox)
	{
		base.ItemUpScreen(itembox);

		if(itembox.ItemName == "item(record)")
		{
			GetUpScreen.OnUpScreen("Record", true);
		}
		else if(itembox.ItemName == "item(spring)")
		{
			GetUpScreen.OnUpScreen("Spring", true);
		}
	}

	public override void OnUpRecordPlayer()
	{
		// Without the record item a tap only shows a hint. Holding it places the record: the flag
		// is set, the record objects are shown, the item is used, and the method returns. Once the
		// record is placed, each tap rotates record by 30.
		if(!Session.GetBoolean("レコードセット", false))
		{
			if(!Session.GetBoolean("item(record)", false))
			{
				AddToStartCommonTextSend("蓄音器をタップ", 0.02f);
			}
			else
			{
				Session.SetBoolean("レコードセット", true);
				smallrecord.SetActive(true);
				records[0].SetActive(true);
				ActiveChange(records[1].gameObject, records[2].gameObject);
				records[3].SetActive(true);
				GetItem.ItemUsed("item(record)");
			}
			return;
		}
		
		record.Rotation(30);
	}

	public void OnUpRecord()
	{
		if(Session.GetBoolean("振り子OK", false))
		{
			Session.SetBoolean("レコードゲット", true);
			clockrecord.SetActive(false);
			GetItem.OnItemGet(new ItemInfo("item(record)", "Record"), true);
			GetUpScreen.OnUpScreen("Record", false);
			AddToStartStageTextSend("レコードをタップ", 0.02f, true);
		}
	}

	public override void OnUpWallClockBord()
	{
		GetUpScreen.OnUpScreen("GuestRoomClock", true);
	}

	public void OnUpClockHour()
	{
		ClockNeedleRotation(0);
	}

	public void OnUpClockMinute()
	{
		ClockNeedleRotation(1);
	}

	public void OnUpClockSecond()
	{
		ClockNeedleRotation(2);
	}

	/// <summary>
	/// The tapped needle advances one step and wraps from 11 to 0, then is rotated to count × -30
	/// degrees, so count 4 gives -120. When the tapped needle differs from the last one, every
	/// depth drops to 0 and this needle is raised to 1 so it draws on top.
	/// </summary>
	private void ClockNeedleRotation(int index)
	{
		var count = needlecounts[index];
		count = count < 11 ? count+1 : 0;
		needlecounts[index] = count;
		
		if(pre_index != index)
		{
			clockneedles.ForEach((needle) => {
				needle.depth = 0;
			});
			clockneedles[index].depth = 1;
		}
		var rote = count * -30;
		clockneedles[index].cachedTransform.localRotation = Quaternion.Euler(0, 0, rote);

		// On a match every needle button is disabled so the solved clock can't be changed, the
		// flag is saved and IClockOpen runs. Any other tap only plays the push sound.
		if(MyExtention.ListEqual(needlecounts, answers))
		{
			clockbuttons.ForEach((button) => {
				button.enabled = false;
			});
			Session.SetBoolean("時計正解", true);
			StartCoroutine(IClockOpen());
		}
		else
		{
			AudioController.Play("push");
		}
		pre_index = index;
	}

	private IEnumerator IClockOpen()
	{
		var audio = AudioController.Play("open");
		// Waits for the opening sound to finish, closes the up-screen, then waits 0.35 seconds
		// before clockbord changes.
		yield return new WaitForSeconds(audio.clipLength);
		GetUpScreen.SelectUpScreenClose("GuestRoomWallClock");
		
		yield return new WaitForSeconds(0.35f);
		clockbord.Change();
	}

	public void OnUpSpring()
	{
		spring.SetActive(false);

		GetItem.OnItemGet(new ItemInfo("item(spring)", "Spring"), true);
		GetUpScreen.OnUpScreen("Spring", false);

		StartCoroutine(IStageClear());
	}

	private void Pendulum()
	{
		// Runs only while this up-screen is open; elsewhere z_rote keeps its last value.
		if(GetUpScreen.NowUpScreenName == "UpGuestRoomWallClock")
		{
			Vector3 v = PublicMethod.Acceleration();
			// An x reading below 70 swings toward -12 and one above 110 swings toward 12, each at
			// 20 degrees per second, which is about 0.33 degrees per frame at 60 fps. The limit is
			// checked before the step, so the angle can pass it by one step before being set to it
			// on the next frame.
			if(v.x < 70)
			{
				z_rote = z_rote > -12 ? z_rote - Time.deltaTime * 20 : -12;
			}
			else if(v.x > 110)
			{
				z_rote = z_rote < 12? z_rote +  Time.deltaTime * 20 : 12;
			}
			else
			{
				// Between 70 and 110 the angle drifts back toward 0. It is set to 0 once
				// RotationRange(z_rote, 0, 1) holds, so it does not keep stepping back and forth
				// across zero.
				z_rote = z_rote > 0 ? z_rote - Time.deltaTime * 20 : z_rote + Time.deltaTime * 20;
				if(MyExtention.RotationRange(z_rote, 0, 1)) z_rote = 0;
			}

			pendulam.localRotation = Quaternion.Euler(0, 0, z_rote);
			// After the record is taken, "振り子OK" is no longer updated and keeps its last value.
			if(!Session.GetBoolean("レコードゲット", false))
			{
				float r = PublicMethod.RadToDeg(pendulam.localRotation.z);
				bool pen = r <= -5.5f || r >= 5.5f;
				Session.SetBoolean("振り子OK", pen);
			}
		}
	}
}
