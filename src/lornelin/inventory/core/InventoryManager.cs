/*
 * Keeps one InventoryItem per enum key, hands each item the purchase and storage proxies from the
 * provider, and passes upgrade outcomes on through OnItemUpgraded.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
namespace lornelin.inventory.core{
	public class InventoryManager{

		[Inject]
		IServicesProvider serviceProvider;


		Dictionary<System.Enum,InventoryItem> inventory;

        IPurchaseProxy purchaseProxy;
        IStorageProxy storageProxy;
		/// <summary>
		/// The constructor assigns the provider directly, so it can be used here before any field
		/// injection. The constructor also registers this manager with the provider.
		/// </summary>
		public InventoryManager(IServicesProvider provider){
			Debug.LogWarning("InventoryManager ctr called...");

			serviceProvider = provider;

			this.inventory = new Dictionary<System.Enum, InventoryItem>();
            purchaseProxy = serviceProvider.GetPurcaseProxy();
            storageProxy = serviceProvider.GetStorageProxy();
            serviceProvider.RegisterInventory(this);
        }

		enum Default{
			Empty = 0
		}

		public delegate void ItemUpgradedHandler(InventoryManager manager, System.Enum type, bool status);
		public event ItemUpgradedHandler OnItemUpgraded;

		public void RegisterInventory(InventoryItemInfo info){
			
			// Duplicate registrations are ignored, so the first info for a type is kept.
			if (inventory.ContainsKey(info.type)) return;

			UnityEngine.Debug.Log(">>> Registering inventory for type: " + info.type);

			var itemInventory = new InventoryItem(this, info, storageProxy, purchaseProxy);
			inventory.Add(info.type, itemInventory);
		}

		internal void RaiseUpgradeEvent(System.Enum type, bool status){
			if(OnItemUpgraded != null)
				OnItemUpgraded(this, type, status);
		}

		public InventoryItem GetByKey(System.Enum type){
			// Throws KeyNotFoundException for a type that was never registered, and Upgrade below
			// throws in that case too.
			return inventory[type];
		}

		public bool Upgrade(System.Enum type){
			InventoryItem item = GetByKey(type);

			// The item raises the upgrade event itself.
			return item.Upgrade();
		}
	}
}
