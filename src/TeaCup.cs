/*
 * Fixes enableids to 1, so the cup appears only in scenes whose parsed stage number is 1 or more.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeaCup : ObjectEnable
{
	public override void Init()
	{
		enableids = new List<int>() { 1 };
		base.Init();
	}
}
