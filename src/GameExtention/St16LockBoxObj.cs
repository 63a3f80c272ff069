/*
 * Combines an openable box with a set of UILabels whose texts can be read as a list or set one at
 * a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameExtention
{
    [System.Serializable]
    public struct St16LockBoxObj
    {
        BoxObj boxobj;
        List<UILabel> labels;

        public St16LockBoxObj(GameObject _close, GameObject _open, List<UILabel> _labels)
        {
            this.boxobj = new BoxObj(_close, _open);
            this.labels = _labels;
        }

        public bool IsOpen
        {
            get { return boxobj.IsOpen; }
        }

        public void ActiveSwitch()
        {
            this.boxobj.ActiveSwitch();
        }

        /// <summary>
        /// Returns a new list of the label texts in label order, so changing that list does not
        /// change the labels.
        /// </summary>
        public List<string> GetLabel()
        {
            var templist = new List<string>();
            labels.ForEach(label =>
            {
                templist.Add(label.text);
            });
            return templist;
        }

        public void SetLabel(int index, string text)
        {
            // index must lie within the label list.
            this.labels[index].text = text;
        }
    }
}
