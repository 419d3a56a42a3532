/*
 * Checks copying a Lamp's property values to tab-separated text and pasting them back, with unit
 * conversion, and checks how bad or read-only fields are reported. Copy writes the fixed Columns
 * in order, a separator between items and an element separator at the end. The paste test reads
 * the same row one column at a time with ReadProperty. Its result says whether another property,
 * another element or the end of data follows.
 */
using System.IO;
using GarraRa.Media;
using GarraRa.Props;
using GarraRa.Props.TSV;
using Xunit;

namespace GarraRa.Tests.Core
{
    public class TsvTests
    {
        /// <summary>
        /// Position and Rotation each span three tab-separated fields, so reading has to consume as
        /// many fields as the type has.
        /// </summary>
        static readonly TestProp[] Columns = { TestProp.On, TestProp.Mode, TestProp.Position, TestProp.Count, TestProp.Note, TestProp.Rotation };

        static string Copy(TSVConverter tsv, Lamp lamp)
        {
            var writer = new StringWriter();
            for (int i = 0; i < Columns.Length; i++)
            {
                if (i > 0)
                    TSVConverter.WritePropertyItemSeparator(writer);
                tsv.WriteProperty(writer, lamp[Columns[i]]);
            }
            TSVConverter.WriteElementSeparator(writer);
            return writer.ToString();
        }

        // C22: a row copied from one element pastes onto another, in display units
        [Fact]
        public void PropertyValuesCopyAndPasteAsTsv()
        {
            var units = new UnitManager();
            units.SetCurrentUnit(UnitClass.Dimension, UnitManager.GetUnit(UnitType.Centimeter));
            var tsv = new TSVConverter(units);
            var source = new Lamp("a") { On = false, Mode = TestMode.Fast, Position = new Vector3(1, 2, 0.5f), Count = 3, Note = "two\tlines\n" };
            source.Rotation = Quaternion.FromEulerAngle(0, (float)System.Math.PI / 2, 0);

            string row = Copy(tsv, source);
            // On false becomes 0 and the mode its description. Position 1, 2, 0.5 becomes 100,
            // 200, 50 in centimetres, and Count 3 becomes 300. The note's tab and newline become
            // spaces, and the rotation becomes three angles in degrees, 90 for the Y turn. Replace
            // evens out negative zero.
            Assert.Equal("0\tFast mode\t100\t200\t50\t300\ttwo lines \t0\t90\t0", row.TrimEnd().Replace("-0", "0"));

            var target = new Lamp("b");
            var reader = new StringReader(row);
            var results = new TsvReadResult[Columns.Length];
            for (int i = 0; i < Columns.Length; i++)
                results[i] = tsv.ReadProperty(target[Columns[i]], reader);
            Assert.Equal(TsvReadResult.NextProperty, results[0]);
            Assert.Equal(TsvReadResult.EndOfData, results[Columns.Length - 1]);
            Assert.False(target.On);
            Assert.Equal(TestMode.Fast, target.Mode);
            Assert.Equal(new Vector3(1, 2, 0.5f), target.Position);
            Assert.Equal(3, target.Count);
            // The note's tab and newline come back as spaces and are not restored.
            Assert.Equal("two lines ", target.Note);
            Assert.Equal(90f, target.Rotation.ToEulerAngle().Y * 180 / (float)System.Math.PI, 3);
        }

        /// <summary>
        /// An item that only stores a value, with no element behind it, used to check that
        /// CanReadProperty leaves the value alone.
        /// </summary>
        class StoredItem : PropertyItem
        {
            public StoredItem(TestProp type) : base((int)type) { }
            public override object Value { get; set; }
        }

        // C22: rejected fields and read-only properties
        [Fact]
        public void BadFieldsAreRejected()
        {
            var tsv = new TSVConverter(null);
            var lamp = new Lamp("a");
            // Medium is no TestMode member, so it is an error. A non-number for Count and a bad
            // middle field for Position are errors too.
            Assert.Equal(TsvReadResult.Error, tsv.CanReadProperty(lamp[TestProp.Mode], new StringReader("Medium")));
            Assert.Equal(TsvReadResult.Error, tsv.ReadProperty(lamp[TestProp.Count], new StringReader("x\t")));
            Assert.Equal(TsvReadResult.Error, tsv.ReadProperty(lamp[TestProp.Position], new StringReader("1\ty\t3")));
            var stored = new StoredItem(TestProp.Position) { Value = new Vector3(1, 2, 3) };
            Assert.Equal(TsvReadResult.Error, tsv.CanReadProperty(stored, new StringReader("7\ty\t3")));
            Assert.Equal(new Vector3(1, 2, 3), stored.Value);  // a check changes nothing
            // off reads as false, and the line break after the field gives NextElement.
            Assert.Equal(TsvReadResult.NextElement, tsv.ReadProperty(lamp[TestProp.On], new StringReader("off\r\n1")));
            Assert.False(lamp.On);
            lamp[TestProp.Note].CanWrite = false;
            // With CanWrite false the result is ReadOnly, not Error.
            Assert.Equal(TsvReadResult.ReadOnly, tsv.ReadProperty(lamp[TestProp.Note], new StringReader("x")));
            // Two lines count as two elements. SkipElement consumes up to the line break and
            // reports NextElement.
            Assert.Equal(2, TSVConverter.GetElementsCount(new StringReader("a\tb\nc\n")));
            Assert.Equal(TsvReadResult.NextElement, tsv.SkipElement(new StringReader("a\tb\nc")));
        }
    }
}
