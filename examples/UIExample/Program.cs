// Uses the UI library as a caller would: a themed main window whose menu and tool bar come from an
// ActionManager, an element tree beside its properties, a log pane, and actions that open the login
// dialog, a two-page dialog and a message box.
using System;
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
using Action = GarraRa.UI.Actions.Action;
using MessageType = GarraRa.UI.MessageType;

namespace UIExample
{
    /// <summary>
    /// Each value names one action: the ActionManager is built from this enum type, and each Action
    /// and each menu or tool bar item is looked up by its value.
    /// </summary>
    enum Commands { Login, Settings, About, Exit }

    class Fixture : Element
    {
        public const int TypeId = 1;

        public Fixture(string title, float dimmer, Color color) : base(TypeId)
        {
            Properties.Title = title;
            Dimmer = dimmer;
            Color = color;
            // Every public property is inspected; only those for which GetAttribute finds an
            // attribute give an item, and the rest give null and are skipped.
            foreach (var info in GetType().GetProperties())
            {
                var attr = BoundPropertyItemAttribute.GetAttribute(info);
                if (attr != null)
                    Properties.Add(attr.CreatePropertyItem(this, info));
            }
        }

        /// <summary>
        /// The ids 100 to 102 must match the property types registered in Main, which give Dimmer
        /// one decimal place and Patched the boolean type used by the tree column.
        /// </summary>
        [BoundPropertyItem(100, 0f, 0f, 100f)] public float Dimmer { get; set; }
        [BoundPropertyItem(101, typeof(Color))] public Color Color { get; set; }
        [BooleanPropertyItem(102)] public bool Patched { get; set; } = true;
    }

    class TextPage : MultiDialogPage
    {
        public TextPage(string title) : base(title, SharedImages.GetImage(ToolImageSize._16, SharedImages.Images.MAIMG_WINDOW_SETTINGS)) { }
        protected override Control CreatePage() { return new Label { Text = Title + " settings" }; }
    }

    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread for its dialogs, the
        /// clipboard and drag and drop.
        /// </summary>
        [STAThread]
        static void Main()
        {
            ElementType.AddElementType(new ElementType(Fixture.TypeId, "Fixture", "A lighting fixture", "MAIMG_ELEMENT_FIXTURE"));
            PropertyType.AddPropertyType(new PropertyType(100, "Dimmer", typeof(float)) { DecimalPlaces = 1 });
            PropertyType.AddPropertyType(new PropertyType(101, "Color", typeof(Color)));
            PropertyType.AddPropertyType(new BooleanPropertyType(102, "Patched"));

            var log = new LogBuffer(null, 1000);
            var form = new Form { Text = "GarraRa UI example", Size = new Size(900, 600) };
            var actions = new ActionManager(typeof(Commands), null);
            // Login has a Ctrl+L shortcut; the user name is logged only when the dialog closes
            // with OK, and the dialog is disposed either way.
            actions.Add(new Action(Commands.Login, "Login", SharedImages.GetImage(ToolImageSize._16, SharedImages.Images.MAIMG_ELEMENT_USER), Keys.Control | Keys.L, (a, d) =>
            {
                using (var login = new FLogin())
                    if (login.ShowDialog(form) == DialogResult.OK)
                        log.WriteLine("Logged in as " + login.Username);
            }));
            actions.Add(new Action(Commands.Settings, "Settings", null, Keys.Control | Keys.P, (a, d) =>
            {
                using (var dialog = new MultiDialog())
                {
                    dialog.AddPage(new TextPage("Display"));
                    dialog.AddPage(new TextPage("Network"));
                    log.WriteLine("Settings: " + dialog.ShowDialog(form));
                }
            }));
            // About and Exit are built without an image or a shortcut.
            actions.Add(new Action(Commands.About, "About", (a, d) => UserMessageBox.Show(form, MessageType.Info, "GarraRa UI example", ButtonType.Ok)));
            actions.Add(new Action(Commands.Exit, "Exit", (a, d) => form.Close()));

            var container = new CmdKeyToolStripContainer { Dock = DockStyle.Fill };
            var menu = new MenuStrip { Renderer = new MAToolStripRenderer() };
            var file = new ToolStripMenuItem("File");
            // Each call makes a new item for the same action, so Login and Settings appear in both
            // the File menu and the tool bar; Exit is only in the menu, and About is in the Help
            // menu and the tool bar.
            file.DropDownItems.Add(actions.CreateToolStripItem<ToolStripMenuItem>(Commands.Login));
            file.DropDownItems.Add(actions.CreateToolStripItem<ToolStripMenuItem>(Commands.Settings));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(actions.CreateToolStripItem<ToolStripMenuItem>(Commands.Exit));
            var help = new ToolStripMenuItem("Help");
            help.DropDownItems.Add(actions.CreateToolStripItem<ToolStripMenuItem>(Commands.About));
            menu.Items.AddRange(new ToolStripItem[] { file, help });
            var tools = new ToolStrip { Renderer = new MAToolStripRenderer() };
            tools.Items.Add(actions.CreateToolStripItem<ToolStripButton>(Commands.Login));
            tools.Items.Add(actions.CreateToolStripItem<ToolStripButton>(Commands.Settings));
            tools.Items.Add(actions.CreateToolStripItem<ToolStripButton>(Commands.About));
            // Only the tool bar goes into the container's top panel; the menu strip is added to
            // the form itself further down.
            container.TopToolStripPanel.Controls.Add(tools);

            var stage = new Fixture("Stage", 0, Color.Black);
            new Fixture("Spot 1", 80, Color.Orange).Properties.Parent = stage;
            new Fixture("Spot 2", 40, Color.Orange).Properties.Parent = stage;
            new Fixture("Wash 1", 100, Color.Blue).Properties.Parent = stage;
            // ShowRoot puts Stage itself in the tree above its three fixtures, and MultiSelect
            // lets several fixtures be passed to the property box at once.
            var tree = new ElementTreeView { Dock = DockStyle.Fill, MultiSelect = true, ShowRoot = true, DataSource = stage };
            tree.Columns.Add(new BooleanTreeViewColumn(0, PropertyType.GetPropertyType(102)));
            var properties = new ElementPropertyBox { Dock = DockStyle.Fill };
            // Each selection change rebuilds the property box from a snapshot list of the selected
            // elements.
            tree.SelectedElementsChanged += (s, e) => properties.ShowData(tree.GetSelectedElements().ToList(), true);

            var split = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 300 };
            split.Panel1.Controls.Add(tree);
            split.Panel2.Controls.Add(properties);
            var logPane = new MALogControl { Dock = DockStyle.Bottom, Height = 120, Log = log };
            // Windows Forms docks the last-added control first, so the bottom log pane and, at the
            // form level, the top menu claim their edges before the Fill controls take what is
            // left.
            container.ContentPanel.Controls.Add(split);
            container.ContentPanel.Controls.Add(logPane);
            form.Controls.Add(container);
            form.Controls.Add(menu);
            form.MainMenuStrip = menu;

            MAColorTable.GetInstance().ApplyColors(form);
            log.WriteLine("Select fixtures in the tree; the menu and tool bar open the dialogs.");
            // Selects Spot 1, the first child added, and also fills the property box directly, so
            // it shows that fixture at start whether or not SelectElements raises
            // SelectedElementsChanged.
            tree.SelectElements(new IElement[] { stage.Properties.Children[0] });
            properties.ShowData(tree.GetSelectedElements().ToList(), true);
            // Blocks until the form closes, which the Exit action also does.
            Application.Run(form);
        }
    }
}
