using System;
using System.Collections.Generic;

namespace GarraRa.Props
{
    /// <summary>
    /// The property items of an element, keyed by the id of their property type.
    /// </summary>
    public class PropertyList : MyDisposable, IEnumerable<PropertyItem>
    {
        protected IElement m_owner;
        private SortedList<int, PropertyItem> m_items = new SortedList<int, PropertyItem>();

        public PropertyList(IElement owner)
        {
            m_owner = owner;
        }

        protected void Add(PropertyItem item)
        {
            item.Owner = m_owner;
            m_items.Add(item.PropertyTypeId, item);
        }

        protected void Remove(int propertyType)
        {
            m_items.Remove(propertyType);
        }

        protected void Remove(Enum propertyType)
        {
            Remove(Convert.ToInt32(propertyType));
        }

        protected void Clear()
        {
            m_items.Clear();
        }

        /// <summary>
        /// Sets every writable property back to its default value.
        /// </summary>
        protected void ResetItems()
        {
            foreach (PropertyItem item in m_items.Values)
                if (item.CanWrite)
                    item.Reset();
        }

        /// <summary>
        /// Gets the property of the given type or null.
        /// </summary>
        public PropertyItem GetProperty(int propertyType)
        {
            PropertyItem item;
            m_items.TryGetValue(propertyType, out item);
            return item;
        }

        public IEnumerator<PropertyItem> GetEnumerator()
        {
            return m_items.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
