/*
 * Themed single-line text field: a borderless TextBox inside a rounded frame painted in the edit
 * control colours. Text, TextChanged and LostFocus come from the inner box with this control as
 * sender, and focus given to this control goes on to the inner box. With MultiValues set the
 * frame shows the multi-values background and the inner box is hidden until it gets the focus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarraRa.UI.Controls
{
	public class MATextBox : Control
	{
		private TextBox m_textBox = new TextBox();
		private bool m_multiValues;
		private Corner m_roundedCorners = Corner.All;

		public MATextBox()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			BackColor = MAColorTable.BackgroundColor;

			m_textBox.BorderStyle = BorderStyle.None;
			m_textBox.TextChanged += TextBoxTextChanged;
			m_textBox.GotFocus += TextBoxGotFocus;
			m_textBox.LostFocus += TextBoxLostFocus;
			m_textBox.Parent = this;

			Size = new Size(100, 22);
			UpdateTextBox();
		}

		protected override void Dispose(bool disposing)
		{
			MyDisposable.Dispose(ref m_textBox);
			base.Dispose(disposing);
		}

		/// <summary> Gets the inner <see cref="System.Windows.Forms.TextBox" />; its Parent is this control. </summary>
		public TextBox TextBox
		{
			get { return m_textBox; }
		}

		public override string Text
		{
			get { return m_textBox.Text; }
			set { m_textBox.Text = value; }
		}

		public bool ReadOnly
		{
			get { return m_textBox.ReadOnly; }
			set
			{
				m_textBox.ReadOnly = value;
				UpdateTextBox();
			}
		}

		public bool MultiValues
		{
			get { return m_multiValues; }
			set
			{
				m_multiValues = value;
				UpdateTextBox();
			}
		}

		public Corner RoundedCorners
		{
			get { return m_roundedCorners; }
			set
			{
				m_roundedCorners = value;
				Invalidate();
			}
		}

		/// <summary> True while the inner box has the focus. </summary>
		public override bool Focused
		{
			get { return m_textBox.Focused; }
		}

		void UpdateTextBox()
		{
			bool focused = m_textBox.Focused;
			m_textBox.Visible = focused || !m_multiValues;
			m_textBox.BackColor = !Enabled ? MAColorTable.EditControlBackgroundColorDisabled
				: focused ? MAColorTable.EditControlBackgroundFocusedColor : MAColorTable.EditControlBackgroundColor;
			m_textBox.ForeColor = Enabled ? MAColorTable.EditControlTextColor : MAColorTable.ForeColorDisabled;
			Invalidate();
		}

		void TextBoxTextChanged(object sender, EventArgs e)
		{
			OnTextChanged(e);
		}

		void TextBoxGotFocus(object sender, EventArgs e)
		{
			UpdateTextBox();
		}

		void TextBoxLostFocus(object sender, EventArgs e)
		{
			UpdateTextBox();
			OnLostFocus(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			m_textBox.Visible = true;
			m_textBox.Focus();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			// Focus passed on to the inner box is not lost.
			if (!m_textBox.Focused)
				base.OnLostFocus(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			UpdateTextBox();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			int margin = Math.Min(Height / 2, 5);
			m_textBox.SetBounds(margin, (Height - m_textBox.Height) / 2, Math.Max(0, Width - 2 * margin), m_textBox.Height);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			Rectangle drawRect = ClientRectangle;
			drawRect.Width -= 1;
			drawRect.Height -= 1;
			bool focused = Focused;
			Brush back = MAColorTable.GetEditControlBackgroundBrush(Enabled, ReadOnly, m_multiValues, focused, false);
			Pen border = MAColorTable.GetEditControlBorderPen(Enabled, ReadOnly, m_multiValues, focused, false);
			int radius = Math.Min(10, Math.Min(Width, Height) / 2);
			GraphicTools.DrawRoundedRectangle(g, drawRect, radius, border, back, m_roundedCorners);
		}
	}
}
