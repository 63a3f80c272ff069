/*
 * Runs the final stage. Init caches stage objects and reads a stored flag, and IFade sets up the
 * toolbar, background and banners before starting the opening text. A yes/no choice at the parrot
 * cage writes a session flag through a two-tween button, counted in SelectButtonFinish. That flag
 * later picks which PlayerPrefs unlock is written on clearing and which ending text plays.
 * Entering the right sprout rotation grants a spring, and using it on the center pole runs
 * IEndingStart. The view screen's finish callback then leads to IBranchEnding, which either shows
 * a one-time feedback dialog or fades to the title.
 */
using static TextData;
using System;
using System.Collections;
using System.Collections.Generic;
using GameExtention;
using ActTransmission;
using UnityEngine;

public class GameManager20 : BaseGameManager
{
	[SerializeField]
	private EndingObj ending;
	[SerializeField]
	private ContactButton button;

	[SerializeField]
	private GameObject bird_runaway;
	/// <summary>
	/// Set to true by either cage choice; IBirdCage waits while it is true.
	/// </summary>
	private bool isselect = false;
	/// <summary>
	/// Counts finished button tweens: 1 after the opening play and 2 after the reverse play, where
	/// it is reset to 0 so the next prompt starts from 1.
	/// </summary>
	private int tweenevent = 0;
	/// <summary>
	/// Loaded in Init; when true, IBranchEnding skips the feedback dialog and goes straight to the
	/// title.
	/// </summary>
	private bool isquestion = false;

	private List<GameObject> lightbulbs = new List<GameObject>();

	/// <summary>
	/// The player's rotation input in sprout_rote must equal this exactly; SproutRoteCheck only
	/// compares once both lengths are equal.
	/// </summary>
	private string answer = "右右左右左左右左";
	private List<GameObject> scaffolds = new List<GameObject>();
	private List<GameObject> zoom_sprouts = new List<GameObject>();
	/// <summary>
	/// SelectButtonFinish swaps entries 0 and 1, so the cage object needs at least two child
	/// transforms in that order.
	/// </summary>
	private List<Transform> birdcages = new List<Transform>();
	private List<GameObject> zoom_birdcages = new List<GameObject>();

	/// <summary>
	/// Counts ending-bird animation events: 1 plays the takeoff sound, 2 shows the invitation, 3
	/// hides the bird. It is never reset, so any later event does nothing.
	/// </summary>
	private int eventcount = 0;

	[ContextMenu("Cache")]
	private void Cache()
	{
		base.Cache();
	}

	protected override IEnumerator Init()
	{
		GetStageGroup.SetLocation("家");
		GetStageGroup.ActiveStage("屋上庭園");

		button.Init ();
		// The choice buttons stay unclickable until one frame after their opening tween ends, in
		// SelectButtonFinish.
		button.coll2ds.ForEach((obj) => obj.enabled = false);

		lightbulbs.Add(StageGroup.GetStageObject("電球(オブジェ)"));
		lightbulbs.Add (StageGroup.GetStageObject ("電球(ズーム)"));

		scaffolds.Add(StageGroup.GetStageObject("屋上庭園の中央ゼンマイ(オブジェ)"));
		scaffolds.Add(StageGroup.GetStageObject("屋上庭園の足場(オブジェ)"));

		zoom_sprouts.Add (StageGroup.GetStageObject("屋上庭園のゼンマイ(オブジェ)"));
		zoom_sprouts.Add (StageGroup.GetStageObject ("屋上庭園の金芽のぜんまい(ズーム)"));
		zoom_sprouts.Add (StageGroup.GetStageObject ("中央金芽のゼンマイ(ズーム)"));

		// When the ending view screen finishes, ViewScreenFinish starts IBranchEnding.
		ending.viewscreen.SetOnFinished (ViewScreenFinish);

		birdcages = StageGroup.GetStageTransform ("遊戯室の鳥かご(オブジェ)").GetAllChildren<Transform>(true);

		zoom_birdcages.Add (StageGroup.GetStageObject("オウム(ズーム)"));
		zoom_birdcages.Add (StageGroup.GetStageObject ("オウムいない(ズーム)"));

		// Only a stored value of 1 counts as already asked; a missing key defaults to 0.
		isquestion = PlayerPrefs.GetInt ("最後の質問1", 0) == 1;

		yield return null;
	}

	protected override IEnumerator IFade()
	{
		GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
		GetStageGroup.IsObjColl = true;
		camera3d.BackGroundColor = garden_color;
		yield return StartCoroutine(base.IFade());
		if (AdManager.Instance != null)
		{
			AdManager.Instance.BannerShow("上段バナー");
			AdManager.Instance.BannerShow("下段バナー");
			AdManager.Instance.IconShow("アイテムアイコン");
		}
		// Started without yielding, so IFade returns while the opening text is still playing.
		StartCoroutine(IEventStrat());
	}

	private IEnumerator IEventStrat()
	{
		yield return null;
		yield return StartCoroutine(GetStageTextSend("開始", 0.02f, true, true, null, null));
	}

	private IEnumerator IStageClear()
	{
		GetTextWindow.IsClear = true;
		GetStageGroup.IsForeverObjColl = true;
		GetTextWindow.IsCloseSound = false;
		GetTextWindow.IsUICollid = true;
		var clip = AudioController.Play("拍手");
		// Holds the next text until the applause clip has played to its end.
		yield return new WaitForSeconds(clip.clipLength);
		var data = GetStageText.GetText ("拍手が終わった後");
		// Runs when the first line of this text starts, setting IsZoomClosePrior before the text
		// is shown.
		data [0].LinestartAction = new Action (() => {
			GetTextWindow.IsZoomClosePrior = true;
		});
		yield return StartCoroutine(GetStageTextSend(data, 0.02f, true, true, null, null));
		GetTextWindow.IsUICollid = true;
		GetStageClear.EventStart(null);
	}

	protected override void SetText()
	{

	}

	public override void OnStageMoveed ()
	{
		base.OnStageMoveed ();
		if (GetStageGroup.Location.Contains ("屋上庭園")) {
			camera3d.BackGroundColor = garden_color;
		}else if (GetStageGroup.Location.Contains ("地下")) {
			camera3d.BackGroundColor = underground_color;
		} else {
			camera3d.BackGroundColor = indoor_color;
		}
	}

	public override void ItemUpScreen (ItemBox itembox)
	{
		base.ItemUpScreen (itembox);
	}

	public override void OnZoomClose()
	{

	}

	public override void OnUpClose (string upname)
	{
		// Closing any up screen clears the rotation entered so far, so the whole sequence must be
		// entered in one viewing.
		sprout_rote = string.Empty;
	}

	public override void OnPlayRoomParrot ()
	{
		StartCoroutine (IBirdCage());
	}

	private IEnumerator IBirdCage()
	{
		// Shows the prompt, then activates and plays the choice buttons; the end of that tween is
		// the first SelectButtonFinish call.
		yield return AddToStartStageTextSend("鳥かごをタップ", 0.02f, true, false, null, null);
		GetTextWindow.IsUICollid = true;
		button.contents.SetActive(true);
		button.contents.Play ();
		yield return new WaitWhile (() => isselect);
	}

	/// <summary>
	/// Disables both buttons so only one choice counts, records the release flag and locks input.
	/// The reverse tween then makes the second SelectButtonFinish call, which frees the bird.
	/// </summary>
	public void OnBirdCageYes()
	{
		button.coll2ds.ForEach((obj) => obj.enabled = false);
		isselect = true;
		Session.SetBoolean("オウム逃がした", true);
		GetTextWindow.TextWindowClose (true, false);
		GetTextWindow.IsZoomCloseActive = false;
		GetStageGroup.IsObjColl = true;
		GetTextWindow.IsUICollid = true;
		button.contents.PlayReverse ();
	}

	/// <summary>
	/// Same as the yes path but leaves the flag unset, so the second SelectButtonFinish call just
	/// restores input.
	/// </summary>
	public void OnBirdCageNo()
	{
		button.coll2ds.ForEach((obj) => obj.enabled = false);
		isselect = true;
		GetTextWindow.TextWindowClose (true, false);
		GetTextWindow.IsZoomCloseActive = false;
		GetStageGroup.IsObjColl = true;
		GetTextWindow.IsUICollid = true;
		button.contents.PlayReverse ();
	}

	/// <summary>
	/// Trace: the opening tween ends, tweenevent becomes 1 and the buttons are enabled next frame.
	/// The reverse tween ends, it becomes 2, is reset to 0, and the buttons are hidden before the
	/// branch on the release flag.
	/// </summary>
	public void SelectButtonFinish()
	{
		tweenevent++;
		if (tweenevent == 1) {
			CoroutineCommon.CallWaitForOneFrame (() => {
				button.coll2ds.ForEach((obj) => obj.enabled = true);
			});
		} else if (tweenevent == 2) {
			tweenevent = 0;
			button.contents.SetActive(false);
			if (Session.GetBoolean ("オウム逃がした", false)) {
				// Two nested half-second waits: zoom screens close first, then the cages and zoom
				// views swap and the runaway bird plays. BirdAnimaFinish restores input
				// afterwards.
				CoroutineCommon.CallWaitForSeconds (0.5f, () => {
					GetZoomScreen.AllScreenDisable();
					CoroutineCommon.CallWaitForSeconds (0.5f, () => {
						ActiveChange(birdcages[0], birdcages[1]);
						ActiveChange(zoom_birdcages[0], zoom_birdcages[1]);
						bird_runaway.SetActive(true);
						AudioController.Play ("takeoff");
					});
				});
			} else {
				CoroutineCommon.CallWaitForOneFrame (() => {
					GetTextWindow.IsUICollid = false;
					GetStageGroup.IsObjColl = false;
					GetTextWindow.IsZoomCloseActive = true;
				});
			}
		}
	}

	/// <summary>
	/// Hides the runaway bird and re-enables UI and object taps one frame later.
	/// </summary>
	public void BirdAnimaFinish ()
	{
		bird_runaway.SetActive (false);
		CoroutineCommon.CallWaitForOneFrame (() => {
			GetTextWindow.IsUICollid = false;
			GetStageGroup.IsObjColl = false;
		});
	}

	public void St20_OnUpItemMemo()
	{
		GetItem.OnItemGet("item(memo_st20)", "ItemMemoSt20", true);
		// Closes whatever up screen is open before showing the memo's.
		GetUpScreen.SelectUpScreenClose(string.Empty);
		GetUpScreen.OnUpScreen("ItemMemoSt20", true);
		AddToStartStageTextSend("裏側にメモが貼りついていた", 0.02f, false, true, null, null);
	}

	public void St20_OnPinkFlower ()
	{
		// Hides both bulb objects so the bulb cannot be taken twice.
		lightbulbs.ForEach ((obj) => obj.SetActive (false));
		GetItem.OnItemGet ("item(light_bulb)", "ItemLightBulb", true);
		GetUpScreen.OnUpScreen ("ItemLightBulb", true);
		AddToStartStageTextSend ("光る花をタップ", 0.02f, false, true, null, null);
	}

	public override void OnGuestRoomStandlight ()
	{
		// Once the bulb has been used, further taps do nothing. Without the bulb item, the base
		// handler runs instead.
		if(!Session.GetBoolean("電球使用", false))
		{
			if (!Session.GetBoolean ("item(light_bulb)", false)) {
				base.OnGuestRoomStandlight ();
			} else {
				Session.SetBoolean("電球使用", true);
				GetItem.ItemUsed("item(light_bulb)");
				GetUpScreen.OnUpScreen ("GuestRoomStandlight", true);
			}
		}
	}

	public override void OnUpSproutLeftRote ()
	{
		base.OnUpSproutLeftRote ();
	}

	public override void OnUpSproutRightRote ()
	{
		base.OnUpSproutRightRote ();
	}

	protected override void SproutRoteCheck()
	{
		// Example: after the eighth rotation the lengths match. A mismatch plays "ng" and clears
		// the input, so the sequence restarts from empty.
		if (sprout_rote.Length == answer.Length) {
			AudioController.Stop("push");
			if (sprout_rote == answer) {
				AudioController.Play ("ok");
				StartCoroutine (IGetSpring ());
			} else {
				AudioController.Play ("ng");
				sprout_rote = string.Empty;
				AddToStartCommonTextSend ("違うようだ", 0.02f, false, true, null, null);
			}
		}
	}

	private IEnumerator IGetSpring()
	{
		yield return AddToStartCommonTextSend ("正解のようだ", 0.02f, false, true, null, null);
		AudioController.Stop ("ok");
		// Hides all three sprout objects before the spring item is given.
		zoom_sprouts.ForEach ((obj) => obj.SetActive (false));
		GetItem.OnItemGet ("item(spring)2", "ItemSpring2", true);
		GetUpScreen.SelectUpScreenClose (string.Empty);
		GetUpScreen.OnUpScreen ("ItemSpring2", true);
		yield return AddToStartStageTextSend ("金芽ぜんまいを手に入れた", 0.02f, false, true, null, null);
	}

	public override void OnGardenCenterPole ()
	{
		// Without the spring, the base pole behaviour runs. With it, the clear is logged with the
		// next scene ID and the stage ends.
		if (!Session.GetBoolean ("item(spring)2", false)) {
			base.OnGardenCenterPole ();
		} else {
			var postdata = new PostData (
				"clearstage",
				GameExtention.SceneManager.NowSceneID + 1
			);
			StartCoroutine(DataTransmission.LogToServer(false, postdata));
			// The release flag picks which PlayerPrefs key is set; each is written only while it
			// is still 0.
			if (!Session.GetBoolean("オウム逃がした", false)) {
				if (PlayerPrefs.GetInt ("ステージ20_クリア", 0) == 0) {
					PlayerPrefs.SetInt ("ステージ20_クリア", 1);
				}
			} else {
				if (PlayerPrefs.GetInt ("シークレット解放", 0) == 0) {
					PlayerPrefs.SetInt ("シークレット解放", 1);
				}
			}
			AudioController.Play ("discover");
			GetItem.ItemUsed ("item(spring)2");
			// Shows the center golden sprout and center spring objects, then locks all input and
			// toolbars for the ending.
			zoom_sprouts [2].SetActive (true);
			scaffolds [0].SetActive (true);
			GetTextWindow.IsClear = true;
			GetStageGroup.IsForeverObjColl = true;
			GetTextWindow.IsUICollid = true;
			GetTextWindow.IsZoomCloseActive = false;
			GetUI.GetToolBar.IsToolBarInActive (ToolBar.Type.All);
			StartCoroutine (IEndingStart ());
		}
	}

	private IEnumerator IEndingStart()
	{
		GetTextWindow.IsClear = true;
		GetStageGroup.IsForeverObjColl = true;
		GetTextWindow.IsUICollid = true;
		GetTextWindow.IsZoomCloseActive = false;
		GetUI.GetToolBar.IsToolBarInActive (ToolBar.Type.All);
		yield return new WaitForSeconds (0.5f);
		GetZoomScreen.AllScreenDisable();
		// Hides the toolbar again after the zoom screens are disabled.
		GetUI.GetToolBar.IsToolBarInActive (ToolBar.Type.All);
		yield return new WaitForSeconds (0.25f);
		// The scaffold swap runs inside the fade, so the change is hidden by the transition.
		yield return CameraFade.Trans (0.5f, 0.5f, () => {
			ActiveChange(scaffolds[0], scaffolds[1]);
		});
		yield return AddToStartStageTextSend ("ぜんまいを中央のポールに挿す", 0.02f, true, true, null, null);
		GetUI.GetToolBar.IsToolBarInActive (ToolBar.Type.All);
		yield return CameraFade.Trans (0.5f, 0.5f, () => {
			ending.body.SetActive (true);
		});
		yield return new WaitForSeconds (0.5f);
		// Brings back the bottom toolbar with both arrows hidden, so there is no way to move
		// between views during the ending.
		GetUI.GetToolBar.IsToolBarActive (ToolBar.Type.Bottom);
		GetUI.GetToolBar.GetBottom.IsLeftArrowActive = false;
		GetUI.GetToolBar.GetBottom.IsRightArrowActive = false;
		AudioController.Play ("allclear");
		ending.viewscreen.SetActive (true);
	}

	private void ViewScreenFinish()
	{
		StartCoroutine (IBranchEnding ());
	}

	private IEnumerator IBranchEnding()
	{
		yield return new WaitForSeconds (0.5f);
		// Without the release flag, only the first ending text plays. Otherwise the second text
		// plays, then the ending bird flies and the envelope text follows.
		if (!Session.GetBoolean ("オウム逃がした", false)) {
			yield return AddToStartCommonTextSend ("エンディング1", 0.02f, true, true, null, null);
		} else {
			yield return AddToStartCommonTextSend ("エンディング2",0.02f, true, false, null, null);
			yield return new WaitForSeconds (0.5f);
			ending.bird.gameObject.SetActive (true);
			// Waits until BirdAnimationEvent's third event deactivates the ending bird.
			yield return new WaitWhile (() => ending.bird.gameObject.activeSelf);
			yield return AddToStartCommonTextSend ("封筒が落ちた", 0.02f, true, false, null, null);
		}
		// Waits for the text window's close button to go inactive before moving on.
		yield return new WaitWhile (() => GetTextWindow.IsCloseButtonActive);
		GetUI.GetToolBar.IsToolBarActive (ToolBar.Type.Bottom);
		if (!isquestion) {
			// The flag is stored before the dialog opens, so the dialog appears only on the first
			// completion.
			PlayerPrefs.SetInt ("最後の質問1", 1);
			AppliExtention.NativeToast.Dialog ("アンケート", "脱出ゲーム 脱出同好会へようこそ\nをプレイして面白かったですか？", "はい", "つまらない");
			// The first action opens the review prompt; the second opens the report prompt.
			AppliExtention.NativeToast.SetDialogEvent (() => {
				ReviewPlease();
			}, () => {
				ReportPlease ();
			});
		} else {
			yield return CameraFade.Trans (0.5f, "Title");
		}
	}

	private void ReviewPlease()
	{
		// Either answer fades to the title; accepting also logs "review" and calls OnReview.
		AppliExtention.NativeToast.Dialog("レビューのお願い", "よろしければ\nレビューをお願いします。", "する", "しない");
		AppliExtention.NativeToast.SetDialogEvent (() => {
			var postdata = new PostData (
				"review",
				1);
			StartCoroutine(DataTransmission.LogToServer(false, postdata));
			GetStageClear.OnReview ();
			CameraFade.Trans (0.5f, "Title");
		}, () => {
			CameraFade.Trans (0.5f, "Title");
		});
	}

	private void ReportPlease()
	{
		// Either answer fades to the title; accepting also logs "report" and calls OnReport.
		AppliExtention.NativeToast.Dialog ("ご意見等", "不具合や改善して欲しい所、\nこんな脱出ゲームを作ってなどを\nよろしければお送りください。", "はい", "いいえ");
		AppliExtention.NativeToast.SetDialogEvent (() => {
			var postdata = new PostData (
				"report",
				1);
			StartCoroutine(DataTransmission.LogToServer(false, postdata));
			GetStageClear.OnReport ();
			CameraFade.Trans (0.5f, "Title");
		},() => {
			CameraFade.Trans (0.5f, "Title");
		});
	}

	/// <summary>
	/// Each call advances eventcount and does one step of the ending bird's sequence.
	/// </summary>
	public void BirdAnimationEvent ()
	{
		eventcount++;
		if (eventcount == 1) {
			AudioController.Play ("takeoff");
		} else if (eventcount == 2) {
			ending.invitation.SetActive (true);
		} else if (eventcount == 3) {
			ending.bird.gameObject.SetActive (false);
		}
	}

	private IEnumerator IBirdAnimationEvent()
	{
		yield return new WaitForSeconds (0.5f);
		var data = GetCommonText.GetText (1, "エンディング2");
		// The invitation appears when the second line of the ending text starts; the text then
		// closes and the scene fades to the title.
		data [1].LinestartAction = new Action (() => {
			ending.invitation.SetActive (true);
		});
		yield return AddToStartCommonTextSend(data, "エンディング2", 0.02f, true, true, null, null);
		GetUI.GetToolBar.IsToolBarActive (ToolBar.Type.Bottom);
		yield return CameraFade.Trans (0.5f, "Title");
	}
}
