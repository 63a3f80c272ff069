/*
 * Base MonoBehaviour that caches its own GameObject and Transform on first use and exposes them
 * through pass-through properties for active state, parent, position, scale, rotation and name.
 * Awake calls the overridable Init, which records the world and local position at that moment into
 * InitPosition and InitLocalPosition. All SetTransForm overloads funnel into the four-argument
 * form, using Vector3.one for an unspecified scale and Quaternion.identity for an unspecified
 * rotation.
 */
using UnityEngine;


public class BaseObject : MonoBehaviour
{
    /// <summary>
    /// Backing fields for the lazy caches below; each is fetched on first access and only again if
    /// it compares as null.
    /// </summary>
    GameObject _cachegameobj;
    Transform _cachetransform;

    #region Prperty
    /// <summary>
    /// オブジェクトキャッシュ
    /// </summary>
    public GameObject CacheGameObject
    {
        get
        {
            if (_cachegameobj == null)
            {
                this._cachegameobj = this.gameObject;
            }
            return this._cachegameobj;
        }
    }
    /// <summary>
    /// トランスフォームキャッシュ
    /// </summary>
    public Transform CacheTransform
    {
        get
        {
            if (_cachetransform == null)
            {
                this._cachetransform = this.transform;
            }
            return this._cachetransform;
        }
    }
    /// <summary>
    /// オブジェクトの表示状態を返す
    /// </summary>
    public bool Active
    {
        get
        {
            // Reads activeSelf, so it stays true for an object whose parent is inactive and is
            // therefore hidden in the hierarchy.
            return this.CacheGameObject.activeSelf;
        }
    }
    /// <summary>
    /// オブジェクトの表示状態のやりとり
    /// </summary>
    public bool IsActive
    {
        get
        {
            return this.Active;
        }
        set
        {
            this.CacheGameObject.SetActive(value);
        }
    }
    /// <summary>
    /// 親情報のやりとり
    /// </summary>
    public Transform Parent
    {
        get
        {
            return this.CacheTransform.parent;
        }
        set
        {
            // Assigning Transform.parent keeps the world position, rotation and scale, so the
            // local values change to match the new parent.
            this.CacheTransform.parent = value;
        }
    }
    /// <summary>
    /// Worldポジションのやりとり
    /// </summary>
    public Vector3 Position
    {
        get
        {
            return this.CacheTransform.position;
        }
        set
        {
            this.CacheTransform.position = value;
        }
    }
    /// <summary>
    /// ローカルポジションのやりとり
    /// </summary>
    public Vector3 LocalPosition
    {
        get
        {
            return this.CacheTransform.localPosition;
        }
        set
        {
            this.CacheTransform.localPosition = value;
        }
    }
    /// <summary>
    /// スクリーンポジションの取得
    /// </summary>
    public Vector3 ScreenPosition(Camera camera)
    {
        // Converts the world Position; the result's z is the distance in front of the camera in
        // world units.
        Vector3 result = camera.WorldToScreenPoint(this.Position);
        return result;
    }
    /// <summary>
    /// ローカルスケールのやりとり
    /// </summary>
    public Vector3 LocalScale
    {
        set
        {
            this.CacheTransform.localScale = value;
        }
        get
        {
            return this.CacheTransform.localScale;
        }
    }
    /// <summary>
    /// ローカルローテーション角の取得
    /// </summary>
    public Quaternion LocalRotation
    {
        get
        {
            return this.CacheTransform.localRotation;
        }
        set
        {
            this.CacheTransform.localRotation = value;
        }
    }
    /// <summary>
    /// オブジェクトの名前の取得
    /// </summary>
    public string Name
    {
        get
        {
            return this.CacheGameObject.name;
        }
        set
        {
            this.CacheGameObject.name = value;
        }
    }
    /// <summary>
    /// 初期化時のポジションを取得する
    /// </summary>
    public Vector3 InitPosition
    {
        // Holds Vector3.zero until Init runs in Awake; subclasses may overwrite it through the
        // protected setter.
        get;
        protected set;
    }
    /// <summary>
    /// 初期化時のローカルポジションを取得する
    /// </summary>
    public Vector3 InitLocalPosition
    {
        get;
        protected set;
    }
    #endregion

    /// <summary>
    /// A subclass that overrides Awake must call base.Awake, or Init never runs and the initial
    /// positions stay zero.
    /// </summary>
    protected virtual void Awake()
    {
        this.Init();
    }
    
    #region Main-Method
    protected virtual void Init()
    {
        // Captured before any later SetTransForm call, so these are the values the object had when
        // it was created or placed.
        this.InitPosition = this.CacheTransform.position;
        this.InitLocalPosition = this.CacheTransform.localPosition;
    }
    /// <summary>
    /// トランスフォームパラメーターを変更する
    /// </summary>
    public virtual void SetTransForm(
        Transform parent,
        Vector3 localpos
        )
    {
        // Scale and rotation are reset rather than kept: a scaled or rotated object ends up at
        // (1,1,1) with identity rotation.
        this.SetTransForm(parent, localpos, Vector3.one, Quaternion.identity);
    }

    public virtual void SetTransForm(
        Transform parent,
        Vector3 localpos,
        Vector3 scale
        )
    {
        this.SetTransForm(parent, localpos, scale, Quaternion.identity);
    }

    public virtual void SetTransForm(
        Transform parent,
        Vector3 localpos,
        Quaternion rotation
        )
    {
        this.SetTransForm(parent, localpos, Vector3.one, rotation);
    }
    /// <summary>
    /// The parent is set first so the local values that follow are relative to the new parent; for
    /// example, a parent at (10,0,0) with localpos (1,0,0) puts the object at world (11,0,0).
    /// </summary>
    public virtual void SetTransForm(
        Transform parent,
        Vector3 localpos,
        Vector3 scale,
        Quaternion rotation
        )
    {
        this.Parent = parent;
        this.LocalPosition = localpos;
        this.LocalScale = scale;
        this.LocalRotation = rotation;
    }
    #endregion
}
