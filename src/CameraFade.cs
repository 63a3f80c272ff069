/*
 * Persistent singleton that drives a ScreenOverlay image effect to fade the view, optionally
 * showing an animated loading text and loading a scene during the fade. The static Start overloads
 * run a single one-way fade, while the Trans overloads fade in, run a callback, scene load or
 * caller coroutine while covered, hold, then fade back out. Every public entry point goes through
 * CameraFade.Instance and starts coroutines on it, so the Unity Start callback must already have
 * run to find body, loading_text and fader. IsActive is static state set true at the start of each
 * fade coroutine and false at its end.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class CameraFade : Singleton<CameraFade>
{
    public enum Mode
    {
        In,
        Out
    }

    /// <summary>
    /// Static, so it survives scene loads: only the first instance to reach Start builds its setup
    /// and calls DontDestroyOnLoad, and any later copy skips all of it.
    /// </summary>
    static bool isdont_destory = false;
    static bool test = false;

    #region Static-Members
    public static bool IsActive
	{
		get;
		private set;
	}
    /// <summary>
    /// Acts as a one-shot opt-out: a caller may set it false to suppress the loading text for the
    /// next Trans, and both Trans coroutines set it back to true when they finish.
    /// </summary>
    public static bool IsLoadingTextShow
    {
        get;
        set;
    }
    /// <summary>
    /// Also serves as the loop condition of ILoadingText, so hiding the text is what stops that
    /// coroutine.
    /// </summary>
    protected bool IsLoadingTextActive
    {
        get { return loading_text.gameObject.activeSelf; }
        private set { loading_text.gameObject.SetActive(value); }
    }
    [HideInInspector]
    GameObject body;
    [HideInInspector]
    TextMesh loading_text;
    [HideInInspector]
    ScreenOverlay fader;
    #endregion
    #region Inspector-Members
    [SerializeField]
    Color texture_color = Color.white;
    [SerializeField, MyRange(0, 10)]
    float trans_interval = 1f;
    [SerializeField]
    string loading = "Now Loading";
    #endregion

    #region Callback
    void Awake()
    {
        if (this.CheckInstance())
        {
            this.gameObject.name = "CameraFade";
        }
    }
    void Start()
    {
        if (!isdont_destory)
        {
            if (body == null)
            {
                // The first child is taken as the overlay body; it stays hidden until a fade
                // starts.
                body = this.transform.GetChild(0).gameObject;
            }
            body.SetActive(false);
            if (loading_text == null)
            {
                loading_text = this.transform.GetComponentInChildren<TextMesh>(true);
            }
            if (fader == null)
            {
                fader = this.transform.GetComponentInChildren<ScreenOverlay>(true);
            }
            // With no texture assigned, a 4x4 texture filled with texture_color is generated;
            // SetTextuerPixel later recolors this same texture.
            if (fader.texture == null)
            {
                Texture2D texture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                for (int x = 0; x < texture.width; x++)
                {
                    for (int y = 0; y < texture.height; y++)
                    {
                        texture.SetPixel(x, y, texture_color);
                    }
                }
                texture.Apply();
                fader.texture = texture;
            }

            IsActive = false;
            IsLoadingTextShow = true;
            isdont_destory = true;
            DontDestroyOnLoad(this.gameObject);
        }
    }
    #endregion

    #region Outer-Method
    /// <summary>
    /// When a scene name or action is given, the action runs first and then the scene loads, both
    /// after the fade reaches its end value.
    /// </summary>
    public static Coroutine Start(Mode mode,float interval)
    {
        return CameraFade.Instance._Fade(mode, interval, null, null);
    }
    public static Coroutine Start(Mode mode, float interval, string scenename)
    {
        return CameraFade.Instance._Fade(mode, interval, scenename, null);
    }
    public static Coroutine Start(Mode mode, float interval, string scenename, Action action)
    {
        return CameraFade.Instance._Fade(mode, interval,scenename,action);
    }

    /// <summary>
    /// A wait of -1, like any negative wait, makes the covered hold last trans_interval seconds.
    /// </summary>
    public static Coroutine Trans(float interval)
    {
        return CameraFade.Instance._Trans(interval, null, -1, null);
    }

    public static Coroutine Trans(float interval,string scenename)
    {
        return CameraFade.Instance._Trans(interval, scenename, -1f, null);
    }

	public static Coroutine Trans(float interval,string scenename,IEnumerator ienumerator)
	{
		return CameraFade.Instance._Trans(interval, scenename, ienumerator);
	}

	/// <summary>
	/// string.Empty means no scene load, because the coroutine tests the name with IsNullOrEmpty.
	/// </summary>
	public static Coroutine Trans(float interval,IEnumerator ienumerator)
	{
		return CameraFade.Instance._Trans(interval, string.Empty, ienumerator);
	}

    public static Coroutine Trans(float interval, float wait)
    {
        return CameraFade.Instance._Trans(interval, null, wait, null);
    }
    
    public static Coroutine Trans(float interval, Action action)
    {
        return CameraFade.Instance._Trans(interval, null, -1f, action);
    }

    public static Coroutine Trans(float interval, Action action, float wait)
    {
        return CameraFade.Instance._Trans(interval, null, wait, action);
    }
    public static Coroutine Trans(float interval, float wait, Action action)
    {
        return CameraFade.Instance._Trans(interval, null, wait, action);
    }
    public static Coroutine Trans(float interval, string scenename, float wait)
    {
        return CameraFade.Instance._Trans(interval, scenename, wait, null);
    }
    public static Coroutine Trans(float interval, string scenename, float wait, Action action)
    {
        return CameraFade.Instance._Trans(interval, scenename, wait, action);
    }

    Coroutine _Fade(Mode mode,float interval,string scenename,Action action)
    {
        return base.StartCoroutine(IFade(mode, interval,scenename, action));
    }

    Coroutine _Trans(float interval, string scenename, float wait,Action action)
    {
        return base.StartCoroutine(IFade(interval, scenename, wait,action));
    }
    Coroutine _Trans(float interval, string scenename, IEnumerator ienumerator)
    {
        return base.StartCoroutine(IFade(interval, scenename, ienumerator));
    }

    public static void SetTextuerPixel(Color color)
    {
        CameraFade.Instance._SetTextuerPixel(color);
    }
    /// <summary>
    /// Writes every pixel in place and uploads the change with Apply, so the texture must be
    /// readable; the generated one is.
    /// </summary>
    void _SetTextuerPixel(Color color)
    {
        Texture2D texture = fader.texture;
        for (int x = 0; x < texture.width; x++)
        {
            for (int y = 0; y < texture.height; y++)
            {
                texture.SetPixel(x, y, color);
            }
        }
        texture.Apply();
        fader.texture = texture;
    }
    #endregion

    #region Private-Coroutine
    IEnumerator IFade(Mode mode,float interval,string scenename,Action action)
    {
        IsActive = true;
        body.SetActive(true);

        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;

        // Mode.In ramps intensity from 0 to 1 and Mode.Out ramps it from 1 to 0.
        var min = mode == Mode.In ? 0f : 1f;
        var max = mode == Mode.In ? 1f : 0f;

        fader.intensity = min;
        // diff is refreshed before the lerp and the test is <=, so the last frame has diff at or
        // past interval, and Mathf.Lerp clamps t to 1; with interval 1 and frames at 0.5 s and
        // 1.02 s, In gives 0.5 then 1.
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            var alpha = Mathf.Lerp(min, max, diff / interval);
            fader.intensity = alpha;
            // The loading text's color is set with the same alpha as the overlay intensity.
            loading_text.color = loading_text.color.SetColor(alpha);
            yield return null;
        }
        if (action != null)
            action();

        // LoadScene takes effect on the next frame; since this object persists across loads, the
        // coroutine continues and hides body afterwards.
        if (!string.IsNullOrEmpty(scenename))
        {
            SceneManager.LoadScene(scenename);
        }

        IsActive = false;
        body.SetActive(false);
    }
    IEnumerator IFade(float interval, string scenename, float wait, Action action)
    {
        IsActive = true;
        body.SetActive(true);

        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;

        fader.intensity = 0f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            fader.intensity = Mathf.Lerp(0f, 1f, diff / interval);
            yield return null;
        }

        if (IsLoadingTextShow)
        {
            IsLoadingTextActive = true;
            base.StartCoroutine(ILoadingText());
        }

        if (action != null)
            action();

        if (!string.IsNullOrEmpty(scenename))
        {
            SceneManager.LoadScene(scenename);
        }
        // With trans_interval at its default of 1, Trans(0.5f) holds the covered screen for one
        // second and Trans(0.5f, 2f) for two; WaitForSeconds runs on scaled time.
        float waitinterval = wait < 0 ? trans_interval : wait;
        yield return new WaitForSeconds(waitinterval);

        if (IsLoadingTextShow)
        {
            // ILoadingText checks this flag only between passes, so it stops after finishing its
            // current pass of typing.
            IsLoadingTextActive = false;
        }

        // timeSinceLevelLoad restarts at zero after a scene load, so starttime must be taken again
        // here, after the load, for the fade-out to time correctly.
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            fader.intensity = Mathf.Lerp(1f, 0f, diff / interval);
            yield return null;
        }
        // Restores the default so that suppressing the text lasts for one Trans only.
        if (!IsLoadingTextShow)
        {
            IsLoadingTextShow = true;
        }

        IsActive = false;
        body.SetActive(false);
    }

	IEnumerator IFade(float interval, string scenename,IEnumerator ienumerator)
	{
		IsActive = true;
		body.SetActive(true);

		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;

		fader.intensity = 0f;
		while (diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			fader.intensity = Mathf.Lerp(0f, 1f, diff / interval);
			yield return null;
		}

        if (IsLoadingTextShow)
        {
            IsLoadingTextActive = true;
            base.StartCoroutine(ILoadingText());
        }

		if (!string.IsNullOrEmpty(scenename))
		{
			SceneManager.LoadScene(scenename);
		}

		// The caller's coroutine runs while the screen is covered, and the fade-back waits for it
		// to finish; it runs on this persistent object, so the scene load does not stop it.
		if (ienumerator != null)
		{
			yield return base.StartCoroutine(ienumerator);
		}

        if (IsLoadingTextShow)
        {
            IsLoadingTextActive = false;
        }

		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		while (diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			fader.intensity = Mathf.Lerp(1f, 0f, diff / interval);
			yield return null;
		}
        if (!IsLoadingTextShow)
        {
            IsLoadingTextShow = true;
        }

		IsActive = false;
		body.SetActive(false);
	}

    /// <summary>
    /// Clears the text, then adds the characters of loading one per 0.01 s, then pauses a random 10
    /// to 50 percent of trans_interval (0.1 to 0.5 s at the default), and repeats while the text is
    /// active.
    /// </summary>
    IEnumerator ILoadingText()
    {
        while (IsLoadingTextActive)
        {
            loading_text.text = string.Empty;
            for (int i = 0; i < loading.Length; i++)
            {
                string text = PublicMethod.StringBuild(loading_text.text, loading[i].ToString());
                loading_text.text = text;
                yield return new WaitForSeconds(0.01f);
            }
            yield return new WaitForSeconds(trans_interval * UnityEngine.Random.Range(0.1f, 0.5f));
        }
    }
    #endregion
}
