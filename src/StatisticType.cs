/// <summary>
/// Statistic categories numbered 0 to 5, with None last rather than zero.
/// </summary>
public enum StatisticType
{
    Total,
    Action,
    Object,
    Session,
    FB,
    None
}
