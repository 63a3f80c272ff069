using System;
using UnityEngine;

namespace GameExtention
{
	/// <summary>
	/// The objects of a stage's ending: the screen's body, the view that fades in over it, the bird
	/// and the invitation.
	/// </summary>
	[Serializable]
	public class EndingObj
	{
		public GameObject body;
		public TweenAlpha viewscreen;
		public Animator bird;
		public GameObject invitation;
	}
}
