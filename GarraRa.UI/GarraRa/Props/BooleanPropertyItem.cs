/*
 * Bound property item for bool properties that maps its current value to one of two images held by
 * its BooleanPropertyType.
 */
namespace GarraRa.Props
{
    using System.Reflection;
    using GarraRa.UI.Resources;
    using Images = GarraRa.UI.Resources.SharedImages.Images;

    public class BooleanPropertyItem : BoundPropertyItem, IHasImage
    {
        public BooleanPropertyItem(object owner, PropertyInfo propertyInfo)
            : base(owner, propertyInfo)
        {
        }

        public new BooleanPropertyType PropertyType
        {
            get { return (BooleanPropertyType)base.PropertyType; }
        }

        public GarraRa.UI.Resources.SharedImages.Images ValueAsImage
        {
            get
            {
                // Unboxing to bool throws NullReferenceException for a null Value and
                // InvalidCastException for a non-bool one.
                bool value = (bool)this.Value;
                return value == true ? PropertyType.ImageTrue : PropertyType.ImageFalse;
            }
        }
    }
}
