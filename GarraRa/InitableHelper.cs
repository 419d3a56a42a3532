/*
 * Calls Init on objects that implement IInitable and, when asked, walks their public state to do
 * the same for every object reachable through it. A list is not initialized itself; each of its
 * elements is handled instead. The recursive walk reads every public non-indexed instance property
 * and public instance field, level by level up the class hierarchy, and feeds each value back
 * through TryInit.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

namespace GarraRa
{
    public static class InitableHelper
    {
        public static void TryInit(object obj, bool recursive)
        {
            if (obj != null)
            {
                // Anything implementing IList, arrays included, is treated as a container: only
                // its elements are visited, even if the list itself implements IInitable.
                if(obj is IList)
                {
                    foreach (object o in (IList)obj)
                        TryInitObject(o, recursive);
                }
                else
                {
                    TryInitObject(obj, recursive);
                }
            }
        }

        private static void TryInitObject(object obj, bool recursive)
        {
            IInitable i = obj as IInitable;
            if (i != null)
                i.Init();

            // Init runs on the parent before its members are visited.
            if (recursive)
                TryInitRecursive(obj);
        }

        private static void TryInitRecursive(object obj)
        {
            if (obj != null)
            {
                Assembly objAsm = typeof(Object).Assembly;

                // The walk stops at the first type declared in the core library, so members of
                // types such as object or string are never read, and a value whose own type comes
                // from that library is not looked into.
                for (Type t = obj.GetType(); t.Assembly != objAsm; t = t.BaseType)
                {
                    foreach (PropertyInfo prop in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.DeclaredOnly))
                    {
                        if (prop.GetIndexParameters().Length == 0)
                        {
                            // Each getter is invoked here, so any side effects of the getters run
                            // during initialization.
                            object propObj = prop.GetValue(obj, null);
                            TryInit(propObj, true);
                        }
                    }

                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        object fieldObj = field.GetValue(obj);
                        TryInit(fieldObj, true);
                    }
                }
            }
        }
    }
}
