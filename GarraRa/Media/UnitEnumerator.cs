/*
 * Yields the predefined Unit objects of one UnitClass by walking every UnitType value in
 * declaration order and looking each one up through UnitManager.GetUnit; the sequence is empty if
 * no unit has that class.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GarraRa.Media {

	public class UnitEnumerator : IEnumerable<Unit> {
		
		private UnitClass m_unitClass;

		public UnitEnumerator(UnitClass unitClass) {
			m_unitClass = unitClass;
		}

		public IEnumerator<Unit> GetEnumerator() {
			foreach(UnitType unitType in Enum.GetValues(typeof(UnitType))) {
				var unit = UnitManager.GetUnit(unitType);
				if(unit.UnitClass != m_unitClass) {
					continue;
				}
				yield return unit;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		
	} //UnitEnumerator

} //GarraRa.Media
