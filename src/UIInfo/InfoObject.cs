/*
 * Holds a set of BaseUIInfo panels, a close button and a logo label, and exposes them through
 * properties.
 */
using UnityEngine;

namespace UIInfo
{
	public class InfoObject : MonoBehaviour
	{
		[SerializeField]
		BaseUIInfo[] infos;

		[SerializeField]
		GameObject close;
		[SerializeField]
		UILabel logo_label;

		public bool IsCloseButtonActive
		{
			get=>close.activeSelf;
			set=>close.SetActive(value);
		}

		public string LogoLabel
		{
			get=>logo_label.text;
			set=>logo_label.text = value;
		}

		public BaseUIInfo[] Infos => infos;

		/// <summary>
		/// Resets to a closed state: hides the close button, initializes every panel and
		/// deactivates each active one.
		/// </summary>
		public void Init()
		{
			if (IsCloseButtonActive)
			{
				IsCloseButtonActive = false;
			}

			for (int i = 0; i < infos.Length; i++)
			{
				infos[i].Init();

				if (infos[i].IsActive)
				{
					infos[i].IsActive = false;
				}
			}
		}
	}
}
