/*
 * Wraps an enum type so its values can be iterated as boxed Enum objects, in the order
 * Enum.GetValues returns them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GarraRa {

	public class EnumEnumerable : IEnumerable<Enum> {

		private Type m_enumType;

		public EnumEnumerable(Type enumType) {
			m_enumType = enumType;
		}

		public Type EnumType {
			get {
				return m_enumType;
			}
		}

		/// <summary>
		/// Virtual so a subclass can yield a filtered subset of the values instead.
		/// </summary>
		public virtual IEnumerator<Enum> GetEnumerator() {
			foreach(Enum value in Enum.GetValues(m_enumType)) {
				yield return value;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

	} //EnumEnumerable

} //GarraRa
