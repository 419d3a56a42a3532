/*
 * Tests collection and small helper types with xUnit: the change events of EventList and its
 * read-only view, natural ordering of numbered strings, enum names, lookups and extra values read
 * from attributes, and helpers for bandwidth text, arrays, type filtering, color order,
 * bitmap-to-icon conversion and one-time initialization.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GarraRa.Media;
using Xunit;

namespace GarraRa.Tests.Core
{
    public class CollectionTests
    {
        class Item : IEventItem
        {
            public event EventHandler ItemChanged;
            public void Touch() { ItemChanged?.Invoke(this, EventArgs.Empty); }
        }

        // C3
        [Fact]
        public void EventListReportsEveryChange()
        {
            var list = new EventList<Item>();
            var log = new List<string>();
            // Each entry is the event type plus the item's index at the moment the handler runs;
            // removal events show -1 because the item is already gone, and BeginUpdate and
            // EndUpdate carry no item.
            list.Change += (s, e) => log.Add(e.EventType + (e.Item == null ? "" : list.IndexOf(e.Item).ToString()));
            var readOnly = list.AsReadOnlyEventList();
            int readOnlyEvents = 0;
            readOnly.Change += (s, e) => readOnlyEvents++;

            Item a = new Item(), b = new Item(), c = new Item();
            list.Add(a);
            list.Insert(0, b);
            a.Touch();
            // AddRange wraps its single addition in BeginUpdate and EndUpdate; c lands at index 2,
            // after b and a.
            list.AddRange(new[] { c });
            list.Remove(b);
            b.Touch();  // removed items are no longer watched
            // After b was removed the list is a, c, so this replaces c at index 1: c's removal,
            // then b added at 1.
            list[1] = b;  // c is replaced
            using (new UpdateBlock(list))
                list.Clear();

            Assert.Equal(new[] { "ItemAdded0", "ItemAdded0", "ItemChanged1", "BeginUpdate", "ItemAdded2", "EndUpdate",
                "ItemRemoved-1", "ItemRemoved-1", "ItemAdded1", "BeginUpdate", "ItemRemoved-1", "ItemRemoved-1", "EndUpdate" }, log);

            Assert.Equal(log.Count, readOnlyEvents);
            Assert.True(readOnly.IsReadOnly);
            // Assert.Throws passes only for exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => readOnly.Add(a));
        }

        // C4
        [Fact]
        public void NumberedStringsSortInNaturalOrder()
        {
            var items = new[] { "Ch10a", "Ch9b", "a7c", "a07b", "Ch9", "", "Ch20261218093000" };
            Array.Sort(items, new NumberedStringComparer());
            // The empty string comes first; digit runs compare by value, so 9 comes before 10, and
            // the fourteen-digit run, too long for an int, still sorts last among the Ch names;
            // the Ch names come before the a names, and a07b precedes a7c because 07 equals 7 and
            // b precedes c.
            Assert.Equal(new[] { "", "Ch9", "Ch9b", "Ch10a", "Ch20261218093000", "a07b", "a7c" }, items);
        }

        // C5
        [Fact]
        public void EnumNamesAndValues()
        {
            Assert.Equal("Fast mode", MyDescriptionAttribute.GetName(TestMode.Fast));
            Assert.Equal("Slow", MyDescriptionAttribute.GetName(TestMode.Slow));
            // A value with no named member falls back to its number as text.
            Assert.Equal("5", MyDescriptionAttribute.GetName((TestMode)5));
            Assert.Equal(TestMode.Fast, MyDescriptionAttribute.FindEnum(typeof(TestMode), "FAST MODE"));
            Assert.Equal(TestMode.Slow, MyDescriptionAttribute.FindEnum(typeof(TestMode), "slow"));
            // FindEnum matches a description or a member name regardless of case, and gives null
            // when neither matches.
            Assert.Null(MyDescriptionAttribute.FindEnum(typeof(TestMode), "medium"));
            Assert.Equal("TestMode", MyDescriptionAttribute.GetTypeName(typeof(TestMode)));
            Assert.Equal(42, MyInfoAttribute.GetValue(TestMode.Fast));
            Assert.Null(MyInfoAttribute.GetValue(TestMode.Slow));
            Assert.Equal(new Enum[] { TestMode.Fast, TestMode.Slow }, new EnumEnumerable(typeof(TestMode)));
        }

        class Node : IInitable
        {
            public int Inits;
            public void Init() { Inits++; }
        }
        class Holder { public Node Child { get; set; } = new Node(); }
        class DerivedHolder : Holder { public List<Node> More = new List<Node> { new Node() }; }

        // C7
        [Fact]
        public void SmallHelpers()
        {
            // Bandwidth steps up by 1024 per unit: 2048 gives 2.0 KBit/s, and 3 x 1024 x 1024
            // gives 3.0 MBit/s.
            Assert.Equal("2.0 [KBit/s]", BandWidth.GetFormatedBandwidth(2048));
            Assert.Equal("3.0 [MBit/s]", BandWidth.GetFormatedBandwidth(3 * 1024 * 1024));
            Assert.True(ArrayTools.IsNullOrEmpty<int>(null));
            Assert.Equal(new[] { "a", "b" }, ArrayTools.DeepClone(new[] { "a", "b" }));

            Assert.Equal(new object[] { "x", "y" }, new TypeFilterEnumerable(typeof(string), new object[] { 1, "x", 2.0, "y" }).Cast<object>());
            var colors = new List<Color> { Color.White, Color.Black, Color.Red };
            colors.Sort(new ColorComparer());
            Assert.Equal(new[] { Color.Black, Color.Red, Color.White }, colors);
            // A null color compares as smaller than Red.
            Assert.Equal(-1, new ColorComparer().Compare(null, Color.Red));
            using (var bmp = new Bitmap(16, 16))
            using (var icon = GarraRa.Drawing.DrawingTools.ToIcon(bmp))
                Assert.Equal(16, icon.Width);
        }

        // C7: a property inherited from a base class is initialized once, not once per level
        [Fact]
        public void TryInitInitsEachObjectOnce()
        {
            var h = new DerivedHolder();
            // Child is declared on Holder and More on DerivedHolder; each reachable Node,
            // including the one inside the list, ends with exactly one Init.
            InitableHelper.TryInit(h, true);
            Assert.Equal(1, h.Child.Inits);
            Assert.Equal(1, h.More[0].Inits);
        }
    }
}
