/*
 * Applies one color to an NGUI button and its label, with flags choosing which extra button states
 * also receive it.
 */
using System;
using UnityEngine;

public class NGUIButtons : MonoBehaviour
{
	[FlagsAttribute] public enum ColorMode
	{
		Nomal		= (1 << 0),
		Hover		= (1 << 1),
		Pressed		= (1 << 2),
		All			= Nomal | Hover | Pressed		
	}

	[SerializeField] UIButton	button	= null;
	[SerializeField] UILabel	label	= null;

	/// <summary>
	/// defaultColor is always set when a button exists, while hover and pressed are set only when
	/// flagged. So All sets all three, and the default Nomal sets only the default. The label gets
	/// the color regardless of mode.
	/// </summary>
	public void SetColor(Color color, ColorMode mode = ColorMode.Nomal)
	{
		if(button != null)
		{
			button.defaultColor	= color;
			if(mode.HasFlag(ColorMode.Hover))
			{
				button.hover	= color;
			}
			if(mode.HasFlag(ColorMode.Pressed))
			{
				button.pressed	= color;
			}
		}

		if(label != null)
		{
			label.color = color;
		}
	}

}
