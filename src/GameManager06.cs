/*
 * Runs the study stage: four scattered books are put in order by swapping pairs in an up screen,
 * pulling the finished book drops a match that starts the clear sequence, and two tracing-paper
 * memos combine into a third item. Init wraps each up-screen book tween in an ApartBookObj whose
 * Index records its starting slot, and fills the object lists by name. A book tap goes through
 * OnBook, which finds the book by colour in its name, to Check, which either highlights it or
 * swaps it with the highlighted book and then compares the slot order with answers. Once dummybook
 * is active the puzzle counts as solved and book taps are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 書斎の本棚をぎゃくさ
/// </summary>
public class GameManager06 : BaseGameManager
{
	/// <summary>
	/// Pairs a book's position tween with the slot it started in. IsTap highlights the book by
	/// playing its tween, and Change swaps two books' places.
	/// </summary>
	[Serializable]
	private class ApartBookObj
	{
		private TweenPosition tweenpos;
		private bool istap;

		public ApartBookObj(TweenPosition _tweenpos, int _index)
		{
			this.tweenpos = _tweenpos;
			this.istap = false;

			Index = _index;
		}

		/// <summary>
		/// Starting slot set by Init: 0 red, 1 blue, 2 pink, 3 green, in the order of the upbooks
		/// array, because count is incremented inside the lambda.
		/// </summary>
		public int Index { get; set; }			// デフォルトの位置

		public TweenPosition TweenPos
		{
			get { return tweenpos; }
		}

		public string Name
		{
			get { return tweenpos.cachedTransform.name; }
		}

		/// <summary>
		/// Setting true plays the tween forward; setting false only clears the flag and does not
		/// rewind the tween.
		/// </summary>
		public bool IsTap
		{
			get
			{
				return istap;
			}
			set
			{
				istap = value;

				if (istap)
				{
					tweenpos.PlayForward();
				}
			}
		}

		public Vector3 Pos
		{
			get { return tweenpos.cachedTransform.position; }
			set { tweenpos.cachedTransform.position = value; }
		}

		/// <summary>
		/// Called on the tapped book with the highlighted one. The highlighted tween is rewound and
		/// disabled, the two world positions are exchanged, and the from/to pairs are exchanged as
		/// well, so each tween keeps animating from the spot its book now stands on.
		/// </summary>
		public void Change(ApartBookObj book)
		{
			// ひっくり返る処理
			book.tweenpos.ResetToBeginning();
			book.tweenpos.enabled = false;

			var pos = this.Pos;
			this.Pos = book.Pos;
			book.Pos = pos;

			var from = this.tweenpos.from;
			var to = this.tweenpos.to;

			this.tweenpos.from = book.TweenPos.from;
			this.tweenpos.to = book.TweenPos.to;
			book.TweenPos.from = from;
			book.TweenPos.to = to;
		}
	}

	/// <summary>
	/// Kept in slot order: Check swaps entries along with positions, so entry k is the book now
	/// standing in the slot first held by book k.
	/// </summary>
	[SerializeField]
	private List<ApartBookObj> upapartbooks = new List<ApartBookObj>();         // アップの本

	/// <summary>
	/// Required Index for each slot: green in the red book's starting slot, then blue, red and pink
	/// in the slots first held by blue, pink and green.
	/// </summary>
	private List<int> answers = new List<int> { 3, 1, 0, 2 };                  // 本並び替えの回答

	[SerializeField]
	private List<GameObject> apartbooks = new List<GameObject>();               // 本並び替えのバラバラになった本

	[SerializeField]
	private List<GameObject> leftmemos = new List<GameObject>();				// 左にある透写文字が写っているメモリスト

	[SerializeField]
	private List<GameObject> rightmemos = new List<GameObject>();				// 右にある透写文字が写っているメモリスト

	/// <summary>
	/// Active once the books are solved; OnBook reads it to ignore further taps.
	/// </summary>
	[SerializeField]
	private GameObject dummybook;												// 本の仕掛けが完成した状態

	[SerializeField]
	private TweenPosition match;												// マッチ

	[ContextMenu("Cache")]
	private void Cache()
	{
		base.Cache();
	}

	protected override IEnumerator Init()
	{
		GetStageGroup.SetLocation("家");
		GetStageGroup.ActiveStage("書斎");

		GetItem.OnItemGet(new GameExtention.ItemInfo("item(silver_key)", "SilverKey"), false);

		// アップの本を取得して初期位置を記録する
		string[] upbooks = new string[] { "赤い本(アップ)", "青い本(アップ)", "ピンクの本(アップ)", "緑の本(アップ)" };
		int count = 0;
		upbooks.ToList().ForEach(book =>
		{
			var o = UpScreenGroup.GetUpObject(book).GetComponent<TweenPosition>();
			upapartbooks.Add(new ApartBookObj(o, count++));
		});

		apartbooks.Add(StageGroup.GetStageObject("書斎のバラバラ本"));
		apartbooks.Add(StageGroup.GetStageObject("書斎の左本棚_バラバラ本"));
		dummybook = StageGroup.GetStageObject("書斎の左本棚_本1引き抜く");
		match = UpScreenGroup.GetUpObject("アイテム(マッチ)").GetComponent<TweenPosition>();

		leftmemos.Add(StageGroup.GetStageObject("書斎のメモ1"));
		leftmemos.Add(StageGroup.GetStageObject("書斎の左本棚_メモ(迷路)"));
		rightmemos.Add(StageGroup.GetStageObject("書斎のメモ2"));
		rightmemos.Add(StageGroup.GetStageObject("書斎の右本棚_メモ2"));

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

		var data = GetStageText.GetText("（終了）マッチをタップ");
		data[0].LinestartAction = () => GetTextWindow.IsZoomClosePrior = true;
		yield return StartCoroutine(GetStageTextSend(data, 0.02f, true, true));

		GetTextWindow.IsUICollid = true;

		// 拍手音
		var clip = AudioController.Play("拍手");
		yield return new WaitForSeconds(clip.clipLength);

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

	// 本棚
	// 本をバラバラ
	public void St6_OnApartBooks()
	{
		// The book up screen does not open once the "解錠" flag is set.
		if (Session.GetBoolean("解錠"))
		{
			return;
		}

		GetUpScreen.OnUpScreen("ApartBooks", true);
	}

	// あかの本
	public void St6_OnUpRedBook()
	{
		OnBook("赤");
	}

	public void St6_OnUpBlueBook()
	{
		OnBook("青");
	}

	public void St6_OnUpPinkBook()
	{
		OnBook("ピンク");
	}

	public void St6_OnUpGreenBook()
	{
		OnBook("緑");
	}

	/// <summary>
	/// Uses the first book whose object name contains the colour word.
	/// </summary>
	private void OnBook(string bookname)
	{
		// すでに正解版が作られている状態なので処理を行わず終了
		if (dummybook.activeSelf)
		{
			return;
		}

		for (int i = 0; i < upapartbooks.Count; i++)
		{
			if (!upapartbooks[i].Name.Contains(bookname))
			{
				continue;
			}

			Check(i);
			break;
		}
	}

	// 正解判定
	private void Check(int index)
	{
		ApartBookObj checkbook = upapartbooks[index];
		// At most one book is ever highlighted, because highlighting happens only when none is and
		// every swap clears all highlights; taplist[0] is that book.
		var taplist = upapartbooks.Where(book => book.IsTap).ToList();

		// そもそも光ってない
		if (taplist.Count == 0)
		{
			// Nothing is highlighted yet, so the tapped book becomes highlighted and its tween
			// plays forward.
			checkbook.IsTap = !checkbook.IsTap;
			return;
		}

		// 光っていたら入れ替え
		checkbook.Change(taplist[0]);

		// Swapping the tapped entry with the highlighted one keeps list order in step with the
		// positions. Tapping the highlighted book again pairs it with itself: its tween is
		// rewound, its position stays the same and the highlight is cleared.
		for (int i = 0; i < upapartbooks.Count; i++)
		{
			if (upapartbooks[i].IsTap)
			{
				upapartbooks.Swap(index, i);
				break;
			}
		}

		// 本の設定を戻す
		upapartbooks.ForEach(book => book.IsTap = false);

		// 現在の本の並びを見る
		List<int> bookorder = new List<int>();
		// Example: from {0,1,2,3}, swapping red and green gives {3,1,2,0}; then swapping pink and
		// red gives {3,1,0,2}, which solves it.
		upapartbooks.ForEach(book => bookorder.Add(book.Index));
		bookorder.ForEach(obj => Debug.Log(obj));

		// 解けているかの判定
		if (answers.ListEqual(bookorder.ToList()))
		{
			// Solved: the scattered books are hidden, the finished shelf is shown and all up
			// screens are closed.
			AudioController.Play("discover");
			apartbooks.ForEach(obj => obj.SetActive(false));
			dummybook.SetActive(true);
			GetUpScreen.AllUpScreenClose();

			AddToStartStageTextSend("本を赤青ピンク緑の順に並べ替えた", 0.02f, false, true);
			return;
		}
	}

	// 本棚から本を引き抜いたら、マッチが落ちてくる処理
	public void St6_DummyBook()
	{
		// The tween is rewound and disabled before it plays again, so the match falls from its
		// start each time the pulled book is opened.
		match.ResetToBeginning();
		match.enabled = false;

		GetUpScreen.OnUpScreen("DumyBook", true);
		match.PlayForward();
	}

	// マッチ
	public void St6_OnUpMatch()
	{
		// Gives the match and starts the clear sequence.
		GetItem.OnItemGet(new GameExtention.ItemInfo("item(match)", "ItemMatch"), true);
		GetUpScreen.OnUpScreen("ItemMatch", false);

		StartCoroutine(IStageClear());
	}

	// 書斎左側メモ
	public void St6_OnMemo1()
	{
		// Hides both scene objects of the left memo before giving its item.
		leftmemos.ForEach(obj => obj.SetActive(false));

		GetItem.OnItemGet(new GameExtention.ItemInfo("item(maze)", "ItemMaze"), true);
		GetUpScreen.OnUpScreen("ItemMaze", false);

		AddToStartStageTextSend("左の本棚のメモをタップ", 0.02f, false, true);
	}

	// 書斎右側メモ
	public void St6_OnMemo2()
	{
		// Same as the left memo, for the right memo's two scene objects and its own item.
		rightmemos.ForEach(obj => obj.SetActive(false));

		GetItem.OnItemGet(new GameExtention.ItemInfo("item(maze)2", "ItemMaze2"), true);
		GetUpScreen.OnUpScreen("ItemMaze2", false);

		AddToStartStageTextSend("本棚のメモをタップ", 0.02f, false, true);
	}

	// 取得アイテム
	public void St6_OnUpItemMemo()
	{
		// Replaces the two memo items with the combined one and shows its up screen.
		AudioController.Play("discover");

		// 2つのアイテムを消す
		GetItem.ItemUsed(new string[] { "item(maze)", "item(maze)2" });

		// アイテムにアイテムを付け足す
		GetItem.OnItemGet("item(maze)3", "ItemMaze3", true);

		// そのアイテムのアップを出す
		GetUpScreen.SelectUpScreenClose(string.Empty);
		GetUpScreen.OnUpScreen("ItemMaze3", true);

		AddToStartStageTextSend("メモに透写紙のメモを重ねる", 0.02f, false, true);
	}
}
