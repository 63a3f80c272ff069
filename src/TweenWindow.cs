/*
 * Slides a window between two local positions with a TweenPosition: points[0] is the open spot and
 * points[1] the closed one. Init sets the starting state, snaps there and aims the tween from that
 * spot to the other. OpenToClose then toggles the window, and RePosition snaps it to the current
 * side.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenWindow : MonoBehaviour 
{
	public enum State
	{
		Open,
		Close,
	}

	[SerializeField]
	private TweenPosition tweenpos;
	public bool IsClose { get; private set; }
	[SerializeField]
	private List<Vector3> points;
	private Transform cache_transform;
	public Transform WindowTransform
	{
		get
		{
			if(cache_transform == null)
			{
				cache_transform = tweenpos.transform;
			}
			return cache_transform;
		}
	}

	private State state;
	public void Init(State _state)
	{
		this.state = _state;
		this.IsClose = (this.state == State.Close);
		WindowTransform.localPosition = points[(this.IsClose) ? 1 : 0];
		tweenpos.from = points[(this.IsClose) ? 1 : 0];
		tweenpos.to = points[(this.IsClose) ? 0 : 1];
	}
	public void OpenToClose()
	{
		this.IsClose = !this.IsClose;

		// Both sounds are stopped first so fast toggles do not overlap them; the one played
		// follows the side being moved toward.
		AudioController.Stop("窓開ける");
		AudioController.Stop("窓しめる");
		AudioController.Play(this.IsClose ? "窓しめる" : "窓開ける");
		// Forward leads away from the Init state. A window created closed plays forward when
		// opening, and one created open plays forward when closing.
		if(this.state == State.Close)
		{
			tweenpos.Play(!this.IsClose);
		}
		else if(this.state == State.Open)
		{
			tweenpos.Play(this.IsClose);
		}
	}

	public void RePosition()
	{
		AudioController.Stop("窓開ける", 0.1f);
		AudioController.Stop("窓しめる", 0.1f);
		tweenpos.enabled = false;
		WindowTransform.localPosition = points[(this.IsClose) ? 1 : 0];
	}

	public void SetOnFinished(EventDelegate.Callback callback)
	{
		tweenpos.SetOnFinished(callback);
	}
}
