/*
 * Axis-aligned bounding box held as two corner vectors. Calculate grows the corners over a set of
 * points, and Center gives their midpoint. Calculate either starts fresh or widens the current
 * corners. A fresh pass over no points collapses both corners to the origin.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarraRa.Media
{
    [Serializable]
    public struct Box
    {
        #region Variables

        private Vector3 m_min;
        private Vector3 m_max;

        #endregion

        #region Properties

        public Vector3 Min
        {
            get { return m_min; }
            set { m_min = value; }
        }

        public Vector3 Max
        {
            get { return m_max; }
            set { m_max = value; }
        }

        #endregion

        #region Public Methods

        public Vector3 Center()
        {
            // Midpoint of the corners; e.g. Min (0,0,0) and Max (2,4,6) give (1,2,3).
            return m_min + (m_max - m_min) * 0.5f;
        }

        public void Calculate(IEnumerable<Vector3> positions)
        {
            Calculate(positions, true);
        }

        public void Calculate(IEnumerable<Vector3> positions, bool reset)
        {
            Vector3 min, max;
            bool anyResult;
            if (reset)
            {
                // Seeding min with the largest float and max with the most negative one lets the
                // first point replace both, so the first point needs no special case.
                min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                anyResult = false;
            }
            else
            {
                min = m_min;
                max = m_max;
                anyResult = true;
            }

            foreach (var pt in positions)
            {
                min.X = Math.Min(pt.X, min.X);
                min.Y = Math.Min(pt.Y, min.Y);
                min.Z = Math.Min(pt.Z, min.Z);
                max.X = Math.Max(pt.X, max.X);
                max.Y = Math.Max(pt.Y, max.Y);
                max.Z = Math.Max(pt.Z, max.Z);
                anyResult = true;
            }
            if (anyResult)
            {
                m_min = min;
                m_max = max;
            }
            else
            {
                m_min.Clear();
                m_max.Clear();
            }
        }

        #endregion
    }
}
