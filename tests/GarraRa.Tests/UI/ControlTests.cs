/*
 * Checks the shared image cache and a set of themed controls. SharedImages hands out images by
 * enum, message type or string key at fixed sizes, and keeps added bitmaps under generated keys.
 * The control tests show the controls on a form, drive their focus, text and visibility, and paint
 * them into bitmaps. GraphicTools' bounds, thumbnail and rounded-rectangle helpers and the Buttons
 * bar are checked last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GarraRa.UI;
using GarraRa.UI.Controls;
using GarraRa.UI.Resources;
using Xunit;
using Images = GarraRa.UI.Resources.SharedImages.Images;
using MessageType = GarraRa.UI.MessageType;

namespace GarraRa.Tests.UI
{
    public class ControlTests
    {
        // U2
        [Fact]
        public void SharedImagesAreFoundByEnumMessageTypeAndKey()
        {
            Assert.Equal(new Size(32, 32), SharedImages.GetImage(ToolImageSize._32, Images.MAIMG_DIALOG_INFO).Size);
            Assert.Equal(new Size(20, 20), SharedImages.GetImage(ToolImageSize._20, Images.MAIMG_ELEMENT_USER).Size);
            Assert.Same(SharedImages.GetImage(ToolImageSize._16, Images.MAIMG_DIALOG_INFO), SharedImages.GetImage(ToolImageSize._16, MessageType.Info));
            // Message has no image of its own and maps to the missing-image picture; string keys
            // are the enum names, and an unknown key gives null.
            Assert.Same(SharedImages.GetImage(ToolImageSize._16, Images.MAIMG_MISC_IMAGEMISSING), SharedImages.GetImage(ToolImageSize._16, MessageType.Message));
            Assert.Same(SharedImages.GetImage(ToolImageSize._16, Images.MAIMG_DIALOG_ERROR), SharedImages.GetImage(ToolImageSize._16, "MAIMG_DIALOG_ERROR"));
            Assert.Null(SharedImages.GetImage(ToolImageSize._16, "no such key"));
            // GetBestImageSize picks one of the fixed sizes: 18 by 12 gives 20, 40 by 10 gives 32.
            Assert.Equal(ToolImageSize._20, SharedImages.GetBestImageSize(18, 12));
            Assert.Equal(ToolImageSize._32, SharedImages.GetBestImageSize(40, 10));

            var picture = new Bitmap(64, 64);
            // An added bitmap gets a key starting with //; adding it again returns the same key,
            // and lookups scale it to the size asked, here 64 down to 16.
            string key = SharedImages.AddImage(picture);
            Assert.StartsWith("//", key);
            Assert.Equal(key, SharedImages.AddImage(picture));
            Assert.Equal(new Size(16, 16), SharedImages.GetImage(ToolImageSize._16, key).Size);
            SharedImages.RemoveImage(key);
            SharedImages.RemoveImage(picture);
            // Two adds are matched by two removals, one by key and one by bitmap; a third removal
            // throws.
            Assert.Throws<Exception>(() => SharedImages.RemoveImage(picture));
            Assert.Equal(0, SharedImages.RemoveUnusedImages());  // kept for ten minutes
            Assert.NotNull(SharedImages.GetImage(ToolImageSize._32, key));
        }

        // U3
        [Fact]
        public void ThemedBasicControlsShowAndPaint()
        {
            var text = new MATextBox { Location = new Point(0, 0) };
            var other = new MAButton { Text = "OK", Location = new Point(0, 30) };
            var group = new MAGroupBox { Text = "Group", Location = new Point(0, 60) };
            var image = new MAImageBox { Image = Images.MAIMG_DIALOG_WARNING, Size = new Size(20, 20), Location = new Point(0, 170) };
            // A 64 by 16 image gives four frames; the third box has no image at all.
            var animated = new AnimatedPixtureBox { Image = new Bitmap(64, 16), Location = new Point(30, 170) };
            var still = new AnimatedPixtureBox { BackColor = Color.Red, Location = new Point(60, 170) };
            using (var form = Ui.Show(text, other, group, image, animated, still))
            {
                object sender = null;
                text.TextChanged += (s, e) => sender = s;
                // Text typed into the inner TextBox raises TextChanged with the outer control as
                // sender, and Text stays in step both ways.
                text.TextBox.Text = "typed";
                Assert.Same(text, sender);
                Assert.Equal("typed", text.Text);
                text.Text = "set";
                Assert.Equal("set", text.TextBox.Text);
                Assert.Same(text, text.TextBox.Parent);

                // Focus passes to the inner box while the outer control also reports Focused;
                // moving focus to the button raises LostFocus once.
                text.Focus();
                Application.DoEvents();
                Assert.True(text.TextBox.Focused);
                Assert.True(text.Focused);
                int lost = 0;
                text.LostFocus += (s, e) => lost++;
                other.Focus();
                Application.DoEvents();
                Assert.False(text.Focused);
                Assert.Equal(1, lost);

                // MultiValues hides the inner box until the control is selected; ReadOnly is
                // passed on to the inner box.
                text.MultiValues = true;
                Assert.False(text.TextBox.Visible);  // the multi-values background shows
                text.Select();
                Application.DoEvents();
                Assert.True(text.TextBox.Visible);
                text.ReadOnly = true;
                Assert.True(text.TextBox.ReadOnly);

                Assert.Equal(4, animated.FramesCount);
                using (var painted = Ui.Paint(still))  // no image: the background still fills it
                    Assert.Equal(Color.Red.ToArgb(), painted.GetPixel(8, 8).ToArgb());
                // Each control on the form is painted once, so a paint that throws fails the test.
                foreach (Control control in form.Controls)
                    Ui.Paint(control).Dispose();
            }

            var source = new Bitmap(40, 20);
            using (var g = Graphics.FromImage(source))
                g.FillRectangle(System.Drawing.Brushes.Red, 10, 5, 10, 5);
            // On a new transparent bitmap, GetRealBitmapSize returns the bounds of the drawn
            // pixels, here the red 10 by 5 block at (10, 5).
            Assert.Equal(new Rectangle(10, 5, 10, 5), GraphicTools.GetRealBitmapSize(source));
            Assert.Equal(new Size(16, 16), GraphicTools.CreateThumbnail(source, false, new Size(16, 16), false).Size);
            using (var g = Graphics.FromImage(source))  // too small a corner: a plain rectangle
                GraphicTools.DrawRoundedRectangle(g, new Rectangle(0, 0, 9, 9), 1, null, System.Drawing.Brushes.Blue);
            Assert.Equal(Color.Blue.ToArgb(), source.GetPixel(5, 5).ToArgb());
        }

        // U4
        [Fact]
        public void ButtonBarShowsTheAskedButtonsAndReportsClicks()
        {
            // OKCancel shows two buttons whose Tags name them; ButtonClicked reports each click
            // with its ButtonType, in click order.
            var bar = new Buttons { VisibleButtons = ButtonType.OKCancel, Dock = DockStyle.Bottom };
            using (Ui.Show(bar))
            {
                var clicked = new List<ButtonType>();
                bar.ButtonClicked += (s, b) => clicked.Add(b);
                Assert.Equal("Ok", bar.AcceptButton.Tag);
                Assert.Equal("Cancel", bar.CancelButton.Tag);
                Assert.True(bar.AcceptButton.Visible);
                bar.AcceptButton.PerformClick();
                bar.CancelButton.PerformClick();
                Assert.Equal(new[] { ButtonType.Ok, ButtonType.Cancel }, clicked.ToArray());

                // YesNo has no accept or cancel button, so both properties become null.
                bar.VisibleButtons = ButtonType.YesNo;
                Assert.Null(bar.AcceptButton);
                Assert.Null(bar.CancelButton);
            }
        }
    }
}
