/*
 * Collects the stage groups (StageEventGroup components) found below this object, indexes them by
 * their Location value, and switches which stage GameObject is shown. Awake runs Init to collect
 * and initialize the groups, takes the first child tagged "ObjColl" as ObjColl, builds
 * locationlist with InitLocation, and then calls each group's AnchorInit. The static methods
 * forward to the singleton Instance. A grouplist index is the stage ID used throughout, nowobj is
 * the stage currently shown, locationname picks the list read by the GetLocation methods, and
 * Location holds the text set when a stage is activated.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//ストーリー管理用

public class StageGroup : Singleton<StageGroup>
{
    [SerializeField]
    List<StageEventGroup> grouplist = new List<StageEventGroup>();
    /// <summary>
    /// Maps each Location value to the grouplist indices of its groups, in ascending order.
    /// InitLocation fills it.
    /// </summary>
    Dictionary<string, List<int>> locationlist = new Dictionary<string, List<int>>();

    /// <summary>
    /// While true, the IsObjColl setter ignores writes.
    /// </summary>
    private bool _isForeverObjColl;
    public List<StageEventGroup> GroupList { get { return grouplist; } }
    public static int GroupListCount { get { return Instance.grouplist.Count; } }
    public GameObject ObjColl { get; private set; }
    public Dictionary<string, List<int>> LocationList { get { return locationlist; } }
    public bool IsObjColl
    {
        // ObjColl is found in Awake, so reading or setting this before Awake, or with no tagged
        // child, throws NullReferenceException.
        get { return ObjColl.activeSelf; }
        set
        {
            if (IsForeverObjColl)
                return;

            ObjColl.SetActive(value);
        }
    }
    public bool IsForeverObjColl
    {
        get { return _isForeverObjColl; }
        set
        {
            // Setting this also sets ObjColl's active state to the same value: true shows ObjColl
            // and locks it, false hides it and unlocks it.
            _isForeverObjColl = value;
            ObjColl.SetActive(_isForeverObjColl);
        }
    }
    /// <summary>
    /// Null until _StageTag or _EventGroupActive builds it with PublicMethod.StringBuild from the
    /// group's Location, a fixed separator and its Tag.
    /// </summary>
    public string Location { get; private set; }

    /// <summary>
    /// Key into locationlist. InitLocation sets it to the first key, and it stays null when no
    /// groups were found.
    /// </summary>
    string locationname = null;
    GameObject nowobj = null;

    void Awake()
    {
        // Init must come first, because InitLocation and AnchorInit both read grouplist.
        Init();
        // Only direct children are enumerated here, in name order. The null check keeps the first
        // tagged child in that order.
        foreach (var d in transform.Cast<Transform>().OrderBy(t => t.name))
        {
		    //タグで判定ならこっち
			if (d.tag == "ObjColl")
			{
				if (ObjColl == null) ObjColl = d.gameObject;
			}
        }
       
        InitLocation();
        AnchorInit();
    }
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        Transform t = transform;

        // Clearing lets a repeated Init rebuild the list. The order of the sequence from
        // GetAllChildren sets the stage IDs.
        grouplist.Clear();
        foreach (var obj in t.GetAllChildren())
        {
            AddList(obj);
        }
    }

    /// <summary>
    /// アンカーの初期化
    /// </summary>
    void AnchorInit()
    {
        for (int i = 0; i < grouplist.Count; i++)
            grouplist[i].AnchorInit();
    }

    public static void FirstEventGroupActive(int id)
    {
        Instance._FirstEventGroupActive(id);
    }
    public static void EventGroupActive(int id)
    {
        Instance._EventGroupActive(id);
    }
    public static GameObject GetStage(string locationname, string stagetag)
    {
        return Instance._GetStage(locationname, stagetag);
    }
    /// <summary>
    /// ステージオブジェクト取得
    /// </summary>
    /// <param name="objname"></param>
    /// <returns></returns>
    public static GameObject GetStageObject(string objname)
    {
        return Instance._GetStageObject(objname);
    }

    /// <summary>
    /// オブジェクトのトランスフォームを取得
    /// </summary>
    /// <param name="objname"></param>
    /// <returns></returns>
    public static Transform GetStageTransform(string objname)
    {
        // Throws NullReferenceException when no event object has that name, because
        // _GetStageObject then returns null.
        return Instance._GetStageObject(objname).transform;
    }

    public static string StageTag(int id)
    {
        return Instance._StageTag(id);
    }
    void AddList(Transform obj)
    {
        StageEventGroup eventgroup = obj.GetComponent<StageEventGroup>();

        if (eventgroup != null)
        {
            // Init runs on every group found, including one already in the list. Contains keeps it
            // from being added twice.
            eventgroup.Init();
            if (!grouplist.Contains(eventgroup))
            {
               
                grouplist.Add(eventgroup);
            }
        }
    }

    /// <summary>
    /// どの場所にいるか識別用
    /// </summary>
    void InitLocation()
    {
        // GroupBy keeps first-seen order, and each location holds the grouplist indices of its
        // stages. For locations A,B,A the result is A=[0,2], B=[1].
        var l = grouplist.GroupBy(g => g.Location).ToList();

        foreach (var tmps in l)
        {
            List<int> tmpi = new List<int>();

            foreach (var tmp in tmps)
            {
                tmpi.Add(grouplist.IndexOf(tmp));
            }

            // The key already exists only when InitLocation runs again, and then its list is
            // replaced.
            if (!locationlist.ContainsKey(tmps.Key))
            {
                locationlist.Add(tmps.Key, tmpi);
            }
            else
            {
                locationlist[tmps.Key] = tmpi;
            }
            
        }
        // An empty key normally falls back to the first location. If some group's Location is
        // empty, that location is chosen instead.
        SetLocation(string.Empty);
    }

    /// <summary>
    /// 場所取得
    /// </summary>
    /// <returns></returns>
    public List<int> GetLocation()
    {
        // Returns the stored list itself, so changing it changes the index.
        return locationlist[locationname];
    }
    /// <summary>
    /// 一番大きいIDを取得
    /// </summary>
    /// <returns></returns>
    public int GetLocationMaxID()
    {
        // Indices are added in ascending order, so the last one is the largest. For A=[0,2] this
        // gives 2 and GetLocationMinID gives 0. A group from GroupBy is never empty.
        int n = locationlist[locationname].Count;
        return locationlist[locationname][n - 1];
    }
    /// <summary>
    /// 一番小さいIDを取得
    /// </summary>
    /// <returns></returns>
    public int GetLocationMinID()
    {
        return locationlist[locationname][0];
    }
    /// <summary>
    /// 現在地からID取得
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetLocationID(int id)
    {
        // id is a position within the current location, not a grouplist index. For A=[0,2],
        // GetLocationID(1) returns 2.
        return locationlist[locationname][id];
    }
    /// <summary>
    /// 場所切り替え
    /// </summary>
    /// <param name="key"></param>
    public void SetLocation(string key)
    {
        // A null key throws from ContainsKey. An unknown non-empty key is logged, and then the
        // first key in enumeration order is used. With no keys, locationname is left unchanged.
        if (!locationlist.ContainsKey(key))
        {
            if(!string.IsNullOrEmpty(key))
            {
                Debug.Log("[" + key + "]そんな場所はないよー！");
            }
            foreach(var tag in locationlist.Keys)
            {
                locationname = tag;
                break;
            }
            return;
        }
        locationname = key;
    }

    public int NowStageID()
    {
        // Returns 0 when nowobj is null or matches no group, the same value as stage 0.
        for(int i = 0; i < grouplist.Count;i++)
        {
            if (nowobj != null && nowobj == grouplist[i].CacheGameObject)
            {
                return i;
            }
        }
        return 0;
    }


    public void ActiveStage(string locationkey, string stagetag)
    {
        if (nowobj != null)
        {
            nowobj.SetActive(false);
        }

        // Every group's active state is set, so only matching groups stay visible. If several
        // match, all are shown, and nowobj and locationname end at the last one.
        for (int i = 0; i < grouplist.Count; i++)
        {
            bool check = grouplist[i].Location == locationkey && grouplist[i].Tag == stagetag;

            grouplist[i].CacheGameObject.SetActive(check);

            if(check)
            {
                nowobj = grouplist[i].CacheGameObject;
                locationname = grouplist[i].Location;
                // Called only to update Location. The returned tag is discarded.
                _StageTag(i);
            }
        }
    }
    public void ActiveStage(string stagetag)
    {
        if (nowobj != null)
        {
            nowobj.SetActive(false);
        }

        for (int i = 0; i < grouplist.Count; i++)
        {
            // Matches on Tag alone across all locations, and locationname switches to the location
            // of the matched group.
            bool check = grouplist[i].Tag == stagetag;

            grouplist[i].CacheGameObject.SetActive(check);

            if(check)
            {
                nowobj = grouplist[i].CacheGameObject;
                locationname = grouplist[i].Location;
                _StageTag(i);
            }
        }
    }

    /// <summary>
    /// イベントグループ開始
    /// </summary>
    void _EventGroupActive(int id)
    {
        // nowobj must already be set by FirstEventGroupActive or ActiveStage, otherwise this
        // throws NullReferenceException. Only the old and new objects change state.
        nowobj.SetActive(false);
        nowobj = grouplist[id].CacheGameObject;
        nowobj.SetActive(true);
        string setloca = PublicMethod.StringBuild(grouplist[id].Location, "の", grouplist[id].Tag);
        Location = setloca;
    }

    void _FirstEventGroupActive(int id)
    {
        // Hides every group. grouplist[id] is shown only when no stage has been recorded yet, so a
        // later call only hides.
        foreach (var i in grouplist)
        {
            if (i.CacheGameObject.activeSelf)
            {
                i.CacheGameObject.SetActive(false);
            }
        }
        if (nowobj == null)
        {
            nowobj = grouplist[id].CacheGameObject;
            nowobj.SetActive(true);
        }
    }

    GameObject _GetStage(string locationname, string stagetag)
    {
        // Returns the first match in grouplist order, or null if there is none.
        for (int i = 0; i < grouplist.Count; i++)
        {
            if (grouplist[i].Location == locationname && grouplist[i].Tag == stagetag)
            {
                return grouplist[i].CacheGameObject;
            }
        }
        return null;
    }
    /// <summary>
    /// ステージオブジェクト取得
    /// </summary>
    /// <param name="objname"></param>
    /// <returns></returns>
    GameObject _GetStageObject(string objname)
    {
        for (int i = 0; i < grouplist.Count; i++)
        {
            // Searches each group's EventList in order and returns the first object whose name
            // matches exactly.
            for (int e = 0; e < grouplist[i].EventList.Count; e++)
            {
                GameObject obj = grouplist[i].EventList[e].CacheGameObject;
                if (obj.name == objname)
                {
                    return obj;
                }
            }
        }
        return null;
    }

    string _StageTag(int id)
    {
        string tag = string.Empty;

        // A negative id throws ArgumentOutOfRangeException. An id that is too large returns a
        // fixed marker string and leaves Location unchanged.
        if (id < grouplist.Count)
        {
            tag = grouplist[id].Tag;

            string setloca = PublicMethod.StringBuild(grouplist[id].Location, "の", grouplist[id].Tag);
            Location = setloca;
        }
        else
        {
            tag = "バグです";
        }

        return tag;
    }

}
