/*
 * Lists general message kinds, each tagged with a MyDescription attribute carrying readable text;
 * Info's text is Information rather than its identifier.
 */
namespace GarraRa.UI
{
    /// <summary>
    /// Defines a general type of message.
    /// </summary>
    public enum MessageType
    {
        [MyDescription("Information")]
        Info,

        [MyDescription("Warning")]
        Warning,

        [MyDescription("Error")]
        Error,

        [MyDescription("Help")]
        Help,

        [MyDescription("Question")]
        Question,

        [MyDescription("Message")]
        Message
    }
}
