/*
 * Draws the lines of an ILogBuffer and counts its warnings and errors. Assigning Log subscribes to
 * GotLine and replays the existing lines to rebuild the counts. A new line only sets a repaint
 * flag. A 500 ms timer invalidates the control when that flag is set, so a burst of lines costs at
 * most one repaint per tick. OnPaint stacks the newest lines upward from the bottom at the offset
 * the scrollbar selects, then resets the scrollbar range to match the current line count.
 */
namespace GarraRa.UI.Controls
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using GarraRa.IO;

	public class MALogControl : System.Windows.Forms.Control
	{
		private ILogBuffer m_log;
		private System.Windows.Forms.VScrollBar m_scrollbar;
		private System.Windows.Forms.Timer m_timer;
		private bool m_needRepaint;
		private System.Windows.Forms.ContextMenuStrip m_cmsMain;
		int m_warningsCount = 0;
		int m_errorsCount = 0;

		public MALogControl()
		{
			// The control paints everything in OnPaint, double-buffered, and OnPaintBackground is
			// empty, which avoids flicker. It is Selectable so a click can focus it and it
			// receives mouse wheel input.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.Selectable, true);

			m_scrollbar = new VScrollBar();
			m_scrollbar.Dock = DockStyle.Right;
			m_scrollbar.Parent = this;
			m_scrollbar.Value = 0;
			m_scrollbar.Maximum = 0;
			m_scrollbar.Scroll+=new ScrollEventHandler(ScrollbarScroll);

			// Add context menu
			m_cmsMain = new ContextMenuStrip();
			ToolStripItem tsmi;
			tsmi = new ToolStripMenuItem();
			m_cmsMain.Items.AddRange(new ToolStripItem[] {tsmi});
			tsmi.Text = "&Copy";
			tsmi.Click+=new EventHandler(CopyToolStripMenuItemClick);
			this.ContextMenuStrip = m_cmsMain;

			m_timer = new Timer();
			// The timer gives the control its deferred repaint.
			m_timer.Interval = 500;
			m_timer.Tick+=new EventHandler(TimerTick);
			m_timer.Enabled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (m_log != null)
				m_log.GotLine -= new EventHandler<LogItemEventArgs>(LogGotLine);
			MyDisposable.Dispose(ref m_timer);
			MyDisposable.Dispose(ref m_cmsMain);
			base.Dispose(disposing);
		}

		#region Properties
		public ILogBuffer Log
		{
			get {return m_log;}
			set 
			{
				// Reassigning the same buffer returns early, so the counts are not reset and the
				// handler is not attached twice.
				if (m_log == value)
					return;
				if (m_log != null)
					m_log.GotLine-=new EventHandler<LogItemEventArgs>(LogGotLine);
				m_log = value;
				m_warningsCount = 0;
				m_errorsCount = 0;
				if (m_log != null)
				{
					// Subscribing and taking the snapshot both happen inside the buffer's SyncRoot
					// lock. The snapshot is replayed through LogGotLine to recount warnings and
					// errors.
					lock( m_log.SyncRoot )
					{
						m_log.GotLine+=new EventHandler<LogItemEventArgs>(LogGotLine);
						LogItem[] logItems = m_log.GetLines();
						foreach (LogItem logItem in logItems)
							LogGotLine(logItem);
					}
				}
				Invalidate();
			}
		}

		public int WarningsCount
		{
			get{return m_warningsCount;}
			set{m_warningsCount = value;}
		}

		public int ErrorsCount
		{
			get{return m_errorsCount;}
			set{m_errorsCount = value;}
		}

		#endregion

		#region Functions

		private void LogGotLine(object sender, LogItemEventArgs e)
		{
			LogGotLine(e.LogItem);
		}

		/// <summary>
		/// Only flags a repaint and updates the counts; drawing waits for the timer. Line types
		/// other than Warning and Error are not counted.
		/// </summary>
		private void LogGotLine(LogItem logItem)
		{
			m_needRepaint = true;

			switch(logItem.LogType)
			{
				case LogType.Warning:
					WarningsCount++;
					break;
				case LogType.Error:
					ErrorsCount++;
					break;
			}
		}
		
		private void ScrollbarScroll(object sender, ScrollEventArgs e)
		{
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			this.Focus();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// One wheel notch (Delta 120) moves one line. For example, Delta -240 at Value 10
			// gives 12, which moves toward newer lines. The result is clamped to the scrollbar
			// range.
			int val = m_scrollbar.Value - e.Delta / 120;
			val = Math.Max(m_scrollbar.Minimum, val);
			val = Math.Min(m_scrollbar.Maximum, val);
			if (val != m_scrollbar.Value)
			{
				m_scrollbar.Value = val;
				ScrollbarScroll(null, null);
			}
		}


		private void TimerTick(object sender, EventArgs e)
		{
			// Ticks can still arrive while the control is being torn down.
			if (this.IsDisposed)
				return;
			RepaintIfChanged();
		}

		public void RepaintIfChanged()
		{
			if (m_needRepaint)
				Repaint();
		}

		public void Repaint()
		{
			m_needRepaint = false;
			this.Invalidate();
		}

		private void CopyToolStripMenuItemClick(object sender, EventArgs e)
		{
			if (m_log != null)
			{
				LogItem[] items = m_log.GetLines();
				string txt = LogItem.ToString(items);
				Clipboard.SetText(txt);
			}
		}
		#endregion

		#region Overridden
		/// <summary>
		/// Left empty because OnPaint fills the clip rectangle with BackColor itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			using(SolidBrush br = new SolidBrush(this.BackColor))
			{
				g.FillRectangle(br, e.ClipRectangle);
				if (m_log != null)
				{
					LogItem[] logItems = m_log.GetLines();
					Rectangle r = ClientRectangle;
					r.Width-=m_scrollbar.Width;
					// Layout starts at the bottom edge. Each line is measured word-wrapped to the
					// width left of the scrollbar and placed above the previous one. The loop
					// stops once a line lies wholly above the top edge.
					r.Y = r.Bottom;
					Size sz = new Size(r.Width, 10000);

					// start counts how many of the newest lines are skipped. With 50 lines and
					// LargeChange 10, Maximum is 59, so Value 50 gives start 0 (newest at the
					// bottom) and Value 40 gives start 10. With an empty log, start clamps to 0
					// and the loop draws nothing.
					int start = m_scrollbar.Maximum-(m_scrollbar.LargeChange-1)-m_scrollbar.Value;
					start = Math.Max(0, Math.Min(logItems.Length-1,start));
					int numVisible = 0;
					for (int i = logItems.Length-1-start; i>=0; i--)
					{
						LogItem logItem = logItems[i];
						string txt;
						if (logItem.LogType == LogType.Divider)
							txt = "-";
						else
							txt = logItem.ToString();
						sz = TextRenderer.MeasureText(g, txt, this.Font, new Size(r.Width, 10000), TextFormatFlags.WordBreak);
						r.Y-=sz.Height;
						r.Height = sz.Height;
						if (r.Bottom < 0)
							break;

						Color color = this.ForeColor;
						bool drawText = true;
						// Errors draw in red and warnings in yellow. A divider draws a line
						// instead of its "-" placeholder text, which was only measured to size the
						// row.
						if (logItem.LogType == LogType.Error)
							color = Color.Red;
						else if (logItem.LogType == LogType.Warning)
							color = Color.Yellow;
						else if (logItem.LogType == LogType.Divider)
						{
							drawText = false;
							using(Pen pen = new Pen(ForeColor))
							{
								int y = r.Y + r.Height/2;
								g.DrawLine(pen, r.X, y, r.Right, y);
							}
						}
						if (drawText)
							TextRenderer.DrawText(g, txt, this.Font, r, color, this.BackColor, TextFormatFlags.WordBreak);
						numVisible++;
					}
					// The range is rebuilt from the line count on every paint. Value is set to
					// keep the same start, so at offset 0 the view keeps following new lines.
					m_scrollbar.Maximum = logItems.Length-1 + m_scrollbar.LargeChange;
					m_scrollbar.Value = Math.Min(m_scrollbar.Maximum, Math.Max(m_scrollbar.Minimum, m_scrollbar.Maximum - (m_scrollbar.LargeChange-1) - start));
				}
			}
		}
		#endregion
	}
}
