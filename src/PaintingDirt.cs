/*
 * Only defers to ObjectEnable.Init, so the inspector-set enableids decide visibility.
 */
using UnityEngine;

public class PaintingDirt : ObjectEnable
{
    public override void Init()
    {
        base.Init();
    }
}
