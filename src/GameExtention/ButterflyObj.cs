/*
 * Wraps a butterfly's position tween together with an index and a tapped flag. Tapping plays the
 * tween forward. Change swaps two butterflies' world positions and tween endpoints, so each one
 * then moves along the other's path.
 */
using System;
using System.Linq;
using UnityEngine;
namespace GameExtention
{
    /// <summary>
    /// 蝶
    /// </summary>
    [System.Serializable]
    class ButterflyObj
    {
        TweenPosition tweenpos;
        bool istap;

        public ButterflyObj(TweenPosition _tweenpos, int _index)
        {
            this.tweenpos = _tweenpos;
            this.istap = false;
            this.Index = _index;
        }

        public int Index { get; set; }
        public TweenPosition TweenPos
        {
            get { return this.tweenpos; }
        }
        public string Name
        {
            get { return this.tweenpos.cachedTransform.name; }
        }
        public bool IsTap
        {
            get { return this.istap; }
            set
            {
                this.istap = value;
                // Setting the flag to false only stores it; the tween is neither reversed nor
                // reset.
                if (this.istap)
                {
                    this.tweenpos.PlayForward();
                }
            }
        }
        public Vector3 Pos
        {
            get { return this.tweenpos.cachedTransform.position; }
            set
            {
                this.tweenpos.cachedTransform.position = value;
            }
        }

        public void Change(ButterflyObj book)
        {
            // The other butterfly's tween is rewound and disabled before the swap, while this
            // butterfly's tween keeps its current state.
            book.tweenpos.ResetToBeginning();
            book.tweenpos.enabled = false;

            var temp = this.Pos;
            this.Pos = book.Pos;
            book.Pos = temp;

            var temp_from = this.tweenpos.from;
            var temp_to = this.tweenpos.to;
            this.tweenpos.from = book.TweenPos.from;
            this.tweenpos.to = book.TweenPos.to;
            book.TweenPos.from = temp_from;
            book.TweenPos.to = temp_to;
        }
    }
}
