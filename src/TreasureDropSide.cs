/// <summary>
/// Drop side with Random as zero, then Right as 1 and Left as 2.
/// </summary>
public enum TreasureDropSide {
    Random = 0,
    Right = 1,
    Left = 2
}
