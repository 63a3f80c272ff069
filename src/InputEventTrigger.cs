/*
 * Turns touches into press, drag and release calls on StageObjEvent components. Each frame,
 * IsUIObject tests the first touch against UI-layer colliders through the UI camera, and a hit
 * skips all world handling for that frame. Otherwise DeviceTap maps each touch through the main
 * camera and dispatches it by touch phase. pre_dragevent and isdrag carry the dragged target
 * between frames, so leaving it can be reported.
 */
using UnityEngine;

public class InputEventTrigger : MonoBehaviour 
{
	[SerializeField]
	private LayerMask taplayers;
	[SerializeField]
	private Camera viewcamera;
	public static Vector3 TapPoint { get; private set; }
	public static Vector3 UITapPoint { get; private set; }

	[SerializeField]
	private GameObject tapprefab;

	private bool isdrag = false;
	private StageObjEvent pre_dragevent;

	private UIManager ui_manager;
	private Camera ui_camera;

	void Start()
	{
		ui_manager = Singleton<UIManager>.Instance;
		ui_camera = ui_manager.GetCamera.GetComponent<Camera>();

		// This replaces any camera assigned in the inspector.
		viewcamera = Camera.main;
		ObjectPool.PoolCheck();
	}

	void Update () 
	{
		UpdateButton();
	}

	public void TapEffect()
	{
		GameObject obj = ObjectPool.GetGameObject(tapprefab);
		AnimatorCompleted2DToPool ap = obj.GetComponent<AnimatorCompleted2DToPool>();
		ap.StartUp(TapPoint, null, null);
	}

	public bool IsUIObject()
	{
		int fingerCount = Input.touches.Length;
		if(fingerCount == 0)
			return false;
		// The loop breaks after its first pass, so only touch 0 decides.
		for(int i=0; i<fingerCount; i++) {
			Touch touch = Input.GetTouch(i);
			UITapPoint = ui_camera.ScreenToWorldPoint(touch.position);
			break;
		}
		
		Collider2D col = Physics2D.OverlapPoint(UITapPoint);
		return (col != null && LayerMask.LayerToName(col.gameObject.layer) == "UI");
	}

	private void UpdateButton()
	{
		if(IsUIObject())
			return;

		DeviceTap();
	}

	private void DeviceTap()
	{
		int fingerCount = Input.touches.Length;
		if(Input.touches.Length == 0)
			return;

		for (int i = 0; i < fingerCount; i++) 
		{
			Touch touch = Input.GetTouch(i);
			TapPoint = viewcamera.ScreenToWorldPoint(touch.position);
			Collider2D col = Physics2D.OverlapPoint(TapPoint);
			if(col != null)
			{
				// The object acted on is the one the downward ray from the tap point hits, which
				// need not be col.
				RaycastHit2D hit = Physics2D.Raycast(TapPoint, -Vector2.up, Mathf.Infinity);
				GameObject other = hit.collider.gameObject;
				// Layer 8, for example, gives bit 256.
				int raylayers = 1 << other.layer;
				// Matches when the hit object's layer is one of the mask's layers.
				if((raylayers & taplayers.value) != 0)
				{
					if(touch.phase == TouchPhase.Began)
					{
						ButtonDown(hit.transform);
					}
					else if(touch.phase == TouchPhase.Moved)
					{
						ButtonMove(hit.transform);
					}
					else if(touch.phase == TouchPhase.Ended)
					{
						ButtonUp(hit.transform);
					}
				}
				else
				{
					ButtonMoved();
				}
			}
			else
			{
				ButtonMoved();
			}
		}
	}

	private void ButtonDown(Transform other)
	{
		StageObjEvent soe = other.gameObject.GetComponent<StageObjEvent>();
		if(soe != null)
		{
			soe.ButtonDown();
		}
	}
	
	private void ButtonUp(Transform other)
	{
		StageObjEvent soe = other.gameObject.GetComponent<StageObjEvent>();
		if(soe != null)
		{
			soe.ButtonUp();
		}
	}

	/// <summary>
	/// When the drag moves onto a different StageObjEvent, the previous one gets ButtonMoved before
	/// the new one becomes the tracked target and receives ButtonMove.
	/// </summary>
	private void ButtonMove(Transform other)
	{
		StageObjEvent soe = other.gameObject.GetComponent<StageObjEvent>();
		if(soe != null)
		{
			if(pre_dragevent == null)
			{
				pre_dragevent = soe;
			}
			else if(pre_dragevent != soe)
			{
				pre_dragevent.ButtonMoved();
				pre_dragevent = soe;
			}

			if(isdrag == false)
			{
				isdrag = true;
			}
			soe.ButtonMove();
		}
	}
	
	/// <summary>
	/// Ends a drag when a touch is off every tap-layer object. It does nothing unless a drag with a
	/// tracked target is under way.
	/// </summary>
	private void ButtonMoved()
	{
		if(isdrag)
		{
			if(pre_dragevent != null)
			{
				isdrag = false;
				pre_dragevent.ButtonMoved();
				pre_dragevent = null;
			}
		}
	}
}
