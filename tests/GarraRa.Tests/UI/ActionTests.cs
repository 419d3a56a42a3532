/*
 * Tests the UI action layer and several dialogs and windows, mostly inside real Windows Forms
 * message loops. ActionManager is built from the Commands enum with Cut switched off, and its
 * actions are bound to menu items, tool buttons and plain buttons. The tests check clicks, idle
 * updates, clipboard work, layout saving through XmlSerializer, and the shortcut dump. Loops are
 * ended by timers that close the form, while Ui.WhenShown callbacks drive modal dialogs from
 * inside ShowDialog. Later tests cover the login dialog, the multi-page dialog, saved window
 * bounds, key forwarding from a native window using the external xdotool program, and the log
 * window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GarraRa.IO;
using GarraRa.UI;
using GarraRa.UI.Actions;
using GarraRa.UI.Config;
using GarraRa.UI.Controls;
using GarraRa.UI.Dialogs;
using GarraRa.UI.DockWindows;
using Xunit;
using Action = GarraRa.UI.Actions.Action;
using MessageType = GarraRa.UI.MessageType;

namespace GarraRa.Tests.UI
{
    public class ActionTests
    {
        public enum Commands { Open, Save, Copy, Paste, Cut }

        /// <summary>
        /// Cut is passed with false and comes out invisible. Open records "open " plus the data it
        /// runs with, which adds nothing for a menu click and the Tag for a button click; Save
        /// records "save".
        /// </summary>
        static ActionManager Manager(List<string> executed)
        {
            var manager = new ActionManager(typeof(Commands), new Dictionary<int, bool> { { (int)Commands.Cut, false } });
            manager.Add(new Action(Commands.Open, "Open", null, Keys.Control | Keys.O, (a, d) => executed.Add("open " + d)));
            manager.Add(new Action(Commands.Save, "Save", null, Keys.Control | Keys.S, (a, d) => executed.Add("save")));
            manager.Add(new ClipboardCopyAction(Commands.Copy, "Copy", "Copy", "Copy", null, Keys.Control | Keys.C));
            manager.Add(new ClipboardPasteAction(Commands.Paste, "Paste", "Paste", "Paste", null, Keys.Control | Keys.V));
            manager.Add(new ClipboardCutAction(Commands.Cut, "Cut", "Cut", "Cut", null, Keys.Control | Keys.X));
            return manager;
        }

        /// <summary>
        /// Runs the form as Application.Run's main form, which returns once the one-shot timer
        /// closes it; the timer disposes itself first so it cannot tick again.
        /// </summary>
        static void RunLoop(Form form, int milliseconds)
        {
            var timer = new System.Windows.Forms.Timer { Interval = milliseconds };
            timer.Tick += (s, e) => { timer.Dispose(); form.Close(); };
            timer.Start();
            Application.Run(form);
        }

        // U15: menu items, tool buttons and buttons of one action, kept in sync on idle
        [Fact]
        public void ActionsDriveMenusToolbarsAndButtons()
        {
            var executed = new List<string>();
            var manager = Manager(executed);
            var save = manager.GetAction(Commands.Save);
            bool dirty = false;
            // Update handlers recompute state: Save's Enabled follows dirty, which turns true only
            // once the form has been shown.
            save.Update += a => a.Enabled = dirty;
            var menuItem = manager.CreateToolStripItem<ToolStripMenuItem>(Commands.Open);
            var toolButton = manager.CreateToolStripItem<ToolStripButton>(Commands.Save);
            var button = new Button { Tag = "from button" };
            // A plain control joins an action through Items; a click then runs the action with the
            // control's Tag as data.
            manager.GetAction(Commands.Open).Items.Add(button);
            Assert.Equal("Open", menuItem.Text);
            Assert.Equal(Keys.Control | Keys.O, menuItem.ShortcutKeys);
            Assert.False(manager.GetAction(Commands.Cut).Visible);  // filtered out

            menuItem.PerformClick();
            button.PerformClick();
            Assert.Equal(new[] { "open ", "open from button" }, executed.ToArray());
            // GetByToolStripItem maps a created item back to the action that made it.
            Assert.Same(manager.GetAction(Commands.Open), manager.GetByToolStripItem(menuItem));

            var form = new Form();
            form.Shown += (s, e) => dirty = true;
            // Taking UpdateCount before the loop lets the test see update passes run by idle
            // events while the form is up.
            uint before = manager.UpdateCount;
            RunLoop(form, 300);
            Assert.True(manager.UpdateCount > before);  // updated while the application idles
            // The tool button is never touched directly, so its Enabled state can only come from
            // the action pushing its Update result to its items.
            Assert.True(toolButton.Enabled);

            // After Dispose the manager stops reacting to idle, so a second loop leaves
            // UpdateCount unchanged.
            manager.Dispose();
            before = manager.UpdateCount;
            RunLoop(new Form(), 100);
            Assert.Equal(before, manager.UpdateCount);
        }

        // U15: the clipboard actions work on the active text box
        [Fact]
        public void ClipboardActionsCopyAndPasteInTheActiveControl()
        {
            var manager = Manager(new List<string>());
            var copy = manager.GetAction(Commands.Copy);
            var paste = manager.GetAction(Commands.Paste);
            var source = new TextBox { Text = "copied text" };
            var target = new TextBox { Location = new System.Drawing.Point(0, 30) };
            bool copyEnabled = false, pasted = false;
            var form = new Form();
            form.Controls.AddRange(new Control[] { source, target });
            form.Shown += (s, e) => form.Activate();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            int ticks = 0;
            // Ticks every 50 ms until the form is active or 40 ticks (about 2 s) have passed, then
            // does all the copying and pasting in one handler. No idle pass runs meanwhile, so
            // OnUpdate is called directly before Enabled is read and before each execute.
            timer.Tick += (s, e) =>
            {
                if (Form.ActiveForm != form && ++ticks < 40)
                    return;  // the window manager activates the window
                timer.Dispose();
                source.Focus();
                source.SelectAll();
                copy.OnUpdate();
                copyEnabled = copy.Enabled;
                copy.OnExecute(null, null);
                // The actions take no control argument and work on the focused text box, so Focus
                // comes before OnUpdate and OnExecute.
                target.Focus();
                paste.OnUpdate();
                paste.OnExecute(null, null);
                pasted = target.Text == "copied text";
                form.Close();
            };
            timer.Start();
            Application.Run(form);
            Assert.True(copyEnabled);
            Assert.True(pasted);
        }

        // U16: the toolbar and menu layout is saved and restored
        [Fact]
        public void ToolStripLayoutIsSavedAndRestored()
        {
            var executed = new List<string>();
            var manager = Manager(executed);
            manager.GetAction(Commands.Open).Items.Add(new Button());  // actions shown on buttons too
            var container = new ToolStripContainer();
            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("File");
            file.DropDownItems.Add(manager.CreateToolStripItem<ToolStripMenuItem>(Commands.Open));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(manager.CreateToolStripItem<ToolStripMenuItem>(Commands.Save));
            manager.GetAction(Commands.Save).Items.Add(file);
            menu.Items.Add(file);
            var tools = new ToolStrip();
            var open = manager.CreateToolStripItem<ToolStripButton>(Commands.Open);
            open.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tools.Items.Add(open);
            container.TopToolStripPanel.Controls.Add(menu);
            container.TopToolStripPanel.Controls.Add(tools);

            // The config goes through an XmlSerializer round trip, so the test covers what
            // survives saving, not just the objects in memory.
            var stream = new MemoryStream();
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ActionStripContainer));
            serializer.Serialize(stream, manager.GetConfig(container));
            stream.Position = 0;
            var config = (ActionStripContainer)serializer.Deserialize(stream);
            Assert.Equal(new[] { ActionStripType.MenuStrip, ActionStripType.ToolStrip }, config.Top.Select(s => s.StripType).ToArray());

            var restored = new ToolStripContainer();
            // Restore rebuilds strips in an empty container: the separator returns as an item with
            // empty text, the tool button keeps its Image style, and the rebuilt button runs Open
            // again, as the click shows.
            manager.RestoreToolStripContainer(restored, config);
            var strips = restored.TopToolStripPanel.Controls.Cast<ToolStrip>().ToArray();
            Assert.IsType<MenuStrip>(strips[0]);
            var restoredFile = (ToolStripMenuItem)strips[0].Items[0];
            Assert.Equal(new[] { "Open", "", "Save" }, restoredFile.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Equal(ToolStripItemDisplayStyle.Image, strips[1].Items[0].DisplayStyle);
            strips[1].Items[0].PerformClick();
            Assert.Equal(new[] { "open " }, executed.ToArray());
        }

        // U17
        [Fact]
        public void MenuDumpListsActionsShortcutsAndMenus()
        {
            var manager = Manager(new List<string>());
            // (Commands)9 names no enum member, yet it is accepted; Store shares Ctrl+S with Save,
            // which puts the pair under DOUBLE SHORTCUTS.
            manager.Add(new Action((Commands)9, "Store", null, Keys.Control | Keys.S, null));
            manager.GetAction(Commands.Open).Items.Add(new Button());
            var container = new ToolStripContainer();
            var menu = new MenuStrip { Name = "main" };
            menu.Items.Add(manager.CreateToolStripItem<ToolStripMenuItem>(Commands.Open));
            menu.Items.Add(new ToolStripMenuItem("Loose"));
            container.TopToolStripPanel.Controls.Add(menu);
            // The dump holds an action table, a shortcut list and a section per strip headed by
            // its type and name with tab-indented items; Loose has no action and is still listed
            // with placeholders.
            string dump = MenuDump.DumpAll(manager, container);
            Assert.Contains("Open | Open | Open | Open | Ctrl+O", dump);
            Assert.Contains("Ctrl+S | Save", dump);
            Assert.Contains("DOUBLE SHORTCUTS", dump);
            Assert.Contains("ToolStrip:main", dump);
            Assert.Contains("\tOpen | Ctrl+O | Open", dump);
            Assert.Contains("Loose | [no shortcut] | [no action]", dump);
        }

        // U18
        [Fact]
        public void LoginDialogTakesAUserNameTypedOrChosen()
        {
            using (var login = new FLogin())
            {
                login.Show();
                Application.DoEvents();
                // The boxes are found by type and TabIndex: 1 is the user name, 2 the password.
                var userBox = login.Controls.OfType<MATextBox>().First(t => t.TabIndex == 1);
                var userCombo = login.Controls.OfType<MAComboBox>().Single();
                Assert.True(userBox.Visible);
                Assert.False(userCombo.Visible);  // the combo box does not cover the text box
                // Username comes back trimmed, Password unchanged.
                login.Username = "  alice ";
                login.Password = " secret ";
                Assert.Equal("alice", login.Username);
                Assert.Equal(" secret ", login.Password);
                Assert.NotEqual('\0', login.Controls.OfType<MATextBox>().First(t => t.TabIndex == 2).TextBox.PasswordChar);

                // A list of names shows the combo box and keeps alice as the user; an empty list
                // leaves no user name at all.
                login.AvailableUsernames = new[] { "bob", "alice" };
                Assert.True(userCombo.Visible);
                Assert.Equal("alice", login.Username);
                login.AvailableUsernames = new string[0];
                Assert.Null(login.Username);
                login.Close();
            }

            bool warned = false;
            using (var login = new FLogin())
            {
                // The first accept, with no user name, raises a warning box that closes with OK;
                // 600 ms later the timer types carol and accepts again, which ends ShowDialog with
                // OK.
                Ui.WhenShown<UserMessageBox>(box => { warned = true; box.DialogResult = DialogResult.OK; });
                Ui.WhenShown<FLogin>(dialog => dialog.AcceptButton.PerformClick());
                var result = DialogResult.None;
                var timer = new System.Windows.Forms.Timer { Interval = 600 };
                timer.Tick += (s, e) => { timer.Dispose(); login.Username = "carol"; login.AcceptButton.PerformClick(); };
                timer.Start();
                result = login.ShowDialog();
                Assert.True(warned);  // an empty user name is refused first
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal("carol", login.Username);
            }
        }

        /// <summary>
        /// Creates its control on demand and keeps it in Control, so the test can set validity and
        /// read the closing result.
        /// </summary>
        class Page : MultiDialogPage
        {
            public PageControl Control;
            public Page(string title) : base(title, new System.Drawing.Bitmap(16, 16)) { }
            protected override Control CreatePage() { return Control = new PageControl(); }
        }

        class PageControl : UserControl, IDialog
        {
            public bool Valid;
            public bool? Closed;
            /// <summary>
            /// While Valid is false, adds an Error message and refuses.
            /// </summary>
            public bool Validiate(UserMessageList userMessages)
            {
                if (!Valid)
                    userMessages.Add(new UserMessage(MessageType.Error, "not valid"));
                return Valid;
            }
            /// <summary>
            /// Records whether the dialog closed with changes applied.
            /// </summary>
            public void ClosingDialog(bool applyChanges) { Closed = applyChanges; }
        }

        // U19
        [Fact]
        public void MultiDialogShowsPagesAndValidatesThemOnOk()
        {
            using (var dialog = new MultiDialog())
            {
                Page first = new Page("First"), second = new Page("Second");
                dialog.AddPage(first);
                dialog.AddPage(second);
                var refused = new List<string>();
                Ui.WhenShown<MultiDialog>(d =>
                {
                    Assert.Same(first, d.CurrentPage);
                    d.ShowPage(second);
                    // The error box is answered once: it closes with OK, both pages turn valid,
                    // and a 100 ms timer presses Ok again after the box is gone, which this time
                    // ends the dialog with OK.
                    Ui.WhenShown<UserMessageBox>(box =>
                    {
                        refused.Add(box.Text);
                        box.DialogResult = DialogResult.OK;
                        first.Control.Valid = second.Control.Valid = true;
                        var again = new System.Windows.Forms.Timer { Interval = 100 };
                        again.Tick += (s, e) => { again.Dispose(); d.ButtonClicked(ButtonType.Ok); };
                        again.Start();
                    });
                    d.ButtonClicked(ButtonType.Ok);  // refused: the second page is not valid yet
                });
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal(new[] { "Error" }, refused.ToArray());
                Assert.True(second.Control.Closed);
                // Page returns the control made by CreatePage; GetPages lists pages in the order
                // they were added.
                Assert.Same(second.Page, second.Control);
                Assert.Equal(new[] { first, second }, dialog.GetPages());
            }
        }

        // U20
        [Fact]
        public void WindowBoundsAreSavedAndRestored()
        {
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Bounds = new System.Drawing.Rectangle(30, 40, 500, 300) })
            {
                form.Show();
                // Settings are captured from the shown form and round-tripped through
                // XmlSerializer to check that Bounds survives saving.
                var settings = FormSettingsLoader.GetConfig(form);
                var stream = new MemoryStream();
                new System.Xml.Serialization.XmlSerializer(typeof(FormSettings)).Serialize(stream, settings);
                stream.Position = 0;
                settings = (FormSettings)new System.Xml.Serialization.XmlSerializer(typeof(FormSettings)).Deserialize(stream);
                Assert.Equal(new System.Drawing.Size(500, 300), settings.Bounds.Size);

                using (var other = new Form { StartPosition = FormStartPosition.Manual })
                {
                    other.Show();
                    FormSettingsLoader.Restore(other, settings);
                    Assert.Equal(new System.Drawing.Size(500, 300), other.Size);
                    // Bounds at (-5000, -5000) lie on no screen, so Restore moves the form to the
                    // primary screen's top-left corner.
                    settings.Bounds = new System.Drawing.Rectangle(-5000, -5000, 200, 100);
                    FormSettingsLoader.Restore(other, settings);
                    Assert.Equal(Screen.PrimaryScreen.Bounds.Location, other.Location);  // off every screen
                }
            }
        }

        /// <summary>
        /// Feeds a WM_KEYDOWN straight into the protected WndProc. Result starts at 1 so the caller
        /// can see whether handling set it to zero.
        /// </summary>
        class KeyProbe : NativeProcessCmdKey
        {
            public KeyProbe(IProcessCmdKey dest) : base(dest) { }
            public Message Send(Keys key)
            {
                var m = Message.Create(IntPtr.Zero, Win32.WM_KEYDOWN, (IntPtr)(int)key, IntPtr.Zero);
                m.Result = (IntPtr)1;
                WndProc(ref m);
                return m;
            }
        }

        // U21: keys from a native child window reach the menu shortcuts, modifiers included
        [Fact]
        public void KeysFromANativeWindowReachTheShortcuts()
        {
            var executed = new List<string>();
            var manager = Manager(executed);
            var container = new CmdKeyToolStripContainer { Dock = DockStyle.Fill };
            var menu = new MenuStrip();
            menu.Items.Add(manager.CreateToolStripItem<ToolStripMenuItem>(Commands.Save));
            container.TopToolStripPanel.Controls.Add(menu);
            using (var form = Ui.Show(container))
            {
                var probe = new KeyProbe(container);
                probe.Send(Keys.S);  // no shortcut without Ctrl
                Assert.Empty(executed);
                // xdotool holds Ctrl for one second, and the loop waits up to 50 × 20 ms for
                // UserInput to see it down. Meanwhile AddModifierKeys adds Control to a bare S,
                // and the probe's key runs Save with Result zero. WaitForExit lets Ctrl be
                // released before the test goes on.
                using (var xdotool = Process.Start(new ProcessStartInfo("xdotool", "keydown ctrl sleep 1 keyup ctrl") { UseShellExecute = false }))
                {
                    for (int i = 0; i < 50 && !GarraRa.Sys.UserInput.KeyControlIsDown; i++)
                        Thread.Sleep(20);
                    Assert.Equal(Keys.Control | Keys.S, NativeProcessCmdKey.AddModifierKeys(Keys.S));
                    Assert.Equal(IntPtr.Zero, probe.Send(Keys.S).Result);
                    xdotool.WaitForExit();
                }
                Assert.Equal(new[] { "save" }, executed.ToArray());
                probe.Dispose();
            }
        }

        // U9: the dockable log window shows a log buffer's lines
        [Fact]
        public void LogWindowShowsTheBufferedLines()
        {
            // One error is written before the window exists and one warning after it is shown; the
            // control's counts include both.
            var buffer = new LogBuffer(null, 10);
            buffer.WriteLine(LogType.Error, "failed");
            using (var window = new FLog(buffer))
            {
                window.Show();
                Application.DoEvents();
                buffer.WriteLine(LogType.Warning, "careful");
                var log = window.Controls.OfType<MALogControl>().Single();
                Assert.Equal(1, log.ErrorsCount);
                Assert.Equal(1, log.WarningsCount);
                Assert.Equal("Log", window.TabText);
            }
        }
    }
}
