/*
 * Manages the close-up layer. Awake instantiates each configured prefab as a child that carries an
 * UpScreenEvent, registers the instances by name in screenevent, and wires the Inspector event
 * lists onto their triggers by object name. OnUpScreen opens a screen by name with "Up" put in
 * front and pushes it onto the upobj stack. OnUpScreenClose goes back to the screen below, and
 * UpScreenClose or AllUpScreenClose empty the stack. The background objects, including
 * StageGroup's ObjColl added in Start, are switched together through IsUpScreen. Each open and
 * close also keeps the ad banners, the bottom toolbar, the web view and the text window's close
 * buttons in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class UpScreenGroup : Singleton<UpScreenGroup>
{
    /// <summary>
    /// Shown and hidden through IsCloseButton; both the getter and the setter allow it to be null.
    /// </summary>
    [SerializeField, HideInInspector]
    private GameObject upclose_button;

    private GameObject prev_upobj;

    /// <summary>
    /// Filled by Cache from children tagged UpScreenBg, with ObjColl added in Start. IsUpScreen
    /// reads only the first entry but writes to every non-null one.
    /// </summary>
    [SerializeField, HideInInspector]
    private List<GameObject> bgobj = new List<GameObject>();

    /// <summary>
    /// Inspector configuration: one entry per up-screen prefab together with its per-object event
    /// lists, read by UpEventEntry during Awake.
    /// </summary>
    [HideInInspector, SerializeField]
    private List<UpObjEvent> upobjevent = new List<UpObjEvent>();

    [SerializeField, HideInInspector]
    public List<UpObjEvent> GetUpObjEvent
    {
        get { return upobjevent; }
    }
    /// <summary>
    /// Stack of open screens. The last element is the one on top, which NowUpScreenName and
    /// OnUpScreenClose use.
    /// </summary>
    private List<GameObject> upobj = new List<GameObject>();

    public bool IsUpScreen
    {
        get { return bgobj[0] != null && bgobj[0].activeSelf; }
        set
        {
            for (int i = 0; i < bgobj.Count; i++)
            {
                if (bgobj[i] != null)
                {
                    bgobj[i].SetActive(value);
                }
            }
        }
    }

    /// <summary>
    /// Set by OnUpScreen and cleared by the close methods; UpScreenClose does nothing while it is
    /// false.
    /// </summary>
    public bool IsUp { get; private set; }

    /// <summary>
    /// Returns an empty string when no screen is open.
    /// </summary>
    public string NowUpScreenName
    {
        get
        {
            string name = string.Empty;
            if (upobj.Count > 0)
            {
                name = upobj[upobj.Count - 1].name;
            }
            return name;
        }
    }

    public int UpObjCount
    {
        get { return upobj.Count; }
    }

    public bool IsCloseButton
    {
        get { return upclose_button != null && upclose_button.activeSelf; }
        set
        {
            if (upclose_button != null)
            {
                upclose_button.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Instances keyed by name with "(Clone)" removed. For example, a prefab UpShelfParts is stored
    /// as UpShelfParts and is opened by OnUpScreen("ShelfParts").
    /// </summary>
    private Dictionary<string, UpScreenEvent> screenevent = new Dictionary<string, UpScreenEvent>();

    public Dictionary<string, UpScreenEvent> ScreenEvent
    {
        get { return screenevent; }
    }

    [ContextMenu("Cache")]
    private void Cache()
    {
        // Visits children in name order. The Contains check means running the context menu again
        // adds no duplicate backgrounds.
        foreach (Transform t in transform.Cast<Transform>().OrderBy(t => t.name))
        {
            if (t.tag == "UpScreenBg")
            {
                if (!bgobj.Contains(t.gameObject))
                {
                    bgobj.Add(t.gameObject);
                }

                if (upclose_button == null)
                {
                    foreach (Transform t2 in t.Cast<Transform>().OrderBy(x => x.name))
                    {
                    }
                }
            }
        }
    }

    void Awake()
    {
        // Cache runs before Init so the backgrounds are known when Init sets IsUpScreen to false.
        Cache();
        IsCloseButton = false;

        Init();
    }

    private TextWindow textwindow;
    // Use this for initialization
    void Start()
    {
        // textwindow is assigned only here, so the open and close methods that use it need Start
        // to have run.
        textwindow = Singleton<TextWindow>.Instance;

        // Adding ObjColl makes it follow IsUpScreen like the other backgrounds; the check keeps it
        // from being added twice.
        if (!bgobj.Contains(Singleton<StageGroup>.Instance.ObjColl))
        {
            bgobj.Add(Singleton<StageGroup>.Instance.ObjColl);
        }
    }

    /// <summary>
    /// Editor helper that appends an empty entry to the configuration list.
    /// </summary>
    public void AddList()
    {
        upobjevent.Add(new UpObjEvent());
    }

    /// <summary>
    /// Adds one empty Event to each entry whose addevent flag is set, then clears that flag.
    /// </summary>
    public void AddEvent()
    {
        foreach (UpObjEvent ob in upobjevent)
        {
            if (ob.addevent)
            {
                ob.upevent.Add(new UpObjEvent.Event());
                ob.addevent = false;
            }
        }
    }

    /// <summary>
    /// Removes only the first entry marked delete. The loop breaks right after Remove, so the
    /// foreach never continues over the changed list.
    /// </summary>
    public void DeleteList()
    {
        foreach (UpObjEvent ob in upobjevent)
        {
            if (ob.delete)
            {
                upobjevent.Remove(ob);
                break;
            }
        }
    }

    /// <summary>
    /// Removes at most one marked Event per entry, breaking the inner loop after each removal.
    /// </summary>
    public void DeleteEvent()
    {
        foreach (UpObjEvent ob in upobjevent)
        {
            foreach (UpObjEvent.Event eve in ob.upevent)
            {
                if (eve.delete)
                {
                    ob.upevent.Remove(eve);
                    break;
                }
            }
        }
    }

    public void DeleteAllList()
    {
        upobjevent.Clear();
    }

    /// <summary>
    /// Builds the screens first, then deactivates every active child, including the new instances,
    /// and turns the backgrounds off, so nothing is visible at start.
    /// </summary>
    void Init()
    {
        UpEventEntry();
        foreach (Transform t in transform.Cast<Transform>().OrderBy(t => t.name))
        {
            if (t.gameObject.activeSelf)
            {
                t.SetActive(false);
            }
        }
        IsUpScreen = false;
    }

    /// <summary>
    /// Entries without a prefab are skipped with a warning. If two clones get the same name, only
    /// the first is registered; the later clone stays a child but cannot be opened by name.
    /// </summary>
    private void UpEventEntry()
    {
        for (int i = 0; i < upobjevent.Count; i++)
        {
            if (upobjevent[i].prefabs == null)
            {
                Debug.LogWarning("プレハブがありません！");
                continue;
            }
            UpScreenEvent up =
                NGUITools.AddChild(gameObject, upobjevent[i].prefabs).AddComponent<UpScreenEvent>();
            string name = up.name.Replace("(Clone)", string.Empty);
            up.name = name;
            up.Init();

            if (!screenevent.ContainsKey(name))
            {
                screenevent.Add(name, up);

                // The whole configuration is scanned for each trigger. An Event whose objname
                // matches the key is wired even if it sits under another prefab's entry, and a
                // later match replaces an earlier one.
                foreach (var trigger in screenevent[name].EventTrigger)
                {
                    foreach (var eve in upobjevent)
                    {
                        foreach (var eve2 in eve.upevent)
                        {
                            if (trigger.Key == eve2.objname)
                            {
                                // The Event's addevent list becomes the press handler.
                                trigger.Value.onPress = eve2.addevent;
                                trigger.Value.onRelease = eve2.release;
                                trigger.Value.onDrag = eve2.drag;
                                trigger.Value.onDragEnd = eve2.dragend;
                                trigger.Value.onDragOver = eve2.dragover;
                                trigger.Value.onDragOut = eve2.dragout;
                            }
                        }
                    }
                }
            }
        }
    }

    [Serializable]
    public class UpObjEvent
    {
        [SerializeField, HideInInspector]
        public GameObject prefabs;

        [HideInInspector, SerializeField]
        public List<Event> upevent;

        public string Tag
        {
            get { return prefabs != null ? prefabs.name : "アップ画面プレハブ無し"; }
        }
        public bool inspector;

        public bool addevent;

        public bool delete;

        public UpObjEvent()
        {
            prefabs = null;
            upevent = new List<Event>();
        }

        [Serializable]
        public class Event
        {
            public GameObject obj;

            public string objname;

            public List<EventDelegate> addevent;

            public List<EventDelegate> release;

            public List<EventDelegate> drag;

            public List<EventDelegate> dragend;

            public List<EventDelegate> dragover;

            public List<EventDelegate> dragout;

            public bool delete;

            public Event()
            {
                addevent = new List<EventDelegate>();
                release = new List<EventDelegate>();
                drag = new List<EventDelegate>();
                dragend = new List<EventDelegate>();
                dragover = new List<EventDelegate>();
                dragout = new List<EventDelegate>();
            }
        }
    }

    /// <summary>
    /// Sprite and label whose colour follows IsActive: white when active, gray otherwise. Either
    /// part may be null, and a new button starts inactive.
    /// </summary>
    private class ElevatorButton
    {
        public ElevatorButton(UISprite _button, UILabel _label)
        {
            button = _button;
            label = _label;
            if (button != null)
            {
                button.color = Color.gray;
            }
            if (label != null)
            {
                label.color = Color.gray;
            }

            IsActive = false;
        }

        private UISprite button;

        private UILabel label;

        bool isactive;

        public bool IsActive
        {
            get { return isactive; }
            set
            {
                isactive = value;
                if (button != null)
                {
                    button.color = !isactive ? Color.gray : Color.white;
                }
                if (label != null)
                {
                    label.color = !isactive ? Color.gray : Color.white;
                }
            }
        }
    }

    private Dictionary<string, ElevatorButton> elevator_button = new Dictionary<string, ElevatorButton>();
    /// <summary>
    /// Deactivates every button first, then activates each key that exists. Unknown keys are
    /// ignored, and a call with no keys turns every button off.
    /// </summary>
    public void ElevatorButtonActive(params string[] keys)
    {
        foreach (var eb in elevator_button)
        {
            eb.Value.IsActive = false;
        }

        for (int i = 0; i < keys.Length; i++)
        {
            string key = keys[i];

            if (elevator_button.ContainsKey(key))
            {
                elevator_button[key].IsActive = true;
            }
        }
    }

    public bool IsElevatorButton(string key)
    {
        return elevator_button.ContainsKey(key) && elevator_button[key].IsActive;
    }

    /// <summary>
    /// Returns quietly for an unknown name. Otherwise it swaps the bottom banner for the up-screen
    /// banner, hides the bottom toolbar and shows the backgrounds before stacking the screen.
    /// </summary>
    public void OnUpScreen(string objname, bool issound = true)
    {
        GameObject upscreen = _GetUpScreenObj(objname);
        if (upscreen == null)
        {
            return;
        }

        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerHide("下段バナー");
            Singleton<AdManager>.Instance.BannerShow("アップ画面下段バナー");
        }

        Singleton<UIManager>.Instance.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);

        IsUpScreen = true;
        IsUp = true;

         if (!upobj.Contains(upscreen))
        {
            if (upobj.Count >= 1)
            {
                // The current top is hidden unless its name contains "Zoom", so a zoom screen
                // stays visible under the new one.
                bool iszoom = NowUpScreenName.Contains("Zoom");
                if (iszoom == false)
                {
                    upobj[upobj.Count - 1].SetActive(false);
                }
            }
            AddAcitveObj(upscreen, issound);
        }
        else
        {
            // Reopening a screen that is already stacked moves it to the top: it is removed, every
            // remaining screen is hidden, and it is pushed again.
            upobj.Remove(upscreen);
            upobj.ForEach(_upobj =>
            {
                _upobj.SetActive(false);
            });
            AddAcitveObj(upscreen, issound);
        }
    }

    public void OnUpScreen(GameObject obj, bool issound = true)
    {
        if (obj == null)
        {
            Debug.Log("アップ画面がセットされていません！");
            return;
        }

        // Every "Up" in the name is removed because the string overload adds the prefix back; for
        // example, UpShelfParts becomes ShelfParts.
        OnUpScreen(obj.name.Replace("Up", string.Empty), issound);
    }

    /// <summary>
    /// Pushes and shows the screen and hides the zoom close button. One frame later, the up close
    /// button appears only if no text window is active.
    /// </summary>
    private void AddAcitveObj(GameObject obj, bool issound)
    {
        obj.SetActive(true);
        upobj.Add(obj);
        if (obj.name == "UpEscapeIcon")
        {
            CommonWebView.Show();
        }
        textwindow.IsZoomCloseActive = false;
        CoroutineCommon.CallWaitForOneFrame(
            () =>
            {
                if (!textwindow.IsActive)
                {
                    textwindow.IsUpCloseActive = true;
                }
            });
    }

    /// <summary>
    /// Hides the top screen. If another screen lies below it, UpScreenActive shows that one;
    /// otherwise the whole layer closes.
    /// </summary>
    public void OnUpScreenClose()
    {
        if (upobj.Count == 0)
        {
            return;
        }

        textwindow.IsUpCloseActive = false;

        GameObject preobj = upobj[upobj.Count - 1];
        preobj.SetActive(false);
        if (preobj.name == "UpEscapeIcon")
        {
            CommonWebView.Hide();
        }

        if (!UpScreenActive(preobj))
        {
            UpScreenClose();
        }
    }

    /// <summary>
    /// With two or more screens, it tells the game manager which screen is being returned to, shows
    /// that screen, pops the closed one and brings the close button back a frame later. With a
    /// single screen it returns false so the caller closes everything.
    /// </summary>
    private bool UpScreenActive(GameObject preobj)
    {
        if (upobj.Count > 1)
        {
            GameObject nextobj = upobj[upobj.Count - 2];
            if (Singleton<BaseGameManager>.Instance != null)
            {
                Singleton<BaseGameManager>.Instance.OnUpScreenClose(nextobj.name);
            }
            nextobj.SetActive(true);
            upobj.Remove(preobj);

            CoroutineCommon.CallWaitForOneFrame(
                () =>
                {
                    if (!textwindow.IsActive)
                    {
                        textwindow.IsUpCloseActive = true;
                    }
                });
            return true;
        }
        return false;
    }

    public void SelectUpScreenClose(string upobj_name = "")
    {
        if (upobj.Count == 0)
        {
            return;
        }

        // Keeps visible only the stacked screen whose name equals "Up" plus the argument; every
        // other screen is hidden and then pruned by the RemoveAll below.
        string up_name = PublicMethod.StringBuild("Up", upobj_name);
        int count = upobj.Count;
        for (int i = 0; i < count; i++)
        {
            upobj[i].SetActive(upobj[i].name == up_name);
        }

        // The web view stays open only when the kept screen is UpEscapeIcon.
        if (up_name != "UpEscapeIcon")
        {
            CommonWebView.Hide();
        }

        upobj.RemoveAll(item => !item.activeSelf);
    }

    /// <summary>
    /// Hides the web view and every stacked screen, then UpScreenClose resets the layer if IsUp is
    /// still set.
    /// </summary>
    public void AllUpScreenClose()
    {
        CommonWebView.Hide();

        upobj.ForEach(item =>
        {
            item.SetActive(false);
        });

        UpScreenClose();
    }

    /// <summary>
    /// Static access for other classes. It logs a warning and returns null when the "Up"-prefixed
    /// key is not registered or its cached object is missing.
    /// </summary>
    public static GameObject GetUpScreenObj(string objname)
    {
        return Singleton<UpScreenGroup>.Instance._GetUpScreenObj(objname);
    }

    private GameObject _GetUpScreenObj(string objname)
    {
        string key = PublicMethod.StringBuild("Up", objname);

        if (!screenevent.ContainsKey(key))
        {
            Debug.LogWarning("[" + key + "]はセットされていません！");
            return null;
        }

        var ob = screenevent[key].CacheGameObject;
        if (ob == null)
        {
            Debug.LogWarning("アップ画面がセットされていません！");
            return null;
        }

        return ob;
    }

    public static GameObject GetUpObject(string objname)
    {
        return Singleton<UpScreenGroup>.Instance._GetUpObject(objname);
    }

    public static Transform GetUpTransfom(string objname)
    {
        return GetUpObject(objname).transform;
    }

    /// <summary>
    /// Searches every registered screen's triggers for this exact name, with no "Up" prefix, and
    /// returns the first match found. If none matches, it logs a warning and returns null.
    /// </summary>
    private GameObject _GetUpObject(string objname)
    {
        foreach (string item in screenevent.Keys)
        {
            var dic = screenevent[item].EventTrigger;
            if (dic.ContainsKey(objname))
            {
                return dic[objname].gameObject;
            }
        }

        string s = PublicMethod.StringBuild("アップ画面の中に", objname, "オブジェクトがないよ！！");
        Debug.LogWarning(s);
        return null;
    }

    public void UpObjectActive(string objname)
    {
        GameObject ob = _GetUpObject(objname);
        ob.SetActive(true);
    }

    public void UpObjectInActive(string objname)
    {
        GameObject ob = _GetUpObject(objname);
        ob.SetActive(false);
    }

    /// <summary>
    /// アップ画面での背景を消すだけ
    /// </summary>
    public void UpScreenObjClose()
    {
        // Unlike UpScreenClose, it skips the IsUp check and leaves the web view and the text
        // window's close buttons alone; it runs only while the first background is active.
        if (!IsUpScreen)
        {
            return;
        }
        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerHide("アップ画面下段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
        }
        IsCloseButton = false;
        bgobj.ForEach(obj =>
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        });
        IsUp = false;

        upobj.ForEach(obj =>
        {
            obj.SetActive(false);
        });
        upobj.Clear();

        if (Singleton<StageGroup>.Instance.IsObjColl)
        {
            Singleton<StageGroup>.Instance.IsObjColl = false;
        }
    }

    /// <summary>
    /// Clears the stack without deactivating the stacked objects; OnUpScreenClose and
    /// AllUpScreenClose hide them before calling this.
    /// </summary>
    public void UpScreenClose()
    {
        if (!IsUp)
        {
            return;
        }

        CommonWebView.Hide();

        IsUpScreen = false;
        IsUp = false;
        upobj.Clear();
        textwindow.IsUpCloseActive = false;

        // One frame later, the zoom close button returns when the zoom screen has collision on and
        // IsZoomClosePrior is not set. GameManager01's IStageClear sets that flag to keep the
        // button hidden.
        CoroutineCommon.CallWaitForOneFrame(
            () =>
            {
                if (Singleton<BaseGameManager>.Instance != null && Singleton<BaseGameManager>.Instance.GetZoomScreen.IsColl)
                {
                    if (!textwindow.IsZoomClosePrior)
                    {
                        textwindow.IsZoomCloseActive = true;
                    }
                }
            });

        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerHide("アップ画面下段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
        }
        if (Singleton<StageGroup>.Instance.IsObjColl)
        {
            Singleton<StageGroup>.Instance.IsObjColl = false;
        }
    }
}
