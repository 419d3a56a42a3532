using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarraRa.Tests.UI
{
    // Hosts controls in a shown form under Xvfb and paints them the way the screen would.
    static class Ui
    {
        public static Form Show(params Control[] controls)
        {
            var form = new Form { ClientSize = new Size(400, 300) };
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static Bitmap Paint(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }
    }
}
