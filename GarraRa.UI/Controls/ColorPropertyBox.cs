using System;
using System.Drawing;
using System.Windows.Forms;
using GarraRa.Props;
using GarraRa.UI.Controls.PropertyControls;

namespace GarraRa.UI.Controls
{
    /// <summary>
    /// An property box that contains a color selector.
    /// </summary>
    public class ColorPropertyBox : PropertyItemControlBase
    {
        #region Constructors
        /// <summary>
        /// Constructs a new instance of the <see cref="ColorPropertyBox"/> class.
        /// </summary>
        /// <param name="propertyType">The property type for the property box.</param>
        /// <param name="width">The width of the property item.</param>
        /// <param name="showLabel">A value indicating whether the name label is shown within the property item.</param>
        public ColorPropertyBox(PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_colorSelector = new MAColorSelectorPlus();

            // Set the height of the control to the height of the color selector + the control padding.
            Height = m_colorSelector.Height + Padding.Vertical;

            m_colorSelector.Parent = ClientArea;
            m_colorSelector.Width = ClientArea.Width;
            m_colorSelector.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            m_colorSelector.LostFocus += ColorSelectorLostFocus;
            m_colorSelector.SelectedValueChanged += SelectedValueChanged;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            MyDisposable.Dispose(ref m_colorSelector);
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
            if (m_colorSelector == null)
                return;

            m_updating = true;

            try
            {
                bool multiValues;
                bool enabled;
                bool readOnly;
                Color value;

                if (DataSources.Count == 0)
                {
                    multiValues = false;
                    enabled = false;
                    readOnly = false;
                    value = MAColorTable.EditControlBackgroundColor;
                }
                else
                {
                    object boxedValue = DataSources.Value;

                    if (boxedValue == MultiValues.Value)
                    {
                        multiValues = true;

                        boxedValue = DataSources.FirstValue;
                    }
                    else
                    {
                        multiValues = false;
                    }

                    {
                        if (boxedValue != null)
                            value = (Color)Convert.ChangeType(boxedValue, typeof(Color));
                        else
                            value = Color.White;
                    }

                    enabled = true;
                    readOnly = !DataSources.CanWrite;
                }

                if (enabled != m_colorSelector.Enabled)
                    m_colorSelector.Enabled = enabled;

                if (multiValues != m_colorSelector.MultiValues)
                    m_colorSelector.MultiValues = multiValues;

                if (readOnly != m_colorSelector.ReadOnly)
                    m_colorSelector.ReadOnly = readOnly;

                if (value != m_colorSelector.SelectedColor)
                    m_colorSelector.SelectedColor = value;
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
            if (m_colorSelector.Focused == false)
                ForceUpdate();
        }
        #endregion

        #region Event Handlers
        private void ColorSelectorLostFocus(object sender, EventArgs e)
        {
            UpdateValue();
        }

        private void SelectedValueChanged(object sender, EventArgs e)
        {
            if (m_updating == true)
                return;

            object value = Convert.ChangeType(m_colorSelector.SelectedColor, DataSources.PropertyType.ValueType);
            DataSources.Value = value;

            m_colorSelector.MultiValues = false;
        }
        #endregion

        #region ShowDialog
        /// <summary>
        /// Force the control to display its dialog of interaction.
        /// </summary>
        public override void ShowDialog()
        {
            m_colorSelector.ShowDialog();
        }
        #endregion

        #region Fields
        private MAColorSelectorPlus m_colorSelector;

        private bool m_needUpdate;

        private bool m_updating;
        #endregion
    }
}
