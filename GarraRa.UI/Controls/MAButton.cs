/*
 * Owner-drawn button that paints a rounded rectangle whose pen and brush depend on state, with the
 * precedence disabled, pressed, hovered, then focused. The mouse overrides set hover and press
 * flags and invalidate so each change repaints. OnPaint clears to the parent's back color itself,
 * which is why background painting is suppressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace GarraRa.UI.Controls
{
	public class MAButton : Button
	{
		public MAButton()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		private bool m_hovered = false;
		private bool m_pressed = false;

		protected override void OnMouseEnter(EventArgs e)
		{
			m_hovered = true;
			base.OnMouseEnter(e);
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			m_hovered = false;
			base.OnMouseLeave(e);
			Invalidate();
		}
	
		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			base.OnMouseDown (mevent);
			m_pressed = true;
			Invalidate();

		}

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			m_pressed = false;
			base.OnMouseUp(mevent);
			Invalidate();
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// don't paint the background
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			Pen border = MAColorTable.BorderPen;
			Color textColor = MAColorTable.ForeColor;
			Brush bg = MAColorTable.ButtonBackgroundBrush;

			if (! Enabled)
			{
				border = MAColorTable.BorderPenDisabled;
				textColor = MAColorTable.ForeColorDisabled;
			}
			else if (m_pressed) 
			{
				border = MAColorTable.BorderPenHightlight;
				bg = MAColorTable.ButtonPressedBackgroundBrush;
			}
			else if (m_hovered)
			{
				border = MAColorTable.BorderPenHightlight;
				bg = MAColorTable.ButtonSelectedBackgroundBrush;
			}
			else if (Focused)
			{
				border = MAColorTable.BorderPenHightlight;
			}

			Rectangle bounds = ClientRectangle;
			Rectangle borderBounds = bounds;
			// Shrinking by one pixel keeps the right and bottom edges of the border stroke inside
			// the client area.
			borderBounds.Width -= 1;
			borderBounds.Height -= 1;

			Graphics g = pevent.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			// fill weith backround if necessary
			// this is to fill the corners
			Color color = MAColorTable.BackgroundColor;
			if (Parent != null)
			{
				color = Parent.BackColor;
			}
			g.Clear(color);

			// The radius is capped at 10 and at half the smaller side: an 80x20 button gets 10, a
			// 30x14 button gets 7.
			int radius = Math.Min (10, Math.Min (Width, Height) / 2);

			GraphicTools.DrawRoundedRectangle(g, borderBounds, radius, border, bg);
			
			if (Image == null) 
			{
				TextRenderer.DrawText(g, Text, Font, bounds, textColor, TextFormatFlags.SingleLine |TextFormatFlags.VerticalCenter|TextFormatFlags.HorizontalCenter);
			}
			else 
			{
				// centered image-> center image+text together and align text to image position
				Rectangle imageBounds = new Rectangle(new Point(), Image.Size);
		
				// Image and text are centered as a pair: for a 100x30 button, a 16x16 image and
				// text measuring 40x15, the image starts at x 42 and then moves left by 22 to 20.
				// The text box starts at (100-56)/2+16+2 = 40 with y 7, leaving a 4 pixel gap
				// after the image.
				imageBounds.Offset((bounds.Width-imageBounds.Width) /2, (bounds.Height-imageBounds.Height) / 2);
				string txt = null;
				if (! String.IsNullOrEmpty (Text))
				{
					txt = Text;
					Size sizeText = TextRenderer.MeasureText(txt, Font);
					imageBounds.X -= (sizeText.Width / 2+2);
					Rectangle textBounds = new Rectangle ((bounds.Width-(sizeText.Width+imageBounds.Width)) / 2 + imageBounds.Width + 2, (bounds.Height- sizeText.Height)/2, sizeText.Width, sizeText.Height);
					
					TextRenderer.DrawText(g, txt, Font, textBounds, textColor);

				}
				
				g.DrawImageUnscaled (Image, imageBounds);
			}
		}
	
	}
}
