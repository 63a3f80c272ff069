/*
 * Collects StageEventGroup components from up to three levels of children and indexes them by
 * their Location value. Nothing runs on its own: Init must be called before the other methods, and
 * it builds the location index at its end. nowobj records the stage shown by FirstEventGroupActive
 * and EventGroupActive, and a grouplist index is the stage ID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This duplicates StageGroup's bookkeeping, but it is not a singleton.
/// </summary>
public class StageLocation : MonoBehaviour
{
    [SerializeField]
    List<StageEventGroup> grouplist = new List<StageEventGroup>();
    Dictionary<string, List<int>> locationlist = new Dictionary<string, List<int>>();

    public List<StageEventGroup> GroupList { get { return grouplist; } }
    public GameObject ObjColl { get; private set; }

    string locationname = null;
    GameObject nowobj = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        Transform parenttrans = transform;

        grouplist.Clear();
        // Works depth first, sorting each level by name, so a group gets a lower index than its
        // descendants. Deeper levels are not visited. For children B and A, where A has child A1,
        // the order is A, A1, B, giving IDs 0, 1 and 2.
        foreach (Transform loca in parenttrans.Cast<Transform>().OrderBy(t => t.name))
        {
            AddList(loca);
            foreach (Transform story in loca.Cast<Transform>().OrderBy(t => t.name))
            {
                AddList(story);
                foreach (Transform bg in story.Cast<Transform>().OrderBy(t => t.name))
                {
                    AddList(bg);
                }
            }
        }
        InitLocation();
    }

    void AddList(Transform obj)
    {
        StageEventGroup eventgroup = obj.GetComponent<StageEventGroup>();

        if (eventgroup != null)
        {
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
        // Each location maps to its grouplist indices in ascending order. A key that already
        // exists is replaced when Init runs again.
        var l = grouplist.GroupBy(g => g.Location).ToList();

        foreach (var tmps in l)
        {
            List<int> tmpi = new List<int>();

            foreach (var tmp in tmps)
            {
                tmpi.Add(grouplist.IndexOf(tmp));
            }

            if (!locationlist.ContainsKey(tmps.Key))
            {
                locationlist.Add(tmps.Key, tmpi);
            }
            else
            {
                locationlist[tmps.Key] = tmpi;
            }
        }
        // Logs one line for each location and index pair.
        foreach (var c in locationlist)
        {
            foreach (var b in c.Value)
            {
                Debug.Log(c.Key + "=" + b);
            }
        }
    }

    /// <summary>
    /// 場所切り替え
    /// </summary>
    /// <param name="key"></param>
    public void SetLocation(string key)
    {
        // An unknown key always logs and leaves locationname unchanged, with no fallback. A null
        // key throws from ContainsKey.
        if (!locationlist.ContainsKey(key))
        {
            Debug.Log("[" + key + "]そんな場所はないよー！");
            return;
        }
        locationname = key;
    }

    public void EventGroupActive(int id)
    {
        // Requires nowobj to be set by FirstEventGroupActive first, otherwise this throws
        // NullReferenceException.
        nowobj.SetActive(false);
        nowobj = grouplist[id].CacheGameObject;
        nowobj.SetActive(true);
    }

    public void FirstEventGroupActive(int id)
    {
        // Hides every group. grouplist[id] is shown only if nothing has been recorded yet, so
        // later calls only hide.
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

    /// <summary>
    /// ステージオブジェクト取得
    /// </summary>
    /// <param name="objname"></param>
    /// <returns></returns>
    public GameObject GetStageObject(string objname)
    {
        // Returns the first event object whose name matches exactly, or null if there is none.
        for (int i = 0; i < grouplist.Count; i++)
        {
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

    public string StageTag(int id)
    {
        string tag = string.Empty;

        // A negative id throws. An id that is too large gives a fixed marker string. Unlike
        // StageGroup, this does not set Location.
        if (id < grouplist.Count)
        {
            tag = grouplist[id].Tag;
        }
        else
        {
            tag = "バグです";
        }
        return tag;
    }
}
