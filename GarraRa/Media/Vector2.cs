/*
 * Two-component float vector with arithmetic operators, exact equality, ordering, indexed access
 * and a versioned binary record. Equality and comparison look only at the stored floats with no
 * tolerance. CompareTo orders by X and then by Y, so vectors can be sorted. BinaryWrite and
 * BinaryRead share a format of a uint version 1 followed by X and Y as floats.
 * BinaryArraySerializer can store arrays of them.
 */
using GarraRa.IO;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GarraRa.Media
{
    [Serializable]
    public struct Vector2 : IComparable, IComparable<Vector2>, IHasFloats, IBinarySerializable
    {
        #region Variables

        private float m_x;
        private float m_y;

        #endregion

        #region Operators

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(
                a.X + b.X,
                a.Y + b.Y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            var c = new Vector2(
                a.X - b.X,
                a.Y - b.Y);

            return c;
        }

        /// <summary>
        /// Scales both components; e.g. (1, -2) * 3 gives (3, -6).
        /// </summary>
        public static Vector2 operator *(Vector2 a, float b)
        {
            return new Vector2(
                a.X * b,
                a.Y * b);
        }

        /// <summary>
        /// Compares the raw floats exactly, so values differing only by rounding are unequal, and a
        /// NaN component makes a vector unequal to itself.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b)
        {
            return a.m_x == b.m_x && a.m_y == b.m_y;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return a.m_x != b.m_x || a.m_y != b.m_y;
        }

        #endregion

        #region Constructors

        public Vector2(Vector2 source)
        {
            m_x = source.X;
            m_y = source.Y;
        }

        public Vector2(float x, float y)
        {
            m_x = x;
            m_y = y;
        }

        #endregion

        #region Properties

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
                    default:
                        throw new IndexOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Exact test: a component of 1e-30 already makes this false, while -0 counts as zero.
        /// </summary>
        public bool IsZeroVector()
        {
            return (m_x == 0.0f && m_y == 0.0f);
        }

        #endregion Properties

        #region IComparable

        /// <summary>
        /// Lexicographic: Y decides only when the X values compare equal; e.g. (1, 9) sorts before
        /// (2, 0).
        /// </summary>
        public int CompareTo(Vector2 other)
        {
            var v = m_x.CompareTo(other.m_x);
            if (v != 0)
                return v;
            v = m_y.CompareTo(other.m_y);
            return v;
        }

        public int CompareTo(object obj)
        {
            // Null or any object that is not a Vector2 makes this instance compare as less (-1).
            if (!(obj is Vector2))
                return -1;
            var other = (Vector2)obj;
            return CompareTo(other);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Vector2))
                return false;
            var other = (Vector2)obj;
            return m_x == other.m_x && m_y == other.m_y;
        }

        public override int GetHashCode()
        {
            // The product ignores component order, so (1, 2) and (2, 1) hash alike.
            return m_x.GetHashCode() * m_y.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0:0.000} {1:0.000}", X, Y);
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
            return 2;
        }

        #endregion IHasFloats Implementation

        #region IBinarySerializable Implementation

        /// <summary>
        /// A leading version other than 1 throws SerializationException before any component is
        /// read. X and Y then follow in the order BinaryWrite put them.
        /// </summary>
        public void BinaryRead(BinaryReader reader)
        {
            var v = reader.ReadUInt32();
            if (v != 1)
                throw new SerializationException("Invalid Vector2 version.");
            X = reader.ReadSingle();
            Y = reader.ReadSingle();
        }

        public void BinaryWrite(BinaryWriter writer)
        {
            // 12 bytes in all: the 4-byte version and two 4-byte floats.
            writer.Write((uint)1); // version
            writer.Write(X);
            writer.Write(Y);
        }
        #endregion IBinarySerializable Implementation
    }
}
