/*
 * Property type for Boolean values holding the two images shown for true and false, defaulting to
 * the tree checked and unchecked images.
 */
namespace GarraRa.Props
{
    using System;
    using GarraRa.UI.Resources;
    using Images = GarraRa.UI.Resources.SharedImages.Images;

    public class BooleanPropertyType : PropertyType
    {
        /// <summary>
        /// These defaults hold until the setters replace them, as
        /// BooleanPropertyTypeAttribute.GetPropertyType does.
        /// </summary>
        private GarraRa.UI.Resources.SharedImages.Images m_imageTrue = GarraRa.UI.Resources.SharedImages.Images.MAIMG_CONTROL_TREECHECKED;
        private GarraRa.UI.Resources.SharedImages.Images m_imageFalse = GarraRa.UI.Resources.SharedImages.Images.MAIMG_CONTROL_TREEUNCHECKED;

        public BooleanPropertyType(int id, string name)
            : base(id, name, typeof(Boolean))
        {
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
