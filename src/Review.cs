/*
 * Review prompt: Start reads the target URL from PlayerPrefs, OnReview stores a flag and opens the
 * URL, and both buttons hide the prompt.
 */
using UnityEngine;

public class Review : MonoBehaviour
{
	[SerializeField] GameObject obj;

	string url;

	#region Method
	//初期化
	void Start()
	{
		url = PlayerPrefs.GetString("reviewurl");

	}

	//レビューを書くをクリックしたとき
	public void OnReview()
	{
		PlayerPrefs.SetInt("レビュー", 1);
		Application.OpenURL(url);

		obj.SetActive(false);
	}

	//レビューを後で書くをクリックしたとき
	public void OnLaterReview()
	{
		obj.SetActive(false);
	}
	#endregion Method
}
