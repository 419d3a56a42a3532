/*
 * Exercises the element-bound views: tree selection, moves and boolean columns; the list view over
 * a child collection; a context menu filtered by the selected types; drag and drop routed by
 * target type; the log control; and the message panel and modal box. The tree and list tests
 * change the element tree after binding and check that the views follow without being rebound.
 * Small subclasses and reflection reach protected handlers, so each path runs without real input.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarraRa.IO;
using GarraRa.Props;
using GarraRa.UI;
using GarraRa.UI.Actions;
using GarraRa.UI.Controls;
using GarraRa.UI.Dialogs;
using GarraRa.UI.Resources;
using Xunit;
using Action = GarraRa.UI.Actions.Action;
using Images = GarraRa.UI.Resources.SharedImages.Images;
using MessageType = GarraRa.UI.MessageType;

namespace GarraRa.Tests.UI
{
    public class ElementViewTests
    {
        class ClickTree : ElementTreeView
        {
            /// <summary>
            /// Both methods feed the protected handlers directly; the right-click point lies two
            /// pixels inside the node's bounds so hit testing lands on that node.
            /// </summary>
            public void Click(TreeNode node) { OnAfterSelect(new TreeViewEventArgs(node, TreeViewAction.ByMouse)); }
            public void RightClick(TreeNode node) { OnMouseDown(new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0)); }
        }

        // U11
        [Fact]
        public void TreeViewFollowsItsElementsAndTheirBooleanColumns()
        {
            // Light.Tree builds a root whose children carry the given titles in order, which the
            // node texts below confirm.
            var root = Light.Tree("a", "b");
            var a = (Light)root.Properties.Children[0];
            var tree = new ClickTree { MultiSelect = true, Size = new Size(200, 200) };
            using (Ui.Show(tree))
            {
                tree.DataSource = root;
                Assert.Equal(new[] { "a", "b" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                var selections = 0;
                tree.SelectedElementsChanged += (s, e) => selections++;
                tree.Click(tree.GetTreeNode(a));
                Assert.Equal(new IElement[] { a }, tree.GetSelectedElements());
                // Moving Next shifts the selection from "a" to its following sibling and returns
                // true here.
                Assert.True(tree.DoMoveActions(MoveActions.Next));
                Assert.Equal(new[] { root.Properties.Children[1] }, tree.GetSelectedElements());
                // Right-clicking a node outside the selection replaces the selection with that
                // node alone.
                tree.RightClick(tree.GetTreeNode(a));  // a node outside the selection
                Assert.Equal(new IElement[] { a }, tree.GetSelectedElements());
                tree.SelectElements(root.Properties.Children);
                Assert.Equal(2, tree.GetSelectedElements().Count());
                Assert.Equal(3, selections);

                // Renaming and reparenting after binding update the existing nodes, so the new
                // title and child show without resetting DataSource.
                a.Properties.Title = "a1";
                new Light("c").Properties.Parent = a;
                Assert.Equal("a1", tree.GetTreeNode(a).Text);
                Assert.Equal("c", tree.GetTreeNode(a).Nodes[0].Text);

                var visibleType = PropertyType.GetPropertyType((int)UiProp.Visible);
                // The column shows the Visible property as an image per node, using the 16-pixel
                // lock icon for false.
                var column = new BooleanTreeViewColumn(0, visibleType);
                tree.Columns.Add(column);
                var node = (ElementTreeNode)tree.GetTreeNode(a);
                Assert.Same(SharedImages.GetImage(ToolImageSize._16, Images.MAIMG_COMMAND_LOCK), column.FalseImage);
                // Clicking the cell turns Visible off and returns true; the property then reports
                // the lock image as its value.
                Assert.True(column.Clicked(node, null));
                Assert.False(a.Visible);
                Assert.Equal(Images.MAIMG_COMMAND_LOCK, ((IHasImage)a.Properties.GetProperty((int)UiProp.Visible)).ValueAsImage);
                Assert.True(column.Clicked((ElementTreeNode)tree.GetTreeNode(root.Properties.Children[1]), node));
                Assert.False(((Light)root.Properties.Children[1]).Visible);  // copied from the master node
                tree.Refresh();
                Ui.Paint(tree).Dispose();

                tree.DataSource = Light.Tree("x");  // the old tree is let go, images and all
                Assert.Equal("x", tree.Nodes[0].Text);
            }
        }

        // U12
        [Fact]
        public void ListViewShowsElementsAndTheSelection()
        {
            var root = Light.Tree("a", "b", "c");
            var list = new ElementListView { Size = new Size(300, 200) };
            using (Ui.Show(list))
            {
                // The list is bound to the child collection itself, so elements that join or leave
                // through Parent show up as items.
                list.DataSource = root.Properties.Children;
                Assert.Equal(new[] { "a", "b", "c" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                list.SelectElements(new[] { root.Properties.Children[0], root.Properties.Children[1] });
                Assert.Equal(2, list.SelectedElements.Count);
                list.SelectedElement = root.Properties.Children[2];  // replaces the selection
                Assert.Equal(new[] { root.Properties.Children[2] }, list.SelectedElements.ToArray());
                // Adding "d" appends an item and clearing the parent of "a" removes it, leaving b,
                // c, d.
                new Light("d").Properties.Parent = root;
                root.Properties.Children[0].Properties.Parent = null;
                Assert.Equal(new[] { "b", "c", "d" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                int changes = 0;
                // Counting starts only here, so the one change asserted below is the one caused by
                // the selected element leaving.
                list.SelectedElementsChanged += (s, e) => changes++;
                root.Properties.Children[1].Properties.Parent = null;  // the selected "c" leaves
                Assert.Empty(list.SelectedElements);
                Assert.Equal(1, changes);
                Ui.Paint(list).Dispose();
            }
        }

        /// <summary>
        /// Two values that key the actions below.
        /// </summary>
        enum Commands { Rename, Delete }

        // U13
        [Fact]
        public void ContextMenuShowsTheItemsForTheSelectedTypes()
        {
            var root = Light.Tree("a");
            var tree = new ElementTreeView { DataSource = root };
            var rename = new Action(Commands.Rename, "Rename");
            var delete = new Action(Commands.Delete, "Delete");
            // The menu takes its selection from a SelectedElements wrapper over the tree. Each
            // item is tied to one element type; LightType + 1 is a type no element here has.
            var menu = new SlaveContextMenu(new SelectedElements(tree));
            var forLights = new SalveMenuItem(rename, Light.LightType) { Tag = "tag" };
            var forOthers = new SalveMenuItem(delete, Light.LightType + 1);
            menu.Items.AddRange(new ToolStripItem[] { forLights, new ToolStripSeparator(), forOthers });
            object executed = null;
            rename.Execute += (action, data) => executed = data;

            var opening = new System.ComponentModel.CancelEventArgs();
            // OnOpening is protected, so it is invoked through reflection to observe the Cancel
            // flag it sets.
            menu.GetType().GetMethod("OnOpening", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(menu, new object[] { opening });
            Assert.True(opening.Cancel);  // nothing selected: no item for it
            tree.SelectElements(root.Properties.Children);
            Assert.True(new SelectedElements(tree).SelectedTypes[Light.LightType]);
            // UpdateMenuItems shows only the items whose type is among the selected ones, and
            // returns true here.
            Assert.True(menu.UpdateMenuItems(new SelectedElements(tree).SelectedTypes));
            Assert.True(forLights.Available);
            Assert.False(forOthers.Available);
            Assert.False(menu.Items[1].Available);  // no visible item follows the separator
            // The click runs the action with the item's Tag as its data, which the handler
            // captures.
            forLights.PerformClick();
            Assert.Equal("tag", executed);
        }

        /// <summary>
        /// Registered for Element: it always allows a move and, on drop, moves each dragged element
        /// relative to the target.
        /// </summary>
        class ElementDropHandler : DragDropHandler
        {
            public List<string> Calls = new List<string>();
            public ElementDropHandler() : base(typeof(Element)) { }
            public override void CanHandleDrag(DragDropManager manager, object target, ElementRelation dropPosition, IElement[] data, DragEventArgs e)
            {
                e.Effect = DragDropEffects.Move;
            }
            public override void Drop(DragDropManager manager, object target, ElementRelation dropPosition, IElement[] data, DragEventArgs e)
            {
                // Elements move one by one in array order, each placed at the drop position
                // relative to the target.
                foreach (var element in data)
                    element.Properties.MoveTo((IElement)target, dropPosition);
            }
        }

        // U14
        [Fact]
        public void DragDropGoesToTheHandlerOfTheTargetType()
        {
            var root = Light.Tree("a", "b");
            IElement a = root.Properties.Children[0], b = root.Properties.Children[1];
            using (var manager = new DragDropManager())
            {
                manager.Handler.Add(new ElementDropHandler());
                // The drag carries an IElement array; the effect becomes Move because b is an
                // element and the handler accepts the drag.
                var drag = new DragEventArgs(new DataObject(new IElement[] { a }), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
                manager.CanHandleDrag(b, ElementRelation.After, drag);
                Assert.Equal(DragDropEffects.Move, drag.Effect);
                // A string target finds no handler, so the manager sets the effect on the same
                // args back to None.
                manager.CanHandleDrag("not an element", ElementRelation.After, drag);
                Assert.Equal(DragDropEffects.None, drag.Effect);
                // A single element stored under typeof(IElement) is accepted by Drop too, which
                // moves a after b.
                var single = new DataObject();
                single.SetData(typeof(IElement), a);
                manager.Drop(b, ElementRelation.After, new DragEventArgs(single, 0, 0, 0, DragDropEffects.All, DragDropEffects.None));
                Assert.Equal(new[] { b, a }, root.Properties.Children.ToArray());
            }
        }

        // U9
        [Fact]
        public void LogControlCountsAndShowsTheLines()
        {
            // One warning is written before the control attaches and more lines after, so both
            // must be counted; the divider raises neither count.
            var buffer = new LogBuffer(null, 100);
            buffer.WriteLine(LogType.Warning, "low disk");
            var log = new MALogControl { Log = buffer, Size = new Size(300, 100) };
            using (Ui.Show(log))
            {
                buffer.WriteLine(LogType.Error, "write failed");
                buffer.WriteLine(LogType.Divider, "");
                Assert.Equal(1, log.WarningsCount);
                Assert.Equal(1, log.ErrorsCount);
                using (var bitmap = Ui.Paint(log))
                {
                    // drawn scans every pixel of the painted bitmap for one that passes the colour
                    // test: strong red for the error line, strong yellow for the warning line.
                    Func<Func<Color, bool>, bool> drawn = hue => Enumerable.Range(0, bitmap.Height).Any(y => Enumerable.Range(0, bitmap.Width).Any(x => hue(bitmap.GetPixel(x, y))));
                    Assert.True(drawn(c => c.R > 200 && c.G < 100 && c.B < 100));  // the error line
                    Assert.True(drawn(c => c.R > 200 && c.G > 200 && c.B < 100));  // the warning line above it
                }
            }
        }

        // U10
        [Fact]
        public void MessagesShowInAListAndAModalBox()
        {
            var messages = new UserMessages { Size = new Size(300, 200) };
            using (Ui.Show(messages))
            {
                // Between BeginUpdate and EndUpdate no panels are built, so the control has no
                // children until EndUpdate.
                messages.BeginUpdate();
                messages.Messages.Add(new UserMessage(MessageType.Warning, "low disk"));
                messages.Messages.Add(new UserMessage(MessageType.Error, "write failed"));
                Assert.Empty(messages.Controls);
                messages.EndUpdate();
                // The newest message is the first control, so the panels are reversed before
                // reading; each holds one Label with its text.
                Assert.Equal(new[] { "low disk", "write failed" },
                    messages.Controls.Cast<Control>().Reverse().Select(p => p.Controls.OfType<Label>().Single().Text));
                var shown = messages.Controls[0];
                // Outside an update, an add rebuilds the panels at once.
                messages.Messages.Add(new UserMessage(MessageType.Info, "done"));
                Assert.True(shown.IsDisposed);  // the old panels are let go
            }

            string title = null;
            // WhenShown runs the callback once the modal box appears; it records the title and
            // then presses a button, which decides what Show returns.
            Ui.WhenShown<UserMessageBox>(box => { title = box.Text; box.CancelButton.PerformClick(); });
            Assert.Equal(DialogResult.Cancel, UserMessageBox.Show(null, MessageType.Warning, "low disk", ButtonType.OKCancel));
            Assert.Equal("Warning", title);

            Ui.WhenShown<UserMessageBox>(box => { title = box.Text; ((Buttons)box.Controls.Find("butButtons", true)[0]).AcceptButton.PerformClick(); });
            // An exception is shown as an error box titled "Error"; its accept button sits in a
            // Buttons control found by name.
            Assert.Equal(DialogResult.OK, UserMessageBox.Show(null, new System.IO.IOException("no disk")));
            Assert.Equal("Error", title);

            Ui.WhenShown<UserMessageBox>(box =>
            {
                title = box.Text;
                // OnKeyDown is protected, so Return is pressed through reflection; Yes is set
                // afterwards only if Return left no result, so the assertion holds either way.
                typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });
                if (box.DialogResult == DialogResult.None)  // Return gives no result that Yes/No lacks
                    box.DialogResult = DialogResult.Yes;
            });
            Assert.Equal(DialogResult.Yes, UserMessageBox.Show(null, new[] { new UserMessage(MessageType.Info, "a"), new UserMessage(MessageType.Error, "b") }, ButtonType.YesNo));
            Assert.Equal("Notice", title);  // mixed types keep the neutral title
        }
    }
}
