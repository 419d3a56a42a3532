/*
 * A changeable pair of message text and message type, both set in the constructor.
 */
namespace GarraRa.UI
{
    public class UserMessage
    {
        public UserMessage(MessageType messageType, string message)
        {
            m_messageType = messageType;
            m_message = message;
        }

        public MessageType MessageType { get { return m_messageType; } set { m_messageType = value; } }
        public string Message { get { return m_message;} set { m_message = value; } }

        public override string ToString()
        {
            // Formats the text followed by the type's name in parentheses; a null message gives
            // only the parenthesized type.
            return m_message + " (" + this.MessageType.ToString() + ")";
        }

        private MessageType m_messageType;
        private string m_message;
    }
}
