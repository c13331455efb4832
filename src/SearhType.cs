/// <summary>
/// Two SearhType values: Stock as 0 and Shop as 1.
/// </summary>
public enum SearhType
{
    Stock,
    Shop
}
