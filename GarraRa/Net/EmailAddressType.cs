/*
 * Roles of an address in a message: Orig, To, CC and BCC.
 */
namespace GarraRa.Net
{
    public enum EmailAddressType
    {
        Orig,
        To,
        CC,
        BCC
    }
}
