/*
 * Runs the guest-room stage: the magnet opens the underfloor storage, the handkerchief that drops
 * out wipes the painting's dirt, and tapping the owls to the right counts opens the owl's mouth,
 * whose study key starts the clear sequence. Init hands out the starting items and looks up each
 * scene and up-screen object by name, then IFade shows the ads and the opening text. Progress is
 * shared through Session flags such as "磁石使用" and "item(chief)" and through which objects are
 * active, so the lid needs a magnet tap before a second tap opens it, and wiping works only while
 * the handkerchief is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 応接室の床下の宝箱をあけるマグネット
/// 応接室の絵画にある汚れ
/// 宝箱を開けると手(ハンカチ)が落ちてくる
/// ふくろうのくちばしの色からだされる順番をきめる
/// (赤・紫・オレンジ・緑、左から三つめのくちばしが７個)
/// 	応接室に戻って鍵のかかった宝箱をあける(書斎の鍵)
/// </summary>
public class GameManager05 : BaseGameManager
{
	/// <summary>
	/// Init overwrites the Inspector value of each of these fields with the object it finds by
	/// name. This renderer is the magnet on the lid, shown again from the carpet view after the
	/// magnet was used.
	/// </summary>
	[SerializeField]
	private SpriteRenderer magnet;					// 磁石

	/// <summary>
	/// Drop tween of the handkerchief, played forward when the lid opens.
	/// </summary>
	[SerializeField]
	private TweenPosition chief;					// 落ちるハンカチ

	[SerializeField]
	private SpriteRenderer dirt;					// 汚れ

	[SerializeField]
	private UI2DSprite updirt;						// 汚れのアップ

	[SerializeField]
	private SpriteRenderer smalldirt;				// 小さい汚れ

	[SerializeField]
	private GameObject owlmouth;					// ふくろうの口が開いた状態

	private List<int> owlcounts = new List<int> { 0, 0, 0 };						// ふくろうの選択回数
	/// <summary>
	/// Values owl.Count must match, one per owl button index 0 to 2, for the mouth to open.
	/// </summary>
	private List<int> answers = new List<int> { 4, 0, 1 };							// ふくろうの正解

	/// <summary>
	/// Finished wipes; each completed drag adds one, and three remove the dirt.
	/// </summary>
	private int swipecount;                                                         // 汚れの拭き回数
	/// <summary>
	/// Set by a drag start only while the handkerchief is held, so a drag end with no valid start
	/// is ignored.
	/// </summary>
	private bool isdrag;                                                            // ドラックしているか

	[ContextMenu("Cache")]
	private void Cache()
	{
		base.Cache();
	}

	protected override IEnumerator Init()
	{
		GetStageGroup.SetLocation("家");
		GetStageGroup.ActiveStage("応接室");

		GetItem.OnItemGet(new GameExtention.ItemInfo("item(silver_key)", "SilverKey"), false);
		GetItem.OnItemGet(new GameExtention.ItemInfo("item(magnet)", "Magnet"), false);

		magnet = StageGroup.GetStageObject("応接室の床下").GetComponent<SpriteRenderer>();
		chief = StageGroup.GetStageObject("ハンカチ").GetComponent<TweenPosition>();
		smalldirt = StageGroup.GetStageObject("背景_絵画汚れ").GetComponent<SpriteRenderer>();
		dirt = StageGroup.GetStageObject("応接室の絵画汚れ").GetComponent<SpriteRenderer>();
		updirt = UpScreenGroup.GetUpObject("応接室の絵画汚れ").GetComponent<UI2DSprite>();
		owlmouth = UpScreenGroup.GetUpObject("アップフクロウ口");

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

		var data = GetStageText.GetText("（終了）キラキラをタップ");
		data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;
		yield return StartCoroutine(GetStageTextSend(data, 0.02f, true, true));

		GetTextWindow.IsUICollid = true;

		// 拍手音
		var clip = AudioController.Play("拍手");
		// Waits the applause clip's full length so the follow-up text starts after it ends.
		yield return new WaitForSeconds(clip.clipLength);
		GetTextWindow.IsCloseSound = false;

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

	public override void OnGuestRoomCarpet(GameObject defaultobj, SpriteRenderer obj)
	{
		base.OnGuestRoomCarpet(defaultobj, obj);

		// 床下収納（マグネットを使用したことによって発生）
		if (Session.GetBoolean("磁石使用") && chief.gameObject.activeSelf)
		{
			// Only while the handkerchief is still active is its tween rewound to the start
			// position for the next PlayForward, and the magnet shown again.
			chief.ResetToBeginning();
			magnet.SetActive(true);
		}
	}

	public override void OnGuestRoomUnderFloor(SpriteRenderer obj, GameObject open)
	{
		// 収納下のふたタップ
		if (!obj.enabled)
		{
			// First tap on the closed lid. Without the magnet only a common hint is shown. With
			// it, the magnet is consumed, the flag is set and the tapped renderer is enabled, so
			// the next tap falls through to the opening branch.
			if (!Session.GetBoolean("item(magnet)"))
			{
				AddToStartCommonTextSend("床下収納をタップ", 0.02f, false, true);
				return;
			}

			AudioController.Play("unlock");
			Session.SetBoolean("磁石使用", true);
			GetItem.ItemUsed("item(magnet)");
			obj.enabled = true;

			AddToStartStageTextSend("床下収納の蓋に磁石を付ける", 0.02f, false, true);
			return;
		}

		AudioController.Play("open");
		obj.SetActive(false);
		open.SetActive(true);

		chief.PlayForward();
	}

	public void St5_OnUpChief()
	{
		chief.SetActive(false);
		GetItem.OnItemGet(new GameExtention.ItemInfo("item(chief)", "Chief"), true);
		GetUpScreen.OnUpScreen("Chief", false);

		AddToStartStageTextSend("ハンカチをタップ", 0.02f, false, true);
	}

	// 応接室の絵画のよごれ
	public override void OnGuestRoomPaintingDirt()
	{
		// Once the handkerchief is held, the base tap handling is skipped and the dirt is wiped
		// through the drag handlers.
		if (Session.GetBoolean("item(chief)"))
		{
			return;
		}

		base.OnGuestRoomPaintingDirt();
	}

	public void St5_OnDirtDragStart()
	{
		if (!Session.GetBoolean("item(chief)"))
		{
			return;
		}

		if (!isdrag)
		{
			isdrag = true;
		}
	}

	public void St5_OnDirtDragEnd()
	{
		if (!isdrag)
		{
			return;
		}

		AudioController.Play("polish");

		isdrag = false;
		swipecount++;

		// Alpha falls linearly with wipes: one wipe gives about 0.67, two about 0.33, three 0.
		// Mathf.Lerp clamps t, so further wipes stay at 0.
		float alpha = Mathf.Lerp(1f, 0, swipecount / 3f);

		smalldirt.SetColor(alpha);
		dirt.SetColor(alpha);

		updirt.SetColor(alpha);
		// On the third wipe the small, scene and up-screen dirt are hidden and the handkerchief is
		// consumed.
		if (swipecount >= 3)
		{
			smalldirt.SetActive(false);
			dirt.SetActive(false);
			updirt.SetActive(false);

			GetItem.ItemUsed("item(chief)");
		}
	}

	public override void OnUpOwl1()
	{
		// Taps are ignored once the mouth is open; otherwise owl.NextPoint advances the owl at
		// this index and the counts are rechecked.
		if (owlmouth.activeSelf)
		{
			return;
		}

		owl.NextPoint(0);
		OwlCheck();
	}

	public override void OnUpOwl2()
	{
		if (owlmouth.activeSelf)
		{
			return;
		}

		owl.NextPoint(1);
		OwlCheck();
	}

	public override void OnUpOwl3()
	{
		if (owlmouth.activeSelf)
		{
			return;
		}

		owl.NextPoint(2);
		OwlCheck();
	}

	// ふくろう判定
	private void OwlCheck()
	{
		// Runs after every owl tap, so the mouth opens as soon as owl.Count matches answers
		// through ListEqual.
		if (owl.Count.ListEqual(answers))
		{
			AudioController.Play("unlock");
			owlmouth.SetActive(true);

			AddToStartStageTextSend("ふくろうの口が開く", 0.02f, false, true);
		}
	}

	public void St5_OnUpStudyKey()
	{
		// Closes the mouth, gives the study key and starts the clear sequence.
		owlmouth.SetActive(false);
		GetItem.OnItemGet(new GameExtention.ItemInfo("item(study_key)", "StudyKey"), true);
		GetUpScreen.OnUpScreen("StudyKey", false);

		StartCoroutine(IStageClear());
	}
}
