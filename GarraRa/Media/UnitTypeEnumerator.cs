/*
 * Narrows the UnitType values to those whose predefined unit has a given UnitClass, yielding the
 * enum values rather than Unit objects; EnumType still reports UnitType.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GarraRa.Media {

	public class UnitTypeEnumerator : EnumEnumerable {

		private UnitClass m_unitClass;

		public UnitTypeEnumerator(UnitClass unitClass) : base(typeof(UnitType)) {
			m_unitClass = unitClass;
		}

		public override IEnumerator<Enum> GetEnumerator() {
			foreach(UnitType unitType in Enum.GetValues(typeof(UnitType))) {
				var unit = UnitManager.GetUnit(unitType);
				if(unit.UnitClass != m_unitClass) {
					continue;
				}
				yield return unitType;
			}
		}

	} //UnitTypeEnumerator

} //GarraRa.Media
