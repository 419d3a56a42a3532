/*
 * A control that paints one shared image, chosen through Image, stretched over its client area,
 * using the image size SharedImages picks for the current width and height.
 */
using System.Windows.Forms;

using GarraRa.UI.Resources;

namespace GarraRa.UI.Controls
{
	public class MAImageBox : Control
	{
		private SharedImages.Images m_image = SharedImages.Images.MAIMG_MISC_IMAGEMISSING;

		public MAImageBox()
		{ 
		}

		public SharedImages.Images Image
		{
			get
			{
				return m_image;
			}
			set
			{ 
				m_image = value;
				// Invalidate makes the control repaint with the new image.
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			System.Drawing.Rectangle rect = this.ClientRectangle;
			ToolImageSize size = SharedImages.GetBestImageSize(rect.Width, rect.Height);
			System.Drawing.Image image = SharedImages.GetImage(size, m_image);
			// With no image found, nothing is drawn over the background.
			if (image != null)
			{
				e.Graphics.DrawImage(image, rect);
			}
		}
	}
}
