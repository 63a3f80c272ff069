/*
 * Runs a fountain stage. Init caches the fountain animator, the valve and cover tweens and four
 * digit panels, and registers ValveRoteFinish to run when the valve tween finishes. Setting the
 * panels to answers sets the Session unlock flag and slides the cover open. Tapping the valve then
 * blocks input and turns the valve, and its finish callback closes the up screens, plays the
 * fountain animation and starts the clear sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager17 : BaseGameManager
{
	#region 予め入れる要素
	
	[Header("バルブ蓋")]
	private TweenPosition valvecover = null;
	[SerializeField, Header("バルブ")]
	private TweenRotation valve = null;
	[SerializeField, Header("噴水のアニメーション")]
	private Animator fountain = null;

	[SerializeField, Header("入力用ラベルリスト"), ReadOnly]
	private List<UILabel> panellabels = new List<UILabel>();

	[SerializeField, Header("文字列リスト"), ReadOnly]
	private List<string> panelstrs = new List<string>(){"0", "1","2","3","4","5","6","7","8","9"};

	[SerializeField, Header("文字列解除リスト"), ReadOnly]
	private List<string> answers = new List<string>(){"4", "1","0","9"};

	[SerializeField, Header("噴水を開けるパネルの初期値"), ReadOnly]
	private List<int> panelcounts = new List<int>();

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

		//噴水のアニメーション
		fountain = StageGroup.GetStageObject("噴水アニメーション(ズーム)").GetComponent<Animator>();
		// 噴水のバルブと終了時のイベント登録
		valve = UpScreenGroup.GetUpObject("噴水のバルブ(アップ)").GetComponent<TweenRotation>();
		// This registration is what links the valve turn started in St17_OnUpValve to the fountain
		// sequence.
		valve.SetOnFinished(ValveRoteFinish);
		// 噴水のバルブカバー
		valvecover = UpScreenGroup.GetUpObject("噴水のバルブカバー(アップ)").GetComponent<TweenPosition>();
		for(var i = 1; i <= 4 ; i++)
		{
			var upobjtag = "噴水のパネル(アップ)" + i.ToString("d2");
			var upobj = UpScreenGroup.GetUpObject(upobjtag);
			var label = upobj.GetComponentInChildren<UILabel>();
			// Panels start at count 1, not 0, so the first press on a panel shows "2".
			this.panelcounts.Add(1);
			if(label != null)
			{
				this.panellabels.Add(label);
			}
		}	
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
		// Waits the applause clip's full length before the follow-up text; that text's first line
		// sets IsZoomClosePrior as it starts.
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
	/// <summary>バルブ蓋クリック
	public void St17_OnValvePabel()
	{
		GetUpScreen.OnUpScreen("ValveCover");
	}

	/// <summary>パネル01
	public void St17_OnUpValvePanel01()
	{
		Check(0);
	}
	/// <summary>パネル02
	public void St17_OnUpValvePanel02()
	{
		Check(1);
	}
	/// <summary>パネル03
	public void St17_OnUpValvePanel03()
	{
		Check(2);
	}
	/// <summary>パネル04
	public void St17_OnUpValvePanel04()
	{
		Check(3);
	}
	/// <summary>判定
	private void Check(int index)
	{
		// Once unlocked, presses are ignored, so the panels stay on the solved digits.
		if(Session.GetBoolean("解錠", false) == true)  return;

		var count = this.panelcounts[index];
		// Counts run 0 to 9 and wrap. From the starting 1, reaching "4" takes three presses, "9"
		// eight, "0" nine and "1" ten (a full turn).
		count = count < this.panelstrs.Count - 1 ? count + 1 : 0;
		this.panelcounts[index] = count;
		this.panellabels[index].text = this.panelstrs[count];
		
		var labels = new List<string>();
		this.panellabels.ForEach(label => labels.Add(label.text));
		AudioController.Play("push");
		if(MyExtention.ListEqual(labels, answers))
		{
			AudioController.Stop("push");
			AudioController.Play("unlock");
			// The flag is set before the cover tween plays, so presses that arrive while the cover
			// slides are already ignored.
			Session.SetBoolean("解錠", true);
			this.valvecover.PlayForward();
			
			AddToStartStageTextSend("蓋の入力装置に正しく入力");
		}
	}

	/// <summary>バルブクリック
	public void St17_OnUpValve()
	{
		AudioController.Play("polish");
		GetTextWindow.IsZoomClosePrior = true;
		GetTextWindow.IsUICollid = true;
		// Input is blocked permanently and closing is turned off before the turn; the up screens
		// are closed later by ISplashAnima rather than by the player.
		GetStageGroup.IsForeverObjColl = true;
		GetTextWindow.IsZoomCloseActive = false;
		GetUpScreen.IsCloseButton = false;
		this.valve.PlayForward();
	}

	/// <summary>バルブ回転終了
	public void ValveRoteFinish()
	{
		StartCoroutine(ISplashAnima());
	}
	/// <summary>アニメーション開始
	private IEnumerator ISplashAnima()
	{
		GetUpScreen.AllUpScreenClose();
		// Two 0.5 s waits: one after the up screens close and before the fountain appears, and one
		// after the animation starts and before the clear sequence.
		yield return new WaitForSeconds(0.5F);
		this.fountain.gameObject.SetActive(true);
		this.fountain.Play("St17専用アニメーション");
		yield return new WaitForSeconds(0.5F);
		StartCoroutine(IStageClear());
	}
}
