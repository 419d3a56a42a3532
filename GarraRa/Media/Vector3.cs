/*
 * Three-component float vector with componentwise arithmetic, cross and dot products and a
 * transform by Matrix. It also has normalization, exact equality, lexicographic ordering, indexed
 * access and a versioned binary record. Normalize and Clear change the vector in place, while the
 * operators return new values. The binary format is a uint version 1 followed by X, Y and Z as
 * floats. BinaryArraySerializer repeats that record for each element of an array.
 */
using GarraRa.IO;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GarraRa.Media
{
    [Serializable]
    public struct Vector3 : IComparable, IComparable<Vector3>, IHasFloats, IBinarySerializable
    {
        #region Variables

        private float m_x;
        private float m_y;
        private float m_z;

        #endregion

        #region Operators

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            var c = new Vector3(
                a.X + b.X,
                a.Y + b.Y,
                a.Z + b.Z);

            return c;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            var c = new Vector3(
                a.X - b.X,
                a.Y - b.Y,
                a.Z - b.Z);

            return c;
        }

        public static Vector3 operator *(Vector3 a, float b)
        {
            var c = new Vector3(
                a.X * b,
                a.Y * b,
                a.Z * b);

            return c;
        }

        /// <summary>
        /// Componentwise product, not dot or cross: (1,2,3)*(4,5,6) gives (4,10,18).
        /// </summary>
        public static Vector3 operator *(Vector3 a, Vector3 b)
        {
            var c = new Vector3(
                a.X * b.X,
                a.Y * b.Y,
                a.Z * b.Z);

            return c;
        }

        /// <summary>
        /// Componentwise quotient; a zero in b gives an infinity or NaN in that component by float
        /// rules rather than an exception.
        /// </summary>
        public static Vector3 operator /(Vector3 a, Vector3 b)
        {
            var c = new Vector3(
                a.X / b.X,
                a.Y / b.Y,
                a.Z / b.Z);

            return c;
        }

        /// <summary>
        /// Treats a as the point (x, y, z, 1) and dots it with the fields _11 to _14 for x, _21 to
        /// _24 for y, and so on. x, y and z are then divided by the fourth result w. When _41 to
        /// _44 are 0, 0, 0, 1, w is 1 and the divide changes nothing; a w of 0 gives infinities or
        /// NaN.
        /// </summary>
        public static Vector3 operator *(Vector3 a, Matrix b)
        {
            var x = a.X * b._11 + a.Y * b._12 + a.Z * b._13 + b._14;
            var y = a.X * b._21 + a.Y * b._22 + a.Z * b._23 + b._24;
            var z = a.X * b._31 + a.Y * b._32 + a.Z * b._33 + b._34;
            var w = a.X * b._41 + a.Y * b._42 + a.Z * b._43 + b._44;
            var v = new Vector3(x / w, y / w, z / w);

            return v;
        }

        /// <summary>
        /// Right-handed order: Cross((1,0,0), (0,1,0)) gives (0,0,1), and swapping the arguments
        /// flips the sign.
        /// </summary>
        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            var c = new Vector3(
                a.Y * b.Z - a.Z * b.Y,
                a.Z * b.X - a.X * b.Z,
                a.X * b.Y - a.Y * b.X);

            return c;
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        /// <summary>
        /// Exact float comparison with no tolerance; Equals below delegates here.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return a.m_x != b.m_x || a.m_y != b.m_y || a.m_z != b.m_z;
        }

        #endregion

        #region Constructor/Destructor

        public Vector3(Vector3 source)
        {
            m_x = source.X;
            m_y = source.Y;
            m_z = source.Z;
        }

        public Vector3(float x, float y, float z)
        {
            m_x = x;
            m_y = y;
            m_z = z;
        }

        public override string ToString()
        {
            return string.Format("{0:0.000} {1:0.000} {2:0.000}", m_x, m_y, m_z);
        }

        #endregion

        #region Public Methods

        public bool IsZeroVector()
        {
            return (m_x == 0.0f && m_y == 0.0f && m_z == 0.0f);
        }

        /// <summary>
        /// Index 0, 1, 2 maps to X, Y, Z; any other index throws IndexOutOfRangeException.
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
                    default:
                        throw new IndexOutOfRangeException();
                }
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

        /// <summary>
        /// Euclidean length, e.g. (3, 0, 4) gives 5.
        /// </summary>
        public float Length()
        {
            return (float)Math.Sqrt(m_x * m_x + m_y * m_y + m_z * m_z);
        }

        public void Normalize()
        {
            var d = Length();
            // Vectors whose length is not above Single.Epsilon are left unchanged instead of being
            // divided by almost zero. Otherwise (3, 0, 4) becomes (0.6, 0, 0.8).
            if (d > Single.Epsilon)
            {
                m_x /= d;
                m_y /= d;
                m_z /= d;
            }
        }

        /// <summary>
        /// Box uses this to collapse its corners to the origin when a fresh Calculate sees no
        /// points.
        /// </summary>
        public void Clear()
        {
            m_x = 0.0f;
            m_y = 0.0f;
            m_z = 0.0f;
        }

        #endregion

        #region IComparable

        /// <summary>
        /// Orders by X, then Y, then Z; e.g. (1, 5, 0) precedes (1, 6, -9).
        /// </summary>
        public int CompareTo(Vector3 other)
        {
            var v = m_x.CompareTo(other.m_x);
            if (v != 0)
                return v;
            v = m_y.CompareTo(other.m_y);
            if (v != 0)
                return v;
            v = m_z.CompareTo(other.m_z);
            return v;
        }

        public int CompareTo(object obj)
        {
            // Null or any object that is not a Vector3 makes this instance compare as less (-1).
            if (!(obj is Vector3))
                return -1;
            var other = (Vector3)obj;
            return CompareTo(other);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Vector3))
                return false;
            return this == (Vector3)obj;
        }

        public override int GetHashCode()
        {
            // XOR ignores order and cancels pairs, so (1,2,3) and (3,2,1) hash alike, as do (a, a,
            // b) and (0, 0, b).
            return m_x.GetHashCode() ^ m_y.GetHashCode() ^ m_z.GetHashCode();
        }

        #endregion IComparable

        #region IHasFloats Implementation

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
            return 3;
        }
        #endregion IHasFloats Implementation

        #region IBinarySerializable Implementation

        /// <summary>
        /// A version other than 1 throws SerializationException before any component is read.
        /// </summary>
        public void BinaryRead(BinaryReader reader)
        {
            var v = reader.ReadUInt32();
            if (v != 1)
                throw new SerializationException("Invalid Vector3 version.");
            X = reader.ReadSingle();
            Y = reader.ReadSingle();
            Z = reader.ReadSingle();
        }

        public void BinaryWrite(BinaryWriter writer)
        {
            // 16 bytes per vector: the 4-byte version and three 4-byte floats.
            writer.Write((uint)1); // version
            writer.Write(X);
            writer.Write(Y);
            writer.Write(Z);
        }
        #endregion IBinarySerializable Implementation
    }
}
