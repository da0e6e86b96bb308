/*
 * Describes one upgradeable item keyed by an enum value, with id and name both taken from the
 * enum's ToString. Setup fills in the cap, base price, base value and formula after construction.
 */
using System;
using UnityEngine;
namespace lornelin.inventory.core{
[System.Serializable]
	public class InventoryItemInfo{

		public string id;
		public string name;
		public System.Enum type;

		public int MaxUpgrades;
		public int BasePrice;
		public float BaseValue;
		public IFormula Formula;

		public InventoryItemInfo(System.Enum aType){
			type = aType;
			id = aType.ToString();
			name = aType.ToString();
		}

		public void Setup(int aMaxUpgrades, int aBasePrice, float aBaseValue, IFormula aFormula){
			MaxUpgrades = aMaxUpgrades;
			BasePrice = aBasePrice;
			BaseValue = aBaseValue;
			Formula = aFormula;
		}
		
	}
}
