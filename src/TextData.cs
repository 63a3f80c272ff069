using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 文字列データを扱うためのクラス
/// 文字列の管理はこのクラスを使うことによって使う
/// </summary>
[System.Serializable]
public class TextData {

	/// <summary>
	/// テキストの更新タイプ
	/// </summary>
	public enum DataType {
		Common, //共通
		Stage, //ステージ
	}

	[SerializeField] //csvファイルを扱うためのクラス
	private List<Data> data = new List<Data>();

		
	public List<Data> GetData {
		get {
			return this.data;
		}
	}

	/// <summary>
	/// テキストデータリスト初期化
	/// </summary>
	public void Init() {
		this.data.Clear ();
	}

	/// <summary>
	/// テキストデータ取得
	/// </summary>
	/// <param name="d_data">D data.</param>
	public void WriteData(string d_data) {
		this.data.Add(new Data(d_data));
	}

	/// <summary>
	/// 指定キーのセリフを取得
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="key">Key.</param>
	public List<Data.Content.Line> GetText(string key) {
		List<Data.Content.Line> linedata = null;
		try {
			// Index is the current scene ID; a missing scene or key falls back to the last loaded
			// file.
			linedata = this.data[GameExtention.SceneManager.NowSceneID].Text[key].LineData;
		} catch(Exception e) {
			// If the key is missing there too, this throws out of GetText.
			linedata = this.data[this.data.Count - 1].Text[key].LineData;
			string str = PublicMethod.StringBuild("GetText key--->", key, "\n", e.Message);
			Debug.LogWarning(str);
		}
		return linedata;
	}
	/// <summary>
	/// 指定キーのセリフを取得
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="key">Key.</param>
	public List<Data.Content.Line> GetText(int stagenum, string key) {
		List<Data.Content.Line> linedata = null;
		try {
			linedata = this.data[stagenum].Text[key].LineData;
		} catch(Exception e) {
			linedata = this.data[this.data.Count - 1].Text[key].LineData;
			string str = PublicMethod.StringBuild("GetText key--->", key, "\n", e.Message);
			Debug.LogWarning(str);
		}
		return linedata;
	}

	public class Data {
		public bool check;

		private Dictionary<string, Content> text = new Dictionary<string, Content>();
		public Data(string d_data) {
			// One line per key: "key=value"; text after a second "=" is dropped, and any line
			// containing "//" is skipped whole.
			var texts = d_data.Split('\n');
			for(int i = 0; i < texts.Length; i++) {
				if(texts[i].Length == 0 || texts[i].Contains("//")) {
					continue;
				}
				var split = texts[i].Split('=');
				if(split.Length >= 2) {
					string key = split[0];
					Content content = new Content(split[1]);
					// First definition of a key wins; later duplicates are ignored.
					if(!this.text.ContainsKey(key)) {
						this.text.Add(key, content);
					}
				}
			}
		}
		public Dictionary<string, Content> Text {
			get {
				return this.text;
			}
		}

		public class Content {
			public bool check;
			List<Line> linedata_list = new List<Line>();
			public Content(string value) {
				// Value is "+"-separated lines of "name,face,position,point,text"; entries with
				// fewer than 5 fields are skipped and commas inside the text truncate it.
				var lines = value.Split('+');
				foreach(var line in lines) {
					var datas = line.Split(',');
					if(datas.Length >= 5) {
						var platename = datas[0];//名前
						var face = datas[1];//顔
						var platetype = datas[2];//位置
						var pointtype = datas[3];//ポイント
						// ";;" in the source stands for a line break in the spoken text.
						var text = datas[4].Replace(";;", "\n");//セリフ
						linedata_list.Add(new Line(platename, face, platetype, pointtype, text));
					}
				}
			}
			public List<Line> LineData {
				get {
					return this.linedata_list;
				}
			}

			public class Line {
				/// <summary>
				/// 名前
				/// </summary>
				/// <value>The name.</value>
				public string platename {get; private set;}
				/// <summary>
				/// 顔
				/// </summary>
				/// <value>The fance.</value>
				public string face {get; private set;}
				/// <summary>
				/// ポイントタイプ
				/// </summary>
				/// <value>The pointtype.</value>
				public string pointtype {get; private set;}
				/// <summary>
				/// プレートタイプ
				/// </summary>
				/// <value>The type of the platet.</value>
				public string platetype {get; private set;}
				/// <summary>
				/// しゃべる文
				/// </summary>
				/// <value>The text.</value>
				public string text {get; private set;}

				public Line(string _platename, string _face, string _platetype, string _pointtype, string _text) {
					this.platename = _platename;
					this.face = _face;
					this.platetype = _platetype;
					this.pointtype = _pointtype;
					this.text = _text;
				}
				/// <summary>
				/// クリック時に、コルーチンを呼び出すアクション
				/// </summary>
				/// <value>The click event.</value>
				public Func<IEnumerator> ClickEvent {get; set;}
				/// <summary>
				/// 文章を読む前に読んで
				/// </summary>
				/// <value>The linestart action.</value>
				public Action LinestartAction {get; set;}
				/// <summary>
				/// 書かれた後に発動
				/// </summary>
				/// <value>The lineend action.</value>
				public Action LineendAction {get; set;}
				/// <summary>
				/// 書かれた後に呼ばれるコルーチンイベント
				/// </summary>
				/// <value>The lineend coroutine.</value>
				public Func<IEnumerator> LineendCoroutine {get; set;}
				/// <summary>
				/// 行だけれているかどうか
				/// </summary>
				/// <value><c>true</c> if this instance is line; otherwise, <c>false</c>.</value>
				public bool IsLine {get; set;}
				/// <summary>
				/// クリック時の処理
				/// </summary>
				/// <value>The click action event.</value>
				public Action ClickActionEvent {get; set;}
			}
			/// <summary>
			/// 音のタイプ
			/// </summary>
			public enum SoundType {
				BGM, //バックグラウンドミュージック
				SE, //効果音
			}
		}

	}

}
