/*
 * Converts properties whose value exposes numbered float components, with one field per component.
 * ReadIHasFloats and WriteIHasFloats are shared with the quaternion converter, which feeds them
 * Euler angles. Both convert each component between stored and display units when a unit class is
 * set.
 */
using System;
using GarraRa.Media;
using System.IO;

namespace GarraRa.Props.TSV
{
    public class TSVHasFloatsTypeConverter : ITSVTypeConverter
    {
        internal static TsvReadResult ReadIHasFloats(IHasFloats value, StringReader source, UnitClass unitClass, UnitManager unitManager)
        {
            TsvReadResult readResult = TsvReadResult.Error;
            // With zero dimensions nothing is read and the initial Error is returned.
            int dimensions = value.GetDimensions();
            for(int i=0; i<dimensions; i++)
            {
                string work = TSVConverter.ReadToTab(source, out readResult);

                float floatValue;
                // A bad number stops the read with Error, but components before it have already
                // been set on value.
                if (!float.TryParse(work, out floatValue))
                {
                    return TsvReadResult.Error;
                }

                if (unitClass != UnitClass.None && unitManager != null)
                {
                    floatValue = unitManager.FromUiUnit(unitClass, floatValue);
                }

                value.SetFloat(i, floatValue);

                if (readResult == TsvReadResult.NextElement ||
                    readResult == TsvReadResult.EndOfData)
                {
                    break;
                }
            }
            
            return readResult;
        }

        internal static void WriteIHasFloats(IHasFloats value, StringWriter dest, UnitClass unitClass, UnitManager unitManager)
        {
            int dimensions = value.GetDimensions();
            for(int i=0; i<dimensions; i++)
            {
                // Tabs go only between components, so the output has as many fields as dimensions
                // and no trailing separator.
                if (i > 0)
                {
                    TSVConverter.WritePropertyItemSeparator(dest);
                }

                float floatValue = value.GetFloat(i);

                if (unitClass != UnitClass.None && unitManager != null)
                {
                    floatValue = unitManager.ToUiUnit(unitClass, floatValue);
                }

                dest.Write(floatValue);
            }
        }

        public Type GetConvertibleType()
        {
            return typeof(IHasFloats);
        }

        public TsvReadResult CanReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager)
        {
            // Reading into a scratch value of the same type checks the fields without touching
            // the property.
            IHasFloats value = (IHasFloats)Activator.CreateInstance(dest.Value.GetType());
            return ReadIHasFloats(value, source, dest.PropertyType.UnitClass, unitManager);
        }

        public TsvReadResult ReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager)
        {
            IHasFloats value = (IHasFloats)dest.Value;
            TsvReadResult readResult = ReadIHasFloats(value, source, dest.PropertyType.UnitClass, unitManager);
            if (readResult != TsvReadResult.Error)
            {
                // Assigning the edited value back passes it through the property's setter, which
                // an edit in place alone would not do.
                dest.Value = value;
            }

            return readResult;
        }

        public void WriteProperty(StringWriter dest, PropertyItem source, UnitManager unitManager)
        {
            IHasFloats value = (IHasFloats)source.Value;
            WriteIHasFloats(value, dest, source.PropertyType.UnitClass, unitManager);
        }

    }
}
