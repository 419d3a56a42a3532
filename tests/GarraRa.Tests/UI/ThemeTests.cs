/*
 * Checks the theme colours of the default black-orange style, switches to the gray style and
 * checks the background colour, background brush and menu strip colour, then restores the default.
 * It then applies the colours to a panel holding a text box and paints a tool strip drawn by the
 * library's renderer.
 */
using System.Drawing;
using System.Windows.Forms;
using GarraRa.UI;
using GarraRa.UI.Controls;
using GarraRa.UI.Resources;
using Xunit;

namespace GarraRa.Tests.UI
{
    public class ThemeTests
    {
        // U1
        [Fact]
        public void StylesLoadAndSwitch()
        {
            Assert.Equal(Color.FromArgb(26, 26, 26), MAColorTable.BackgroundColor);
            // The style is static and shared by other tests, so the finally block restores
            // BlackOrange even when an assertion fails.
            try
            {
                MAColorTable.SetStyle(UIStyle.Gray);
                Assert.Equal(Color.FromArgb(64, 64, 64), MAColorTable.BackgroundColor);
                Assert.Equal(Color.FromArgb(64, 64, 64), ((SolidBrush)MAColorTable.BackgroundBrush).Color);
                Assert.Equal(Color.FromArgb(48, 48, 48), MAColorTable.GetInstance().MenuStripBackground);
            }
            finally { MAColorTable.SetStyle(UIStyle.BlackOrange); }
            Assert.Equal(Color.FromArgb(26, 26, 26), MAColorTable.BackgroundColor);
            Assert.Equal(Color.Black, MAColorTable.GetInstance().MenuStripBackground);

            var panel = new Panel();
            var box = new TextBox();
            panel.Controls.Add(box);
            // Applying to the panel also reaches the nested text box, which gets the window colour
            // rather than the background colour.
            MAColorTable.GetInstance().ApplyColors(panel);
            Assert.Equal(MAColorTable.BackgroundColor, panel.BackColor);
            Assert.Equal(MAColorTable.WindowColor, box.BackColor);
            Assert.Equal(255, MAColorTable.EditControlTextColor.A);  // edit text is visible

            var strip = new ToolStrip { Renderer = new MAToolStripRenderer() };
            strip.Items.Add("File");
            // The strip is painted while its form is shown, and disposing the form afterwards
            // closes it.
            using (var form = Ui.Show(strip))
                Ui.Paint(strip);
            Assert.NotNull(GarraRa.UI.Resources.Brushes.MultiValuesBrush);
        }
    }
}
