/*
 * Runs the title screen and its opening sequence. Start waits for the camera fade to finish, then
 * shows the package panel or the two banners. OnStart disables the title buttons and starts the
 * opening tweens; the tween-finish handlers then hide the logo, reveal the first page and run the
 * system talk, after which pages[1] appears. OnEntry fades to pages[2], plays the second dialogue
 * through the other window, and loads Stage01.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitleManager : MonoBehaviour
{
    [SerializeField]
    ActPackage actpackage = null;
    [SerializeField]
    AdEscapeBaner escape = null;
    [SerializeField]
    GameObject osusume = null;
    [SerializeField]
    TweenAlpha button = null;
    List<Collider2D> buttons_coll2d;
    [SerializeField]
    Opening opening;
    int op_pagecount;

    [SerializeField]
    TextWindow systemwindow;
    [SerializeField]
    TextWindow textwindow;

    void Awake()
    {
        osusume.SetActive(true);
        // Colliders are cached here so OnButton can disable every title button at once.
        buttons_coll2d = button.transform.GetAllChildren<Collider2D>(true);
    }

    IEnumerator Start()
    {
        yield return new WaitWhile(()=> CameraFade.IsActive);

        // Banners are requested only when the package panel is not shown and an AdManager exists.
        if(actpackage.EnableDisplay()) actpackage.Display();
        else if(Singleton<AdManager>.Instance !=null)
        {
            Singleton<AdManager>.Instance.BannerShow("上段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
        }
    }

    public void OnActPackageClose()
    {
        AudioController.Play("enter");
        actpackage.Close();
        escape.Show();
    }

    public IEnumerator ITapSound()
    {
        var audio = AudioController.Play("enter");
        yield return new WaitForSeconds(audio.clipLength);
    }

    public void OnStart()
    {
        AudioController.Play("enter");
        OnButton();
        OpeningStart();
    }

    public void OnSelect()
    {
        OnButton();
        // Waits for the whole tap sound before fading to StageSelect.
        IEnumerator a = ICoroutineMethod(ITapSound(), () => CameraFade.Trans(0.25f, "StageSelect"));
        StartCoroutine(a);
    }

    public void OnMoreApp()
    {
        if(Singleton<AdManager>.Instance != null)
            Singleton<AdManager>.Instance.MoreAppShow();
    }

    void OnButton()
    {
        buttons_coll2d.ForEach(coll2d => coll2d.enabled = false);
        escape.Hide();
    }

    /// <summary>
    /// Runs the given coroutine to completion before invoking action; a null action is skipped.
    /// </summary>
    IEnumerator ICoroutineMethod(IEnumerator coroutine, System.Action action)
    {
        yield return StartCoroutine(coroutine);
        if (action != null) action();
    }

    void OpeningStart()
    {
        button.PlayForward();
        opening.obj3deffect.PlayForward();
        opening.titlelogo.PlayForward();
    }

    public void TitleLogoTweenFinish()
    {
        opening.titlelogo.SetActive(false);
        opening.cube.PlayForward();
    }

    public void OpeningEffectTweenFinish()
    {
        opening.body.SetActive(true);
        opening.pages[0].SetActive(true);
        StartCoroutine(ISystemTalk());
    }

    
    public void TextSend()
    {
        // A tap advances the system window first; the text window gets it only while the system
        // window is hidden.
        if (systemwindow.IsActive) systemwindow.TextSend();
        else if (textwindow.IsActive) textwindow.TextSend();
    }


    IEnumerator ISystemTalk()
    {
        // Each line of data[0] is shown in turn, with ';;' turned into a line break; the mail
        // effect appears when the second line starts.
        for (int i = 0; i < opening.data[0].text.Count; i++)
        {
            if(i == 1) opening.maileffect.SetActive(true);
            string text = opening.data[0].text[i].Replace(";;", "\n");
            yield return StartCoroutine(systemwindow.SendStart(text));
        }
        // pages[1] appears half a second after the window closes.
        systemwindow.WindowClose();
        yield return new WaitForSeconds(0.5f);
        opening.pages[1].SetActive(true);
    }
    
    public void OnEntry()
    {
        AudioController.Play("enter");
        StartCoroutine(ITalk());
    }

    IEnumerator ITalk()
    {
        CameraFade.IsLoadingTextShow = false;
        // The fade hides every page and shows only pages[2] before the lines of data[1] play.
        yield return CameraFade.Trans(0.25f, () =>
        {
            opening.pages.ForEach(obj => obj.SetActive(false));
            opening.pages[2].SetActive(true);
        }, 0.1f);
        
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < opening.data[1].text.Count; i++)
        {
            string text = opening.data[1].text[i].Replace(";;", "\n");
            yield return StartCoroutine(textwindow.SendStart(text));
        }
        
        // After the last line is dismissed the scene changes to Stage01.
        CameraFade.Trans(0.25f, "Stage01");
    }
    [System.Serializable]
    struct Opening
    {
        public Transform body;
        public List<Transform> pages;
        public Transform obj3dbody;
        public TweenPosition obj3deffect;
        public TweenAlpha titlelogo;
        public TweenAlpha cube;
        public GameObject maileffect;
        public List<TextData> data;
    }
    [System.Serializable]
    public struct TextData
    {
        public List<string> text;
    }

    /// <summary>
    /// Dialogue window whose SendStart coroutine and TextSend handler share IsClick: a click during
    /// the reveal completes the line, a click afterwards dismisses it.
    /// </summary>
    [System.Serializable]
    class TextWindow
    {
        [SerializeField]
        GameObject body;
        [SerializeField]
        UILabel label;
        [SerializeField]
        GameObject closebutton;

        public bool IsClick { get; private set; }

        public bool IsActive
        {
            get { return body.activeSelf; }
            set { body.SetActive(value); }
        }
        public string TextLabel
        {
            get { return label.text; }
            set { label.text = value; }
        }
        public bool IsCloseActive
        {
            get { return closebutton.activeSelf; }
            set { closebutton.SetActive(value); }
        }


        public IEnumerator SendStart(string textdata)
        {
            if (IsCloseActive) IsCloseActive = false;

            for (int i = 0; i < textdata.Length; i++)
            {
                // Text is appended to whatever the label already holds, so this relies on the
                // previous SendStart having cleared the label.
                TextLabel += textdata[i].ToString();

                // The click is checked after each appended character; it replaces the label with
                // the whole line and stops the reveal.
                if (IsClick) {
                    TextLabel = textdata;
                    break;
                }
                yield return new WaitForSeconds(0.02f);
            }
            // The click that skipped the reveal is consumed here and a frame passes, so that same
            // click does not also dismiss the line.
            IsClick = false;
            yield return null;

            IsCloseActive = true;
            yield return new WaitWhile(() => !IsClick);

            IsClick = false;
            TextLabel = string.Empty;
            IsCloseActive = false;
        }

        public void TextSend()
        {
            AudioController.Play("enter");
            IsClick = true;
        }

        public void WindowClose()
        {
            AudioController.Play("enter");
            TextLabel = string.Empty;
            IsActive = false;
        }
    }
}
