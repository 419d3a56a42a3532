/*
 * Lazily builds and caches two texture brushes that tile the text "multi values" over a
 * background, one brush per background color. Each is made on first access from a 60 by 22 bitmap
 * and then reused on every later access.
 */
namespace GarraRa.UI.Resources
{
    using System.Windows.Forms;
    using System.Drawing;
    using Microsoft.Win32;
    using Newtonsoft.Json;


    public static class Brushes
    {
        private static Brush m_multiValuesBrush;
        private static Brush m_multiValuesDisabledBrush;

        static Brush CreateTextBrush(string text, Brush foreBrush, Brush backBrush)
        {
            // The text is drawn three times, centered at the top middle and on the left and right
            // edges halfway down, so the halves cut by the tile edges join when the texture
            // repeats.
            var rect = new Rectangle(0, 0, 60, 22);

            var img = new Bitmap(rect.Width, rect.Height);
            using (Graphics g = Graphics.FromImage(img))
            {
                g.FillRectangle(backBrush, rect);
                var format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                using (Font font = new Font(Control.DefaultFont.FontFamily, 9, GraphicsUnit.Pixel))
                {
                    g.DrawString(text, font, foreBrush, rect.Width / 2, 0, format);
                    g.DrawString(text, font, foreBrush, 0, rect.Height / 2, format);
                    g.DrawString(text, font, foreBrush, rect.Width, rect.Height /2, format);
                }
            }
            var brush = new TextureBrush(img);
            img.Dispose();
            return brush;
        }

        public static Brush MultiValuesBrush
        {
            get
            {
                if (m_multiValuesBrush == null)
                    m_multiValuesBrush = CreateTextBrush("multi values", MAColorTable.EditControlTextBrush, MAColorTable.BackgroundBrush);
                return m_multiValuesBrush;
            }
        }

        public static Brush MultiValuesDisabledBrush
        {
            get
            {
                // Differs from MultiValuesBrush only in using the edit-control background.
                if (m_multiValuesDisabledBrush == null)
                    m_multiValuesDisabledBrush = CreateTextBrush("multi values", MAColorTable.EditControlTextBrush, MAColorTable.EditControlBackgroundBrush);
                return m_multiValuesDisabledBrush;
            }
        }
    }
}
