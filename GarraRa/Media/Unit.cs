/*
 * Holds a fixed description of one measurement unit: its class, its type, a display sign, a full
 * name and a conversion factor, all set once in the constructor.
 */
namespace GarraRa.Media {
	public class Unit {

		private UnitClass m_unitClass;

		private UnitType m_unitType;
		
		private string m_unitSign;

		private string m_unitName;

		/// <summary>
		/// Multiplier from the class's base unit to this unit, as UnitManager.ToUiUnit applies it;
		/// Centimeter uses 100, so 2 m shows as 200.
		/// </summary>
		private float m_conversationFactor;

		public Unit(UnitClass unitClass, UnitType unitType, string unitSign, string unitName, float conversationFactor) {
			m_unitClass = unitClass;
			m_unitType = unitType;
			m_unitSign = unitSign;
			m_unitName = unitName;
			m_conversationFactor = conversationFactor;
		}

		#region Public properties

		public UnitClass UnitClass {
			get {
				return m_unitClass;
			}
		}

		public UnitType UnitType {
			get {
				return m_unitType;
			}
		}

		public string UnitSign {
			get {
				return m_unitSign;
			}
		}

		public string UnitName {
			get {
				return m_unitName;
			}
		}

		public float ConversationFactor {
			get {
				return m_conversationFactor;
			}
		}

		#endregion

		/// <summary>
		/// Shows the full name, not the sign.
		/// </summary>
		public override string ToString() {
			return UnitName;
		}

	} //Unit

} //GarraRa.Media
