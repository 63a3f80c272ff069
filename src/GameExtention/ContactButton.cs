/*
 * Holds a contact button's content tween and, once Init has run, the Collider2Ds and UILabels
 * found under its transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameExtention
{
    /// <summary>
    /// 連絡先ボタン
    /// </summary>
    [System.Serializable]
    class ContactButton
    {
        [SerializeField]
        TweenPosition _contents;
        public TweenPosition contents
        {
            get { return _contents; }
        }

        public List<Collider2D> coll2ds { get; private set; }
        public List<UILabel> fonts { get; private set; }

        public void Init()
        {
            // coll2ds and fonts stay null until Init runs; every collider found here is disabled,
            // so none of them reacts until something enables it again.
            this.coll2ds = contents.cachedTransform.GetChildComponents<Collider2D>();
            this.coll2ds.ForEach(coll2d =>
            {
                coll2d.enabled = false;
            });

            this.fonts = this.contents.cachedTransform.GetAllChildren<UILabel>();
        }
    }
}
