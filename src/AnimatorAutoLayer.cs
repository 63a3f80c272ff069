/*
 * Plays one named Animator state, either each time the component is enabled while auto is set or
 * whenever Play is called; the Animator is looked up once and then kept in a hidden serialized
 * field.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorAutoLayer : MonoBehaviour
{
    [SerializeField]
    string state;
    [SerializeField,HideInInspector]
    Animator animator;
    [SerializeField]
    bool auto = true;


    void OnEnable()
    {
        if (this.animator == null)
        {
            this.animator = this.gameObject.GetComponent<Animator>();
        }

        if (auto)
        {
            this.animator.Play(this.state);
        }
    }
    public void Play()
    {
        this.animator.Play(this.state);
    }
}
