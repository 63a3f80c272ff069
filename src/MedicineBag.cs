/*
 * Holds a count and type plus target's children sorted by name. Points is null until Init runs,
 * and Reset clears only the count and type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MedicineBag : MonoBehaviour 
{
	[SerializeField]
	private Transform target;
	private List<Transform> points;
	public int Count { get; set; }
	public int Type { get; set; }
	public List<Transform> Points
	{
		get { return points; }
	}

	public void Init()
	{
		points = target.Cast<Transform>().OrderBy(t => t.name).ToList();
	}
	public void Reset()
	{
		Count = 0;
		Type = 0;
	}
}
