/// <summary>
/// Twelve achievement identifier strings, one const per achievement; as compile-time constants
/// their values are copied into each caller when it is built, so changing one needs callers
/// rebuilt.
/// </summary>
public static class GPGSIds
{
    public const string achievement_baker                       = "CgkIhJ7Lis8HEAIQCw";
    public const string achievement_friend_of_animals           = "CgkIhJ7Lis8HEAIQBw";
    public const string achievement_woodcutter                  = "CgkIhJ7Lis8HEAIQAg";
    public const string achievement_quarryman                   = "CgkIhJ7Lis8HEAIQAw";
    public const string achievement_striped_feathers            = "CgkIhJ7Lis8HEAIQCA";
    public const string achievement_hunter                      = "CgkIhJ7Lis8HEAIQAA";
    public const string achievement_fast                        = "CgkIhJ7Lis8HEAIQCg";
    public const string achievement_successful_trader           = "CgkIhJ7Lis8HEAIQCQ";
    public const string achievement_haymaker                    = "CgkIhJ7Lis8HEAIQAQ";
    public const string achievement_warming                     = "CgkIhJ7Lis8HEAIQBQ";
    public const string achievement_clatter_of_hooves           = "CgkIhJ7Lis8HEAIQBg";
    public const string achievement_cultivator                  = "CgkIhJ7Lis8HEAIQBA";
}
