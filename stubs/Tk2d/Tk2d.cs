// Stand-in for 2D Toolkit, the sprite and camera asset the game's scripts call: its camera wraps a Camera,
// an anchor pins its object to a camera point, and a sprite names its current definition.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public Camera ScreenCamera => GetComponent<Camera>();
}

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }
    public string spriteName = "";
    public tk2dSpriteDefinition GetCurrentSpriteDef() => new tk2dSpriteDefinition { name = spriteName };
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dCameraAnchor : MonoBehaviour
{
    public Camera AnchorCamera { get; set; }
    public Vector2 AnchorOffsetPixels { get; set; }
    public tk2dBaseSprite.Anchor AnchorPoint { get; set; }

    /// <summary>Camera.ScreenToWorldPoint is the identity here, so the anchor point is the camera's position plus the offset.</summary>
    public void ForceUpdateTransform()
    {
        if (AnchorCamera != null) transform.position = AnchorCamera.transform.position + (Vector3)AnchorOffsetPixels;
    }
}
