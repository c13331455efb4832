/// <summary>
/// Terrain kinds with None as -1, so zero is Ground, not None.
/// </summary>
public enum TerrainType
{
    None = -1,
    Ground = 0,
    Water = 1
}
