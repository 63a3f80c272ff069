/*
 * Keeps one persistent loading indicator made of fading AnimatedAlpha objects. Start removes other
 * LoadingAnimation components and keeps this object across scene loads. AnimaStart shows every
 * object at alpha 0 and fades the first two in; AnimaStop shows them all at alpha 1, fades the
 * first two out, then hides them all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingAnimation : Singleton<LoadingAnimation>
{
    [SerializeField]
    List<AnimatedAlpha> objs;

    private static readonly MonoBehaviour mMonoBehaviour;

    public LoadingAnimation() { }

    void Start()
    {
        LoadingAnimation[] objlist = FindObjectsOfType<LoadingAnimation>();

        // Only the duplicate components are destroyed, not their GameObjects, and nothing is
        // removed while Instance is null.
        if (Instance != null)
        {
            for (int i = 0; i < objlist.Length; i++)
            {
                if (objlist[i].GetInstanceID() != Instance.GetInstanceID())
                {
                    Destroy(objlist[i]);
                }
            }
        }

        DontDestroyOnLoad(gameObject);
    }

    public void AnimaStart(float fadein)
    {
        // Every entry becomes visible, but only the first two are faded; the rest stay at alpha 0
        // until AnimaStop sets them to 1.
        objs.ForEach(obj =>
        {
            obj.alpha = 0;
            obj.gameObject.SetActive(true);
        });

        StartCoroutine(IAnimaStart(fadein));
    }

    /// <summary>
    /// Fades only the first two entries over fadein seconds, timed by Time.time, which a scene load
    /// does not restart. A fadein of 0 divides by zero.
    /// </summary>
    IEnumerator IAnimaStart(float fadein)
    {
        float starttime = Time.time;
        float diff = Time.time - starttime;
        while (diff <= fadein)
        {
            diff = Time.time - starttime;
            objs[0].alpha = Mathf.Lerp(0, 1, diff / fadein);
            objs[1].alpha = Mathf.Lerp(0, 1, diff / fadein);
            yield return null;
        }
    }

    public void AnimaStop(float fadeout)
    {
        objs.ForEach(obj =>
        {
            obj.alpha = 1;
            obj.gameObject.SetActive(true);
        });

        StartCoroutine(IAnimaStop(fadeout));
    }

    IEnumerator IAnimaStop(float fadeout)
    {
        // The loop runs one frame past fadeout, where Lerp clamps the alpha to 0; for example,
        // fadeout 0.5 at diff 0.25 gives alpha 0.5. Afterwards every entry is reset to 0 and
        // deactivated.
        float starttime = Time.time;
        float diff = Time.time - starttime;
        while (diff <= fadeout)
        {
            diff = Time.time - starttime;
            objs[0].alpha = Mathf.Lerp(1, 0, diff / fadeout);
            objs[1].alpha = Mathf.Lerp(1, 0, diff / fadeout);
            yield return null;
        }

        objs.ForEach(obj =>
        {
            obj.alpha = 0;
            obj.gameObject.SetActive(false);
        });
    }
}
