namespace lornelin.inventory.core{
	/// <summary>
	/// Loads and saves an item's stored progress under a key.
	/// </summary>
	public interface IStorageProxy{
		bool Load(string key, InventoryItem.StorageData item);
		void Save(string key, InventoryItem.StorageData item);
	}
}
