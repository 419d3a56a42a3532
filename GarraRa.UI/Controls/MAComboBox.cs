/*
 * Custom-drawn selector that keeps its items in an EventList and shows them in a
 * ToolStripDropDownMenu, rebuilt on the first open after any change to the items. The selection is
 * stored as both an index and the item, and it is set only through SelectedIndex. That setter
 * clamps the value, updates Text and raises the change events, and SelectedItem, SelectedEnum,
 * menu clicks, arrow keys and the mouse wheel all route through it. Assigning an EnumEnumerable
 * replaces the items with wrappers that display a descriptive name but compare equal to the bare
 * enum value. MultiValues hides the text and forces the change events on every assignment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarraRa.UI.Controls {

	/// <summary> A ComboBox which supports dynamic filing from an <see cref="EventList{T}" /> and from an <see cref="EnumEnumerable" />. </summary>
	public class MAComboBox : Control {

		EnumEnumerable m_enumEnumerable;
		/// <summary>
		/// Set by every item change and cleared when DropDown rebuilds the menu, so the menu is
		/// rebuilt only when needed; it starts true so that the first open builds the menu.
		/// </summary>
		bool m_needDropDownRefill = true;
		/// <summary>
		/// -1 means no selection; the SelectedIndex setter keeps it in step with m_selectedItem.
		/// </summary>
		int m_selectedIndex = -1;
		EventList<object> m_items = new EventList<object>();
		Font m_dropDownSignFont;
		/// <summary>
		/// When set, no text is painted, and every SelectedIndex assignment raises both change
		/// events even if nothing changed.
		/// </summary>
		bool m_multiValues;
		ToolStripDropDownMenu m_dropDown;
		object m_selectedItem;
		/// <summary>
		/// A single handler instance is attached to every generated menu item; each item carries
		/// its own index in Tag.
		/// </summary>
		EventHandler m_itemClick;

		/// <summary> Occurs when the selected index changes. </summary>
		public event EventHandler SelectedIndexChanged;

		/// <summary> Occurs when the selected value changes. </summary>
		public event EventHandler SelectedValueChanged;
		
		/// <summary> Occurs before the drop down menu appears. </summary>
		public event EventHandler BeforeDropDown;

		/// <summary> Occurs after the drop down menu is closed. </summary>
		public event EventHandler DropDownClosed;

		/// <summary> Creates a new <see cref="MAComboBox" />. </summary>
		public MAComboBox() {
			Text = "";
			BackColor = MAColorTable.BackgroundColor;
			SetStyle(ControlStyles.Selectable, true);
			TabStop = true;
			Size = new Size(100, 22);
			// The arrow glyph font is sized from the height at construction, which is 75% of 22,
			// or 16.5 pixels. A later resize only invalidates and does not rebuild this font.
			m_dropDownSignFont = new Font("Marlett", this.Height * 0.75f, GraphicsUnit.Pixel);
			
			m_dropDown = new ToolStripDropDownMenu();
			m_dropDown.Closed += DropDown_Closed;
			
			// Any change to the items marks the menu for rebuilding and lets a removal of the
			// selected item be handled.
			m_items.Change += ItemsChange;
			m_itemClick += ItemClick;
		}

		/// <summary> Releases all resources used by this <see cref="MAComboBox" />. </summary>
		/// <param name="disposing"><see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			m_items.Clear();
			this.Controls.Clear();
			MyDisposable.Dispose(ref m_dropDown);
			MyDisposable.Dispose(ref m_dropDownSignFont);
			base.Dispose(disposing);
		}

		/// <summary> Raises the <see cref="SelectedIndexChanged" /> event. </summary>
		public void OnSelectedIndexChanged() {
			if(SelectedIndexChanged != null) { SelectedIndexChanged(this, EventArgs.Empty); }
		}

		/// <summary> Raises the <see cref="SelectedValueChanged" /> event. </summary>
		public void OnSelectedValueChanged() {
			if(SelectedValueChanged != null) { SelectedValueChanged(this, EventArgs.Empty); }
		}

		/// <summary> Raises the <see cref="BeforeDropDown" /> event. </summary>
		void OnBeforeDropDown() {
			if(BeforeDropDown != null) { BeforeDropDown(this, EventArgs.Empty); }
		}

		/// <summary> Raises the <see cref="DropDownClosed" /> event. </summary>
		void OnDropDownClosed() {
			if(DropDownClosed != null) { DropDownClosed(this, EventArgs.Empty); }
		}

		/// <summary> Gets the drop down menu. </summary>
		public ToolStripDropDownMenu DropDownMenu {
			get { return m_dropDown; }
		}

		/// <summary> Shows the drop down menu. </summary>
		public void DropDown() {
			if(m_dropDown == null) { return; }
			// BeforeDropDown fires before the refill check, so handlers can still change Items and
			// have that change appear in this opening.
			OnBeforeDropDown();
			//Refill if needed
			if(m_needDropDownRefill) {
				m_needDropDownRefill = false;
				m_dropDown.Items.Clear();

				// Each menu item's Tag holds its position in m_items, and ItemClick reads it back
				// as the new SelectedIndex. This holds because the menu is rebuilt after every
				// item change.
				ToolStripMenuItem[] items = new ToolStripMenuItem[m_items.Count];
				int index = 0;
				foreach(object obj in m_items) {
					ToolStripMenuItem newItem = new ToolStripMenuItem(Convert.ToString(obj));
					newItem.Tag = index;
					newItem.Click += m_itemClick;
					items[index] = newItem;
					++index;
				}
				m_dropDown.Items.AddRange(items);
				
				// With no items, a single disabled placeholder is shown. ItemClick is not attached
				// to it, so it can never change the selection.
				if(m_dropDown.Items.Count == 0) {
					ToolStripMenuItem emptyItem = new ToolStripMenuItem("[no items]");
					emptyItem.Enabled = false;
					m_dropDown.Items.Add(emptyItem);
				}
			}

			//Update checked items
			int selIndex = SelectedIndex;
			int i = 0;
			foreach(ToolStripMenuItem stripItem in m_dropDown.Items) {
				bool check = selIndex == i;
				if(stripItem.Checked != check) { stripItem.Checked = check; }
				++i;
			}
			
			//Show the menu under the combo box
			m_dropDown.Show(this, new Point(0, this.Height));
		}

		/// <summary> Closes the drop down menu. </summary>
		public void CloseDropDown() { if(m_dropDown.Visible) { m_dropDown.Hide(); } }

		/// <summary> Toggles the drop down menu. If open, the menu is closed. If closed, the menu is shown. </summary>
		public void ToggleDropDown() { if(m_dropDown.Visible) CloseDropDown(); else DropDown(); }

		/// <summary> Gets or sets the <see cref="T:EnumEnumerable" />. </summary>
		public EnumEnumerable EnumEnumerable {
			get { return m_enumEnumerable; }
			set {
				// Assigning the same enumerable again returns at once, so the items and the
				// selection are kept.
				if(m_enumEnumerable == value) { return; }
				m_enumEnumerable = value;
				//Fill the list
				Items.Clear();
				if(m_enumEnumerable != null) {
					foreach(Enum enumValue in m_enumEnumerable) {
						// The wrappers show a descriptive name as text but still match the raw
						// enum value in Equals, which is what the SelectedEnum lookup relies on.
						Items.Add(new EnumComboBoxItem(enumValue));
					}
				}
			}
		}

		/// <summary> Gets or sets the selected enum value (<see cref="SelectedItem" />). </summary>
		public Enum SelectedEnum {
			get {
				EnumComboBoxItem en = SelectedItem as EnumComboBoxItem;
				if(en == null) { return null; }
				return en.Value;
			}
			set {
				// IndexOf with a raw enum value relies on EnumComboBoxItem.Equals accepting an
				// Enum. Any negative index that results clears the selection through the clamp in
				// SelectedIndex.
				int selIndex = value == null ? -1 : Items.IndexOf(value);
				SelectedIndex = selIndex;
			}
		}

		/// <summary> Gets or sets whether this <see cref="MAComboBox" /> represents multiple selected items. </summary>
		public bool MultiValues {
			get { return m_multiValues; }
			set {
				if(m_multiValues == value) { return; }
				m_multiValues = value;
				this.Invalidate();
			}
		}

		/// <summary> Gets or sets the selection. </summary>
		public int SelectedIndex {
			get { return m_selectedIndex; }
			set {
				int oldIndex = m_selectedIndex;
				object oldItem = m_selectedItem;
				
				//Clamp index
				int index = Math.Max(-1, Math.Min(m_items.Count - 1, value));

				// The value has just been clamped to the range -1 to Count-1. With 3 items, 7
				// becomes 2 and -5 becomes -1; with no items every value becomes -1.
				if(index < 0) {
					m_selectedIndex = -1;
					m_selectedItem = null;
					Text = "";
				} else {
					m_selectedIndex = index;
					m_selectedItem = m_items[m_selectedIndex];
					// Text takes the item's string form, and OnTextChanged turns that into a
					// repaint.
					Text = Convert.ToString(m_selectedItem);
				}
				
				// The old index and item were captured first, so each event fires only on a real
				// change unless MultiValues forces both. The item test compares references, so an
				// equal but distinct object still counts as a change.
				if(m_multiValues || oldIndex != m_selectedIndex) { OnSelectedIndexChanged(); }
				if(m_multiValues || oldItem != m_selectedItem) { OnSelectedValueChanged(); }
			}
		}

		/// <summary> Gets or sets the selected item. </summary>
		public object SelectedItem {
			get { return m_selectedItem; }
			set {
				// The value goes through IndexOf, so an object that is not in the list clears the
				// selection rather than being stored.
				int index = m_items.IndexOf(value);
				SelectedIndex = index;
			}
		}

		/// <summary> Gets an <see cref="T:IRangeList`1" /> containing the items in the combo box. </summary>
		public IRangeList<object> Items {
			get { return m_items; }
		}

		void ItemsChange(object sender, ItemEventArgs<object> e) {
			m_needDropDownRefill = true;
			// When the selected object is removed, assigning the current index again re-runs the
			// clamp and re-reads m_items at that position, then raises the change events.
			if(e.EventType == ListEventType.ItemRemoved && m_selectedItem == e.Item) { SelectedIndex = SelectedIndex; }
			// An item added or removed before the selected one moves it: the index follows it.
			else if(m_selectedIndex >= 0 && (m_selectedIndex >= m_items.Count || m_items[m_selectedIndex] != m_selectedItem)) { SelectedIndex = m_items.IndexOf(m_selectedItem); }
		}

		void ItemClick(object sender, EventArgs e) {
			ToolStripItem item = sender as ToolStripItem;
			if(item != null) {
				// DropDown stores an int in every generated item's Tag, so this unboxing cast
				// matches it.
				int index = (int)item.Tag;
				SelectedIndex = index;
			}
		}

		void DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
			OnDropDownClosed();
		}

		/// <summary> Handles the <see cref="Control.TextChanged" /> event. </summary>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected override void OnTextChanged(EventArgs e) {
			base.OnTextChanged(e);
			this.Invalidate();
		}

		/// <summary> Handles the <see cref="Control.SizeChanged" /> event. </summary>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			this.Invalidate();
		}

		/// <summary> Raises the <see cref="Control.MouseWheel" /> event. </summary>
		/// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseWheel(MouseEventArgs e) {
			base.OnMouseWheel(e);
			if(Enabled) {
				// One wheel notch is a Delta of 120, and a positive delta moves to an earlier
				// item: index 3 with a Delta of 240 gives 1. Targets out of range are ignored
				// rather than clamped, so the wheel stops at either end.
				int index = SelectedIndex - e.Delta / 120;
				if(index >= 0 && index < m_items.Count) { SelectedIndex = index; }
				if (e is HandledMouseEventArgs) ((HandledMouseEventArgs)e).Handled = true;
			}
		}

		/// <summary> Raises the <see cref="Control.MouseDown" /> event. </summary>
		/// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			// Select takes focus first, which switches the background to the focused brush; a
			// second click closes a menu that is already open.
			Select();
			ToggleDropDown();
		}

		/// <summary> Processes command keys. </summary>
		/// <param name="msg">The windows <see cref="Message" /> to process.</param>
		/// <param name="keyData">One of the values of <see cref="Keys" /> that represents the key to process.</param>
		/// <returns><see langword="true" /> if the command was processed by the control.</returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			bool handled = false;
			int index = -1;
			switch(keyData) {
				case Keys.Up:
					//Select above item
					index = SelectedIndex - 1;
					handled = true;
					break;
				case Keys.Down:
					//Select below item
					index = SelectedIndex + 1;
					handled = true;
					break;
			}
			
			// With nothing selected (-1), Down moves to index 0, while Up gives -2, which is
			// ignored.
			if(index >= 0 && index < m_items.Count) {
				SelectedIndex = index;
			}
			
			// Up and Down are reported as handled even at the ends of the list, so they are not
			// passed on for further processing.
			if(handled) { return true; }
      
      return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary> Handles the <see cref="Control.GotFocus" /> event. </summary>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus(e);
			Invalidate();
		}

		/// <summary> Handles the <see cref="Control.LostFocus" /> event. </summary>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected override void OnLostFocus(EventArgs e) {
			base.OnLostFocus(e);
			Invalidate();
		}

		/// <summary> Raises the <see cref="Control.Paint" /> event. </summary>
		/// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e) {
			Graphics g = e.Graphics;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			
			//Draw border
			Rectangle baseRect = this.ClientRectangle;
			Rectangle drawRect = baseRect;
			drawRect.Width -= 1;
			drawRect.Height -= 1;
			Brush back = MAColorTable.GetEditControlBackgroundBrush(Enabled, false, m_multiValues, Focused, false);
			// The corner radius is capped at 10 and at half the smaller side: a 100x22 control
			// gets 10, and a 100x14 control gets 7.
			int radius = Math.Min(10, Math.Min(this.Width, this.Height) / 2);

			GraphicTools.DrawRoundedRectangle(g, drawRect, radius, MAColorTable.EditControlBorderPen, back);
      
			//Draw text
			if(!m_multiValues) {
				drawRect = baseRect;
				drawRect.X += 2;
				// The text area gives up room at the right for the arrow; with a height of 22, the
				// width loses 17 pixels.
				drawRect.Width -= this.Height - 5;
				drawRect.Height += 1;
				TextRenderer.DrawText(g, this.Text, this.Font, drawRect, MAColorTable.EditControlTextColor, TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
			}

			//Draw drop down sign
			drawRect = baseRect;
			// The arrow is drawn in a square at the right edge whose side equals the control
			// height.
			drawRect.Width = this.Height;
			drawRect.X = this.Width - this.Height;
			TextRenderer.DrawText(g, "6", m_dropDownSignFont, drawRect, MAColorTable.EditControlTextColor);
		}

		/// <summary>
		/// Wraps an enum value with display text from MyDescriptionAttribute.GetName. ToString
		/// supplies that text to the menu and to Text, and Equals matches either another wrapper or
		/// the bare enum value.
		/// </summary>
		class EnumComboBoxItem {
			private Enum m_value;

			private string m_text;

			public EnumComboBoxItem(Enum value) {
				m_value = value;
				m_text = MyDescriptionAttribute.GetName(value);
			}

			public override string ToString() {
				return m_text;
			}

			public Enum Value {
				get { return m_value; }
			}

			public override bool Equals(object obj) {
				if(obj is Enum) {
					return object.Equals(m_value, obj);
				}
				EnumComboBoxItem other = obj as EnumComboBoxItem;
				return other != null && object.Equals(m_value, other.m_value);
			}

			/// <summary>
			/// Hashes only the wrapped value, so a wrapper and its bare enum hash alike, which
			/// keeps this in line with Equals.
			/// </summary>
			public override int GetHashCode() {
				return m_value.GetHashCode();
			}
		}
	}
}
