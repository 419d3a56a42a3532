/*
 * Wraps user-facing messages in an exception: every constructor chains to the two-argument one,
 * which takes the exception text from the first message and starts the message list with it.
 */

namespace GarraRa.UI
{
    public class UserMessageException : System.Exception
    {
        public UserMessageException(MessageType messageType, string userMessage)
            : this(new UserMessage(messageType, userMessage))
        {
        }

        public UserMessageException(MessageType messageType, string userMessage, System.Exception innerException)
            : this(new UserMessage(messageType, userMessage), innerException)
        {
        }

        public UserMessageException(UserMessage userMessage)
            : this(userMessage, null)
        {
        }

        /// <summary>
        /// Field initializers run before the base constructor, so this list exists when the
        /// constructor adds to it.
        /// </summary>
        private UserMessageList m_messages = new UserMessageList();

        public UserMessageException(UserMessage message, System.Exception inner)
            : base(message == null ? "" : message.Message, inner)
        {
            if (message != null)
                UserMessages.Add(message);
        }

        public UserMessageList UserMessages
        {
            get
            {
                return m_messages;
            }
        }
    }
}
