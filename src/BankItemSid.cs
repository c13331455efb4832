/// <summary>
/// Sid numbers for bank items: six coin entries at 183 to 188, then six diamond entries at 189 to
/// 194, with no gaps.
/// </summary>
public enum BankItemSid
{
    HandfulOfCoins = 183,
    ChaliceOfCoins = 184,
    PurseOfCoins = 185,
    BagOfCoins = 186,
    SackOfCoins = 187,
    PotOfCoins = 188,
    HandfulOfDiamonds = 189,
    ChaliceOfDiamonds = 190,
    PurseOfDiamonds = 191,
    BagOfDiamonds = 192,
    SackOfDiamonds = 193,
    PotOfDiamonds = 194
}
