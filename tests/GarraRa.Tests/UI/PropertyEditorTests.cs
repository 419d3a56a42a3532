/*
 * Checks that each property type gets the right editor, and that editors read from and write back
 * to every bound source. Editor builds the control for a type through the factory and attaches one
 * source per element, so tests with two elements see the mixed-value state. Edits go to the inner
 * control, which Inner finds one level below the editor's own children, and must reach each
 * element; element changes show after ForceUpdate. The second class covers PropertiesBox, which
 * merges several elements' properties into one editor per type, and ElementPropertyBox, which
 * keeps a history of shown elements.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarraRa.Media;
using GarraRa.Props;
using GarraRa.Tests.Core;
using GarraRa.UI.Controls;
using GarraRa.UI.Controls.PropertyControls;
using Xunit;
using CheckBoxPropertyBox = GarraRa.UI.Controls.PropertyControls.CheckBoxPropertyBox;
using ColorPropertyBox = GarraRa.UI.Controls.PropertyControls.ColorPropertyBox;
using ComboPropertyBox = GarraRa.UI.Controls.PropertyControls.ComboPropertyBox;
using TrackBarPropertyBox = GarraRa.UI.Controls.PropertyControls.TrackBarPropertyBox;

namespace GarraRa.Tests.UI
{
    public class PropertyEditorTests
    {
        /// <summary>
        /// Builds the editor at width 300 with the final flag true, attaches the sources in order,
        /// and fails the test unless the factory returned T.
        /// </summary>
        static T Editor<T>(int propertyType, params PropertyItem[] sources) where T : PropertyItemControlBase
        {
            var editor = PropertyItemControlBase.CreateControl(PropertyType.GetPropertyType(propertyType), 300, true);
            foreach (var source in sources)
                editor.DataSources.Add(source);
            return Assert.IsType<T>(editor);
        }

        /// <summary>
        /// Each editor must hold exactly one Label as a direct child, its name; Single throws
        /// otherwise.
        /// </summary>
        static Label NameLabel(Control editor)
        {
            return editor.Controls.OfType<Label>().Single();
        }

        /// <summary>
        /// Looks only at grandchildren, the controls inside the editor's own children, and demands
        /// exactly one of type T.
        /// </summary>
        static T Inner<T>(Control editor) where T : Control
        {
            return editor.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<T>().Single();
        }

        // U22: check box, with the indeterminate state of mixed sources
        [Fact]
        public void CheckBoxEditor()
        {
            Light a = new Light("a"), b = new Light("b") { Visible = false };
            // Indexing a light by property id gives its property item; one visible and one hidden
            // light make the check box indeterminate.
            var editor = Editor<CheckBoxPropertyBox>((int)UiProp.Visible, a[UiProp.Visible], b[UiProp.Visible]);
            using (Ui.Show(editor))
            {
                Assert.Equal(CheckState.Indeterminate, editor.CheckBox.CheckState);
                b.Visible = true;
                // ForceUpdate re-reads both sources after b changes, so the state checked is the
                // refreshed one.
                editor.ForceUpdate();
                Assert.Equal(CheckState.Checked, editor.CheckBox.CheckState);  // no longer mixed
                // Setting the state writes it to every source.
                editor.CheckBox.CheckState = CheckState.Unchecked;  // as a click sets it
                Assert.False(a.Visible);
                Assert.False(b.Visible);
                Assert.Equal("Visible", NameLabel(editor).Text);
            }
        }

        // U22: colour field
        [Fact]
        public void ColorEditor()
        {
            Light a = new Light("a") { Color = Color.Red }, b = new Light("b") { Color = Color.Red };
            var editor = Editor<ColorPropertyBox>((int)UiProp.Color, a[UiProp.Color], b[UiProp.Color]);
            using (Ui.Show(editor))
            {
                var selector = Inner<MAColorSelectorPlus>(editor);
                // Compared by ARGB because a Color built from values is not equal to the named
                // Color.Red even with the same channels.
                Assert.Equal(Color.Red.ToArgb(), selector.SelectedColor.ToArgb());
                selector.SelectedColor = Color.Blue;
                // The new colour is written to every source; b, the last one, is checked.
                Assert.Equal(Color.Blue, b.Color);
            }
        }

        // U22: combo box over an enum
        [Fact]
        public void ComboEditor()
        {
            Lamp a = new Lamp("a"), b = new Lamp("b") { Mode = TestMode.Slow };
            var editor = Editor<ComboPropertyBox>((int)TestProp.Mode, a[TestProp.Mode], b[TestProp.Mode]);
            using (Ui.Show(editor))
            {
                var combo = Inner<MAComboBox>(editor);
                // Fast and Slow across the sources make the combo multi-valued while it shows
                // Fast. Choosing Slow writes it to both and clears the mixed state.
                Assert.True(combo.MultiValues);
                Assert.Equal(TestMode.Fast, combo.SelectedEnum);
                combo.SelectedEnum = TestMode.Slow;
                Assert.Equal(TestMode.Slow, a.Mode);
                Assert.False(combo.MultiValues);
            }
        }

        // U22: number, bounded int and float in the current unit
        [Fact]
        public void NumberEditor()
        {
            Lamp a = new Lamp("a") { Count = 4 };
            // Count and Height both get a NumberPropertyBox; Height is set after the editor is
            // built, so ForceUpdate pulls in 1.5.
            var count = Editor<GarraRa.UI.Controls.PropertyControls.NumberPropertyBox>((int)TestProp.Count, a[TestProp.Count]);
            var height = Editor<GarraRa.UI.Controls.PropertyControls.NumberPropertyBox>((int)TestProp.Height, a[TestProp.Height]);
            a.Height = 1.5f;
            height.ForceUpdate();
            using (Ui.Show(count, height))
            {
                var numeric = Inner<MANumericUpDown>(count);
                Assert.Equal(10, numeric.Maximum);  // the int bounds of the property
                // 12 exceeds the property's bound, so the value written back is 10.
                numeric.Value = 12;
                Assert.Equal(10, a.Count);
                try
                {
                    // With centimetres as the dimension unit, 1.5 m shows as 150 and an entry of
                    // 200 is stored as 2 m; UpdateLabelText adds the unit to the name. The unit
                    // manager is global, so the finally block restores metres for other tests.
                    UnitManager.GlobalManager.SetCurrentUnit(UnitClass.Dimension, UnitManager.GetUnit(UnitType.Centimeter));
                    height.UpdateLabelText();
                    height.ForceUpdate();
                    Assert.Equal(150, Inner<MANumericUpDown>(height).Value);
                    Inner<MANumericUpDown>(height).Value = 200;
                    Assert.Equal(2f, a.Height);
                    Assert.Equal("Height [cm]", NameLabel(height).Text);
                }
                finally { UnitManager.GlobalManager.SetCurrentUnit(UnitClass.Dimension, UnitManager.GetUnit(UnitType.Meter)); }
            }
        }

        // U22: track bar for a hinted property
        [Fact]
        public void TrackBarEditor()
        {
            var a = new Light("a") { Level = 30 };
            var editor = Editor<TrackBarPropertyBox>((int)UiProp.Level, a[UiProp.Level]);
            using (Ui.Show(editor))
            {
                var bar = Inner<MATrackBar>(editor);
                // The bar takes its Maximum of 100 from the property, and moving it writes the
                // level back.
                Assert.Equal(100, bar.Maximum);
                Assert.Equal(30, bar.Value);
                bar.Value = 75;
                Assert.Equal(75, a.Level);
            }

            var beam = Editor<TrackBarPropertyBox>((int)UiProp.Beam, new Light("b") { Beam = Beam.Wash }[UiProp.Beam]);
            using (Ui.Show(beam))
            {
                // Clearing and re-adding the same source checks that the bar is rebuilt with the
                // same range and value, 2 for Wash, rather than left empty.
                var source = beam.DataSources[0];
                beam.DataSources.Clear();  // an empty selection, then a new one
                beam.DataSources.Add(source);
                Assert.Equal(2, Inner<MATrackBar>(beam).Maximum);
                Assert.Equal(2, Inner<MATrackBar>(beam).Value);
            }
        }

        // U22: text, label and the read-only default box
        [Fact]
        public void TextLabelAndDefaultEditors()
        {
            // a and b differ in Serial, so the label shows the first value followed by " [...]".
            // Installed gets the default box, read-only and showing DateTime.ToString().
            Light a = new Light("a") { Serial = "S1", Installed = new DateTime(2020, 1, 2) }, b = new Light("b") { Serial = "S2" };
            var note = new Lamp("n") { Note = "hello" };
            var text = Editor<TextPropertyBox>((int)TestProp.Note, note[TestProp.Note]);
            var label = Editor<LabelPropertyBox>((int)UiProp.Serial, a[UiProp.Serial], b[UiProp.Serial]);
            var other = Editor<DefaultPropertyBox>((int)UiProp.Installed, a[UiProp.Installed]);
            using (Ui.Show(text, label, other))
            {
                var box = Inner<MATextBox>(text);
                Assert.Equal("hello", box.Text);
                // Typing into the inner TextBox writes straight to Note.
                box.TextBox.Text = "changed";
                Assert.Equal("changed", note.Note);
                Assert.Equal("S1 [...]", Inner<Label>(label).Text);
                Assert.True(Inner<MATextBox>(other).ReadOnly);
                Assert.Equal(new DateTime(2020, 1, 2).ToString(), Inner<MATextBox>(other).Text);
            }
        }

        // U22: vector and quaternion fields
        [Fact]
        public void VectorEditor()
        {
            Lamp a = new Lamp("a") { Position = new Vector3(1, 2, 3) }, b = new Lamp("b") { Position = new Vector3(1, 5, 3) };
            var position = Editor<GarraRa.UI.Controls.PropertyControls.VectorPropertyBox>((int)TestProp.Position, a[TestProp.Position], b[TestProp.Position]);
            var rotation = Editor<GarraRa.UI.Controls.PropertyControls.VectorPropertyBox>((int)TestProp.Rotation, a[TestProp.Rotation]);
            var aim = Editor<GarraRa.UI.Controls.PropertyControls.VectorPropertyBox>((int)UiProp.Aim, new Light("l")[UiProp.Aim]);
            using (Ui.Show(position, rotation, aim))
            {
                // Only Y differs between a (2) and b (5), so field 1 alone is multi-valued.
                var fields = Inner<MANumericUpDown>(position);
                Assert.Equal(3, fields.DimensionsCount);
                Assert.True(fields.GetMultiValues(1));
                Assert.False(fields.GetMultiValues(0));
                // Setting Z writes 7 into both positions while each keeps its own X and Y.
                fields.SetValue(2, 7);
                Assert.Equal(new Vector3(1, 2, 7), a.Position);
                Assert.Equal(new Vector3(1, 5, 7), b.Position);
                position.DataSources.Clear();  // an empty selection, then a new one
                position.DataSources.Add(a[TestProp.Position]);
                Assert.Equal(7, fields.GetValue(2));

                var angles = Inner<MANumericUpDown>(rotation);
                // The angle is stored as a rotation; the check converts its Euler Y from radians
                // to degrees, to two decimal places.
                angles.SetValue(1, 90);  // degrees in the current rotation unit
                Assert.Equal(90f, a.Rotation.ToEulerAngle().Y * 180 / (float)Math.PI, 2);
                // Aim gets two fields, not three.
                Assert.Equal(2, Inner<MANumericUpDown>(aim).DimensionsCount);
            }
        }

        // U22: the older generation of editors shares the base
        [Fact]
        public void OlderEditorsBindTheSameWay()
        {
            // These editors are built directly from a property type, a width and a flag, then
            // bound through DataSources like the factory ones.
            Lamp a = new Lamp("a") { Count = 4, On = true }, b = new Lamp("b") { On = false };
            var number = new GarraRa.UI.Controls.NumberPropertyBox(PropertyType.GetPropertyType((int)TestProp.Count), 300, true);
            number.DataSources.Add(a[TestProp.Count]);
            var check = new GarraRa.UI.Controls.CheckBoxPropertyBox(PropertyType.GetPropertyType((int)TestProp.On), 300, true);
            check.DataSources.Add(a[TestProp.On]);
            check.DataSources.Add(b[TestProp.On]);
            var vector = new GarraRa.UI.Controls.VectorPropertyBox(PropertyType.GetPropertyType((int)TestProp.Position), 300, false);
            vector.DataSources.Add(a[TestProp.Position]);
            using (Ui.Show(number, check, vector))
            {
                var numeric = Inner<MANumericUpDown>(number);
                Assert.Equal(10, numeric.Maximum);
                numeric.Value = 6;
                Assert.Equal(6, a.Count);
                // On differs between a and b, so this check box is indeterminate too.
                Assert.Equal(CheckState.Indeterminate, Inner<CheckBox>(check).CheckState);
                Inner<MANumericUpDown>(vector).SetValue(0, 4);
                Assert.Equal(4f, a.Position.X);
                // Rebinding after Clear must show the 4 written before.
                vector.DataSources.Clear();
                vector.DataSources.Add(a[TestProp.Position]);
                Assert.Equal(4, Inner<MANumericUpDown>(vector).GetValue(0));
            }
        }
    }
}

namespace GarraRa.Tests.UI
{
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using GarraRa.Tests.Core;
    using GarraRa.UI.Controls;
    using GarraRa.UI.Controls.PropertyControls;
    using Xunit;

    public class PropertiesPanelTests
    {
        // U23: one editor per property type of the selected elements
        [Fact]
        public void PropertiesBoxBuildsOneEditorPerType()
        {
            Lamp a = new Lamp("a") { Dimmer = 10 }, b = new Lamp("b") { Dimmer = 20 };
            var box = new PropertiesBox { Size = new System.Drawing.Size(300, 400) };
            using (Ui.Show(box))
            {
                // Items are added inside BeginUpdate and EndUpdate; the editors are expected once
                // EndUpdate has run.
                box.BeginUpdate();
                box.Properties.AddRange(a.Properties);
                box.Properties.AddRange(b.Properties);
                box.EndUpdate();
                // Both lamps have the same properties, so there is one editor per property of a,
                // each holding two sources. Dimmer 10 against 20 makes that editor multi-valued.
                var editors = box.Controls.OfType<PropertyItemControlBase>().ToArray();
                Assert.Equal(a.Properties.Count(), editors.Length);
                Assert.All(editors, e => Assert.Equal(2, e.DataSources.Count));
                var dimmer = editors.Single(e => e.PropertyType.Id == (int)TestProp.Dimmer);
                Assert.True(dimmer.Controls.OfType<Panel>().Single().Controls.OfType<MANumericUpDown>().Single().MultiValues);
                Assert.True(box.ItemsHeight > 0);

                // Removing b's items leaves one source per editor; removing a's Note then drops
                // that editor. The Dimmer editor stays the same undisposed instance.
                foreach (var item in b.Properties)
                    box.Properties.Remove(item);
                box.Properties.Remove(a[TestProp.Note]);
                Assert.Equal(a.Properties.Count() - 1, box.Controls.OfType<PropertyItemControlBase>().Count());
                Assert.True(dimmer.DataSources.Count == 1 && !dimmer.IsDisposed);
            }
        }

        // U23: the element box follows its elements and goes back and forward
        [Fact]
        public void ElementPropertyBoxFollowsChangesAndHistory()
        {
            Lamp a = new Lamp("a") { Note = "first" }, b = new Lamp("b") { Note = "second" };
            var panel = new ElementPropertyBox { Size = new System.Drawing.Size(300, 400) };
            using (Ui.Show(panel))
            {
                // Each ShowData with true adds a history step; after two, only going back is
                // possible.
                panel.ShowData(new[] { a }, true);
                panel.ShowData(new[] { b }, true);
                Assert.True(panel.CanGoBack);
                Assert.False(panel.CanGoNext);
                panel.GoBack();
                Assert.Equal(new[] { a }, panel.GetCurrentElements().ToArray());
                var note = panel.Controls.OfType<PropertiesBox>().Single().Controls.OfType<TextPropertyBox>().Single();
                Assert.Equal("first", note.Controls.OfType<Panel>().Single().Controls.OfType<MATextBox>().Single().Text);

                // OnItemChanged reports the change; the loop pumps messages for about 400 ms so a
                // refresh posted to the message loop can reach the text box.
                a.Note = "changed";
                a.Properties.OnItemChanged();
                for (int i = 0; i < 20; i++, Thread.Sleep(20))
                    Application.DoEvents();
                Assert.Equal("changed", note.Controls.OfType<Panel>().Single().Controls.OfType<MATextBox>().Single().Text);

                panel.GoNext();
                Assert.Equal(new[] { b }, panel.GetCurrentElements().ToArray());
                // Disposing the shown element empties the current set.
                b.Dispose();
                Assert.Empty(panel.GetCurrentElements());
            }
        }
    }
}
