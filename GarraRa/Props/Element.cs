namespace GarraRa.Props
{
    /// <summary>
    /// A plain element: its ElementInfo holds the type, title, children and properties.
    /// </summary>
    public class Element : IElement
    {
        private static NumberedStringComparer s_titleComparer = new NumberedStringComparer();

        private ElementInfo m_properties;

        public Element(int elementTypeID)
        {
            m_properties = new ElementInfo(this, elementTypeID);
        }

        public ElementInfo Properties
        {
            get { return m_properties; }
        }

        /// <summary>
        /// Orders elements by their titles in natural order.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            IElement other = obj as IElement;
            if (other == null)
                return -1;
            return s_titleComparer.Compare(m_properties.Title, other.Properties.Title);
        }

        public virtual void Dispose()
        {
            m_properties.Dispose();
        }
    }
}
