using System;

namespace GarraRa.Props
{
    /// <summary>
    /// Darstellung eines Elements als Titel
    /// </summary>
    public class ElementTitle
    {
        private ElementInfo m_eInfo;

        public ElementTitle(IElement element) : this(element.Properties)
        {
        }

        public ElementTitle(ElementInfo elementInfo)
        { 
            m_eInfo = elementInfo;
        }

        /// <summary>
        /// Liefert den Titel des Elements
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return m_eInfo.Title;
        }

        /// <summary>
        /// Liefert das Elemnt, welches durch diesen Titel dargestellt wird
        /// </summary>
        public IElement Element
        {
            get { return m_eInfo.Owner; }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ElementTitle))
                return false;
            ElementTitle other = (ElementTitle)obj;
            return Element.Equals(other.Element);
        }

        public override int GetHashCode()
        {
            return Element.GetHashCode();
        }

    }
}
