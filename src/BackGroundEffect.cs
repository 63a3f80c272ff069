/*
 * Pins two haze transforms to the top and bottom edges of a background sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackGroundEffect : MonoBehaviour {

    [SerializeField]
    List<Transform> haze;

    /// <summary>
    /// A non-empty list needs at least two entries; for example, bounds with y from -3 to 5 put
    /// haze[0] at (0,5,0) and haze[1] at (0,-3,0).
    /// </summary>
    public void SetPoint(SpriteRenderer background)
    {
        if (haze.Count == 0)
            return;

        var bound = background.bounds;
        var mix = new float();
        var max = new float();

        mix = bound.min.y;
        max = bound.max.y;

        haze[0].position = Vector3.up * max;
        haze[1].position = Vector3.up * mix;
    }

}
