/*
 * Lets code that is not a component start and stop coroutines by running them all on one hidden
 * Host component, made on first use and kept across scene loads. The two Call helpers wrap an
 * action in a coroutine that runs it after a delay or on the next frame.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a component, on a host object that outlives scene loads.
/// </summary>
public static class CoroutineCommon
{
	class Host : MonoBehaviour
	{
	}

	static Host host;

	static Host GetHost
	{
		get
		{
			if (host == null)
			{
				var obj = new GameObject("CoroutineCommon");
				UnityEngine.Object.DontDestroyOnLoad(obj);
				host = obj.AddComponent<Host>();
			}
			return host;
		}
	}

	public static Coroutine CallWaitForSeconds(float seconds, Action action)
	{
		return GetHost.StartCoroutine(IWaitForSeconds(seconds, action));
	}

	public static Coroutine CallWaitForOneFrame(Action action)
	{
		return GetHost.StartCoroutine(IWaitForOneFrame(action));
	}

	public static Coroutine Start(IEnumerator routine)
	{
		return GetHost.StartCoroutine(routine);
	}

	/// <summary>
	/// Stopping works only with the same IEnumerator instance that was started.
	/// </summary>
	public static void Stop(IEnumerator routine)
	{
		GetHost.StopCoroutine(routine);
	}

	static IEnumerator IWaitForSeconds(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}

	static IEnumerator IWaitForOneFrame(Action action)
	{
		yield return null;
		action();
	}
}
