/*
 * Single shared marker object, reachable only through Value because the constructor is private; it
 * prints as "[multi values]".
 */
namespace GarraRa.Props
{
    public class MultiValues
    {
        static MultiValues m_value = new MultiValues();
        public static MultiValues Value
        {
            get { return m_value; }
        }

        MultiValues()
        {
        }

        public override string ToString()
        {
            return "[multi values]";
        }
    }
}
