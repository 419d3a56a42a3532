/*
 * Reads and writes object properties as tab-separated text, with one element per line and one
 * field per property or component. The static ReadToTab is the single tokenizer that every type
 * converter uses; it reports whether a field ended at a tab, a line end or the end of data. An
 * instance picks a per-type converter through FindConverter and passes its UnitManager along, so
 * values are converted between stored and displayed units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using GarraRa.Media;

namespace GarraRa.Props.TSV
{
    public class TSVConverter
    {
        public static string ReadToTab(StringReader source, out TsvReadResult readResult)
        {
            readResult = TsvReadResult.EndOfData;

            StringBuilder sb = new StringBuilder();
            while(true)
            {
                int data = source.Read();
                if (data < 0)
                {
                    readResult = TsvReadResult.EndOfData;
                    break;
                }

                char cdata = Convert.ToChar(data);
                // A tab ends the field with more fields on the line and a newline ends the line.
                // Carriage returns are dropped, so CR LF endings read the same as bare LF.
                if (cdata == kPropertyItemSeparator)
                {
                    // 次の項目へ
                    readResult = TsvReadResult.NextProperty;
                    break;
                }
                else if (cdata == kElementSeparator)
                {
                    // 次の要素に行く
                    readResult = source.Peek() < 0 ? TsvReadResult.EndOfData : TsvReadResult.NextElement;
                    break;
                }
                else if (cdata == kIgnoreChar)
                {
                    // 無視されるべき文字
                }
                else
                {
                    // 通常の文字
                    sb.Append(cdata);
                }
            }

            return sb.ToString();
        }

        public static int GetElementsCount(StringReader source)
        {
            int count = 0;
            // Counts lines with ReadLine, which consumes the reader; a final line break adds no
            // extra count, and empty text gives zero.
            while (source.ReadLine() != null)
            {
                count++;
            }

            return count;
        }

        public const char kPropertyItemSeparator = '\t';
        public const char kElementSeparator = '\n';
        public const char kIgnoreChar = '\r';

        //
        // instance
        //

        UnitManager m_unitManager;
        /// <summary>
        /// Checked in insertion order, so the built-ins added by the constructor win over
        /// converters added later for the same type.
        /// </summary>
        List<ITSVTypeConverter> m_converter = new List<ITSVTypeConverter>();
        ITSVTypeConverter m_objectConverter = new TSVObjectTypeConverter();

        public TSVConverter(UnitManager unitManager)
        {
            this.m_unitManager = unitManager;

            AddConverter(new TSVBoolTypeConverter());
            AddConverter(new TSVEnumTypeConverter());
            AddConverter(new TSVQuaternionTypeConverter());
            AddConverter(new TSVHasFloatsTypeConverter());
        }

        public void AddConverter(ITSVTypeConverter converter)
        {
            m_converter.Add(converter);
        }

        public ITSVTypeConverter FindConverter(Type type)
        {
            // カスタムコンバータを先に探す
            foreach (ITSVTypeConverter c in m_converter)
            {
                // Assignability lets one entry serve a whole family: typeof(Enum) matches every
                // enum type, and typeof(IHasFloats) matches every implementing type.
                if (c.GetConvertibleType().IsAssignableFrom(type))
                {
                    return c;
                }
            }

            // 見つからないあらば、最後に必ず返すTSVObjectTypeConverterを返す。
            return m_objectConverter;
        }

        public TsvReadResult SkipProperty(StringReader source)
        {
            TsvReadResult readResult;
            TSVConverter.ReadToTab(source, out readResult);
            return readResult;
        }

        public TsvReadResult SkipElement(StringReader source)
        {
            TsvReadResult readResult;
            do
            {
                // Reads fields until one ends somewhere other than a tab, which means through the
                // end of the line or the data.
                TSVConverter.ReadToTab(source, out readResult);
            }
            while (readResult == TsvReadResult.NextProperty);

            return readResult;
        }

        public TsvReadResult CanReadProperty(PropertyItem dest, StringReader source)
        {
            // Both this and ReadProperty return here before touching the source, so for a
            // read-only property the caller must skip the field itself to keep the columns
            // aligned.
            if (!dest.CanWrite)
            {
                return TsvReadResult.ReadOnly;
            }

            ITSVTypeConverter converter = FindConverter(dest.ValueType);
            return converter.CanReadProperty(dest, source, m_unitManager);
        }

        public TsvReadResult ReadProperty(PropertyItem dest, StringReader source)
        {
            if (!dest.CanWrite)
            {
                return TsvReadResult.ReadOnly;
            }

            ITSVTypeConverter converter = FindConverter(dest.ValueType);
            return converter.ReadProperty(dest, source, m_unitManager);
        }

        public void WriteProperty(StringWriter dest, PropertyItem source)
        {
            ITSVTypeConverter converter = FindConverter(source.ValueType);
            converter.WriteProperty(dest, source, m_unitManager);
        }


        public static void WritePropertyItemSeparator(StringWriter dest)
        {
            dest.Write(kPropertyItemSeparator);
        }

        public static void WriteElementSeparator(StringWriter dest)
        {
            // WriteLine emits the writer's newline; any carriage return in it is ignored by
            // ReadToTab, so output reads back line for line.
            dest.WriteLine();
        }


    }
}
