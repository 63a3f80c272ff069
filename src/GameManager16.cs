/*
 * Runs a rooftop-garden stage. Init gathers the poster, fence and panel objects, and IFade sets
 * the garden background colour before fading in. Picking up the poster and then tapping the bench
 * with it swaps the item for a painted one. Four letter panels each cycle through panelstrs; when
 * their labels match answers, a timed chain closes the up screens, swaps the fence objects and
 * starts the clear sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager16 : BaseGameManager
{
	#region 予め入れる要素

	[SerializeField, Header("屋上庭園の注意書きリスト"), ReadOnly]
	private List<GameObject> posters = new List<GameObject>();

	[SerializeField, Header("入力用ラベルリスト"), ReadOnly]
	private List<UILabel> panellabels = new List<UILabel>();

	[SerializeField, Header("文字列リスト"), ReadOnly]
	private List<string> panelstrs = new List<string>(){"あ", "い","き","す","て","ふ","ん","げ"};

	[SerializeField, Header("文字列解除リスト"), ReadOnly]
	private List<string> answers = new List<string>(){"ふ", "き","あ","げ"};

	[SerializeField, Header("柵を開けるパネルの初期値"), ReadOnly]
	private List<int> panelcounts = new List<int>();

	[SerializeField, Header("開かない用柵リスト"), ReadOnly]
	private List<GameObject> faceups = new List<GameObject>();
	[SerializeField, Header("表示される用柵リスト"), ReadOnly]
	private List<GameObject> facedowns = new List<GameObject>();
	[SerializeField, Header("ペンキ塗り後の屋上庭園の注意書き(アップ)"), ReadOnly]
	private GameObject poster_paint;
	[SerializeField, Header("ペンキ塗り後の屋上庭園の注意書きを使用して消す(アップ)"), ReadOnly]
	private GameObject upposter;

	#endregion

	/// <summary>CacheCache
	[ContextMenu("Cache")]
	new void Cache()
	{
		base.Cache();
	}

	/// <summary>初期化
	protected override IEnumerator Init()
	{
		// 家の屋内ステージ
		GetStageGroup.SetLocation("家");
		// 開始屋上庭園からスタート
		GetStageGroup.ActiveStage("屋上庭園");
		
		// 屋上庭園の注意書きのオブジェクト取得とアップオブジェクトの取得
		this.posters.Add(StageGroup.GetStageObject("屋上庭園の注意書き(オブジェ)"));
		this.posters.Add(StageGroup.GetStageObject("屋上庭園の注意書き(ズーム)"));
		this.poster_paint = UpScreenGroup.GetUpObject("注意書きにペンキ(アップ)");

		// Panels are fetched as 01 to 04 through the "d2" format, and each gets a starting count
		// of 0. A label is added only when the panel has one, so Check's index reaches the
		// matching label only if all four are found.
		for(var i = 1; i <= 4 ; i++)
		{
			var upobjtag = "柵のパネル(アップ)" + i.ToString("d2");
			var upobj = UpScreenGroup.GetUpObject(upobjtag);
			var label = upobj.GetComponentInChildren<UILabel>();
			this.panelcounts.Add(0);
			if(label != null)
			{
				this.panellabels.Add(label);
			}
		}	

		faceups.Add(StageGroup.GetStageObject("屋上庭園の柵左(ズーム)01"));
		faceups.Add(StageGroup.GetStageObject("屋上庭園の柵右(ズーム)01"));
		facedowns.Add(StageGroup.GetStageObject("屋上庭園の柵左(ズーム)02"));
		facedowns.Add(StageGroup.GetStageObject("屋上庭園の柵右(ズーム)02"));
		this.upposter = UpScreenGroup.GetUpObject("アイテム注意書き(アップ)");
		yield return null;
	}
	/// <summary>フェードインコルーチン
	protected override IEnumerator IFade ()
	{
		GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
		GetStageGroup.IsObjColl = true;
		this.camera3d.BackGroundColor = garden_color;
		yield return StartCoroutine(base.IFade());
		if(Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.BannerShow("上段バナー");
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.IconShow(new string[]{"アイテムアイコン"});
		}
		StartCoroutine(IEventStrat());
	}
	/// <summary>イベント開始
	private IEnumerator IEventStrat()
	{
		yield return null;
		yield return StartCoroutine(GetStageTextSend("開始"));
	}
	/// <summary>ステージクリア
	private IEnumerator IStageClear()
	{
		GetTextWindow.IsClear = true;
		GetStageGroup.IsForeverObjColl = true;
		GetTextWindow.IsCloseSound = false;
		GetTextWindow.IsUICollid = true;
		var clip = AudioController.Play("拍手");
		yield return new WaitForSeconds(clip.clipLength);
		var data = GetStageText.GetText("拍手が終わった後");
		data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;
		
		yield return StartCoroutine(GetStageTextSend(data));
		GetTextWindow.IsUICollid = true;
		
		GetStageClear.EventStart();
	}
	/// <summary>テキスト等設定
	protected override void SetText()
	{
	}
	public override void OnStageMoveed()
	{
		base.OnStageMoveed();
		// Location is matched by substring in this order: garden, then underground, otherwise the
		// indoor colour.
		if(GetStageGroup.Location.Contains("屋上庭園") == true)
		{
			this.camera3d.BackGroundColor = garden_color;
			return;
		}
		if(GetStageGroup.Location.Contains("地下") == true)
		{
			this.camera3d.BackGroundColor = underground_color;
			return;
		}
		this.camera3d.BackGroundColor = indoor_color;
	}
	public override void ItemUpScreen(ItemBox itembox)
	{
		base.ItemUpScreen(itembox);
	}
	/// <summary>注意書き
	public void St16_OnPoster()
	{
		GetUpScreen.OnUpScreen("ItemPoster");
	}

	/// <summary>注意書きアイテム
	public void St16_OnItemPoster()
	{
		// アップのコライダーを消す
		MyExtention.Collider2DEnable(upposter, false);
		posters.ForEach(obj => obj.SetActive(false));
		GetItem.OnItemGet("item(caution)", "ItemPoster", true);
		GetUpScreen.AllUpScreenClose();
		AddToStartStageTextSend("注意書きの隅をタップ");
	}
	/// <summary>ベンチ
	public override void OnGardenBench()
	{
		// Without the caution item the bench keeps its base behaviour. With it, the painted poster
		// is shown and the item is replaced by "item(caution)2", which reuses the ItemPoster up
		// screen.
		if(Session.GetBoolean("item(caution)", false) == false)
		{
			base.OnGardenBench();
			return;
		}
		// ペンキを塗る
		this.poster_paint.SetActive(true);
		// 注意書きアイテムを使用アイテムへ
		GetItem.ItemUsed("item(caution)");
		GetItem.OnItemGet("item(caution)2", "ItemPoster", true);
		// 完成した注意書きのトークを挟む
		GetUpScreen.OnUpScreen("ItemPoster");
		AddToStartStageTextSend("注意書きをベンチにつける");
	}

	/// <summary>柵01
	public void St16_OnUpFacePanel01()
	{
		Check(0);
	}
	/// <summary>柵02
	public void St16_OnUpFacePanel02()
	{
		Check(1);
	}
	/// <summary>柵03
	public void St16_OnUpFacePanel03()
	{
		Check(2);
	}
	/// <summary>柵04
	public void St16_OnUpFacePanel04()
	{
		Check(3);
	}
	/// <summary>判定
	private void Check(int index)
	{
		var count = this.panelcounts[index];
		// Counts cycle 0 to 7 over the eight strings and wrap to 0; from 0, the first press shows
		// "い". Reaching answers takes five presses on panel 01, two on 02, eight on 03 (a full
		// wrap back to "あ") and seven on 04.
		count = count < this.panelstrs.Count - 1 ? count + 1 : 0;
		this.panelcounts[index] = count;
		this.panellabels[index].text = this.panelstrs[count];
		
		// The match is judged on the labels' displayed text, not on the counts.
		var labels = new List<string>();
		this.panellabels.ForEach(label => labels.Add(label.text));
		AudioController.Play("push");
		if(MyExtention.ListEqual(labels, answers))
		{
			// The push sound started above is stopped, so only the unlock sound plays.
			AudioController.Stop("push");
			AudioController.Play("unlock");
			GetTextWindow.IsZoomClosePrior = true;
			GetTextWindow.IsUICollid = true;
			GetStageGroup.IsObjColl = true;
			// Timed chain: 0.5 s after the match the up screens close. 0.25 s later the closed
			// fence objects hide and the open ones show, and 0.25 s after that the open ones hide
			// too and the clear sequence starts, about one second in all.
			CoroutineCommon.CallWaitForSeconds(0.5f, () => 
			{
				GetUpScreen.AllUpScreenClose();
				CoroutineCommon.CallWaitForSeconds(0.25f, () => 
				{
					this.faceups.ForEach(obj => obj.SetActive(false));
					this.facedowns.ForEach(obj => obj.SetActive(true));
					CoroutineCommon.CallWaitForSeconds(0.25f, () => 
					{
						this.facedowns.ForEach(obj => obj.SetActive(false));
						StartCoroutine(IStageClear());
					});
				});
			});
		}
	}

	/// <summary>柵の切り替え終了時
	public void FaceMoveFinish()
	{		
		// Starts the same clear sequence that the timed chain in Check starts.
		StartCoroutine(IStageClear());
	}
}
