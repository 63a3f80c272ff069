/*
 * Wraps one GameObject so its own active flag can be read and set through IsActive.
 */
using System;
using UnityEngine;

namespace GameExtention
{
    [System.Serializable]
    public struct CaseObj
    {
        GameObject body;

        public CaseObj(GameObject _body)
        {
            this.body = _body;
        }

        public bool IsActive
        {
            get { return this.body.activeSelf; }
            set { this.body.SetActive(value); }
        }
    }
}
