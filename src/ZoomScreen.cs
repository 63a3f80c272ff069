/*
 * Manages named zoom screens, which Awake builds from the children of each zoombodys transform and
 * keys by child name. Init stores the text window and tool bar that SetScreenActive and
 * AllScreenDisable use, then hides every screen. Opening a screen turns on a background collider
 * and the text window's zoom close flag. Closing all screens hides each open one and restores its
 * common children's starting active state; if the background collider was on, it also turns the
 * bottom tool bar back on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ZoomScreen : MonoBehaviour
{
    [SerializeField]
    GameObject zoombgcoll;

    [SerializeField]
    List<Transform> zoombodys;

    TextWindow textwindow;
    ToolBar toolbar;

    public bool IsColl
    {
        get { return this.zoombgcoll.activeSelf; }
        set { this.zoombgcoll.SetActive(value); }
    }

    Dictionary<string, ZoomObj> zoomobjs = new Dictionary<string, ZoomObj>();

    public Dictionary<string, ZoomObj> GetZoomObj
    {
        get { return this.zoomobjs; }
    }

    /// <summary>
    /// Records one StageObjEvent child's active state at construction and whether its type is
    /// 共通オブジェクト, the only kind InitActive restores.
    /// </summary>
    public struct ChildObj
    {
        public Transform body;
        public bool init_active;
        public bool iscommon;

        public ChildObj(Transform _body)
        {
            this.body = _body;
            this.init_active = this.body.gameObject.activeSelf;
            this.iscommon = false;
        }

        public void Init()
        {
            var stageevent = this.body.GetComponent<StageObjEvent>();
            if(stageevent != null)
            {
                if(stageevent.objtype == StageObjEvent.Type.共通オブジェクト)
                {
                    this.iscommon = true;
                }
            }
        }

        public void InitActive()
        {
            if(this.body.gameObject.activeSelf != this.init_active)
            {
                if (this.iscommon)
                {
                    this.body.SetActive(this.init_active);
                }
            }
        }

    }

    public struct ZoomObj
    {
        public Transform body;
        public List<ChildObj> child;

        public ZoomObj(Transform _body)
        {
            this.body = _body;
            this.child = new List<ChildObj>();

            var stageeventlist = this.body.GetAllChildren<StageObjEvent>();
            foreach (var e in stageeventlist)
            {
                var obj = new ChildObj(e.CacheTransform);
                obj.Init();
                // ChildObj is a struct, so Contains compares field values, and a child with the
                // same transform and flags is added once.
                if (!child.Contains(obj))
                {
                    child.Add(obj);
                }
            }
        }

        public void Init()
        {
            this.child.ForEach(obj =>
            {
                obj.Init();
            });
        }

        public void InitActive()
        {
            this.child.ForEach(obj =>
            {
                obj.InitActive();
            });
        }

        public void SetActive(bool isactive)
        {
            this.body.SetActive(isactive);
        }

        public bool IsActive
        {
            get { return this.body.gameObject.activeSelf; }
        }
    }

    void Awake()
    {
        zoombodys.ForEach(zoombody =>
        {
            // Sorting by name fixes the order in which screens are added. When two screens share a
            // name, the first in this order is kept and the others are only logged.
            zoombody.Cast<Transform>().OrderBy(t => t.name).ToList().ForEach(zoomobj =>
            {
                if (!this.zoomobjs.ContainsKey(zoomobj.name))
                {
                    var zoomobject = new ZoomObj(zoomobj);
                    this.zoomobjs.Add(zoomobj.name, zoomobject);
                }
                else
                {
                    Debug.LogWarning(zoomobj.name + "は既にリストに存在します！");
                }
            });
        });
    }

    public void Init(TextWindow _textwindow, ToolBar _toolbar)
    {
        // Both must be set before AllScreenDisable runs below, because it reads textwindow.
        this.textwindow = _textwindow;
        this.toolbar = _toolbar;
        this.AllScreenDisable();
    }

    public void SetScreenActive(string key,bool isactive)
    {
        if (this.zoomobjs.ContainsKey(key))
        {
            this.zoomobjs[key].SetActive(isactive);
            this.IsColl = isactive;
            // The bottom tool bar is set inactive both when opening and when closing;
            // AllScreenDisable is what turns it back on.
            this.toolbar.IsToolBarInActive(ToolBar.Type.Bottom);
            if (isactive)
            {
                CoroutineCommon.CallWaitForOneFrame(() =>
                {
                    this.textwindow.IsZoomCloseActive = true;
                });
            }
            else
            {
                this.textwindow.IsZoomCloseActive = false;
            }
        }
        else
        {
            // An unknown key changes nothing and is only logged.
            Debug.LogFormat("[{0}]は無いよ！", key);
        }
    }

    public void AllScreenDisable()
    {
        this.zoomobjs.Where(obj => obj.Value.IsActive).ToList().ForEach(obj =>
        {
            var zoomobject = obj.Value;
            zoomobject.SetActive(false);
            obj.Value.InitActive();
        });

        if (this.textwindow.IsZoomCloseActive)
        {
            this.textwindow.IsZoomCloseActive = false;
        }
        // The tool bar is restored only when the background collider was on, so calling this with
        // no screen open leaves the tool bar as it is.
        if (IsColl)
        {
            this.toolbar.IsToolBarActive(ToolBar.Type.Bottom);
            this.IsColl = false;
        }
    }

    public string GetActiveName
    {
        get
        {
            // With several active screens this returns the first in dictionary enumeration order;
            // with none it returns a fixed message string, not null.
            var key = this.zoomobjs.Where(obj => obj.Value.IsActive).ToList();
            if (key.Count >= 1)
            {
                return key[0].Key;
            }
            else
            {
                return "ズーム画面が無いよ！";
            }
        }
    }
}
