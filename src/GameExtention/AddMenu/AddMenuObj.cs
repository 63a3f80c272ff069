/*
 * Animates a pop-up menu: a TweenAlpha fades the menu object and a list of TweenPosition tweens
 * moves its buttons, all set up with the serialized curve. Init must run first, since the other
 * methods use the alpha tween it fetches. Button colliders start disabled and are switched by
 * MoveButtons together with the move tweens.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace GameExtention.AddMenu
{
    [System.Serializable]
    public class AddMenuObj
    {
        [SerializeField]
        AnimationCurve curve;
        [SerializeField]
        List<TweenPosition> tween_moves;
        protected System.Action start_method;

        TweenAlpha menuobj;
        bool isreverse;
        List<Collider2D> buttons = new List<Collider2D>();
        
        public void Init(GameObject obj)
        {
            menuobj = obj.GetComponent<TweenAlpha>();
            menuobj.from = 0.0f;
            menuobj.to = 1.0f;
            menuobj.TweenInit(0.15f, curve);

            tween_moves.ForEach(moveobj =>
            {
                moveobj.TweenInit(0.15f, curve);

                // Children are sorted by name; a tween with no children contributes its own
                // collider, otherwise each child's collider is added once.
                var obj_list = moveobj.cachedTransform.Cast<Transform>().OrderBy(t => t.name).ToList();
                if (obj_list.Count == 0) 
                    buttons.Add(moveobj.GetComponent<Collider2D>());
                else
                    obj_list.ForEach(item =>
                    {
                        var coll = item.GetComponent<Collider2D>();
                        if(!buttons.Contains(coll)) buttons.Add(coll);
                    });
            });
            // ボタンは無効
            buttons.ForEach(coll2d => coll2d.enabled = false);
        }

        /// <summary>
        /// コールバック登録
        /// </summary>
        public void SetTweenFinish(EventDelegate.Callback callback)
        {
            menuobj.SetOnFinished(callback);
        }

        /// <summary>
        /// 可視化
        /// </summary>
        public void TweenPlayForward()
        {
            // The optional start_method hook runs before the fade-in begins.
            if(start_method != null) start_method();
            menuobj.PlayForward();
        }
        /// <summary>
        /// 非可視化
        /// </summary>
        public void TweenPlayReverse()
        {
            menuobj.PlayReverse();
        }

        public void MoveButtons(bool isplay)
        {
            if (isplay)
            {
                // Enabling waits one frame while disabling is immediate, so colliders stay off for
                // the frame in which the forward move starts.
                CoroutineCommon.CallWaitForOneFrame(() =>
                {
                    // ボタンは有効
                    buttons.ForEach(coll2d => coll2d.enabled = true);
                });
            }
            else
            {
                buttons.ForEach(coll2d => coll2d.enabled = false);
            }
            tween_moves.ForEach(moveobj => moveobj.Play(isplay));            
        }

		public void MoveButtonsSetColl2d(bool isactive)
		{
		}

    }
}
