/*
 * Drives a dialogue box as a coroutine that shows a list of lines one by one, choosing between two
 * text panels for each line by its plate name. TextSend is the main loop. It resets buttons and
 * labels, types each line one character at a time or all at once, and then waits until IsClick is
 * set by the UI callbacks OnTextWindowFrame and OnNextText. Any close path through WindowClose
 * sets isclose, and the loop checks that flag at each wait so it can stop early. After the last
 * line it shows the close button and waits until that button is hidden. Then it restores the tool
 * bar, item collision and the zoom or up-screen close buttons. window_id, IsClick and isclose are
 * the shared state between the coroutine and the callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameExtention;
using GUI_Example;
using UnityEngine;

public class TextWindow : Singleton<TextWindow>
{
    public static bool IsLoad { get; private set; }

    public bool IsCloseSound { get; set; }

    public bool IsPriorCloseActive { get; set; }

    public bool IsClear { get; set; }

    /// <summary>
    /// True when at least one panel in windows is shown.
    /// </summary>
    public bool IsActive { get { return windows.Count(window => window.IsActive) != 0; } }

    public bool IsUICollid
    {
        get { return ui_collbg.activeSelf; }
        set { ui_collbg.SetActive(value); }
    }

    public bool IsClick { get; set; }

    public bool IsCloseButtonActive { get { return closebtn.activeSelf; } set { closebtn.SetActive(value); } }

    public bool IsSendButtonActive { get { return sendbtn.activeSelf; } set { sendbtn.SetActive(value); } }

    /// <summary>
    /// Reads and writes the label of the panel picked by window_id, so its target changes whenever
    /// WindowChange switches panels.
    /// </summary>
    public string TextLabel
    {
        get { return windows[window_id].TextLabel; }
        set
        {
            windows[window_id].TextLabel = value;
        }
    }

    [SerializeField] private List<Window> windows;

    /// <summary>
    /// Index into windows, set by WindowChange to 0 or 1, so windows needs at least two entries.
    /// </summary>
    private int window_id;

    [SerializeField] private GameObject closebtn;

    [SerializeField] private GameObject sendbtn;

    [SerializeField] private GameObject ui_collbg;

    [SerializeField] private GameObject next;

    private GameObject body;

    private ToolBar toolbar;

    private UpScreenGroup upscreen;

    public bool IsZoomCloseActive
    {
        get { return zoomclose.activeSelf; }
        set { zoomclose.SetActive(value); }
    }

    public bool IsZoomClosePrior { get; set; }

    [SerializeField] private GameObject zoomclose;

    public bool IsUpCloseActive
    {
        get { return upclose.activeSelf; }
        set { upclose.SetActive(value); }
    }

    [SerializeField] private GameObject upclose;

    private ZoomScreen zoomscreen;

    private StageGroup stagegroup;

    [Serializable]
    private class Window
    {
        [SerializeField] private GameObject textwindow;

        public bool IsActive
        {
            get { return textwindow.activeSelf; }
            set { textwindow.SetActive(value); }
        }

        [SerializeField] private CharacterBase textplate;

        public CharacterBase Chara { get { return textplate; } }

        [SerializeField] private UILabel textlabel;

        public string TextLabel
        {
            get { return textlabel.text; }
            set { textlabel.text = value; }
        }

        private Collider2D coll2d;

        public bool IsColl2d
        {
            // The Collider2D is looked up on the first get or set and cached, so the panel object
            // must carry one.
            get
            {
                if (coll2d == null)
                    coll2d = textwindow.GetComponent<Collider2D>();

                return coll2d.enabled;
            }
            set
            {
                if (coll2d == null)
                    coll2d = textwindow.GetComponent<Collider2D>();

                coll2d.enabled = value;
            }
        }
    }

    /// <summary>
    /// Set by WindowClose and polled by TextSend at every wait point; TextSend clears it at its
    /// start.
    /// </summary>
    private bool isclose;

    private bool istextsend;

    private UILabel closebtn_label;

    private void Awake()
    {
        // Takes the first UILabel among the close button's direct children in name order.
        foreach (var obj in closebtn.transform.Cast<Transform>().OrderBy(t => t.name))
        {
            var label = obj.GetComponent<UILabel>();
            if (label != null)
            {
                closebtn_label = label;
                break;
            }
        }
    }

    private void Start()
    {
        body = transform.GetChild(0).gameObject;
        stagegroup = Singleton<StageGroup>.Instance;

        zoomscreen = Singleton<BaseGameManager>.Instance.GetZoomScreen;
        toolbar = Singleton<UIManager>.Instance.GetToolBar;
        upscreen = Singleton<UpScreenGroup>.Instance;

        IsCloseSound = true;

        // Every panel starts hidden until TextSend shows one.
        windows.Where(window => window.IsActive).ToList().ForEach(obj => obj.IsActive = false);
    }

    /// <summary>
    /// sendtime is the delay in seconds between typed characters. isend_uicoll sets the background
    /// collider at the start and after the last line. is_closebutton decides whether the close
    /// button is offered and waited on.
    /// </summary>
    public IEnumerator TextSend(List<TextData.Data.Content.Line> textlist, float sendtime, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
    {
        if (IsZoomCloseActive)
            IsZoomCloseActive = false;

        if (IsUpCloseActive)
            IsUpCloseActive = false;

        if (IsZoomClosePrior)
            IsZoomClosePrior = false;

        IsSendButtonActive = false;

        IsCloseButtonActive = false;
        IsUICollid = isend_uicoll;

        if (upscreen.IsUp)
            toolbar.IsColl2D = true;

        stagegroup.IsObjColl = true;

        isclose = false;
        windows.ForEach(window => window.TextLabel = string.Empty);

        // The bottom tool bar is hidden only when no panel was open yet.
        if (!IsActive)
            Singleton<UIManager>.Instance.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);

        // With no data, a fixed message is written into the current panel's label and the
        // coroutine ends without waiting for any click.
        if (textlist == null)
        {
            var msg = PublicMethod.StringBuild("テキストデータがありません ");

            TextLabel = msg;
            yield break;
        }

        // The first line's panel is shown before startmetod runs, so a non-null list must hold at
        // least one line.
        WindowChange(textlist[0]);
        windows[window_id].IsColl2d = true;

        if (startmetod != null)
        {
            yield return StartCoroutine(startmetod());
        }

        for (var i = 0; i < textlist.Count; i++)
        {
            IsClick = false;

            var linedata = textlist[i];

            var linetext = linedata.text;

            // A close during the previous line's wait is noticed here, before the window for the
            // next line is switched in.
            if (isclose)
            {
                TextLabel = string.Empty;
                if (stagegroup.IsObjColl)
                {
                    stagegroup.IsObjColl = false;
                }

                break;
            }

            WindowChange(linedata);

            //linedataに開始アクションがある場合、実行する.
            if (linedata.LinestartAction != null)
            {
                linedata.LinestartAction();
            }

            if (linedata.IsLine)
            {
                TextLabel = linetext;
            }
            else
            {
                // Appends one character per sendtime. A click fills in the whole line at once, and
                // a close empties the label. For example, a 4-character line at 0.05 takes about
                // 0.2 s unless clicked.
                for (var j = 0; j < linetext.Length; j++)
                {
                    TextLabel += linetext[j];

                    if (isclose)
                    {
                        TextLabel = string.Empty;
                        if (stagegroup.IsObjColl)
                        {
                            stagegroup.IsObjColl = false;
                        }

                        break;
                    }

                    if (IsClick)
                    {
                        TextLabel = linetext;
                        break;
                    }

                    yield return new WaitForSeconds(sendtime);
                }
            }

            // Clears the click that skipped the typing so it does not also advance to the next
            // line.
            IsClick = false;


            //linedataがLineでなければ(次のテキストを読み込むのに応答が必要な場合)
            if (!linedata.IsLine)
                IsSendButtonActive = i < textlist.Count - 1;
                
            else
            {
                IsSendButtonActive = true;
                windows[window_id].IsColl2d = false;
            }
                

            // On the last line IsClick is forced true, so the wait loop below ends at once and
            // control goes on to the close button stage.
            if (i >= textlist.Count - 1)
            {
                if (!Singleton<UIManager>.Instance.GetContact.IsActive)
                {
                    IsUICollid = isend_uicoll;
                }

                IsSendButtonActive = false;
                IsClick = true;
            }

            windows[window_id].IsColl2d = false;

            //linedataに終了アクションがある場合、実行する
            if (linedata.LineendAction != null)
            {
                linedata.LineendAction();
            }

            //linedataに終了アクション(Coroutine)がある場合、実行する
            if (linedata.LineendCoroutine != null)
            {
                yield return StartCoroutine(linedata.LineendCoroutine());
            }
            else
            {
                yield return null;
            }

            // Waits for a click or a close; a close empties the label and turns object collision
            // off.
            while (!IsClick)
            {
                if (isclose)
                {
                    TextLabel = string.Empty;
                    if (stagegroup.IsObjColl)
                    {
                        stagegroup.IsObjColl = false;
                    }

                    break;
                }

                yield return null;
            }
            IsSendButtonActive = false;

            // Only lines before the last are cleared, so the final line stays visible while the
            // close button is shown.
            if (i < textlist.Count - 1)
            {
                TextLabel = string.Empty;
            }

            IsClick = false;


            //linedataにクリックイベントがある場合、実行する
            if (linedata.ClickEvent != null)
            {
                yield return StartCoroutine(linedata.ClickEvent());
            }
        }

        if (endmetod != null)
        {
            yield return StartCoroutine(endmetod());
        }
        else
        {
            yield return null;
        }

        // The close button is offered only while a panel is still open and IsPriorCloseActive is
        // not set.
        if (IsActive && !IsPriorCloseActive)
            IsCloseButtonActive = is_closebutton;
        else
            IsCloseButtonActive = false;

        yield return null;

        if (is_closebutton)
        {
            // WindowClose hides the close button, which ends this wait.
            while (IsCloseButtonActive)
            {
                yield return null;
            }
        }
        
        if (toolbar.IsColl2D)
            toolbar.IsColl2D = false;

        if (!Singleton<UIManager>.Instance.GetContact.IsActive)
        {
            IsUICollid = false;
        }

        IsPriorCloseActive = false;

        if (Singleton<ItemManager>.Instance != null)
            Singleton<ItemManager>.Instance.IsItemColl(true);

        // After the text closes, the zoom close button is preferred when the zoom screen collider
        // is on and no up screen is shown. The up close button is used only if zoom close did not
        // appear. A frame is yielded before each one is shown.
        if (is_closebutton && !IsClear)
        {
            if (zoomscreen.IsColl && !IsZoomClosePrior)
            {
                yield return null;

                if (!Singleton<UpScreenGroup>.Instance.IsUp)
                {
                    IsZoomCloseActive = true;
                }
            }

            if (Singleton<UpScreenGroup>.Instance.IsUp && !IsZoomCloseActive)
            {
                yield return null;

                IsUpCloseActive = true;
            }
        }

        if (IsZoomClosePrior)
        {
            IsZoomClosePrior = false;
        }
    }

    private void Plates(TextData.Data.Content.Line linedeta)
    {
    }

    /// <summary>
    /// Selects panel 0 when the plate name contains the fixed marker text and panel 1 otherwise.
    /// For example, going from id 1 to a name with the marker hides panel 1 and shows panel 0. The
    /// chosen panel's collider is enabled.
    /// </summary>
    private void WindowChange(TextData.Data.Content.Line linedeta)
    {
        var name = linedeta.platename;
        var id = window_id;

        window_id = name.Contains("幹事") ? 0 : 1;
        var window = windows[window_id];

        if (id != window_id)
            windows[id].IsActive = false;
        

        if (!window.IsActive)
            window.IsActive = true;

        window.IsColl2d = true;
    }

    /// <summary>
    /// Acts only when passed false: it clears the close button and object collision.
    /// </summary>
    private void CloseWindow(bool isactive)
    {
        if (!isactive)
        {
            PlateDisable();
            IsCloseButtonActive = false;

            if (stagegroup != null)
                stagegroup.IsObjColl = false;
        }
    }

    public void WindowDisable()
    {
        CloseWindow(false);
        windows.Where(window => window.IsActive).ToList().ForEach(obj => obj.IsActive = false);
    }

    private void AppliSetting(string platename)
    {

    }

    public void PlateDisable()
    {
    }

    public void OnTextWindowFrame()
    {
        IsClick = true;
    }

    public void OnNextText()
    {
        AudioController.Play("enter");
        IsClick = true;
        IsSendButtonActive = false;
    }

    /// <summary>
    /// The sound plays unless IsCloseSound was set to false; it is reset to true afterwards, so
    /// turning the sound off lasts for a single close.
    /// </summary>
    public void OnTextWindowClose()
    {
        if (IsCloseSound)
            AudioController.Play("enter");

        IsCloseSound = true;

        WindowClose(false);
    }

    public void TextWindowClose(bool isobjcoll, bool issound = true)
    {
        // Ignored when no panel is open.
        if (!IsActive)
            return;

        if(issound)
            AudioController.Play("enter");
        WindowClose(isobjcoll);
    }

    /// <summary>
    /// Setting isclose makes a running TextSend stop at its next check. The bottom tool bar comes
    /// back only when neither the zoom screen nor an up screen is in use.
    /// </summary>
    private void WindowClose(bool isobjcoll)
    {
        windows[window_id].IsColl2d = true;

        if (stagegroup != null)
            stagegroup.IsObjColl = isobjcoll;

        isclose = true;

        windows[window_id].IsActive = false;

        IsSendButtonActive = false;
        IsCloseButtonActive = false;

        IsClick = false;
        TextLabel = string.Empty;

        if (!zoomscreen.IsColl && !upscreen.IsUp)
        {
            Singleton<UIManager>.Instance.GetToolBar.IsToolBarActive(ToolBar.Type.Bottom);
        }
    }

    /// <summary>
    /// Unlike WindowClose, leaves isclose and the tool bar untouched.
    /// </summary>
    public void OnTextWindowObjClose()
    {
        windows[window_id].IsActive = false;
        CloseWindow(false);

        IsClick = false;
        TextLabel = string.Empty;
    }

    public void UpZoomClose()
    {
        AudioController.StopAll(0.1f);
        AudioController.Play("back");

        Singleton<BaseGameManager>.Instance.OnZoomClose();

        zoomscreen.AllScreenDisable();

        if (!zoomscreen.IsColl && !upscreen.IsUp)
        {
            Singleton<UIManager>.Instance.GetToolBar.IsToolBarActive(ToolBar.Type.Bottom);
        }
    }

    public void UpClose()
    {
        AudioController.StopAll(0.1f);
        AudioController.Play("back");

        // The current up screen name is passed with "Up" removed, for example "UpDoor" becomes
        // "Door".
        Singleton<BaseGameManager>.Instance.OnUpClose(upscreen.NowUpScreenName.Replace("Up", string.Empty));

        if (Singleton<UpScreenGroup>.Instance != null)
            Singleton<UpScreenGroup>.Instance.OnUpScreenClose();

        if (Singleton<ItemManager>.Instance != null)
            Singleton<ItemManager>.Instance.ItemCountInit();

        if (!zoomscreen.IsColl && !upscreen.IsUp)
        {
            Singleton<UIManager>.Instance.GetToolBar.IsToolBarActive(ToolBar.Type.Bottom);
        }
    }
}
