/*
 * Runs one house stage that starts in the play room. Init looks up the objects the puzzles need,
 * and IFade hides the bottom toolbar, fades in, shows ads and starts the opening text. Taps then
 * drive three paths: the chess board uses the king piece and raises the stairs, the radio knobs
 * and the shelf levers each keep their progress in fields, and the third and later StairsSound
 * calls start the clear sequence. The shelf handler and KeyCheck share the Session flag "解錠", so
 * once it is set the door skips the lever input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager15 : BaseGameManager
{
	#region 予め入れる要素

	[SerializeField, Header("階段")]
	private GameObject stairs = null;

	[SerializeField, Header("キング駒(複数)"), ReadOnly]
	private List<GameObject> kings = new List<GameObject>();

	[SerializeField, Header("キング取得用"), ReadOnly]
	private GameObject itemking = null;

	[SerializeField, Header("ラジオのつまみリスト"), ReadOnly]
	private List<Transform> radiobuttons = new List<Transform>();

	[SerializeField, Header("出来高リスト"), ReadOnly]
	private List<int> radiocounts = new List<int>(){ 0, 0, 0};

	[SerializeField, Header("ラジオの正解リスト"), ReadOnly]
	private List<int> radio_answers = new List<int>(){ 4, 1, 7 };

	[SerializeField, Header("テレビ棚の階段裏用オブジェクト"), ReadOnly]
	private GameObject stairsback = null;

	[SerializeField, Header("空きゲージ")]
	private string keycount = string.Empty;
	[SerializeField, Header("入力値１"), ReadOnly]
	private string keyanswer1 = "JUNIJI";
 	[SerializeField, Header("入力値２"), ReadOnly]
	private string keyanswer2 = "JYUNIJI";
	[SerializeField, Header("テレビ棚の入力時オブジェクト"), ReadOnly]
	private List<GameObject> tvshelfs = new List<GameObject>();

	/// <summary>
	/// Counts StairsSound calls; only the third and later ones end the stage.
	/// </summary>
	private int eventcount;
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
		// 開始遊戯室からスタート
		GetStageGroup.ActiveStage("遊戯室");
		// テレビ棚の階段アニメーション
		this.stairs = StageGroup.GetStageObject("遊戯室の階段アニメーション");
		// テレビ棚裏のヒント用アップの取得
		var hinttag = "St" + (GameExtention.SceneManager.NowSceneID + 1) + "_階段裏ヒント(アップ)";
		// The tag is built from the current scene id plus one, so scene id 14 looks up
		// "St15_階段裏ヒント(アップ)"; the object is activated right away.
		this.stairsback = UpScreenGroup.GetUpObject(hinttag);
		this.stairsback.SetActive(true);
		// ステージのキング駒(オブジェ)とキング駒(ズーム)取得
		this.kings.Add(StageGroup.GetStageObject("キング駒(オブジェ)"));
		this.kings.Add(StageGroup.GetStageObject("キング駒(ズーム)"));
		// アイテムキング駒(ズーム)取得
		this.itemking = StageGroup.GetStageObject("アイテムキング駒(ズーム)");
		// ラジオのつまみをリストに入れる
		this.radiobuttons.Add(UpScreenGroup.GetUpTransfom("ラジオのつまみ(アップ)01"));
		// With the knob added just above, these fill indexes 0 to 2 in the order 01, 02, 03, which
		// are the indexes St15_RadioButton01 to 03 pass to Check.
		this.radiobuttons.Add(UpScreenGroup.GetUpTransfom("ラジオのつまみ(アップ)02"));
		this.radiobuttons.Add(UpScreenGroup.GetUpTransfom("ラジオのつまみ(アップ)03"));
		yield return null;
	}
	/// <summary>フェードインコルーチン
	protected override IEnumerator IFade ()
	{
		GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
		GetStageGroup.IsObjColl = true;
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
		// Indexes the first line, so the text "拍手が終わった後" must hold at least one line;
		// IsZoomClosePrior is set when that line starts.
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
	}
	public override void ItemUpScreen(ItemBox itembox)
	{
		base.ItemUpScreen(itembox);
	}


	/// <summary>チェス盤が起動した場合
	public override void OnPlayRoomChessBord()
	{
		if (Session.GetBoolean("item(king)", false) == false)
		{
			base.OnPlayRoomChessBord();
			return;
		}
		GetTextWindow.IsClear = true;
		GetTextWindow.IsUICollid = true;
		GetStageGroup.IsForeverObjColl = true;
		// キングの駒を使用した扱いにする
		GetItem.ItemUsed("item(king)");
		// Chained delays: the zoom screens close only after the unlock clip has played its full
		// length, and the stairs appear 0.5 seconds after that.
		var clip = AudioController.Play("unlock");
		// Both king objects are shown before the waits start, so the piece is visible while the
		// unlock sound plays.
		this.kings.ForEach(obj => obj.SetActive(true));
		// ロック解除音を待って、
		CoroutineCommon.CallWaitForSeconds(clip.clipLength , () => 
		{
			// 箱を非表示にして元のアップ
			GetZoomScreen.AllScreenDisable();
			// 少し待ってから階段を出す
			CoroutineCommon.CallWaitForSeconds(0.5F, () => 
			{
				// 階段を出現
				stairs.SetActive(true);
			});
		});
	}
	/// <summary>階段出現
	public override void StairsSound()
	{
		this.eventcount++;
		// Example: calls 1 and 2 play the base stairs behaviour; call 3 starts IStageClear.
		if (this.eventcount <= 2)
		{
			base.StairsSound();
			return;
		}
		StartCoroutine(IStageClear());
	}

	public override void OnPlayRoomStairsBack()
	{
		if(Session.GetBoolean("階段裏ヒント", false) == false)
		{
			Session.SetBoolean("階段裏ヒント", true);
		}
		base.OnPlayRoomStairsBack();
	}

	/// <summary>アイテムのキング駒を取得
	public void St15_OnUpItemKing()
	{
		itemking.SetActive(false);
		GetItem.OnItemGet("item(king)", "ItemKing", true);
		GetUpScreen.SelectUpScreenClose(string.Empty);
		GetUpScreen.OnUpScreen("ItemKing");
		AddToStartStageTextSend("キングの駒をタップ");
	}

	/// <summary>ラジオつまみ01
	public void St15_RadioButton01()
	{
		Check(0);
	}
	/// <summary>ラジオつまみ02
	public void St15_RadioButton02()
	{
		Check(1);
	}
	/// <summary>ラジオつまみ03
	public void St15_RadioButton03()
	{
		Check(2);
	}
	/// <summary>判定
	private void Check(int index)
	{
		// ボタンを押したら指定した場所のつまみを回す
		var count = radiocounts[index] < 7 ? radiocounts[index] + 1 : 0;
		// Each knob has eight positions, 0 to 7, and the count wraps from 7 back to 0.
		radiocounts[index] = count;
		// Every press turns the knob a further 45 degrees, so eight presses make a full 360-degree
		// turn and the angle stays in step with the wrapping count.
		var z = this.radiobuttons[index].localRotation.eulerAngles.z - 45;
		this.radiobuttons[index].localRotation = Quaternion.Euler(0,0,z);
		// ラジオのリストが全て正解ならラジオ音を鳴らしてトークを変化させる
		if(MyExtention.ListEqual(radiocounts, radio_answers))
		{
			// Reached only when all three counts equal radio_answers; from all zeros that takes
			// four presses on knob 01, one on 02 and seven on 03. The test runs on every press, so
			// one more press leaves the matched state.
			AudioController.Play("radio");
			AddToStartStageTextSend("書斎のラジオのつまみを正しく合わせる");
			return;
		}
		AudioController.Play("push");
	}

	/// <summary>書斎のテレビ棚を開く
	public override void OnStudyRoomTVShelfDoor(GameObject defaultobj, GameObject obj)
	{
		if(this.tvshelfs.Count == 0)
		{
			this.tvshelfs.Add(defaultobj);
			this.tvshelfs.Add(obj);
		}
		// The lever buffer is emptied each time the door is opened, so an unfinished entry does
		// not carry over.
		keycount = string.Empty;
		if (Session.GetBoolean("解錠", false) == false)
		{
			GetUpScreen.OnUpScreen("StudyRoomTVShelfDoor");
			return;
		}
		ActiveChange(tvshelfs[0], tvshelfs[1]);
	}
	/// <summary>テレビ棚の開閉レバー下
	public override void OnUpTVShelfDoor01()
	{
		// Appends an empty string, so this lever only plays the push sound and never advances the
		// entry.
		KeyCheck(string.Empty);
	}
	/// <summary>テレビ棚の開閉レバー上
	public override void OnUpTVShelfDoor02()
	{
		KeyCheck("U");
	}
	/// <summary>テレビ棚の開閉レバー左
	public override void OnUpTVShelfDoor03()
	{
		KeyCheck("I");
	}
	/// <summary>テレビ棚の開閉レバー左
	public override void OnUpTVShelfDoor04()
	{
		KeyCheck("H");
	}
	/// <summary>テレビ棚の開閉レバー左
	public override void OnUpTVShelfDoor05()
	{
		KeyCheck("J");
	}
	/// <summary>テレビ棚の開閉レバーN
	public override void OnUpTVShelfDoorN()
	{
		KeyCheck("N");
	}
	/// <summary>テレビ棚の開閉レバーチェック
	private void KeyCheck(string moji)
	{
		var clear = false;
		keycount = keycount + moji;		
		// Only a buffer exactly as long as keyanswer1 (six letters) is judged; shorter ones play
		// the push sound and wait. Each press adds at most one letter and a wrong six-letter entry
		// is cleared, so the check is reached at exactly six.
		if(keycount.Length == keyanswer1.Length)
		{
			clear = keycount == keyanswer1;			
		}
		else
		{
			AudioController.Play("push");
			return;
		}
		if(clear == true)
		{
			// The flag is set first, so later door openings go straight to ActiveChange instead of
			// the input screen.
			Session.SetBoolean("解錠", true);
			GetUpScreen.AllUpScreenClose();

			ActiveChange(tvshelfs[0], tvshelfs[1]);
			AddToStartCommonTextSend("正解のようだ");
		}
		else
		{
			keycount = string.Empty;
			AddToStartCommonTextSend("違うようだ");
		}
	}
}
