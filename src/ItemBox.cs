/*
 * One toolbar slot that shows an item sprite from its atlas and remembers the screen object opened
 * for that item. Taps on a filled slot are counted and, depending on UpCount and the manager's
 * ItemUp state, highlight the frame, open the up screen or close it. ItemManager is told first, so
 * other slots lose their highlight. Init must run before taps are handled, because it caches the
 * manager and screen group that OnItem uses.
 */
using UnityEngine;
using GameExtention;
using GameExtention.AddItem;

public class ItemBox : AddItemBox {

	/// <summary>
	/// タップカウントUPのタイミング
	/// </summary>
	public enum UpCount {
		First, //一回目でUP
		Second, //二回目でUP
		None, //UPしない
	}

	[SerializeField] //アイテムイメージ
		private UISprite item;
	[SerializeField] //起動中の枠
		private UISprite active_frame;
	private Color initcolor;

	private ItemManager itemmanager;
	private UpScreenGroup upscreen;
	private bool iscache;
	[SerializeField] //アイテムUP画面用タップカウントの設定
		private UpCount upcount = UpCount.Second;
	/// <summary>
	/// アイテムを持っているかどうか
	/// </summary>
	/// <value><c>true</c> if this instance is item; otherwise, <c>false</c>.</value>
	public bool IsItem { get; private set;}
	/// <summary>
	/// 現在のアイテムUP画面名
	/// </summary>
	/// <value>The name of the item.</value>
	public string ItemName {
		get {
			return (item != null) ? item.spriteName : string.Empty;
		}
	}

	public bool IsActiveFrame {
		get {
			return active_frame.cachedGameObject.activeSelf;
		}
		set {
			active_frame.SetActive (value);
		}
	}

	/// <summary>
	/// 上スクリーン
	/// </summary>
	/// <value>The up screen.</value>
	public GameObject UpObj  {get; private set;}


	/// <summary>
	/// 上スクリーンのオブジェクト名
	/// </summary>
	/// <value>The name of the up screen.</value>
	public string UpScreenName {
		get {
			return (UpObj != null) ? UpObj.name : string.Empty;
		}
	}

	public int TapCount {get; private set;}


	/// <summary>
	/// アイテムボックスのタップが上スクリーンを開くか決めるタイミングの値を取得
	/// </summary>
	/// <value>The get up count.</value>
	public UpCount GetUpCount {
		get {
			return this.upcount;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
	}

	//キャッシュ
	private void Cache() {
		if(iscache) {
			return;
		}
		itemmanager = Singleton<ItemManager>.Instance;
		upscreen = Singleton<UpScreenGroup>.Instance;
		AddItemBoxInit();
		iscache = true;
	}
	/// <summary>
	/// 初期化（マネージャーのみ（基本使わない））
	/// </summary>
	public void Init() {
		Cache();
		TapCount = 0;
		IsActiveFrame = false;
		// The session flag is keyed by the current sprite name, so it has to be cleared before
		// that sprite changes.
		Session.SetBoolean(this.ItemName, false);
	}

	/// <summary>
	/// アイテムボックスアイテム取得前
	/// </summary>
	public void OnItem() {
		//アイテムUP画面が開いている状態だったら処理しない
		if (item == null || !IsItem || upscreen.NowUpScreenName == UpScreenName) {
			return;
		}
		// The manager is consulted before the count rises, so a previously tapped other slot is
		// reset and all highlights are cleared first.
		itemmanager.ItemActiveCheck(this);
		TapCount++;
		if(itemmanager.ItemUp == ItemManager.ItemUpScreen.ON) {
			// First mode: tap 1 opens the up screen, and tap 2 closes it and sets the count back
			// to 0.
			if(this.upcount == UpCount.First) {
				if(TapCount == 1) {
					//UP
					AudioController.Play("enter");
					IsActiveFrame = true;
					upscreen.OnUpScreen(UpObj, true);
					Singleton<BaseGameManager>.Instance.ItemUpScreen(this);
				} else if(TapCount == 2) {
					//UP後の閉じる用タップ
					AudioController.Play("back");
					IsActiveFrame = false;
					if(Singleton<ItemManager>.Instance != null) {
						Singleton<ItemManager>.Instance.ItemInit(this);
					}
					TapCount = 0;
					if(upscreen.NowUpScreenName == UpScreenName) {
						Singleton<TextWindow>.Instance.OnTextWindowClose();
					}
				}
			} else if(this.upcount == UpCount.Second) {
				// Second mode: tap 1 only highlights the frame; tap 2 hides the frame and opens
				// the up screen.
				if(TapCount == 1) {
					AudioController.Play("enter");
					IsActiveFrame = true;
				} else if(TapCount == 2) {
					AudioController.Play("back");
					IsActiveFrame = false;
					upscreen.OnUpScreen(UpObj, true);
					Singleton<BaseGameManager>.Instance.ItemUpScreen(this);
				}
			}
		} else {
			// With the up screen off, taps only toggle the frame, the count cycling 1, 2 and back
			// to 0.
			if(TapCount == 1) {
				IsActiveFrame = true;
			} else if(TapCount == 2) {
				TapCount = 0;
				IsActiveFrame = false;
			}
		}
		Singleton<BaseGameManager>.Instance.OnItem(this);
	}

	/// <summary>
	/// スクリーングループのオブジェクト用
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="upobj">Upobj.</param>
	public void SetItem(GameObject obj, GameObject upobj) {
		obj.SetActive(false);
		tk2dSprite objsprite = obj.GetComponent<tk2dSprite>();
		SpriteRenderer objsprsprite = obj.GetComponent<SpriteRenderer>();
		UI2DSprite ui2dsprite = obj.GetComponent<UI2DSprite>();
		var itemname = string.Empty;
		if(objsprite != null) {
			itemname = objsprite.GetCurrentSpriteDef().name;
		} else if(objsprsprite != null) {
			itemname = objsprsprite.sprite.name;
		} else if(ui2dsprite != null) {
			itemname = ui2dsprite.sprite2D.name;
		}
		// If none of the three components is present, the name stays empty and the overload below
		// logs a warning without filling the slot; otherwise the name is rewritten by substring
		// replacement before the atlas lookup.
		itemname = itemname.Replace ("オブジェ", "アイテム");
		SetItem(itemname, upobj, true);
	}

	/// <summary>
	/// アイテム情報書き込み
	/// </summary>
	/// <param name="itemname">Itemname.</param>
	/// <param name="upobj">スクリーンの名前</param>
	/// <param name="getsound">If set to <c>true</c> getsound.</param>
	public void SetItem(string itemname, GameObject upobj, bool getsound = true) {
		if(getsound) {
			AudioController.Play("get");
		}
		// UpObj is stored even when the sprite lookup fails, while IsItem becomes true only when
		// the atlas has the sprite.
		UpObj = upobj;
		if(!string.IsNullOrEmpty(itemname)) {
			if(item.atlas.GetSprite(itemname) != null) {
				item.spriteName = itemname;
				item.enabled = true;
				IsItem = true;
			} else {
				Debug.LogWarning("アイテム["+itemname+"]がないよ！");
			}
		} else {
			Debug.LogWarning("名前が空だよ！");
		}
	}

	/// <summary>
	/// 合成用　アイテムを消費する
	/// </summary>
	public void ItemUsed() {
		if(item == null) {
			return;
		}
		// Init runs before the sprite is swapped, so the session flag of the consumed item is
		// cleared rather than that of the empty slot.
		Init();
		UpObj = null;
		IsItem = false;
		item.spriteName = "UI(アイテムボックス・オフ)";
	}

	/// <summary>
	/// 合成用　アイテムを消費する ※フレーム状態を保持する
	/// </summary>
	public void ItemUsedToFrame() {
		if(item == null) {
			return;
		}
		// Unlike ItemUsed, this keeps IsItem, UpObj and the sprite, resetting only the tap count,
		// the frame and the session flag.
		Init();
	}
		
	/// <summary>
	/// アイテムボックスの追加処理クラス初期化
	/// </summary>
	private void AddItemBoxInit() {
		this.AddContentsInit(this.gameObject);
	}

	/// <summary>
	/// アイテムボックスの出現登場時におこなうアニメーション
	/// </summary>
	/// <param name="isforward">アニメーション再生方向</param>
	public void TweenPlay(bool isforward) {
		if(isforward) {
			PlayForward();
		} else {
			PlayReverse();
		}
	}

}
