/*
 * Plays a pooled 2D effect animation and hands its GameObject back to ObjectPool when it finishes.
 * A StartUp overload stores the end and sub-event callbacks and starts an Animator state.
 * SubEventStart and AnimationCompleted later invoke those stored callbacks.
 */
using System;
using UnityEngine;

public class AnimatorCompleted2DToPool : BaseObject
{
    
    public Action AnimaEnd { set; get; }
    protected Action subevent;
    public new Animator anima;
    protected Transform targetinfo;
    protected virtual void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Starts playback first, then sets the parent and the local offset, so the effect is placed in
    /// the same call that starts it.
    /// </summary>
    public virtual void StartUp(Transform parent, Vector3 localpos, Action animaend = null, Action subeffect = null)
    {
        StartUp(animaend, subeffect);
        this.Parent = parent;
        this.LocalPosition = localpos;
    }

    public virtual void StartUp(Vector3 worldpos, Action animaend = null,Action subeffect=null)
    {
        StartUp(animaend, subeffect);
        this.Position = worldpos;
    }

    public virtual void StartUp(Action animaend = null, Action subeffect = null)
    {
        this.AnimaEnd = animaend;
        this.subevent = subeffect;
        this.anima.Play("エフェクト開始");
    }
    public virtual void StartUp(string name, Action animaend = null, Action subeffect = null)
    {
        this.AnimaEnd = animaend;
        this.subevent = subeffect;
        this.anima.Play(name);
    }
    /// <summary>
    /// Only this overload sets targetinfo; the other overloads leave any earlier value in place.
    /// </summary>
    public virtual void StartUp(string name,Transform target, Action animaend = null, Action subeffect = null)
    {
        targetinfo = target;
        this.AnimaEnd = animaend;
        this.subevent = subeffect;
        this.anima.Play(name);
    }

    protected void SubEventStart()
    {
        if (subevent != null)
            subevent();
    }

    /// <summary>
    /// Calls AnimaEnd first and then releases this GameObject to ObjectPool, so the callback runs
    /// before the release.
    /// </summary>
    protected void AnimationCompleted()
    {
        if (AnimaEnd != null)
            AnimaEnd();

        ObjectPool.ReleaseGameObject(gameObject, false);
    }
}
