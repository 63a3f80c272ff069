/*
 * Runs the secret stage: Init collects the stage objects and registers every tween,
 * animation-event and padlock callback, and the public and override handlers then move the player
 * through the puzzles. A fixed piano sequence brings the parrot back. The feather becomes a needle
 * for the record player, and the spring winds the music box. The padlock code frees the valve, and
 * turning the valve sets the clear flag. Puzzle progress is shared through Session booleans, while
 * clear and survey flags are kept in PlayerPrefs. Entering the observatory after the clear starts
 * a chain of finish callbacks (ending screen, black fade, epilogue chat, "To Be Continued...")
 * that ends in two end taps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameExtention;
using MyClassLibrary;
using ActTransmission;

// ================================================================================
// シークレット
// ================================================================================
public class GameManager25 : BaseGameManager
{
	//エンディング後期
	[SerializeField] private EndingObj ending;
	/// <summary>
	/// Epilogue chat animator; its animation event calls ChatAnimaFinish, which re-enables the end
	/// tap.
	/// </summary>
	[SerializeField] private Animator chat;
	[SerializeField] private GameObject chatbody;
	/// <summary>
	/// Its finish runs BlackFadeFinish, which hides the banners and starts the epilogue.
	/// </summary>
	[SerializeField] private TweenAlpha blackfade;

	//オルゴール
	BaseUGShelf padlock;
	/// <summary>
	/// Rotation tween on the zoom-view valve, played when the solved padlock is tapped again; its
	/// finish sets the clear flag.
	/// </summary>
	TweenRotation valve;
	/// <summary>
	/// For these paired lists, index 0 is the object view and index 1 the zoom view; Init relies on
	/// that order when it takes the tween from valves[1].
	/// </summary>
	List<GameObject> valves = new List<GameObject>();
	List<GameObject> chainvalves = new List<GameObject>();
	List<GameObject> items = new List<GameObject>();
	/// <summary>
	/// Code that the padlock's answer list must match, entry for entry, before the chain comes off.
	/// </summary>
	List<string> answers = new List<string>{ "5", "9", "6", "3" };
	/// <summary>
	/// Index 0 winds the spring and index 1 unwinds it in a loop; Init adds them in that order and
	/// the handlers address them by index.
	/// </summary>
	List<TweenRotation> tweensprings = new List<TweenRotation>();
	GameObject zoom_spring;
	GameObject up_spring;

	//ピアノ
	string keybord;
	/// <summary>
	/// Piano sequence, one character per key, that Check compares with the keys typed so far; it
	/// has twelve characters, so a wrong sequence is only rejected on the twelfth key.
	/// </summary>
	string answer = "ドドレミミフフソララシシ";

	//ゼンマイオルゴール
	Animator musicbox;

	//蓄音機
	Animator recordplayer;

	//噴水
	List<GameObject> parrots = new List<GameObject>();
	List<GameObject> animasplashs = new List<GameObject>();
	List<GameObject> newsplashs = new List<GameObject>();

	/// <summary>
	/// Counts record player animation events; each count maps to one note, and the eighth event
	/// resets it.
	/// </summary>
	int recordcount;
	/// <summary>
	/// Counts music box animation events the same way; the sixth event resets it and stops the
	/// unwinding tween.
	/// </summary>
	int soundcount;

	//質問済み
	bool isquestion;

	//---------------------------------
	// リセット
	//---------------------------------
	[ContextMenu("Cache")]
    void Cache() { base.Cache(); }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override IEnumerator Init()
    {
		//場所
		GetStageGroup.SetLocation("家");

		//ステージ
		GetStageGroup.ActiveStage("屋上庭園");

		//オウムアイテム
		items.Add(StageGroup.GetStageObject("鳥の羽根(オブジェ)"));
		items.Add(StageGroup.GetStageObject("ぜんまい(オブジェ)"));
		animasplashs.Add(StageGroup.GetStageObject("噴水アニメーション(オブジェ)"));
		animasplashs.Add(StageGroup.GetStageObject("噴水アニメーション(ズーム)"));
		newsplashs.Add(StageGroup.GetStageObject("ハイスプラッシュ(オブジェ)"));
		newsplashs.Add(StageGroup.GetStageObject("ハイスプラッシュ(ズーム)"));
		parrots.Add(StageGroup.GetStageObject("St25オウム(オブジェ)"));
		parrots.Add(StageGroup.GetStageObject("St25オウム(ズーム)"));

		//オーブオブジェ
		chainvalves.Add(StageGroup.GetStageObject("地下室の鎖付きバルブ(オブジェ)"));
		chainvalves.Add(StageGroup.GetStageObject("地下室の鎖付きバルブ(ズーム)"));
		valves.Add(StageGroup.GetStageObject("地下室のバルブ(オブジェ)"));
		valves.Add(StageGroup.GetStageObject("地下室のバルブ(ズーム)"));
		// Only the zoom-view valve animates, and its finish is the point where the stage counts as
		// cleared.
		valve = valves[1].GetComponent<TweenRotation>();
		valve.SetOnFinished(ValveTweenFinish);

		//南京錠
		padlock = UpScreenGroup.GetUpScreenObj("UnderGroundPadlock").GetComponent<BaseUGShelf>();
		// The padlock calls the parameterless Check after input, so the code is compared on each
		// entry.
		padlock.SetCheck(Check);

		//オルゴールのゼンマイ
		zoom_spring = StageGroup.GetStageObject("オルゴールのゼンマイ(ズーム)");
		up_spring = UpScreenGroup.GetUpObject("オルゴールのゼンマイ(アップ)");
		TweenRotation tween1 = up_spring.AddComponent<TweenRotation>();
		// Winding tween from 0 to -720 degrees on Z; when it finishes, TweenSpringFinish1 hands
		// over to the unwinding tween.
		tween1.TweenInit(2, TweenSpringFinish1);
		tween1.from = Vector3.zero;
		tween1.to = Vector3.back * 720;
		tweensprings.Add(tween1);
		TweenRotation tween2 = up_spring.AddComponent<TweenRotation>();
		tween2.TweenInit(5, TweenSpringFinish2);
		// Starts where the winding tween ends, so the spring does not jump at the handover.
		tween2.from = tweensprings[0].to;
		tween2.to = Vector3.zero;
		tween2.style = UITweener.Style.Loop;
		tweensprings.Add(tween2);

		//書斎のゼンマイオルゴール
		musicbox = UpScreenGroup.GetUpObject("書斎のオルゴール(アップ)").GetComponent<Animator>();
		// Each animation event of the music box plays the next note through MusicSound.
		musicbox.GetComponent<AddEventDelegate>().AddEvent(MusicSound);

		//ゲスト部屋の蓄音機
		recordplayer = UpScreenGroup.GetUpScreenObj("GuestRoomRecordPlayer").GetComponent<Animator>();
		// Record player animation events drive RecordSound, one note per event.
		recordplayer.GetComponent<AddEventDelegate>().AddEvent(RecordSound);

		//エンディングスクリーンフィネッシュ---------------ここから
		ending.viewscreen.SetOnFinished(() => { StartCoroutine(ITalkStart()); });
		//------------------------------------------------------------------------
		//ブラックフェードフィネッシュ---------------------ここから
		blackfade.SetOnFinished(BlackFadeFinish);
		//------------------------------------------------------------------------
		//チャットアニメーター終了-------------------------ここから
		chat.GetComponent<AddEventDelegate>().AddEvent(ChatAnimaFinish);
		//------------------------------------------------------------------------

		//質問
		isquestion = PlayerPrefs.GetInt("最後の質問2", 0) == 1;

		yield return null;
    }

    /// <summary>
    /// 途中始めからの処理
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator IFade()
    {
        //ツールバー非表示
        GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);

        //オブジェクトコリジョン
        GetStageGroup.IsObjColl = true;

		//背景色
		camera3d.BackGroundColor = garden_color;

		//基底フェードアウト
		yield return StartCoroutine(base.IFade());

		//バナー
		if (AdManager.Instance != null)
		{
			AdManager.Instance.BannerShow("上段バナー");
			AdManager.Instance.BannerShow("下段バナー");
			AdManager.Instance.IconShow("アイテムアイコン");
		}

		//イベントスタート
		StartCoroutine(IEventStrat());
    }

	/// <summary>
	/// Shows the opening stage text one frame after the fade has finished.
	/// </summary>
	IEnumerator IEventStrat()
	{
		yield return null;

		//ステージテキスト
		yield return StartCoroutine(GetStageTextSend("開始", 0.02F, true, true));
	}

	//ステージクリア時呼び出し
	IEnumerator IStageClear()
	{
		//テキストウィンドウ活性化
		GetTextWindow.IsClear = true;

		//オブジェクトコリジョン
		GetStageGroup.IsForeverObjColl = true;

		//テキストウィンドウ閉じるSEだめ
		GetTextWindow.IsCloseSound = false;

		//（終了）金芽ぜんまいを手に入れた
		List<TextData.Data.Content.Line> data = GetStageText.GetText("（終了）金芽ぜんまいを手に入れた");
		// Raises IsZoomClosePrior as soon as the first line starts to display.
		data[0].LinestartAction = () => { GetTextWindow.IsZoomClosePrior = true; };
		yield return StartCoroutine(GetStageTextSend(data, 0.02F, true, true));

		//テキストウィンドウ閉じる無視
		GetTextWindow.IsUICollid = true;

		//拍手
		AudioObject clip = AudioController.Play("拍手");
		// Waits for the full applause clip before the follow-up text.
		yield return new WaitForSeconds(clip.clipLength);

		//拍手が終わった後
		data = GetStageText.GetText("拍手が終わった後");
		data[0].LinestartAction = () => { GetTextWindow.IsZoomClosePrior = true; };
		yield return StartCoroutine(GetStageTextSend(data, 0.02F, true, true));

		//テキストウィンドウ閉じる無視
		GetTextWindow.IsUICollid = true;

		//ステージクリア
		GetStageClear.EventStart();
	}

	//----------------------------------------------------------------
	// ステージテキスト
	//----------------------------------------------------------------
	protected override void SetText()
	{
	}

	//----------------------------------
	// ステージ移動
	//----------------------------------
	public override void OnStageMoveed()
	{
		base.OnStageMoveed();

		//場所
		if (GetStageGroup.Location.Contains("屋上庭園"))
		{
			//背景色
			camera3d.BackGroundColor = garden_color;
		}
		else if (GetStageGroup.Location.Contains("地下室"))
		{
			//背景色
			camera3d.BackGroundColor = underground_color;
		}
		else if (GetStageGroup.Location.Contains("展望台"))
		{
			//クリア判定
			if (Session.GetBoolean("クリア"))
			{
				//テキストウィンドウ活性化
				GetTextWindow.IsClear = true;

				//オブジェクトコリジョン
				GetStageGroup.IsForeverObjColl = true;

				//ツールバー非表示
				GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.All);
				// The side arrows are switched off as well, on top of hiding every toolbar, for
				// the rest of the ending.
				GetUI.GetToolBar.GetBottom.IsLeftArrowActive = false;
				GetUI.GetToolBar.GetBottom.IsRightArrowActive = false;

				//クリアログ送信
				ActTransmission.PostData post = new ActTransmission.PostData("clearstage", SceneManager.NowSceneID + 1);
				// Reports the clear; the stage number sent is the current scene ID plus one.
				StartCoroutine(DataTransmission.LogToServer(false, post));

				// Records the clear once; the stage select screen builds a key of the same form to
				// show the clear mark.
				if (PlayerPrefs.GetInt("ステージ25_クリア", 0) == 0)
				{
					//ステージクリア記録
					PlayerPrefs.SetInt("ステージ25_クリア", 1);
				}
				
				// Starts the ending chain: ending screen, then ITalkStart, black fade,
				// BlackFadeFinish and IEpilogue.
				StartCoroutine(IEndingStart());
			}
		}
		else
		{
			//背景色
			camera3d.BackGroundColor = indoor_color;
		}
	}

	//アイテムアップスクリーン時に呼ばれる
	public override void ItemUpScreen(ItemBox itembox)
	{
		base.ItemUpScreen(itembox);
	}

	//ズームクローズ時に呼ばれる
	public override void OnZoomClose()
	{
	}

	//アップスクリーンクローズ時に呼ばれる
	public override void OnUpClose(string upname)
	{
		//キー
		keybord = string.Empty;
	}

	//-------------------------------
	// アイテムアップスクリーン
	//-------------------------------

	//オウムの羽根アイテムに対してアップスクリーンで送る
	public void St25_OnItemFeather(GameObject obj)
	{
		//インベントリで使う
		obj.SetActive(false);
		// The feather goes into the inventory and its up screen opens at once.
		GetItem.OnItemGet("item(parrot_feather)", "ItemPrrotFeather");
		GetUpScreen.OnUpScreen("ItemPrrotFeather");

		//記録
		AddToStartStageTextSend("オウムの羽根をタップ", 0.02F, false, true);
	}

	//ぜんまいアイテムに対してアップスクリーンで送る
	public void St25_OnItemSpring(GameObject obj)
	{
		//記録
		obj.SetActive(false);
		GetItem.OnItemGet("item(spring)", "Spring");
		GetUpScreen.OnUpScreen("Spring");
		AddToStartStageTextSend("ぜんまいをタップ", 0.02F, false, true);
	}

	//中でアイテムアップスクリーン
	public void St25_OnUpItemFeather()
	{
		// The feather is used up and replaced by the needle that OnUpRecordPlayer later needs.
		GetItem.ItemUsed("item(parrot_feather)");

		//アップスクリーン表示
		GetItem.OnItemGet("item(needle)", "ItemFeatherNeedle");
		// Closes the open up screen before the needle's up screen opens.
		GetUpScreen.SelectUpScreenClose(string.Empty);
		GetUpScreen.OnUpScreen("ItemFeatherNeedle");

		//記録
		AddToStartStageTextSend("オウムの羽根の先端をタップ", 0.02F, false, true);
	}

	/// <summary>
	/// トゥイーン終わった後
	/// </summary>
	void TweenSpringFinish1()
	{
		// Winding is done: the winding tween is reset and disabled so it can replay from 0, and
		// the looping unwind starts. The music box animation follows half a second later, and its
		// events play the notes.
		tweensprings[0].ResetToBeginning();
		tweensprings[0].enabled = false;
		tweensprings[1].PlayForward();

		CoroutineCommon.CallWaitForSeconds(0.5F, () =>
		{
			musicbox.Play("St25アニメーション");
		});
	}

	void TweenSpringFinish2()
	{
	}

	/// <summary>
	/// 書斎の待機⇒ズームイン
	/// </summary>
	public override void OnStudyRoomMusicBox()
	{
		// Entering the music box zoom drops any half-finished playback (note counter, both tweens
		// and the playing flag), so the next wind starts from a clean state.
		soundcount = 0;
		tweensprings[0].ResetToBeginning();
		tweensprings[0].enabled = false;
		tweensprings[1].ResetToBeginning();
		tweensprings[1].enabled = false;
		Session.SetBoolean("オルゴール再生中", false);

		musicbox.Play("待機");

		base.OnStudyRoomMusicBox();
	}

	/// <summary>
	/// 書斎ーアップスクリーン：オルゴール
	/// </summary>
	public override void OnUpStudyRoomMusicBox()
	{
		// A first tap while holding the spring item fits it in both views; without the item the
		// base handling runs. Once the spring is fitted, a tap winds it unless a playback is
		// running.
		if (!up_spring.activeSelf)
		{
			if (Session.GetBoolean("item(spring)"))
			{
				//ぜんまいをはめる
				GetItem.ItemUsed("item(spring)");
				up_spring.SetActive(true);
				zoom_spring.SetActive(true);
			}
			else
			{
				base.OnUpStudyRoomMusicBox();
			}
		}
		else if (!Session.GetBoolean("オルゴール再生中"))
		{
			// Set before playing so that taps during playback are ignored until MusicSound clears
			// the flag.
			Session.SetBoolean("オルゴール再生中", true);
			AudioController.Play("spring");
			tweensprings[0].PlayForward();
		}
	}

	/// <summary>
	/// ゲスト部屋の待機⇒ズームイン
	/// </summary>
	public override void OnGuestRoomRecordPlayer()
	{
		// Same reset for the record player: the counter and the playing flag.
		recordcount = 0;
		Session.SetBoolean("レコード再生中", false);

		recordplayer.Play("待機");

		base.OnGuestRoomRecordPlayer();
	}

	/// <summary>
	/// ゲスト部屋ーアップスクリーン：レコード
	/// </summary>
	public override void OnUpRecordPlayer()
	{
		// A first tap while holding the needle fits it; after that, a tap plays the record unless
		// it is already playing.
		if (!Session.GetBoolean("針をつけた"))
		{
			if (Session.GetBoolean("item(needle)"))
			{
				//針をつける
				AudioController.Play("unlock");

				Session.SetBoolean("針をつけた", true);

				//アイテム削除
				GetItem.ItemUsed("item(needle)");

				AddToStartStageTextSend("蓄音器に針をセット", 0.02F, false, true);
			}
			else
			{
				base.OnUpRecordPlayer();
			}
		}
		else if (!Session.GetBoolean("レコード再生中"))
		{
			Session.SetBoolean("レコード再生中", true);
			recordplayer.Play("アニメーション");
		}
	}

	/// <summary>
	/// Events 1 to 7 play Fa Fa So Ra Ra Si Si. They call the base methods, which bypass this
	/// class's Check, so the record never adds to the typed piano sequence. Event 8 resets the
	/// counter and allows another play.
	/// </summary>
	void RecordSound()
	{
		recordcount++;

		if (recordcount == 1)
		{
			base.OnUpPianoKeyBoard_Fa();
		}
		else if (recordcount == 2)
		{
			base.OnUpPianoKeyBoard_Fa();
		}
		else if (recordcount == 3)
		{
			base.OnUpPianoKeyBoard_So();
		}
		else if (recordcount == 4)
		{
			base.OnUpPianoKeyBoard_Ra();
		}
		else if (recordcount == 5)
		{
			base.OnUpPianoKeyBoard_Ra();
		}
		else if (recordcount == 6)
		{
			base.OnUpPianoKeyBoard_Si();
		}
		else if (recordcount == 7)
		{
			base.OnUpPianoKeyBoard_Si();
		}
		else if (recordcount == 8)
		{
			recordcount = 0;
			Session.SetBoolean("レコード再生中", false);
		}
	}

	/// <summary>
	/// Events 1 to 5 play So So Re Si Si; event 6 stops the unwinding tween and clears the playing
	/// flag so the spring can be wound again.
	/// </summary>
	void MusicSound()
	{
		soundcount++;

		if (soundcount == 1)
		{
			AudioController.Play("music_box_so");
		}
		else if (soundcount == 2)
		{
			AudioController.Play("music_box_so");
		}
		else if (soundcount == 3)
		{
			AudioController.Play("music_box_re");
		}
		else if (soundcount == 4)
		{
			AudioController.Play("music_box_si");
		}
		else if (soundcount == 5)
		{
			AudioController.Play("music_box_si");
		}
		else if (soundcount == 6)
		{
			soundcount = 0;
			tweensprings[1].ResetToBeginning();
			tweensprings[1].enabled = false;
			Session.SetBoolean("オルゴール再生中", false);
		}
	}

	/// <summary>
	/// ピアノに触れた時
	/// </summary>
	public override void OnPlayRoomPiano()
	{
		// Opening the piano starts a fresh sequence.
		keybord = string.Empty;
		base.OnPlayRoomPiano();
	}

	//============================================================
	// ピアノ
	//============================================================
	public override void OnUpPianoKeyBoard_Do() => Check("ド", base.OnUpPianoKeyBoard_Do);
	public override void OnUpPianoKeyBoard_Re() => Check("レ", base.OnUpPianoKeyBoard_Re);
	public override void OnUpPianoKeyBoard_Mi() => Check("ミ", base.OnUpPianoKeyBoard_Mi);
	public override void OnUpPianoKeyBoard_Fa() => Check("フ", base.OnUpPianoKeyBoard_Fa);
	public override void OnUpPianoKeyBoard_So() => Check("ソ", base.OnUpPianoKeyBoard_So);
	public override void OnUpPianoKeyBoard_Ra() => Check("ラ", base.OnUpPianoKeyBoard_Ra);
	public override void OnUpPianoKeyBoard_Si() => Check("シ", base.OnUpPianoKeyBoard_Si);

	/// <summary>
	/// Appends the note. Below twelve notes, or once the parrot is back, the key plays normally. At
	/// twelve notes equal to answer, the parrots return and the twelfth key plays no normal note.
	/// Otherwise the error sound plays and the input clears; for example, ド twelve times fills the
	/// length but differs, so the input restarts empty.
	/// </summary>
	void Check(string sound, System.Action action)
	{
		//音
		keybord = PublicMethod.StringBuild(keybord, sound);

		//鍵の判定
		if (keybord.Length < answer.Length || Session.GetBoolean("オウム帰って来た"))
		{
			//通常の音
			action();
		}
		else if (keybord == answer)
		{
			// With this flag set, every later key falls into the normal-sound branch.
			Session.SetBoolean("オウム帰って来た", true);
			parrots.ForEach((obj) => obj.SetActive(true));

			//テキストウィンドウ閉じる無視
			GetTextWindow.IsUICollid = true;
			GetTextWindow.IsUpCloseActive = false;

			//オブジェクトコリジョン
			GetStageGroup.IsObjColl = true;

			// The follow-up text waits for the length of the takeoff clip.
			AudioObject clip = AudioController.Play("takeoff");
			CoroutineCommon.CallWaitForSeconds(clip.clipLength, () =>
			{
				AddToStartStageTextSend("羽ばたく音が終わったら", 0.02F, false, true);
			});
		}
		else
		{
			AudioController.Play("ng");
			keybord = string.Empty;
			AddToStartCommonTextSend("違うようだ", 0.02F, false, true);
		}
	}

	//============================================================
	// オルゴール
	//============================================================
	void Check()
	{
		// Runs on each padlock input; a mismatch does nothing, so the player can keep trying.
		if (padlock.GetAnswer.ListEqual(answers))
		{
			//アンロック
			AudioController.Play("unlock");

			//鎖を無くす
			chainvalves.ForEach((obj) => obj.SetActive(false));
			// Chained valves are hidden and free valves shown, in both views.
			valves.ForEach((obj) => obj.SetActive(true));

			//錠開ける
			padlock.IsAnswer = true;

			//記録
			AddToStartCommonTextSend("正解のようだ", 0.02F, false, true);
		}
	}

	//噴水オブジェ
	public override void OnGardenFountain(GameObject obj)
	{
		//クリア目前判定
		if (Session.GetBoolean("クリア目前"))
		{
			//テキスト
			AddToStartCommonTextSend("出ている噴水をタップ", 0.02F, false, true);
		}
		else
		{
			// Before the finale the base fountain handling runs; afterwards the fountain gives its
			// own text.
			base.OnGardenFountain(obj);
		}
	}

	//オルゴールの錠
	public override void OnUnderGroundPadlock()
	{
		//アップスクリーン表示
		if (!padlock.IsAnswer)
		{
			// An unsolved padlock opens its input screen; a solved one starts the finale instead.
			GetUpScreen.OnUpScreen("UnderGroundPadlock");
		}
		else
		{
			//テキストウィンドウ閉じる無視
			GetTextWindow.IsUICollid = true;
			GetTextWindow.IsZoomCloseActive = false;

			//オブジェクトコリジョン
			GetStageGroup.IsObjColl = true;

			//クリア目前判定
			Session.SetBoolean("クリア目前", true);

			ending.body.SetActive(true);

			items.ForEach((obj) => obj.SetActive(false));
			animasplashs.ForEach((obj) => obj.SetActive(false));
			newsplashs.ForEach((obj) => obj.SetActive(true));

			// The valve's collider is switched off before the turn; the tween's finish runs
			// ValveTweenFinish.
			valve.GetCollider2D().enabled = false;
			valve.PlayForward();
		}
	}

	//オウムのオブジェ
	public void St25_OnParrot()
	{
		//記録
		AddToStartStageTextSend("オウムをタップ", 0.02F, false, true);
	}

	//-------------------------------
	// バルブ
	//-------------------------------
	void ValveTweenFinish()
	{
		//クリア
		Session.SetBoolean("クリア", true);

		// With the clear flag set, moving to the observatory starts the ending in OnStageMoveed.
		AddToStartStageTextSend("バルブを回し終わった", 0.02F, false, true);
	}

	/// <summary>
	/// Short pause before the ending screen appears; its finish callback starts ITalkStart.
	/// </summary>
	IEnumerator IEndingStart()
	{
		yield return new WaitForSeconds(0.25F);
		ending.viewscreen.SetActive(true);
	}

	void BlackFadeFinish()
	{
		if (AdManager.Instance != null)
		{
			AdManager.Instance.BannerHide();
		}

		StartCoroutine(IEpilogue());
	}

	/// <summary>
	/// Shows the true-end text, then activates the black fade, whose finish calls BlackFadeFinish.
	/// </summary>
	IEnumerator ITalkStart()
	{
		yield return new WaitForSeconds(0.25F);

		yield return AddToStartCommonTextSend("トゥルーエンド", 0.02F, false, true);

		yield return new WaitForSeconds(0.25F);

		blackfade.SetActive(true);
	}

	/// <summary>
	/// After the epilogue text, the chat is shown and its animation played; the animation event
	/// calls ChatAnimaFinish.
	/// </summary>
	IEnumerator IEpilogue()
	{
		yield return new WaitForSeconds(0.5F);

		yield return AddToStartCommonTextSend("エピローグ", 0.02F, false, true);

		chatbody.SetActive(true);

		chat.Play("アニメーション");
	}

	//-------------------------------
	// アニメーションフィネッシュ
	//-------------------------------
	void ChatAnimaFinish()
	{
		// The end tap is enabled one frame after the chat animation event; OnChatEndTap then takes
		// the first tap.
		CoroutineCommon.CallWaitForOneFrame(() => endtap.enabled = true);
	}

	//-------------------------------
	// ブラックフェードフィネッシュ
	//-------------------------------
	public void BlackTweenFinish1() => StartCoroutine(ILast());

	[SerializeField] TweenAlpha blackfade1;
	[SerializeField] UILabel tobe_label;
	string tobe = "To Be Continued...";

	/// <summary>
	/// Types "To Be Continued..." one character per 0.025 seconds onto the label's existing text;
	/// its 18 characters take at least 0.45 seconds, then the end tap is enabled for the second
	/// tap.
	/// </summary>
	IEnumerator ILast()
	{
		for (int i = 0; i < tobe.Length; i++)
		{
			tobe_label.text = PublicMethod.StringBuild(tobe_label.text, tobe[i].ToString());
			yield return new WaitForSeconds(0.025F);
		}

		yield return null;
		endtap.enabled = true;
	}

	//-------------------------------
	// エンド
	//-------------------------------
	[SerializeField] Collider2D endtap;
	/// <summary>
	/// Number of end taps taken: the first starts blackfade1, and the second goes to OnToBeEndTap.
	/// </summary>
	int _count;

	public void OnChatEndTap()
	{
		// Disabled on every tap and re-enabled by ChatAnimaFinish or ILast, so the taps are taken
		// one step at a time.
		endtap.enabled = false;
		_count++;

		if (_count == 1)
		{
			blackfade1.SetActive(true);
			blackfade1.ResetToBeginning();
			blackfade1.Play();
		}
		else if (_count == 2)
		{
			OnToBeEndTap();
		}
	}

	/// <summary>
	/// Shows the survey once per install, otherwise goes straight to the title. The flag is saved
	/// before the dialog opens; yes leads to ReviewPlease and no to ReportPlease.
	/// </summary>
	public void OnToBeEndTap()
	{
		//ゲームクリア
		if (!isquestion)
		{
			PlayerPrefs.SetInt("最後の質問2", 1);

			AppliExtention.NativeToast.Dialog("アンケート", "最後まで遊んで頂き\nありがとうございます。\n続編があればプレイしたいですか？", "はい", "もういい");
			AppliExtention.NativeToast.SetDialogEvent(ReviewPlease, ReportPlease);
		}
		else
		{
			CameraFade.Trans(0.5F, "Title");
		}
	}

	//レビューする
	void ReviewPlease()
	{
		// Either answer ends on the title; accepting also logs "review" and calls OnReview first.
		AppliExtention.NativeToast.Dialog("レビューのお願い", "よろしければ\nレビューをお願いします。", "する", "しない");
		AppliExtention.NativeToast.SetDialogEvent(() =>
		{
			ActTransmission.PostData post = new ActTransmission.PostData("review", 1);
			StartCoroutine(DataTransmission.LogToServer(false, post));

			GetStageClear.OnReview();
			CameraFade.Trans(0.5F, "Title");
		}, () => CameraFade.Trans(0.5F, "Title"));
	}

	//レポートする
	void ReportPlease()
	{
		// Same pattern for feedback: accepting logs "report" and calls OnReport before the title.
		AppliExtention.NativeToast.Dialog("ご意見等", "不具合や改善して欲しい所、\nこんな脱出ゲームを作ってなどを\nよろしければお送りください。", "はい", "いいえ");
		AppliExtention.NativeToast.SetDialogEvent(() =>
		{
			ActTransmission.PostData post = new ActTransmission.PostData("report", 1);
			StartCoroutine(DataTransmission.LogToServer(false, post));

			GetStageClear.OnReport();
			CameraFade.Trans(0.5F, "Title");
		}, () => CameraFade.Trans(0.5F, "Title"));
	}
}
