/*
 * Pan and tilt angle pair, serialized as XML attributes. Through IHasFloats it acts as a
 * two-component vector, index 0 for pan and 1 for tilt, so generic vector editors can read and
 * write it.
 */
using System;
using System.Xml.Serialization;

namespace GarraRa.Media
{
    /// <summary>
    /// Rotation given by a pan and a tilt angle.
    /// </summary>
    [Serializable]
    public struct PanTiltRotation : IHasFloats
    {
        private float m_pan;
        private float m_tilt;

        public PanTiltRotation(float pan, float tilt)
        {
            m_pan = pan;
            m_tilt = tilt;
        }

        [XmlAttribute("Pan")]
        public float Pan
        {
            get { return m_pan; }
            set { m_pan = value; }
        }

        [XmlAttribute("Tilt")]
        public float Tilt
        {
            get { return m_tilt; }
            set { m_tilt = value; }
        }

        /// <summary>
        /// Formats both angles with three decimals in the current culture; for example, pan 1.5 and
        /// tilt -2 become "1.500 -2.000".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0:0.000} {1:0.000}", m_pan, m_tilt);
        }

        #region IHasFloats Implementation

        /// <summary>
        /// Any index other than 0 or 1 throws IndexOutOfRangeException.
        /// </summary>
        public float GetFloat(int index)
        {
            switch (index)
            {
                case 0:
                    return m_pan;
                case 1:
                    return m_tilt;
                default:
                    throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Writes only the field named by the index; other indexes throw, as in GetFloat.
        /// </summary>
        public void SetFloat(int index, float value)
        {
            switch (index)
            {
                case 0:
                    m_pan = value;
                    break;
                case 1:
                    m_tilt = value;
                    break;
                default:
                    throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Matches the two indexes that GetFloat and SetFloat accept.
        /// </summary>
        public int GetDimensions()
        {
            return 2;
        }

        #endregion IHasFloats Implementation
    }
}
