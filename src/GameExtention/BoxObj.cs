/*
 * Toggles a box between a closed and an open GameObject, showing one of them at a time and playing
 * the "open" sound only when it opens.
 */
using System;
using UnityEngine;

namespace GameExtention
{
    [System.Serializable]
    public struct BoxObj
    {
        GameObject close;
        GameObject open;
        bool isopen;

        public BoxObj(GameObject _close, GameObject _open)
        {
            this.close = _close;
            this.open = _open;
            // The flag starts closed, but both objects keep their current active states until the
            // first ActiveSwitch.
            this.isopen = false;
        }

        public bool IsOpen
        {
            get { return this.isopen; }
            private set { this.isopen = value; }
        }

        public void ActiveSwitch()
        {
            this.IsOpen = !this.IsOpen;
            this.close.SetActive(!this.IsOpen);
            this.open.SetActive(this.IsOpen);
            if (this.IsOpen)
            {
                AudioController.Play("open");
            }
        }
    }
}
