/*
 * Declares XML serialization of objects to files or streams and back; reads return plain object,
 * so callers cast, and one stream read also accepts reviser commands.
 */
using System;
using System.IO;
using System.Collections.Generic;

using GarraRa.XML.Reviser;

namespace GarraRa.XML
{  
    /// <summary>
    /// Provides methods to serialize and deserialize objects.
    /// </summary>
    public interface IXmlSerializer
    {
        object Deserialize(String fileName);

        object Deserialize(Stream s);

        object Deserialize(Stream s, IEnumerable<XmlReviserCommand> reviserCommands);

        void Serialize(Stream s, object o);

        void Serialize(String fileName, object o);
    }
}
