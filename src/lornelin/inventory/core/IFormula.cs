namespace lornelin.inventory.core{
	/// <summary>
	/// Price and value of an item at an upgrade iteration.
	/// </summary>
	public interface IFormula{
		int CalculatePrice(int baseValue, int iteration);
		float CalculateValue(float baseValue, int iteration);
	}
}
