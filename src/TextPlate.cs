/*
 * Manages the speaker plate beside dialogue text. IconPlate extends NamePlate and is the only
 * plate this component holds. PlateChange shows it with a name label and a face sprite built from
 * the name, or hides it. PlateActive and PlateColor act only while the plate is already active,
 * and Init must run first because it caches the components.
 */
using System;
using UnityEngine;

public class TextPlate : MonoBehaviour
{
	[Serializable] public class NamePlate
	{
		[SerializeField] protected GameObject	obj			= null;

		protected UISprite 	name_plate;
		protected UILabel	name_label;

		/// <summary>
		/// Caches the UISprite on obj and the UILabel on its first child, then hides the plate.
		/// </summary>
		public virtual void Init()
		{
			name_plate = obj.GetComponent<UISprite>();
			name_label = obj.transform.GetChild(0).GetComponent<UILabel>();

			if(IsActive)
			{
				IsActive = false;
			}
		}

		public bool IsActive	{ get{ return obj.activeSelf; } set{ obj.SetActive(value); } }

		public virtual void PlateColor(bool dark)
		{

		}

		public string NameLabel { get{ return name_label.text; } set{ name_label.text = value; } }
	}

	[Serializable] public class IconPlate : NamePlate
	{
		UISprite icon_plate;

		/// <summary>
		/// Does not call the base Init. The label is taken from the first child of the icon
		/// sprite's transform, and name_plate stays unset.
		/// </summary>
		public override void Init()
		{
			icon_plate = obj.GetComponent<UISprite>();			
			name_label = icon_plate.cachedTransform.GetChild(0).GetComponent<UILabel>();
			
			if(IsActive)
			{
				IsActive = false;
			}
		}

		public string SpriteName	{ get{ return icon_plate.spriteName; } set{ icon_plate.spriteName = value; } }

		public override void PlateColor(bool dark)
		{
			// Dark uses gray for both the sprite and the label; otherwise both are white.
			icon_plate.SetColor(dark ? Color.gray : Color.white);
			name_label.SetColor(dark ? Color.gray : Color.white);
		}
	}

	public enum PlateType
	{
		Name,
		Icon
	}

	public enum PointType
	{
		None,
		Left,
		Right
	}

	[SerializeField] IconPlate		iconplate;

	public void Init()
	{
		iconplate.Init();

	}

	// Use this for initialization
	void Start ()
	{
	}

	public void PlateActive(bool active)
	{
		// Because of this check, PlateActive(true) cannot show a hidden plate; it can only hide an
		// active one.
		if(iconplate.IsActive)
		{
			iconplate.IsActive = active;
		}
	}

	//色を暗くする
	public void PlateColor(bool dark)
	{
		if(iconplate.IsActive)
		{
			iconplate.PlateColor(dark);
		}
	}

	//プレートの変更
	public void PlateChange(PlateType tyep,string _name)
	{
		// A null or empty name hides the plate and skips the label and sprite updates.
		if(string.IsNullOrEmpty(_name))
		{
			iconplate.IsActive = false;
			return;
		}

		// Name type hides the icon plate, and Icon type shows it.
		var isname		= (tyep == PlateType.Name) ?	true : false;

		iconplate.IsActive	= !isname;

		if(iconplate.IsActive)
		{
			iconplate.PlateColor(false);

			iconplate.NameLabel		= _name;
			// The sprite name is built by PublicMethod.StringBuild from the name wrapped in "顔("
			// and ")".
			iconplate.SpriteName	= PublicMethod.StringBuild("顔(", _name, ")");
		}
	}
	
}
