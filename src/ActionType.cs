/// <summary>
/// Kinds of action, numbered 0 to 8 in order, then 10 to 12 explicitly, skipping 9.
/// </summary>
public enum ActionType
{
    Promo,
    Unique,
    Premium,
    Disposable,
    VIP,
    Unlimited,
    Temporary,
    Structure,
    ToReturn,
    Bigsale = 10,
    Sales = 11,
    Bulks = 12
}
