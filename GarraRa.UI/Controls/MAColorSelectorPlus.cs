/*
 * Combines a color selector with a 0 to 100 percent track bar below it, which sets the lightness
 * of the chosen color. Picking a color stores it, caches its hue and saturation, and moves the
 * track bar to the color's lightness. Moving the track bar rebuilds the color from the cached hue
 * and saturation plus the new lightness, then pushes it into the selector. The m_updating flag
 * keeps each child's change event from feeding back into the other. Each path raises
 * SelectedValueChanged once, after both children agree.
 */
using GarraRa.Media;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GarraRa.UI.Controls;

public class MAColorSelectorPlus : Control
{
    /// <summary>
    /// Vertical pixels between the selector and the track bar, used by both the initial size and
    /// OnSizeChanged.
    /// </summary>
    private const int GAP = 2;

    private MAColorSelector m_colorSelector;
    private MATrackBar m_trackBar;

    /// <summary>
    /// Set while this control changes a child itself, so the child's change handler returns early
    /// instead of starting a second, circular update.
    /// </summary>
    private bool m_updating;
    private Color m_color;
    /// <summary>
    /// Hue and saturation are cached apart from m_color so that dragging lightness to 0 or 100,
    /// where black and white keep no hue, and back again restores the earlier hue.
    /// </summary>
    private float m_color_h;
    private float m_color_s;
    private Brush m_specialBrush;

    public event EventHandler SelectedValueChanged;

    public MAColorSelectorPlus()
    {
        m_colorSelector = new MAColorSelector();
        m_colorSelector.Parent = this;
        m_colorSelector.SelectedValueChanged += new EventHandler(ColorSelectorSelectedValueChanged);

        m_trackBar = new MATrackBar();
        m_trackBar.Parent = this;
        m_trackBar.FormatString = @"{0}\%";
        m_trackBar.DecimalPlaces = 0;
        m_trackBar.ValueChanged += new EventHandler(TrackBarValueChanged);
        m_trackBar.Minimum = 0;
        m_trackBar.Maximum = 100;
        m_trackBar.Value = 0;

        // The initial size is the selector's size, plus the track bar's height and the gap.
        Size = new Size(m_colorSelector.Width, m_colorSelector.Height + m_trackBar.Height + GAP);

        UpdateColorSelector();
        UpdateTrackBar();

        // Called once directly so the track bar is placed under the selector and gets its gradient
        // background.
        OnSizeChanged(null);
    }

    protected override void Dispose(bool disposing)
    {
        // The children are detached before they are released.
        Controls.Clear();
        MyDisposable.Dispose(ref m_colorSelector);
        MyDisposable.Dispose(ref m_trackBar);
        MyDisposable.Dispose(ref m_specialBrush);
        base.Dispose(disposing);
    }


    private void ColorSelectorSelectedValueChanged(object sender, EventArgs e)
    {
        if (m_updating) return;
        if (m_colorSelector == null) return;

        m_updating = true;

        SetColor(m_colorSelector.SelectedColor);
        UpdateTrackBar();

        m_updating = false;

        OnSelectedValueChanged();
    }

    private void TrackBarValueChanged(object sender, EventArgs e)
    {
        if (m_updating) return;
        if (m_colorSelector == null) return;

        m_updating = true;

        // For example, a track bar value of 75 gives a lightness of 0.75 with the cached hue and
        // saturation.
        var brightness = (float)m_trackBar.Value / 100;
        SetColor(m_color_h, m_color_s, brightness);
        UpdateColorSelector();

        m_updating = false;

        OnSelectedValueChanged();
    }

    private void SetColor(Color color)
    {
        m_color = color;
        m_color_h = color.GetHue();
        m_color_s = color.GetSaturation();
    }

    private void SetColor(float h, float s, float l)
    {
        m_color = MediaTools.ColorFromHSL(h, s, l);
        m_color_h = h;
        m_color_s = s;
    }

    private void UpdateTrackBar()
    {
        if (m_trackBar == null) return;

        // Color.GetBrightness returns HSL lightness in 0..1, so pure red (0.5) puts the track bar
        // at 50, matching the scale that TrackBarValueChanged reads.
        m_trackBar.Value = (decimal)(m_color.GetBrightness() * 100);
    }
    private void UpdateColorSelector()
    {
        if (m_colorSelector == null) return;
        m_colorSelector.SelectedColor = m_color;
    }


    public void OnSelectedValueChanged()
    {
        if (SelectedValueChanged != null)
            SelectedValueChanged(this, EventArgs.Empty);
    }

    public Color SelectedColor
    {
        get
        {
            if (m_colorSelector == null)
                return Color.Black;
            // Reads the color back from the selector rather than from m_color.
            return m_colorSelector.SelectedColor;
        }
        set
        {
            if (m_colorSelector == null) return;

            // Both children are updated under the flag, so neither handler runs, and only one
            // SelectedValueChanged is raised.
            m_updating = true;

            SetColor(value);
            UpdateColorSelector();
            UpdateTrackBar();

            m_updating = false;

            OnSelectedValueChanged();
        }
    }

    public bool MultiValues
    {
        get
        {
            if (m_colorSelector == null)
                return false;
            return m_colorSelector.MultiValues;
        }
        set
        {
            if (m_colorSelector == null) return;
            if (m_trackBar == null) return;

            m_colorSelector.MultiValues = value;
            m_trackBar.MultiValues = value;
        }
    }

    public bool ReadOnly
    {
        get
        {
            if (m_colorSelector == null)
                return true;
            return m_colorSelector.ReadOnly;
        }
        set
        {
            if (m_colorSelector == null) return;
            if (m_trackBar == null) return;

            m_colorSelector.ReadOnly = value;
            m_trackBar.ReadOnly = value;
        }
    }

    public void ShowDialog()
    {
        if (m_colorSelector == null) return;
        m_colorSelector.ShowDialog();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        if (m_colorSelector == null) return;
        if (m_trackBar == null) return;

        var r = ClientRectangle;
        m_colorSelector.Width = r.Width;

        m_trackBar.Top = m_colorSelector.Bottom + GAP;
        m_trackBar.Width = r.Width;
        // The track bar takes the height left under the selector, but never less than 4 pixels.
        m_trackBar.Height = Math.Max(4, r.Height - m_colorSelector.Bottom - GAP);

        // A black-to-white horizontal gradient shows the lightness scale behind the track bar.
        if (m_trackBar.Width > 0 && m_trackBar.Height > 0)
            m_trackBar.BackgroundBrush = new LinearGradientBrush(m_trackBar.ClientRectangle, Color.Black, Color.White, LinearGradientMode.Horizontal);

        // The previous brush is disposed, and the current one is kept so it can be released on the
        // next resize or in Dispose.
        MyDisposable.Dispose(ref m_specialBrush);
        m_specialBrush = m_trackBar.BackgroundBrush;
    }
}
