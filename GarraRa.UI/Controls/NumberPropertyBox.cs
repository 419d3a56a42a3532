using System;
using System.Windows.Forms;
using GarraRa.Media;
using GarraRa.Props;
using GarraRa.UI.Controls.PropertyControls;

namespace GarraRa.UI.Controls
{
    /// <summary>
    /// An property box that contains a numeric up-down control.
    /// </summary>
    public class NumberPropertyBox : PropertyItemControlBase
    {
        #region Constructors
        /// <summary>
        /// Constructs a new instance of the <see cref="NumberPropertyBox"/> class.
        /// </summary>
        /// <param name="propertyType">The property type for the property box.</param>
        /// <param name="width">The width of the property item.</param>
        /// <param name="showLabel">A value indicating whether the name label is shown within the property item.</param>
        public NumberPropertyBox(PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_numericUpDown = new MANumericUpDown();

            m_numericUpDown.Parent = ClientArea;
            m_numericUpDown.DecimalPlaces = propertyType.DecimalPlaces;

            // Set the height of the control to the height of the numeric up-down + the control padding.
            Height = m_numericUpDown.Height + Padding.Vertical;

            m_numericUpDown.Width = ClientArea.Width;
            m_numericUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            m_numericUpDown.ValueChanged += UpDownValueChanged;
            m_numericUpDown.LostFocus += UpDownLostFocus;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            MyDisposable.Dispose(ref m_numericUpDown);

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
            if (m_numericUpDown == null)
                return;

            m_updating = true;

            try
            {
                if (DataSources.Count == 0)
                {
                    m_numericUpDown.ReadOnly = true;
                    m_numericUpDown.Enabled = false;

                    m_numericUpDown.Minimum = 0;
                    m_numericUpDown.Maximum = 0;
                    m_numericUpDown.Value = 0;
                }
                else
                {
                    object min = DataSources.Minimum;
                    object max = DataSources.Maximum;
                    UnitManager manager = UnitManager.GlobalManager;

                    // Convert the min max kUnit values to the display kUnit.
                    m_numericUpDown.Minimum = min != null ? (decimal)manager.ToUiUnit(PropertyType.UnitClass, Convert.ToSingle(min)) : decimal.MinValue;
                    m_numericUpDown.Maximum = max != null ? (decimal)manager.ToUiUnit(PropertyType.UnitClass, Convert.ToSingle(max)) : decimal.MaxValue;

                    object value = DataSources.Value;

                    if (value == MultiValues.Value)
                    {
                        m_numericUpDown.MultiValues = true;

                        value = DataSources.FirstValue;
                    }
                    else
                    {
                        m_numericUpDown.MultiValues = false;
                    }

                    value = DataSources.FirstValue;

                    if (value != null)
                    {
                        // Convert from kUnit -> default -> display.
                        m_numericUpDown.Value = (decimal)manager.ToUiUnit(PropertyType.UnitClass, Convert.ToSingle(value));
                    }

                    m_numericUpDown.ReadOnly = DataSources.CanWrite == false;
                    m_numericUpDown.Enabled = true;
                    m_numericUpDown.Increment = (decimal)PropertyType.DefaultStep;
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
            if (m_numericUpDown.Focused == false)
                ForceUpdate();
        }
        #endregion

        #region Event Handlers
        private void UpDownValueChanged(object sender, IndexedEventArgs e)
        {
            if (m_updating == true)
                return;

            float value = (float)m_numericUpDown.Value;

            // Convert to kUnit then floating point precision -> generic, higher accuracy type -> Property Type
            value = (float)(double)UnitManager.GlobalManager.FromUiUnit(PropertyType.UnitClass, value);

            object floatValue = Convert.ChangeType(value, DataSources.PropertyType.ValueType);
            DataSources.Value = floatValue;

            m_numericUpDown.MultiValues = false;
        }

        private void UpDownLostFocus(object sender, EventArgs e)
        {
            UpdateValue();
        }
        #endregion

        #region Fields
        private MANumericUpDown m_numericUpDown;

        private bool m_updating;

        private bool m_needUpdate;
        #endregion
    }
}
