/*
 * A list of class items that raises a Change event for every add, removal and replacement, for
 * ItemChanged when a contained item reports its own change, and for BeginUpdate/EndUpdate markers
 * around batch work. All reads and writes lock the inner List's SyncRoot. Single-item mutations
 * raise their event after leaving the lock, while range operations, Clear and item-change
 * forwarding raise events while still holding it. Items implementing IEventItem are subscribed on
 * insertion and unsubscribed on removal through one shared handler. A read-only wrapper, created
 * on first request, shares the same data and re-raises each later event with itself as sender.
 */
using System;
using System.Collections.Generic;

namespace GarraRa
{
    public class EventList<T>
        : IEventList<T>, IUpdatable, IRangeList<T>
        where T : class
    {
        public event ItemEventHandler<T> Change;

        public EventList()
        {
            m_itemChangedHandler = new EventHandler(ItemChanged);
        }

        /// <summary>
        /// Update brackets nest through a counter, and only the outermost BeginUpdate raises the
        /// BeginUpdate event, with a null item; for example, two nested calls take the count from 0
        /// to 1, raising the event, then to 2 silently.
        /// </summary>
        public virtual void BeginUpdate()
        {
            lock (SyncRoot)
            {
                ++m_updateCount;
                if (m_updateCount == 1)
                    OnChange(null, ListEventType.BeginUpdate);
            }
        }

        /// <summary>
        /// A call with no open bracket is ignored, so the count never goes below zero; only the
        /// call that brings the count back to zero raises EndUpdate.
        /// </summary>
        public virtual void EndUpdate()
        {
            lock (SyncRoot)
            {
                if (m_updateCount > 0)
                {
                    --m_updateCount;
                    if (m_updateCount == 0)
                        OnChange(null, ListEventType.EndUpdate);
                }
            }
        }

        public bool Updating
        {
            // Read without taking the lock.
            get { return m_updateCount > 0; }
        }

        public int IndexOf(T item)
        {
            lock (SyncRoot)
                return m_items.IndexOf(item);
        }

        /// <summary>
        /// Mutates without raising any event; callers such as Insert raise ItemAdded themselves
        /// after the lock is released.
        /// </summary>
        protected void InsertInternal(int index, T item)
        {
            lock (SyncRoot)
            {
                RegisterItem(item);
                m_items.Insert(index, item);
            }
        }

        public void Insert(int index, T item)
        {
            InsertInternal(index, item);
            OnChange(item, ListEventType.ItemAdded);
        }

        public void RemoveAt(int index)
        {
            T item;
            lock (SyncRoot)
            {
                // Reading the item first makes an out-of-range index throw before anything is
                // unsubscribed or removed.
                item = m_items[index];
                UnregisterItem(item);
                m_items.RemoveAt(index);
            }
            OnChange(item, ListEventType.ItemRemoved);
        }

        public T this[int index]
        {
            get
            {
                lock (SyncRoot)
                    return m_items[index];
            }
            set
            {
                T item;
                lock (SyncRoot)
                {
                    item = m_items[index];
                    // Assigning an equal item is a no-op with no events; otherwise listeners see
                    // ItemRemoved for the old item and then ItemAdded for the new one, both after
                    // the lock is released.
                    if (Object.Equals(item, value))
                        return;

                    UnregisterItem(item);
                    RegisterItem(value);
                    m_items[index] = value;
                }
                OnChange(item, ListEventType.ItemRemoved);
                OnChange(value, ListEventType.ItemAdded);
            }
        }

        public void Add(T item)
        {
            lock (SyncRoot)
            {
                RegisterItem(item);
                m_items.Add(item);
            }
            OnChange(item, ListEventType.ItemAdded);
        }

        public void AddRange(IEnumerable<T> items)
        {
            lock (SyncRoot)
            {
                // The lock is held for the whole batch, and Monitor reentrancy lets the nested
                // Add, BeginUpdate and EndUpdate calls take it again; listeners get BeginUpdate,
                // one ItemAdded per item, then EndUpdate.
                BeginUpdate();

                foreach (T item in items)
                    Add(item);

                EndUpdate();
            }
        }

        public void AddRange(System.Collections.IEnumerable items)
        {
            lock (SyncRoot)
            {
                BeginUpdate();

                // The foreach casts each element to T.
                foreach (T item in items)
                    Add(item);

                EndUpdate();
            }
        }

        public void ClearAndAddRange(IEnumerable<T> items)
        {
            // The cast only selects the non-generic overload; the sequence itself is passed
            // through.
            ClearAndAddRange((System.Collections.IEnumerable)items);
        }

        public void ClearAndAddRange(System.Collections.IEnumerable items)
        {
            lock (SyncRoot)
            {
                BeginUpdate();

                // Clear runs inside the bracket already opened here, so its own BeginUpdate only
                // raises the counter; listeners see one bracket around both the removals and the
                // additions.
                Clear(false);

                foreach (T item in items)
                    Add(item);

                EndUpdate();
            }
        }

        public void Clear()
        {
            Clear(false);
        }

        public void Clear(bool disposeObjects)
        {
            bool fullUpdate;
            lock (SyncRoot)
            {
                // A bracket is opened only for two or more items, so clearing an empty or one-item
                // list raises at most a single ItemRemoved.
                fullUpdate = m_items.Count > 1;
                if (fullUpdate)
                    BeginUpdate();

                // The whole list is emptied before any event fires, so a listener handling
                // ItemRemoved already sees Count as 0.
                T[] items = m_items.ToArray();
                m_items.Clear();

                foreach (T item in items)
                {
                    UnregisterItem(item);
                    OnChange(item, ListEventType.ItemRemoved);

                    // Disposal follows the event, so listeners get the item before it is disposed;
                    // items that are not IDisposable are left as they are.
                    if (disposeObjects)
                    {
                        IDisposable disposable = item as IDisposable;
                        if (disposable != null)
                            disposable.Dispose();
                    }
                }

                if (fullUpdate)
                    EndUpdate();
            }
        }

        public bool Contains(T item)
        {
            lock (SyncRoot)
                return m_items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (SyncRoot)
                m_items.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { lock (SyncRoot) return m_items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public IList<T> AsReadOnly()
        {
            return AsReadOnlyEventList();
        }
        
        public IEventList<T> AsReadOnlyEventList()
        {
            // Created on first request and then reused; OnChange forwards to it only once it
            // exists.
            if (m_readOnlyList == null)
                m_readOnlyList = new EventListReadOnly(this);
            return m_readOnlyList;
        }
        
        public bool Remove(T item)
        {
            bool ok;
            lock (SyncRoot)
            {
                // List.Remove drops only the first equal occurrence, and the item is unsubscribed
                // only when something was actually removed.
                ok = m_items.Remove(item);
                if (ok)
                    UnregisterItem(item);
            }
            if (ok)
                OnChange(item, ListEventType.ItemRemoved);
            return ok;
        }

        public int Remove(IEnumerable<T> items)
        {
            // Counts only items that were found and removed; each removal raises its own
            // ItemRemoved with no update bracket, while the outer lock keeps the batch from
            // interleaving with other locked calls.
            int count = 0;
            lock (SyncRoot)
            {
                foreach (T item in items)
                    if (Remove(item))
                        ++count;
            }
            return count;
        }

        public T[] ToArray()
        {
            lock (SyncRoot)
                return m_items.ToArray();
        }

        public OWNTYPE[] ToArray<OWNTYPE>() where OWNTYPE : class
        {
            lock (SyncRoot)
            {
                // The array always has Count slots, and an item that is not an OWNTYPE leaves null
                // in its slot.
                OWNTYPE[] array = new OWNTYPE[m_items.Count];
                for (int c = 0; c < m_items.Count; c++)
                    array[c] = m_items[c] as OWNTYPE;
                return array;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // As an iterator, this takes the lock on the first MoveNext and holds it until the
            // loop ends or the enumerator is disposed, so other threads calling into the list
            // block for the whole enumeration; changing the list from the same thread makes the
            // List enumerator throw InvalidOperationException.
            lock (SyncRoot)
            {
                foreach (T item in m_items)
                    yield return item;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Every lock in this class and in the read-only wrapper uses this object from the inner
        /// List.
        /// </summary>
        public object SyncRoot { get { return ((System.Collections.ICollection)m_items).SyncRoot; } }

        protected virtual void OnChange(T item, ListEventType eventType)
        {
            // The local copy stops a handler that another thread removes between the null check
            // and the call from causing a null reference.
            ItemEventHandler<T> handler = Change;
            if (handler != null)
            {
                ItemEventArgs<T> args = new ItemEventArgs<T>(item, eventType);
                handler(this, args);
            }

            // The wrapper's subscribers are called after the list's own subscribers.
            if (m_readOnlyList != null)
                m_readOnlyList.OnChange(item, eventType);
        }

        private void ItemChanged(object sender, EventArgs e)
        {
            // The sender is the changed item itself, cast to T, and the event is raised while
            // holding the list lock.
            lock (SyncRoot)
                OnChange((T)sender, ListEventType.ItemChanged);
        }

        private void RegisterItem(object item)
        {
            // This is called once per insertion, so an item added twice is subscribed twice and
            // each of its changes raises two ItemChanged events on the list; removing one
            // occurrence detaches one subscription.
            if (item is IEventItem)
                ((IEventItem)item).ItemChanged += m_itemChangedHandler;
        }

        private void UnregisterItem(object item)
        {
            if (item is IEventItem)
                ((IEventItem)item).ItemChanged -= m_itemChangedHandler;
        }

        /// <summary>
        /// One delegate instance, created in the constructor, is used for both subscribing and
        /// unsubscribing.
        /// </summary>
        private EventHandler m_itemChangedHandler;

        /// <summary>
        /// Read-only view over the owner: reads are delegated to it, every mutator throws, and
        /// Change is raised from the owner's OnChange with the wrapper as sender.
        /// </summary>
        private class EventListReadOnly
            : IEventList<T>
        {
            public EventListReadOnly(EventList<T> owner)
            {
                m_owner = owner;
            }

            public event ItemEventHandler<T> Change;

            internal void OnChange(T item, ListEventType eventType)
            {
                ItemEventHandler<T> handler = Change;
                if (handler != null)
                {
                    ItemEventArgs<T> args = new ItemEventArgs<T>(item, eventType);
                    handler(this, args);
                }
            }

            public bool Updating
            {
                get { return m_owner.Updating; }
            }

            public int IndexOf(T item)
            {
                return m_owner.IndexOf(item);
            }

            public void Insert(int index, T item)
            {
                throw new Exception("Collection is read only.");
            }

            public void RemoveAt(int index)
            {
                throw new Exception("Collection is read only.");
            }

            public T this[int index]
            {
                get { return m_owner[index]; }
                set
                {
                    throw new Exception("Collection is read only.");
                }
            }

            public void Add(T item)
            {
                throw new Exception("Collection is read only.");
            }

            public void Clear()
            {
                throw new Exception("Collection is read only.");
            }

            public bool Contains(T item)
            {
                return m_owner.Contains(item);
            }

            public void CopyTo(T[] array, int arrayIndex)
            {
                m_owner.CopyTo(array, arrayIndex);
            }

            public int Count
            {
                get { return m_owner.Count; }
            }

            public bool IsReadOnly
            {
                get { return true; }
            }

            public bool Remove(T item)
            {
                throw new Exception("Collection is read only.");
            }

            public IEnumerator<T> GetEnumerator()
            {
                return m_owner.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return m_owner.GetEnumerator();
            }

            public object SyncRoot { get { return m_owner.SyncRoot; } }

            private EventList<T> m_owner;
        }

        private EventListReadOnly m_readOnlyList = null;

        private List<T> m_items = new List<T>();

        private int m_updateCount = 0;
    }
}
