/*
 * Fallback converter for any property type. It reads one field and turns it into the property's
 * type with Convert.ChangeType, and writes the value with Convert.ToString. Values that have a
 * unit class are converted to or from display units as floats.
 */
using System;
using GarraRa.Media;
using System.IO;

namespace GarraRa.Props.TSV
{
    /// <summary>
    /// objectのコンバータ。convertible() がどのタイプであれTrueを返す。
    /// 
    /// </summary>
    public class TSVObjectTypeConverter : ITSVTypeConverter
    {
        public Type GetConvertibleType()
        {
            // すべてのオブジェクト型を読めるすべての規格を内包したコンバータ。
            // 何もマッチしなかった時の最後の手段として状請される。
            return typeof(object);
        }

        public TsvReadResult CanReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager)
        {
            TsvReadResult readResult;

            try
            {
                string work = TSVConverter.ReadToTab(source, out readResult);
                // Parsing is done only to validate the field: the result is discarded, and any
                // exception becomes Error.
                Convert.ChangeType(work, dest.ValueType);
            }
            catch
            {
                return TsvReadResult.Error;
            }

            return readResult;
        }

        public TsvReadResult ReadProperty(PropertyItem dest, StringReader source, UnitManager unitManager)
        {
            TsvReadResult readResult;

            try
            {
                string work = TSVConverter.ReadToTab(source, out readResult);
                object value = Convert.ChangeType(work, dest.ValueType);

                if (dest.PropertyType.UnitClass != UnitClass.None && unitManager != null)
                {
                    // Any exception here or in ChangeType is caught below, which leaves dest
                    // unchanged and returns Error.
                    value = unitManager.FromUiUnit(dest.PropertyType.UnitClass, Convert.ToSingle(value));
                }

                dest.Value = value;
            }
            catch
            {
                return TsvReadResult.Error;
            }

            return readResult;
        }

        public void WriteProperty(StringWriter dest, PropertyItem source, UnitManager unitManager)
        {
            object value = source.Value;
            string work;

            if (value == null)
            {
                // A null value is written as an empty field.
                work = string.Empty;
            }
            else
            {
                if (source.PropertyType.UnitClass != UnitClass.None && unitManager != null)
                {
                    value = unitManager.ToUiUnit(source.PropertyType.UnitClass, Convert.ToSingle(value));
                }

                work = Convert.ToString(value);
                // Line breaks and tabs inside the text become spaces, so the written field cannot
                // split the row or shift later columns.
                work = work.Replace('\r', ' ');
                work = work.Replace('\n', ' ');
                work = work.Replace('\t', ' ');
            }
            dest.Write(work);
        }
    }
}
