/*
 * Wraps a non-generic sequence so that enumerating it yields only instances of the given type,
 * using a new TypeFilterEnumerator each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GarraRa
{
    public class TypeFilterEnumerable : IEnumerable
    {
        IEnumerable m_source;
        Type m_itemType;

        public TypeFilterEnumerable(Type itemType, IEnumerable source)
        {
            m_source = source;
            m_itemType = itemType;
        }

        public IEnumerator GetEnumerator()
        {
            return new TypeFilterEnumerator(m_itemType, m_source);
        }
    }
}
