/*
 * A focusable swatch control that draws the selected colour in a rounded rectangle, with its red,
 * green and blue values as centred text, and opens the standard colour dialog on click. Assigning
 * SelectedColor drops the cached brush, rebuilds the text, raises SelectedValueChanged and
 * repaints, and OnPaint then recreates the brush lazily. MultiValues paints a shared background
 * instead of the colour, and ReadOnly or a disabled state keeps the dialog from opening.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VCL = GarraRa.UI.Controls;
using GarraRa.UI;

namespace GarraRa.UI.Controls
{
	public class MAColorSelector : Control
	{
		private Color m_selectedColor = Color.White;
		/// <summary>
		/// Created on first paint, and disposed whenever the colour changes or the control is
		/// disposed.
		/// </summary>
		private Brush m_selectedColorBrush;
		private bool m_readOnly;
		private bool m_multiValues;
		private string m_text;
		
		public MAColorSelector()
		{
			SetStyle (ControlStyles.Selectable, true);
			SetStyle (ControlStyles.OptimizedDoubleBuffer, true);
			TabStop = true;
			
			BackColor = MAColorTable.BackgroundColor;
			
			this.Size = new Size(100, 22);
		}
		
		protected override void Dispose(bool disposing)
		{
			GarraRa.MyDisposable.Dispose (ref m_selectedColorBrush);
					
			base.Dispose(disposing);
		}
		
		public void OnSelectedValueChanged()
		{
			if (SelectedValueChanged != null)
			{
				SelectedValueChanged (this, EventArgs.Empty);
			}
		}
		
		public event EventHandler SelectedValueChanged;
		
		void UpdateText()
		{
			// For example (255, 128, 0) becomes "255  128  0", with two spaces between values.
			m_text = string.Format ("{0}  {1}  {2}", m_selectedColor.R, m_selectedColor.G, m_selectedColor.B);
		}
		
		public Color SelectedColor
		{
			get { return m_selectedColor; }
			set
			{
				// There is no equality check, so assigning the same colour still raises
				// SelectedValueChanged and repaints.
				m_selectedColor = value;
				GarraRa.MyDisposable.Dispose (ref m_selectedColorBrush);
				UpdateText();
				OnSelectedValueChanged();
				Invalidate();
			}
		}
		
		public bool MultiValues
		{
			get { return m_multiValues; }
			set
			{
				if (m_multiValues == value) return;
				m_multiValues = value;
				
				Invalidate();
			}
		}
		
		public bool ReadOnly
		{
			get { return m_readOnly; }
			set
			{
				m_readOnly = value;
				Invalidate();
			}
		}
		
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			Invalidate();
		}
		
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			ShowDialog();
		}
		
		public void ShowDialog()
		{
			if (!Enabled) return;
			if (ReadOnly) return;
			
			var dlg = new ColorDialog();
			
			// Packed as 0x00BBGGRR, the Win32 COLORREF layout, so the current colour shows as a
			// custom swatch; pure red gives 255 and pure blue gives 16711680.
			dlg.CustomColors = new int[] {
				(m_selectedColor.R | (m_selectedColor.G << 8) | (m_selectedColor.B << 16))
			};
			
			dlg.Color = m_selectedColor;
			if (dlg.ShowDialog (FindForm()) == DialogResult.OK)
			{
				// Going through the property raises SelectedValueChanged; a cancelled dialog
				// leaves the colour and the event untouched.
				SelectedColor = dlg.Color;
			}
			
			dlg.Dispose();
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			var gr = e.Graphics;
			
			gr.SmoothingMode = SmoothingMode.AntiAlias;
			
			var full = ClientRectangle;
			var r = full;
			// Shrunk by one pixel so the right and bottom border lines fall inside the client
			// area.
			r.Width -= 1;
			r.Height -= 1;
			
			Brush brush;
			if (m_multiValues)
			{
				brush = MAColorTable.EditControlMultiValuesBackgroundBrush;
			}
			else
			{
				if (m_selectedColorBrush == null)
				{
					m_selectedColorBrush = new SolidBrush(m_selectedColor);
				}
				brush = m_selectedColorBrush;
			}
			
			// The radius is capped at half the smaller side: a 100x22 control gets 10, one 12
			// pixels high gets 6.
			int cornerRad = Math.Min (10, Math.Min(Width, Height) / 2);
			GraphicTools.DrawRoundedRectangle (gr, r, cornerRad, MAColorTable.EditControlBorderPen, brush);
			
			TextRenderer.DrawText (gr, m_text, Font, r, MAColorTable.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine);
		}
	}
}
