/*
 * Draws the application's look for tool strips, menus and status strips on top of the Windows
 * Forms professional renderer, using colours, pens and brushes from MAColorTable. Menu item images
 * and check marks share one routine that frames checked items. Buttons get rounded highlight
 * rectangles. The status-bar grip is drawn as a shared icon.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GarraRa.UI.Resources;

namespace GarraRa.UI
{
	public class MAToolStripRenderer: ToolStripProfessionalRenderer
    {
		private MAColorTable m_colorTable;

		/// <summary>
		/// The cast assumes the base class keeps the table passed to it and that this table is an
		/// MAColorTable; otherwise it throws InvalidCastException.
		/// </summary>
		public MAToolStripRenderer(): base(MAColorTable.GetInstance())
		{
            m_colorTable = (MAColorTable) ColorTable;
			Init();
		}

		public MAToolStripRenderer(MAColorTable colorTable): base(colorTable)
		{
			m_colorTable = colorTable;
			Init();
		}

		private void Init()
		{
			
		}

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            e.TextColor = MAColorTable.ToolStripTextColor;
            base.OnRenderItemText(e);
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            // Status strips get no border at all.
            if (e.ToolStrip is StatusStrip)
            {
                return;
            }
            base.OnRenderToolStripBorder(e);
        }

	    protected override void OnRenderStatusStripSizingGrip(ToolStripRenderEventArgs e)
	    {
	        Rectangle rect = e.AffectedBounds;
	        // Puts a 16x16 icon in the bottom-right corner of the affected bounds. For example,
	        // right 400 and bottom 22 give (384, 6, 16, 16).
	        rect = new Rectangle(rect.Right - 16, e.AffectedBounds.Bottom - 16, 16, 16);
            e.Graphics.DrawImage(SharedImages.GetImage(ToolImageSize._16, SharedImages.Images.MAIMG_CONTROL_SIZEGRIP), rect);
	    }

		protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
		{
			if (e.Item is ToolStripMenuItem)
			{
				MyDrawItemImage(e);
			}
			else
			{
				base.OnRenderItemImage(e);
			}
		}

		protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
		{
			if (e.Item is ToolStripMenuItem)
			{
				if (e.Item.Image != null)
				{
					// Item.Image is rendered, but we want to render a Check Image.
				}
				else
				{
					MyDrawItemImage(e);
				}
			}
			else
			{
				base.OnRenderItemCheck(e);
			}
		}

		/// <summary>
		/// Checked items get a highlight fill, then the image, then a border drawn last so it sits
		/// on top. A checked item with no image gets the shared check icon. An unchecked item with
		/// no image draws nothing.
		/// </summary>
		private void MyDrawItemImage(ToolStripItemImageRenderEventArgs e)
		{
			Image image = e.Item.Image;
			bool isChecked = false;
			ToolStripMenuItem item = e.Item as ToolStripMenuItem;

			if (item != null)
            {
				isChecked = item.Checked;
			}

			if (image == null)
			{
				if (isChecked)
				{
					image = SharedImages.GetImage(ToolImageSize._16, SharedImages.Images.MAIMG_STATE_CHECKED);
				}
			}

			Rectangle rect = e.ImageRectangle;
			// Grows the frame 2 px left and up and 3 px wider and taller. For example, an image
			// rectangle (4, 3, 16, 16) gives a frame of (2, 1, 19, 19).
			Rectangle border = new Rectangle(rect.X - 2, e.ImageRectangle.Y - 2, e.ImageRectangle.Width + 3, e.ImageRectangle.Height + 3);
			
			if (isChecked)
			{
				e.Graphics.FillRectangle(MAColorTable.BackgroundHighlightBrush, border);
			}
			
			if (image != null)
			{
                e.Graphics.DrawImage(image, e.ImageRectangle);
			}
			
			if (isChecked)
			{
                e.Graphics.DrawRectangle(MAColorTable.BorderPen, border);
            }
		}

		protected override void OnRenderItemBackground(ToolStripItemRenderEventArgs e)
		{
			base.OnRenderItemBackground(e);
		}
		protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
		{
			var item = e.Item as ToolStripMenuItem;
			if (item != null)
			{
				// A top-level item (no OwnerItem) that is pressed, meaning its drop-down is open,
				// falls back to the base drawing. Every other selected item is filled with the
				// highlight brush.
				if (item.Selected && !(item.Pressed && (item.OwnerItem == null)))
				{
					e.Graphics.FillRectangle(MAColorTable.BackgroundHighlightBrush, e.Item.ContentRectangle);
				}
				else
				{
					base.OnRenderMenuItemBackground(e);
				}
			}
			else
			{
				base.OnRenderMenuItemBackground(e);
			}
		}
		protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
		{
			e.ArrowColor = MAColorTable.ToolStripDropDownArrowColor;
			base.OnRenderArrow(e);
		}
		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			Pen borderPen = null;
			Brush backgroundBrush = null;
			// One pixel narrower and shorter than the item, so the 1 px outline stays inside its
			// bounds.
			Rectangle rect = new Rectangle(0, 0, e.Item.Width - 1, e.Item.Height - 1);
			if (e.Item.Selected)
			{
				borderPen = MAColorTable.BorderPen;
			}
			// Selected alone gives an outline only. Pressed, or a checked ToolStripButton, adds
			// the highlight fill. When neither applies, both pen and brush stay null.
			if (e.Item.Pressed || (e.Item is ToolStripButton && ((ToolStripButton)e.Item).Checked == true))
			{
				borderPen = MAColorTable.BorderPen;
				backgroundBrush = MAColorTable.BackgroundHighlightBrush;
			}
			GraphicTools.DrawRoundedRectangle(e.Graphics, rect, 8, borderPen, backgroundBrush);
		}

		protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			Rectangle rect = new Rectangle(0, 0, e.Item.Width - 1, e.Item.Height - 1);
			// Highlighted states get the outline plus the fill. Otherwise the outline is still
			// drawn, so split buttons always show a border.
			if (e.Item.Selected || e.Item.Pressed || (e.Item is ToolStripButton && ((ToolStripButton)e.Item).Checked == true))
			{
				GraphicTools.DrawRoundedRectangle(e.Graphics, rect, 8, MAColorTable.BorderPen, MAColorTable.BackgroundHighlightBrush);
			}
			else
			{
				GraphicTools.DrawRoundedRectangle(e.Graphics, rect, 8, MAColorTable.BorderPen);
			}
			ToolStripSplitButton splitButton = e.Item as ToolStripSplitButton;
			if (splitButton != null)
			{
				DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, splitButton, splitButton.DropDownButtonBounds, MAColorTable.ToolStripDropDownArrowColor, ArrowDirection.Down));
			}
		}
	}
}
