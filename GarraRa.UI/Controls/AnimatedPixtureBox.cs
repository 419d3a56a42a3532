/*
 * Animates a sprite strip: the image holds equal-width frames side by side, and a timer steps
 * through them. Each tick advances the frame index, wraps it, and invalidates the control. OnPaint
 * then fills the background with a cached brush and copies only the current frame's slice to the
 * top-left corner. Assigning an image starts the timer, and assigning null stops it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarraRa.UI.Controls {
  public class AnimatedPixtureBox : Control {
    private Image m_image;
    private Timer m_timer = new Timer();
    private Brush m_backgroundBrush;
    /// <summary>
    /// Index of the frame being shown, kept within 0..m_framesCount-1 by TimerTick.
    /// </summary>
    private int m_frame;
    private int m_framesCount;

    public AnimatedPixtureBox() {
      Size = new Size(16, 16);
      m_timer.Interval = 100;
      m_timer.Tick += TimerTick;
      SetStyle(ControlStyles.ResizeRedraw, true);
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
    }

    /// <summary>
    /// Both fields are released through MyDisposable with the field passed by ref.
    /// </summary>
    protected override void Dispose(bool disposing) {
      MyDisposable.Dispose(ref m_backgroundBrush);
      MyDisposable.Dispose(ref m_timer);
      base.Dispose(disposing);
    }

    private void TimerTick(Object sender, EventArgs e) {
      m_frame++;
      // Stepping past the last frame wraps around: with 4 frames, index 3 becomes 4 and then 4 % 4
      // = 0. The modulo also brings the index back into range if FramesCount was lowered. With no
      // frames, the index stays at 0.
      if (m_frame >= m_framesCount) {
        m_frame = m_framesCount > 0 ? m_frame % m_framesCount : 0;
      }
      Invalidate();
    }

    public Image Image {
      get {
        return m_image;
      }
      set {
        m_image = value;
        m_timer.Enabled = m_image != null;
        if (m_image != null) {
          // Frames are assumed to be square, so a 64x16 strip gives 64 / 16 = 4 frames. An image
          // narrower than it is tall yields 0 frames, and OnPaint then draws nothing.
          FramesCount = m_image.Width / m_image.Height;
        }
      }
    }

    public int FramesCount {
      get {
        return m_framesCount;
      }
      set {
        m_framesCount = value;
      }
    }

    public int Interval {
      get {
        return m_timer.Interval;
      }
      set {
        m_timer.Interval = value;
      }
    }

    protected override void OnPaint(PaintEventArgs e) {
      // The brush is created lazily here and dropped in OnBackColorChanged, so it always matches
      // the current BackColor.
      if (m_backgroundBrush == null) {
        m_backgroundBrush = new SolidBrush(BackColor);
      }
      e.Graphics.FillRectangle(m_backgroundBrush, e.ClipRectangle);
      if (DesignMode) {
        TextRenderer.DrawText(e.Graphics, "X", Font, new Point(0, 0), ForeColor);
      }
      if (m_image == null) {
        return;
      }
      if (m_framesCount <= 0) {
        return;
      }
      int w = m_image.Width / m_framesCount;
      int h = m_image.Height;
      // With a 64-pixel-wide strip and 4 frames, w is 16, so frame 2 copies source x 32..47 to
      // destination 0..15.
      var src = new Rectangle(w * m_frame, 0, w, h);
      var dest = new Rectangle(0, 0, w, h);
      e.Graphics.DrawImage(m_image, dest, src, GraphicsUnit.Pixel);
    }

    /// <summary>
    /// Left empty because OnPaint fills the clip rectangle itself; together with
    /// AllPaintingInWmPaint and double buffering, this avoids a separate background erase.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent) {
    }

    protected override void OnBackColorChanged(EventArgs e) {
      base.OnBackColorChanged(e);
      MyDisposable.Dispose(ref m_backgroundBrush);
    }
  }
}
