/*
 * At Start, anchors this object's UIBasicSprite to its UI root with the serialized left, bottom,
 * right and top margins. Init can be called again to reapply them.
 */
using UnityEngine;
using System;

public class UIRootAnchor : MonoBehaviour 
{
	[Serializable]
	private struct AnchorMargin
	{
		public int left;
		public int bottom;
		public int right;
		public int top;
	}
	[SerializeField]
	private AnchorMargin margin;

	void Start () 
	{
		Init();
	}

	public void Init()
	{
		UIBasicSprite ui = gameObject.GetComponent<UIBasicSprite>();
		ui.SetAnchor(ui.root.gameObject, margin.left, margin.bottom, margin.right, margin.top);
		ui.UpdateAnchors();
	}
}
