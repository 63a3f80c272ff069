using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fader that covers the screen with a full-screen sprite. It outlives scene loads; with
/// IsLodingAnima set, the loading animation shows while a scene loads under the cover.
/// </summary>
public class FadeManager : Singleton<FadeManager>
{
	[SerializeField]
	UI2DSprite cover;

	public bool IsLodingAnima { get; set; }

	void Awake()
	{
		if (CheckInstance())
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	/// <summary>
	/// Colour of the cover for the next fades; its alpha is kept.
	/// </summary>
	public static void SetColor(Color c)
	{
		UI2DSprite cover = Instance.cover;
		cover.color = new Color(c.r, c.g, c.b, cover.alpha);
	}

	/// <summary>
	/// Lifts the cover over the given seconds.
	/// </summary>
	public IEnumerator Brightly(float seconds)
	{
		if (IsLodingAnima && LoadingAnimation.Instance != null)
		{
			LoadingAnimation.Instance.AnimaStop(seconds);
		}
		yield return StartCoroutine(IFade(1f, 0f, seconds));
		cover.gameObject.SetActive(false);
	}

	/// <summary>
	/// Covers the screen and loads the scene under the cover, which is lifted once it is in. The
	/// lifting runs here, as the caller may go with the old scene.
	/// </summary>
	public IEnumerator Darkly(string scenename, float seconds)
	{
		yield return StartCoroutine(IFade(0f, 1f, seconds));
		if (IsLodingAnima && LoadingAnimation.Instance != null)
		{
			LoadingAnimation.Instance.AnimaStart(seconds);
		}
		SceneManager.LoadScene(scenename);
		StartCoroutine(Brightly(seconds));
	}

	/// <summary>
	/// Covers the screen, runs atCovered while it is covered, then lifts the cover.
	/// </summary>
	public IEnumerator TransFade(float seconds, Action atCovered)
	{
		yield return StartCoroutine(IFade(0f, 1f, seconds));
		if (atCovered != null)
		{
			atCovered();
		}
		yield return StartCoroutine(IFade(1f, 0f, seconds));
		cover.gameObject.SetActive(false);
	}

	/// <summary>
	/// Takes the cover's alpha from one value to the other; real time is used, as a scene load
	/// restarts the level time.
	/// </summary>
	IEnumerator IFade(float from, float to, float seconds)
	{
		cover.gameObject.SetActive(true);
		float starttime = Time.time;
		float diff = 0f;
		while (diff <= seconds)
		{
			diff = Time.time - starttime;
			cover.alpha = Mathf.Lerp(from, to, diff / seconds);
			yield return null;
		}
	}
}
