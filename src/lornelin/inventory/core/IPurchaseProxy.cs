namespace lornelin.inventory.core{
	/// <summary>
	/// Pays for upgrades from the player's balance.
	/// </summary>
	public interface IPurchaseProxy{
		bool IsHaveAmount(int amount);
		bool DeductAmount(int amount);
	}
}
