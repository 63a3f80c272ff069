/*
 * Keeps this object active only when every id in enableids is at most the number parsed from the
 * active scene name after "Stage" is removed. An empty list leaves it active, and an unparsable
 * name gives 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ObjectEnable : MonoBehaviour
{
	[SerializeField]
	protected List<int> enableids;

    #region 初期化

    public virtual void Init()
	{
        Scene scene = SceneManager.GetActiveScene();

		int sceneid = 0;
		int.TryParse(scene.name.Replace("Stage", string.Empty), out sceneid);

		bool isenable = true;
		enableids.ForEach(enableid =>
		{
			isenable &= enableid <= sceneid;
		});	

		gameObject.SetActive(isenable);
	}

    #endregion
}
