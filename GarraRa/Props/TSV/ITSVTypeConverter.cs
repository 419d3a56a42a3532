/*
 * Declares per-type converters that write a property as TSV text and read it back.
 */
using System;
using System.IO;

using GarraRa.Media;

namespace GarraRa.Props.TSV
{
    public interface ITSVTypeConverter
    {
        Type GetConvertibleType();

        TsvReadResult CanReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager);

        TsvReadResult ReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager);

        void WriteProperty(StringWriter dest, PropertyItem source, UnitManager unitManager);
    }

    /// <summary>
    /// Tells a caller whether reading failed, ended, or moves on to another property or element.
    /// </summary>
    public enum TsvReadResult
    {
        Error,
        EndOfData,
        NextProperty,
        NextElement,
        ReadOnly
    }
}
