using System;
using UnityEngine;

namespace GameExtention
{
    [System.Serializable]
    public struct RecordObj
    {
        Transform record;
        float z_rote;

        public RecordObj(Transform _record)
        {
            this.record = _record;
            this.z_rote = 0;
        }

        /// <summary>
        /// Rotates the record by -value degrees each call, going back to 0 once past a full turn.
        /// </summary>
        public void Rotation(float value)
        {
            this.z_rote = (this.z_rote > -360) ? this.z_rote -= value : z_rote = 0;
            this.record.localRotation = Quaternion.Euler(0, 0, this.z_rote);
        }
    }
}
