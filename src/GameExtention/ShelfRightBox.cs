/*
 * Drives a shelf box that swaps between a closed and an open lid object, plus a magnet whose
 * position tween can be played or reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameExtention
{
    [System.Serializable]
    public struct ShelfRightBox
    {
        List<GameObject> lids;
        TweenPosition tween_magnet;

        /// <summary>
        /// Chaining to this() lets the struct constructor assign the auto-property IsOpen. The
        /// magnet tween is set to 0.25 seconds and disabled, so it waits for TweenMagnetPlay.
        /// </summary>
        public ShelfRightBox(List<GameObject> _lids, GameObject magnet) : this()
        {
            this.lids = _lids;
            this.tween_magnet = magnet.GetComponent<TweenPosition>();
            this.tween_magnet.enabled = false;
            this.tween_magnet.duration = 0.25f;
            this.IsOpen = false;
        }

        public bool IsOpen { get; private set; }

        public void Switch()
        {
            this.IsOpen = !this.IsOpen;
            this.lids[0].SetActive(!this.IsOpen);
            this.lids[1].SetActive(this.IsOpen);
            if (this.IsOpen)
            {
                AudioController.Play("open");
            }
        }
        public void TweenMagnetPlay()
        {
            this.tween_magnet.PlayForward();
        }

        public void TweenMagnetStop()
        {
            // Rewinding before disabling lets the next TweenMagnetPlay start again from the
            // beginning.
            this.tween_magnet.ResetToBeginning();
            this.tween_magnet.enabled = false;
        }
    }
}
