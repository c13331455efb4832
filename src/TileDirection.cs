/// <summary>
/// Tile axes X and Y plus a NULL entry, numbered 0 to 2.
/// </summary>
public enum TileDirection
{
    X,
    Y,
    NULL,
}
