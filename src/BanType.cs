/// <summary>
/// Ban and repair states numbered 0 to 4, with NO_BAN as the zero default.
/// </summary>
public enum BanType
{
    NO_BAN,
    TIME_REWIND_BAN,
    PAYMENTS_CRACK_BAN,
    REPAIR_BAN,
    SAVE_REPAIR
}
