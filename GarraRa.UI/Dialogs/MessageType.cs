/*
 * Defines five message kinds, valued 0 (Info) to 4 (Question) by declaration order.
 */
namespace GarraRa.UI.Dialogs
{
    public enum MessageType
    {
        Info, Warning, Error, Help, Question
    }
}
