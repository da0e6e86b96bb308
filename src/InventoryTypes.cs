/// <summary>
/// The upgrades sold in the menu.
/// </summary>
public enum InventoryTypes
{
    Tries,
    Speed,
    Boost,
    Offline
}
