/*
 * Converts any enum property through its display names. On write it uses the
 * MyDescriptionAttribute name when one exists and the member name otherwise; on read it accepts
 * either form, ignoring case. CanReadProperty does the same lookup without assigning.
 */
using System;
using GarraRa.Media;
using System.IO;

namespace GarraRa.Props.TSV
{
    public class TSVEnumTypeConverter : ITSVTypeConverter
    {
        public Type GetConvertibleType()
        {
            return typeof(Enum);
        }

        public TsvReadResult CanReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager)
        {
            TsvReadResult readResult;

            string work = TSVConverter.ReadToTab(source, out readResult);

            if (readResult == TsvReadResult.Error)
            {
                return readResult;
            }

            // A null match means the text names no member of ValueType in either form, so the
            // field is rejected.
            Enum enumValue = MyDescriptionAttribute.FindEnum(dest.ValueType, work);
            if (enumValue == null)
            {
                return TsvReadResult.Error;
            }

            return readResult;
        }

        public TsvReadResult ReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager)
        {
            TsvReadResult readResult;

            string work = TSVConverter.ReadToTab(source, out readResult);

            if (readResult == TsvReadResult.Error)
            {
                return readResult;
            }

            Enum enumValue = MyDescriptionAttribute.FindEnum(dest.ValueType, work);
            if (enumValue == null)
            {
                return TsvReadResult.Error;
            }

            // FindEnum returns a value of ValueType itself, so it can be assigned directly.
            dest.Value = enumValue;

            return readResult;
        }

        public void WriteProperty(StringWriter dest, PropertyItem source, UnitManager unitManager)
        {
            Enum value = (Enum)source.Value;
            // Written names are exactly what FindEnum accepts, so single members round-trip.
            string work = MyDescriptionAttribute.GetName(value);
            dest.Write(work);
        }
    }
}
