/*
 * Keeps the ordered list of toolbar item slots and moves items between them. Init collects the
 * slots. After that, getting or consuming items goes through a cache step that copies each held
 * item out, empties all slots, then refills empty slots in order, packing held items at the front.
 * It also tracks the last tapped slot, so tapping a different one clears the earlier slot's taps
 * and every slot's highlight and session flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using GameExtention;

public class ItemManager : Singleton<ItemManager> {


	/// <summary>
	/// アイテムUP画面用
	/// </summary>
	public enum ItemUpScreen {
		ON, //開く
		OFF, //しめる
	}

	[SerializeField] //アイテムUP画面用状態
		private ItemUpScreen item_upscreen;
	/// <summary>
	/// Item upscreen
	/// </summary>
	/// <value>The item up.</value>
	public ItemUpScreen ItemUp {
		get {
			return this.item_upscreen;
		}
	}

	private Transform itembox_obj;
	private List<ItemBox> itembox_list = new List<ItemBox>();
	private ToolBar toolbar;
	/// <summary>
	/// Last slot passed to ItemActiveCheck; null until the first tap and again after ItemInit
	/// clears it.
	/// </summary>
	private ItemBox previtem;
	/// <summary>
	/// Items the count.
	/// </summary>
	/// <value>The item count.</value>
	public int ItemCount {
		get {
			var itemlist = itembox_list.Where (item => item.IsItem).ToList ();
			return itemlist.Count;
		}
	}

	private void Awake() {
	}

	/// <summary>
	/// 初期化（マネージャーが保持するボックスの初期化）
	/// </summary>
	public void Init() {
		if (Singleton<UIManager>.Instance != null) {
			this.toolbar = Singleton<UIManager>.Instance.GetToolBar;
		}
		if (toolbar != null) {
			this.itembox_obj = toolbar.ItemBoxObj;
			// Walks exactly three levels below the item box root, sorting each level by name. List
			// order therefore follows those names, and only objects at the third level that carry
			// an ItemBox are initialised and added.
			itembox_obj.Cast<Transform> ().OrderBy (t => t.name).ToList ()
				.ForEach (child => {
					child.Cast<Transform> ().OrderBy (t => t.name).ToList ()
						.ForEach(child1 => {
							child1.Cast<Transform> ().OrderBy (t => t.name).ToList ()
								.ForEach(child2 => {
									var item = child2.GetComponent<ItemBox> ();
									if (item != null) {
										item.Init ();
										itembox_list.Add (item);
									}
								});
						});
				});
		}
	}

	/// <summary>
	/// Is item coll.
	/// </summary>
	/// <param name="isactive">If set to <c>true</c> isactive.</param>
	public void IsItemColl(bool isactive) {
		// Switches the Collider2D on every slot on or off together.
		itembox_list.ForEach (item => {
			item.GetComponent<Collider2D>().enabled = isactive;
		});
	}

	/// <summary>
	/// アイテム取得
	/// </summary>
	/// <param name="itemname">Itemname.</param>
	/// <param name="upname">Upname.</param>
	/// <param name="getsound">If set to <c>true</c>.</param>
	public void OnItemGet(string itemname, string upname, bool getsound = true) {
		// Example: slots hold [x, empty, y]. The cache takes x and y and empties all three slots,
		// the new item z lands in slot 0, and x and y refill slots 1 and 2, giving [z, x, y].
		var cacheinfo = ItemCahce();
		List<ItemBox> emptyitem = itembox_list.Where (itembox => itembox.IsItem == false).ToList();
		if(emptyitem.Count > 0) {
			var upobj = UpScreenGroup.GetUpScreenObj(upname);
			emptyitem[0].SetItem(itemname, upobj, getsound);
		}
		SetCacheItem (cacheinfo);
	}

	/// <summary>
	/// アイテム情報による取得
	/// </summary>
	/// <param name="iteminfo">アイテム情報</param>
	/// <param name="getsound">true 取得音ON False　取得音OFF</param>
	public void OnItemGet(ItemInfo iteminfo, bool getsound = true) {
		this.OnItemGet(iteminfo.Name, iteminfo.UpName, getsound);
	}

	/// <summary>
	/// アイテム情報による取得
	/// </summary>
	/// <param name="iteminfo">アイテム情報のリスト</param>
	/// <param name="getsound">Iｆ set取得音鳴らすかどうか</param>
	public void OnItemGet(List<ItemInfo> iteminfo, bool getsound = true) {
		var cacheinfo = ItemCahce();
		// Given items fill slots by index after the cache step, and items beyond the slot count
		// are skipped. Only the item at the last list index can play the sound. Previously held
		// items then take the slots left empty.
		for (int i = 0; i < itembox_list.Count && i < iteminfo.Count; i++) {
			var info = iteminfo [i];
			GameObject upobj = UpScreenGroup.GetUpScreenObj (info.UpName);
			itembox_list[i].SetItem(iteminfo[i].Name, upobj, (getsound && i == iteminfo.Count - 1)? true : false );
		}
		SetCacheItem (cacheinfo);
	}

	/// <summary>
	/// アイテム情報キャッシュ
	/// </summary>
	/// <returns>The cahce.</returns>
	private List<ItemInfo> ItemCahce() {
		//持っているアイテム情報一時保存リスト
		List<ItemInfo> cacheinfo = new List<ItemInfo>();
		//アイテム所持済みのリストを取得
		List<ItemBox> damyitems = itembox_list.Where (itembox => itembox.IsItem == true).ToList();
		//アイテム情報をダミーアイテムボックス情報リストに保管
		damyitems.ForEach(item => {
			cacheinfo.Add(new ItemInfo(item.ItemName, item.UpScreenName));
		});
		//アイテムボックスの情報を初期化
		itembox_list.ForEach (itembox => {
			// Emptying every slot lets the caller place new items first; the returned list keeps
			// the held items in slot order.
			itembox.ItemUsed();
		});
		return cacheinfo;
	}

	/// <summary>
	/// キャッシュしたアイテム情報を再設置
	/// </summary>
	/// <param name="cacheinfo">Cacheinfo.</param>
	private void SetCacheItem(List<ItemInfo> cacheinfo) {
		//アイテムボックスで所持していない空のアイテムボックスリストを取得
		List<ItemBox> emptyitem = itembox_list.Where (itembox => itembox.IsItem == false).ToList();
		for(int i = 0; i < emptyitem.Count && i < cacheinfo.Count; i++) {
			// Every "Up" is removed from the cached screen object name before the lookup.
			GameObject upobj = UpScreenGroup.GetUpScreenObj(cacheinfo[i].UpName.Replace("Up", string.Empty));
			emptyitem[i].SetItem(cacheinfo[i].Name, upobj, false);
		}
	}

	/// <summary>
	/// 合成用　引数に渡された文字列情報がアイテムボックスにあったら削除する
	/// </summary>
	/// <param name="itemname">Itemname.</param>
	public void ItemUsed(params string[] itemname) {
		// Every slot whose sprite name matches any given name is emptied, then the cache round
		// trip moves the remaining items forward to close the gaps.
		for(int i = 0; i < itembox_list.Count; i++) {
			for(int j = 0; j < itemname.Length; j++) {
				if(itembox_list[i].ItemName == itemname[j]) {
					itembox_list[i].ItemUsed();
				}
			}
		}
		SetCacheItem (ItemCahce ());
	}

	/// <summary>
	/// 合成用　引数に渡された文字列情報がアイテムボックスにあったら削除する
	/// </summary>
	/// <param name="cacheinfo">Cacheinfo.</param>
	public void ItemUsed(List<ItemInfo> cacheinfo) {
		for(int i = 0; i < itembox_list.Count; i++) {
			for(int j = 0; j < cacheinfo.Count; j++) {
				if(itembox_list[i].ItemName == cacheinfo[j].Name) {
					itembox_list[i].ItemUsed();
				}
			}
		}
		SetCacheItem (ItemCahce ());
	}

	/// <summary>
	/// 合成用　引数に渡された文字列情報がアイテムボックスにあったら削除する ※フレーム状態を保持する
	/// </summary>
	/// <param name="itemname">Itemname.</param>
	public void ItemUsedToFrame(params string[] itemname) {
		// Matching slots keep their item and position here; only their taps, frame and session
		// flag are reset.
		for(int i = 0; i < itembox_list.Count; i++) {
			for(int j = 0; j < itemname.Length; j++) {
				if(itembox_list[i].ItemName == itemname[j]) {
					itembox_list[i].ItemUsedToFrame();
				}
			}
		}
	}

	/// <summary>
	/// 合成用　アイテムの消費をおこなう。
	/// </summary>
	/// <param name="itemname">Itemname.</param>
	public void Synthesis(params string[]itemname) {
		this.ItemUsed (itemname);
	}

	/// <summary>
	/// 現在アクティブになっているアイテムを確認し、非アクティブにする
	/// </summary>
	/// <param name="nowitem">Nowitem.</param>
	public void ItemActiveCheck(ItemBox nowitem) {
		//前回のフレームとの継続を保持させるため
		if (previtem == null) {
			// The first tapped slot becomes the tracked one, and the check returns at once.
			previtem = nowitem;
		}
		//前回のフレームと同じものなら何もしない
		if (previtem == nowitem) {
			return;
		}
		//違うフレームが開かれている場合はアイテム情報を初期化
		for(var i = 0; i < itembox_list.Count; i++) {
			// When the loop reaches the tracked slot and it has been tapped, that slot is reset
			// and tracking moves to the new slot; an untapped tracked slot stays tracked. Every
			// slot, the new one included, loses its session flag and highlight.
			if(previtem != null && previtem == itembox_list[i] && previtem != nowitem && (previtem.TapCount >= 1)) {
				previtem.Init();
				previtem = nowitem;
			}
			Session.SetBoolean(itembox_list[i].ItemName, false);
			itembox_list[i].IsActiveFrame = false;
		}
	}
	/// <summary>
	/// アイテム使用と同時に初期化するようかどうかを確認
	/// </summary>
	/// <param name="nowitem">Nowitem.</param>
	public void ItemInit(ItemBox nowitem) {
		// Only the tracked slot is reset, and tracking is cleared so the next tapped slot is
		// adopted without resetting anything.
		if(nowitem == previtem) {
			previtem.Init();
			previtem = null;
		}
	}

	/// <summary>
	/// アイテム初期化
	/// </summary>
	public void ItemCountInit() {
		
		for (var i = 0; i < itembox_list.Count; i++) {
			// A slot is reset once it has reached its mode's opening tap, 1 for First and 2 for
			// Second; None slots are left as they are.
			if (itembox_list [i].GetUpCount == ItemBox.UpCount.First) {
				if (itembox_list [i].TapCount >= 1) {
					itembox_list [i].Init ();
				}
			} else if (itembox_list [i].GetUpCount == ItemBox.UpCount.Second) {
				if (itembox_list [i].TapCount >= 2) {
					itembox_list[i].Init();
				}
			}
		}
	}

	/// <summary>
	/// アイテム出現アニメーション用
	/// </summary>
	/// <param name="isitemapp">アニメーション再生方向</param>
	public void OnItemAppearance(bool isitemapp) {
		itembox_list.ForEach (item => {
			item.TweenPlay (isitemapp);
		});
	}
}
