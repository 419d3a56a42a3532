/*
 * Shows one editor control per distinct property type for the items in Properties, stacked
 * top-down in a scrolling panel. Each list change event either adds an item to its type's editor,
 * creating and docking that editor first when needed, or removes it, disposing the editor once its
 * last item is gone. A nesting counter batches layout and editor refreshes, and a global unit
 * change relabels and refreshes all editors.
 */
namespace GarraRa.UI.Controls.PropertyControls
{
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using GarraRa;
    using GarraRa.UI.Controls;
    using GarraRa.UI.Resources;
    using GarraRa.Media;
    using GarraRa.Props;

    public class PropertiesBox : ScrollableControl
    {
        /// <summary>
        /// Nesting depth of BeginUpdate calls; only the steps from 0 to 1 and from 1 to 0 act.
        /// </summary>
        private int m_updating;
        private Dictionary<PropertyType, PropertyItemControlBase> m_controls = new Dictionary<PropertyType, PropertyItemControlBase>();
        private EventList<PropertyItem> m_properties = new EventList<PropertyItem>();

        public PropertiesBox()
        {
            DoubleBuffered = true;
            AutoScroll = true;

            m_properties.Change += PropertiesChange;
            // An event on a static manager keeps this control reachable, so Dispose must
            // unsubscribe.
            UnitManager.GlobalManager.UnitChanged += GlobalManager_UnitChanged;
        }

        protected override void Dispose(bool disposing) 
        {
            UnitManager.GlobalManager.UnitChanged -= GlobalManager_UnitChanged;
            if (m_properties != null)
            {
                m_properties.Change -= PropertiesChange;
                m_properties.Clear();
                m_properties = null;
            }
            base.Dispose(disposing);
        }

        void GlobalManager_UnitChanged(object sender, EventArgs e)
        {
            // Suspends layout while every label and value refreshes, resuming once at the end.
            BeginUpdate();
            foreach (PropertyItemControlBase property in m_controls.Values)
            {
                property.UpdateLabelText();
            }
            ForceUpdate();
            EndUpdate();
        }

        public void ForceUpdate()
        {
            foreach (PropertyItemControlBase property in m_controls.Values)
                property.ForceUpdate();
        }

        public void SilentUpdate()
        {
            foreach (PropertyItemControlBase property in m_controls.Values)
                property.SilentUpdate();
        }

        public void BeginUpdate()
        {
            m_updating++;
            // E.g. a second nested call raises the count to 2 and does nothing else.
            if (m_updating == 1)
            {
                SuspendLayout();

                foreach (PropertyItemControlBase property in m_controls.Values)
                    property.BeginUpdate();
            }
        }

        public void EndUpdate()
        {
            m_updating--;
            if (m_updating < 0)
                throw new Exception("PropertiesBox.EndUpdate() called without BeginUpdate().");

            // Editors end before ResumeLayout, the reverse of the order BeginUpdate used.
            if (m_updating == 0)
            {
                foreach (PropertyItemControlBase property in m_controls.Values)
                    property.EndUpdate();

                ResumeLayout();
            }
        }

        public bool Updating
        {
            get { return m_updating > 0; }
        }

        public IRangeList<PropertyItem> Properties
        {
            get { return m_properties; }
        }

        void PropertiesChange(object sender, ItemEventArgs<PropertyItem> e)
        {
            switch (e.EventType)
            {
                case ListEventType.ItemAdded:
                {
                    PropertyItemControlBase control;
                    // Items of a type already shown share its editor as extra data sources.
                    if (m_controls.ContainsKey(e.Item.PropertyType))
                        control = m_controls[e.Item.PropertyType];
                    else
                    {
                        control = PropertyItemControlBase.CreateControl(e.Item.PropertyType, ClientSize.Width, true);
                        control.Dock = DockStyle.Top;
                        // An editor created mid-batch joins update mode, so the final EndUpdate,
                        // which ends every editor, stays balanced for it.
                        if (Updating)
                            control.BeginUpdate();
                        Controls.Add(control);
                        // BringToFront makes it dock last, so with Top docking it sits below the
                        // existing editors.
                        control.BringToFront();

                        m_controls.Add(e.Item.PropertyType, control);
                    }
                    control.DataSources.Add(e.Item);
                    break;
                }
                
                case ListEventType.ItemRemoved:
                {
                    // Removing an item whose type has no editor does nothing.
                    if (m_controls.ContainsKey(e.Item.PropertyType))
                    {
                        var control = m_controls[e.Item.PropertyType];
                        control.DataSources.Remove(e.Item);
                        // E.g. with two items of one type, the editor survives the first removal
                        // and is disposed after the second.
                        if (control.DataSources.Count == 0)
                        {
                            m_controls.Remove(e.Item.PropertyType);
                            control.Parent = null;
                            control.Dispose();
                        }
                    }
                    break;
                }
            }
        }

        public int ItemsHeight
        {
            get
            {
                // Largest child bottom edge, 0 with no children; e.g. bottoms of 40 and 95 give
                // 95.
                int bottom = 0;
                foreach (Control control in Controls)
                {
                    if (control.Bottom > bottom)
                        bottom = control.Bottom;
                }
                return bottom;
            }
        }
    }
}
