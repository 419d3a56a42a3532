/*
 * Quaternion with x, y, z as the vector part and w as the scalar part. It is built from an axis
 * and angle or from three Euler angles, combined by multiplication and turned back into angles.
 * FromEulerAngle builds one axis-angle quaternion per axis, multiplies them and normalizes the
 * result. ToEulerAngle and the CalculateRot methods read angles back out. Components can also be
 * read and written by index 0 to 3 through IHasFloats.
 */
using System;
using System.Xml.Serialization;

namespace GarraRa.Media
{
    [Serializable]
    public struct Quaternion : IHasFloats
    {
        #region Variables

        private float m_x;
        private float m_y;
        private float m_z;
        private float m_w;

        #endregion

        public static Quaternion Identity()
        {
            return new Quaternion(0, 0, 0, 1);
        }

        /// <summary>
        /// Hamilton product; it is not commutative, so a*b and b*a generally differ.
        /// </summary>
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            var q = new Quaternion(
            a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
            a.W * b.Y + a.Y * b.W + a.Z * b.X - a.X * b.Z,
            a.W * b.Z + a.Z * b.W + a.X * b.Y - a.Y * b.X,
            a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);
            return q;
        }

        public static Quaternion FromEulerAngle(float pitch, float yaw, float roll)
        {
            // The single-axis rotations are multiplied in the order yaw about Y, roll about Z,
            // pitch about X. Normalizing afterwards removes rounding drift from the products.
            var t = new Quaternion(new Vector3(0, 1, 0), yaw);

            t *= new Quaternion(new Vector3(0, 0, 1), roll);

            t *= new Quaternion(new Vector3(1, 0, 0), pitch);

            t.Normalize();
            return t;
        }

        public Quaternion(float x, float y, float z, float w)
        {
            m_x = x;
            m_y = y;
            m_z = z;
            m_w = w;
        }

        /// <summary>
        /// Uses half the angle, and divides its sine by the axis length so the axis need not be
        /// unit; a zero-length axis stores the identity instead. E.g. axis (0,0,2) with angle pi
        /// gives a = pi/2, sina = 0.5, z = 1 and w about 0.
        /// </summary>
        public Quaternion(Vector3 axis, float angle)
        {
            var l = (float)Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            if (l > Single.Epsilon)
            {
                var a = 0.5f * angle;
                var sina = (float)Math.Sin(a) / l; // normalize the axis vector
                m_x = sina * axis.X;
                m_y = sina * axis.Y;
                m_z = sina * axis.Z;
                m_w = (float)Math.Cos(a);
            }
            else
            {
                //无旋转
                m_x = 0.0f;
                m_y = 0.0f;
                m_z = 0.0f;
                m_w = 1.0f;
            }
        }

        public override string ToString()
        {
            return string.Format("{0:0.000} {1:0.000} {2:0.000} {3:0.000}", m_x, m_y, m_z, m_w);
        }

        public Vector3 ToEulerAngle()
        {
            var sqw = m_w * m_w;
            var sqx = m_x * m_x;
            var sqy = m_y * m_y;
            var sqz = m_z * m_z;

            // The sum of squares is 1 for a unit quaternion. Scaling by it lets the pole test and
            // the Asin work on unnormalized input.
            var unit = sqx + sqy + sqz + sqw; // if normalised is one, otherwise is correction factor
            var test = m_x * m_y + m_z * m_w;
            // Near ±0.5·unit the atan2 forms break down. In that case X is fixed at 0, Y takes
            // ±2·atan2(x, w) and Z becomes ±pi/2.
            if (test > 0.499f * unit)
            {
                // singularity at north pole
                var bank = 2 * (float)Math.Atan2(m_x, m_w);
                return new Vector3(0, bank, (float)(Math.PI / 2));
            }
            if (test < -0.499 * unit)
            {
                // singularity at south pole
                var bank = -2 * (float)Math.Atan2(m_x, m_w);
                return new Vector3(0, bank, -(float)(Math.PI / 2));
            }

            // The result holds this atan2 in X, the next atan2 in Y and the Asin in Z. For the
            // identity (0,0,0,1) all three come out 0.
            var heading = Math.Atan2(2 * m_x * m_w - 2 * m_y * m_z, -sqx + sqy - sqz + sqw);
            var attitude = Math.Atan2(2 * m_y * m_w - 2 * m_x * m_z, sqx - sqy - sqz + sqw);
            var bank2 = Math.Asin(2 * test / unit);
            return new Vector3((float)heading, (float)attitude, (float)bank2);
        }

        public void Normalize()
        {
            var l = (float)Math.Sqrt(m_w * m_w + m_x * m_x + m_y * m_y + m_z * m_z);
            // Near-zero quaternions are left as they are rather than divided by almost nothing;
            // e.g. (0,0,0,2) becomes (0,0,0,1).
            if (l > Single.Epsilon)
            {
                var il = 1.0f / l;
                m_w *= il;
                m_x *= il;
                m_y *= il;
                m_z *= il;
            }
        }

        [XmlAttribute("X")]
        public float X
        {
            get { return m_x; }
            set { m_x = value; }
        }

        [XmlAttribute("Y")]
        public float Y
        {
            get { return m_y; }
            set { m_y = value; }
        }

        [XmlAttribute("Z")]
        public float Z
        {
            get { return m_z; }
            set { m_z = value; }
        }

        [XmlAttribute("W")]
        public float W
        {
            get { return m_w; }
            set { m_w = value; }
        }

        /// <summary>
        /// These three methods assume a unit quaternion. For one far from unit length, the Asin
        /// argument in CalculateRotY can leave [-1, 1] and yield NaN.
        /// </summary>
        public float CalculateRotX()
        {
            return (float)Math.Atan2(2.0f * (W * X + Y * Z), 1.0f - 2.0f * (X * X + Y * Y));
        }
        public float CalculateRotY()
        {
            return (float)Math.Asin(-2.0f * (X * Z - Y * W));
        }

        public float CalculateRotZ()
        {
            return (float)Math.Atan2(2.0f * (W * Z + X * Y), 1.0f - 2.0f * (Y * Y + Z * Z));
        }

        #region IHasFloats

        /// <summary>
        /// Index 0 to 3 maps to X, Y, Z, W; any other index throws IndexOutOfRangeException in both
        /// get and set.
        /// </summary>
        public float this[int idx]
        {
            get
            {
                switch (idx)
                {
                    case 0:
                        return m_x;
                    case 1:
                        return m_y;
                    case 2:
                        return m_z;
                    case 3:
                        return m_w;
                    default:
                        throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (idx)
                {
                    case 0:
                        m_x = value;
                        break;
                    case 1:
                        m_y = value;
                        break;
                    case 2:
                        m_z = value;
                        break;
                    case 3:
                        m_w = value;
                        break;
                    default:
                        throw new IndexOutOfRangeException();
                }
            }
        }

        public float GetFloat(int index)
        {
            return this[index];
        }

        public void SetFloat(int index, float value)
        {
            this[index] = value;
        }

        public int GetDimensions()
        {
            return 4;
        }

        #endregion IHasFloats
    }
}
