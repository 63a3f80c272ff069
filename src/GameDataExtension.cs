using UnityEngine;
using System.Xml;
using System.Text;
using System.IO;
using System;

/// <summary>
/// Static loader for GameSetting and dialogue text; the download happens at most once per run
/// because of IsLoad, and GameSetting is loaded while Data is null.
/// </summary>
public class GameDataExtension  {
	private static XmlDocument param = new XmlDocument();
	private static string path = "http://params-host.example/fighter/params.php";

	/// <summary>
	/// Gets or sets the data.
	/// </summary>
	/// <value>The data.</value>
	public static GameSetting Data {get; private set;}

	/// <summary>
	/// Gets a value indicating whether this instance is load.
	/// </summary>
	/// <value><c>true</c> if this instance is load; otherwise, <c>false</c>.</value>
	public static bool IsLoad {get; private set;}

	/// <summary>
	/// Loads the XML.
	/// </summary>
	public static void LoadXML() {
		if (IsLoad) {
			return;
		}
		Data = Resources.Load<GameSetting> ("Settings/GameSetting");
		Debug.Log ((Data != null) ? "GameSetting------->読み込み成功" : "GameSetting------->読み込み失敗");
		Debug.Log ("param-------->" + param);
		try {
			// Set before the network read so a failed load is not retried on later calls.
			IsLoad = true;
			var settings = new XmlReaderSettings();
			// Refuses DTDs in the downloaded XML.
			settings.ProhibitDtd = true;
			using (var reader = XmlReader.Create(path, settings)) {
				param.Load (reader);
			}
			SetGameData ();
			var sb = new StringBuilder();
			sb.Append(Path.GetFileName(path));
			sb.Append("------->読み込み成功");
			Debug.Log (sb.ToString ());
		} catch (XmlException e) {
			var sb = new StringBuilder ();
			sb.AppendLine (e.Message);
			sb.Append(Path.GetFileName(path));
			sb.Append("------->読み込み失敗");
			Debug.LogError (sb.ToString ());
		}
	}

	/// <summary>
	/// Loads the setting.
	/// </summary>
	public static void LoadSetting() {
		// Loads from a different resource path than LoadXML ("GameSetting" vs
		// "Settings/GameSetting"), and leaves IsLoad to LoadXML's download.
		if(Data == null) {
			Data = Resources.Load<GameSetting>("GameSetting");
			Debug.Log(Data != null ? "GameSetting------->読み込み成功" : "GameSetting------->読み込み失敗");
		}
	}

	/// <summary>
	/// 指定リソースパスのステージのデータを読み込む（ステージだけってのは変な表現）
	/// </summary>
	/// <param name="path">Path.</param>
	public static void LoadResourceStageText(string path) {

		LoadSetting ();
		var texts = Resources.LoadAll<TextAsset>(path);

		foreach(var text in texts) {
			// Joins a "+" that starts a new line onto the previous line so one entry spans several
			// file lines; "\n+" is matched literally, not as a pattern.
			string str = text.text.Replace ("\n+", "+");
			// Each file becomes one Data entry, appended in LoadAll order; that order is the stage
			// index used by TextData.GetText.
			Data.StageText.WriteData(str);
		}

	}

	/// <summary>
	/// 指定リソースパスの共通部のテキストデータを読み込む
	/// </summary>
	/// <param name="path">Path.</param>
	public static void LoadResourceCommonText(string path) {
		LoadSetting ();
		var texts = Resources.LoadAll<TextAsset>(path);
		
		foreach(var text in texts) {
			string str = text.text.Replace ("\n+", "+");
			Data.CommonText.WriteData(str);
		}
	
	}

	/// <summary>
	/// ゲームデータ設定
	/// </summary>
	private static void SetGameData() {
	}

	/// <summary>
	/// タップすると音が鳴るようにするか
	/// </summary>
	private static void SetTapData() {
	}

	/// <summary>
	/// タグ文字列を作成
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="tags">Tags.</param>
	private static string TagCreate(params string[] tags) {
		var sb = new StringBuilder ();
		for (int i = 0; i < tags.Length; i++) {
			sb.Append (tags [i]);
		}
		return sb.ToString ();
	}

	/// <summary>
	/// タグから条件を満たした値をデシマルで取得
	/// </summary>
	/// <returns>The parse.</returns>
	/// <param name="tag">Tag.</param>
	private static decimal DecimalParse(string tag) {
		// Takes the first node only; a missing tag throws, while an unparsable value yields 0.
		var text = Replace (param.SelectNodes (tag)[0].InnerText);
		decimal count = 0;
		decimal.TryParse (text, out count);
		return count;
	}

	/// <summary>
	/// タグから条件を満たした値をフロートで取得
	/// </summary>
	/// <returns>The parse.</returns>
	/// <param name="tag">Tag.</param>
	private static float SingleParse(string tag) {
		
		var text = Replace (param.SelectNodes (tag)[0].InnerText);
		float count = 0;
		float.TryParse (text, out count);
		return count;
	}

	/// <summary>
	/// タグから条件を満たした値を整数で取得
	/// </summary>
	/// <returns>The parse.</returns>
	/// <param name="tag">Tag.</param>
	private static int IntParse(string tag) {
		var text = Replace (param.SelectNodes (tag)[0].InnerText);
		int count = 0;
		int.TryParse (text, out count);
		return count;
	}

	/// <summary>
	/// タグから条件を満たした値を文字列で取得
	/// </summary>
	/// <returns>The parse.</returns>
	/// <param name="tag">Tag.</param>
	private static string StringParse(string tag) {
		var text = Replace (param.SelectNodes (tag)[0].InnerText);
		return text;
	}

	/// <summary>
	/// csv形式に準じたタグから条件を満たす値を複数デシマルで取得
	/// </summary>
	/// <returns>The parses.</returns>
	/// <param name="tag">Tag.</param>
	private static decimal[] DecimalParses(string tag) {
		// Whitespace is stripped before splitting, so "1, 2" gives {1, 2}; bad fields become 0.
		var texts = Replace (param.SelectNodes (tag)[0].InnerText).Split(',');
		decimal[] counts = new decimal[texts.Length];
		for(int i = 0; i < texts.Length; i++) {
			decimal.TryParse(texts[i], out counts[i]);
		}
		return counts;
	}
	/// <summary>
	/// csv形式に準じたタグから条件を満たす値を複数フロートで取得
	/// </summary>
	/// <returns>The parses.</returns>
	/// <param name="tag">Tag.</param>
	private static float[] SingleParses(string tag) {
		var texts = Replace (param.SelectNodes (tag)[0].InnerText).Split(',');
		float[] counts = new float[texts.Length];
		for(int i = 0; i < texts.Length; i++) {
			float.TryParse(texts[i], out counts[i]);
		}
		return counts;
	}

	/// <summary>
	/// csv形式に準じたタグから条件を満たす値を複数整数で取得
	/// </summary>
	/// <returns>The parses.</returns>
	/// <param name="tag">Tag.</param>
	private static int[] IntParses(string tag) {
		var texts = Replace (param.SelectNodes (tag)[0].InnerText).Split(',');
		int[] counts = new int[texts.Length];
		for(int i = 0; i < texts.Length; i++) {
			int.TryParse(texts[i], out counts[i]);
		}
		return counts;
	}

	/// <summary>
	/// csv形式に準じたタグから条件を満たす値を複数文字列で取得
	/// </summary>
	/// <returns>The parses.</returns>
	/// <param name="tag">Tag.</param>
	private static string[] StringParses(string tag) {
		var texts = Replace (param.SelectNodes (tag)[0].InnerText).Split(',');
		return texts;
	}

	/// <summary>
	/// 取得した文字列の改行や空白を除く処理
	/// </summary>
	/// <returns>The replace.</returns>
	/// <param name="text">Text.</param>
	private static string Replace(string text) {
		// Also removes full-width spaces.
		return text.Replace("\n", string.Empty).Replace(" ", string.Empty).Replace("　", string.Empty).Replace("\t", string.Empty);
	}
}
