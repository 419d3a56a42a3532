/*
 * Keeps a fixed table of predefined units and, for each manager instance, the unit currently
 * chosen for each unit class. Values are converted between base units and those chosen units.
 * Static lookups index the table by the numeric UnitType value, and instances index their arrays
 * by the numeric UnitClass value. A shared GlobalManager is created when the type loads, and every
 * SetCurrentUnit call raises UnitChanged afterwards.
 */
using System;

namespace GarraRa.Media {
	public class UnitManager {

		/// <summary>
		/// All predefined units.
		/// </summary>
		private static readonly Unit[] s_allUnits = new Unit[] {
			new Unit(UnitClass.None, UnitType.None, "-", "-", 1f),
			new Unit(UnitClass.Dimension, UnitType.Meter, "m", "Meter", 1f),
			new Unit(UnitClass.Dimension, UnitType.Centimeter, "cm", "Centimeter", 100f),
			new Unit(UnitClass.Dimension, UnitType.Millimeter, "mm", "Millimeter", 1000f),
			new Unit(UnitClass.Dimension, UnitType.Inch, "in", "Inch", 39.37008f),
			new Unit(UnitClass.Dimension, UnitType.Foot, "ft", "Foot", 3.28084f),
			new Unit(UnitClass.Rotation, UnitType.Radiant, "rad", "Radiant", 1f),
			new Unit(UnitClass.Rotation, UnitType.Degree, "°", "Degree", 180f / ((float)Math.PI)),
			new Unit(UnitClass.Factor, UnitType.Factor, "*", "Factor", 1f),
			new Unit(UnitClass.Factor, UnitType.Percent, "%", "Percent", 100f),
			new Unit(UnitClass.Time, UnitType.Second, "s", "Second", 1f),
			new Unit(UnitClass.Time, UnitType.Minute, "m", "Minute", 1f / 60),
			new Unit(UnitClass.Frequency, UnitType.Hertz, "hz", "Hertz", 1f),
			new Unit(UnitClass.Brightness, UnitType.Lumen, "lm", "Lumen", 1f),
			new Unit(UnitClass.Quantity, UnitType.Quantity, "qty", "Quantity", 1f),
			new Unit(UnitClass.Speed, UnitType.MeterPerSecond, "m/s", "Meter per Second", 1f),
			new Unit(UnitClass.RotationSpeed, UnitType.RotationsPerMinute, "rpm", "Rotations per Minute", 1f)
		};

		public static Unit[] AllUnits {
			get {
				return s_allUnits;
			}
		}

		/// <summary>
		/// Indexes by the enum's numeric value, so entry n of the table must be the unit whose type
		/// has value n; a value outside the table throws IndexOutOfRangeException.
		/// </summary>
		public static Unit GetUnit(UnitType unitType) {
			return s_allUnits[(int)unitType];
		}

		/// <summary>
		/// Must stay after s_allUnits, because static field initializers run in textual order and
		/// this constructor reads the table through GetUnit.
		/// </summary>
		private static UnitManager s_globalManager = new UnitManager();

		public static UnitManager GlobalManager {
			get {
				return s_globalManager;
			}
		}

		private Unit[] m_currentUnits;

		private float[] m_currentFactors;

		public UnitManager() {
			// One slot per UnitClass value, indexed by its numeric value, so those values must run
			// from zero without gaps.
			UnitClass[] unitValues = (UnitClass[])Enum.GetValues(typeof(UnitClass));
			int unitClassCount = unitValues.Length;
			m_currentUnits = new Unit[unitClassCount];
			m_currentFactors = new float[unitClassCount];

			// Defaults for a new manager; each call also raises UnitChanged, which has no
			// subscribers yet at this point.
			SetCurrentUnit(UnitClass.None, GetUnit(UnitType.None));
			SetCurrentUnit(UnitClass.Dimension, GetUnit(UnitType.Meter));
			SetCurrentUnit(UnitClass.Rotation, GetUnit(UnitType.Degree));
			SetCurrentUnit(UnitClass.Factor, GetUnit(UnitType.Factor));
			SetCurrentUnit(UnitClass.Time, GetUnit(UnitType.Second));
			SetCurrentUnit(UnitClass.Frequency, GetUnit(UnitType.Hertz));
			SetCurrentUnit(UnitClass.Brightness, GetUnit(UnitType.Lumen));
			SetCurrentUnit(UnitClass.Quantity, GetUnit(UnitType.Quantity));
			SetCurrentUnit(UnitClass.Speed, GetUnit(UnitType.MeterPerSecond));
			SetCurrentUnit(UnitClass.RotationSpeed, GetUnit(UnitType.RotationsPerMinute));

		}

		public event EventHandler UnitChanged;

		private void OnUnitChanged() {
			if(UnitChanged != null) {
				UnitChanged(this, EventArgs.Empty);
			}
		}

		public Unit GetCurrentUnit(UnitClass unitClass) {
			return m_currentUnits[(int)unitClass];
		}

		public void SetCurrentUnit(UnitClass unitClass, Unit unit) {
			// Class None is pinned to the None unit; other classes take the unit as given.
			if(unitClass == UnitClass.None && unit.UnitType != UnitType.None) {
				throw new Exception("Can't change unit of unit class 'None'.");
			}

			m_currentUnits[(int)unitClass] = unit;
			m_currentFactors[(int)unitClass] = unit.ConversationFactor;

			OnUnitChanged();
		}

		public float ToUiUnit(UnitClass unitClass, float value) {
			// With Dimension on Millimeter, 0.5 m becomes 0.5 × 1000 = 500; with Rotation on
			// Degree, π/2 rad becomes about 90.
			return value * m_currentFactors[(int)unitClass];
		}

		public float FromUiUnit(UnitClass unitClass, float value) {
			// Inverse of ToUiUnit: with Time on Minute (factor 1/60), 2 becomes 2 ÷ (1/60) = 120
			// seconds.
			return value / m_currentFactors[(int)unitClass];
		}

	} //UnitManager

} //GarraRa.Media
