/*
 * Exercises the value editors (combo box, multi-field numeric box and track bar) and the colour
 * field with its brightness slider. Each control is shown through Ui.Show so it has a live window
 * while the test drives it. Each test wires change events into a list or counter first. It then
 * drives the control through properties and simulated wheel turns, and checks both the values and
 * the exact events raised. Every test ends by painting the control once and disposing the bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarraRa.Tests.Core;
using GarraRa.UI.Controls;
using Xunit;

namespace GarraRa.Tests.UI
{
    public class EditorTests
    {
        // The wheel as Mono delivers it: a plain MouseEventArgs.
        class WheelCombo : MAComboBox { public void Wheel(int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta)); } }
        /// <summary>
        /// Each wheel subclass only exposes the protected OnMouseWheel, so a test can turn the
        /// wheel without a mouse; a delta of 120 is one notch, so 240 is two.
        /// </summary>
        class WheelNumeric : MANumericUpDown { public void Wheel(int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta)); } }
        class WheelTrackBar : MATrackBar { public void Wheel(int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta)); } }

        // U5
        [Fact]
        public void ComboBoxSelectsFromItemsOrAnEnum()
        {
            var combo = new WheelCombo();
            using (Ui.Show(combo))
            {
                var events = new List<string>();
                // Both handlers log into one list, so the final assertion checks how index and
                // value events interleave, not just how many there are.
                combo.SelectedIndexChanged += (s, e) => events.Add("index " + combo.SelectedIndex);
                combo.SelectedValueChanged += (s, e) => events.Add("value " + combo.SelectedItem);
                combo.Items.AddRange(new[] { "alice", "bob", "carol" });
                combo.SelectedIndex = 7;  // clamped to the last item
                Assert.Equal("carol", combo.Text);
                combo.Items.Insert(0, "zed");  // the index follows the selected item
                Assert.Equal(3, combo.SelectedIndex);
                // Two notches up from index 3 land on index 1, "alice"; the expected log shows a
                // single index event for the whole turn.
                combo.Wheel(240);
                Assert.Equal("alice", combo.SelectedItem);
                combo.Items.Remove("alice");  // the selection moves on to what is now at its index
                Assert.Equal("bob", combo.SelectedItem);
                // Insert yields only an index event because the selected item stays "carol";
                // Remove yields only a value event because the index stays 1 while the item at it
                // changes.
                Assert.Equal(new[] { "index 2", "value carol", "index 3", "index 1", "value alice", "value bob" }, events);
                combo.Items.Clear();
                Assert.Equal(-1, combo.SelectedIndex);

                // An enum source replaces the plain items; the display text for Fast reads "Fast
                // mode" while Slow shows its bare name.
                combo.EnumEnumerable = new EnumEnumerable(typeof(TestMode));
                combo.SelectedEnum = TestMode.Slow;
                Assert.Equal(1, combo.SelectedIndex);
                combo.SelectedIndex = 0;
                Assert.Equal("Fast mode", combo.Text);
                // The drop-down menu lists the enum entries with the current one checked; clicking
                // an entry selects it, so the menu is opened before PerformClick.
                combo.DropDown();
                Assert.Equal(new[] { "Fast mode", "Slow" }, combo.DropDownMenu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.True(((ToolStripMenuItem)combo.DropDownMenu.Items[0]).Checked);
                combo.DropDownMenu.Items[1].PerformClick();
                Assert.Equal(TestMode.Slow, combo.SelectedEnum);
                combo.CloseDropDown();
                // A different enum type has no entry matching the old selection, so SelectedEnum
                // reads null.
                combo.EnumEnumerable = new EnumEnumerable(typeof(ListEventType));
                Assert.Null(combo.SelectedEnum);
                Ui.Paint(combo).Dispose();
            }
        }

        // U6
        [Fact]
        public void NumericUpDownEditsSeveralFields()
        {
            var numeric = new WheelNumeric { Width = 200, DimensionsCount = 3, Minimum = -10, Maximum = 10, DecimalPlaces = 1 };
            using (Ui.Show(numeric))
            {
                var changed = new List<int>();
                numeric.ValueChanged += (s, e) => changed.Add(e.Index);
                // 25 is clamped to the Maximum of 10, and the change is reported with index 1.
                numeric.SetValue(1, 25);
                Assert.Equal(10, numeric.GetValue(1));
                // Each dimension gets its own MATextBox child in field order, which the text
                // checks read directly.
                var fields = numeric.Controls.OfType<MATextBox>().ToArray();
                Assert.Equal(3, fields.Length);
                Assert.Equal("10.0", fields[1].Text);
                // Changing DecimalPlaces reformats text already shown: "10.0" becomes "10.00".
                numeric.DecimalPlaces = 2;
                Assert.Equal("10.00", fields[1].Text);
                // Typing into the inner text box parses back into field 2 and raises the second
                // change event.
                fields[2].TextBox.Text = "-2.5";
                Assert.Equal(-2.5m, numeric.GetValue(2));
                // The wheel acts on the focused field, so SubFocusIndex picks field 2 and DoEvents
                // lets the focus settle; one notch adds one: -2.5 + 1 = -1.5.
                numeric.SubFocusIndex = 2;
                Application.DoEvents();
                numeric.Wheel(120);
                Assert.Equal(-1.5m, numeric.GetValue(2));
                Assert.Equal(new[] { 1, 2, 2 }, changed.ToArray());
                // ReadOnly on the box is passed down to the fields.
                numeric.ReadOnly = true;
                Assert.True(fields[0].ReadOnly);
                numeric.SetMultiValues(0, true);
                Assert.True(numeric.MultiValues);
                Ui.Paint(numeric).Dispose();
            }
        }

        // U7
        [Fact]
        public void TrackBarSlidesOverANumberOrAnEnum()
        {
            var bar = new WheelTrackBar { Minimum = 0, Maximum = 10, Increment = 2, SnapToIncrement = true };
            using (Ui.Show(bar))
            {
                int changed = 0;
                bar.ValueChanged += (s, e) => changed++;
                // With SnapToIncrement and Increment 2, 5.2 goes to the nearest multiple of 2,
                // which is 6; 20 is then clamped to Maximum 10.
                bar.Value = 5.2m;
                Assert.Equal(6, bar.Value);  // snapped to the increment
                bar.Value = 20;
                Assert.Equal(10, bar.Value);
                // Two notches down move two increments, 10 - 2 × 2 = 6. The changes 6, 10 and 6
                // give the count of 3, so the turn raises one event.
                bar.Wheel(-240);
                Assert.Equal(6, bar.Value);
                Assert.Equal(3, changed);
                bar.DecimalPlaces = 2;
                // The formatted text is a private field, so reflection reads m_text to confirm
                // DecimalPlaces reformats it.
                Assert.Equal("6.00", typeof(MATrackBar).GetField("m_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bar));
                // An enum type sets the range from its members; TestMode shows two entries above,
                // so Maximum becomes 1.
                bar.ValueEnumType = typeof(TestMode);
                Assert.Equal(1, bar.Maximum);
                Ui.Paint(bar).Dispose();
            }
        }

        // U8
        [Fact]
        public void ColorFieldsPickAColorAndItsBrightness()
        {
            var plus = new MAColorSelectorPlus();
            using (Ui.Show(plus))
            {
                int changed = 0;
                plus.SelectedValueChanged += (s, e) => changed++;
                // Pure red reads as brightness 50. Moving the slider to 25 brings the red channel
                // from 255 to 128, and each of the two steps raises one SelectedValueChanged.
                plus.SelectedColor = Color.FromArgb(255, 0, 0);
                var brightness = plus.Controls.OfType<MATrackBar>().Single();
                Assert.Equal(50, brightness.Value);
                brightness.Value = 25;
                Assert.Equal(Color.FromArgb(128, 0, 0), plus.SelectedColor);
                Assert.Equal(2, changed);
                // MultiValues on the composite is passed down to its inner MAColorSelector.
                plus.MultiValues = true;
                Assert.True(plus.Controls.OfType<MAColorSelector>().Single().MultiValues);
                Ui.Paint(plus).Dispose();
            }

        }
    }
}
