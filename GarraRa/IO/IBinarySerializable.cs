/*
 * Contract for types that write and read their own binary record.
 */
using System.IO;

namespace GarraRa.IO
{
    public interface IBinarySerializable
    {
        void BinaryRead(BinaryReader reader);
        void BinaryWrite(BinaryWriter writer);
    }
}
