/*
 * Draws a group box in the theme colors from MAColorTable. The background is cleared to the theme
 * color, then a rounded border and the caption are painted over it. The border starts 6 pixels
 * down, and the caption is drawn from the top, 4 pixels in, with the background color behind it,
 * so it covers the border's top edge.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GarraRa.UI.Controls {
	/// <summary> A GroupBox using the program's color theme. </summary>
	public class MAGroupBox : GroupBox {

		/// <summary> Creates a new <see cref="MAGroupBox" />. </summary>
		public MAGroupBox () {
			//Set colors correctly
			BackColor = GarraRa.UI.MAColorTable.BackgroundColor;
			ForeColor = GarraRa.UI.MAColorTable.ForeColor;
		}

		/// <summary> Paints the background. </summary>
		/// <param name="pevent">A <see cref="PaintEventArgs" /> containing the event data.</param>
		protected override void OnPaintBackground(PaintEventArgs pevent) {
			Graphics g = pevent.Graphics;
			g.Clear(GarraRa.UI.MAColorTable.BackgroundColor);
		}

		/// <summary> Raises the paint event. </summary>
		/// <param name="e">A <see cref="PaintEventArgs" /> containing the event data.</param>
		protected override void OnPaint(PaintEventArgs e) {
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			
			//Draw borders
			Rectangle baseRect = this.ClientRectangle;
			Rectangle drawRect = baseRect;
			// Moving down 6 and shrinking the height by 7 keeps the bottom edge inside the client
			// area. The 1-pixel width cut keeps the right edge of the pen inside the control.
			drawRect.Y += 6;
			drawRect.Width -= 1;
			drawRect.Height -= 7;
			GraphicTools.DrawRoundedRectangle(g, drawRect, 10, GarraRa.UI.MAColorTable.BorderPen);
			
			//Draw text
			drawRect = baseRect;
			drawRect.X += 4;
			drawRect.Width -= 4;
			// Passing a background color fills the area behind the text, which blanks out the
			// border line where the caption sits.
			TextRenderer.DrawText(g, this.Text, this.Font, drawRect, GarraRa.UI.MAColorTable.ForeColor, GarraRa.UI.MAColorTable.BackgroundColor, TextFormatFlags.SingleLine);
		}
	}
}
