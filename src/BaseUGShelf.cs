/*
 * A shelf of tappable labels, each cycling through the shared contents strings when tapped. labels
 * and counts are index-aligned, so counts[i] is the contents index shown on labels[i]. After each
 * change the registered check callbacks run, and setting IsAnswer true stops further input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseUGShelf : MonoBehaviour
{
	[SerializeField]
	protected Transform panels;

	[SerializeField]
	protected List<string> contents;

	[Button("Reset", "Init")]
	[SerializeField]
	int resetfunc;

	[SerializeField, HideInInspector]
	protected List<UILabel> labels;

	[SerializeField]
	protected List<int> counts;

	#region 正解判定
	Action check;

	public bool IsAnswer { get; set; }

	List<string> dummy_answer;

	public List<string> GetAnswer
	{
		get
		{
			if (labels.Count > 0)
			{
				List<string> temp = new List<string>();

				labels.ForEach(label => temp.Add(label.text));

				return temp;
			}
			else
			{
				return dummy_answer;
			}
		}
	}

	public BaseUGShelf()
	{
		List<string> dummy = new List<string>();
		dummy.Add(string.Empty);
		this.dummy_answer = dummy;
	}

    #endregion

    void Awake()
    {
        // Pads counts with one zero per label when none were saved, which keeps both lists the
        // same length.
        if (counts.Count == 0)
        {
            for (int i = 0; i < labels.Count; ++i)
            {
                counts.Add(0);
            }
        }
    }

    void Init()
	{
		if (labels.Count == 0)
		{
			labels = MyExtention.GetAllChildren<UILabel>(panels, true);
		}
		if (counts.Count == 0)
		{
			for (int i = 0; i < labels.Count; ++i)
			{
				counts.Add(0);
			}
		}
	}

	void Reset()
	{
		labels.Clear();
		counts.Clear();
		Init();
	}

	public virtual void OnPanel(string objname)
	{
		if (IsAnswer)
			return;

		AudioController.Play("push");

		int num = 0;
		// The panel object's name is parsed as the label index, and a name that does not parse
		// gives 0.
		int.TryParse(objname, out num);

		int count = counts[num];
		// The count wraps after the last entry. With three contents strings a label goes 1, 2, 0,
		// so the first tap shows contents[1].
		count = count < contents.Count - 1 ? count + 1 : 0;
		counts[num] = count;

		labels[num].text = contents[count];

        if (check != null)
        {
            check();
        }
	}

    public void SetCheck(Action method)
    {
        // Adds to the callbacks already registered instead of replacing them.
        this.check += method;
    }

}
