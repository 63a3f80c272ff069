/*
 * Collects EventDelegate entries without repeats and runs them together when StartEvent is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AddEventDelegate : MonoBehaviour
{
	public List<EventDelegate> _event = new List<EventDelegate>();

	public void AddEvent(EventDelegate eventdelegate)
	{
		// Null entries are ignored, and so are entries that List.Contains already finds in the
		// list.
		if (eventdelegate == null) return;
		if (!_event.Contains(eventdelegate))
		{
			_event.Add(eventdelegate);
		}
	}

	public void AddEvent(EventDelegate.Callback callback)
	{
		AddEvent(new EventDelegate(callback));
	}

	public void StartEvent()
	{
		EventDelegate.Execute(_event);
	}
}
