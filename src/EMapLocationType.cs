/// <summary>
/// The kind of a map location, used to look up its colours in MapSettings.
/// </summary>
public enum EMapLocationType
{
}
