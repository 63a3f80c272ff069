/*
 * Runs a stage with two shelf puzzles. The silver key item added in Init unlocks the top glass
 * door, and behind it three teacups are taken as items. Tapping a saucer places a held cup there
 * or takes its cup back, and each cup is shown in three views at once: the up-screen, the small
 * stage object and the zoomed table. Each view has its own cup list and slot list, indexed the
 * same way. A three-letter panel code checked in PanelCheck sets "解錠", which lets the right box
 * open and play its magnet tween, and taking the magnet runs IStageClear.
 */
using System;
using System.Collections;
using GameExtention;
using System.Collections.Generic;
using UI.Tween;
using UnityEngine;

public class GameManager04 : BaseGameManager
{
	private GameObject teacups;

	private Transform upteacup;
	/// <summary>
	/// In each view, the cups are the container's children in GetAllChildren order and are indexed
	/// by itemid. Each point list holds one slot per saucer and is indexed by saucer.
	/// </summary>
	private List<Transform> upteacups = new List<Transform>();
	private List<Transform> upteacup_points = new List<Transform>();
	private Transform smallteacup;
	private List<Transform> smallteacups = new List<Transform>();
	private List<Transform> smallteacup_points = new List<Transform>();
	private Transform zoomteacup;
	private List<Transform> zoomteacups = new List<Transform>();
	private List<Transform> zoomteacup_points = new List<Transform>();

	/// <summary>
	/// Letters tapped since the last check; panelcount counts those taps, and reaching 3 triggers
	/// the check.
	/// </summary>
	private string panelflag;
	private int panelcount;
	private string answer = "EQR";

	[ContextMenu("Cache")]
	private void Cache()
	{
		base.Cache();
	}

	protected override IEnumerator Init()
	{
		GetStageGroup.SetLocation("家");
		GetStageGroup.ActiveStage("応接室");

		GetItem.OnItemGet(new ItemInfo("item(silver_key)", "SilverKey"), false);

		teacups = StageGroup.GetStageObject("棚_ティーカップ");
		upteacup = UpScreenGroup.GetUpObject("アップティーカップ").transform;
		smallteacup = StageGroup.GetStageObject("ティーカップオブジェ").transform;
		zoomteacup = StageGroup.GetStageObject("応接室のテーブル").transform;

		upteacups = upteacup.GetAllChildren<Transform>(true);
		upteacup_points = UpScreenGroup.GetUpObject("アップティーカップ位置").transform.GetAllChildren<Transform>(true);
		smallteacups = smallteacup.transform.GetAllChildren<Transform>(true);
		zoomteacups = zoomteacup.transform.GetAllChildren<Transform>(true);
		smallteacup_points = StageGroup.GetStageObject("ティーカップオブジェ位置").GetAllChildren<Transform>(true);
		zoomteacup_points = StageGroup.GetStageObject("ズームティーカップ位置").GetAllChildren<Transform>(true);

		yield return null;
	}

	protected override IEnumerator IFade()
	{
		GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
		
		GetStageGroup.IsObjColl = true;

		yield return StartCoroutine(base.IFade());

		if(Singleton<AdManager>.Instance != null)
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

		yield return StartCoroutine(GetStageTextSend("開始", 0.02f, true));
	}

	private IEnumerator IStageClear()
	{
		GetTextWindow.IsClear = true;
		GetStageGroup.IsForeverObjColl = true;
		GetTextWindow.IsCloseSound = false;
		var data = GetStageText.GetText("（終了）磁石をタップ");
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
	}

	public override void OnGuestRoomShelfTopDoor(GameObject defaultobj, GameObject obj)
	{
		// Without the key a tap only shows hint text. The first tap with the key unlocks the door
		// and uses the key without opening it, and later taps swap defaultobj and obj.
		if(!Session.GetBoolean("銀の鍵使用", false))
		{
			if(!Session.GetBoolean("item(silver_key)", false))
			{
				AddToStartCommonTextSend("棚のガラス戸をタップ", 0.02f);
			}
			else
			{
				AudioController.Play("unlock");
				Session.SetBoolean("銀の鍵使用", true);
				GetItem.ItemUsedToFrame("item(silver_key)");
				AddToStartStageTextSend("棚のガラス戸に銀の鍵を使用", 0.02f);
			}
		}
		else
		{
			ActiveChange(defaultobj, obj);
		}

		// The open sound plays whenever obj is active after the tap.
		if(obj.activeSelf)
		{
			AudioController.Play("open");
		}
	}

	public override void OnGuestRoomShelfTeaCup()
	{
		var itemlist = new List<ItemInfo>(){new ItemInfo("item(cup)1", "TeaCup1"), 
			new ItemInfo("item(cup)2", "TeaCup2"), 
			new ItemInfo("item(cup)3", "TeaCup3")};
		GetItem.OnItemGet(itemlist, true);

		teacups.SetActive(false);
		GetUpScreen.OnUpScreen("AllTeaCup", false);
		AddToStartStageTextSend("ティーカップをタップ", 0.02f);
	}

	public void St4_OnUpTeaSaucer1()
	{
		SetTeaCup(0);
	}
	
	public void St4_OnUpTeaSaucer2()
	{
		SetTeaCup(1);
	}

	public void St4_OnUpTeaSaucer3()
	{
		SetTeaCup(2);
	}

	private void SetTeaCup(int index)
	{
		// The held cup with the lowest number is chosen: if item(cup)1 and item(cup)3 are both
		// held, cup 1 is placed.
		int itemid = -1;
		if(Session.GetBoolean("item(cup)1", false))
		{
			itemid = 0;
		}
		else if(Session.GetBoolean("item(cup)2", false))
		{
			itemid = 1;
		}
		else if(Session.GetBoolean("item(cup)3", false))
		{
			itemid = 2;
		}

		if(itemid >= 0)
		{
			// A slot that already has a child keeps its cup, and the tap does nothing.
			if(upteacup_points[index].childCount > 0) return;

			GetItem.ItemUsed("item(cup)" + (itemid+1));
			SetTeaCup(itemid, index);
		}
		else
		{
			// With no cup held, the tap takes back the cup on this saucer, but only if it has one
			// and that cup is active.
			var getteacup = upteacup_points[index].transform.GetAllChildren<Transform>(true);
			if(getteacup.Count == 0) return;

			if(!getteacup[0].gameObject.activeSelf)
			{
				AddToStartCommonTextSend("ソーサーをタップ", 0.02f);
				return;
			}

			// The item name is rebuilt from the object name, e.g. "item(cup)2" becomes "TeaCup2",
			// so the cup objects must be named after their items.
			var itemname = "TeaCup" + getteacup[0].name.Replace("item(cup)", string.Empty);
			GetItem.OnItemGet(new ItemInfo(getteacup[0].name, itemname), true);
			getteacup[0].SetActive(false);
			// Each view's cup goes back under its container, which empties the slot so a later
			// childCount check lets a new cup be placed.
			getteacup[0].parent = upteacup;

			var small = smallteacup_points[index].GetChild(0);
			small.SetActive(false);
			small.parent = smallteacup;

			var zoom = zoomteacup_points[index].GetChild(0);
			zoom.SetActive(false);
			zoom.parent = zoomteacup;
		}
	}

	private void SetTeaCup(int itemid, int index)
	{
		// Moves cup itemid to slot index in all three views by copying the slot position and
		// reparenting the cup under the slot.
		upteacups[itemid].position = upteacup_points[index].position;
		upteacups[itemid].parent = upteacup_points[index];
		upteacups[itemid].SetActive(true);
		smallteacups[itemid].position = smallteacup_points[index].position;
		smallteacups[itemid].parent = smallteacup_points[index];
		smallteacups[itemid].SetActive(true);
		zoomteacups[itemid].position = zoomteacup_points[index].position;
		zoomteacups[itemid].parent = zoomteacup_points[index];
		zoomteacups[itemid].SetActive(true);
	}

	public override void OnGuestRoomShelfRightBox()
	{
		// Opening the box view while it is still locked discards any partial code.
		if(!Session.GetBoolean("解錠", false))
		{
			panelcount = 0;
			panelflag = string.Empty;
		}

		base.OnGuestRoomShelfRightBox();
	}

	public override void OnUpGuestRoomShelfRightBox()
	{
		if(!Session.GetBoolean("解錠", false))
		{
			AddToStartCommonTextSend("鍵がかかっている", 0.02f);
		}
		else
		{
			shelf_rightbox.Switch();

			// After Switch, a closed box stops the magnet tween and an open one plays it.
			if(!shelf_rightbox.IsOpen)
			{
				shelf_rightbox.TweenMagnetStop();
			}
			else
			{
				shelf_rightbox.TweenMagnetPlay();
			}
		}
	}

	public void St4_OnUpMagnet()
	{
		GetItem.OnItemGet(new ItemInfo("item(magnet)", "Magnet"), true);
		GetUpScreen.OnUpScreen("Magnet", false);

		StartCoroutine(IStageClear());
	}

	public void St4_OnUpBoxPanel_B()
	{
		PanelCheck("B");
	}

	public void St4_OnUpBoxPanel_E()
	{
		PanelCheck("E");
	}

	public void St4_OnUpBoxPanel_F()
	{
		PanelCheck("F");
	}

	public void St4_OnUpBoxPanel_O()
	{
		PanelCheck("O");
	}

	public void St4_OnUpBoxPanel_Q()
	{
		PanelCheck("Q");
	}

	public void St4_OnUpBoxPanel_R()
	{
		PanelCheck("R");
	}

	private void PanelCheck(string value)
	{
		if(Session.GetBoolean("解錠", false)) return;

		panelflag = PublicMethod.StringBuild(panelflag, value);
		panelcount++;
		
		// Checked on every third tap. E, Q, R matches "EQR" and sets "解錠", while B, E, Q plays the
		// ng sound; either way the input is cleared for the next three taps.
		if(panelcount >= 3)
		{
			if(panelflag == answer)
			{
				AudioController.Play("ok");
				Session.SetBoolean("解錠", true);
				AddToStartCommonTextSend("正解のようだ", 0.02f);
			}
			else
			{
				AudioController.Play("ng");
				AddToStartCommonTextSend("違うようだ", 0.02f);
			}
			panelcount = 0;
			panelflag = string.Empty;
		}
		else
		{
			AudioController.Play("push");
		}
	}
}
