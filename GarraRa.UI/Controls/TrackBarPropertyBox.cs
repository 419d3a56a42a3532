using System;
using System.Windows.Forms;
using GarraRa.Media;
using GarraRa.Props;
using GarraRa.UI.Controls.PropertyControls;

namespace GarraRa.UI.Controls
{
    /// <summary>
    /// An property box that contains a track bar.
    /// </summary>
    public class TrackBarPropertyBox : PropertyItemControlBase
    {
        #region Constructors
        /// <summary>
        /// Constructs a new instance of the <see cref="TrackBarPropertyBox"/> class.
        /// </summary>
        /// <param name="propertyType">The property type for the property box.</param>
        /// <param name="width">The width of the property item.</param>
        /// <param name="showLabel">A value indicating whether the name label is shown within the property item.</param>
        public TrackBarPropertyBox(PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_trackBar = new MATrackBar();
            m_trackBar.DecimalPlaces = propertyType.DecimalPlaces;

            if (propertyType.ValueType.IsEnum == true)
            {
                m_trackBar.ValueEnumType = propertyType.ValueType;
                m_updateMinMax = false;
            }

            m_trackBar.Increment = (decimal)propertyType.DefaultStep;
            m_trackBar.SnapToIncrement = propertyType.ValueType == typeof(int) || propertyType.ValueType.IsEnum;

            m_trackBar.Parent = ClientArea;

            // Set the height of the control to the height of the track bar + the control padding.
            Height = m_trackBar.Height + Padding.Vertical;

            m_trackBar.Width = ClientArea.Width;
            m_trackBar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            m_trackBar.ValueChanged += UpDownValueChanged;
            m_trackBar.LostFocus += UpDownLostFocus;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            MyDisposable.Dispose(ref m_trackBar);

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
            if (m_trackBar == null)
                return;

            m_updating = true;

            try
            {
                if (DataSources.Count == 0)
                {
                    m_trackBar.ReadOnly = true;
                    m_trackBar.Enabled = false;

                    m_trackBar.Minimum = 0;
                    m_trackBar.Maximum = 1;
                    m_trackBar.Value = 0;
                }
                else
                {
                    bool enabled = true;

                    if (true == m_updateMinMax)
                    {
                        object min = DataSources.Minimum;
                        object max = DataSources.Maximum;

                        if (min == null || max == null)
                        {
                            enabled = false;
                            min = 0;
                            max = 100;
                        }

                        m_trackBar.Minimum = Convert.ToDecimal(UnitManager.GlobalManager.ToUiUnit(PropertyType.UnitClass, Convert.ToSingle(min)));
                        m_trackBar.Maximum = Convert.ToDecimal(UnitManager.GlobalManager.ToUiUnit(PropertyType.UnitClass, Convert.ToSingle(max)));
                    }

                    object value = DataSources.Value;

                    if (value == MultiValues.Value)
                    {
                        m_trackBar.MultiValues = true;

                        value = DataSources.FirstValue;
                    }
                    else
                    {
                        m_trackBar.MultiValues = false;
                    }

                    if (value != null)
                    {
                        // Convert from kUnit -> default -> display.
                        if (PropertyType.ValueType.IsEnum)
                            m_trackBar.Value = Convert.ToDecimal(value);
                        else
                            m_trackBar.Value = (decimal)UnitManager.GlobalManager.ToUiUnit(PropertyType.UnitClass, Convert.ToSingle(value));
                    }

                    m_trackBar.ReadOnly = DataSources.CanWrite == false;
                    m_trackBar.Enabled = enabled;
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
            if (m_trackBar.Focused == false)
                ForceUpdate();
        }
        #endregion

        #region Event Handlers
        private void UpDownValueChanged(object sender, EventArgs e)
        {
            if (m_updating == true)
                return;

            if (PropertyType.ValueType.IsEnum)
            {
                DataSources.Value = Enum.ToObject(PropertyType.ValueType, (int)m_trackBar.Value);
            }
            else
            {
                float value = (float)m_trackBar.Value;

                // Convert to kUnit then floating point precision -> generic, higher accuracy type -> Property Type
                value = (float)(double)UnitManager.GlobalManager.FromUiUnit(PropertyType.UnitClass, value);

                object floatValue = Convert.ChangeType(value, DataSources.PropertyType.ValueType);
                DataSources.Value = floatValue;
            }

            m_trackBar.MultiValues = false;
        }

        private void UpDownLostFocus(object sender, EventArgs e)
        {
            UpdateValue();
        }
        #endregion

        #region Fields
        private MATrackBar m_trackBar;

        private bool m_updating;

        private bool m_needUpdate;

        private bool m_updateMinMax = true;
        #endregion
    }
}
