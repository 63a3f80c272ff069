/*
 * Marks a group of stage objects. StageObjEvent.Init records the nearest one above each event
 * object, and Name is this transform's name.
 */
using UnityEngine;

/// <summary>
/// ステージオブジェクト(イベント用)
/// </summary>
[AddComponentMenu("EscapeSystem/StageObject")]
public class StageObject : MonoBehaviour
{
    GameObject _cachegameobject;
    Transform _cachetransform;

    public GameObject CacheGameObject { get { if (_cachegameobject == null) _cachegameobject = gameObject; return _cachegameobject; } }
    public Transform CacheTransform { get { if (_cachetransform == null) _cachetransform = transform; return _cachetransform; } }

    public string Name { get { return CacheTransform.name; } }

    [HideInInspector]
    public bool parentcheck;
}
