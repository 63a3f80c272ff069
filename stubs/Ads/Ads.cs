// Stand-ins for the ad services the game's scripts call (AdManager, ActPackage, AdEscapeBaner). No ad is
// fetched or shown here: each call records what would be on screen, by placement, for the host or a test.
using System.Collections.Generic;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager Instance => FindObjectOfType<AdManager>();

    /// <summary>Whether ads are on for this player.</summary>
    public static bool IsAd { get; set; } = true;
    /// <summary>Set when the game leaves for a page of its own; the next full-screen ad on resume is skipped.</summary>
    public static bool IsExclusion { get; set; }

    public readonly HashSet<string> Banners = new HashSet<string>();
    public readonly HashSet<string> Icons = new HashSet<string>();
    public readonly HashSet<string> Rectangles = new HashSet<string>();
    public int MoreApps { get; private set; }
    public int Interstitials { get; private set; }
    public int FullScreenAds { get; private set; }

    static void Show(string what) => Debug.Log("Ad: " + what);

    public void BannerShow(string placement) { Banners.Add(placement); Show("banner " + placement); }

    public void BannerHide(string placement = "")
    {
        if (string.IsNullOrEmpty(placement)) Banners.Clear();
        else Banners.Remove(placement);
    }

    /// <summary>Shows exactly the icons placed at the given placements; none given, no icon shows.</summary>
    public void IconShow(params string[] placements)
    {
        Icons.Clear();
        Icons.UnionWith(placements);
        Show("icons " + string.Join(",", placements));
    }

    public void IconHide() => Icons.Clear();

    public void RectangleShow(string placement = "") { Rectangles.Add(placement); Show("rectangle " + placement); }

    public void RectangleHide(string placement)
    {
        if (string.IsNullOrEmpty(placement)) Rectangles.Clear();
        else Rectangles.Remove(placement);
    }

    public void MoreAppShow() { MoreApps++; Show("more apps"); }

    public void InterstitialShow() { Interstitials++; Show("interstitial"); }

    public void FullScreenAdShow()
    {
        if (IsExclusion) { IsExclusion = false; return; }
        FullScreenAds++;
        Show("full screen");
    }
}

/// <summary>The in-house promotion package on the title; this stand-in has no package to show unless one is set.</summary>
public class ActPackage : MonoBehaviour
{
    public bool available;
    public bool EnableDisplay() => available;
    public void Display() => gameObject.SetActive(true);
    public void Close() => gameObject.SetActive(false);
}

/// <summary>The escape-games banner on the title.</summary>
public class AdEscapeBaner : MonoBehaviour
{
    public void Show() => gameObject.SetActive(true);
    public void Hide() => gameObject.SetActive(false);
}
