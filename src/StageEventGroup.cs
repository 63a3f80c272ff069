/*
 * Groups a stage area's child objects. At Awake it pins every direct child that has a
 * tk2dCameraAnchor to the centre of the main camera. Init gathers each StageObjEvent found under
 * this object into EventList, initialising each one once. It also caches its GameObject, Transform
 * and background SpriteRenderer on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageEventGroup : MonoBehaviour
{
	#region メンバー

	[SerializeField]
	private string _location;
	[SerializeField]
	private string _tag;
	/// <summary>
	/// 背景として使われるオブジェクト
	/// </summary>
	[SerializeField]
	private Transform background;

	/// <summary>
	/// 背景として使われるスプライトレンダー
	/// </summary>
	SpriteRenderer background_sprite;

	/// <summary>
	/// キャッシュ用
	/// </summary>
	GameObject cachegameobj;
	/// <summary>
	/// キャッシュ用
	/// </summary>
	Transform cachetransform;

	[SerializeField, HideInInspector]
	List<StageObjEvent> list = new List<StageObjEvent>();

	[HideInInspector]
	public bool check;

	[HideInInspector]
	public bool parentcheck;

	/// <summary>
	/// 元の場所情報
	/// </summary>
	public string Location { get { return _location; } }
	/// <summary>
	/// オブジェクトのタグ
	/// </summary>
	public string Tag { get { return _tag; } }
	/// <summary>
	/// イベントリスト
	/// </summary>
	public List<StageObjEvent> EventList { get { return list; } }
	/// <summary>
	/// GameObjectのキャッシュ
	/// </summary>
	public GameObject CacheGameObject
	{
		get
		{
			if (cachegameobj == null)
			{
				cachegameobj = gameObject;
			}
			return (cachegameobj);
		}
	}
	/// <summary>
	/// Transformのキャッシュ
	/// </summary>
	public Transform CacheTransform
	{
		get
		{
			if (cachetransform == null)
			{
				cachetransform = transform;
			}

			return (cachetransform);
		}
	}

	public string ObjName
	{
		get
		{
			return CacheGameObject.name;
		}
	}

	/// <summary>
	/// 背景として使われるオブジェクト
	/// </summary>
	public Transform BackGround
	{
		get
		{
			return background;
		}
	}

	/// <summary>
	/// 背景として使われるスプライトレンダー
	/// </summary>
	public SpriteRenderer BackGroundSprite
	{
		get
		{
			if (background_sprite == null)
			{
				// Needs background to be set, either in the inspector or by BackGroundInit.
				background_sprite = background.GetComponent<SpriteRenderer>();
			}
			return background_sprite;
		}
	}

	#endregion

	#region 初期化

	[ContextMenu("BackGroundInit")]
	void BackGroundInit()
	{
		// Runs only when no background is assigned, so an inspector choice is kept.
		if (background == null)
		{
			// Iterating a Transform visits only direct children. Sorting by name makes the first
			// child in name order tagged "BackGround" the one chosen.
			var cast = from Transform t in CacheTransform
					   orderby t.name
					   select t;

			foreach (Transform t in cast)
			{
				if (t.tag == "BackGround")
				{
					background = t;
					break;
				}
			}
		}
	}

	void Awake()
	{
        AnchorInit();
	}

	public void Init()
	{
		var objts = transform;

		// Clearing first means a repeated Init rebuilds the list instead of appending duplicates.
		list.Clear();

		foreach (var objt in MyExtention.GetAllChildren<Transform>(objts, true))
		{
			AddList(objt);
		}
	}

	public void AnchorInit()
	{
		var cast = from Transform t in CacheTransform
				   orderby t.name
				   select t;

		foreach (Transform t in cast)
		{
			tk2dCameraAnchor anchor = t.GetComponent<tk2dCameraAnchor>();
			if (anchor != null)
			{
				// A zero pixel offset with a MiddleCenter anchor places each child at the centre
				// of the main camera view.
				anchor.AnchorCamera = Camera.main;
				anchor.AnchorOffsetPixels = Vector2.zero;
				anchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
				anchor.ForceUpdateTransform();
			}
		}
	}

	void AddList(Transform obj)
	{
		var stageobjevent = obj.GetComponent<StageObjEvent>();

		// Objects without the component, or already listed, are skipped, so StageObjEvent.Init
		// runs once per entry per rebuild.
		if (stageobjevent != null && !list.Contains(stageobjevent))
		{
			stageobjevent.Init();

			list.Add(stageobjevent);
		}
	}
	#endregion
}
