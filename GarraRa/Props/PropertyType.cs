/*
 * Describes one kind of element property: its id, display name, value type, and display settings
 * such as column width, decimal places, step, unit class, UI hint and selectable options. A static
 * registry maps ids to instances. A static cache shares one comparer object per comparer type
 * across all property types. The constructor picks a default comparer type from the value type,
 * which the Comparer property resolves lazily through GetComparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GarraRa.Media;

namespace GarraRa.Props {
	public class PropertyType : IComparable<PropertyType> {

		#region Static

		private static Dictionary<int, PropertyType> s_items = new Dictionary<int, PropertyType>();

		private static Dictionary<Type, IComparer> s_comparer = new Dictionary<Type, IComparer>();

		/// <summary>
		/// Throws ArgumentException when the id is already registered.
		/// </summary>
		public static void AddPropertyType(PropertyType item) {
			s_items.Add(item.Id, item);
		}

		/// <summary>
		/// Order follows the dictionary, not the id.
		/// </summary>
		public static PropertyType[] GetPropertyTypes() {
			var retVal = new PropertyType[s_items.Count];
			s_items.Values.CopyTo(retVal, 0);
			return retVal;
		}

		public static PropertyType GetPropertyType(int id) {
			// Throws KeyNotFoundException for an unregistered id.
			return s_items[id];
		}

		public static PropertyType[] GetPropertyTypes(IEnumerable<IElement> source) {
			// Used as a set that collects each property type id found on the non-null elements;
			// the ids are then resolved and sorted by id, so elements with ids {3,1} and {1,2}
			// give [1,2,3].
			var set = new Dictionary<int, int>();
			foreach(var element in source) {
				if(element == null) {
					continue;
				}
				foreach(PropertyItem item in element.Properties) {
					int propTypeId = item.PropertyTypeId;
					if(!set.ContainsKey(propTypeId)) {
						set.Add(propTypeId, propTypeId);
					}
				} //foreach
			} //foreach

			var result = new PropertyType[set.Count];
			int counter = 0;
			foreach(var t in set.Keys) {
				result[counter] = GetPropertyType(t);
				counter++;
			}

			Array.Sort(result);

			return result;
		}

		public static IComparer GetComparer(Type comparerType) {
			if(comparerType == null) {
				return null;
			}

			IComparer retVal = null;
			// One comparer per type is created and cached under the lock, so the Comparer built
			// here keeps the UI culture that was current at its first request.
			lock(s_comparer) {
				s_comparer.TryGetValue(comparerType, out retVal);
				if(retVal == null) {
					if(comparerType == typeof(Comparer)) {
						retVal = new Comparer(CultureInfo.CurrentUICulture);
					} else {
						// Other comparer types need a public parameterless constructor.
						retVal = (IComparer)Activator.CreateInstance(comparerType);
					}
					s_comparer.Add(comparerType, retVal);
				}
			}

			return retVal;
		}

		#endregion

		#region Instance members

		private int m_id;

		private string m_name;

		private string m_nameLowerInvariant;

		private Type m_valueType;

		private bool m_spezial;

		private int m_colWidth = 80;

		private int m_decimalPlaces;

		private float m_defaultStep = 1f;

		private UnitClass m_unitClass;

		private IEnumerable m_optionsEnumerable;

		private PropertyTypeUIHint m_uiHint;

		private Type m_comparerType;
		
		private IComparer m_comparer;

		public PropertyType(int id, string name, Type valueType) {
			m_id = id;
			m_name = name;
			// For example, "Max Speed" becomes "maxspeed".
			m_nameLowerInvariant = name.ToLowerInvariant().Replace(" ", "");
			m_valueType = valueType;

			// Strings get NumberedStringComparer and other IComparable value types the
			// culture-aware Comparer; any other type gets no comparer, so Comparer returns null.
			if(valueType == typeof(string)) {
				m_comparerType = typeof(NumberedStringComparer);
			} else if(typeof(IComparable).IsAssignableFrom(m_valueType)) {
				m_comparerType = typeof(Comparer);
			}
		}

		public int CompareTo(PropertyType other) {
			if(other == null) {
				// A null argument yields -1; otherwise ids alone decide the order.
				return -1;
			}
			return m_id.CompareTo(other.m_id);
		}

		#region Public properties

		public int Id {
			get {
				return m_id;
			}
		}

		public string Name {
			get {
				return m_name;
			}
		}

		public string NameLowerInvariant {
			get {
				return m_nameLowerInvariant;
			}
		}

		public Type ValueType {
			get {
				return m_valueType;
			}
		}

		public bool Spezial {
			get {
				return m_spezial;
			}
			set {
				m_spezial = value;
			}
		}

		public PropertyTypeUIHint UiHint {
			get {
				return m_uiHint;
			}
			set {
				m_uiHint = value;
			}
		}

		public int ColWidth {
			get {
				return m_colWidth;
			}
			set {
				m_colWidth = value;
			}
		}

		public int DecimalPlaces {
			get {
				return m_decimalPlaces;
			}
			set {
				m_decimalPlaces = value;
			}
		}

		public float DefaultStep {
			get {
				return m_defaultStep;
			}
			set {
				m_defaultStep = value;
			}
		}

		/// <summary>
		/// Can be <see cref="UnitClass.None"/> or a value representing a unit class for numeric
		/// information.
		/// </summary>
		public UnitClass UnitClass {
			get {
				return m_unitClass;
			}
			set {
				m_unitClass = value;
			}
		}

		public Type ComparerType {
			get {
				return m_comparerType;
			}
			set {
				m_comparerType = value;
				// Drops the cached instance so the next Comparer read resolves the new type.
				m_comparer = null;
			}
		}

		public IComparer Comparer {
			get {
				if(m_comparer == null && m_comparerType != null) {
					m_comparer = GetComparer(m_comparerType);
				}
				return m_comparer;
			}
		}

		public IEnumerable OptionsEnumerable {
			get {
				return m_optionsEnumerable;
			}
			set {
				m_optionsEnumerable = value;
			}
		}

		#endregion

		public override string ToString() {
			return Name + " (" + Id + ")";
		}

		#endregion

	} // PropertyType

} // GarraRa.Props
