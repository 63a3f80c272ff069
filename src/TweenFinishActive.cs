/*
 * Public switches for this object's own Collider2D and its active state, each callable with no
 * arguments.
 */
using UnityEngine;

public class TweenFinishActive : MonoBehaviour
{
    Collider2D coll2d;

    public void Collider2D_On()
    {
        Collider2DEnable(true);
    }

    public void Collider2D_Off()
    {
        Collider2DEnable(false);
    }

    void Collider2DEnable(bool isenable)
    {
        // The collider is looked up once and then cached; if the object has no Collider2D, both
        // collider methods do nothing.
        if(coll2d == null)
        {
            this.coll2d = this.gameObject.GetComponent<Collider2D>();
        }
        if(coll2d != null)
        {
            coll2d.enabled = isenable;
        }
    }

    public void ObjectActive_On()
    {
        this.gameObject.SetActive(true);
    }

    public void ObjectActive_Off()
    {
        this.gameObject.SetActive(false);
    }
}
