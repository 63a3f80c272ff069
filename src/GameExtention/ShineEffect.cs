/*
 * Drives a shine Animator that can start when the object is enabled. On stop it deactivates the
 * cached children, plays the 待機 state and raises FinishEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace GameExtention
{
    public class ShineEffect : MonoBehaviour
    {
        public Action FinishEvent { set; get; }
        [SerializeField]
        private Animator anima;
        [SerializeField]
        private string animaname = "アニメーション開始";
        [SerializeField]
        private bool autoplay;
        List<Transform> childs;
        private void OnEnable()
        {
            if (autoplay)
                AnimationStart();

            // Children are gathered only on the first enable and then reused, so children added
            // later are not in the list.
            if (childs == null)
                childs = MyExtention.GetAllChildren<Transform>(transform, true);
        }

        public void AnimationStart()
        {
            anima.Play(animaname);
        }
        /// <summary>
        /// Passes false to SetActive on each cached child, then switches the Animator state and
        /// raises FinishEvent last.
        /// </summary>
        private void AnimationStop()
        {
            if (childs != null)
                childs.ForEach(child => child.SetActive(false));
            anima.Play("待機");

            if (FinishEvent != null)
                FinishEvent();
        }
    }
}
