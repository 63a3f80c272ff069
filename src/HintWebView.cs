/*
 * Wraps a WebViewObject on the same object to show a hint page for a stage, with an optional frame
 * shown alongside it. Start measures how far this object sits below the top of the screen, and
 * Init loads the page once using that distance as the top margin. Show and Hide toggle visibility,
 * running optional caller coroutines after showing and before hiding.
 */
using System;
using System.Collections;
using ActTransmission;
using UnityEngine;

[RequireComponent(typeof(WebViewObject))]
public class HintWebView : MonoBehaviour
{
    [SerializeField]
    GameObject frame;

    [SerializeField]
    bool isanswer = true;

    public bool IsVisibility
    {
        get => IsView;
        set
        {
            // IsView is static, so it reflects the last value set by any instance; without a
            // WebViewObject it is forced false and the frame stays hidden.
            IsView = value;

            if (webviewobj != null)
            {
                webviewobj.SetVisibility(value);
            }
            else
            {
                IsView = false;
                Debug.LogWarning("HintWebView---->WebViewObject Err!!");
            }

            if (frame != null)
            {
                frame.SetActive(IsView);
            }
        }
    }

    public static bool IsView { get;private set; }

    public Func<IEnumerator> show_delegate, hide_delegate;

    WebViewObject webviewobj;
    bool isinit;
    int top;

    void Awake()
    {
        webviewobj = gameObject.GetComponent<WebViewObject>();
        if (webviewobj != null)
        {
            // JavaScript messages from the page are only logged.
            webviewobj.Init(msg =>
            {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            });
        }

        if (frame != null)
        {
            frame.SetActive(false);
        }
    }

    void Start()
    {
        Camera uicam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        Vector3 uipoint = uicam.WorldToScreenPoint(transform.position);
        // Converts the object's screen y, which is measured from the bottom, into a distance from
        // the top; for example, screen height 1920 and y 1500.4 give ceil(419.6) = 420.
        top = Mathf.CeilToInt(Screen.height - uipoint.y);
    }

    public void Init(int id)
    {
        // Loads the page only once. isinit is set only after LoadURLWithData returns, so a failed
        // load allows another try. The margin uses top from Start, which is still 0 if Init runs
        // first.
        if (webviewobj != null && !isinit)
        {
            try
            {
                string url = ServerExamination.BaseURL + "/hint.php";
                // The query carries the OS, the stage id, the ad state and whether answers are
                // shown.
                url += "?os=" + "android";
                url += "&stage=" + id;
                url += "&adenable=" + (AdManager.IsAd ? "adon" : "adoff");
                url += "&answer=" + (isanswer ? "on" : "off");
                webviewobj.LoadURLWithData(url);
                try
                {
                    isinit = true;
                    webviewobj.SetMargins(0, top, 0, 0);
                }
                catch (Exception e)
                {
                    string str = "HintWebView---->Init SetMargins Err!!\n" + e.Message;
                    Debug.LogWarning(str);
                }
            }
            catch (Exception e)
            {
                string str = "HintWebView---->Init LoadURLWithData Err!!\n" + e.Message;
                Debug.LogWarning(str);
            }
        }
    }

    public void Show()
    {
        IsVisibility = true;

        if (show_delegate != null)
        {
            StartCoroutine(IShowEventStart());
        }
    }

    IEnumerator IShowEventStart()
    {
        yield return StartCoroutine(show_delegate());
    }

    public void Hide()
    {
        StartCoroutine(IHideEventStart());
    }

    IEnumerator IHideEventStart()
    {
        // The caller's coroutine runs to completion before the view is hidden.
        if (hide_delegate != null)
        {
            yield return StartCoroutine(hide_delegate());
        }

        IsVisibility = false;
    }
}
