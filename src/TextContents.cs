/*
 * Serializable pair of a name and a body text, set through either constructor or Set and read back
 * through Name and Contents.
 */
using UnityEngine;
/// <summary>
/// 説明表示でつかうデータをまとめたクラスです。
/// </summary>
[System.Serializable]
public class TextContents
{
    [SerializeField]
    string 名前欄;
    [TextArea(1, 5)]
    [SerializeField]
    string 内容;

    public TextContents() { }

    public TextContents(string name, string contents)
    {
        名前欄 = name;
        内容 = contents;
    }

    public void Set(string name, string contents)
    {
        名前欄 = name;
        内容 = contents;
    }

    public string Name { get { return 名前欄; } }

    public string Contents { get { return 内容; } }
}
