/*
 * Displays the properties of one or more elements in a docked PropertiesBox and keeps that view in
 * step with the elements. ShowData is the single entry point: it drops the event subscriptions on
 * the previous elements, subscribes to each new element's Properties list, and merges all of their
 * properties into the box. Change notifications from any thread are marshalled to the UI thread
 * and coalesced by a 50 ms timer into one SilentUpdate. The first element of each explicit display
 * can be recorded in an ElementHistory, which GoBack and GoNext replay without adding new entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GarraRa.Props;
using GarraRa.UI.Controls.PropertyControls;
using GarraRa.UI.Dialogs;
using GarraRa.UI.Resources;

namespace GarraRa.UI.Controls
{
    public class ElementPropertyBox : Control, IHistoryWindow
    {
        /// <summary>
        /// Elements whose Properties events are currently subscribed; ShowData and
        /// ClearCurrentElements keep this list and those subscriptions in step.
        /// </summary>
        private List<IElement> m_currentElements = new List<IElement>();
        private EventHandler m_elementBeforeDispose;
        private EventHandler m_elementChanged;
        private ElementHistory m_history;
        private Timer m_timer;

        private PropertiesBox m_propertyBox;

        public ElementPropertyBox()
        {
            // Delegates are cached so that the same instances are used when subscribing,
            // unsubscribing and re-invoking on the UI thread.
            m_elementBeforeDispose = ElementBeforeDispose;
            m_elementChanged = ElementChanged;
            m_history = new ElementHistory();

            m_propertyBox = new PropertiesBox();
            m_propertyBox.Parent = this;
            m_propertyBox.Dock = DockStyle.Fill;

            m_timer = new Timer();
            // A change starts the timer, and the refresh runs on its first tick, roughly 50 ms
            // later, so a burst of changes causes one refresh.
            m_timer.Interval = 50;
            m_timer.Tick += TimerTick;
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribe first so element events can no longer reach this control while its parts
            // are being disposed.
            ClearCurrentElements();
            MyDisposable.Dispose(ref m_timer);
            MyDisposable.Dispose(ref m_history);
            MyDisposable.Dispose(ref m_propertyBox);
            base.Dispose(disposing);
        }

        private void ClearCurrentElements()
        {
            foreach (var element in m_currentElements)
            {
                element.Properties.ItemChanged -= m_elementChanged;
                element.Properties.BeforeDispose -= m_elementBeforeDispose;
            }
            m_currentElements.Clear();
        }

        private void ElementBeforeDispose(object sender, EventArgs e)
        {
            // The element may be disposed from another thread; Invoke re-enters this handler on
            // the UI thread and waits for it.
            if (InvokeRequired)
            {
                Invoke(m_elementBeforeDispose, sender, e);
                return;
            }
            // Clears the whole display and every subscription, not only those of the disposing
            // element, and leaves history unchanged.
            ShowData(null, false);
        }

        public void ForceUpdate()
        {
            // A copy is needed because ShowData begins by emptying m_currentElements; passing the
            // list itself would display nothing.
            var elements = m_currentElements.ToArray();
            ShowData(elements, false);
        }

        public void ShowData(ICollection<IElement> elements, bool updateHistory)
        {
            // Runs before the null checks, so an early return still leaves no element subscribed.
            ClearCurrentElements();
            if (m_propertyBox == null)
                return;

            if (m_propertyBox.Properties == null)
                return;
            IElement firstElement = null;
            if (elements == null || elements.Count == 0)
            {
                m_propertyBox.BeginUpdate();
                m_propertyBox.Properties.Clear();
                m_propertyBox.EndUpdate();
            }
            else
            {
                m_propertyBox.BeginUpdate();
                m_propertyBox.Properties.Clear();
                foreach (IElement element in elements)
                {
                    var properties = element.Properties;
                    // A duplicate element is subscribed and listed once per occurrence, and
                    // ClearCurrentElements removes one subscription per entry, so the two stay
                    // balanced.
                    properties.ItemChanged += m_elementChanged;
                    properties.BeforeDispose += m_elementBeforeDispose;
                    m_currentElements.Add(element);
                    if (firstElement == null)
                        firstElement = element;
                    // Properties of every element are appended into one list; only the first
                    // element is recorded in history.
                    m_propertyBox.Properties.AddRange(properties);
                }
                m_propertyBox.EndUpdate();
            }
            if (updateHistory && firstElement != null)
            {
                m_history.AddCurrent(firstElement);
            }
        }

        public ICollection<IElement> GetCurrentElements()
        {
            // A read-only wrapper over the live list, so it reflects later ShowData calls.
            return m_currentElements.AsReadOnly();
        }

        private void ElementChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(m_elementChanged, sender, e);
                return;
            }
            EnableSilentUpdate();
        }

        private void EnableSilentUpdate()
        {
            if (m_timer == null)
                return;
            // An already running timer is not restarted, so the refresh happens about 50 ms after
            // the first change in a burst rather than after the last.
            if (!m_timer.Enabled)
            {
                m_timer.Enabled = true;
            }
        }

        private void DisableSilentUpdate()
        {
            if (m_timer == null)
                return;
            m_timer.Enabled = false;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Stopped before the refresh so each tick refreshes once; a change raised during
            // SilentUpdate starts the timer again.
            DisableSilentUpdate();
            m_propertyBox.SilentUpdate();
        }


        public bool CanGoBack
        {
            get { return m_history != null && m_history.HasPrevious; }
        }

        public bool CanGoNext
        {
            get { return m_history != null && m_history.HasNext; }
        }

        public void GoBack()
        {
            if (m_history != null)
            {
                var element = m_history.GoBack();
                if (element != null)
                {
                    // updateHistory is false so that moving through history does not add entries
                    // to it.
                    ShowData(new IElement[] {element}, false);
                }
            }
        }

        public void GoNext()
        {
            if (m_history != null)
            {
                var element = m_history.GoNext();
                if (element != null)
                {
                    ShowData(new IElement[] {element}, false);
                }
            }
        }

        public int ItemsHeight
        {
            get { return m_propertyBox.ItemsHeight; }
        }
    }
}
