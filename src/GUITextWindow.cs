/*
 * Label wrapper whose setter starts the attached animation when the new text is non-empty and it
 * is not already playing.
 */
using UnityEngine;

[System.Serializable]
public class GUITextWindow
{
    [SerializeField]
    Animation anima;
    [SerializeField]
    UILabel send_label;

    public string SendLabel
    {
        get { return send_label.text; }
        set
        {
            send_label.text = value;
            if (!string.IsNullOrEmpty(send_label.text) && !anima.isPlaying)
                anima.Play();
        }
    }
}
