/*
 * Confirmation panel for opening a web view link: Yes plays the tap sound, waits for its clip
 * length, then opens the URL and hides the panel, while Close hides the web view at once. A flag
 * set by Yes blocks both buttons until hiding the panel clears it.
 */
using UnityEngine;

public class ActAdConfirmation : MonoBehaviour {

    [SerializeField]
    UI2DSprite bg;

    bool isopenurl = false;
    BaseGameManager manager;

    public bool IsActive
    {
        get { return this.gameObject.activeSelf; }
        set
        {
            // Hiding resets the flag, so the panel accepts taps again when it is shown next.
            if (!value) isopenurl = false;
            this.gameObject.SetActive(value);
        }
    }

    void Start()
    {
        manager = Singleton<BaseGameManager>.Instance;
    }

    public void Init()
    {
        if(Singleton<UIManager>.Instance != null)
            bg.SetAnchor(Singleton<UIManager>.Instance.gameObject, 0, 0, 0, 0);
    }

    public void OnYes()
    {
        if (isopenurl) return;

        isopenurl = true;
        AudioObject audio = AudioController.Play("タップ");
        System.Action action = () =>
        {
            CommonWebView.OnOpenURL();
            IsActive = false;
        };
        CoroutineCommon.CallWaitForSeconds(audio.clipLength, action);
    }

    public void OnClose()
    {
        if (isopenurl) return;

        AudioController.Play("タップ");
        CommonWebView.onimage = false;
        CommonWebView.Hide();
        IsActive = false;
    }
}
