/*
 * Runs the stage clear screen as a singleton. Awake reads fade timings and the animation mode from
 * PlayerPrefs, hides the screen and prepares the tweens. EventStart later logs the clear, stores
 * unlock and clear flags, and fades the screen in. When the fades finish, the joint panel and
 * rectangle ad appear and, in one mode, a slide tween enables extra colliders. The On handlers are
 * the screen's buttons, and the scene-changing ones share a one-shot istap guard.
 */
using GameExtention;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageClear : Singleton<StageClear>
{
    #region コンテナクラス

    [System.Serializable]
    public struct StageNumber
    {
        public UISprite sprite;
        public UILabel label;

        /// <summary>
        /// A sprite takes priority, and the label is used only when no sprite is assigned.
        /// </summary>
        public void SetNumber(string number)
        {
            if (sprite != null)
            {
                sprite.spriteName = number;
            }
            else if (label != null)
            {
                label.text = number;
            }
        }
    }

    [System.Serializable]
    struct TweenObj
    {
        [SerializeField]
        List<TweenPosition> bodys;

        List<Collider2D> coll2ds;

        public void Init()
        {
            coll2ds = new List<Collider2D>();

            bodys.ForEach(body =>
            {
                body.enabled = false;
                // This fixed duration overrides whatever the inspector holds.
                body.duration = 0.15f;
            });

            coll2ds.Add(bodys[0].GetComponent<Collider2D>());
            coll2ds.Add(bodys[1].GetComponent<Collider2D>());
            bodys[0].SetOnFinished(TweenFinish);

            coll2ds.AddRange(MyExtention.GetAllChildren<Collider2D>(bodys[2].cachedTransform, true));

            coll2ds.ForEach(coll2d => coll2d.enabled = false);
        }

        void TweenFinish()
        {
            coll2ds.ForEach(coll2d => coll2d.enabled = true);
        }

        public void Play()
        {
            bodys.ForEach(body => body.PlayForward());
        }
    }

    [System.Serializable]
    public struct ClearObj
    {
        public GameObject obj;

        public GameObject bg;

        public UI2DSprite button;
    }

    #endregion

    #region メンバー

    [SerializeField]
    ClearObj clearobj;

    [SerializeField]
    GameObject bgcoll;

    [SerializeField]
    GameObject jointobj;

    [SerializeField]
    StageNumber stagenumber;

    bool istap;

    [SerializeField]
    TweenObj tweenobj;

    bool clearanima;
    float firstfadetime;
    float fadetime;
    /// <summary>
    /// Filled in ClearAnimationInit: index 0 fades the clear button, while indices 1 and 2 fade the
    /// background.
    /// </summary>
    List<TweenAlpha> clearfade = new List<TweenAlpha>();

    public bool IsClearButton
    {
        get
        {
            return clearobj.button.cachedGameObject.activeSelf;
        }

        set
        {
            clearobj.button.cachedGameObject.SetActive(value);
        }
    }

    public bool IsActive
    {
        get
        {
            return clearobj.obj.activeSelf;
        }

        set
        {
            clearobj.obj.SetActive(value);
        }
    }

    public bool IsJointActive
    {
        get
        {
            return jointobj.activeSelf;
        }

        set
        {
            jointobj.SetActive(value);

            // Showing the joint panel hides the clear button, and hiding the panel shows the
            // button again. Only showing it also hides the banner ad.
            IsClearButton = !value;

            //広告表示
            if (AdManager.Instance != null)
            {
                if(value)
                {
                    AdManager.Instance.BannerHide(string.Empty);
                }
            }
        }
    }

    #endregion

    #region MonoBehaviour

    void Awake()
    {
        //フェイド時間
        {
            var keyword = "fadetime";
            var defvalue = "1,1.5";

            // Stored as "start,end", and the fade time is a random value in that range: 1 to 1.5
            // seconds by default. A part that does not parse becomes 0.
            var times = PlayerPrefs.GetString(keyword, defvalue).Split(',');

            var start = 0f;
            var end = 0f;

            float.TryParse(times[0], out start);
            float.TryParse(times[1], out end);

            fadetime = UnityEngine.Random.Range(start, end);
        }

        //フェイド時間(最初)
        {
            var keyword = "firstfadetime";
            var defvalue = "1,1.5";

            var times = PlayerPrefs.GetString(keyword, defvalue).Split(',');

            var start = 0f;
            var end = 0f;

            float.TryParse(times[0], out start);
            float.TryParse(times[1], out end);

            firstfadetime = UnityEngine.Random.Range(start, end);
        }

        //フェイドアニメーションを種類などで決める
        {
            var keyword = "clearanima";
            var defvalue = "off";

            var data = PlayerPrefs.GetString(keyword, defvalue);

            // Only the exact string "on" selects the alternate animation.
            clearanima = (data == "on") ? true : false;
        }

        if (IsActive)
        {
            IsActive = false;
        }

        // Setting IsJointActive false here also reactivates the clear button object.
        if (IsJointActive)
        {
            IsJointActive = false;
        }

        tweenobj.Init();

        // Must follow the PlayerPrefs reads above, because the tweens take firstfadetime, fadetime
        // and clearanima from them.
        ClearAnimationInit();
    }

    #endregion

    public void EventStart(System.Action action = null)
    {
        StageGroup.Instance.IsObjColl = true;

        //全体のクリア数を取った後にステージNoをあげないといけない(index)
        //.NowSceneIDはindexで1を返し
        var transmissionpd = new ActTransmission.PostData("clearstage", (GameExtention.SceneManager.NowSceneID + 1));
        StartCoroutine( ActTransmission.DataTransmission.LogToServer(false, transmissionpd) );
        AudioController.Play("clear");

        // The caller's action runs after the clear sound and log request, but before the flags are
        // saved and the screen is shown.
        if(action != null)
        {
            action();
        }

        // Example: NowSceneID 0 gives nowstage 1, so stage 1 is marked cleared and stage 2 is
        // unlocked in PlayerPrefs.
        var nowstage = GameExtention.SceneManager.NowSceneID + 1;

        var key = PublicMethod.StringBuild("ステージ", (nowstage + 1), "_解放");
        PlayerPrefs.SetInt(key, 1);

        var clearkey = PublicMethod.StringBuild("ステージ", nowstage, "_クリア");
        PlayerPrefs.SetInt(clearkey, 1);

        //ステージ番号を表示(index0から数えられてるから+1)
        stagenumber.SetNumber(nowstage.ToString());

        //クリア画面表示
        IsActive = true;

        bgcoll.SetActive(true);

        // Starts only the button fade and the first background fade; clearfade[2] is left for
        // OnClear.
        for (int i = 0; i < 2; ++i)
        {
            clearfade[i].enabled = true;
            clearfade[i].PlayForward();
        }
    }

    void ClearAnimationInit()
    {
        clearfade.Add(clearobj.button.cachedGameObject.AddComponent<TweenAlpha>());

        for (int i = 0; i < 2; ++i)
            clearfade.Add(clearobj.bg.AddComponent<TweenAlpha>());

        for (int i = 0; i < clearfade.Count; ++i)
            clearfade[i].enabled = false;

        // Everything starts transparent, and the button's collider stays off until its fade-in
        // completes, so it cannot be tapped while invisible.
        clearobj.bg.GetComponent<UI2DSprite>().alpha = 0.0f;
        clearobj.button.alpha = 0.0f;
        clearobj.button.GetComponent<Collider2D>().enabled = false;

        clearfade[0].from = 0.0f;
        clearfade[0].to = 1.0f;

        //フェイド時間が違います
        clearfade[0].duration = firstfadetime;

        clearfade[0].SetOnFinished(() =>
        {
            clearobj.button.GetComponent<Collider2D>().enabled = true;
        });

        clearfade[1].from = 0.0f;
        // The background reaches only 0.4 alpha in this first step.
        clearfade[1].to = 0.4f;

        //フェードの秒数が違います
        clearfade[1].duration = firstfadetime;

        // With clearanima on, the joint panel and rectangle ad appear as soon as the first
        // background fade ends. Otherwise they wait for clearfade[2], which continues from 0.4 to
        // full alpha over fadetime and then also plays the slide tween.
        if (clearanima)
        {
            clearfade[1].SetOnFinished(() =>
            {
                IsJointActive = true;

                //クリアボタン付近
                Session.SetBoolean("クリアボタン", false);

                //レクタングル広告表示位置調整
                if(AdManager.Instance != null)
                {
                    AdManager.Instance.RectangleShow("クリア時レクタングル");
                }
            });
        }
        else
        {
            clearfade[2].from = clearfade[1].to;
            clearfade[2].to = 1.0f;

            clearfade[2].duration = fadetime;

            clearfade[2].SetOnFinished(() =>
            {
                IsJointActive = true;

                //クリアボタン横
                Session.SetBoolean("クリアボタン", false);

                if (AdManager.Instance != null)
                {
                    AdManager.Instance.RectangleShow("クリア時レクタングル");
                }

                tweenobj.Play();
            });
        }
    }

    //ステージ選択に移行
    public void OnStageSelect()
    {
        // istap is set by each scene-changing handler and never cleared in this class, so only the
        // first of them takes effect for this instance.
        if (istap)
            return;

        istap = true;

        AudioController.Play("enter");

        if (AdManager.Instance != null) AdManager.Instance.RectangleHide(string.Empty);

        CameraFade.Trans(0.25f, "StageSelect");
    }

    //アプリ紹介
    public void OnMoreApp()
    {
        if (AdManager.Instance != null)
        {
            AudioController.Play("enter");

            AdManager.Instance.MoreAppShow();
        }
    }

    //ツイート
    public void OnShare()
    {
        AudioController.Play("enter");
    }

    //ツイートを閉じる
    public void OnShareClose()
    {
        AudioController.Play("enter");
    }

    //不具合報告
    public void OnReport()
    {
        AdManager.IsExclusion = true;

        AudioController.Play("enter");

        string address = "support@studio.example";
        // Builds a URL-escaped subject line and opens a mailto link for a problem report.
        string subject = PublicMethod.StringBuild("android", " ", "1.0.3", " ", "脱出同好会", "：不具合報告");
        subject = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(subject));
        string text;
        text = $"mailto:{address}?subject={subject}";

        Application.OpenURL(text);
    }

    //クリアボタンスライドアニメーション
    public void OnClear()
    {
        AudioController.Play("enter");

        // The Session flag keeps a second tap from restarting clearfade[2]; the fade finish
        // handlers set it back to false.
        if (Session.GetBoolean("クリアボタン", false))
            return;

        Session.SetBoolean("クリアボタン", true);

        clearfade[2].enabled = true;
        clearfade[2].PlayForward();
    }

    //ステージ一覧に移行
    public void OnHome()
    {
        if (istap)
            return;

        istap = true;

        AudioController.Play("enter");
        if (AdManager.Instance != null) AdManager.Instance.RectangleHide(string.Empty);

        CameraFade.Trans(0.25f, "Title");
    }

    //ステージをもう一度
    public void OnRetry()
    {
        if (istap)
            return;

        istap = true;

        AudioController.Play("enter");

        if (AdManager.Instance != null) AdManager.Instance.RectangleHide(string.Empty);

        CameraFade.Trans(0.25f, GameExtention.SceneManager.NowSceneName);
    }

    //次のステージへ
    public void OnNext()
    {
        if (istap)
            return;

        istap = true;

        AudioController.Play("enter");
        if (AdManager.Instance != null) AdManager.Instance.RectangleHide(string.Empty);

        NextScene();
    }

    //コールバック関数//
    void NextScene()
    {
        var nextscene = GameExtention.SceneManager.NextSceneName;

        CameraFade.Trans(0.25f, nextscene);
    }
    #region 未使用
    //レビュー誘導
    public void OnReview()
    {
        AdManager.IsExclusion = true;

        Application.OpenURL(PlayerPrefs.GetString("reviewurl"));
    }

    public void OnLineStamp()
    {
        var transmissionpd = new ActTransmission.PostData("linestore", 1);
        StartCoroutine(ActTransmission.DataTransmission.LogToServer(false, transmissionpd));

        AdManager.IsExclusion = true;

        string mode = string.Empty;

        mode = "appli";

        string url = string.Empty;

        url = PublicMethod.StringBuild(ServerExamination.BaseURL, "webview/linestamp/linestamp.php");

        url = PublicMethod.StringBuild(url, "?aid=", "YOUR_APP_ID", "&os=", "android");

        url = PublicMethod.StringBuild(url, "&hash=", PlayerPrefs.GetString("hash", "none"));

        url = PublicMethod.StringBuild(url, "&viewtype=inline", "&mode=", mode);

        Application.OpenURL(url);
    }
    #endregion
}
