/*
 * Attribute whose factory method builds a BooleanPropertyItem for the given owner object and
 * reflected property.
 */
namespace GarraRa.Props
{
    using System.Reflection;

    public class BooleanPropertyItemAttribute : BoundPropertyItemAttribute
    {
        public BooleanPropertyItemAttribute(int propertyType)
            : base(propertyType)
        {
        }

        public override PropertyItem CreatePropertyItem(object owner, PropertyInfo pInfo)
        {
            return new BooleanPropertyItem(owner, pInfo);
        }
    }
}
