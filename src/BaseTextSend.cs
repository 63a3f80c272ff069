/*
 * Drives a serialized text window that reveals a string one character at a time in a coroutine,
 * with a button handler that can cut the reveal short. SetText caches the string and SetTextButton
 * reads that cache, so the button does nothing before the first SetText with non-empty text. The
 * two share IsSendStop: the button sets it and the reveal loop consumes it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BaseTextSend
{
    [SerializeField]
    protected GameObject textwindow;
    [SerializeField]
    protected UILabel text_label;
    string cache_text = string.Empty;

    public bool IsActive
    {
        get { return textwindow.activeSelf; }
        set { textwindow.SetActive(value); }
    }
    public UIFont TextFont
    {
        set { text_label.bitmapFont = value; }
    }
    public string TextLabel
    {
        get { return text_label.text; }
        set { text_label.text = value; }
    }

    public bool IsSendStop { get; private set; }

    /// <summary>
    /// スタートとエンドハッシュタグで演出を分けて文字を出力。
    /// *ハッシュタグは表示されません。
    /// </summary>
    /// <param name="textdata">出力する文字</param>
    /// <param name="send">文字をポツポツ出すかすぐに出すか</param>
    /// <param name="action">終了処理</param>
    /// <param name="show_interval">ウィンドウが開いてから文字を出力するまでにかかる時間</param>
    /// <param name="delete_interval">文字を出力後ウィンドウを閉じるまでにかかる時間</param>
    /// <param name="send_interval">文字送り間隔</param>
    /// <param name="active">終了処理後枠を閉じるかどうか</param>
    public virtual IEnumerator SetText(string textdata, bool send, System.Action action,
        float show_interval, float delete_interval, 
        float send_interval = 0.05f, bool active = false)
    {
        if (string.IsNullOrEmpty(textdata)) yield break;

        cache_text = textdata;
        IsSendStop = false;

        if (!textwindow.activeSelf) textwindow.SetActive(true);
        yield return new WaitForSeconds(show_interval);

        // The final character picks the closing delay: a trailing '#' shortens it to 0.1 seconds
        // instead of delete_interval.
        string last = textdata[textdata.Length - 1].ToString();
        
        if (send)
        {
            text_label.text = string.Empty;
            for (int i = 0; i < textdata.Length; i++)
            {
                // A stop request ends the coroutine here, so the closing delay, window update and
                // action are all skipped; SetTextButton runs the action itself.
                if (IsSendStop) {
                    IsSendStop = false;
                    yield break;
                }

                // In send mode '$' is not shown but pauses one second, and '#' is skipped; for
                // "ab$c" the label shows a, then b, waits a second, then c.
                bool wait = textdata[i].ToString() == "$";
                if (wait) {
                    textdata.Replace("$", string.Empty);
                    yield return new WaitForSeconds(1.0f);
                }
                else if (textdata[i].ToString() != "#")
                {
                    text_label.text += textdata[i].ToString();
                    yield return new WaitForSeconds(send_interval);
                }
            }
        }
        else
        {
            // Without send, the whole string is assigned at once with any markers it holds.
            text_label.text = textdata;
        }

        if (last != "#")
        {
            yield return new WaitForSeconds(delete_interval);
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
        }

        // With active false the label is cleared and the window closed; with true both are left as
        // shown.
        text_label.text = active ? text_label.text : string.Empty;
        if (textwindow.activeSelf) textwindow.SetActive(active);

        if (action != null) action();
        yield return null;
    }

    /// <summary>
    /// 1回押されたら強制的に文字数を表示し、終了処理冒頭に繋げる
    /// </summary>
    public void SetTextButton(System.Action action)
    {
        if(string.IsNullOrEmpty(cache_text)) return;

        IsSendStop = true;
        text_label.text = cache_text.Replace("$", string.Empty).Replace("#", string.Empty);
        if (action != null) action();
    }
}
