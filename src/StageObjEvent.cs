/*
 * Component for a clickable stage object. Init moves the object to the "StageObj" layer and
 * records the nearest StageObject above it. The four virtual Button methods each run their own
 * EventDelegate list, and subclasses can override them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ステージオブジェクト(基底クラス)に引っ付くやつ
/// </summary>
[RequireComponent(typeof(BoxCollider2D)), AddComponentMenu("EscapeSystem/StageObjEvent")]
public class StageObjEvent : MonoBehaviour
{
    /// <summary>
    /// 種類
    /// </summary>
    public enum Type { 共通オブジェクト, 固有オブジェクト }
    public Type objtype;

    [HideInInspector]
    public bool check = false;

    /// <summary>
    /// ステージオブジェクト
    /// </summary>
    public StageObject GetStageObject { get; private set; }

    GameObject cachegameobj;
    Transform cachetransform;

    ButtonTweenScale tweenscale;

    /// <summary>
    /// 自分の親の名前
    /// </summary>
    public string ParentName { get { return GetStageObject != null ? GetStageObject.Name : "グループ無し"; } }
    /// <summary>
    /// 自分の名前
    /// </summary>
    public string ObjName { get { return CacheGameObject.name; } }

    /// <summary>
    /// Fetched on first use and reused after that.
    /// </summary>
    public GameObject CacheGameObject { get { if (cachegameobj == null) cachegameobj = gameObject; return cachegameobj; } }
    public Transform CacheTransform { get { if (cachetransform == null) cachetransform = transform; return cachetransform; } }

    [SerializeField]
    bool iseditor = true;
    public bool IsEditor { get { return iseditor; } }
    [HideInInspector]
    public List<EventDelegate> downevent = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> upevent = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> moveevent = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> movedevent = new List<EventDelegate>();

    void Awake()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
		CacheGameObject.layer = LayerMask.NameToLayer("StageObj");
        // The search starts at this object and walks up through its parents, including inactive
        // ones, so l[0] is the nearest StageObject. If none is found, GetStageObject keeps its
        // previous value.
        List<StageObject> l = CacheGameObject.GetComponentsInParent<StageObject>(true).ToList();
        if (l.Count > 0)
            GetStageObject = l[0];
    }

    /// <summary>
    /// An override that does not call base skips downevent, and the same holds for the other three
    /// methods.
    /// </summary>
    public virtual void ButtonDown()
    {
        EventDelegate.Execute(downevent);
    }
    public virtual void ButtonUp()
    {
        EventDelegate.Execute(upevent);
    }
    public virtual void ButtonMove()
    {
        EventDelegate.Execute(moveevent);
    }
    public virtual void ButtonMoved()
    {
        EventDelegate.Execute(movedevent);
    }

}
