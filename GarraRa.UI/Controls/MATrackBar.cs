/*
 * Implements a horizontal slider control that paints itself and holds a decimal value between
 * Minimum and Maximum. Every change goes through SetValue, which clamps the value, optionally
 * snaps it, rebuilds the display text, repaints and raises ValueChanged. OnPaint and the mouse
 * handlers both get the thumb position from GetSliderRect, so drawing and hit-testing always
 * agree. Mouse down records a drag origin that later mouse moves measure against, and mouse up
 * ends the drag. The wheel and the arrow and page keys step the value by multiples of Increment.
 * Setting ValueEnumType turns the control into a picker over an int-backed enum and shows member
 * names in place of numbers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using GarraRa;
using GarraRa.Sys;

namespace GarraRa.UI.Controls
{

    public class MATrackBar : System.Windows.Forms.Control
    {
        /// <summary>
        /// Only SetValue and ValueEnumType write this, so after any change it stays within
        /// Minimum..Maximum.
        /// </summary>
        private decimal m_value = 0; //Value clipped to min - max
        private decimal m_minimum = 0;
        private decimal m_maximum = 100;
        /// <summary>
        /// This is the step used by the wheel, the keys and snapping.
        /// </summary>
        private decimal m_increment = 1; //Resolution for display

        /// <summary>
        /// This is a composite format with a {0} slot that receives either the numeric pattern or
        /// the enum member name.
        /// </summary>
        private string m_formatStringFormatString = "{0}";
        /// <summary>
        /// This caches the numeric pattern built from the field above. A null value means
        /// UpdateTextFromValue must rebuild it.
        /// </summary>
        private string m_formatString = null;
        private int m_decimalPlaces = 1;

        private Type m_valueEnumType = null;

        private string m_text = "";

        private bool m_readOnly = false;
        private bool m_multiValues = false;

        /// <summary>
        /// This is true between a left-button press that hit the track and the next mouse up.
        /// OnMouseMove uses it as a gate.
        /// </summary>
        private bool m_dragging = false;
        private Point m_dragStart = Point.Empty;
        /// <summary>
        /// Drag deltas are applied to this saved value, not to the current one, so rounding does
        /// not pile up over many mouse moves.
        /// </summary>
        private decimal m_dragStartValue = 0;
        private bool m_snapToIncrement = false;

        private bool m_hovered = false;

        Brush m_backgroundBrush = MAColorTable.ButtonBackgroundBrush;

        private int m_sliderWitdh = 50;

        #region Events
        public event EventHandler ValueChanged;
        #endregion

        /// <summary>
        /// The ControlStyles flags give double-buffered owner drawing that repaints on resize and
        /// lets the control take focus. The final SetValue call is forced so the initial text, for
        /// example "0.0" with one decimal place, exists before the first paint.
        /// </summary>
        public MATrackBar()
        {
            Size = new Size(100, 22);

            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            SetValue(m_value, true);
        }

        #region OnPaint

        /// <summary>
        /// Clears the control to the parent's back color so the area outside the rounded border
        /// blends in. It then draws the track and, when a thumb exists, the thumb with the value
        /// text centred on it. The corner radius is half the smaller side, capped at 10. A 100x22
        /// control gets 10 and a 14-pixel-high one gets 7. The track uses one pixel less radius
        /// than the thumb.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Rectangle rect = this.ClientRectangle;

            Rectangle drawRect = rect;
            drawRect.Width -= 1;
            drawRect.Height -= 1;

            Pen borderPen = MAColorTable.BorderPen;
            Pen sliderBorderPen = MAColorTable.EditControlBorderPen;
            Color foreColor = MAColorTable.ForeColor;

            if (m_hovered || Focused)
            {
                borderPen = MAColorTable.BorderPenHightlight;
            }

            Brush backbrush = MAColorTable.GetEditControlBackgroundBrush(this.Enabled, m_readOnly, false, Focused, false);
            Brush backbrush2 = m_backgroundBrush;
            if (m_multiValues)
            {
                backbrush2 = MAColorTable.EditControlMultiValuesBackgroundBrush;
            }

            Graphics g = pevent.Graphics;

            g.SmoothingMode = SmoothingMode.AntiAlias;

            Color backcolor = MAColorTable.BackgroundColor;
            if (this.Parent != null)
            {
                backcolor = Parent.BackColor;
            }

            g.Clear(backcolor);

            int rad = Math.Min(10, Math.Min(Width, Height)/2);

            GraphicTools.DrawRoundedRectangle(g, drawRect, rad - 1, borderPen, backbrush2);
            
            decimal snapperpos;
            Rectangle sliderArea;
            Rectangle sliderRect = GetSliderRect(out snapperpos, out sliderArea);

            if (sliderRect.Width > 0)
            {
                GraphicTools.DrawRoundedRectangle(g, sliderRect, rad, sliderBorderPen, backbrush);

                TextRenderer.DrawText(g, m_text, this.Font, sliderRect, foreColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            }
        }

        /// <summary>
        /// Returns an empty rectangle when Maximum is not above Minimum, and callers skip drawing
        /// and mouse handling in that case. Otherwise the thumb width is the smaller of SliderWitdh
        /// and 60% of the track. The thumb is offset by relPos times the free travel. For a
        /// 100-pixel-wide control the track is 95 wide and the thumb is min(50, 57) = 50. A value
        /// of 25 in 0..100 gives relPos 0.25 and an offset of round(45 × 0.25) = 11.
        /// </summary>
        private Rectangle GetSliderRect(out decimal relPos, out Rectangle sliderArea) // we get the relpos from the others, not calculate it again...
        {
            if (m_maximum > m_minimum)
            {
                Rectangle rect = ClientRectangle;
                sliderArea = new Rectangle(rect.Left + 2, rect.Top + 2, rect.Width - 5, rect.Height - 5);

                int halfwidth = Math.Min(m_sliderWitdh, (int)(sliderArea.Width * 0.6f));

                relPos = ((m_value - m_minimum) / (m_maximum - m_minimum));
                int snapperoffset = (int)Math.Round((sliderArea.Width - halfwidth) * relPos);

                Rectangle snapperRect = new Rectangle(sliderArea.Left + snapperoffset, sliderArea.Top, halfwidth, sliderArea.Height);

                return snapperRect;
            }
            relPos = 0;
            sliderArea = Rectangle.Empty;
            return Rectangle.Empty;
        }

        public Brush BackgroundBrush
        {
            get { return m_backgroundBrush; }
            set
            {
                m_backgroundBrush = value;
                Invalidate();
            }
        }

        #endregion

        #region OnMouseDown

        /// <summary>
        /// A click outside the thumb first jumps the value so the thumb centre lands under the
        /// cursor. With the track at left 2, width 95, a 50-pixel thumb and a click at x = 60, pos
        /// is 33 and the value becomes 33/45 × 100 ≈ 73.3 before clamping. The drag origin is taken
        /// after this jump, so the drag continues from the new value.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            Focus();

            if (!m_readOnly && Enabled && e.Button == MouseButtons.Left)
            {
                decimal relpos;
                Rectangle sliderArea;
                Rectangle snapper = GetSliderRect(out relpos, out sliderArea);

                if (snapper.Width > 0)
                {
                    if (!snapper.Contains(e.Location))
                    {
                        int pos = e.Location.X - sliderArea.Left - snapper.Width / 2;
                        Value = m_minimum + (decimal)pos / (sliderArea.Width - snapper.Width) * (m_maximum - m_minimum);
                    }

                    m_dragStart = e.Location;
                    m_dragStartValue = m_value;
                    m_dragging = true;
                }
            }
        }

        /// <summary>
        /// Turns the horizontal distance from the drag origin into a value change, scaled so that
        /// moving across the whole free travel covers the full range. It passes forceTextUpdate
        /// false, so an unchanged result raises no event.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (m_dragging && !m_readOnly && Enabled)
            {
                int posdiff = e.X - m_dragStart.X;

                decimal relpos;
                Rectangle sliderArea;
                Rectangle snapper = GetSliderRect(out relpos, out sliderArea);

                if (snapper.Width > 0)
                {
                    SetValue(m_dragStartValue + ((((decimal)posdiff / (decimal)(sliderArea.Width - snapper.Width)) * (m_maximum - m_minimum))), false);
                    Invalidate();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_dragging = false;
        }

        /// <summary>
        /// A standard wheel notch has a delta of 120, so by default each notch moves one Increment.
        /// Shift makes it a tenth and Control a hundredth, and Control wins when both are held.
        /// Snapping turns the modifiers off. Marking the event handled keeps the wheel from also
        /// scrolling a parent.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (!m_readOnly && Enabled)
            {
                decimal factor = 120;
                if (!m_snapToIncrement)
                {
                    if (UserInput.KeyShiftIsDown)
                    {
                        factor = 1200;
                    }
                    if (UserInput.KeyControlIsDown)
                    {
                        factor = 12000;
                    }
                }


                Value = Value + ((decimal)e.Delta / factor) * m_increment;

                if (e is HandledMouseEventArgs) ((HandledMouseEventArgs)e).Handled = true;
            }
        }

        #endregion

        #region OnMouseEnter/OnMouseLeave

        protected override void OnMouseEnter(EventArgs e)
        {
            m_hovered = true;
            base.OnMouseEnter(e);
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_hovered = false;
            base.OnMouseLeave(e);
            this.Invalidate();
        }

        #endregion

        private void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// With decimalPlaces 2 and the default "{0}", the cached pattern becomes "0.00", so 12.345
        /// shows as "12.35". In enum mode the value is cast to int, turned into the enum member and
        /// its name put into FormatString.
        /// </summary>
        public void UpdateTextFromValue()
        {
            if (m_valueEnumType == null)
            {
                if (m_formatString == null)
                {
                    string format;
                    if (m_decimalPlaces <= 0)
                    {
                        format = "0";
                    }
                    else
                    {
                        format = "0." + new string('0', m_decimalPlaces);
                    }

                    m_formatString = string.Format(m_formatStringFormatString, format);
                }

                m_text = m_value.ToString(m_formatString);
            }
            else
            {
                m_text = string.Format(m_formatStringFormatString, MyDescriptionAttribute.GetName((Enum)Enum.ToObject(m_valueEnumType, (int)m_value)));
            }
        }

        #region GoUp/GoDown

        private void GoDown(int factor)
        {
            if (ReadOnly)
            {
                return;
            }

            this.Value -= this.Increment * factor;
        }

        private void GoUp(int factor)
        {
            if (ReadOnly)
            {
                return;
            }

            this.Value += this.Increment * factor;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Setting this only repaints. The flag itself blocks mouse, wheel and key changes.
        /// </summary>
        public bool ReadOnly
        {
            get { return m_readOnly; }
            set 
            {
                m_readOnly = value;
                Invalidate();
            }
        }

        public int DecimalPlaces
        {
            get { return m_decimalPlaces; }
            set
            {
                m_decimalPlaces = value;
                m_formatString = null;
                UpdateTextFromValue();
                Invalidate();
            }
        }

        public bool SnapToIncrement
        {
            get { return m_snapToIncrement; }
            set
            {
                m_snapToIncrement = value;
            }
        }

        //Display value
        public decimal Value
        {
            get { return m_value; }
            set
            {
                SetValue(value, true);
            }
        }

        /// <summary>
        /// Clamps first and then snaps with Math.Round, which for decimals rounds halves to even.
        /// With Increment 0.5, a value of 1.3 becomes round(2.6) × 0.5 = 1.5. With forceTextUpdate
        /// true the text is rebuilt and ValueChanged is raised even when the value did not change.
        /// </summary>
        public void SetValue(decimal value, bool forceTextUpdate)
        {
            value = Math.Min(Maximum, Math.Max(Minimum, value));

            if (m_snapToIncrement)
            {
                value = Math.Round(value / m_increment) * m_increment;
            }

            if (value == m_value && !forceTextUpdate)
            {
                return;
            }

            m_value = value;
            UpdateTextFromValue();
            Invalidate();
            OnValueChanged();
        }

        //Increment
        public decimal Increment
        {
            get { return m_increment; }
            // This does not re-snap the current value. It takes effect on the next change.
            set { m_increment = value; }
        }

        public decimal Minimum
        {
            get
            {
                return m_minimum;
            }
            // Reapplying the current value through a forced SetValue pulls it into the new range
            // and refreshes the text and listeners.
            set
            {
                if (m_minimum == value)
                    return;

                m_minimum = value;
                SetValue(m_value, true);
            }
        }

        public decimal Maximum
        {
            get
            {
                return m_maximum;
            }
            set
            {
                if (m_maximum == value)
                    return;

                m_maximum = value;
                SetValue(m_value, true);
            }
        }

        public bool MultiValues
        {
            get
            {
                return m_multiValues;
            }
            set
            {
                m_multiValues = value;
            }
        }

        public string FormatString
        {
            get
            {
                return m_formatStringFormatString;
            }
            set
            {
                m_formatStringFormatString = value;
                m_formatString = null;
                UpdateTextFromValue();
                Invalidate();
            }
        }

        /// <summary>
        /// The enum must be int-backed, because each boxed member is unboxed to int. The range is
        /// taken from the smallest and largest member. Those bounds are written directly to the
        /// fields, so the Minimum and Maximum setters do not clamp and notify along the way.
        /// Snapping to whole steps is then forced, and the value starts at the first entry
        /// Enum.GetValues returns. Assigning null only clears the type and the cache. Range,
        /// increment and text stay as they are until the next SetValue.
        /// </summary>
        public Type ValueEnumType
        {
            get
            {
                return m_valueEnumType;
            }

            set
            {
                m_valueEnumType = value;
                m_formatString = null;
                if (m_valueEnumType != null)
                {
                    Array values = Enum.GetValues(m_valueEnumType);
                    if (values.Length == 0)
                    {
                        throw new Exception("Enum has no values.");
                    }

                    int minVal = int.MaxValue;
                    int maxVal = int.MinValue;

                    foreach(int iVal in values)
                    {
                        if (iVal < minVal)
                        {
                            minVal = iVal;
                        }
                        if (iVal > maxVal)
                        {
                            maxVal = iVal;
                        }
                    }

                    m_minimum = minVal;
                    m_maximum = maxVal;

                    m_snapToIncrement = true;
                    m_increment = 1;

                    SliderWitdh = 200;

                    Value = (int)values.GetValue(0);
                }
            }
        }

        public int SliderWitdh
        {
            get { return m_sliderWitdh; }
            set { m_sliderWitdh = value; }
        }

        #endregion

        #region Mouse/Key Handlers

        /// <summary>
        /// keyData includes modifier bits, so only the unmodified keys match here. Left and Down
        /// step down by one Increment, and the page keys step by five. These keys are reported as
        /// handled even when ReadOnly blocks the change, so they never move focus.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Keys keyCode = keyData;
            switch (keyCode)
            {
                case Keys.Up:
                case Keys.Right:
                    this.GoUp(1);
                    return true;

                case Keys.Down:
                case Keys.Left: 
                    this.GoUp(-1);
                    return true;

                case Keys.PageUp:
                    this.GoUp(5);
                    return true;

                case Keys.PageDown:
                    this.GoUp(-5);
                    return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        #endregion

    }
}
