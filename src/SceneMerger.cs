/*
 * On Awake, destroys any object named _overlay and then additively loads, in list order, every
 * scene in content_list whose check flag is set. SceneContent is the serialized name-and-flag pair
 * that the list holds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneMerger : MonoBehaviour
{
    #region Members
    [HideInInspector]
    public List<SceneContent> content_list = new List<SceneContent>();
    #endregion

    #region Callback
    void Awake()
    {
        this.ClearOverlay();

        foreach (var content in content_list)
        {
            if (content.check)
            {
                Application.LoadLevelAdditive(content.name);
            }
        }
    }
    #endregion

    public void ClearOverlay()
    {
        // GameObject.Find returns only active objects, so an inactive _overlay is left in place.
        var overlay = GameObject.Find("_overlay");
        if ((bool)overlay)
        {
            DestroyImmediate(overlay);
        }
    }
}
[System.Serializable]
public class SceneContent
{
    public bool check;
    public string name;

    public SceneContent() { }

    public SceneContent(string _name,bool _check)
    {
        this.name = _name;
        this.check = _check;
    }
}
