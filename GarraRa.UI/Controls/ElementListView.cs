/*
 * Shows the elements of an IEventList<IElement> as owner-drawn list items, each with a 32-pixel
 * image above its title, and keeps the view in step with the list. The DataSource setter
 * subscribes to the list's Change event and to each element's ItemChanged event, and builds one
 * ListViewItem per element in m_items. Later list and property events, marshalled to the UI
 * thread, add, remove or retitle items. Selection changes are mirrored into m_selectedElements.
 * Every batch of changes runs inside BeginUpdateEx/EndUpdateEx, whose nesting counter calls the
 * base BeginUpdate and EndUpdate only at its outermost level.
 */
using GarraRa.Props;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GarraRa.UI.Controls
{
    public class ElementListView :ListView ,IElementSelector
    {
        public event EventHandler SelectedElementsChanged;
        /// <summary>
        /// Both handlers are kept as delegate fields so the same objects are used to subscribe,
        /// unsubscribe and re-dispatch through Invoke.
        /// </summary>
        private EventHandler m_propertyObjectChanged;
        ItemEventHandler<IElement> m_propertyObjectListChanged;
        IEventList<IElement> m_dataSource;
        /// <summary>
        /// Holds elements in the order their items became selected; it changes only in
        /// OnItemSelectionChanged and UnregisterElement.
        /// </summary>
        List<IElement> m_selectedElements = new List<IElement>();
        IList<IElement> m_selectedElementsReadonly;
        bool m_useElementIndex = true;
        /// <summary>
        /// Maps each registered element to its item; it must match Items in count and order,
        /// because SelectElements indexes both by position.
        /// </summary>
        Dictionary<IElement, ListViewItem> m_items = new Dictionary<IElement, ListViewItem>();
        /// <summary>
        /// Nesting depth of BeginUpdateEx; only the change from 0 to 1 and back to 0 reaches the
        /// base ListView.
        /// </summary>
        int m_updating = 0;
        Timer m_endUpdateTimer;


        public ElementListView()
        {
            m_propertyObjectChanged = PropertyObjectChanged;
            m_propertyObjectListChanged = PropertyObjectListChanged;
            m_selectedElementsReadonly = m_selectedElements.AsReadOnly();
            this.LabelEdit = true;
            this.MultiSelect = true;
            this.HideSelection = false;
            this.OwnerDraw = true;
            // This list is never given images; it only provides the 32x32 size, and OnDrawItem
            // takes the actual pictures from SharedImages.
            this.LargeImageList = FakeImageList.ImageList32;
            m_endUpdateTimer = new System.Windows.Forms.Timer();
            m_endUpdateTimer.Interval = 100;
            m_endUpdateTimer.Tick += UpdateTimerTick;
            // Starts with the child list of a new Element rather than with no data source.
            DataSource = new Element(-1).Properties.Children;
        }
        protected override void Dispose(bool disposing)
        {
            DataSource = null;
            MyDisposable.Dispose(ref m_endUpdateTimer);
            base.Dispose(disposing);
        }
        /// <summary>
        /// Every call must be matched by one EndUpdateEx. For example, two Begins and one End leave
        /// the count at 1, so drawing stays suspended.
        /// </summary>
        public void BeginUpdateEx()
        {
            m_updating++;
            if (m_updating == 1)
            {
                BeginUpdate();
            }
        }
        public void EndUpdateEx()
        {
            m_updating--;
            if (m_updating == 0)
            {
                EndUpdate();
            }
        }
        /// <summary>
        /// Debounces bursts of changes. The first call begins an update and starts the timer. Any
        /// call while the timer runs restarts its 100 ms countdown without nesting again. A burst
        /// therefore costs one Begin/End pair, ended 100 ms after the last call.
        /// </summary>
        public void ResetUpdateTimer()
        {
            if (m_endUpdateTimer.Enabled)
            {
                m_endUpdateTimer.Enabled = false;
            }
            else
            {
                BeginUpdateEx();
            }
            m_endUpdateTimer.Enabled = true;
        }
        void UpdateTimerTick(Object sender, EventArgs e)
        {
            // The timer field may be null once Dispose has run.
            if (m_endUpdateTimer == null)
            {
                return;
            }
            // Drops a tick that arrives after the timer was switched off, so the single pending
            // EndUpdateEx is not run twice.
            if (!m_endUpdateTimer.Enabled)
            {
                return;
            }
            m_endUpdateTimer.Enabled = false;
            EndUpdateEx();
        }
        void OnSelectedElementsChanged()
        {
            if (SelectedElementsChanged != null)
            {
                SelectedElementsChanged(this, EventArgs.Empty);
            }
        }
        public IEnumerable<IElement> GetSelectedElements()
        {
            return SelectedElements;
        }
        /// <summary>
        /// Makes the selection equal the given set. Elements with no item are ignored. Example:
        /// items A, B, C with A selected and input {B, X} give flags [false, true, false]; A is
        /// deselected, B is selected and C is left alone. The update is begun only when the first
        /// item actually changes.
        /// </summary>
        public void SelectElements(IEnumerable<IElement> elements)
        {
            int itemCount = m_items.Count;
            //set match
            bool[] matchs = new bool[itemCount];
            foreach (var item in elements)
            {               
                ListViewItem listViewItem = GetListViewItem(item);
                if (listViewItem != null)
                {
                    // Assumes every item's Index is below m_items.Count, which holds while m_items
                    // and Items stay in step.
                    matchs[listViewItem.Index] = true;
                }
            }

            //set state
            bool updated = false;
            for (int i = 0; i < itemCount; i++)
            {
                bool match = matchs[i];
                ListViewItem listViewItem = this.Items[i];
                if (listViewItem.Selected != match)
                {
                    if (!updated)
                    {
                        BeginUpdateEx();
                    }
                    updated = true;
                    listViewItem.Selected = match;
                }
            }
            if (updated)
            {
                EndUpdateEx();
            }
        }
        public IEventList<IElement> DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // Assigning the same list again does nothing, so its items are not rebuilt.
                if (m_dataSource == value)
                {
                    return;
                }
                this.BeginUpdateEx();

                try
                {
                    if (m_dataSource != null)
                    {
                        lock (m_dataSource.SyncRoot)
                        {
                            // The old list is in the middle of an update and already raised
                            // BeginUpdate here. Its EndUpdate event will no longer arrive, so the
                            // count is balanced now.
                            if (m_dataSource.Updating)
                            {
                                EndUpdateEx();
                            }
                            UnregisterElements(m_dataSource);
                        }
                    }
                    m_dataSource = value;
                    if (m_dataSource != null)
                    {
                        // The list's SyncRoot is held while Updating is read and the items are
                        // walked, so a writer that takes the same lock cannot change the list in
                        // between.
                        lock (m_dataSource.SyncRoot)
                        {
                            // The new list is already updating, so its later EndUpdate event needs
                            // a matching Begin here.
                            if (m_dataSource.Updating)
                            {
                                BeginUpdateEx();
                            }
                            RegisterElements(m_dataSource, 0);
                        }
                    }
                }
                finally
                {
                    EndUpdateEx();
                }
            }
        }
        public IElement SelectedElement
        {
            get
            {
                ListViewItem item = null;
                if (this.SelectedItems.Count > 0)
                {
                    item = this.SelectedItems[0];
                }
                if (item == null)
                {
                    return null;
                }
                else
                {
                    return (IElement)item.Tag;
                }
            }
            // Selects only the item for value and deselects every other selected item. A null
            // value, or one with no item, clears the selection.
            set
            {
                ListViewItem matchedItem = null;
                if (value != null)
                {
                    if (m_items.ContainsKey(value))
                    {
                        matchedItem = m_items[value];
                    }
                }
                ListView.SelectedListViewItemCollection items = this.SelectedItems;
                foreach (var item in items)
                {
                    ListViewItem listViewItem = (ListViewItem)item;
                    listViewItem.Selected = listViewItem == matchedItem;
                }
                if (matchedItem != null)
                {
                    matchedItem.Selected = true;
                }
            }
        }
        /// <summary>
        /// Read-only wrapper over m_selectedElements, so callers see later selection changes but
        /// cannot edit the list.
        /// </summary>
        public IList<IElement> SelectedElements
        {
            get
            {
                return m_selectedElementsReadonly;
            }
        }
        protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
        {
            IElement element = this.GetElement(e.Item);
            if (e.IsSelected)
            {
                // The list is updated before the base raises ItemSelectionChanged and before
                // SelectedElementsChanged, so both sets of handlers see the new selection.
                m_selectedElements.Add(element);
            }
            else
            {
                m_selectedElements.Remove(element);
            }
            base.OnItemSelectionChanged(e);
            this.OnSelectedElementsChanged();
        }

        public IElement GetElement(ListViewItem item)
        {
            // Returns null for an item that has been unregistered, because UnregisterElement
            // clears Tag.
            return (IElement)item.Tag;
        }
        public ListViewItem GetListViewItem(IElement element)
        {
            if (element == null)
            {
                return null;
            }
            ListViewItem item = null;
            m_items.TryGetValue(element, out item);
            return item;
        }
        /// <summary>
        /// Subscribes to the list, then inserts its items at consecutive positions starting at
        /// insertAt. The foreach casts each item to the concrete Element type, so any other
        /// IElement would throw InvalidCastException.
        /// </summary>
        void RegisterElements(IEventList<IElement> elements, int insertAt)
        {
            BeginUpdateEx();

            elements.Change += m_propertyObjectListChanged;

            foreach (Element element in elements)
            {
                RegisterElement(element, insertAt);
                insertAt++;
            }

            EndUpdateEx();
        }
        /// <summary>
        /// Chooses the item's image key in this order: the element's thumbnail, added to
        /// SharedImages under a returned key; then the element's ImageName; then its type's
        /// ImageName. The title is set before the item is inserted.
        /// </summary>
        void RegisterElement(IElement element, int insertAt)
        {
            element.Properties.ItemChanged += m_propertyObjectChanged;

            ListViewItem item = new ListViewItem();
            item.Tag = element;
            Image image = element.Properties.Thumbnail;
            if (image == null)
            {
                string imageKey = element.Properties.ImageName;
                if (String.IsNullOrEmpty(imageKey))
                {
                    imageKey = element.Properties.ElementType.ImageName;
                }
                item.ImageKey = imageKey;
            }
            else
            {
                item.ImageKey = UI.Resources.SharedImages.AddImage(image);
            }
            // Dictionary.Add throws if the element is already registered;
            // PropertyObjectListChanged checks for this before calling.
            m_items.Add(element, item);

            UpdateListViewItem(item);

            Items.Insert(insertAt, item);
        }
        void UnregisterElements(IEventList<IElement> elements)
        {
            BeginUpdateEx();
            foreach (Element element in elements)
            {
                UnregisterElement(element);
            }
            elements.Change -= m_propertyObjectListChanged;
            EndUpdateEx();
        }
        /// <summary>
        /// The indexer throws when the element has no item, so callers must check m_items first.
        /// </summary>
        void UnregisterElement(IElement element)
        {
            ListViewItem item = m_items[element];
            m_items.Remove(element);
            item.Remove();
            // Raises SelectedElementsChanged only when the element was still in the selection
            // list.
            if (m_selectedElements.Remove(element))
            {
                OnSelectedElementsChanged();
            }
            UI.Resources.SharedImages.RemoveImage(item.ImageKey);
            // Clearing Tag makes GetElement return null for any leftover reference to this item.
            item.Tag = null;
            element.Properties.ItemChanged -= m_propertyObjectChanged;
        }
        void UpdateListViewItem(ListViewItem item)
        {
            IElement element = GetElement(item);
            if (element != null)
            {
                string text = element.Properties.Title;
                // Text is assigned only when the title differs.
                if (text != item.Text)
                {
                    item.Text = text;
                }
            }
        }

        /// <summary>
        /// Rebuilds the columns from scratch, one per PropertyType of the data source and tagged
        /// with it. With no data source the view has no columns.
        /// </summary>
        public void GenerateColumns()
        {
            BeginUpdateEx();
            this.Columns.Clear();
            if (m_dataSource != null)
            {
                PropertyType[] types = PropertyType.GetPropertyTypes(m_dataSource);
                foreach (var item in types)
                {
                    ColumnHeader column = new ColumnHeader();
                    column.Text = item.Name;
                    column.Tag = item;
                    this.Columns.Add(column);
                }
            }
            EndUpdateEx();
        }

        void PropertyObjectChanged(object sender, EventArgs e)
        {
            // Events can come from other threads; Invoke re-runs this handler on the UI thread and
            // waits for it to finish.
            if (this.InvokeRequired)
            {
                this.Invoke(m_propertyObjectChanged, sender, e);
                return;
            }
            // The sender must be an ElementInfo; its Owner is the element to refresh. Elements no
            // longer registered are ignored.
            IElement element = ((ElementInfo)sender).Owner;
            if (m_items.ContainsKey(element))
            {
                ListViewItem item = m_items[element];
                UpdateListViewItem(item);
            }
        }
        void PropertyObjectListChanged(object sender, ItemEventArgs<IElement> e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(m_propertyObjectListChanged, sender, e);
                return;
            }
            switch (e.EventType)
            {
                case ListEventType.ItemAdded:
                    // A repeated add for an element that already has an item is ignored, so
                    // Dictionary.Add cannot throw.
                    if (m_items.ContainsKey(e.Item))
                    {
                        return;
                    }
                    int addIndex;
                    // With UseElementIndex the item goes to the element's own Index, so Index 2
                    // inserts before the current third item. Otherwise it is appended.
                    if (m_useElementIndex)
                    {
                        addIndex = e.Item.Properties.Index;
                    }
                    else
                    {
                        addIndex = this.Items.Count;
                    }
                    RegisterElement(e.Item, addIndex);
                    break;
                case ListEventType.ItemRemoved:
                    if (m_items.ContainsKey(e.Item))
                    {
                        UnregisterElement(e.Item);
                    }
                    break;
                case ListEventType.BeginUpdate:
                    BeginUpdateEx();
                    break;
                case ListEventType.EndUpdate:
                    // The guard keeps the counter from going below zero, for example when the
                    // DataSource setter has already balanced this list's update.
                    if (m_updating > 0)
                    {
                        EndUpdateEx();
                    }
                    break;
            }
        }

        /// <summary>
        /// Editing is refused for items whose element is gone or whose title is not editable.
        /// </summary>
        protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
        {
            IElement element = GetElement(this.Items[e.Item]);
            if (element == null || !element.Properties.TitleEditable)
            {
                e.CancelEdit = true;
            }
            base.OnBeforeLabelEdit(e);
        }


        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            IElement element = GetElement(this.Items[e.Item]);
            if (element == null || !element.Properties.TitleEditable)
            {
                e.CancelEdit = true;
            }
            // A null Label means the user made no new text, so the title is left unchanged.
            if (!e.CancelEdit)
            {
                if (e.Label != null)
                {
                    element.Properties.Title = e.Label;
                }
            }
            base.OnAfterLabelEdit(e);
        }

        bool m_dragAutoStart;
        public bool DragAutoStart
        {
            get
            {
                return m_dragAutoStart;
            }
            set
            {
                m_dragAutoStart = value;
            }
        }
        /// <summary>
        /// With DragAutoStart on, starts a drag carrying an IElement[] of the selected elements
        /// that allow dragging. The array may be empty when none do.
        /// DragDropManager.GetElementsFromDragEvent reads this array form.
        /// </summary>
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (m_dragAutoStart)
            {
                if (SelectedElements.Count > 0)
                {
                    List<IElement> draggableList = new List<IElement>(m_selectedElements.Count);
                    foreach (var item in m_selectedElements)
                    {
                        if (item.Properties.AllowDrag)
                        {
                            draggableList.Add(item);
                        }
                    }
                    this.DoDragDrop(draggableList.ToArray(), DragDropEffects.All);
                }
            }
        }
        /// <summary>
        /// Only affects items added later through ItemAdded events; the items built by the
        /// DataSource setter always follow list order.
        /// </summary>
        public bool UseElementIndex
        {
            get
            {
                return m_useElementIndex;
            }
            set
            {
                m_useElementIndex = value;
            }
        }

        /// <summary>
        /// Draws the image centred 2 pixels below the top and the title from 38 pixels (32 + 6)
        /// down. Example: for bounds 80 wide the image starts 24 pixels in. The focused item wraps
        /// its whole title; other items cut it with an ellipsis.
        /// </summary>
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            Brush bkBrush;
            if (e.Item.Selected)
            {
                bkBrush = MAColorTable.ListViewSelectedBackgroundBrush;
            }
            else
            {
                bkBrush = MAColorTable.WindowBrush;
            }
            e.Graphics.FillRectangle(bkBrush, e.Bounds);
            {
                Image image = null;
                if (!String.IsNullOrEmpty(e.Item.ImageKey))
                {
                    image = UI.Resources.SharedImages.GetImage(UI.Resources.ToolImageSize._32, e.Item.ImageKey);
                }
                if (image != null)
                {
                    e.Graphics.DrawImage(image, e.Bounds.Left + (e.Bounds.Width - 32) / 2, e.Bounds.Top + 2);
                }
            }
            int TextTop = 32 + 6;
            Rectangle textRectangle = new Rectangle(e.Bounds.Left, e.Bounds.Top + TextTop, e.Bounds.Width, e.Bounds.Height - TextTop);
            string text = e.Item.Text;
            TextFormatFlags tff = TextFormatFlags.HorizontalCenter;
            if (e.Item.Focused)
            {
                tff = tff | TextFormatFlags.WordBreak;
            }
            else
            {
                tff = tff | TextFormatFlags.EndEllipsis;
            }
            TextRenderer.DrawText(e.Graphics, text, this.Font, textRectangle, this.ForeColor, tff);
            e.DrawFocusRectangle();
        }
    }
    /// <summary>
    /// Holds two shared image lists, 16x16 and 32x32, that are created once and never given images.
    /// </summary>
    class FakeImageList
    {
        static readonly ImageList s_fakeImageList16;
        static readonly ImageList s_fakeImageList32;
        static FakeImageList()
        {
            s_fakeImageList16 = new ImageList();
            s_fakeImageList16.ImageSize = new Size(16, 16);
            s_fakeImageList32 = new ImageList();
            s_fakeImageList32.ImageSize = new Size(32, 32);
        }

        public static ImageList ImageList16
        {
            get
            {
                return s_fakeImageList16;
            }
        }
        public static ImageList ImageList32
        {
            get
            {
                return s_fakeImageList32;
            }
        }
    }
}
