/*
 * A numeric spin control with one or more value boxes (dimensions) side by side and shared up/down
 * buttons on the right. Each dimension holds a decimal clamped to Minimum..Maximum; SetValue
 * stores it, refreshes that box's text and raises ValueChanged with the dimension index. Typed
 * text flows back through TextBoxTextChanged without rewriting the box being edited, and is
 * reformatted when the box is left. Buttons, arrow and page keys and the mouse wheel all step the
 * dimension that last received focus, and programmatic text writes are wrapped in m_updatingText
 * so they are not parsed back as input.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using VCL = GarraRa.UI.Controls;
using GarraRa.UI;

namespace GarraRa.UI.Controls
{
	public class MANumericUpDown : Control
	{
		private MAButton m_up;
		private MAButton m_down;
		private string m_formatString;
		private int m_decimalPlaces = 2;
		private decimal m_minimum;
		private decimal m_maximum = 100;
		private decimal m_increment = 1;
		/// <summary>
		/// One entry per dimension in display order; DimensionsCount only adds and removes at the
		/// end, so an entry's position always equals its text box's ValueIndex.
		/// </summary>
		private List<DimensionItem> m_textBoxes = new List<DimensionItem>();
		
		/// <summary>
		/// Built once per process from the current UI culture: its native digits, sign characters,
		/// group separator and decimal separator.
		/// </summary>
		static string s_allowedChars;
		static int s_horzOffset = 0;
		
		static MANumericUpDown()
		{
			var fmtInfo = System.Globalization.CultureInfo.CurrentUICulture.NumberFormat;
			s_allowedChars = string.Join ("", fmtInfo.NativeDigits) + fmtInfo.NegativeSign + fmtInfo.PositiveSign + fmtInfo.NumberGroupSeparator + fmtInfo.NumberDecimalSeparator;
		}
		
		public MANumericUpDown()
		{
			BackColor = MAColorTable.BackgroundColor;
			
			this.Size = new Size(100, 22);

			m_up = new MAButton();
			m_up.TabStop = false;
			// The glyph size follows the initial height of 22, giving 11 pixels; m_down shares
			// this same Font object, so Dispose frees it once, through m_up.
			m_up.Font = new Font("Marlett", Height * 0.5f, GraphicsUnit.Pixel);
			m_up.Text = "5"; // top arrow
			m_up.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			m_up.Click += UpClick;
			
			m_down = new MAButton();
			m_down.TabStop = false;
			m_down.Font = m_up.Font;
			m_down.Text = "6"; // bottom arrow
			m_down.Click += DownClick;
			
			m_up.Parent = this;
			m_down.Parent = this;
			
			// Creates the first box with its handlers; it runs after both buttons exist because
			// SetSubControlRects does nothing while m_up is null.
			DimensionsCount = 1;
			
			UpdateTextFromValue();
			
			SetSubControlRects();
		}
		
		protected override void Dispose(bool disposing)
		{
			// Setting the count to zero unhooks and disposes every box before the buttons go; the
			// shared font is disposed before m_up itself.
			DimensionsCount = 0;
			Controls.Clear();
			GarraRa.MyDisposable.Dispose (ref m_down);
			if (m_up != null) m_up.Font.Dispose();
			GarraRa.MyDisposable.Dispose (ref m_up);
			
			base.Dispose(disposing);
		}
		
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			SetSubControlRects();
		}
		
		int m_lastFocusedDimension = 0;
		
		public int SubFocusIndex
		{
			get { return m_lastFocusedDimension; }
			set
			{
				// Out-of-range indexes are ignored; the getter only changes once the selected
				// box's Enter handler runs.
				if (value >= 0 && value < m_textBoxes.Count)
				{
					m_textBoxes[value].m_textBox.Select();
				}
			}
		}
		
		void SetSubControlRects()
		{
			if (m_up != null)
			{
				var r = ClientRectangle;
				// The buttons take a square of side Height on the right, so the boxes share the
				// rest: 78 pixels for a 100x22 control.
				r.Width -= r.Height;
				
				if (m_textBoxes.Count > 0)
				{
					int right = r.Width - s_horzOffset + 1;
					
					float left = s_horzOffset;
					float width = right - left;
					
					float d = width / m_textBoxes.Count;
					
					// When each slot would be 2 pixels or less the boxes keep their previous
					// bounds.
					if (d > 2)
					{
						for (int i = 0; i < m_textBoxes.Count; ++i)
						{
							var di = m_textBoxes[i];
							var tb = di.m_textBox;
							
							float nextLeft = left + d;
							int ileft = (int)Math.Round(left);
							// Math.Round rounds halves to even. With two boxes over 79 pixels d is
							// 39.5, giving bounds x=0 width 39 and x=40 width 38.
							int iright = (int)Math.Round(nextLeft) - 1;
							
							di.m_rect = new Rectangle(ileft, 0, iright - ileft, r.Height);
							
							tb.Bounds = di.m_rect;
							
							left = nextLeft;
						}
					}
				}
				
				// For 100x22 both buttons are 22 wide at x=78, up 11 high and down the remaining
				// 11 from y=11; an odd height gives the extra pixel to the down button.
				m_up.Left = r.Right;
				m_up.Height = r.Height / 2;
				m_up.Width = r.Height;
				m_down.Height = r.Height - m_up.Height;
				m_down.Width = r.Height;
				
				m_down.Top = m_up.Bottom;
				m_down.Left = r.Right;
			}
		}
		
		void OnValueChanged (int index)
		{
			if (ValueChanged != null)
			{
				IndexedEventArgs args = new IndexedEventArgs (index);
				ValueChanged (this, args);
			}
		}
		
		public event IndexedEventHandler ValueChanged;
		
		/// <summary>
		/// Remembers which dimension it edits so the shared event handlers can find its entry in
		/// m_textBoxes.
		/// </summary>
		class NumTextBox : MATextBox
		{
			int m_valueIndex;
			
			public NumTextBox (int valueIndex)
			{
				m_valueIndex = valueIndex;
			}
			
			public int ValueIndex
			{
				get { return m_valueIndex; }
			}
		}
		
		class DimensionItem : IDisposable
		{
			public NumTextBox m_textBox;
			public decimal m_value;
			public Rectangle m_rect;
			public DimensionItem (int index)
			{
				m_textBox = new NumTextBox (index);
			}

			public void Dispose()
			{
				if (m_textBox != null)
				{
					m_textBox.Parent = null;
					m_textBox.Dispose();
					m_textBox = null;
				}
			}
		}
		
		public int DimensionsCount
		{
			get { return m_textBoxes.Count; }
			set
			{
				if (value == DimensionsCount) return;
				
				while (m_textBoxes.Count > value)
				{
					int i = m_textBoxes.Count - 1;
					var dim = m_textBoxes[i];
					var textBox = dim.m_textBox;
					
					textBox.TextChanged -= TextBoxTextChanged;
					textBox.Leave -= TextBoxLeave;
					textBox.Enter -= TextBoxEnter;
					
					// Key handlers live on the inner TextBox and are removed only when it is
					// non-null.
					if (textBox.TextBox != null)
					{
						textBox.TextBox.KeyDown -= TextBoxKeyDown;
						textBox.TextBox.KeyPress -= TextBoxKeyPress;
					}
					
					textBox.Parent = null;
					m_textBoxes.RemoveAt (i);
					dim.Dispose();
				}
				
				while (m_textBoxes.Count < value)
				{
					int i = m_textBoxes.Count;
					var dim = new DimensionItem (i);
					NumTextBox textBox = dim.m_textBox;
					// New boxes take the current ReadOnly state, because the ReadOnly setter only
					// reaches boxes that already exist.
					textBox.ReadOnly = m_readOnly;
					textBox.TextChanged += TextBoxTextChanged;
					textBox.Leave += TextBoxLeave;
					textBox.Enter += TextBoxEnter;
					textBox.TextBox.KeyDown += TextBoxKeyDown;
					textBox.TextBox.KeyPress += TextBoxKeyPress;
					textBox.Parent = this;
					m_textBoxes.Add (dim);
				}
				
				int count = m_textBoxes.Count;
				
				if (count > 0)
				{
					// A single box rounds all corners; with several, only the outer left and right
					// corners are rounded.
					if (count == 1)
					{
						m_textBoxes[0].m_textBox.RoundedCorners = Corner.All;
					}
					else
					{
						m_textBoxes[0].m_textBox.RoundedCorners = Corner.TopLeft | Corner.BottomLeft;
						for (int i = 1; i < count; ++i)
						m_textBoxes[i].m_textBox.RoundedCorners = Corner.None;
						m_textBoxes[count - 1].m_textBox.RoundedCorners = Corner.TopRight | Corner.BottomRight;
					}
				}
				
				SetSubControlRects();
				UpdateTextFromValue();
			}
		}
		
		public void UpdateTextFromValueIfPossible()
		{
			for (int index = 0; index < m_textBoxes.Count; ++index)
			{
				UpdateTextFromValueIfPossible (index);
			}
		}
		
		public void UpdateTextFromValueIfPossible (int index)
		{	
			var textBox = m_textBoxes[index].m_textBox;
			// The box being edited is skipped so its text is not rewritten under the user's
			// typing.
			if (textBox.Focused)
			{
				return;
			}
			UpdateTextFromValue (index);
		}
		
		public void UpdateTextFromValue()
		{
			for (int index = 0; index < m_textBoxes.Count; ++index)
			{
				UpdateTextFromValue (index);
			}
		}
		
		public void UpdateTextFromValue (int index)
		{
			if (index >= m_textBoxes.Count) return;
			
			if (m_formatString == null)
			{
				// The format is cached until DecimalPlaces changes; 2 places gives "0.00", so 3.5
				// shows as "3.50".
				if (m_decimalPlaces <= 0)
				{
					m_formatString = "0";
				}
				else
				{
					m_formatString = "0." + new string ('0', m_decimalPlaces);
				}
			}
			
			// Suppresses TextBoxTextChanged while the text is written here, so the formatted text
			// is not parsed back through SetValue.
			m_updatingText = true;
			var di = m_textBoxes[index];
			string val = di.m_value.ToString (m_formatString);
			if (di.m_textBox.Text != val)
			{
				di.m_textBox.Text = val;
			}
			m_updatingText = false;
		}
		
		void DownClick(object sender, EventArgs e)
		{
			GoDown(1);
		}
		
		void UpClick(object sender, EventArgs e)
		{
			GoUp(1);
		}
		
		void GoDown (decimal factor)
		{
			if (ReadOnly) return;
			
			// After DimensionsCount shrinks, the last focused index can point past the end, and
			// the step is then ignored.
			if (m_lastFocusedDimension >= m_textBoxes.Count) return;
			
			SetValue (m_lastFocusedDimension, m_textBoxes[m_lastFocusedDimension].m_value - Increment * factor);
		}
		
		void GoUp (decimal factor)
		{
			if (ReadOnly) return;
			
			if (m_lastFocusedDimension >= m_textBoxes.Count) return;
			
			SetValue (m_lastFocusedDimension, m_textBoxes[m_lastFocusedDimension].m_value + Increment * factor);
		}
		
		void TextBoxKeyDown(object sender, KeyEventArgs e)
		{
			int offset = 0;
			
			switch (e.KeyData)
			{
				case Keys.Up:
					GoUp (1);
					e.Handled = true;
					break;

				case Keys.Down:
					// Down and PageDown step through GoUp with a negative factor, so PageDown with
					// Increment 1 subtracts 5.
					GoUp (-1);
					e.Handled = true;
					break;
					
				case Keys.PageUp:
					GoUp (5);
					e.Handled = true;
					break;

				case Keys.PageDown:
					GoUp (-5);
					e.Handled = true;
					break;
					
				case Keys.Right:
					offset = 1;
					break;
					
				case Keys.Left:
					offset = -1;
					break;
			}

			if (offset != 0)
			{
				var tb = (TextBox)sender;
				
				// Left and Right only leave the box when the end of the selection already sits at
				// the text edge; otherwise the caret moves normally.
				if (((offset > 0) && ((tb.SelectionStart + tb.SelectionLength) == tb.Text.Length)) ||
					((offset < 0) && ((tb.SelectionStart + tb.SelectionLength) == 0)))
				{
					// The handler is attached to the inner TextBox, so its Parent is the
					// NumTextBox that knows the dimension index.
					var numTextBox = ((TextBox)sender).Parent as NumTextBox;
					int index = numTextBox.ValueIndex + offset;
					if (index >= 0 && index < DimensionsCount)
					{
						m_textBoxes[index].m_textBox.Select();
					}
					
					e.Handled = true;
				}
			}
		}
		
		void TextBoxKeyPress (object sender, KeyPressEventArgs e)
		{
			switch (e.KeyChar)
			{
				case '\n':
				case '\r':
				case ' ':
					// Enter, Return and space move to the next box, or to the previous one while
					// Control is held.
					int offset = 1;
					if (GarraRa.Sys.UserInput.KeyControlIsDown)	
						offset = -1;
					var numTextBox = ((TextBox)sender).Parent as NumTextBox;
					int index = numTextBox.ValueIndex + offset;
					if (index >= 0 && index < DimensionsCount)
					{
						m_textBoxes[index].m_textBox.Select();
					}
					
					// The character is cleared and marked handled so it is never inserted, even
					// when there is no box to move to.
					e.KeyChar = '\0';
					e.Handled = true;
					return;
			}
		}

		void TextBoxTextChanged(object sender, EventArgs e)
		{
			if (m_updatingText) return;
			
			var textBox = sender as NumTextBox;
			decimal dec;
			// Parsing uses the current culture. Typing 150 with Maximum 100 stores 100 but leaves
			// "150" shown until the box is left.
			if (decimal.TryParse (textBox.Text, out dec))
			{
				SetValue (textBox.ValueIndex, dec, false);
			}
		}
		
		void TextBoxLeave (object sender, EventArgs e)
		{
			var textBox = sender as NumTextBox;
			// Reformats the box from the stored, clamped value, discarding text that did not
			// parse.
			UpdateTextFromValue (textBox.ValueIndex);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			
			if (!ReadOnly)
			{
				// One wheel notch of 120 steps by one Increment; with Shift held it is 0.1
				// Increment and with Control 0.01, Control winning when both are down.
				decimal delta = 120;
				
				if (GarraRa.Sys.UserInput.KeyShiftIsDown)
				{
					delta = 120 * 10;
				}
				if (GarraRa.Sys.UserInput.KeyControlIsDown)
				{
					delta = 120 * 100;
				}
				
				GoUp (e.Delta / delta);
				if (e is HandledMouseEventArgs) ((HandledMouseEventArgs)e).Handled = true;
			}
		}
		
		bool m_readOnly;
		
		public bool ReadOnly
		{
			get { return m_readOnly; }
			set
			{
				m_readOnly = value;
				foreach (var dim in m_textBoxes)
				{
					dim.m_textBox.ReadOnly = value;
				}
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
			}
		}
		
		public decimal Value
		{
			// Value reads and writes only the first dimension, reading 0 when there are none.
			get { return m_textBoxes.Count > 0 ? m_textBoxes[0].m_value : 0; }
			set
			{
				if (m_textBoxes.Count == 0) return;
				SetValue (0, value);
			}
		}
		
		public decimal GetValue (int index)
		{
			return m_textBoxes[index].m_value;
		}
		
		public void SetValue (int index, decimal value)
		{
			SetValue (index, value, true);
		}
		
		public void SetValue (int index, decimal value, bool forceTextUpdate)
		{
			// The result never exceeds Maximum: with Minimum 10 and Maximum 5, an input of 7
			// becomes 5.
			value = Math.Min (Maximum, Math.Max (Minimum, value));
			
			// An unchanged value only returns early when no text refresh is forced; forced calls
			// always raise ValueChanged.
			if (value == m_textBoxes[index].m_value && !forceTextUpdate)
			{
				return;
			}
			m_textBoxes[index].m_value = value;

			if (forceTextUpdate)
			{
				UpdateTextFromValue (index);
			}
			else
			{
				UpdateTextFromValueIfPossible (index);
			}
			OnValueChanged (index);
		}
		
		public void CheckValues()
		{
			for (int index = 0; index < m_textBoxes.Count; ++index)
			{
				// Re-clamps every dimension after a bound changes, raising ValueChanged for each
				// one.
				SetValue (index, m_textBoxes[index].m_value);
			}
		}
		
		public decimal Increment
		{
			get { return m_increment; }
			set { m_increment = value; }
		}

		public decimal Minimum
		{
			get { return m_minimum; }
			set
			{
				if (m_minimum == value) return;
				m_minimum = value;
				CheckValues();
			}
		}
		
		public decimal Maximum
		{
			get { return m_maximum; }
			set
			{
				if (m_maximum == value) return;
				m_maximum = value;
				CheckValues();
			}
		}
		
		public bool MultiValues
		{
			// Only the first box's flag is read or written; other dimensions use GetMultiValues
			// and SetMultiValues.
			get { return m_textBoxes.Count > 0 ? m_textBoxes[0].m_textBox.MultiValues : false; }
			set
			{
				if (m_textBoxes.Count == 0) return;
				m_textBoxes[0].m_textBox.MultiValues = value;
			}
		}
		
		public bool GetMultiValues (int index)
		{
			return m_textBoxes[index].m_textBox.MultiValues;
		}
		
		public void SetMultiValues (int index, bool value)
		{
			m_textBoxes[index].m_textBox.MultiValues = value;
		}

		public override bool Focused
		{
			get
			{
				// Reports focus while any child box has it, which drives the focus handling below.
				return ContainsFocus;
			}
		}
		
		protected override void OnGotFocus(EventArgs e)
		{
			// Focus arriving on the control itself is passed straight on to the first box.
			if (Focused)
			{
				if (m_textBoxes.Count > 0)
				{
					m_textBoxes[0].m_textBox.Focus();
					return;
				}
			}
			// m_oldFocused keeps the base GotFocus and LostFocus events from being raised twice in
			// a row while focus moves between the control and its boxes.
			if (!m_oldFocused)
			{
				m_oldFocused = true;
				base.OnGotFocus(e);
			}
		}
		
		protected override void OnLostFocus(EventArgs e)
		{
			// LostFocus is passed on only once focus has left the control and all of its boxes.
			if (m_oldFocused && !Focused)
			{
				m_oldFocused = false;
				base.OnLostFocus(e);
			}
		}
		
		void TextBoxEnter (object sender, EventArgs e)
		{
			var textBox = sender as NumTextBox;
			if (textBox != null)
			{
				// Records the dimension that buttons, keys and the wheel step, and that
				// SubFocusIndex reports.
				m_lastFocusedDimension = textBox.ValueIndex;
			}
		}
		
		bool m_oldFocused;
		bool m_updatingText;
	}
}
