/*
 * Enumerator that skips every source item that is not an instance of m_itemType. MoveNext advances
 * the source until it reaches a match, and Current reads straight from the source. A null source
 * behaves as an empty sequence. The generic subclass fixes the type to T and casts Current on the
 * typed interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GarraRa
{
    public class TypeFilterEnumerator : IEnumerator
    {
        Type m_itemType;
        IEnumerator m_source;

        public TypeFilterEnumerator(Type itemType, IEnumerator source)
        {
            m_itemType = itemType;
            m_source = source;
        }

        public TypeFilterEnumerator(Type itemType, IEnumerable source)
            : this(itemType, source == null ? null : source.GetEnumerator())
        {
        }

        #region IEnumerator Members

        public object Current
        {
            get 
            {
                if (m_source == null)
                    return null;

                return m_source.Current;
            }
        }

        public bool MoveNext()
        {
            if (m_source == null)
                return false;

            while (m_source.MoveNext())
            {
                object o = m_source.Current;

				// IsInstanceOfType is false for null, so null items are always skipped. Example:
				// with type string, the source 1, "a", null, "b" yields "a" then "b".
				if (m_itemType.IsInstanceOfType(o))
                    return true;
            }

            return false;
        }

        public void Reset()
        {
            if (m_source == null)
                return;

            m_source.Reset();
        }

        #endregion
    }

    public class TypeFilterEnumerator<T> : TypeFilterEnumerator, IEnumerator<T>
    {
        public TypeFilterEnumerator(IEnumerator source)
            : base(typeof(T), source)
        {
        }

        public TypeFilterEnumerator(IEnumerable source)
            : base(typeof(T), source)
        {
        }

        #region IEnumerator<T> Members

        T IEnumerator<T>.Current
        {
            // The cast unboxes value types, so T = int works when the source holds boxed ints.
            get { return (T)this.Current; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // dummy, nothing to dispose
        }

        #endregion
    }
}
