/*
 * Linear price and value curve: base * (iteration + 1). Example: base 50, iteration 2 gives 150.
 */
using UnityEngine;
using lornelin.inventory.core;

namespace lornelin.inventory.core{
	public class GenericLinearFomula : IFormula{

		public GenericLinearFomula(){}

		public int CalculatePrice(int baseValue, int iteration){
			return baseValue * iteration + baseValue;
		}

		public float CalculateValue(float baseValue, int iteration){
			return baseValue * iteration + baseValue;
		}
	}
}
