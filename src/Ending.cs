/*
 * Runs the ending sequence. Awake gathers the pages under pageobj in name order, hides each one
 * and gives it a one-second alpha tween. Start then fades the screen in and shows the first page.
 * Every page tween reports to one counter in TweenFinish, which chains fade-in, hold, fade-out and
 * the next page, and then shows either a feedback popup or the end buttons. The public methods
 * handle the player's choices: they log them, open a review link, mail link or web page, or start
 * a white fade to Title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ActTransmission;
using System;

public class Ending : MonoBehaviour {
	[SerializeField]
	private Transform pageobj;
	[SerializeField]
	private AnimationCurve ani_curve;
	[SerializeField]
	private Popup popup;
	[SerializeField]
	private GameObject buttons;

	private List<TweenAlpha> pages = new List<TweenAlpha>();
	
	void Awake () {

		// Sorting by name fixes the page order whatever the hierarchy order is. TweenFinish needs
		// at least three children, each with a UI2DSprite.
		foreach(var t in pageobj.Cast<Transform>().OrderBy(t => t.name))
		{
			UI2DSprite ui2d = t.GetComponent<UI2DSprite>();
			ui2d.alpha = 0.0f;
			ui2d.SetActive(false);
			var ta = t.gameObject.AddComponent<TweenAlpha>();
			ta.from = 0.0f;
			ta.to = 1.0f;
			ta.animationCurve = ani_curve;
			ta.duration = 1f;
			ta.SetOnFinished(TweenFinish);
			pages.Add(ta);
		}
	}

	IEnumerator Start () 
	{
		Singleton<FadeManager>.Instance.IsLodingAnima = false;
		// Waits for the 0.5 s Brightly fade before the music starts and the first page appears.
		yield return StartCoroutine(Singleton<FadeManager>.Instance.Brightly(0.5f));
		AudioController.PlayMusic("タイトル・リザルト");
		Singleton<FadeManager>.Instance.IsLodingAnima = true;
		pages[0].SetActive(true);
	}

	private int count = 0;
	/// <summary>
	/// Counts finished tweens across all pages, so only one page may tween at a time. Trace: at 1,
	/// page 0 is fully shown and reverses 2 s later. At 2, its fade-out is done, so it is hidden
	/// and page 1 appears 2 s later. Counts 3 and 4 repeat this from page 1 to page 2. At 5, page 2
	/// is shown and the closing step starts.
	/// </summary>
	private void TweenFinish()
	{
		count++;
		if(count == 1)
			CoroutineCommon.CallWaitForSeconds(2.0f, () => pages[0].PlayReverse());
		else if(count == 2)
		{
			pages[0].SetActive(false);
			CoroutineCommon.CallWaitForSeconds(2.0f, () => pages[1].SetActive(true));
		}
		else if(count == 3)
			CoroutineCommon.CallWaitForSeconds(2.0f, () => pages[1].PlayReverse());
		else if(count == 4)
		{
			pages[1].SetActive(false);
			CoroutineCommon.CallWaitForSeconds(2.0f, () => pages[2].SetActive(true));
		}
		else if(count == 5)
		{
			StartCoroutine(ILastShow());
		}
	}

	IEnumerator ILastShow()
	{
		yield return new WaitForSeconds(1.0f);
		// Once a Yes in the review or report panel has stored 1 under this key, later endings skip
		// the popup and go straight to the buttons.
		if(PlayerPrefs.GetInt("感想", 0) != 1)
			popup.body.SetActive(true);
		else
			buttons.SetActive(true);
	}

	public void OnHowWas(string objname)
	{
		popup.popupobj.SetActive(false);
		if(objname == "Yes")
			popup.reviewobj.SetActive(true);
		else
			popup.reportobj.SetActive(true);
	}

	public void OnReview(string objname)
	{
		if(objname == "Yes")
		{
			// Both answers end in ButtonNO. Only Yes stores the flag, logs the choice and opens
			// the review link read from preferences.
			PlayerPrefs.SetInt("感想", 1);
			PostData pd = new PostData("review", 1);
			StartCoroutine(DataTransmission.LogToServer(false, pd));

			StartCoroutine(IReview());
		}
		ButtonNO();
	}
	IEnumerator IReview()
	{
		AudioController.Play("タップ");
		yield return new WaitForSeconds(0.2f);
		Application.OpenURL(PlayerPrefs.GetString("reviewurl"));
	}

	public void OnReport(string objname)
	{
		if(objname == "Yes")
		{
			PlayerPrefs.SetInt("感想", 1);
			PostData pd = new PostData("report", 1);
			StartCoroutine(DataTransmission.LogToServer(false, pd));

			StartCoroutine(IReport());
		}
		ButtonNO();
	}
	IEnumerator IReport()
	{
		AudioController.Play("タップ");
		yield return new WaitForSeconds(0.2f);
		string email = "feedback@mail.example";
		string subject = PublicMethod.StringBuild("ゲームの改善点など");
		// The subject is escaped before it goes into the mailto query.
		subject = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(subject));
		// create email
		string send_content = PublicMethod.StringBuild("mailto:"+email+"?subject="+subject);

		Application.OpenURL(send_content);
	}

	private void ButtonNO()
	{
		popup.body.SetActive(false);
		buttons.SetActive(true);
	}
	public void OnLineStamp()
	{
		PostData pd = new PostData("linestore", 1);
		StartCoroutine(DataTransmission.LogToServer(false, pd));

		string appli = string.Empty;
		appli = "appli";
		string base_url = PublicMethod.StringBuild(ServerExamination.BaseURL, "webview/linestamp/linestamp.php");
		// The hash query value falls back to none when no hash is stored.
		string url_all = PublicMethod.StringBuild(base_url, "?aid=", "YOUR_APP_ID",
			"&os=", "android", "&hash=", PlayerPrefs.GetString("hash", "none"),
			"&viewtype=inline", "&mode=", appli);
		Application.OpenURL(url_all);
	}

	public void OnTitle()
	{
		StartCoroutine(ITitle());
	}

	IEnumerator ITitle()
	{
		AudioController.Play("タップ");
		yield return new WaitForSeconds(0.2f);

		// The music fade runs alongside the white Darkly fade toward Title, and both take 0.5 s.
		AudioController.StopMusic(0.5f);
		FadeManager.SetColor(Color.white);
		StartCoroutine(Singleton<FadeManager>.Instance.Darkly("Title", 0.5f));
	}

	[Serializable]
	private struct Popup
	{
		public GameObject body;
		public TweenScale scale;
		public GameObject popupobj;
		public GameObject reviewobj;
		public GameObject reportobj;
	}
}
