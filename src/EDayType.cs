/// <summary>
/// The state of one day in the daily reward strip.
/// </summary>
public enum EDayType
{
    Collected,
    Current,
    ToCollect
}
