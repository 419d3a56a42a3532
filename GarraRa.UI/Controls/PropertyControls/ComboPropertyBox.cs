/*
 * Edits an enum-typed property through a drop-down. The factory chooses it for any enum ValueType.
 * Changes to the data sources flow through UpdateValue into the combo box, and that refresh is
 * deferred to EndUpdate while a batch update is running. The user's choice flows back through the
 * SelectedIndexChanged handler, which converts it to the property's type and writes it to
 * DataSources.Value. The m_updating flag keeps these two directions from feeding each other. When
 * the sources hold differing values, the combo shows the first one and is flagged as multi-valued
 * until the user picks a value.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using GarraRa.Props;

namespace GarraRa.UI.Controls.PropertyControls
{
    /// <summary>
    /// Property box with label and combo box.
    /// </summary>
    public class ComboPropertyBox : PropertyItemControlBase
    {
        private MAComboBox m_comboBox;
        /// <summary>
        /// Set when the sources change during a batch update; EndUpdate uses it to refresh once at
        /// the end.
        /// </summary>
        private bool m_needUpdate;
        /// <summary>
        /// True while UpdateValue writes to the combo, so the SelectedIndexChanged events it raises
        /// are not written back.
        /// </summary>
        private bool m_updating;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboPropertyBox"/> class.
        /// </summary>
        public ComboPropertyBox(PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_comboBox = new MAComboBox();
            // The control is exactly one combo box tall plus its vertical padding.
            this.Height = m_comboBox.Height + Padding.Vertical;

            // If a enum enumerable has been passed ie(ColourEnumerable)
            // use that instead of creating a generic one
            var enumEnum = propertyType.OptionsEnumerable as EnumEnumerable;
            // Uses OptionsEnumerable when it is an EnumEnumerable. Any other type, or null, yields
            // one built from ValueType.
            if (enumEnum == null)
            {
                m_comboBox.EnumEnumerable = new EnumEnumerable(propertyType.ValueType);
            }
            else
            {
                m_comboBox.EnumEnumerable = enumEnum;
            }

            // Parent
            m_comboBox.Parent = ClientArea;
            m_comboBox.Width = ClientArea.Width;

            // Anchored on all four sides so the combo stretches with the client area.
            m_comboBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            m_comboBox.LostFocus += new EventHandler(ComboBoxLostFocus);
            m_comboBox.SelectedIndexChanged += new EventHandler(ComboBoxSelectedIndexChanged);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Handlers are removed before the combo box is disposed; the null check covers a field
            // that is already null.
            if (m_comboBox != null)
            {
                m_comboBox.LostFocus -= new EventHandler(ComboBoxLostFocus);
                m_comboBox.SelectedIndexChanged -= new EventHandler(ComboBoxSelectedIndexChanged);
            }

            GarraRa.MyDisposable.Dispose(ref m_comboBox);

            base.Dispose(disposing);
        }

        /// <summary>
        /// Called when [data sources changed].
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        /// <param name="eventType">Type of the event.</param>
        protected override void OnDataSourcesChanged(PropertyItem dataSource, ListEventType eventType)
        {
            base.OnDataSourcesChanged(dataSource, eventType);

            // During a batch update, any number of changes produce a single refresh in EndUpdate.
            if (Updating)
            {
                m_needUpdate = true;
            }
            else
            {
                UpdateValue();
            }
        }

        /// <summary>
        /// Ends the update and applies any pending value update.
        /// </summary>
        public override void EndUpdate()
        {
            base.EndUpdate();

            if (m_needUpdate)
            {
                // The flag is cleared before refreshing.
                m_needUpdate = false;
                UpdateValue();
            }
        }
        
        /// <summary>
        /// Updates the value.
        /// </summary>
        private void UpdateValue()
        {
            if (m_comboBox == null)
            {
                return;
            }

            m_updating = true;

            try
            {
                // With no sources the combo is disabled and cleared. The finally block still
                // resets m_updating on this early return.
                if (DataSources.Count == 0)
                {
                    m_comboBox.Enabled = false;
                    m_comboBox.SelectedItem = null;
                    m_comboBox.SelectedEnum = null;
                    return;
                }

                object dataValue = DataSources.Value;
                // The shared MultiValues.Value marker is compared by reference. If two selected
                // items hold different values, the first item's value is shown and the combo is
                // marked multi-valued.
                if (dataValue == MultiValues.Value)
                {
                    m_comboBox.MultiValues = true;
                    dataValue = DataSources.FirstValue;
                }
                else
                {
                    m_comboBox.MultiValues = false;
                }
                
                if (dataValue != null)
                {
                    // The stored value is converted to the property's ValueType before it is shown
                    // as SelectedEnum.
                    m_comboBox.SelectedEnum = (Enum)Convert.ChangeType(dataValue, PropertyType.ValueType);
                }
                else
                {
                    m_comboBox.SelectedEnum = null;
                }

                // The combo is editable only when the sources can be written.
                m_comboBox.Enabled = DataSources.CanWrite;
            }
            finally
            {
                m_updating = false;
            }
        }

        /// <summary>
        /// Forces the control to update itself.
        /// </summary>
        public override void ForceUpdate()
        {
            UpdateValue();
        }

        /// <summary>
        /// Sets the data sources to the values from the control, forcing them to be set again.
        /// </summary>
        /// <returns>True if set, false otherwise</returns>
        public override bool ForceSet()
        {
            // Writes the current selection back by calling the handler directly. Returns true even
            // when nothing is written because there are no sources or no selection.
            ComboBoxSelectedIndexChanged(null, null);

            return true;
        }

        /// <summary>
        /// Updates the control without triggering any updates.
        /// </summary>
        public override void SilentUpdate()
        {
            // Skipped while the combo has focus, so a choice in progress is not overwritten.
            if (!m_comboBox.Focused)
            {
                ForceUpdate();
            }
        }
 
        /// <summary>
        /// Handles the LostFocus event of the m_comboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void ComboBoxLostFocus(object sender, EventArgs e)
        {
            // Re-reads the sources so the display matches what they hold. For example, the
            // multi-value mark comes back if no choice was written.
            UpdateValue();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void ComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores changes caused by UpdateValue itself.
            if (m_updating)
            {
                return;
            }

            if (DataSources.Count > 0)
            {
                Enum selectedEnum = m_comboBox.SelectedEnum;

                // A null selection writes nothing and leaves the multi-value mark unchanged.
                if (selectedEnum == null)
                {
                    return;
                }

                object value = Convert.ChangeType(m_comboBox.SelectedEnum, DataSources.PropertyType.ValueType);

                DataSources.Value = value;
            }

            // The multi-value mark is cleared after a write, and also when there are no sources.
            m_comboBox.MultiValues = false;
        }

        /// <summary>
        /// Drops down the combo box to edit the property.
        /// </summary>
        public override void ShowDialog()
        {
            // For this control, editing opens the drop-down list instead of a separate dialog.
            m_comboBox.DropDown();
        }


        /// <summary>
        /// Factory for creating ComboPropertyBox controls.
        /// </summary>
        public class Factory : PropertyItemControlBase.PropertyItemFactory
        {
            /// <summary>
            /// Determines whether this factory can handle the specified datasource.
            /// </summary>
            /// <param name="propertyType">The property type.</param>
            /// <returns>
            /// 	<c>true</c> if this instance can handle the specified data source; otherwise, <c>false</c>.
            /// </returns>
            public override bool CanHandle(PropertyType propertyType)
            {
                // Accepts every enum type, including flags enums.
                return propertyType.ValueType.IsEnum;
            }

            /// <summary>
            /// Creates the control.
            /// </summary>
            /// <param name="propertyType">The property type.</param>
            /// <param name="width">The width.</param>
            /// <param name="showLabel">if set to <c>true</c> [show label].</param>
            /// <returns></returns>
            public override PropertyItemControlBase CreateControl(PropertyType propertyType, int width, bool showLabel)
            {
                return new ComboPropertyBox(propertyType, width, showLabel);
            }
        }
    }
}
