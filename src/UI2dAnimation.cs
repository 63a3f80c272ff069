/*
 * Copies the sprite field onto the UI2DSprite every frame, in the editor too. A null field changes
 * nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UI2DSprite))]
public class UI2dAnimation : MonoBehaviour
{
	[HideInInspector]
	public Sprite sprite;
	private UI2DSprite ui2dsprite;

	void Awake()
	{
		ui2dsprite = gameObject.GetComponent<UI2DSprite>();
	}

	void Update()
	{
		if(sprite != null)
		{
			ui2dsprite.sprite2D = sprite;
		}
	}
}
