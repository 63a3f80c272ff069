/*
 * Runs a stage that starts by adding the spring item, which the player then sets into the teddy
 * bear's back. On the shelf, ArrowCheck collects arrow taps until the input is as long as the
 * answer, then either sets "引き出し正解" or clears the input. Until the silver key is taken, the drawer
 * handler shows the key and slides it out, and taking the key runs IStageClear.
 */
using System;
using UnityEngine;
using System.Collections;
using GameExtention;
using UI.Tween;

public class GameManager03 : BaseGameManager
{
	private TweenPosition sliverkey;

	/// <summary>
	/// Arrow taps collected so far; cleared after a wrong full-length sequence.
	/// </summary>
	private string arrowcount;
	/// <summary>
	/// Five characters, so five taps are needed per attempt.
	/// </summary>
	private string answer = "右左左右右";

	[ContextMenu("Cache")]
	private void Cache()
	{
		base.Cache();
	}

	protected override IEnumerator Init()
	{
		GetStageGroup.SetLocation("家");
		GetStageGroup.ActiveStage("応接室");
		
		GetItem.OnItemGet(new ItemInfo("item(spring)", "Spring"), false);

		sliverkey = StageGroup.GetStageObject("銀の鍵").GetComponent<TweenPosition>();

		UpScreenGroup.GetUpObject("オルゴールのゼンマイ(アップ)");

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
		var data = GetStageText.GetText("（終了）鍵をタップ");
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

		if(itembox.ItemName == "item(spring)")
		{
			GetUpScreen.OnUpScreen("Spring", true);
		}
	}

	public override void OnUpTeddyBearBack()
	{
		// While the spring is not yet shown on the bear, a tap gives hint text if no spring item
		// is held. Otherwise it closes any open text window, shows the spring and uses the item.
		// After that, each tap plays the eyelid animation.
		if(!teddybear.Spring.activeSelf)
		{
			if(!Session.GetBoolean("item(spring)", false))
			{
				AddToStartCommonTextSend("テディベアの背中をタップ", 0.02f);
			}
			else
			{
				if(GetTextWindow.IsActive) GetTextWindow.TextWindowClose(true);
				teddybear.Spring.SetActive(true);
				GetItem.ItemUsed("item(spring)");
			}
			return;
		}

		teddybear.EyelidAnimaStart();
	}

	public void OnSt3SliverKey()
	{
		sliverkey.SetActive(false);
		Session.SetBoolean("銀の鍵ゲット", true);

		GetItem.OnItemGet(new ItemInfo("item(silver_key)", "SilverKey"), true);
		GetUpScreen.OnUpScreen("SilverKey", false);

		StartCoroutine(IStageClear());
	}

	public void OnUpSt3ShelfLeftArrow()
	{
		ArrowCheck("左");
	}

	public void OnUpSt3ShelfRightArrow()
	{
		ArrowCheck("右");
	}

	private void ArrowCheck(string type)
	{
		// Taps are ignored once the sequence is solved.
		if(Session.GetBoolean("引き出し正解", false)) return;

		arrowcount = PublicMethod.StringBuild(arrowcount, type);
		AudioController.Play("push");

		// The input is compared only at full length, so a wrong tap is not rejected until the
		// fifth. For example, 右左左右左 plays the ng sound and clears the input for a new try.
		if(arrowcount.Length == answer.Length)
		{
			if(arrowcount == answer)
			{
				Session.SetBoolean("引き出し正解", true);

				StartCoroutine(IShelfOpen());
			}
			else
			{
				AudioController.Play("ng");

				arrowcount = string.Empty;
				AddToStartCommonTextSend("違うようだ", 0.02f);
			}
		}
	}

	private IEnumerator IShelfOpen()
	{
		AudioController.Play("ok");
		yield return AddToStartCommonTextSend("正解のようだ", 0.02f);

		GetUpScreen.AllUpScreenClose();
	}

	public override void OnGuestRoomShelfRightDrawer(GameObject defaultobj, GameObject obj)
	{
		base.OnGuestRoomShelfRightDrawer(defaultobj, obj);

		// Only until the key is taken: when defaultobj is active the key tween is rewound,
		// otherwise the key is shown and the tween plays forward.
		if(!Session.GetBoolean("銀の鍵ゲット", false))
		{
			if(defaultobj.activeSelf)
			{
				sliverkey.ResetToBeginning();
			}
			else
			{
				sliverkey.SetActive(!defaultobj.activeSelf);
				sliverkey.PlayForward();
			}
		}
	}
}
