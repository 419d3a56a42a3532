/*
 * Typed list of attachment strings, adding no checks or members beyond List.
 */
using System.Collections.Generic;

namespace GarraRa.Net
{
    public class AttachmentList : List<string>
    {
    }
}
