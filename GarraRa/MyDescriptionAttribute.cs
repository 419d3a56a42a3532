/*
 * Gives enum members and types a display name and an optional description. GetName and GetTypeName
 * read the name back, falling back to the member or type name, and FindEnum maps text back to a
 * member by either name. The TSV enum converter uses this pair to write and read enum fields.
 */
using System;
using System.Reflection;

namespace GarraRa
{
    public class MyDescriptionAttribute : Attribute
    {
        public static string GetName(Enum value)
        {
            if (value == null)
            {
                return null;
            }

            Type type = value.GetType();

            // Members are found by their ToString name, so a value that matches no single member
            // returns that text unchanged.
            FieldInfo fieldInfo = type.GetField(value.ToString());
            if (fieldInfo == null)
            {
                return value.ToString();
            }

            MyDescriptionAttribute[] attribs = (MyDescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(MyDescriptionAttribute), false);
            if (attribs.Length > 0)
            {
                return attribs[0].Name;
            }
            else
            {
                return value.ToString();
            }
        }

        public static Enum FindEnum(Type enumType, string value)
        {
            // Values are checked in Enum.GetValues order, member name first and display name
            // second, both ignoring case; the first hit wins, and null means no match.
            foreach (Enum i in Enum.GetValues(enumType))
            {
                // Enum名と一致するか調べる。
                string enumName = i.ToString();
                if (string.Compare(enumName, value, true) == 0)
                {
                    return i;
                }

                // Enum名に対応するAttribute値と一致するか調べる。
                enumName = GetName(i);
                if (string.Compare(enumName, value, true) == 0)
                {
                    return i;
                }
            }

            // 見つからない
            return null;
        }

        public static string GetTypeName(Type type)
        {
            MyDescriptionAttribute[] attribs = (MyDescriptionAttribute[])type.GetCustomAttributes(typeof(MyDescriptionAttribute), false);
            if (attribs.Length > 0)
            {
                return attribs[0].Name;
            }
            else
            {
                // Type.Name carries no namespace.
                return type.Name;
            }
        }

        private string _name = string.Empty;
        /// <summary>
        /// Stays empty when the one-argument constructor is used.
        /// </summary>
        private string _description = string.Empty;

        public MyDescriptionAttribute(String name)
        {
            _name = name;
        }

        public MyDescriptionAttribute(String name, String description)
            : this(name)
        {
            _description = description;
        }

        public String Name
        {
            get { return _name; }
        }

        public String Description
        {
            get { return _description; }
        }
    }
}
