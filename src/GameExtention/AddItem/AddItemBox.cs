/*
 * Base for a fading add-item entry. AddContentsInit binds an object's sprite, collider and
 * TweenAlpha, and PlayForward and PlayReverse fade it in and out. The number parsed from the
 * object name picks a stagger delay, and TweenFinish switches between the two delay tables, so
 * forward and reverse plays must alternate.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameExtention.AddItem
{
	public class AddItemBox : BaseObject
	{
		[SerializeField]
		private AnimationCurve animacurve;
		private List<float> start;
		private List<float> end;
		private int number;
		protected TweenAlpha alpha;
		private Collider2D coll2d;
		private bool isreverse;
		/// <summary>
		/// Entry 1 waits 0.15 s to fade in and 0 s to fade out, while entry 3 waits 0.1 s and 0.05
		/// s. Higher numbers therefore appear first and leave last.
		/// </summary>
		public AddItemBox()
		{
			this.start = new List<float>();
			this.start.Add(0.15f);
			this.start.Add(0.125f);
			this.start.Add(0.1f);

			this.end = new List<float>();
			this.end.Add(0.0f);
			this.end.Add(0.025f);
			this.end.Add(0.05f);
		}

		protected virtual void Awake()
		{
			base.Awake();
			base.Init();
		}

		protected void AddContentsInit(GameObject obj)
		{
			obj.GetComponent<UISprite>().alpha = 0.0f;
			coll2d = obj.GetComponent<Collider2D>();
			coll2d.enabled = false;

			alpha = obj.GetComponent<TweenAlpha>();
			alpha.from = 0.0f;
			alpha.to = 1.0f;
			alpha.TweenInit(0.1f, animacurve, TweenFinish);
			// The name must be 1, 2 or 3, since number - 1 indexes both tables.
			int.TryParse(obj.name, out number);
			alpha.delay = start[number - 1];
		}

		protected void Coll2dSetActive(bool isactive)
		{
			coll2d.enabled = isactive;
		}

		protected void PlayForward()
		{
			alpha.SetActive(true);
			alpha.PlayForward();
		}

		protected void PlayReverse()
		{
			Coll2dSetActive(false);
			alpha.PlayReverse();
		}

		private void TweenFinish()
		{
			if(!isreverse)
			{
				alpha.delay = end[number - 1];
				Coll2dSetActive(true);
			}
			else
			{
				alpha.delay = start[number - 1];
				alpha.SetActive(false);
			}

			this.isreverse = !this.isreverse;
		}
	}
}
