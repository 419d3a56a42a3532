/*
 * An event list of user messages whose text form joins each message's own text form with a
 * semicolon and a space.
 */
using System.Text;

namespace GarraRa.UI
{
    public class UserMessageList
        : EventList<UserMessage>
    {
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            bool first = true;
            // Enumeration holds the list lock until the loop ends; an empty list gives an empty
            // string, and a single message gets no separator.
            foreach (UserMessage m in this)
            {
                if (first)
                    first = false;
                else
                    sb.Append("; ");
                sb.Append(m.ToString());
            }
            return sb.ToString();
        }
    }
}
