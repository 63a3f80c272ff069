// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects) that the game's scripts
// call. Nothing renders here: the effects hold their settings and are switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour { }

    public class ScreenOverlay : PostEffectsBase
    {
        public float intensity = 1f;
        public Texture2D texture;
    }

    public class Blur : MonoBehaviour
    {
        public int iterations = 3;
    }
}
