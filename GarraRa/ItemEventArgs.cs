/*
 * Event arguments that carry one item of any type together with a ListEventType value; the
 * constructor sets both, and both setters can replace them later.
 */
using System;

namespace GarraRa
{
    public class ItemEventArgs<T> : EventArgs
    {
        private T m_item;
        private ListEventType m_eventType;

        public ItemEventArgs(T item, ListEventType eventType)
        {
            m_item = item;
            m_eventType = eventType;
        }

        public T Item
        {
            get { return m_item; }
            set { m_item = value; }
        }

        public ListEventType EventType
        {
            get { return m_eventType; }
            set { m_eventType = value; }
        }

    }
}
