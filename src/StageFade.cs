/*
 * Covers scene changes with a full-screen sprite in two ways. FadeinStart and FadeoutStart drive
 * two TweenAlpha components added in Awake and run the stored fnish callback when each tween ends.
 * Only the fade-out finish hides the sprite and resets both tweens. The coroutines instead lerp
 * alpha by hand from level time. ITransAction and ITrans fade in, run their work while the screen
 * is covered, then fade out.
 */
using UnityEngine;
using System.Collections;
using System;

public class StageFade : MonoBehaviour {

	[SerializeField]
	private SpriteRenderer bgfade;
	private TweenObj tweenbg;
	private GameObject cache_gameobj;
	
	public bool IsFadeBg
	{
		get { return cache_gameobj.activeSelf; }
		set { cache_gameobj.SetActive(value); }
	}

	public FinishMethod fnish;
	private Action fadeinmethod;
	private Action fadeoutmethod;

	public struct FinishMethod
	{
		public Func<IEnumerator> fadein;
		public Func<IEnumerator> fadeout;
		
		public FinishMethod(Func<IEnumerator> _fadein, Func<IEnumerator> _fadeout)
		{
			this.fadein = _fadein;
			this.fadeout = _fadeout;
		}
	}

	/// <summary>
	/// Inside StageFade, this nested struct hides the top-level TweenObj component of the same
	/// name.
	/// </summary>
	struct TweenObj
	{
		public TweenAlpha fadein;
		public TweenAlpha fadeout;
	}

	void Awake()
	{
		cache_gameobj = bgfade.gameObject;
		tweenbg.fadein = cache_gameobj.AddComponent<TweenAlpha>();
		// Both tweens start disabled so adding them does not begin a fade. The overlay stays
		// hidden until a fade shows it.
		tweenbg.fadein.enabled = false;
		tweenbg.fadein.from = 0.0f;
		tweenbg.fadein.to = 1.0f;
		
		tweenbg.fadeout = cache_gameobj.AddComponent<TweenAlpha>();
		tweenbg.fadeout.enabled = false;
		tweenbg.fadeout.from = 1.0f;
		tweenbg.fadeout.to = 0.0f;

		IsFadeBg = false;
	}

	void Start () 
	{
	}

	public void FadeinStart(Func<IEnumerator> method, Color color, float fadetime)
	{
		tweenbg.fadein.duration = fadetime;
		fnish.fadein = method;
		bgfade.color = color;
		IsFadeBg = true;
		// IFadeinFinish reads fnish.fadein only when the tween ends, so a later FadeinStart call
		// replaces the method that runs.
		tweenbg.fadein.SetOnFinished(() => StartCoroutine(IFadeinFinish()));
		tweenbg.fadein.PlayForward();
	}

	public void FadeoutStart(Func<IEnumerator> method, Color color, float fadetime)
	{
		tweenbg.fadeout.duration = fadetime;
		fnish.fadeout = method;
		bgfade.color = color;
		tweenbg.fadeout.SetOnFinished(() => StartCoroutine(IFadeoutFinish()));
		tweenbg.fadeout.PlayForward();
	}
	
	private IEnumerator IFadeinFinish()
	{
		if(fnish.fadein != null)
		{
			yield return StartCoroutine(fnish.fadein());
		}
		else
			yield return null;
	}

	private IEnumerator IFadeoutFinish()
	{
		IsFadeBg = false;
		// Disabling and rewinding both tweens lets the next FadeinStart and FadeoutStart play from
		// their start values.
		tweenbg.fadein.enabled = false;
		tweenbg.fadeout.enabled = false;
		tweenbg.fadein.ResetToBeginning();
		tweenbg.fadeout.ResetToBeginning();
		if(fnish.fadeout != null)
		{
			yield return StartCoroutine(fnish.fadeout());
		}
		else
			yield return null;
	}

	/// <summary>
	/// Unlike IFadeoutStart, this leaves the overlay opaque and shown while method runs, and method
	/// must not be null.
	/// </summary>
	public IEnumerator IFadeinStart(Func<IEnumerator> method, Color color, float fadetime)
	{
		bgfade.SetColor(1.0f);
		bgfade.SetActive(true);
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = fadetime;


		// The loop runs one more frame after diff passes interval. Mathf.Lerp clamps diff /
		// interval to 1, so that frame sets full alpha.
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval);
			bgfade.SetColor(alpha);
			yield return null;	
		}

		yield return StartCoroutine(method());
	}
	
	public IEnumerator IFadeoutStart(Func<IEnumerator> method, Color color, float fadetime)
	{
		bgfade.SetColor(1.0f);
		bgfade.SetActive(true);
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = fadetime;
		
		
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(1.0f, 0.0f, diff / interval);
			bgfade.SetColor(alpha);
			yield return null;	
		}

		// The overlay is cleared and hidden before method runs.
		bgfade.SetColor(0.0f);
		bgfade.SetActive(false);

		yield return StartCoroutine(method());
	}

	public IEnumerator ITransAction(Action method, Color color, float fadetime)
	{
		bgfade.SetColor(1.0f);
		bgfade.SetActive(true);

		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		// Half the time fades in and half fades out. For example, fadetime 1 gives 0.5 s to opaque
		// and 0.5 s back to clear.
		float interval = fadetime / 2.0f;
		
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval);
			bgfade.SetColor(alpha);
			yield return null;	
		}

		// The action runs once while the screen is fully covered.
		if(method != null)
			method();

		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(1.0f, 0.0f, diff / interval);
			bgfade.SetColor(alpha);
			yield return null;	
		}

		bgfade.SetColor(0.0f);
		bgfade.SetActive(false);
		yield return null;
	}

	public IEnumerator ITrans(Func<IEnumerator> method, Color color, float fadetime)
	{
		bgfade.SetColor(1.0f);
		bgfade.SetActive(true);
		
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = fadetime / 2.0f;
		
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval);
			bgfade.SetColor(alpha);
			yield return null;	
		}
		
		// Unlike ITransAction, the fade-out waits until the method's coroutine has finished. A
		// null method skips straight to the fade-out.
		if(method != null)
			yield return StartCoroutine(method());
		
		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(1.0f, 0.0f, diff / interval);
			bgfade.SetColor(alpha);
			yield return null;	
		}
		
		bgfade.SetColor(0.0f);
		bgfade.SetActive(false);
		yield return null;
	}
}
