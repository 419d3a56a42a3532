/*
 * Tests the element model with xUnit: tree building, navigation and moves, deferred change events,
 * sorted lists and free titles, property types and bound properties, editing many elements through
 * PropertyMerger under a change supervisor, filtered lists, back-and-forward history, file-system
 * elements and the background worker. Most tests build their trees from Lamp elements and read
 * property types back by TestProp id. Gauge adds a get-only bound property, and Supervisor records
 * each change request and can refuse it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarraRa.IO;
using GarraRa.Props;
using Xunit;

namespace GarraRa.Tests.Core
{
    public class ElementTests
    {
        /// <summary>
        /// Joins the titles in enumeration order, so one string compares a whole sequence.
        /// </summary>
        static string Titles(IEnumerable<IElement> elements)
        {
            return string.Join(",", elements.Select(e => e.Properties.Title));
        }

        // C17
        [Fact]
        public void ElementTreeMovesSearchesAndDefersChanges()
        {
            var root = Lamp.Group("root");
            Lamp a = new Lamp("a"), b = new Lamp("b"), c = new Lamp("c");
            a.Properties.Parent = root;
            b.Properties.Parent = root;
            c.Properties.Parent = a;
            // The walk is depth first, with each parent before its children: root, a, a's child c,
            // then b. SearchNext and SearchPrevious follow the same order.
            Assert.Equal("root,a,c,b", Titles(new ElementTreeEnumerable(root)));
            Assert.Same(b, c.Properties.SearchNext());
            Assert.Same(c, b.Properties.SearchPrevious());
            Assert.True(c.Properties.IsChildOf(root));
            Assert.Equal("Lamp", a.Properties.ElementType.Name);

            Assert.True(b.Properties.MoveTo(a, ElementRelation.Before));
            Assert.Equal("b,a", Titles(root.Properties.Children));
            Assert.False(a.Properties.MoveTo(c, ElementRelation.Child));  // not into its own child
            Assert.False(a.Properties.UserMoveTo(a, ElementRelation.Child));  // nor into itself
            // c leaves a and lands after b among root's children, so the order becomes b, c, a.
            Assert.True(c.Properties.UserMoveTo(b, ElementRelation.After));
            Assert.Equal("b,c,a", Titles(root.Properties.Children));
            Assert.Same(root, c.Properties.Parent);

            // Without UserCanDelete the removal is refused; with it set, a BeforeUserRemove
            // handler that cancels still refuses it.
            Assert.False(c.Properties.UserRemove());
            c.Properties.UserCanDelete = true;
            c.Properties.BeforeUserRemove += (s, e) => e.Cancel = true;
            Assert.False(c.Properties.UserRemove());

            int changes = 0;
            root.Properties.Children.Change += (s, e) => { if (e.EventType == ListEventType.ItemChanged) changes++; };
            // Both title changes are held back until EndUpdate, and then reach the parent's
            // Children as a single ItemChanged.
            a.Properties.BeginUpdate();
            a.Properties.Title = "a1";
            a.Properties.Title = "a2";
            Assert.Equal(0, changes);
            a.Properties.EndUpdate();
            Assert.Equal(1, changes);
            a.Properties.BeginUpdate();
            a.Properties.BeginUpdate(true);  // nested: the children stay suspended until the outer end
            a.Properties.EndUpdate();
            Assert.True(a.Properties.Children.Updating);
            a.Properties.EndUpdate();
            Assert.False(a.Properties.Children.Updating);
            // ElementTitle shows the current title, and one built from the element equals one
            // built from its Properties.
            Assert.Equal("a2", new ElementTitle(a).ToString());
            Assert.Equal(new ElementTitle(a), new ElementTitle(a.Properties));

            // InsertSorted uses natural order, so Spot 9 goes before Spot 10.
            var sorted = new ElementList();
            foreach (var title in new[] { "Spot 10", "Spot 9", "Dim 1" })
                sorted.InsertSorted(new Lamp(title));
            Assert.Equal("Dim 1,Spot 9,Spot 10", Titles(sorted));
            // Spot 9 and Spot 10 are both taken, the second both in the list and in the extra
            // names, so the next free title is Spot 11.
            Assert.Equal("Spot 11", PropTools.FindUnusedTitle(sorted, "Spot 9", new[] { "Spot 10" }));
            // The element keeps its place when its title falls back to the type name; the title
            // search below then counts Lamp as taken and gives Lamp 2.
            sorted[0].Properties.Title = null;  // the type's title
            Assert.Equal("Lamp,Spot 9,Spot 10", Titles(sorted));
            Assert.Equal("Lamp 2", PropTools.FindUnusedTitle(sorted, "Lamp"));
            // a and c lie under root, so only root remains.
            Assert.Equal("root", Titles(PropTools.RemoveChildren(new IElement[] { root, a, c })));

            int disposed = 0;
            a.Properties.BeforeDispose += (s, e) => disposed++;
            // Disposing root raises BeforeDispose once on its descendant a.
            root.Dispose();
            Assert.Equal(1, disposed);
        }

        // C18
        [Fact]
        public void PropertyTypesAndBoundProperties()
        {
            var type = PropertyType.GetPropertyType((int)TestProp.Height);
            Assert.Equal("height", type.NameLowerInvariant);
            Assert.Equal(GarraRa.Media.UnitClass.Dimension, type.UnitClass);
            // Dimmer's type gives one decimal place, and Note's type sorts with the natural string
            // comparer.
            Assert.Equal(1, PropertyType.GetPropertyType((int)TestProp.Dimmer).DecimalPlaces);
            Assert.IsType<NumberedStringComparer>(PropertyType.GetPropertyType((int)TestProp.Note).Comparer);

            var lamp = new Lamp("a");
            var dimmer = lamp[TestProp.Dimmer];
            Assert.Same(lamp, dimmer.Owner);
            dimmer.Value = 40;  // converted to the property's float
            Assert.Equal(40f, lamp.Dimmer);
            dimmer.ValueAsString = "12.5";
            Assert.Equal(12.5f, lamp.Dimmer);
            Assert.Equal(100f, dimmer.Maximum);
            // On is away from its default before the reset and back to true after it, while Dimmer
            // returns to 0.
            Assert.True(lamp[TestProp.On].HasDefaultValue == false);
            lamp.Properties.ResetItems();
            Assert.Equal(0f, lamp.Dimmer);
            Assert.True(lamp.On);
            var gauge = new Gauge();
            Lamp.Bind(gauge, "g");
            gauge.Properties.ResetItems();  // passes over the get-only property
            // Dimmer goes from its starting 5 to 0, while the get-only Count is left alone by
            // ResetItems.
            Assert.Equal(0f, gauge.Dimmer);
            // The null entry in the element array is passed over.
            Assert.Equal(new[] { TestProp.Dimmer, TestProp.Height, TestProp.Count, TestProp.On, TestProp.Mode,
                TestProp.Position, TestProp.Rotation, TestProp.Note }.Select(p => PropertyType.GetPropertyType((int)p)),
                PropertyType.GetPropertyTypes(new IElement[] { lamp, null }));
            // Remove with an enum converts it to its int id first; GetProperty then finds nothing
            // and gives null.
            lamp.Properties.Remove(TestProp.Note);
            Assert.Null(lamp.Properties.GetProperty((int)TestProp.Note));
        }

        class Gauge : Element
        {
            public Gauge() : base(Lamp.LampType) { }
            [BoundPropertyItem((int)TestProp.Count, 0)] public int Count { get { return 3; } }
            [BoundPropertyItem((int)TestProp.Dimmer, 0f)] public float Dimmer { get; set; } = 5f;
        }

        class Supervisor : IChangeSupervisor, IChangeInfo
        {
            public bool Cancel;
            public List<string> Requests = new List<string>();
            /// <summary>
            /// Logs the change text and the element count; returning CancelChange.Value refuses the
            /// change, and returning itself, an IChangeInfo, permits it.
            /// </summary>
            public IChangeInfo RequestChangeBegin(IEnumerable<IElement> elements, string changeText)
            {
                Requests.Add(changeText + ":" + elements.Count());
                return Cancel ? (IChangeInfo)CancelChange.Value : this;
            }
            public void RejectChangePermit() { }
        }

        // C19
        [Fact]
        public void PropertyMergerEditsManyElements()
        {
            Lamp a = new Lamp("a"), b = new Lamp("b");
            var merger = new PropertyMerger(PropertyType.GetPropertyType((int)TestProp.Dimmer));
            merger.Add(a[TestProp.Dimmer]);
            merger.Add(b[TestProp.Dimmer]);
            a.Dimmer = 10;
            // a now differs from b, so Value gives the MultiValues.Value marker, while FirstValue
            // still gives a's 10.
            Assert.Same(MultiValues.Value, merger.Value);
            Assert.Equal(10f, merger.FirstValue);

            var supervisor = new Supervisor();
            b.Properties.ChangeSupervisor = supervisor;

            // One supervisor request covers both elements, with the default text Dimmer Changed,
            // even though only b has the supervisor; ChangeInfo is null again once the write is
            // done.
            merger.Value = 50f;
            Assert.Equal(50f, a.Dimmer);
            Assert.Equal(50f, merger.Value);
            Assert.Equal(new[] { "Dimmer Changed:2" }, supervisor.Requests);
            Assert.Null(b.Properties.ChangeInfo);

            supervisor.Cancel = true;
            // The refused request, carrying the given text Dim, leaves b at 50.
            merger.SetValue(70f, "Dim");
            Assert.Equal(50f, b.Dimmer);
            Assert.Equal("Dim:2", supervisor.Requests[1]);
            Assert.Equal(0f, merger.Minimum);
            Assert.True(merger.CanWrite);
        }

        // C20
        [Fact]
        public void FilteredListFollowsItsSourceAndFilter()
        {
            var root = Lamp.Group("root");
            Lamp spot = new Lamp("Spot"), wash = new Lamp("Wash");
            spot.Properties.Parent = root;
            wash.Properties.Parent = root;
            wash.Note = "light blue";
            spot.Note = "spotlight";
            using (var list = new FilteredList(root.Properties.Children, true))
            {
                int added = 0;
                list.Change += (s, e) => { if (e.EventType == ListEventType.ItemAdded) added++; };
                // Spot matches only through spo and Wash only through blu in its note, so one
                // matching term is enough to keep an element.
                list.Filter = new ElementFilter("note=blu spo", null, null);
                Assert.Equal("Spot,Wash", Titles(list));
                // The quotes keep light blue as one term, which only Wash's note holds.
                list.Filter = new ElementFilter("\"light blue\""
, new[] { Lamp.LampType }, new IElement[] { root });
                Assert.Equal("Wash", Titles(list));
                Assert.True(list.SomethingFiltered);
                Assert.Throws<Exception>(() => list.Add(spot));

                list.Filter = null;  // a refresh: each child addition still counts once
                added = 0;
                // The list also follows the children of its elements: one ItemAdded is raised, and
                // Child is listed after Spot and Wash.
                new Lamp("Child").Properties.Parent = spot;
                Assert.Equal(1, added);
                Assert.Equal("Spot,Wash,Child", Titles(list));
                // Detaching Spot from root drops both it and its child from the list.
                spot.Properties.Parent = null;
                Assert.Equal("Wash", Titles(list));

                list.Source = new ElementList();  // the old elements' children are let go too
                new Lamp("Late").Properties.Parent = wash;
                Assert.Empty(list);
            }
            // Filters compare equal regardless of extra spaces, but an added type list makes them
            // differ.
            Assert.True(new ElementFilter("a b", null, null).Equals(new ElementFilter(" a  b ", null, null)));
            Assert.False(new ElementFilter("a", null, null).Equals(new ElementFilter("a", new[] { 1 }, null)));
        }

        // C21
        [Fact]
        public void HistoryGoesBackAndForwardAndForgetsDisposedElements()
        {
            Lamp a = new Lamp("a"), b = new Lamp("b"), c = new Lamp("c"), d = new Lamp("d"), e = new Lamp("e");
            // The history keeps four entries: after a to e it holds b to e, with e current.
            using (var history = new ElementHistory(4))
            {
                foreach (var element in new[] { a, b, c, d, e })
                    history.AddCurrent(element);
                Assert.Same(d, history.GoBack());
                Assert.Same(c, history.GoBack());
                Assert.Same(b, history.GoBack());
                Assert.Null(history.GoBack());  // a fell out of the four kept
                // The disposed d is dropped, so going forward from b reaches c and then e
                // directly.
                d.Dispose();
                Assert.Same(c, history.GoNext());  // the forward order survives a disposal
                Assert.Same(e, history.GoNext());
                Assert.False(history.HasNext);
                // With nothing ahead, a is appended after e; disposing c then leaves e as the
                // entry before a.
                history.AddCurrent(a);
                c.Dispose();
                Assert.Same(e, history.GoBack());
            }

        }

        // C23
        [Fact]
        public void FileSystemEntriesAreElements()
        {
            Lamp.Register();
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            File.WriteAllText(Path.Combine(dir.FullName, "show10.xml"), "");
            File.WriteAllText(Path.Combine(dir.FullName, "show9.xml"), "");
            var folder = new DirectoryElement(Lamp.GroupType, dir);
            // Files are inserted in natural order, so show9.xml comes before show10.xml.
            foreach (var file in dir.GetFiles())
                folder.Properties.Children.InsertSorted(new FileElement(Lamp.LampType, file));
            Assert.Equal("show9.xml,show10.xml", Titles(folder.Properties.Children));
            Assert.Equal(dir.Name, folder.Properties.Title);
            var first = (FileElement)folder.Properties.Children[0];
            Assert.Equal(Path.Combine(dir.FullName, "show9.xml"), first.FullName);
            Assert.Equal("show9.xml", first.FileInfo.Name);
            dir.Delete(true);
        }

        class CountingWorker : GarraRa.Threading.TestWorkerThread
        {
            public int Steps;
            public CountingWorker(float seconds) : base(seconds) { }
            protected override void DoSomething() { Steps++; System.Threading.Thread.Sleep(20); }
        }

        // C24
        [Fact]
        public void WorkerThreadRunsInTheBackgroundAndCanBeCanceled()
        {
            var worker = new CountingWorker(1);
            // Start returns with the thread already started, so IsBusy is true at the first check
            // and the wait cannot end before any step.
            worker.Start();
            while (worker.IsBusy)
                System.Threading.Thread.Sleep(10);
            // A one-second worker ends after ten steps, with progress 1.
            Assert.Equal(10, worker.Steps);
            Assert.Equal(1f, worker.CurrentProgress);

            worker = new CountingWorker(100);
            worker.Start();
            // Cancel only sets the flag that Run polls, so a few steps may still run, none to two
            // here, and Canceled stays true after the thread ends.
            worker.Cancel();
            while (worker.IsBusy)
                System.Threading.Thread.Sleep(10);
            Assert.True(worker.Canceled);
            Assert.InRange(worker.Steps, 0, 2);
        }
    }
}
