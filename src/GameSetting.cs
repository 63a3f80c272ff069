using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Settings asset; enabling it rebuilds both text tables from Resources.
/// </summary>
public class GameSetting : ScriptableObject {


	[SerializeField] //共通データ
		private TextData commontext;
	[SerializeField] //ステージ、イベントでの切り替わり有データ
		private TextData stagetext;
	
	[SerializeField] //シーン一覧
		private List<string> scenelist = new List<string>();
	/// <summary>
	/// Scenes the list.
	/// </summary>
	/// <value>The scene list.</value>
	public List<string> SceneList {
		get {
			return this.scenelist;
		}
	}

	/// <summary>
	/// Common the text.
	/// </summary>
	/// <value>The common text.</value>
	public TextData CommonText {
		get {
			return this.commontext;
		}
	}

	/// <summary>
	/// Stages the text.
	/// </summary>
	/// <value>The stage text.</value>
	public TextData StageText {
		get {
			return this.stagetext;
		}
	}

	private void OnEnable() {
		this.Init ();
	}
	/// <summary>
	/// ゲートセッティング初期化
	/// </summary>
	[ContextMenu("Init")]
	private void Init() {
		//シーン一覧取得
		SceneNameEntry ();

		// Clears before reloading so re-enabling the asset does not append duplicate entries.
		CommonText.Init ();
		StageText.Init ();

		GameDataExtension.LoadResourceStageText ("Text/Stage");
		GameDataExtension.LoadResourceCommonText ("Text/Common");
	}

	private void SceneNameEntry() {
	}
}
