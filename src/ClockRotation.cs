/*
 * Turns clock needles 30 degrees per button press and keeps counts[i] as the step of needle i,
 * wrapping from 11 back to 0. GetAnswer returns that live counts list, or a list holding only -1
 * when counts is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClockRotation : MonoBehaviour
{
	[SerializeField]
	protected Transform parentobj;

	[Button("Init", "Init")]
	[SerializeField]
	int initfunc;

	[SerializeField, HideInInspector]
	protected List<Transform> needles;

	[SerializeField]
	protected List<int> counts;

	#region 正解判定
	public Action Check { get; private set; }

	public bool IsAnswer { get; set; }

	List<int> dummy_answer;

	public List<int> GetAnswer
	{
		get
		{
			if (counts.Count > 0)
			{
				return counts;
			}
			return dummy_answer;
		}
	}

	public ClockRotation()
	{
		List<int> dummy = new List<int>();
		this.dummy_answer = dummy;
		dummy.Add(-1);
	}

	#endregion

	void Init()
	{
		if (needles.Count == 0)
		{
			needles = MyExtention.GetAllChildren<Transform>(parentobj, true);
		}
		if (counts.Count == 0)
		{
			for (int i = 0; i < needles.Count; ++i)
			{
				counts.Add(0);
			}
		}
	}

	//ボタン処理
	public virtual void OnRotationButton(string objname)
	{
		if (IsAnswer)
			return;

		AudioController.Play("push");

		int num = 0;
		// The button object's name is parsed as the needle index, and a name that does not parse
		// gives 0.
		int.TryParse(objname, out num);
		// Twelve presses bring the count back to 0, matching the needle's full 360-degree turn at
		// 30 degrees each.
		counts[num] = counts[num] < 11 ? counts[num] + 1 : 0;

		Vector3 angle = needles[num].localRotation.eulerAngles;
		angle.z -= 30;
		// Only the z angle is kept, so any x or y rotation on the needle is reset to zero.
		needles[num].localRotation = Quaternion.Euler(0, 0, angle.z);

        if (Check != null)
        {
            Check();
        }
	}

    public void SetCheck(Action action)
    {
        // Replaces any earlier callback rather than adding to it.
        Check = action;
    }
}
