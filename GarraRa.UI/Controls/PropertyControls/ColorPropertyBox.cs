/*
 * Edits a Color property through an MAColorSelectorPlus that fills the control's client area. The
 * nested Factory produces this control for any property whose value type is Color. Changes in the
 * data sources are pushed into the selector by UpdateValue; while the base control is updating,
 * they are only flagged and applied in EndUpdate. A user's pick travels back through
 * SelectedValueChanged into DataSources.Value, except while m_updating shows the change came from
 * UpdateValue itself.
 */
namespace GarraRa.UI.Controls.PropertyControls
{
    public class ColorPropertyBox : PropertyItemControlBase
    {
        public class Factory : PropertyItemControlBase.PropertyItemFactory
        {
            public override bool CanHandle(GarraRa.Props.PropertyType propertyType)
            {
                return propertyType.ValueType == typeof(System.Drawing.Color);
            }

            public override GarraRa.UI.Controls.PropertyControls.PropertyItemControlBase CreateControl(GarraRa.Props.PropertyType propertyType, int width, bool showLabel)
            {
                return new ColorPropertyBox(propertyType, width, showLabel);
            }
        }

        private MAColorSelectorPlus m_colorSelector;
        /// <summary>
        /// Set when the data changed during an update; EndUpdate then refreshes once.
        /// </summary>
        private bool m_needUpdate;
        /// <summary>
        /// True while UpdateValue writes to the selector, so the selector's change events are not
        /// written back to the data sources.
        /// </summary>
        private bool m_updating;

        public ColorPropertyBox(GarraRa.Props.PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_colorSelector = new MAColorSelectorPlus();
            // The control is sized to the selector plus vertical padding, and the anchors keep the
            // selector filling the client area on resize.
            Height = m_colorSelector.Height + Padding.Vertical;
            m_colorSelector.Parent = ClientArea;
            m_colorSelector.Width = ClientArea.Width;
            m_colorSelector.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            m_colorSelector.LostFocus += new System.EventHandler(ColorSelectorLostFocus);
            m_colorSelector.SelectedValueChanged += new System.EventHandler(SelectedValueChanged);
        }

        protected override void Dispose(bool disposing)
        {
            GarraRa.MyDisposable.Dispose<MAColorSelectorPlus>(ref m_colorSelector);
            base.Dispose(disposing);
        }

        protected override void OnDataSourcesChanged(GarraRa.Props.PropertyItem dataSource, GarraRa.ListEventType eventType)
        {
            base.OnDataSourcesChanged(dataSource, eventType);
            if (Updating)
            {
                m_needUpdate = true;
            }
            else
            {
                UpdateValue();
            }
        }

        public override void EndUpdate()
        {
            base.EndUpdate();
            if (m_needUpdate)
            {
                m_needUpdate = false;
                UpdateValue();
            }
        }

        /// <summary>
        /// With no data sources the selector is disabled and shows the edit-background colour. With
        /// several differing values it shows the first value and sets MultiValues. A null value
        /// shows as White. Each selector property is assigned only when it differs.
        /// </summary>
        private void UpdateValue()
        {
            if (m_colorSelector == null)
            {
                return;
            }
            m_updating = true;
            try
            {
                bool multiValues;
                bool enabled;
                bool readOnly;
                System.Drawing.Color fc;
                if (((GarraRa.EventList<GarraRa.Props.PropertyItem>)DataSources).Count == 0)
                {
                    multiValues = false;
                    enabled = false;
                    readOnly = false;
                    fc = MAColorTable.EditControlBackgroundColor;
                }
                else
                {
                    object value = DataSources.Value;
                    if (value == GarraRa.Props.MultiValues.Value)
                    {
                        multiValues = true;
                        value = DataSources.FirstValue;
                    }
                    else
                    {
                        multiValues = false;
                    }
                    if (value != null)
                    {
                        fc = (System.Drawing.Color)System.Convert.ChangeType(value, typeof(System.Drawing.Color));
                    }
                    else
                    {
                        fc = System.Drawing.Color.White;
                    }
                    enabled = true;
                    readOnly = !DataSources.CanWrite;
                }
                if (enabled != m_colorSelector.Enabled)
                {
                    m_colorSelector.Enabled = enabled;
                }
                if (multiValues != m_colorSelector.MultiValues)
                {
                    m_colorSelector.MultiValues = multiValues;
                }
                if (readOnly != m_colorSelector.ReadOnly)
                {
                    m_colorSelector.ReadOnly = readOnly;
                }
                if (fc != m_colorSelector.SelectedColor)
                {
                    m_colorSelector.SelectedColor = fc;
                }
            }
            finally
            {
                m_updating = false;
            }
        }

        public override void ForceUpdate()
        {
            UpdateValue();
        }

        /// <summary>
        /// Skips the refresh while the selector has focus, so a colour the user is picking is not
        /// overwritten.
        /// </summary>
        public override void SilentUpdate()
        {
            if (!m_colorSelector.Focused)
            {
                ForceUpdate();
            }
        }

        /// <summary>
        /// Writes the selector's current colour to the data sources even if it has not changed,
        /// unless an UpdateValue is in progress.
        /// </summary>
        public override bool ForceSet()
        {
            SelectedValueChanged(null, null);
            return true;
        }

        /// <summary>
        /// Losing focus re-reads the data sources, dropping any state the write did not carry.
        /// </summary>
        private void ColorSelectorLostFocus(object sender, System.EventArgs e)
        {
            UpdateValue();
        }

        private void SelectedValueChanged(object sender, System.EventArgs e)
        {
            if (!m_updating)
            {
                // The colour is converted to the property's declared value type before it is
                // stored.
                object value = System.Convert.ChangeType(m_colorSelector.SelectedColor, DataSources.PropertyType.ValueType);
                DataSources.Value = value;
                // After one value is written to every source they all agree, so the mixed-value
                // display is cleared.
                m_colorSelector.MultiValues = false;
            }
        }

        public override void ShowDialog()
        {
            m_colorSelector.ShowDialog();
        }
    }
}
