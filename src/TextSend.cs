/*
 * Extends BaseTextSend with a name label exposed as a text property.
 */
using System;

using UnityEngine;

using StageGame;

[Serializable] public class TextSend :BaseTextSend
{
	[Header("追加パーツ")]
	[SerializeField] UILabel		name_label		= null;

	public string NameLabel { get{ return name_label.text; } set{ name_label.text = value; } }
	
}
