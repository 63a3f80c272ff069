/*
 * Moves owls back and forth along groups of points, with each owl shown in three views: small,
 * zoomed and up. The constructor splits each view's point children into groups of five. NextPoint
 * advances one owl's counter and puts that owl at the same point index in all three views.
 * point_count and reverses keep each owl's current index and direction between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameExtention
{
    /// <summary>
    /// フクロウ
    /// </summary>
    [System.Serializable]
    public struct OwlObj
    {
        List<List<Transform>> owls;
        List<List<Transform>> smallpoints;
        List<List<Transform>> zoompoints;
        List<List<Transform>> uppoints;
        List<int> point_count;
        List<bool> reverses;

        public OwlObj(Transform _smallowl, Transform _zoomowal, List<Transform> _upowl,
                      Transform _smallpoint, Transform _zoompoint, List<Transform> _uppoint)
        {
            // point_count has five entries but reverses only three, so NextPoint accepts pointid 0
            // to 2 only.
            this.point_count = new List<int>() { 0, 0, 0, 0, 0 };
            this.reverses = new List<bool>() { false, false, false };

            // owls[0], owls[1] and owls[2] are the small, zoomed and up views; one pointid picks
            // the same owl in each, so the three lists must hold the owls in the same order.
            this.owls = new List<List<Transform>>();
            var smallowls = _smallowl.GetAllChildren<Transform>();
            var zoomowls = _zoomowal.GetAllChildren<Transform>();
            this.owls.Add(smallowls);
            this.owls.Add(zoomowls);
            this.owls.Add(_upowl);

            this.smallpoints = new List<List<Transform>>();
            var smallpoint = _smallpoint.GetAllChildren<Transform>();
            var smallcount = 0;
            var smalllist = new List<Transform>();
            // Every child advances the count, including "位置" children, which are not added. So a
            // group closes after five children and holds five points, or four when one child is a
            // "位置" marker. Children after the last full group of five form no group.
            for (int n = 0; n < smallpoint.Count; n++)
            {
                smallcount++;
                if (!smallpoint[n].name.Contains("位置"))
                {
                    smalllist.Add(smallpoint[n]);
                }
                if (smallcount % 5 == 0)
                {
                    this.smallpoints.Add(smalllist);
                    smalllist = new List<Transform>();
                    smallcount = 0;
                }
            }

            // These are grouped the same way as the small points. NextPoint uses the same n here,
            // so each zoom group needs at least as many points as the matching small group.
            this.zoompoints = new List<List<Transform>>();
            var zoompoint = _zoompoint.GetAllChildren<Transform>();
            var zoomcount = 0;
            var zoomlist = new List<Transform>();
            for (int n = 0; n < zoompoint.Count; n++)
            {
                zoomcount++;
                if (!zoompoint[n].name.Contains("位置"))
                {
                    zoomlist.Add(zoompoint[n]);
                }
                if (zoomcount % 5 == 0)
                {
                    this.zoompoints.Add(zoomlist);
                    zoomlist = new List<Transform>();
                    zoomcount = 0;
                }
            }

            // The up points arrive as a list instead of a parent transform, and are grouped the
            // same way.
            this.uppoints = new List<List<Transform>>();
            var upcount = 0;
            var uplist = new List<Transform>();
            for (int n = 0; n < _uppoint.Count; n++)
            {
                upcount++;
                if (!_uppoint[n].name.Contains("位置"))
                {
                    uplist.Add(_uppoint[n]);
                }
                if (upcount % 5 == 0)
                {
                    this.uppoints.Add(uplist);
                    uplist = new List<Transform>();
                    upcount = 0;
                }
            }
        }

        /// <summary>
        /// Returns the live list, so a caller sees, and can change, each owl's current index.
        /// </summary>
        public List<int> Count
        {
            get { return this.point_count; }
        }

        /// <summary>
        /// Moves owl pointid one step back and forth along its points, turning around at the ends.
        /// With five points in its group it runs 0,1,2,3,4,3,2,1,0,1...
        /// </summary>
        public int NextPoint(int pointid)
        {
            AudioController.Play("push");
            var owlpos = Vector3.zero;

            // With a four-point group, the forward steps from 0 give 1, 2 and 3, and reaching 3
            // sets reverse; the next calls give 2, 1 and 0, and reaching 0 clears it.
            int n = this.point_count[pointid];
            if (!this.reverses[pointid])
            {
                n++;
                // The upper end is the last point of this owl's group, which is shorter than five
                // when it held a "位置" child.
                if (n >= this.smallpoints[pointid].Count - 1)
                {
                    this.reverses[pointid] = true;
                }
            }
            else
            {
                n--;
                if (n == 0)
                {
                    this.reverses[pointid] = false;
                }
            }

            this.point_count[pointid] = n;

            this.owls[0][pointid].position = this.smallpoints[pointid][n].position;
            this.owls[1][pointid].position = this.zoompoints[pointid][n].position;
            this.owls[2][pointid].position = this.uppoints[pointid][n].position;

            return n;
        }
    }
}
