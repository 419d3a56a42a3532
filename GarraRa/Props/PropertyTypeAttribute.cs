/*
 * Declares a property type as an attribute on an enum field and turns it into a PropertyType.
 * GetAttribute finds the attribute on the field named like an enum value. GetPropertyType builds
 * the PropertyType for a caller-supplied id, copying the settings and creating the options
 * enumerable by reflection. CreatePropertyType is the construction step subclasses can override.
 */
using System;
using GarraRa.Media;

namespace GarraRa.Props {

	public class PropertyTypeAttribute : Attribute {

		public readonly string Name;

		public readonly Type ValueType;
		
		private bool m_spezial;

		/// <summary>
		/// -1 means unset here: only positive values replace PropertyType's defaults of 80 and 0,
		/// as GetPropertyType checks.
		/// </summary>
		private int m_colWidth = -1;

		private int m_decimalPlaces = -1;

		private float m_defaultStep = 1f;

		private UnitClass m_unitClass;

		private PropertyTypeUIHint m_uiHint;

		private Type m_optionsEnumerableType;

		private object[] m_optionsEnumerableParams;

		public PropertyTypeAttribute(string name, Type valueType) {
			Name = name;
			ValueType = valueType;
		}

		public static PropertyTypeAttribute GetAttribute(Enum value) {
			var enumType = value.GetType();
			// An undefined value or a combination of flags formats as a name with no matching
			// field, so null is returned.
			var f = enumType.GetField(value.ToString());
			if(f == null) {
				return null;
			}

			// Inherited attributes are not searched, and only the first match is used.
			var attr = f.GetCustomAttributes(typeof(PropertyTypeAttribute), false);
			if(attr.Length > 0) {
				return (PropertyTypeAttribute)attr[0];
			} else {
				return null;
			}
		}

		#region Public properties

		public bool Spezial {
			get {
				return m_spezial;
			}
			set {
				m_spezial = value;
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

		public PropertyTypeUIHint UiHint {
			get {
				return m_uiHint;
			}
			set {
				m_uiHint = value;
			}
		}

		public Type OptionsEnumerableType {
			get {
				return m_optionsEnumerableType;
			}
			set {
				m_optionsEnumerableType = value;
			}
		}

		public object[] OptionsEnumerableParams {
			get {
				return m_optionsEnumerableParams;
			}
			set {
				m_optionsEnumerableParams = value;
			}
		}

		#endregion

		protected virtual PropertyType CreatePropertyType(int id) {
			return new PropertyType(id, Name, ValueType);
		}

		public virtual PropertyType GetPropertyType(int id) {
			var pt = CreatePropertyType(id);
			pt.Spezial = Spezial;
			if(ColWidth > 0) {
				pt.ColWidth = ColWidth;
			}
			if(DecimalPlaces > 0) {
				pt.DecimalPlaces = DecimalPlaces;
			}
			pt.DefaultStep = DefaultStep;
			pt.UnitClass = UnitClass;
			pt.UiHint = m_uiHint;

			if(m_optionsEnumerableType != null) {
				if(m_optionsEnumerableParams != null) {
					// The type must implement IEnumerable and have a constructor matching the
					// parameters, such as UnitTypeEnumerator with a UnitClass argument; each call
					// creates a new instance.
					pt.OptionsEnumerable = (System.Collections.IEnumerable)Activator.CreateInstance(m_optionsEnumerableType, m_optionsEnumerableParams);
				} else {
					pt.OptionsEnumerable = (System.Collections.IEnumerable)Activator.CreateInstance(m_optionsEnumerableType);
				}
			}

			return pt;
		}

	} //PropertyTypeAttribute

} // GarraRa.Props
