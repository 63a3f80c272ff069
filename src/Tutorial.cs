/*
 * Runs a paged tutorial in which Awake adds a position tween and a fade-in tween to each page.
 * Next slides the current page off to the left and fades the next one in, and Prev plays both
 * tweens in reverse. When a non-last page's slide finishes, the buttons are updated, and on the
 * last page the close button appears after 0.5 s if the prev button is shown. OnClose fades the
 * last page out, and that fade's finish hides the tutorial and notifies BaseGameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    [SerializeField] private GameObject pageobj;

    /// <summary>
    /// Showing the tutorial hides the ad icon and hiding it shows the icon again.
    /// </summary>
    public bool IsPageActive
    {
        get { return pageobj.activeSelf; }
        set
        {
            if (Singleton<AdManager>.Instance != null)
            {
                if (value)
                    Singleton<AdManager>.Instance.IconHide();
                else
                    Singleton<AdManager>.Instance.IconShow();
            }

            pageobj.SetActive(value);
        }
    }

    [SerializeField] private List<Transform> pagelist;

    [SerializeField] private GameObject next_button;

    [SerializeField] private GameObject prev_button;

    [SerializeField] private GameObject close_button;

    public struct TweenObj
    {
        public TweenPosition pos;
        public TweenAlpha alpha;

        public TweenObj(TweenPosition _pos, TweenAlpha _alpha)
        {
            pos = _pos;
            alpha = _alpha;
        }
    }

    private List<TweenObj> tweenobj = new List<TweenObj>();

    private bool isnext;

    private bool istutorialfinish;

    private int pagecount;

    /// <summary>
    /// Kept so OnPrev can stop a pending close-button reveal.
    /// </summary>
    private IEnumerator closeactive;

    // Use this for initialization
    private void Awake()
    {
        pagecount = 0;

        for (int i = 0; i < pagelist.Count; i++)
        {
            var pos = pagelist[i].gameObject.AddComponent<TweenPosition>();
            var alpha = pagelist[i].gameObject.AddComponent<TweenAlpha>();

            pos.enabled = false;
            pos.duration = 0.25f;
            pos.from = Vector3.zero;
            // Pages slide from their place to one screen width plus 100 pixels to the left.
            pos.to = Vector3.left * (Screen.width + 100);

            alpha.enabled = false;
            alpha.duration = 0.25f;
            alpha.from = 0;
            alpha.to = 1;

            // The last page never slides, so only its fade gets a callback; that callback also
            // fires on the fade-in, which is why TutorialCloseFinish checks istutorialfinish.
            if (i != pagelist.Count - 1)
            {
                pos.SetOnFinished(TutorialTweenFinish);
            }
            else
            {
                alpha.SetOnFinished(TutorialCloseFinish);
            }

            tweenobj.Add(new TweenObj(pos, alpha));
        }

        next_button.SetActive(true);
        prev_button.SetActive(false);
        close_button.SetActive(false);
    }

    /// <summary>
    /// 右ボタン
    /// </summary>
    public void OnNext()
    {
        next_button.SetActive(false);
        close_button.SetActive(false);

        // Advances only below the last index. With 3 pages, going from 1 to 2 slides page 1 out
        // and fades page 2 in; at 2 nothing happens.
        if (pagecount <= pagelist.Count - 2)
        {
            pagecount++;
            var obj = tweenobj[pagecount - 1];

            obj.pos.PlayForward();
            tweenobj[pagecount].alpha.PlayForward();
        }
    }

    /// <summary>
    /// 左ボタン
    /// </summary>
    public void OnPrev()
    {
        if (closeactive != null)
        {
            StopCoroutine(closeactive);
            closeactive = null;
        }

        prev_button.SetActive(false);
        close_button.SetActive(false);

        if (pagecount >= 1)
        {
            // Brings the previous page back and fades out the one that was shown.
            pagecount--;
            var obj = tweenobj[pagecount];

            obj.pos.PlayReverse();
            tweenobj[pagecount + 1].alpha.PlayReverse();
        }
    }

    public void OnClose()
    {
        AudioController.Play("タップ");
        close_button.SetActive(false);
        if (IsPageActive)
        {
            prev_button.SetActive(false);

            istutorialfinish = true;
            tweenobj[pagelist.Count - 1].alpha.PlayReverse();
        }
    }

    /// <summary>
    /// Tween再生後に行われる処理
    /// </summary>
    private void TutorialTweenFinish()
    {
        // The next button hides on the last page, and that starts the delayed close-button reveal.
        next_button.SetActive(!(pagecount == pagelist.Count - 1));
        prev_button.SetActive(pagecount >= 1);

        if (!next_button.activeSelf)
        {
            closeactive = ICloseActive();
            StartCoroutine(closeactive);
        }
    }

    private void TutorialCloseFinish()
    {
        if (istutorialfinish)
        {
            IsPageActive = false;

            if (Singleton<BaseGameManager>.Instance != null)
                Singleton<BaseGameManager>.Instance.TutorialFinish();        
        }
    }

    private IEnumerator ICloseActive()
    {
        yield return new WaitForSeconds(0.5f);
        if (IsPageActive)
        {
            if (prev_button.activeSelf)
            {
                close_button.SetActive(true);
            }
            else
            {
                close_button.SetActive(false);
            }
        }
    }
}
