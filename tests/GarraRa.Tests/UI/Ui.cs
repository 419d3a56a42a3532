/*
 * These test helpers host controls in a shown form, draw a control into a bitmap, and run an
 * action on a modal dialog once it appears. A test element type registers itself and its
 * properties for UI tests. The static constructor of `Light` registers element type 20 and one
 * property type per `UiProp` member before the first instance is built. `Tree` builds a root light
 * with one child per title.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarraRa.Props;
using Images = GarraRa.UI.Resources.SharedImages.Images;

namespace GarraRa.Tests.UI
{
    // Hosts controls in a shown form under Xvfb, paints them the way the screen would, and acts on
    // a modal dialog once it is shown.
    static class Ui
    {
        public static Form Show(params Control[] controls)
        {
            var form = new Form { ClientSize = new Size(400, 300) };
            form.Controls.AddRange(controls);
            form.Show();
            // Pending messages are processed here so the form and its controls are created and
            // laid out before the caller paints or inspects them.
            Application.DoEvents();
            return form;
        }

        public static Bitmap Paint(Control control)
        {
            // The bitmap matches the control's size, and the control draws itself at the bitmap's
            // origin. A zero width or height makes the Bitmap constructor throw.
            var bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }

        /// <summary>
        /// Call this before ShowDialog. The Windows Forms timer ticks on the UI thread, including
        /// inside the modal loop, every 50 ms until a visible form of type T is open.
        /// </summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                // The timer is disposed before the action so that it cannot tick again while the
                // action runs, and the action runs once.
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }
    }

    /// <summary>
    /// Each value here is also the number under which its property type is registered. The
    /// attribute on each value describes that property type.
    /// </summary>
    public enum UiProp
    {
        [BooleanPropertyType("Visible", ImageFalse = Images.MAIMG_COMMAND_LOCK)] Visible = 2001,
        [PropertyType("Color", typeof(Color))] Color = 2002,
        [PropertyType("Level", typeof(int), UiHint = PropertyTypeUIHint.TrackBar)] Level = 2003,
        [PropertyType("Serial", typeof(string), UiHint = PropertyTypeUIHint.Label)] Serial = 2004,
        [PropertyType("Installed", typeof(DateTime))] Installed = 2005,
        [PropertyType("Aim", typeof(GarraRa.Media.PanTiltRotation), UnitClass = GarraRa.Media.UnitClass.Rotation)] Aim = 2006,
        [PropertyType("Beam", typeof(Beam), UiHint = PropertyTypeUIHint.TrackBar)] Beam = 2007,
    }

    public enum Beam { Spot, Flood, Wash }

    // An element type with a boolean property, as a caller of the UI library registers it.
    public class Light : Element
    {
        public const int LightType = 20;

        static Light()
        {
            ElementType.AddElementType(new ElementType(LightType, "Light", "A light", "MAIMG_ELEMENT_FIXTURE"));
            // Each property type is built from the attribute on its enum value and registered
            // under that value's integer, for example Level as 2003.
            foreach (UiProp p in Enum.GetValues(typeof(UiProp)))
                PropertyType.AddPropertyType(PropertyTypeAttribute.GetAttribute(p).GetPropertyType((int)p));
        }

        public Light(string title) : base(LightType)
        {
            GarraRa.Tests.Core.Lamp.Bind(this, title);
        }

        /// <summary>
        /// The indexer looks up the element's property by the enum's integer value.
        /// </summary>
        public PropertyItem this[UiProp p] { get { return Properties.GetProperty((int)p); } }

        [BooleanPropertyItem((int)UiProp.Visible)] public bool Visible { get; set; } = true;
        [BoundPropertyItem((int)UiProp.Color, typeof(Color))] public Color Color { get; set; }
        [BoundPropertyItem((int)UiProp.Level, 0, 0, 100)] public int Level { get; set; }
        [BoundPropertyItem((int)UiProp.Serial)] public string Serial { get; set; }
        [BoundPropertyItem((int)UiProp.Installed, typeof(DateTime))] public DateTime Installed { get; set; }
        [BoundPropertyItem((int)UiProp.Aim, typeof(GarraRa.Media.PanTiltRotation))] public GarraRa.Media.PanTiltRotation Aim { get; set; }
        [BoundPropertyItem((int)UiProp.Beam, typeof(Beam))] public Beam Beam { get; set; }

        /// <summary>
        /// Each title becomes a child by having its parent set to the root. With no titles, the
        /// root is returned alone.
        /// </summary>
        public static Light Tree(params string[] titles)
        {
            var root = new Light("root");
            foreach (var title in titles)
                new Light(title).Properties.Parent = root;
            return root;
        }
    }
}
