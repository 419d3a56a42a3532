/*
 * Registers the element and property types the tests use and provides Lamp, a test element whose
 * properties are bound to property items. Lamp's static constructor adds the two element types and
 * one property type per TestProp member, built from that member's PropertyType attribute. Anything
 * that touches Lamp first triggers this registration, and calling the empty Register is enough to
 * run it. Each Lamp then gets a property item for every attributed property, which the indexer
 * finds by TestProp.
 */
using System;
using GarraRa.Media;
using GarraRa.Props;

namespace GarraRa.Tests.Core
{
    // What a caller of the library registers: element types and property types.
    public enum TestProp
    {
        /// <summary>
        /// The member values serve as the integer property-type ids. UnitClass marks values the
        /// unit manager converts for display: Count is a dimension, so 3 shows as 300 once
        /// centimetres are the current unit.
        /// </summary>
        [PropertyType("Dimmer", typeof(float), DecimalPlaces = 1)] Dimmer = 1001,
        [PropertyType("Height", typeof(float), UnitClass = UnitClass.Dimension)] Height = 1002,
        [PropertyType("Count", typeof(int), UnitClass = UnitClass.Dimension)] Count = 1003,
        [PropertyType("On", typeof(bool))] On = 1004,
        [PropertyType("Mode", typeof(TestMode))] Mode = 1005,
        [PropertyType("Position", typeof(Vector3), UnitClass = UnitClass.Dimension)] Position = 1006,
        [PropertyType("Rotation", typeof(Quaternion), UnitClass = UnitClass.Rotation)] Rotation = 1007,
        [PropertyType("Note", typeof(string))] Note = 1008,
    }

    public enum TestMode
    {
        /// <summary>
        /// Where the mode is shown to a user, Fast appears by its description, Fast mode; Slow has
        /// none and falls back to its member name.
        /// </summary>
        [MyDescription("Fast mode", "Runs fast")] [MyInfo(42)] Fast,
        Slow,
    }

    public class Lamp : Element
    {
        /// <summary>
        /// Element type ids used by both the public constructor and Group.
        /// </summary>
        public const int LampType = 1, GroupType = 2;

        static Lamp()
        {
            ElementType.AddElementType(new ElementType(LampType, "Lamp", "A lamp", null));
            ElementType.AddElementType(new ElementType(GroupType, "Group", "A group", null));
            // Each member becomes a property type from its attribute, with the member's integer
            // value as the id.
            foreach (TestProp p in Enum.GetValues(typeof(TestProp)))
                PropertyType.AddPropertyType(PropertyTypeAttribute.GetAttribute(p).GetPropertyType((int)p));
        }

        public static void Register() { }

        /// <summary>
        /// A group is a Lamp with the group element type, and it still gets the full set of bound
        /// property items.
        /// </summary>
        public static Lamp Group(string title) { return new Lamp(GroupType, title); }

        public Lamp(string title) : this(LampType, title) { }

        /// <summary>
        /// Private, so only the public constructor and Group choose the element type.
        /// </summary>
        Lamp(int type, string title) : base(type)
        {
            Bind(this, title);
        }

        // Titles the element and adds a property item for each of its [BoundPropertyItem] properties.
        public static void Bind(Element element, string title)
        {
            element.Properties.Title = title;
            foreach (var info in element.GetType().GetProperties())
            {
                // Properties without the attribute are skipped; each attributed one gets an item
                // tied to this element and that property.
                var attr = BoundPropertyItemAttribute.GetAttribute(info);
                if (attr != null)
                    element.Properties.Add(attr.CreatePropertyItem(element, info));
            }
        }

        /// <summary>
        /// Looks the item up by the integer id of the enum member.
        /// </summary>
        public PropertyItem this[TestProp p] { get { return Properties.GetProperty((int)p); } }

        [BoundPropertyItem((int)TestProp.Dimmer, 0f, 0f, 100f)] public float Dimmer { get; set; }
        [BoundPropertyItem((int)TestProp.Height, typeof(float))] public float Height { get; set; }
        [BoundPropertyItem((int)TestProp.Count, 0, 0, 10)] public int Count { get; set; }
        [BoundPropertyItem((int)TestProp.On, true)] public bool On { get; set; }
        [BoundPropertyItem((int)TestProp.Mode, typeof(TestMode))] public TestMode Mode { get; set; }
        [BoundPropertyItem((int)TestProp.Position, typeof(Vector3))] public Vector3 Position { get; set; }
        /// <summary>
        /// Starts as the identity quaternion, so an untouched Lamp has no rotation.
        /// </summary>
        [BoundPropertyItem((int)TestProp.Rotation, typeof(Quaternion))] public Quaternion Rotation { get; set; } = Quaternion.Identity();
        [BoundPropertyItem((int)TestProp.Note)] public string Note { get; set; }
    }
}
