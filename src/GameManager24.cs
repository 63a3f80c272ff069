/*
 * Runs one stage's puzzle flow, keeping progress in Session booleans and in the active state of
 * cached stage objects. Init gives the starting items and caches the objects that later handlers
 * rely on. Ash from the stove and garden soil, gathered in either order, combine into manure. The
 * manure grows a sprout, whose left/right leaf sequence puzzle yields a spring item. Inserting
 * that spring into the centre pole runs the clear sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GameExtention;
using Group;
using static TextData;

/// <summary>
/// ゲームマネージャ
/// </summary>
public class GameManager24 : BaseGameManager
{
		/// <summary>
		/// Its enabled flag acts as state: it is turned on by the manure animation and off once the
		/// spring is taken, and OnGardenSproutSpring reads it to choose between hint text and the
		/// up screen.
		/// </summary>
		SpriteRenderer sproutspring;
		GameObject small_sprout;

		GameObject zoom_centerspring;

		/// <summary>
		/// Holds the object and zoom versions of the manure, which are activated together when
		/// manure is used.
		/// </summary>
		List<GameObject> zoom_manures = new List<GameObject> ();

		static Action<GameObject> ado;

		/// <summary>
		/// Compared whole against sprout_rote once both have six characters, so a guess is judged
		/// on the sixth input.
		/// </summary>
		private string answer = "左左右左右右";

		/// <summary>
		/// Order matters: IOutLookMoved shows index 0 first, then passes index 0 and index 1 to
		/// ActiveChange inside the fade.
		/// </summary>
		List<GameObject> scaffolds = new List<GameObject> ();

		[ContextMenu ("Cache")]
		void Cache ()
		{
				base.Cache ();
		}

		protected override IEnumerator Init ()
		{
				GetStageGroup.SetLocation ("家");
				GetStageGroup.ActiveStage ("地下室");
				List<ItemInfo> items = new List<ItemInfo> {
						new ItemInfo ("item(scoop)", "ItemScoop"),
						new ItemInfo ("item(bottle)", "ItemBottle"),
				};
				GetItem.OnItemGet (items, false);
				// These lookups fill fields that the tap handlers use without null checks, so Init
				// must finish before any handler runs.
				zoom_centerspring = StageGroup.GetStageObject ("中央金芽のゼンマイ(ズーム)");
				scaffolds.Add (StageGroup.GetStageObject ("屋上庭園の中央ゼンマイ(オブジェ)"));
				scaffolds.Add (StageGroup.GetStageObject ("屋上庭園の足場(オブジェ)"));
				small_sprout = StageGroup.GetStageObject ("屋上庭園のゼンマイ(オブジェ)");
				sproutspring = StageGroup.GetStageObject ("屋上庭園の金芽のぜんまい(ズーム)").GetComponent<SpriteRenderer> ();

				zoom_manures.Add (StageGroup.GetStageObject ("肥料(オブジェ)"));
				zoom_manures.Add (StageGroup.GetStageObject ("肥料(ズーム)"));

				yield return null;
		}

		protected override IEnumerator IFade ()
		{
				// Hides the bottom toolbar and blocks object taps before the base fade runs.
				GetUI.GetToolBar.IsToolBarInActive (ToolBar.Type.Bottom);
				GetStageGroup.IsObjColl = true;
				camera3d.BackGroundColor = underground_color;

				yield return StartCoroutine (base.IFade ());
				// Ads are shown only if an AdManager instance exists.
				if (AdManager.Instance != null) {
						AdManager.Instance.BannerShow ("上段バナー");
						AdManager.Instance.BannerShow ("下段バナー");
						AdManager.Instance.IconShow ("アイテムアイコン");
				}
				// Started without waiting, so IFade ends while the opening text plays.
				StartCoroutine (IEventStrat ());
		}

		IEnumerator IEventStrat ()
		{
				// Waits one frame before sending the opening text.
				yield return null;
				yield return StartCoroutine (GetStageTextSend ("開始"));
		}

		IEnumerator IStageClear ()
		{
				GetTextWindow.IsClear = true;
				GetStageGroup.IsForeverObjColl = true;
				GetTextWindow.IsCloseSound = false;
				var data = GetStageText.GetText ("（終了）ぜんまいを中央のポールに挿す");
				// Each text block's first line sets IsZoomClosePrior as it starts.
				data [0].LinestartAction = () => {
						GetTextWindow.IsZoomClosePrior = true;
				};
				yield return StartCoroutine (GetStageTextSend (data));
				GetTextWindow.IsUICollid = true;
				var clip = AudioController.Play ("拍手");
				// Waits the applause clip's length, so the next text comes after the sound ends.
				yield return new WaitForSeconds (clip.clipLength);
				data = GetStageText.GetText ("拍手が終わった後");
				data [0].LinestartAction = () => {
						GetTextWindow.IsZoomClosePrior = true;
				};
				yield return StartCoroutine (GetStageTextSend (data));
				GetTextWindow.IsUICollid = true;
				//次のステージへの移行
				GetStageClear.EventStart (null);
		}

		/// <summary>
		/// テキスト登録
		/// </summary>
		protected override void SetText ()
		{
		}

		/// <summary>
		/// ステージ移動終了
		/// </summary>
		public override void OnStageMoveed ()
		{
				base.OnStageMoveed ();
				// The background comes from a substring of Location, with the garden checked first
				// and indoor as the fallback.
				if (GetStageGroup.Location.Contains ("屋上庭園")) {
						camera3d.BackGroundColor = garden_color;
				} else if (GetStageGroup.Location.Contains ("地下室")) {
						camera3d.BackGroundColor = underground_color;
				} else {
						camera3d.BackGroundColor = indoor_color;
				}
		}

		public override void ItemUpScreen (ItemBox itembox)
		{
				base.ItemUpScreen (itembox);
		}

		/// <summary>
		/// ズーム画面が閉じられたときに呼ばれます
		/// </summary>
		public override void OnZoomClose ()
		{
		}

		/// <summary>
		/// アップ画面が閉じられたときに呼ばれます
		/// </summary>
		public override void OnUpClose (string upname)
		{
				// Closing any up screen drops the partial leaf sequence, so the puzzle starts
				// again.
				sprout_rote = string.Empty;
		}

		public override void OnUpStudyRoomStaubFire ()
		{
				OnUpStudyRoomStaubFireText ();
		}

		public override void OnUpStudyRoomStaubFireText ()
		{
				// Without the scoop, shows a hint. If ash is already taken, does nothing. If soil
				// is not yet in, swaps the bottle for the ash bottle. If soil is already in, makes
				// manure. For example, soil first and then the stove: 灰入れた is false and 土入れた is
				// true, so ItemManureGet runs.
				if (!Session.GetBoolean ("item(scoop)", false)) {
						AddToStartCommonTextSend ("ストーブ(薪無し)をタップ");
				} else if (Session.GetBoolean ("灰入れた", false)) {
						return;
				} else if (!Session.GetBoolean ("土入れた", false)) {
						Session.SetBoolean ("灰入れた", true);
						GetItem.ItemUsed ("item(bottle)");
						GetItem.OnItemGet ("item(ash)", "ItemBottleInAsh", true);
						GetUpScreen.SelectUpScreenClose (string.Empty);
						GetUpScreen.OnUpScreen ("ItemBottleInAsh", true);
						AddToStartStageTextSend ("ストーブにスコップを使用");
				} else {
						//瓶に灰を入れた判定
						//瓶に土を入れた判定
						//肥料にする処理
						ItemManureGet ();
				}
		}

		public override void OnGardenSoil ()
		{
				// Mirrors the stove handler with the roles of soil and ash swapped.
				if (!Session.GetBoolean ("item(scoop)", false)) {
						base.OnGardenSoil ();
				} else if (Session.GetBoolean ("土入れた", false)) {
						return;
				} else if (!Session.GetBoolean ("灰入れた", false)) {
						Session.SetBoolean ("土入れた", true);
						GetItem.ItemUsed ("item(bottle)");
						GetItem.OnItemGet ("item(soil)", "ItemBottleInSoil", true);
						GetUpScreen.SelectUpScreenClose (string.Empty);
						GetUpScreen.OnUpScreen ("ItemBottleInSoil", true);
						AddToStartStageTextSend ("盛られた土にスコップを使用");
				} else {
						//瓶に灰を入れた判定
						//瓶に土を入れた判定
						//肥料にする処理
						ItemManureGet ();
				}
		}

		private void ItemManureGet()
		{
				// Uses up the bottle, both filled bottles and the scoop, then gives the manure
				// bottle.
				GetItem.ItemUsed ("item(bottle)", "item(soil)", "item(ash)", "item(scoop)");
				GetItem.OnItemGet ("item(manure)", "ItemBottleInManure", true);
				GetUpScreen.SelectUpScreenClose (string.Empty);
				GetUpScreen.OnUpScreen ("ItemBottleInManure", true);
				AddToStartStageTextSend ("肥料が出来あがった");
		}

		/// <summary>
		/// St20金芽のぜんまい(ダイヤル外で見られる状態)をタップした時に呼ばれます
		/// </summary>
		public override void OnGardenSproutSpring ()
		{
				// Before manure, shows stem text while the sprout spring is hidden, or its up
				// screen once it is visible.
				if (!Session.GetBoolean("item(manure)", false)) {
						if (!sproutspring.enabled) {
								AddToStartCommonTextSend ("St21以降金芽ぜんまいの茎をタップ");
						} else {
								GetUpScreen.OnUpScreen ("GardenSproutSpring", true);
						}
				} else {
						//肥料をつかった
						zoom_manures.ForEach (obj => obj.SetActive (true));
						GetItem.ItemUsed ("item(manure)");
						// Locks the zoom close button, UI and object taps before the animation
						// starts.
						GetTextWindow.IsZoomCloseActive = false;
						GetTextWindow.IsUICollid = true;
						GetStageGroup.IsObjColl = true;
						StartCoroutine (ISproutSpringAnima ());
				}
		}

		IEnumerator ISproutSpringAnima (){
				yield return new WaitForSeconds (0.25f);
				// The sprout and sprout spring are shown from inside the callback passed to the
				// camera fade.
				yield return CameraFade.Trans (0.5f, 0.5f, () => {
						small_sprout.SetActive (true);
						sproutspring.enabled = true;
				});
				yield return new WaitForSeconds (0.25f);
				AddToStartStageTextSend ("新しい芽が生えた");
		}

		/// <summary>
		/// 植物アップ画面(左回りの葉が映し出された状態)でタップしたときに呼ばれる
		/// </summary>
		public override void OnUpSproutLeftRote ()
		{
				base.OnUpSproutLeftRote ();
		}

		/// <summary>
		/// 植物アップ画面(右回りの葉が映し出された状態)でタップしたときに呼ばれる
		/// </summary>
		public override void OnUpSproutRightRote ()
		{
				base.OnUpSproutRightRote ();
		}

		protected override void SproutRoteCheck ()
		{
				// Nothing happens until six inputs are in. A match plays ok and gives the spring.
				// A mismatch such as 左左右左右左 plays ng and clears the input.
				if (sprout_rote.Length == answer.Length) {
						AudioController.Stop ("push");
						if (sprout_rote == answer) {
								AudioController.Play ("ok");
								StartCoroutine (IGetSpring ());
						} else {
								AudioController.Play ("ng");
								sprout_rote = string.Empty;
								AddToStartCommonTextSend ("違うようだ");
						}
				}
		}

		IEnumerator IGetSpring ()
		{
				// Waits for the success text to finish before stopping the ok sound.
				yield return AddToStartCommonTextSend ("正解のようだ");
				AudioController.Stop ("ok");
				small_sprout.SetActive (false);
				GetItem.OnItemGet ("item(spring)2", "ItemSpring2", true);
				GetUpScreen.SelectUpScreenClose (string.Empty);
				GetUpScreen.OnUpScreen ("ItemSpring2", true);
				// Hides the sprout spring after the spring is taken.
				sproutspring.enabled = false;
				AddToStartStageTextSend ("金芽ぜんまいを手に入れた");
		}

		/// <summary>
		/// St21以降中央のポールをタップした時に呼ばれます
		/// </summary>
		public override void OnGardenCenterPole ()
		{
				//ぜんまいを持っていなければ
				if (!Session.GetBoolean ("item(spring)2", false)) {
						// Without the spring, falls back to the base pole behaviour.
						base.OnGardenCenterPole ();
				} else {
						//ぜんまいを捨てる
						GetStageGroup.IsObjColl = true;
						GetTextWindow.IsUICollid = true;
						AudioController.Play ("discover");
						GetItem.ItemUsed ("item(spring)2");
						// Shows the zoomed centre spring, then starts the outlook sequence.
						zoom_centerspring.SetActive (true);
						StartCoroutine (IOutLookMoved ());
				}
		}

		IEnumerator IOutLookMoved ()
		{
				yield return new WaitForSeconds (0.25f);
				//足場を表示
				scaffolds [0].SetActive (true);
				// Turns off all zoom screens before the scaffold swap.
				GetZoomScreen.AllScreenDisable ();
				yield return new WaitForSeconds (0.25f);
				yield return CameraFade.Trans (0.5f, 0.5f, () => {
						ActiveChange (scaffolds [0], scaffolds [1]);
				});
				yield return new WaitForSeconds (0.25f);
				// Starts the clear sequence once the scaffold fade ends.
				StartCoroutine (IStageClear ());
		}
}
