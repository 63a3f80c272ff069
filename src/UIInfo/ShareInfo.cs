/*
 * Share window. Init clears ShareText and starts ShareTextDL, which posts a form to share/str.php
 * with os=android. On success it stores the response, activates the Android button and copies the
 * text into the input. OnShare uses a stored screenshot, while OnScreenShotShare captures one
 * first; both end in ShareOpne, which plays a sound and puts the texture on the UITexture.
 */
using System;
using System.Collections;

using UnityEngine;

namespace UIInfo
{
    /// <summary>
    /// シェアウィンドウを管理
    /// </summary>
    public class ShareInfo : BaseUIInfo
    {
        [Serializable] public class ShareButton
        {
            public GameObject android;
            public GameObject ios;
        }

        [SerializeField] GameObject colliderbg = null;
        [SerializeField] UITexture screenshot   = null;
        [SerializeField] ShareButton button      = null;
        [SerializeField] UIInput android_label = null;

        public string ShareText { get; private set; }

        public override void Init()
        {
            ShareText = string.Empty;
            // The coroutine is started by its name string, so StopCoroutine("ShareTextDL") can
            // stop it.
            StartCoroutine("ShareTextDL");
        }

        public void SetShareText()
        {
            android_label.value = ShareText;
        }

        #region Method

        IEnumerator ShareTextDL()
        {
            // サーバーに送るパラメータを追加していく
            var form = new WWWForm();
            form.AddField("com", 0);

            string texturl = PublicMethod.StringBuild("share/str.php", "?os=android");
            using(WWW www = new WWW(texturl, form)) // URL, データ
            {
                // Resumes once the request completes.
                yield return www;

                try
                {
                    // On an error or exception the coroutine logs and stops, leaving ShareText
                    // empty and the Android button unchanged.
                    if(www.isDone && string.IsNullOrEmpty(www.error))
                    {
                        ShareText = www.text;
                    }
                    else
                    {
                        Debug.Log(www.error);
                        yield break;
                    }
                }
                catch(Exception e)
                {
                    Debug.LogError(e.Message);
                    yield break;
                }
            }
            // Reached only after a successful download.
            button.android.SetActive(true);
            SetShareText();
        }

        //シェアボタン
        public void OnShare()
        {
            Texture _screenshot = null;

            // Loads a stored screenshot without capturing a new one.
            _screenshot = ScreenShot.LoadScreenShot(480);
            ShareOpne(_screenshot);
        }

        //スクリーンショット+シェアボタン
        public void OnScreenShotShare()
        {
            Texture _screenshot = null;
            // ShareOpne runs inside the capture callback, so the texture appears only after the
            // capture completes.
            StartCoroutine(ScreenShot.ITakeScreenShot(() =>
            {
                _screenshot = ScreenShot.LoadScreenShot(480);

                ShareOpne(_screenshot);
            }
            , 480));
        }

        void ShareOpne(Texture _screenshot)
        {
            AudioController.Play("ボタン");
            screenshot.mainTexture = _screenshot;
            screenshot.MakePixelPerfect();
        }

        #endregion Method
    }
}
