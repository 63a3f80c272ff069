// Stand-in for the web view plugin the game's scripts call (WebViewObject). There is no browser here: the URLs
// loaded, the margins and the visibility are recorded for the host or a test to read.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public Action<string> Callback { get; private set; }
    public readonly List<string> LoadedUrls = new List<string>();
    public bool Visible { get; private set; }
    public int[] Margins { get; private set; } = new int[4];

    public void Init(Action<string> cb = null) => Callback = cb;

    public void LoadURLWithData(string url)
    {
        LoadedUrls.Add(url);
        Debug.Log("Web view: " + url);
    }

    public void SetMargins(int left, int top, int right, int bottom) => Margins = new[] { left, top, right, bottom };

    public void SetVisibility(bool v) => Visible = v;
}
