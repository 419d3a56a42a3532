/*
 * Attaches an arbitrary value to an enum member or a type and reads it back through reflection;
 * only attributes declared directly, not inherited ones, are looked at.
 */
using System;
using System.Reflection;

namespace GarraRa
{
    public class MyInfoAttribute : Attribute
    {
        public static object GetValue(Enum value)
        {
            Type type = value.GetType();

            // The lookup goes by the member name from ToString, so a value that is not a single
            // named member, such as an undefined number, finds no field and yields its ToString
            // text instead.
            FieldInfo fieldInfo = type.GetField(value.ToString());
            if (fieldInfo == null)
            {
                return value.ToString();
            }

            MyInfoAttribute[] attribs = (MyInfoAttribute[])fieldInfo.GetCustomAttributes(typeof(MyInfoAttribute), false);
            if (attribs.Length > 0)
            {
                return attribs[0].Value;
            }
            else
            {
                return null;
            }
        }

        public static object GetValue(Type type)
        {
            MyInfoAttribute[] attribs = (MyInfoAttribute[])type.GetCustomAttributes(typeof(MyInfoAttribute), false);
            if (attribs.Length > 0)
            {
                return attribs[0].Value;
            }
            else
            {
                return null;
            }
        }

        public MyInfoAttribute(Object value)
        {
            _value = value;
        }

        public Object Value
        {
            get { return _value; }
        }

        private Object _value;
    }
}
