/*
 * Exports a quaternion property as three Euler angles and rebuilds the quaternion from them on
 * import, reusing the float helpers of the IHasFloats converter.
 */
using System;
using GarraRa.Media;
using System.IO;

namespace GarraRa.Props.TSV
{
    public class TSVQuaternionTypeConverter : ITSVTypeConverter
    {
        public Type GetConvertibleType()
        {
            return typeof(Quaternion);
        }

        public TsvReadResult CanReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager)
        {
            // Reading into a scratch Vector3 checks the three fields without touching the
            // property.
            IHasFloats value = new Vector3();
            return TSVHasFloatsTypeConverter.ReadIHasFloats(value, source, dest.PropertyType.UnitClass, unitManager);
        }

        public TsvReadResult ReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager)
        {
            // Starting from the current angles means that fields missing from a short line keep
            // their present values.
            Vector3 work = ((Quaternion)dest.Value).ToEulerAngle();

            IHasFloats value = work;
            TsvReadResult readResult = TSVHasFloatsTypeConverter.ReadIHasFloats(value, source, dest.PropertyType.UnitClass, unitManager);
            // Copying back from value keeps the edits whether Vector3 is a value type boxed by the
            // assignment above or a reference type.
            work = (Vector3)value;

            if (readResult != TsvReadResult.Error)
            {
                dest.Value = Quaternion.FromEulerAngle(work.X, work.Y, work.Z);
            }

            return readResult;
        }

        public void WriteProperty(StringWriter dest, PropertyItem source, UnitManager unitManager)
        {
            Vector3 work = ((Quaternion)source.Value).ToEulerAngle();

            IHasFloats value = work;
            TSVHasFloatsTypeConverter.WriteIHasFloats(value, dest, source.PropertyType.UnitClass, unitManager);
        }
    }
}
