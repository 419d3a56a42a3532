/*
 * Result of a send attempt, either Ok or Cancel.
 */
namespace GarraRa.Net
{
    public enum SendStatus
    {
        Ok,
        Cancel
    }
}
