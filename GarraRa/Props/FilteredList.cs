/*
 * Gives a read-only, filtered view of a source element list, and in recursive mode also includes
 * every descendant. Setting Source moves the subscription from the old list to the new one, then
 * Refresh rebuilds m_items by passing each element through the filter. Later add and remove events
 * from the source, and in recursive mode from each child list, update m_items one element at a
 * time. Every change to m_items is raised again as this list's Change event, and the source's
 * begin/end update markers are passed on so batches stay grouped. m_filteredCount counts the
 * elements the filter rejected.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace GarraRa.Props
{
    public class FilteredList : MyDisposable, IEventList<IElement>
    {
        IEventList<IElement> m_source;
        bool m_recursive;
        EventList<IElement> m_items;

        ElementFilter m_filter;
        int m_filteredCount;

        public FilteredList(IEventList<IElement> source, bool recursive)
        {
            m_items = new EventList<IElement>();
            // This single subscription forwards every change in m_items, including clears and
            // batch markers, to Change.
            m_items.Change += this.ItemsChange;

            m_recursive = recursive;

            this.Source = source;
        }

        protected override void Dispose(bool disposing)
        {
            this.Source = null;
        }

        private void OnChange(ItemEventArgs<IElement> e)
        {
            if (Change != null)
                Change(this, e);
        }

        public IEventList<IElement> Source
        {
            get
            {
                lock (this.SyncRoot)
                    return m_source;
            }
            set
            {
                lock (this.SyncRoot)
                {
                    // Assigning the same list again does nothing, so there is no needless rebuild.
                    if (m_source == value)
                        return;

                    // The clear and refill are bracketed into one update batch for listeners.
                    m_items.BeginUpdate();

                    if (m_source != null)
                    {
                        m_source.Change -= this.SourceChange;

                        // In recursive mode the child lists were subscribed, so RemoveElements
                        // walks each subtree to detach those handlers.
                        if (m_recursive)
                            foreach (IElement element in m_source)
                                RemoveElements(element);

                        m_source = null;

                        m_items.Clear();
                    }

                    m_source = value;

                    if (m_source != null)
                    {
                        m_source.Change += this.SourceChange;

                        Refresh();
                    }

                    m_items.EndUpdate();
                }
            }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public bool Updating
        {
            get { return m_items.Updating; }
        }

        #region IList<IElement> Members

        public int IndexOf(IElement item)
        {
            return m_items.IndexOf(item);
        }

        public void Insert(int index, IElement item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void RemoveAt(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IElement this[int index]
        {
            get
            {
                return m_items[index];
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        #endregion

        #region ICollection<IElement> Members

        public void Add(IElement item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Clear()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool Contains(IElement item)
        {
            return m_items.Contains(item);
        }

        public void CopyTo(IElement[] array, int arrayIndex)
        {
            m_items.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(IElement item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IEnumerable<IElement> Members

        public IEnumerator<IElement> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        #endregion

        public event ItemEventHandler<IElement> Change;

        void ItemsChange(object sender, ItemEventArgs<IElement> e)
        {
            this.OnChange(e);
        }

        /// <summary>
        /// Handles events from the source list and, in recursive mode, from every subscribed child
        /// list. Each one is applied under the lock.
        /// </summary>
        void SourceChange(object sender, ItemEventArgs<IElement> e)
        {
            lock (this.SyncRoot)
            {
                switch (e.EventType)
                {
                    case ListEventType.ItemAdded:
                        AddElementsIfCheckOk(e.Item);
                        break;

                    case ListEventType.ItemRemoved:
                        RemoveElements(e.Item);
                        break;

                    case ListEventType.BeginUpdate:
                        m_items.BeginUpdate();
                        break;

                    case ListEventType.EndUpdate:
                        m_items.EndUpdate();
                        break;

                    default:
                        break;
                }
            }
        }

        void AddElementsIfCheckOk(IElement element)
        {
            lock (this.SyncRoot)
            {
                // A null filter accepts every element. Rejected elements are still counted and, in
                // recursive mode, their children are still visited.
                if (m_filter == null || m_filter.CheckElement(element))
                {
                    m_items.Add(element);
                }
                else
                {
                    m_filteredCount++;
                }

                if (m_recursive)
                {
                    // Removing the handler before adding it keeps it attached at most once when an
                    // element is added again, for example during Refresh.
                    element.Properties.Children.Change -= SourceChange;
                    element.Properties.Children.Change += SourceChange;

                    foreach (IElement e in element.Properties.Children)
                        this.AddElementsIfCheckOk(e);
                }
            }
        }

        void RemoveElements(IElement element)
        {
            lock (this.SyncRoot)
            {
                // An element missing from m_items is taken to be one the filter rejected, so the
                // rejected count goes down.
                if (!m_items.Remove(element))
                    m_filteredCount--;

                if (m_recursive)
                {
                    element.Properties.Children.Change -= SourceChange;

                    foreach (IElement e in element.Properties.Children)
                        this.RemoveElements(e);
                }
            }
        }

        /// <summary>
        /// Resets the rejected count and rebuilds the whole view in one batch. Each source item
        /// must be an Element, because the loop casts to that type.
        /// </summary>
        public void Refresh()
        {
            lock (this.SyncRoot)
            {
                m_filteredCount = 0;

                m_items.BeginUpdate();
                m_items.Clear();

                foreach (Element element in m_source)
                    AddElementsIfCheckOk(element);

                m_items.EndUpdate();
            }
        }

        public ElementFilter Filter
        {
            get { return m_filter; }
            // Any assignment, even of the same filter, rebuilds the view.
            set
            {
                lock (this.SyncRoot)
                {
                    m_filter = value;
                    Refresh();
                }
            }
        }

        public bool SomethingFiltered
        {
            // True when at least one element has been rejected since the last rebuild.
            get { return m_filteredCount > 0; }
        }
    }
}
