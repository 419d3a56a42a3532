using System;
using System.Windows.Forms;
using GarraRa.Props;
using GarraRa.UI.Controls.PropertyControls;

namespace GarraRa.UI.Controls
{
    /// <summary>
    /// An property box that contains a check box.
    /// </summary>
    public class CheckBoxPropertyBox : PropertyItemControlBase
    {
        #region Constructors
        /// <summary>
        /// Constructs a new instance of the <see cref="CheckBoxPropertyBox"/> class.
        /// </summary>
        /// <param name="propertyType">The property type for the property box.</param>
        /// <param name="width">The width of the property item.</param>
        /// <param name="showLabel">A value indicating whether the name label is shown within the property item.</param>
        public CheckBoxPropertyBox(PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_checkBox = new CheckBox();

            m_checkBox.Parent = ClientArea;

            m_checkBox.CheckStateChanged += CheckStateChanged;
            m_checkBox.LostFocus += SubControlLostFocus;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            MyDisposable.Dispose(ref m_checkBox);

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
            if (m_checkBox == null)
                return;

            m_updating = true;

            try
            {
                if (DataSources.Count == 0)
                {
                    if (m_checkBox.Enabled == true)
                        m_checkBox.Enabled = false;
                    if (m_checkBox.Checked == true)
                        m_checkBox.Checked = false;
                }
                else
                {
                    object boxedValue = DataSources.Value;

                    if (boxedValue == MultiValues.Value)
                    {
                        if (m_checkBox.CheckState != CheckState.Indeterminate)
                            m_checkBox.CheckState = CheckState.Indeterminate;
                    }
                    else
                    {
                        bool value = Convert.ToBoolean(DataSources.FirstValue);

                        if (value != m_checkBox.Checked || m_checkBox.CheckState == CheckState.Indeterminate)
                            m_checkBox.CheckState = value ? CheckState.Checked : CheckState.Unchecked;
                    }

                    bool enabled = DataSources.CanWrite;
                    if (enabled != m_checkBox.Enabled)
                        m_checkBox.Enabled = enabled;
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
            if (m_checkBox.Focused == false)
                ForceUpdate();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the check box control used by this property box.
        /// </summary>
        public CheckBox CheckBox
        {
            get { return m_checkBox; }
        }
        #endregion

        #region Event Handlers
        private void CheckStateChanged(object sender, EventArgs e)
        {
            if (m_updating == true)
                return;

            object boxedValue = Convert.ChangeType(m_checkBox.Checked, DataSources.PropertyType.ValueType);

            DataSources.Value = boxedValue;
        }

        private void SubControlLostFocus(object sender, EventArgs e)
        {
            UpdateValue();
        }
        #endregion

        #region Fields
        private CheckBox m_checkBox;

        private bool m_updating;

        private bool m_needUpdate;
        #endregion
    }
}
