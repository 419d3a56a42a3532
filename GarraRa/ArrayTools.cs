/*
 * Static helpers for lists and arrays: a null-or-empty test, and copies of arrays or lists in
 * which every element is replaced by its own Clone result in a new container.
 */
using System;
using System.Collections.Generic;

namespace GarraRa
	{
	public static class ArrayTools
		{
		public static bool IsNullOrEmpty<T>(IList<T> list)
			{
			if (list == null)
				return true;
			else
				return list.Count == 0;
			}

		public static T[] DeepClone<T>(T[] source)
			where T : ICloneable
			{
			if (source == null)
				return null;
			T[] result = new T[source.Length];
			for (int i = 0; i < source.Length; i++)
				result[i] = (T)source[i].Clone();
			return result;
			}

		public static List<T> DeepClone<T>(IList<T> source)
			where T : ICloneable
			{
			if (source == null)
				return null;
			List<T> result = new List<T>();
			// Setting the capacity first means the list holds all source.Count items without
			// regrowing.
			result.Capacity = source.Count;
			for (int i = 0; i < source.Count; i++)
				result.Add((T)source[i].Clone());
			return result;
			}
		}
	}
