/*
 * Edits an int, float or enum property through a track bar when its property type carries the
 * TrackBar UI hint; the factory's Priority of 100 puts it ahead of default-priority factories for
 * the same types. Data-source changes run UpdateValue at once or, between BeginUpdate and
 * EndUpdate, once at EndUpdate. UpdateValue loads range, value, mixed-value flag and write access
 * into the bar. The bar's ValueChanged writes back through UpDownValueChanged, while m_updating
 * keeps the bar's own reloads from being written back. Enum properties skip unit conversion and
 * numeric limits and use the enum type for the bar's values.
 */
using System;
using System.Windows.Forms;

using GarraRa.Props;
using GarraRa.Media;

namespace GarraRa.UI.Controls.PropertyControls
{
    public class TrackBarPropertyBox : PropertyItemControlBase
    {
        #region Factory
        public new class Factory : PropertyItemControlBase.PropertyItemFactory
        {
            #region Overrides of PropertyItemFactory

            /// <summary>
            /// Above the default of 0, so CreateControl picks this factory over NumberPropertyBox's
            /// for properties both can handle.
            /// </summary>
            public override int Priority
            {

                get { return 100; }
            }

            public override bool CanHandle(PropertyType propertyType)
            {
                var t = propertyType.ValueType;
                // Needs both the TrackBar hint and an int, float or enum value type; an int or
                // float without the hint falls to NumberPropertyBox.
                return propertyType.UiHint == PropertyTypeUIHint.TrackBar
                    && (t == typeof (int) || t == typeof(float) || t.IsEnum);
            }

            public override PropertyItemControlBase CreateControl(PropertyType propertyType, int width, bool showLabel)
            {
                return new TrackBarPropertyBox(propertyType, width, showLabel);
            }

            #endregion Overrides of PropertyItemFactory
        }

        #endregion Factory

        #region m_trackBar Variables

        private MATrackBar m_trackBar;
        #endregion m_trackBar Variables

        #region TrackBarPropertyBox Constructor
        //*****************************************************************************
        // TrackBarPropertyBox.TrackBarPropertyBox
        //
        //*****************************************************************************
        public TrackBarPropertyBox(PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_trackBar = new MATrackBar();
            m_trackBar.DecimalPlaces = propertyType.DecimalPlaces;
            // Field initializers run before this body, so clearing m_updateMinMax here overrides
            // its true default; enum bars never read numeric limits from the data sources.
            if (propertyType.ValueType.IsEnum)
            {
                m_trackBar.ValueEnumType = propertyType.ValueType;
                m_updateMinMax = false;
            }
            // The step is taken as is, without unit conversion.
            m_trackBar.Increment = (decimal)propertyType.DefaultStep;
            // Int and enum bars snap to the step, while float bars move freely.
            m_trackBar.SnapToIncrement = (propertyType.ValueType == typeof(int)) || (propertyType.ValueType.IsEnum);
            m_trackBar.Parent = this.ClientArea;
            // The height is the bar's height plus the base's padding of 2 on each side.
            this.Height = m_trackBar.Height + this.Padding.Vertical;
            m_trackBar.Width = this.ClientArea.Width;
            m_trackBar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_trackBar.ValueChanged += UpDownValueChanged;
            m_trackBar.LostFocus += UpDownLostFocus;
        }
        #endregion TrackBarPropertyBox Constructor

        #region Dispose
        //*****************************************************************************
        // TrackBarPropertyBox.Dispose
        //
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        //
        //*****************************************************************************
        protected override void Dispose(bool disposing)
        {
            MyDisposable.Dispose(ref m_trackBar);
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region OnDataSourcesChanged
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
        #endregion OnDataSourcesChanged

        #region EndUpdate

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
        #endregion EndUpdate

        #region m_updating Variables
        private bool m_updating;
        private bool m_needUpdate;
        /// <summary>
        /// True for int and float properties; the constructor clears it for enums.
        /// </summary>
        private bool m_updateMinMax = true;


        #endregion m_updating Variables

        #region UpdateValue
        private void UpdateValue()
        {
            if (m_trackBar == null)
                return;
            m_updating = true;
            try
            {
                // With no sources, the bar is disabled and read-only at 0 on a 0..1 range.
                if (this.DataSources.Count == 0)
                {
                    m_trackBar.ReadOnly = true;
                    m_trackBar.Enabled = false;
                    m_trackBar.Minimum = 0;
                    m_trackBar.Maximum = 1;
                    m_trackBar.Value = 0;
                }
                else
                {
                    var isValid = true;
                    if (m_updateMinMax)
                    {
                        var min = DataSources.Minimum;
                        var max = DataSources.Maximum;
                        // If either limit is missing, both fall back to 0..100 and the bar is
                        // shown disabled through isValid. For example, a minimum of 5 with no
                        // maximum still gives 0..100, both converted to the UI unit.
                        if (min == null || max == null)
                        {
                            isValid = false;
                            min = 0;
                            max = 100;
                        }

                        m_trackBar.Minimum = Convert.ToDecimal(UnitManager.GlobalManager.ToUiUnit(this.PropertyType.UnitClass, Convert.ToSingle(min)));
                        m_trackBar.Maximum = Convert.ToDecimal(UnitManager.GlobalManager.ToUiUnit(this.PropertyType.UnitClass, Convert.ToSingle(max)));
                    }
                    else
                    {
                        // Enum bars re-apply the enum type on each refresh in place of numeric
                        // limits.
                        m_trackBar.ValueEnumType = this.PropertyType.ValueType;
                    }

                    var value = DataSources.Value;
                    // When the sources disagree, the bar flags mixed values and shows the first
                    // source's value.
                    if (value == MultiValues.Value)
                    {
                        m_trackBar.MultiValues = true;
                        value = DataSources.FirstValue;
                    }
                    else
                        m_trackBar.MultiValues = false;
                    

                    if (value != null)
                    {
                        if (this.PropertyType.ValueType.IsEnum)
                        {
                            // Enum values go in as their underlying number, without unit
                            // conversion.
                            m_trackBar.Value = Convert.ToDecimal(value);
                        }
                        else
                        {
                            m_trackBar.Value = (decimal)
                                UnitManager.GlobalManager.ToUiUnit(this.PropertyType.UnitClass, Convert.ToSingle(value));
                        }
                    }
                    m_trackBar.ReadOnly = !DataSources.CanWrite;
                    // Enabled only when real limits were found; enum bars keep isValid true
                    // because they skip the limit check.
                    m_trackBar.Enabled = isValid;
                }
            }
            finally
            {
                m_updating = false;
            }
        }
        #endregion UpdateValue

        #region ForceUpdate
        //*****************************************************************************
        // TrackBarPropertyBox.ForceUpdate
        //
        //*****************************************************************************
        public override void ForceUpdate()
        {
            UpdateValue();
        }
        #endregion ForceUpdate

        #region ForceSet
        //*****************************************************************************
        // TrackBarPropertyBox.ForceSet
        //
        //*****************************************************************************
        public override bool ForceSet()
        {
            // Writes the bar's current value to the sources even if it did not change, and returns
            // true.
            UpDownValueChanged(null, null);
            return true;
        }
        #endregion ForceSet

        #region SilentUpdate

        public override void SilentUpdate()
        {
            // While the bar has focus, background refreshes are skipped so the user's drag is not
            // overwritten.
            if (!m_trackBar.Focused)
            {
                ForceUpdate();
            }
        }

        #endregion SilentUpdate

        #region UpDownValueChanged
        private void UpDownValueChanged(object sender, EventArgs e)
        {
            if (m_updating)
                return;

            if (PropertyType.ValueType.IsEnum)
            {
                // The bar value is truncated to int and turned back into the enum value with that
                // number, so 2.0 gives the enum value 2.
                DataSources.Value = Enum.ToObject(PropertyType.ValueType, (int)m_trackBar.Value);
            }
            else
            {
                // Converts back through UI unit, then stored unit, then the property's value type.
                float v = (float)m_trackBar.Value;
                
                v = UnitManager.GlobalManager.FromUiUnit(PropertyType.UnitClass, v);
                object conv = Convert.ChangeType(v, DataSources.PropertyType.ValueType);
                DataSources.Value = conv;
            }
            // The edit was written through DataSources as one value, so the mixed-value flag is
            // cleared.
            m_trackBar.MultiValues = false;


        }

        #endregion UpDownValueChanged

        #region UpDownLostFocus
        private void UpDownLostFocus(object sender, EventArgs e)
        {
            // When focus leaves the bar, it is reloaded from the data sources.
            UpdateValue();
        }
        #endregion UpDownLostFocus
    }
}
