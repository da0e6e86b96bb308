/// <summary>
/// Where a tap lands: outside any zone, in the Good zone, or in the Perfect zone.
/// </summary>
public enum ModelInputState
{
    Normal,
    Good,
    Perfect
}
