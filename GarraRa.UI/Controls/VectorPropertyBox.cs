/*
 * Edits a vector-valued property through one multi-dimension numeric up-down box that fills the
 * client area. UpdateValue reads every data source and shows the first item's components,
 * converted to UI units through UnitManager.GlobalManager. It flags a dimension as multi-valued
 * when any other item differs there by more than float.Epsilon. Editing one dimension raises
 * UpDownValueChanged, which converts that number back and writes it into every item. Quaternions
 * are shown and edited as Euler angles, cached per item in m_baseRotations. m_updating keeps
 * UpdateValue's own changes from being written back, and m_needUpdate holds a refresh back until
 * EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GarraRa.Media;
using GarraRa.Props;
using GarraRa.UI.Controls.PropertyControls;

namespace GarraRa.UI.Controls
{
    public class VectorPropertyBox : PropertyItemControlBase
    {
        #region Constructors
        /// <summary>
        /// Constructs a new instance of the <see cref="VectorPropertyBox"/> class.
        /// </summary>
        /// <param name="propertyType">The property type for the property box.</param>
        /// <param name="width">The width of the property item.</param>
        /// <param name="showLabel">A value indicating whether the name label is shown within the property item.</param>
        public VectorPropertyBox(PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_numericUpDown = new MANumericUpDown();

            // A quaternion gets three boxes because it is edited in its Euler-angle form, not as
            // four raw components.
            if (propertyType.ValueType == typeof(Quaternion))
                m_numericUpDown.DimensionsCount = 3;

            if (propertyType.ValueType == typeof(Vector3))
                m_numericUpDown.DimensionsCount = 3;

            // Two boxes match the two IHasFloats indexes of PanTiltRotation, 0 for pan and 1 for
            // tilt.
            if (propertyType.ValueType == typeof(PanTiltRotation))
                m_numericUpDown.DimensionsCount = 2;

            // This wide range is set again in UpdateValue, because a refresh with no data sources
            // narrows it to 0..0.
            m_numericUpDown.Minimum = -999999;
            m_numericUpDown.Maximum = 999999;
            m_numericUpDown.DecimalPlaces = propertyType.DecimalPlaces;
            // This step holds only until the first UpdateValue with data replaces it with
            // PropertyType.DefaultStep.
            m_numericUpDown.Increment = 0.1m;

            AlignControls();

            m_numericUpDown.Parent = ClientArea;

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
            // The helper sets the field to null, so a later UpdateValue or AlignControls returns
            // early through its null check.
            MyDisposable.Dispose(ref m_numericUpDown);

            base.Dispose(disposing);
        }
        #endregion

        #region OnResize
        /// <summary>
        /// The box is refitted on every size change; the null check in AlignControls covers a
        /// resize before the box is created or after Dispose.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            AlignControls();
        }

        private void AlignControls()
        {
            if (m_numericUpDown == null)
                return;

            Rectangle rect = ClientArea.ClientRectangle;
            m_numericUpDown.SetBounds(0, 0, rect.Width, rect.Height);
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

            // While the base is in an update batch, the refresh is only marked; EndUpdate then
            // runs it once, however many changes arrived.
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

            UnitManager manager = UnitManager.GlobalManager;
            UnitClass unitClass = PropertyType.UnitClass;

            m_updating = true;

            try
            {
                // The cache is rebuilt on every refresh so that it holds only the current items;
                // with no sources it stays empty.
                m_baseRotations.Clear();

                // With no sources the box is disabled, and the range 0..0 leaves 0 as its only
                // value.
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
                    m_numericUpDown.Minimum = -999999;
                    m_numericUpDown.Maximum = 999999;
                    IHasFloats value = null;
                    int dimCount = m_numericUpDown.DimensionsCount;
                    // There is one flag per shown dimension; each stays false unless some item
                    // differs from the first item in that dimension.
                    bool[] multiValues = new bool[dimCount];

                    int index = 0;
                    foreach (PropertyItem item in DataSources)
                    {
                        IHasFloats newValue;
                        if (PropertyType.ValueType == typeof(Quaternion))
                        {
                            // The Euler angles are cached per item so that a later edit of one
                            // angle starts from the angles shown here.
                            Quaternion quaternion = (Quaternion)item.Value;
                            Vector3 rotation = quaternion.ToEulerAngle();
                            m_baseRotations.Add(item, rotation);
                            newValue = (IHasFloats)rotation;
                        }
                        else
                        {
                            newValue = (IHasFloats)item.Value;
                        }

                        if (index == 0)
                        {
                            value = newValue;
                        }
                        else
                        {
                            // For example, pans of 10 and 10.5 differ by 0.5, which sets flag 0;
                            // the |= keeps a flag set once any item differs.
                            for (int i = 0; i < dimCount; ++i)
                                multiValues[i] |= Math.Abs(value.GetFloat(i) - newValue.GetFloat(i)) > float.Epsilon;
                        }

                        ++index;
                    }

                    bool readOnly = !DataSources.CanWrite;
                    {
                        {
                            for (int i = 0; i < dimCount; ++i)
                            {
                                float display = value.GetFloat(i);
                                // NaN or infinity is shown as 0, because the cast to decimal below
                                // would throw for such values.
                                if (float.IsInfinity(display) || float.IsNaN(display))
                                {
                                    display = 0.0f;
                                }
                                display = manager.ToUiUnit(unitClass, display);

                                // The box shows the first item's value, and the flag marks each
                                // dimension where the items disagree.
                                m_numericUpDown.SetValue(i, (decimal)display);
                                m_numericUpDown.SetMultiValues(i, multiValues[i]);
                            }

                            m_numericUpDown.Enabled = true;
                            m_numericUpDown.ReadOnly = readOnly;
                            m_numericUpDown.Increment = (decimal)PropertyType.DefaultStep;
                        }
                    }
                }
            }
            finally
            {
                // The flag is cleared even when a cast throws, so later user edits are still
                // written back.
                m_updating = false;
            }
        }
        #endregion

        #region Forcing Updates
        public override void ForceUpdate()
        {
            UpdateValue();
        }

        /// <summary>
        /// ContainsFocus includes the box's inner editors, so a background refresh never overwrites
        /// a number the user is typing.
        /// </summary>
        public override void SilentUpdate()
        {
            bool contains = m_numericUpDown.ContainsFocus;
            if (contains == false)
                ForceUpdate();
        }
        #endregion

        #region Control Event Handlers
        private void UpDownValueChanged(object sender, IndexedEventArgs e)
        {
            if (m_updating == true)
                return;

            // e.Index is the edited dimension; only that component changes in each item.
            int index = e.Index;
            float value = (float)m_numericUpDown.GetValue(index);

            // Convert to kUnit
            value = UnitManager.GlobalManager.FromUiUnit(PropertyType.UnitClass, value);

            // Create a change info object.
            IChangeInfo changeInfo = DataSources.BeforeSetValue(null);

            // If the change was not canceled.
            if (changeInfo != CancelChange.Value)
            {
                // Update everything.
                foreach (PropertyItem item in DataSources)
                {
                    // Only the edited angle is replaced, and the other two come from the cache.
                    // For example, cached (10, 20, 30) with index 1 set to 45 becomes (10, 45,
                    // 30); the result is cached again and rebuilt into a quaternion.
                    if (PropertyType.ValueType == typeof(Quaternion))
                    {
                        Vector3 euler;
                        if (!m_baseRotations.TryGetValue(item, out euler))
                            euler = ((Quaternion)item.Value).ToEulerAngle();

                        // due to the non-element-wise nature of rotations we need to treat them
                        // as special operations...
                        euler[index] = value;
                        m_baseRotations[item] = euler;
                        item.Value = Quaternion.FromEulerAngle(euler.X, euler.Y, euler.Z);
                    }
                    else
                    {
                        // Only the edited component is set, so each item keeps its own values in
                        // the other dimensions; the value is then assigned back to the item.
                        IHasFloats vector = (IHasFloats)item.Value;
                        vector.SetFloat(index, value);
                        item.Value = vector;
                    }
                }
            }

            // Remove multi-value state.
            m_numericUpDown.SetMultiValues(index, false);
        }

        /// <summary>
        /// Losing focus reloads the display from the sources, which also recomputes the multi-value
        /// flags.
        /// </summary>
        private void UpDownLostFocus(object sender, EventArgs e)
        {
            // Force all numeric boxes to return their values.
            UpdateValue();
        }
        #endregion

        #region Fields
        private MANumericUpDown m_numericUpDown;

        /// <summary>
        /// True only while UpdateValue runs, so UpDownValueChanged ignores the changes it makes.
        /// </summary>
        private bool m_updating;

        /// <summary>
        /// Set when a source change arrives during a base update, and cleared by EndUpdate.
        /// </summary>
        private bool m_needUpdate;

        /// <summary>
        /// Euler angles per item, used only when the property type is Quaternion.
        /// </summary>
        private readonly Dictionary<PropertyItem, Vector3> m_baseRotations = new Dictionary<PropertyItem, Vector3>();
        #endregion
    }
}
