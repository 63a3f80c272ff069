/*
 * Base for toggled info panels: OnMenu shows a hidden panel or closes a visible one through
 * OnMenuClose and returns the resulting state.
 */
using UnityEngine;

namespace UIInfo
{
	public class BaseUIInfo : MonoBehaviour {

		[SerializeField]
		protected GameObject obj;

		[SerializeField]
		UILabel logo_label;
		GameObject logoframe;
        
		public string Name
		{
			get { return obj.name; }
			set { obj.name = value; }
		}

		public bool IsActive
		{
			get { return obj.activeSelf; }
			set { obj.SetActive(value); }
		}

		public string LogoLabel
		{
			get { return logo_label != null ? logo_label.text : string.Empty; }
		}

		bool _logoplay;
		public bool LogoAnimation
		{
			get { return _logoplay; }
			set {
				_logoplay = value;
				// The logo frame is looked up once, as the parent of the logo label's object.
				if(logoframe == null)
					logoframe = logo_label.gameObject.transform.parent.gameObject;
				// Only a true value while the frame's animation is not playing shows the frame;
				// any other case stops the animation and hides the frame.
				if(!logoframe.GetComponent<Animation>().isPlaying && _logoplay)
					logoframe.SetActive(true);
				else
				{
					logoframe.GetComponent<Animation>().Stop();
					logoframe.SetActive(false);
				}
			}
		}

		public virtual void Init() { }

		public virtual bool OnMenu()
		{
			if (!IsActive) IsActive = true;
			else OnMenuClose();

			return IsActive;
		}

		public virtual void OnMenuClose()
		{
			if (IsActive) IsActive = false;
		}
	}
}
