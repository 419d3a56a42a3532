/*
 * Converts bool properties: writes 1 or 0, and on read accepts several spellings of false.
 */
using System;
using GarraRa.Media;
using System.IO;

namespace GarraRa.Props.TSV
{
    public class TSVBoolTypeConverter : ITSVTypeConverter
    {
        public Type GetConvertibleType()
        {
            return typeof(bool);
        }

        public TsvReadResult CanReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager)
        {
            TsvReadResult readResult;
            // Any text is acceptable, so this only consumes the field.
            TSVConverter.ReadToTab(source, out readResult);
            return readResult;
        }

        public TsvReadResult ReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager)
        {
            TsvReadResult readResult;
            string work = TSVConverter.ReadToTab(source, out readResult);

            if (readResult != TsvReadResult.Error)
            {
                // After trimming and lowering case, only 0, false, off, disabled and - read as
                // false; anything else, including an empty field, reads as true.
                work = work.Trim().ToLowerInvariant();
                dest.Value =
                    work != "0" &&
                    work != "false" &&
                    work != "off" &&
                    work != "disabled" &&
                    work != "-";
            }

            return readResult;
        }

        public void WriteProperty(StringWriter dest, PropertyItem source, UnitManager unitManager)
        {
            bool value = (bool)source.Value;
            if (value)
            {
                // 1 and 0 round-trip through the read rules above.
                dest.Write("1");
            }
            else
            {
                dest.Write("0");
            }
        }
    }
}
