/*
 * Groups property items of one type from several elements so they can be read and written as one
 * property. As items are added or removed, OnChange keeps m_elements mapping each item to its
 * owner element. BeforeSetValue passes those owners to ChangeSupervisorTools to get change info
 * for an undo step. Value returns the shared value, or MultiValues.Value when the items differ.
 * Setting it writes every writable item, with the change info attached to the owner's properties
 * during each write. Minimum and Maximum combine the items' bounds, and CanWrite requires every
 * item to be writable.
 */
using System;
using System.Collections.Generic;

namespace GarraRa.Props
{
    public class PropertyMerger : EventList<PropertyItem>
    {
        PropertyType m_propertyType;
        Dictionary<PropertyItem, IElement> m_elements = new Dictionary<PropertyItem,IElement>();

        public PropertyMerger(PropertyType propertyType)
        {
            m_propertyType = propertyType;
        }

        /// <summary>
        /// The owner is recorded when the item is added. Dictionary.Add throws ArgumentException if
        /// the same item is added twice.
        /// </summary>
        protected override void OnChange(PropertyItem item, ListEventType eventType)
        {
            switch (eventType)
            {
                case ListEventType.ItemAdded:
                    m_elements.Add(item, item.Owner);
                    break;

                case ListEventType.ItemRemoved:
                    m_elements.Remove(item);
                    break;
            }

            // m_elements is already updated when base.OnChange runs.
            base.OnChange(item, eventType);
        }

        public PropertyType PropertyType
        {
            get { return m_propertyType; }
        }

        public object FirstValue
        {
            get
            {
                if (this.Count > 0)
                    return this[0].Value;
                else
                    return null;
            }
        }

        public IChangeInfo BeforeSetValue(string undoText)
        {
            // The default text is built from the type name, for example "Width Changed" for a type
            // named Width.
            if (undoText == null)
                undoText = this.PropertyType.Name + " Changed";

            return ChangeSupervisorTools.BeforeSetValue(m_elements.Values, undoText);
        }

        public object Value
        {
            set { this.SetValue(value, null); }
            // Values are compared with Object.Equals, so two nulls count as equal. Example: 5, 5,
            // 7 gives MultiValues.Value; 5, 5 gives 5; an empty merger gives null.
            get
            {
                object v = null;

                bool first = true;

                foreach (PropertyItem pp in this)
                {
                    if (first)
                    {
                        first = false;
                        v = pp.Value;
                        continue;
                    }

                    object val2 = pp.Value;

                    if (!Object.Equals(v, val2))
                        return MultiValues.Value;
                }

                return v;
            }
        }

        public void SetValue(object value, string undoText)
        {
            IChangeInfo changeInfo = this.BeforeSetValue(undoText);
            // A cancelled change writes nothing at all.
            if (changeInfo == CancelChange.Value)
                return;

            foreach (PropertyItem pp in this)
            {
                if (!pp.CanWrite)
                    continue;

                ElementInfo ei = pp.Owner.Properties;
                // The change info is attached only for the length of this one assignment, then
                // cleared.
                ei.ChangeInfo = changeInfo;
                pp.Value = value;
                ei.ChangeInfo = null;
            }
        }

        public object Minimum
        {
            get
            {
                // Items whose minimum is not IComparable are skipped. Example: minimums 0, null
                // and 10 give 0; if none are comparable the result is null.
                IComparable min = null;
                bool first = true;

                foreach (PropertyItem pp in this)
                {
                    IComparable val = pp.Minimum as IComparable;
                    if (val == null)
                        continue;

                    if (first)
                    {
                        first = false;
                        min = val;
                        continue;
                    }

                    if (val.CompareTo(min) < 0)
                        min = val;
                }

                return min;
            }
        }

        public object Maximum
        {
            get
            {
                // Mirrors Minimum and keeps the largest comparable bound, or null if there is
                // none.
                IComparable max = null;
                bool first = true;

                foreach (PropertyItem pp in this)
                {
                    IComparable val = pp.Maximum as IComparable;
                    if (val == null)
                        continue;

                    if (first)
                    {
                        first = false;
                        max = val;
                        continue;
                    }

                    if (val.CompareTo(max) > 0)
                        max = val;
                }

                return max;
            }
        }

        public bool CanWrite
        {
            get
            {
                // An empty merger counts as writable.
                foreach (PropertyItem pp in this)
                {
                    if (!pp.CanWrite)
                        return false;
                }

                return true;
            }
        }
    }
}
