using System;
using System.Windows.Forms;
using GarraRa.Props;
using GarraRa.UI.Controls.PropertyControls;

namespace GarraRa.UI.Controls
{
    /// <summary>
    /// An property box that contains a combo box for enumeration values.
    /// </summary>
    public class ComboPropertyBox : PropertyItemControlBase
    {
        #region Constructors
        /// <summary>
        /// Constructs a new instance of the <see cref="ComboPropertyBox"/> class.
        /// </summary>
        /// <param name="propertyType">The property type for the property box.</param>
        /// <param name="width">The width of the property item.</param>
        /// <param name="showLabel">A value indicating whether the name label is shown within the property item.</param>
        public ComboPropertyBox(PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_comboBox = new MAComboBox();

            // Set the height of the control to the height of the combobox + the control padding.
            Height = m_comboBox.Height + Padding.Vertical;

            EnumEnumerable enumEnumerable = propertyType.OptionsEnumerable as EnumEnumerable;
            if (enumEnumerable == null)
                m_comboBox.EnumEnumerable = new EnumEnumerable(propertyType.ValueType);
            else
                m_comboBox.EnumEnumerable = enumEnumerable;

            m_comboBox.Parent = ClientArea;
            m_comboBox.Width = ClientArea.Width;
            m_comboBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            m_comboBox.LostFocus += ComboBoxLostFocus;
            m_comboBox.SelectedIndexChanged += ComboBoxSelectedIndexChanged;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (m_comboBox != null)
            {
                m_comboBox.LostFocus -= ComboBoxLostFocus;
                m_comboBox.SelectedIndexChanged -= ComboBoxSelectedIndexChanged;
            }
            MyDisposable.Dispose(ref m_comboBox);

            base.Dispose(disposing);
        }
        #endregion

        #region Overloaded Methods
        /// <summary>
        /// <para>
        /// Called when the sources of the control change. Notifies the control to update its data and view.
        /// </para>
        /// </summary>
        /// <param name="dataSource">The source of the call.</param>
        /// <param name="eventType">The event type.</param>
        protected override void OnDataSourcesChanged(PropertyItem dataSource, ListEventType eventType)
        {
            base.OnDataSourcesChanged(dataSource, eventType);

            if (Updating == true)
            {
                m_needUpdate = true;
                return;
            }

            UpdateValue();
        }

        /// <summary>
        /// Raises the <see cref="PropertyItemControlBase.EndUpdate()"/> event.
        /// </summary>
        public override void EndUpdate()
        {
            base.EndUpdate();

            if (m_needUpdate == true)
            {
                m_needUpdate = false;

                UpdateValue();
            }
        }
        #endregion

        #region UpdateValue
        /// <summary>
        /// <para>
        /// Updates the control with the changed source value.
        /// </para>
        /// </summary>
        private void UpdateValue()
        {
            if (m_comboBox == null)
                return;

            m_updating = true;

            try
            {
                if (DataSources.Count == 0)
                {
                    m_comboBox.Enabled = false;
                    m_comboBox.SelectedItem = null;
                    m_comboBox.SelectedEnum = null;
                }
                else
                {
                    object value = DataSources.Value;

                    if (value == MultiValues.Value)
                    {
                        m_comboBox.MultiValues = true;

                        value = DataSources.FirstValue;
                    }
                    else
                    {
                        m_comboBox.MultiValues = false;
                    }

                    if (value != null)
                        m_comboBox.SelectedEnum = (Enum)Convert.ChangeType(value, PropertyType.ValueType);
                    else
                        m_comboBox.SelectedEnum = null;

                    m_comboBox.Enabled = DataSources.CanWrite;
                }
            }
            finally
            {
                m_updating = false;
            }
        }
        #endregion

        #region Update Methods
        /// <summary>
        /// Forces the control to refresh its value from its source. This occurs regardless of the input focus.
        /// </summary>
        public override void ForceUpdate()
        {
            UpdateValue();
        }

        /// <summary>
        /// Refreshes the value of the control from its source as long as the child control does not(or any child control) have the current input focus. 
        /// </summary>
        public override void SilentUpdate()
        {
            if (m_comboBox.Focused == false)
                ForceUpdate();
        }
        #endregion

        #region Event Handlers
        private void ComboBoxLostFocus(object sender, EventArgs e)
        {
            UpdateValue();
        }

        private void ComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_updating == true)
                return;

            if (DataSources.Count > 0)
            {
                Enum enumValue = m_comboBox.SelectedEnum;
                if (enumValue == null)
                    return;

                object doubleValue = Convert.ChangeType(m_comboBox.SelectedEnum, DataSources.PropertyType.ValueType);
                DataSources.Value = doubleValue;
            }

            m_comboBox.MultiValues = false;
        }
        #endregion

        #region ShowDialog
        /// <summary>
        /// Force the control to display its dialog of interaction.
        /// </summary>
        public override void ShowDialog()
        {
            m_comboBox.DropDown();
        }
        #endregion

        #region Fields
        private MAComboBox m_comboBox;

        private bool m_needUpdate;

        private bool m_updating;
        #endregion
    }
}
