/*
 * Edits an int or float property of one or more elements through a single numeric up-down field,
 * showing values in the UI unit of the property's unit class. Data-source changes reach
 * UpdateValue through OnDataSourcesChanged, or are deferred while Updating and replayed once by
 * EndUpdate. UpdateValue copies limits, value, mixed-value state and write access into the field.
 * User edits come back through UpDownValueChanged, which converts from the UI unit and assigns
 * DataSources.Value. The m_updating flag keeps UpdateValue's own writes to the field from being
 * sent back as edits, and losing focus re-reads the data sources.
 */
using System;
using System.Windows.Forms;

using GarraRa;
using GarraRa.Sys;
using GarraRa.UI.Properties;
using GarraRa.Props;
using GarraRa.Media;

using GarraRa.UI.Controls;

namespace GarraRa.UI.Controls.PropertyControls
{
    public class NumberPropertyBox : PropertyItemControlBase
    {
        /// <summary>
        /// UpdateValue returns early while this is null, so a refresh arriving then does nothing.
        /// </summary>
        private MANumericUpDown m_numericUpDown = null;

        /// <summary>
        /// True only while UpdateValue runs, so that ValueChanged events raised by its own writes
        /// are ignored by UpDownValueChanged.
        /// </summary>
        private bool m_updating = false;
        /// <summary>
        /// Records that a data-source change arrived between BeginUpdate and EndUpdate, so
        /// EndUpdate runs one refresh instead of one per change.
        /// </summary>
        private bool m_needUpdate;

        public NumberPropertyBox(PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_numericUpDown = new MANumericUpDown();

            m_numericUpDown.Parent = ClientArea;
            m_numericUpDown.DecimalPlaces = propertyType.DecimalPlaces;

            // The height is the field's height plus the base's padding of 2 on each side, so a
            // field 20 tall gives 24.
            this.Height = m_numericUpDown.Height + Padding.Vertical;

            m_numericUpDown.Width = ClientArea.Width;
            m_numericUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            m_numericUpDown.ValueChanged += UpDownValueChanged;
            // When focus leaves the field, it is reloaded from the data sources.
            m_numericUpDown.LostFocus += UpDownLostFocus;
        }

        protected override void Dispose(bool disposing)
        {
            MyDisposable.Dispose(ref m_numericUpDown);

            base.Dispose(disposing);
        }

        protected override void OnDataSourcesChanged(PropertyItem dataSource, ListEventType eventType)
        {
            base.OnDataSourcesChanged(dataSource, eventType);

            // While the owner batches changes, only mark that a refresh is due.
            if (this.Updating)
            {
                m_needUpdate = true;
                return;
            }

            UpdateValue();
        }

        public override void EndUpdate()
        {
            base.EndUpdate();

            // Replays a single refresh for all changes deferred by OnDataSourcesChanged.
            if (m_needUpdate)
            {
                m_needUpdate = false;
                UpdateValue();
            }
        }

        private void UpdateValue()
        {
            if (m_numericUpDown == null)
            {
                return;
            }

            m_updating = true;

            try
            {
                // With no data sources, the field is disabled, read-only and pinned to 0 on a 0..0
                // range.
                if (this.DataSources.Count == 0)
                {
                    m_numericUpDown.ReadOnly = true;
                    m_numericUpDown.Enabled = false;
                    m_numericUpDown.Minimum = 0;
                    m_numericUpDown.Maximum = 0;
                    m_numericUpDown.Value = 0;
                }
                else
                {
                    object mini = DataSources.Minimum;
                    object maxi = DataSources.Maximum;

                    // A null limit leaves that side open at decimal.MinValue or MaxValue;
                    // otherwise the limit is converted to the UI unit, like the value below.
                    m_numericUpDown.Minimum = mini == null ? decimal.MinValue : (decimal)UnitManager.GlobalManager.ToUiUnit(PropertyType.UnitClass, Convert.ToSingle(mini));
                    m_numericUpDown.Maximum = maxi == null ? decimal.MaxValue : (decimal)UnitManager.GlobalManager.ToUiUnit(PropertyType.UnitClass, Convert.ToSingle(maxi));

                    object val = DataSources.Value;

                    // When the sources disagree, DataSources.Value is the MultiValues.Value
                    // marker; the field then flags mixed values and shows the first source's
                    // value.
                    if (val == MultiValues.Value)
                    {
                        m_numericUpDown.MultiValues = true;
                        val = DataSources.FirstValue;
                    }
                    else
                    {
                        m_numericUpDown.MultiValues = false;
                    }

                    val = DataSources.FirstValue;

                    // A null first value leaves the previously shown number in place.
                    if (val != null)
                    {
                        m_numericUpDown.Value = (decimal)UnitManager.GlobalManager.ToUiUnit(PropertyType.UnitClass, Convert.ToSingle(val));
                    }

                    m_numericUpDown.ReadOnly = !DataSources.CanWrite;
                    m_numericUpDown.Enabled = true;
                    // The step is applied as is, without unit conversion.
                    m_numericUpDown.Increment = (decimal)this.PropertyType.DefaultStep;
                }
            }
            finally
            {
                // Cleared in finally so that a failed conversion above does not leave user edits
                // ignored.
                m_updating = false;
            }
        }

        public override void ForceUpdate()
        {
            UpdateValue();
        }

        public override void SilentUpdate()
        {
            // While the user is in the field, background refreshes are skipped so typing is not
            // overwritten.
            if (m_numericUpDown.Focused)
            {
                return;
            }

            ForceUpdate();
        }

        private void UpDownValueChanged(object sender, IndexedEventArgs e)
        {
            if (m_updating)
            {
                return;
            }

            // Converts back through UI unit, then stored unit, then the property's value type; for
            // an int property, 2.6 becomes 3 through Convert.ChangeType's rounding when the unit
            // conversion leaves it unchanged.
            float newval = (float)m_numericUpDown.Value;

            newval = UnitManager.GlobalManager.FromUiUnit(PropertyType.UnitClass, newval);
            object val = Convert.ChangeType(newval, DataSources.PropertyType.ValueType);
            DataSources.Value = val;

            // The edit was written through DataSources as one value, so the mixed-value flag is
            // cleared.
            m_numericUpDown.MultiValues = false;
        }

        private void UpDownLostFocus(object sender, EventArgs e)
        {
            UpdateValue();
        }

        public class Factory : PropertyItemFactory
        {
            public override bool CanHandle(PropertyType propertyType)
            {
                Type type = propertyType.ValueType;

                // Only int and float; a track-bar-hinted property of these types goes to
                // TrackBarPropertyBox, whose factory has the higher Priority.
                return type == typeof(int) || type == typeof(float);
            }

            public override PropertyItemControlBase CreateControl(PropertyType propertyType, int width, bool showLabel)
            {
                return new NumberPropertyBox(propertyType, width, showLabel);
            }
        }
    }
}
