/// <summary>
/// Values of a material's materialtype (MaterialProductorsData): a mandatory decor is a scene item
/// the player may not sell.
/// </summary>
public enum BuildingMaterialType
{
    MANDATORY_DECOR = 6
}
