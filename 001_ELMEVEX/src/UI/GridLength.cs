/*
 * Holds a GridUnitType and a double value, both set only through the constructor; ToString lists
 * both.
 */
using System;

namespace ELMEVEX.UI {
	public struct GridLength {
		public GridUnitType UnitType { get; private set; }

		public double Value { get; private set; }

		public GridLength(GridUnitType unitType, double value) {
			UnitType = unitType;
			Value = value;
		}

		public override string ToString() {
			return String.Format("Unit = {0}, Value = {1}", UnitType, Value); 
		}
	}
}
