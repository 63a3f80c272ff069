using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reuses instances of a prefab, such as the tap effect, instead of making one per use.
/// </summary>
public static class ObjectPool
{
	static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>
	/// Forgets the instances that went with the last scene.
	/// </summary>
	public static void PoolCheck()
	{
		foreach (var pool in pools.Values)
			pool.RemoveAll(obj => obj == null);
	}

	/// <summary>
	/// An inactive instance of the prefab from the pool, or a new one, made active.
	/// </summary>
	public static GameObject GetGameObject(GameObject prefab)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new List<GameObject>();
			pools.Add(prefab, pool);
		}
		var obj = pool.FirstOrDefault(item => item != null && !item.activeSelf);
		if (obj == null)
		{
			obj = Object.Instantiate(prefab);
			pool.Add(obj);
		}
		obj.SetActive(true);
		return obj;
	}

	/// <summary>
	/// Gives the instance back: it is put away inactive, or destroyed when isdestroy is set.
	/// </summary>
	public static void ReleaseGameObject(GameObject obj, bool isdestroy)
	{
		if (isdestroy)
		{
			foreach (var pool in pools.Values)
				pool.Remove(obj);
			Object.Destroy(obj);
		}
		else
		{
			obj.SetActive(false);
		}
	}
}
