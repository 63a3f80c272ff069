/*
 * Plays a one-shot press pulse on the local scale. StarUp grows the object from the scale captured
 * at first initialisation to pressed over half of interval, then shrinks it back over the other
 * half. Init runs its body once, whether Awake or StarUp gets there first. tweenstart drops repeat
 * calls until the pulse ends.
 */
using UnityEngine;
using System.Collections;

public class ButtonTweenScale : BaseObject
{
	private bool isinit = false;
	private bool tweenstart = false;
	private Vector3 initscale;
	[SerializeField]
	private Vector2 pressed = Vector2.one * 1.03f;
	[SerializeField]
	private float interval = 0.1f;

	protected override void Awake()
	{
		Init();
	}

	private void Init()
	{
		if(isinit)
			return;

		base.Awake();
		initscale = LocalScale;
		isinit = true;
	}

	public void StarUp()
	{
		if(tweenstart)
			return;

		Init();
		tweenstart = true;
		StartCoroutine(ITween());
	}

	private IEnumerator ITween()
	{
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		// With the default interval of 0.1 s, each half lasts 0.05 s.
		float half = interval / 2.0f;
		while(diff <= half)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			Vector2 scale = Vector2.Lerp(initscale, pressed, diff / half);
			LocalScale = scale;
			yield return null;
		}

		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		while(diff <= half)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			Vector2 scale = Vector2.Lerp(pressed, initscale, diff / half);
			LocalScale = scale;
			yield return null;
		}

		tweenstart = false;
	}
}
