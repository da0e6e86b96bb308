/*
 * Tracks one item's upgrade level. The level is loaded from and saved to GameData's current world,
 * and prices and values come from the item's formula. Upgrade checks the cap, affordability and
 * deduction in that order, and it raises the manager's upgrade event on every outcome.
 */
using UnityEngine;

namespace lornelin.inventory.core{
	public class InventoryItem{
		public class StorageData{
			public int CurrentProgressLevel;
		}

		InventoryItemInfo itemInfo;

		public int CurrentProgressLevel = 0;
		/// <summary>
		/// A value of 0 or less means there is no cap, since every check requires it to be
		/// positive.
		/// </summary>
		private int MaximumProgressLevel { get { return Info.MaxUpgrades; }	}

		InventoryManager manager;
		IFormula formula;
		IPurchaseProxy purchaser;
		IStorageProxy storage;
		StorageData storageData;

		public InventoryItem(InventoryManager manager, InventoryItemInfo info, IStorageProxy storage, IPurchaseProxy purchase){
			this.manager = manager;
			this.itemInfo = info;
			this.formula = info.Formula;
			this.purchaser = purchase;
			this.storage = storage;
            CurrentProgressLevel = GameData.Instance.CurrentWorld.GetItem(itemInfo.type);
		}

		public InventoryItemInfo Info {
			get{
				return itemInfo;
			}
		}

		public bool Upgrade(){
			
			if( MaximumProgressLevel > 0 && CurrentProgressLevel >= MaximumProgressLevel ){
				manager.RaiseUpgradeEvent(itemInfo.type,false);
				return false;
			}

			// The price is for the next level. Example with the linear formula: base 100 at level
			// 2 gives CalculatePrice(100, 3) = 400.
			int nextPrice = formula.CalculatePrice(itemInfo.BasePrice,CurrentProgressLevel + 1);

			if(purchaser.IsHaveAmount(nextPrice)){

				// The deduction can still fail after the affordability check. In that case the
				// level is not changed or saved.
				if(purchaser.DeductAmount(nextPrice)){
					CurrentProgressLevel += 1;
					SaveData();
					manager.RaiseUpgradeEvent(itemInfo.type,true);
					return true;
				}else{
					manager.RaiseUpgradeEvent(itemInfo.type,false);
					return false;
				}

			}else{
				manager.RaiseUpgradeEvent(itemInfo.type,false);
				return false;
			}
		}

		void SaveData(){
            GameData.Instance.CurrentWorld.SaveItem(itemInfo.type, CurrentProgressLevel);
		}

       
		public float GetValueAsFloat(){
			// Uses the current level, so at level 0 the linear formula returns the base value.
			return formula.CalculateValue(itemInfo.BaseValue,CurrentProgressLevel);
		}

		public int GetValueAsInt(){
			return Mathf.RoundToInt(GetValueAsFloat());
		}

		public int GetNextUpgradePrice(){
			return formula.CalculatePrice(itemInfo.BasePrice,CurrentProgressLevel + 1);
		}

		public bool IsAbleToPurhcase(){

			if(MaximumProgressLevel > 0 && CurrentProgressLevel >= MaximumProgressLevel){
				return false;
			}

			int nextPrice = formula.CalculatePrice(itemInfo.BasePrice,CurrentProgressLevel + 1);

			return purchaser.IsHaveAmount(nextPrice);
		}

        public int GetCurrentProgressLevel()
        {
            return CurrentProgressLevel;
        }

        /// <summary>
        /// Writes MaxUpgrades onto the shared Info object and does not save the new level.
        /// </summary>
        public void SetLevels(int MaxLvl, int  CurrentLvl)
        {
            this.Info.MaxUpgrades = MaxLvl;
            this.CurrentProgressLevel = CurrentLvl;
        }
	}
}
