/*
 * Runs the in-game pause menu. Init caches the toolbar, resets the menu object and shows the stage
 * number; OnMenu opens the menu with a forward tween, and OnMenuClose or MenuClose closes it with
 * a reverse tween. Opening hides banner and icon ads, turns the camera effect on and sets
 * stage-object collision, and records whether an up-screen or text window was active. The
 * tween-finish callbacks then show the rectangle ad and buttons, or restore ads, camera and
 * toolbar. Stage collision is only cleared on close when neither recorded window was active.
 */
using System;
using UnityEngine;

using GameUI;

namespace GameUI
{

	public class Menu : MonoBehaviour
	{
		[SerializeField] MenuObj			menuobj;
		[SerializeField] HintWebView		hint;
		[SerializeField] Tutorial			tutorial;

		/// <summary>
		/// Read from the UIManager singleton in Init and set only when that instance exists;
		/// MenuTweenReverseFinish calls MenuCloseFinish on it.
		/// </summary>
		ToolBar toolbar;

		/// <summary>
		/// One-based stage number, derived in Init as the scene ID plus one.
		/// </summary>
		int stage_number;

		/// <summary>
		/// Snapshot taken in OnMenu, so closing leaves stage collision on while an up-screen or
		/// text window was open.
		/// </summary>
		bool is_upscreen;
		bool is_textwindow;

		#region Method

		//初期化
		public void Init()
		{
			if(Singleton<UIManager>.Instance != null)
			{
				toolbar = Singleton<UIManager>.Instance.GetToolBar;
			}

			menuobj.Init();

			// For example, NowSceneID 4 gives stage_number 5. The label is written only for
			// results of at least 1, which means scene IDs of 0 or more.
			stage_number = GameExtention.SceneManager.NowSceneID + 1;
			if(stage_number >= 1)
			{
				menuobj.StageNumberLabel = stage_number.ToString();
			}

			if(hint != null)
			{
				// The hint view receives the same one-based number shown on the label.
				hint.Init(stage_number);				
			}
		}

		//メニューを開く
		public void OnMenu()
		{
			AudioController.Play("メニューbtn");

			menuobj.IsCollBg = true;
			menuobj.IsMenu = true;

			// The callback is set before the tween plays, so MenuTweenStartFinish runs when the
			// forward tween ends.
			menuobj.SetTweenFinish(new EventDelegate.Callback(MenuTweenStartFinish));
			menuobj.TweenPlayForward();

			if(Singleton<AdManager>.Instance != null) {
				Singleton<AdManager>.Instance.BannerHide();
				Singleton<AdManager>.Instance.IconHide();
			}
			if(Singleton<BaseGameManager>.Instance != null) {
				Singleton<BaseGameManager>.Instance.CameraEffect(true);
			}
			if(Singleton<StageGroup>.Instance != null) {
				Singleton<StageGroup>.Instance.IsObjColl = true;
			}
			if(Singleton<UpScreenGroup>.Instance != null) {
				// Recorded here, not at close time, so both close paths test the state from the
				// moment the menu opened.
				is_upscreen = Singleton<UpScreenGroup>.Instance.IsUpScreen;
			}
			if(Singleton<TextWindow>.Instance != null) {
				is_textwindow = Singleton<TextWindow>.Instance.IsActive;
			}

			CommonWebView.Hide();
		}

		//「閉じる」ボタンが押されたときにメニューを閉じる
		public void OnMenuClose()
		{
			// Passing true plays the enter sound. The interstitial ad below is shown only on this
			// button path, not on other MenuClose callers.
			MenuClose(true);

			if(Singleton<AdManager>.Instance != null) {
				Singleton<AdManager>.Instance.InterstitialShow();
			}
		}
		//ヒントとじる
		public void OnHintClose()
		{
			HintClose();
		}

		//メニューを閉じる
		public void MenuClose(bool isclose = false)
		{
			// The default false closes the menu silently.
			if(isclose)
			{
				AudioController.Play("enter");
			}

			if(Singleton<AdManager>.Instance != null) {
				Singleton<AdManager>.Instance.RectangleHide(string.Empty);
			}

			// Buttons move out first, and the reverse tween then plays with MenuTweenReverseFinish
			// as its end callback.
			menuobj.MoveButtons(false);

			menuobj.SetTweenFinish(new EventDelegate.Callback(MenuTweenReverseFinish));
			menuobj.TweenPlayReverse();
			// Stage collision is cleared here at once and again in MenuTweenReverseFinish, both
			// under the same window check.
			if(Singleton<StageGroup>.Instance != null && !is_upscreen && !is_textwindow)
			{
				Singleton<StageGroup>.Instance.IsObjColl = false;
			}
		}
		/// <summary>
		/// Runs at the end of the forward tween: the in-menu rectangle ad is shown, then the
		/// buttons move in.
		/// </summary>
		void MenuTweenStartFinish()
		{
			if(Singleton<AdManager>.Instance != null) {
				Singleton<AdManager>.Instance.RectangleShow("メニュー内レクタングル");
			}

			menuobj.MoveButtons(true);
		}
		void MenuTweenReverseFinish()
		{
			if(Singleton<BaseGameManager>.Instance != null) {
				Singleton<BaseGameManager>.Instance.CameraEffect(false);
			}
			if(Singleton<AdManager>.Instance != null) {
				Singleton<AdManager>.Instance.BannerShow("上段バナー");
				Singleton<AdManager>.Instance.BannerShow("下段バナー");
			}
			if(Singleton<StageGroup>.Instance != null && !is_upscreen && !is_textwindow)
			{
				Singleton<StageGroup>.Instance.IsObjColl = false;
			}
			if(Singleton<UpScreenGroup>.Instance != null) {
				// The web view hidden by OnMenu is shown again only when the current up-screen
				// name contains "EscapeIcon".
				if(Singleton<UpScreenGroup>.Instance.NowUpScreenName.Contains("EscapeIcon")) {
					CommonWebView.Show();
				}
			}

			toolbar.MenuCloseFinish();

			menuobj.IsMenu = false;
			menuobj.IsCollBg = false;

			// The finish callback is reset to the forward handler, the same one OnMenu sets before
			// opening.
			menuobj.SetTweenFinish(new EventDelegate.Callback(MenuTweenStartFinish));
		}

		//メニューボタン
		#region ButtonMethod
		//チュートリアルを開く
		public void OnTutorial()
		{
			tutorial.IsPageActive = true;
		}

		//タイトルにいく
		public void OnTitle()
		{
			AudioController.Play("enter");
			// Navigation goes through the StageClear singleton, which this method does not
			// null-check.
			Singleton<StageClear>.Instance.OnHome();
		}

		//ステージ選択画面を開く
		public void OnStageSelect()
		{
			AudioController.Play("enter");

			if(Singleton<AdManager>.Instance != null) {
				Singleton<AdManager>.Instance.IconHide();
			}
			Singleton<StageClear>.Instance.OnStageSelect();
		}

		//お問い合わせ
		public void OnReport()
		{
			Singleton<StageClear>.Instance.OnReport();
		}

		//他のアプリボタンを押したとき
		public void OnMoreApp()
		{
			if(Singleton<AdManager>.Instance != null)
			{
				Singleton<AdManager>.Instance.MoreAppShow();
			}
		}

		public void OnLineStamp()
		{
			Singleton<StageClear>.Instance.OnLineStamp();
		}
		#endregion ButtonMethod

		#region Hint_Method
		//ヒント
		public void OnHint()
		{
			AudioController.Play("enter");

			if(Singleton<AdManager>.Instance != null)
			{
				// The rectangle ad is hidden while the hint shows; HintClose shows it again.
				Singleton<AdManager>.Instance.RectangleHide(string.Empty);
			}

			hint.IsVisibility = true;
		}

		/// <summary>
		/// Returns true only when the hint was visible and has been closed; otherwise it does
		/// nothing and returns false. OnHintClose ignores the result.
		/// </summary>
		bool HintClose()
		{
			if(hint.IsVisibility)
			{
				AudioController.Play("enter");

				hint.IsVisibility = false;

				if(Singleton<AdManager>.Instance != null)
				{
					Singleton<AdManager>.Instance.RectangleShow("メニュー内レクタングル");
				}
				return true;
			}
			return false;
		}
		#endregion Hint_Method

		#endregion Method

		/// <summary>
		/// Wraps the menu's serialized objects; each bool property maps directly to activeSelf and
		/// SetActive of one GameObject.
		/// </summary>
		[Serializable] public class MenuObj : GameExtention.AddMenu.AddMenuObj
		{
			[SerializeField] GameObject body		= null;
			[SerializeField] GameObject menubgcoll	= null;
			[SerializeField] GameObject closebutton	= null;

			[SerializeField] UILabel	stage_label	= null;

			public bool IsMenu		{get{return body.activeSelf;} set{body.SetActive(value);}}
			public bool IsCollBg	{get{return menubgcoll.activeSelf;} set{menubgcoll.SetActive(value);}}
			public bool IsCloseButton {get{return closebutton.activeSelf;} set{closebutton.SetActive(value);}}

			public string StageNumberLabel {get{return stage_label.text;} set{stage_label.text = value;}}

			/// <summary>
			/// Deactivates the body and sets its UI2DSprite alpha to 0 when that component exists,
			/// then passes the body to the base Init(GameObject).
			/// </summary>
			public void Init()
			{
				if(IsMenu)
				{
					IsMenu = false;
				}

				UI2DSprite sprite = body.GetComponent<UI2DSprite>();
				if(sprite != null)
				{
					sprite.alpha = 0f;
				}

				Init(body);
			}
		}
	}

}
