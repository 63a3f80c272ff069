// Stand-in for NGUI, the UI asset the game's scripts call: event delegates, widgets (labels, sprites, textures
// holding their text, sprite name and colour), tweens that interpolate in Update and run their onFinished,
// event triggers and buttons, and the layout helpers. Art is a blank placeholder: an atlas only lists names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [Serializable]
    public class Parameter
    {
        public Object obj;
        public string field;
        [NonSerialized] object mValue;
        public Parameter() { }
        public Parameter(Object obj, string field) { this.obj = obj; this.field = field; }
        public Parameter(object value) { mValue = value; obj = value as Object; }

        /// <summary>The object, the named field or property of it, or the plain value given.</summary>
        public object value
        {
            get
            {
                if (mValue != null && !(mValue is Object)) return mValue;
                if (obj == null || string.IsNullOrEmpty(this.field)) return obj;
                var t = obj.GetType();
                var p = t.GetProperty(this.field);
                return p != null ? p.GetValue(obj) : t.GetField(this.field)?.GetValue(obj);
            }
        }
    }

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Parameter[] mParameters;
    [NonSerialized] Callback mCachedCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCachedCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public MonoBehaviour target => mTarget;
    public string methodName => mMethodName;
    public Parameter[] parameters { get => mParameters; set => mParameters = value; }

    /// <summary>Calls the callback, or the target's method by name with the parameters' values.</summary>
    public bool Execute()
    {
        if (mCachedCallback != null) { mCachedCallback(); return true; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        var values = (mParameters ?? new Parameter[0]).Select(p => p.value).ToArray();
        var m = Engine.FindMethod(mTarget.GetType(), mMethodName, values.Length);
        if (m == null) throw new MissingMethodException(mTarget.GetType().Name, mMethodName);
        var types = m.GetParameters();
        for (int i = 0; i < values.Length; i++)
        {
            var pt = types[i].ParameterType;
            if (values[i] is Component c && pt == typeof(GameObject)) values[i] = c.gameObject;
            else if (values[i] is GameObject g && typeof(Component).IsAssignableFrom(pt)) values[i] = g.GetComponent(pt);
        }
        try { m.Invoke(mTarget, values); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToList()) d?.Execute();
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }
}

public class UIRoot : MonoBehaviour { }
public class UIFont : MonoBehaviour { }
public class UISpriteData { public string name; }

/// <summary>An atlas that lists its sprite names; the art itself is a blank placeholder.</summary>
public class UIAtlas : MonoBehaviour
{
    public List<string> spriteNames = new List<string>();
    /// <summary>
    /// Builds a fresh entry holding only the name, or null for an unlisted name; NGUI returns the
    /// atlas's stored entry with its rectangle.
    /// </summary>
    public UISpriteData GetSprite(string name) => spriteNames.Contains(name) ? new UISpriteData { name = name } : null;
}

public abstract class UIRect : MonoBehaviour
{
    public GameObject anchorTarget;
    public int[] anchorMargins = new int[4];
    public GameObject cachedGameObject => gameObject;
    public Transform cachedTransform => transform;
    public UIRoot root => GetComponentInParent<UIRoot>();
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        anchorTarget = go;
        anchorMargins = new[] { left, bottom, right, top };
    }
    /// <summary>
    /// The margins are stored but unused here: the object just takes the target's world position,
    /// where NGUI sets each edge at its margin from the target.
    /// </summary>
    public void UpdateAnchors()
    {
        if (anchorTarget != null) transform.position = anchorTarget.transform.position;
    }
}

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    public int depth;
    public int width = 100, height = 100;
    public Color color { get => mColor; set => mColor = value; }
    public float alpha { get => mColor.a; set => mColor.a = value; }
    public virtual void MakePixelPerfect() { }
}

public abstract class UIBasicSprite : UIWidget
{
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName = "";
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
    public override void MakePixelPerfect()
    {
        if (sprite2D != null) { width = (int)sprite2D.rect.width; height = (int)sprite2D.rect.height; }
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Rect uvRect = new Rect(0, 0, 1, 1);
    public override void MakePixelPerfect()
    {
        if (mainTexture != null) { width = mainTexture.width; height = mainTexture.height; }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public int spacingX;
    public UIFont bitmapFont;
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    /// <summary>
    /// The default curve has no keys, while NGUI's default curve rises from 0 to 1.
    /// </summary>
    public AnimationCurve animationCurve = new AnimationCurve();
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [NonSerialized] float factor;
    [NonSerialized] float direction = 1;
    [NonSerialized] double startat;

    public float tweenFactor => factor;

    protected virtual void OnEnable() => startat = Time.time + delay;

    protected virtual void Update()
    {
        if (Time.time < startat - 1e-6) return;
        factor += direction * (duration > 0 ? Time.deltaTime / duration : 1);
        bool finished = false;
        if (style == Style.Loop) { if (factor > 1) factor -= 1; if (factor < 0) factor += 1; }
        else if (style == Style.PingPong) { if (factor > 1 || factor < 0) { factor = Mathf.Clamp01(factor); direction = -direction; } }
        else if (factor >= 1 - 1e-5f && direction > 0 || factor <= 1e-5f && direction < 0) { factor = Mathf.Clamp01(direction > 0 ? 1 : 0); finished = true; }
        Sample(factor);
        if (!finished) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    void Sample(float f) => OnUpdate(animationCurve.Evaluate(f));
    protected abstract void OnUpdate(float factor);

    public void Play() => Play(true);
    public void Play(bool forward)
    {
        direction = forward ? 1 : -1;
        enabled = true;
    }
    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);

    public void ResetToBeginning()
    {
        factor = direction > 0 ? 0 : 1;
        Sample(factor);
        startat = Time.time + delay;
    }

    public void SetOnFinished(EventDelegate.Callback del) => EventDelegate.Set(onFinished, del);
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void OnUpdate(float f)
    {
        var a = Mathf.Lerp(from, to, f);
        var w = GetComponent<UIWidget>();
        var r = GetComponent<SpriteRenderer>();
        if (w != null) w.alpha = a;
        else if (r != null) r.color = new Color(r.color.r, r.color.g, r.color.b, a);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public Transform cachedTransform => transform;
    protected override void OnUpdate(float f) => transform.localPosition = Vector3.Lerp(from, to, f);
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f) => transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, f));
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f) => transform.localScale = Vector3.Lerp(from, to, f);
}

public class TweenWidth : UITweener
{
    public int from = 100, to = 100;
    public UIWidget cachedWidget => GetComponent<UIWidget>();
    protected override void OnUpdate(float f) { if (cachedWidget != null) cachedWidget.width = Mathf.RoundToInt(Mathf.Lerp(from, to, f)); }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    /// <summary>
    /// Only a UIWidget is coloured here; NGUI's tween also colours a sprite renderer, light or
    /// material.
    /// </summary>
    protected override void OnUpdate(float f)
    {
        var w = GetComponent<UIWidget>();
        if (w != null) w.color = new Color(Mathf.Lerp(from.r, to.r, f), Mathf.Lerp(from.g, to.g, f), Mathf.Lerp(from.b, to.b, f), Mathf.Lerp(from.a, to.a, f));
    }
}

/// <summary>Event lists that NGUI's camera runs when its collider is pressed, released, clicked or dragged.</summary>
public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
    /// <summary>
    /// No message here runs the four drag lists, whereas NGUI runs them on OnDrag, OnDragEnd,
    /// OnDragOver and OnDragOut.
    /// </summary>
    public List<EventDelegate> onDrag = new List<EventDelegate>();
    public List<EventDelegate> onDragEnd = new List<EventDelegate>();
    public List<EventDelegate> onDragOver = new List<EventDelegate>();
    public List<EventDelegate> onDragOut = new List<EventDelegate>();

    void OnPress(bool pressed) => EventDelegate.Execute(pressed ? onPress : onRelease);
    void OnClick() => EventDelegate.Execute(onClick);
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    /// <summary>
    /// These colours are never applied here; NGUI tints the button's widget with them on hover and
    /// press.
    /// </summary>
    public Color hover = Color.white, pressed = Color.white;
    public Color defaultColor { get; set; } = Color.white;
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    void OnClick() => EventDelegate.Execute(onClick);
}

/// <summary>Lays its active children out in name order, one cell each.</summary>
public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200f, cellHeight = 200f;
    public int maxPerLine;
    /// <summary>
    /// Always sorts by name and fills rows left to right, whereas NGUI takes order and direction
    /// from its sorting and arrangement settings.
    /// </summary>
    public void Reposition()
    {
        int i = 0;
        foreach (var t in transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => t.name, StringComparer.Ordinal))
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
            t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, 0);
            i++;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Puts the content at its parent's origin; NGUI moves it to the start of its bounds inside the
    /// panel.
    /// </summary>
    public void ResetPosition() => transform.localPosition = Vector3.zero;
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject { get; private set; }
    /// <summary>
    /// Jumps at once, where NGUI springs the panel to the child.
    /// </summary>
    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        transform.localPosition = -target.localPosition;
    }
    /// <summary>
    /// Picks the first child by name; NGUI picks the child nearest the panel's centre.
    /// </summary>
    public void Recenter()
    {
        var first = transform.Cast<Transform>().OrderBy(t => t.name, StringComparer.Ordinal).FirstOrDefault();
        if (first != null) CenterOn(first);
    }
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}

/// <summary>Puts its object at the pixel offset; with runOnlyOnce it does so once and switches itself off.</summary>
public class UIAnchor : MonoBehaviour
{
    public Vector2 pixelOffset;
    public bool runOnlyOnce = true;
    /// <summary>
    /// No screen side or container is used here; NGUI measures the offset from one.
    /// </summary>
    void Update()
    {
        transform.localPosition = new Vector3(pixelOffset.x, pixelOffset.y, transform.localPosition.z);
        if (runOnlyOnce) enabled = false;
    }
}

public class AnimatedAlpha : MonoBehaviour
{
    public float alpha = 1f;
    void LateUpdate()
    {
        var w = GetComponent<UIWidget>();
        if (w != null) w.alpha = alpha;
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        var t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }
}
