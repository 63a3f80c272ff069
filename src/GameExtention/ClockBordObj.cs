/*
 * Switches between two clock board GameObjects, showing one at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameExtention
{
    [System.Serializable]
    public struct ClockBordObj
    {
        List<GameObject> clockbords;
        bool change;

        public ClockBordObj(GameObject _close, GameObject _open)
        {
            this.clockbords = new List<GameObject>();
            // The constructor forces the first object visible and the second hidden to match
            // change = false, so each Change call then flips both.
            _close.SetActive(true);
            this.clockbords.Add(_close);
            _open.SetActive(false);
            this.clockbords.Add(_open);
            this.change = false;
        }

        public void Change()
        {
            this.change = !this.change;
            this.clockbords[0].SetActive(!this.change);
            this.clockbords[1].SetActive(this.change);
        }
    }
}
