using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Extensions for the engine's and NGUI's objects, also called as plain static methods.
/// </summary>
public static class MyExtention
{
	/// <summary>
	/// Every descendant, depth first in child order, without the object itself; inactive ones and
	/// what lies under them only when includeInactive is set.
	/// </summary>
	public static List<Transform> GetAllChildren(this Transform t, bool includeInactive = false)
	{
		return GetAllChildren<Transform>(t, includeInactive);
	}

	/// <summary>
	/// The T component of every descendant that has one, in the order of GetAllChildren.
	/// </summary>
	public static List<T> GetAllChildren<T>(this Transform t, bool includeInactive = false)
	{
		var list = new List<T>();
		foreach (Transform child in t)
		{
			if (!includeInactive && !child.gameObject.activeSelf)
				continue;
			var component = child.GetComponent<T>();
			if (component != null)
				list.Add(component);
			list.AddRange(child.GetAllChildren<T>(includeInactive));
		}
		return list;
	}

	public static List<T> GetAllChildren<T>(this GameObject g, bool includeInactive = false)
	{
		return g.transform.GetAllChildren<T>(includeInactive);
	}

	/// <summary>
	/// The T component of each direct child that has one.
	/// </summary>
	public static List<T> GetChildComponents<T>(this Transform t)
	{
		return t.Cast<Transform>().Select(child => child.GetComponent<T>()).Where(component => component != null).ToList();
	}

	public static void SetActive(this Component c, bool active)
	{
		c.gameObject.SetActive(active);
	}

	/// <summary>
	/// Keeps the colour and replaces its alpha.
	/// </summary>
	public static void SetColor(this SpriteRenderer r, float alpha)
	{
		r.color = SetColor(r.color, alpha);
	}

	public static Color SetColor(this Color c, float alpha)
	{
		return new Color(c.r, c.g, c.b, alpha);
	}

	public static void Collider2DEnable(this GameObject g, bool enable)
	{
		var coll2d = g.GetComponent<Collider2D>();
		if (coll2d != null)
			coll2d.enabled = enable;
	}

	public static Collider2D GetCollider2D(this Component c)
	{
		return c.GetComponent<Collider2D>();
	}

	/// <summary>
	/// Sets the duration, and the curve and finish callback when given, and leaves the tween
	/// switched off until it is played.
	/// </summary>
	public static void TweenInit(this UITweener t, float duration, AnimationCurve curve = null, EventDelegate.Callback onFinished = null)
	{
		t.duration = duration;
		if (curve != null)
			t.animationCurve = curve;
		if (onFinished != null)
			t.SetOnFinished(onFinished);
		t.enabled = false;
	}

	public static void TweenInit(this UITweener t, float duration, EventDelegate.Callback onFinished)
	{
		TweenInit(t, duration, null, onFinished);
	}

	/// <summary>
	/// True when the lists hold the same items, position by position, at every position that both
	/// have; e.g. an owl's five step counts {4, 0, 1, 0, 0} equal the three answers {4, 0, 1}.
	/// </summary>
	public static bool ListEqual<T>(this List<T> a, List<T> b)
	{
		return a.Zip(b, (x, y) => EqualityComparer<T>.Default.Equals(x, y)).All(same => same);
	}

	public static void Swap<T>(this List<T> list, int i, int j)
	{
		var temp = list[i];
		list[i] = list[j];
		list[j] = temp;
	}

	/// <summary>
	/// Replaces each of the targets with the replacement.
	/// </summary>
	public static string MultipleReplace(this string s, string replacement, string[] targets)
	{
		foreach (var target in targets)
			s = s.Replace(target, replacement);
		return s;
	}

	/// <summary>
	/// True when value lies within range of centre.
	/// </summary>
	public static bool RotationRange(float value, float centre, float range)
	{
		return Mathf.Abs(value - centre) <= range;
	}

	/// <summary>
	/// Lets the anchor place its object once more, after its offset changed.
	/// </summary>
	public static void AnchorUpdate(this UIAnchor a)
	{
		a.enabled = true;
	}
}
