/*
 * Scrolls a UITexture's UV rectangle each frame, in the directions flagged in the inspector and at
 * a serialized speed.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class UITextureOffset : MonoBehaviour
{
    [Flags]
    enum MoveType
    {
        Up = 1 << 0,
        Right = 1 << 1,
        Down = 1 << 2,
        Left = 1 << 3
    }

    [SerializeField, EnumFlags]
    MoveType movetype;

    [MyRange(0, 100), SerializeField]
    int speed;

    public bool IsPlay { get; private set; }

    Vector2 offset;
    UITexture texture;
    float x, y;

    void Awake()
    {
        // Direction vectors are summed, so opposite flags cancel; Up and Down together give no
        // vertical movement.
        if (movetype.HasFlag(MoveType.Up))
        {
            offset += Vector2.up;
        }
        if (movetype.HasFlag(MoveType.Right))
        {
            offset += Vector2.right;
        }
        if (movetype.HasFlag(MoveType.Down))
        {
            offset += Vector2.down;
        }
        if (movetype.HasFlag(MoveType.Left))
        {
            offset += Vector2.left;
        }

        texture = gameObject.GetComponent<UITexture>();
    }

    void Update()
    {
        // Each axis moves by 0.01 × speed per second against the offset and snaps back to 0 once
        // it leaves (-1, 1). With Right and speed 50, x falls by 0.5 per second and resets after
        // about 2 s.
        x = x < 1 && x > -1 ? x + (offset.x * -.01f * Time.deltaTime * speed) : 0;
        y = y < 1 && y > -1 ? y + (offset.y * -.01f * Time.deltaTime * speed) : 0;

        texture.uvRect = new Rect(x, y, 1, 1);
    }
}
