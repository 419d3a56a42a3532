/*
 * Stores arrays of IBinarySerializable items as a versioned record: a uint version of 1, a uint
 * count, then each item's own record in order. BinaryRead rebuilds each element with new T() and
 * lets it fill itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace GarraRa.IO
{
    public class BinaryArraySerializer<T> where T : IBinarySerializable, new()
    {
        public static T[] BinaryRead(BinaryReader reader)
        {
            var v = reader.ReadUInt32();
            if (v != 1)
                throw new SerializationException("Invalid BinaryArrayWriter version.");
            var cnt = reader.ReadUInt32();
            var items = new List<T>();
            for (uint i = 0; i < cnt; ++i)
            {
                var item = new T();
                item.BinaryRead(reader);
                items.Add(item);
            }
            return items.ToArray();
        }

        public static void BinaryWrite(BinaryWriter writer, T[] items)
        {
            writer.Write((uint)1); // version
            var cnt = 0u;
            // A null array is written with count 0, so it reads back as an empty array, not null.
            if (items != null)
                cnt = (uint)items.Length;
            writer.Write(cnt);
            if (items != null)
            {
                for (uint i = 0; i < cnt; ++i)
                {
                    items[i].BinaryWrite(writer);
                }
            }
        }
    }
}
