namespace lornelin.inventory.core{
	/// <summary>
	/// Hands the inventory its purchase and storage services and registers the items it sells.
	/// </summary>
	public interface IServicesProvider{
		IPurchaseProxy GetPurcaseProxy();
		IStorageProxy GetStorageProxy();
		void RegisterInventory(InventoryManager manager);
	}
}
