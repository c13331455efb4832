/// <summary>
/// Fifteen simple window kinds numbered 0 to 14, with Default as zero.
/// </summary>
public enum SimpleWindowType
{
    Default,
    BirdsHelp,
    Territory,
    LevelCraft,
    LevelPlant,
    Gift,
    Stock,
    Shop,
    Error,
    WindowError,
    MessageCallback,
    MessageDelay,
    WrongMail,
    GiftSent,
    NoInternet
}
