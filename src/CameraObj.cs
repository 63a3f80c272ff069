/*
 * Shows a screenshot preview: OnScreenShot starts ScreenShot.ITakeScreenShot with a callback that
 * opens the preview and fills its sprite from ScreenShot.LoadScreenShot.
 */
using UnityEngine;

/// <summary>
/// カメラにアタッチして
/// スクリーンショット用スクリプトを動作させます。
/// </summary>
public class CameraObj : MonoBehaviour
{
    [SerializeField]
    GameObject obj;
    [SerializeField]
    UI2DSprite screenshot;
    int size = 480;

    public bool IsActive
    {
        get { return obj.activeSelf; }
        set { obj.SetActive(value); }
    }

    public UI2DSprite GetScreenShot { get { return screenshot; } }

    private void Awake()
    {
        if (IsActive) IsActive = false;
    }

    /// <summary>
    /// 手動でスクリーンショット機能を動かす
    /// </summary>
    public void OnScreenShot()
    {
        StartCoroutine(ScreenShot.ITakeScreenShot(() =>
        {
            IsActive = true;

            var texture = ScreenShot.LoadScreenShot(size);
            // The longer screen side is mapped to size: a 1080x1920 screen gives 480 / 1920 * 1080
            // = 270, and a 1920x1080 screen gives 480.
            int sizeX = (int)((float)size / Mathf.Max(Screen.width, Screen.height) * Screen.width);
            // The sprite rect is sizeX wide and size - 100 high, 380 by default, starting at the
            // texture's lower-left corner.
            var sprite = Sprite.Create(texture, new Rect(0, 0, sizeX, size - 100), Vector2.zero, 100);
            sprite.texture.filterMode = FilterMode.Point;
            sprite.texture.Apply();

            GetScreenShot.sprite2D = sprite;
            GetScreenShot.MakePixelPerfect();
        }, size));
    }
    public void OnClose()
    {
        IsActive = false;
    }
    public void OnClipBoardCopy()
    {
        ClipBoardHelper.ClipBoard = "テスト1";
    }
}
