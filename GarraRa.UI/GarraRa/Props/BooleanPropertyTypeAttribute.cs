/*
 * Attribute describing a Boolean property type, carrying true and false images that default to the
 * tree checked and unchecked images and can be set on the attribute. CreatePropertyType supplies
 * the Boolean subtype, and GetPropertyType casts the base result to BooleanPropertyType and copies
 * the attribute's images onto it.
 */
namespace GarraRa.Props
{
    using System;
    using GarraRa;
    using Images = GarraRa.UI.Resources.SharedImages.Images;

    public class BooleanPropertyTypeAttribute : PropertyTypeAttribute
    {
        private GarraRa.UI.Resources.SharedImages.Images m_imageTrue = GarraRa.UI.Resources.SharedImages.Images.MAIMG_CONTROL_TREECHECKED;
        private GarraRa.UI.Resources.SharedImages.Images m_imageFalse = GarraRa.UI.Resources.SharedImages.Images.MAIMG_CONTROL_TREEUNCHECKED;

        public BooleanPropertyTypeAttribute(string name)
            : base(name, typeof(Boolean))
        {
        }

        protected override PropertyType CreatePropertyType(int id)
        {
            return new BooleanPropertyType(id, Name);
        }

        public override PropertyType GetPropertyType(int id)
        {
            // The images are assigned on every call, taking the attribute's current values each
            // time.
            BooleanPropertyType p = (BooleanPropertyType)base.GetPropertyType(id);
            p.ImageTrue = ImageTrue;
            p.ImageFalse = ImageFalse;
            return p;
        }

        public GarraRa.UI.Resources.SharedImages.Images ImageTrue
        {
            get { return m_imageTrue; }
            set { m_imageTrue = value; }
        }

        public GarraRa.UI.Resources.SharedImages.Images ImageFalse
        {
            get { return m_imageFalse; }
            set { m_imageFalse = value; }
        }

    }
}
