using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// シーンデータを管理するクラス
/// シーン名が変わったり、人数が変わるとき、編集をしてやる必要がある
/// </summary>
[System.Serializable]
public class SceneData  {

	//シーン名リスト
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
	/// シーン名初期化処理
	/// </summary>
	public void Init() {
		
		// Only logs names; nothing fills this list in the shown code, so the loop does nothing by
		// default.
		foreach(var scenename in this.SceneList) {
			Debug.Log("SceneData->"+scenename);
		}
	}
}
