/*
 * Init caches this object and its transform, then visits its children down to five levels, depth
 * first and in name order. Each UIEventTrigger found is registered under its object's name with
 * spaces removed, and each ObjectEnable found is initialized. This object itself is not scanned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 上部UI管理用
/// </summary>
[AddComponentMenu("EscapeSystem/UpScreenEvent"), RequireComponent(typeof(UIEventTrigger))]
public class UpScreenEvent : MonoBehaviour
{
	//イベントトリガー郡
	Dictionary<string, UIEventTrigger> eventtrigger = new Dictionary<string, UIEventTrigger>();

	public Dictionary<string, UIEventTrigger> EventTrigger { get { return eventtrigger; } }

	public GameObject CacheGameObject { get; private set; }
	public Transform CacheTransform { get; private set; }

	// Use this for initialization
	public void Init()
	{
        // These stay null until Init runs.
        CacheGameObject = gameObject;
        CacheTransform = transform;
		foreach (Transform d in CacheTransform.Cast<Transform>().OrderBy(t => t.name))
		{
			AddList(d);
			foreach (Transform tit in d.Cast<Transform>().OrderBy(t => t.name))
			{
				AddList(tit);
				foreach (Transform space in tit.Cast<Transform>().OrderBy(t => t.name))
				{
					AddList(space);
					foreach (Transform right in space.Cast<Transform>().OrderBy(t => t.name))
					{
						AddList(right);
						foreach (Transform click in right.Cast<Transform>().OrderBy(t => t.name))
						{
							AddList(click);
						}
					}
				}
			}
		}
	}

	void AddList(Transform obj)
	{
		UIEventTrigger tmp = obj.GetComponent<UIEventTrigger>();

		if (tmp != null)
		{
			// Only space characters are removed, so "Menu Button" becomes "MenuButton". When two
			// objects give the same key, the first one visited keeps it.
			string str = obj.name.Replace(" ", string.Empty);
			if (!eventtrigger.ContainsKey(str))
			{
				eventtrigger.Add(str, tmp);
			}
		}

        ObjectEnable enabletmp = obj.GetComponent<ObjectEnable>();
        if (enabletmp != null)
        {
            enabletmp.Init();
        }
    }
}
