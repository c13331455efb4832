using UnityEngine;

/// <summary>
/// Short ways to the data assets that ScriptableObjectManager keeps.
/// </summary>
public static class DataUtility
{
    /// <summary>
    /// Each property asks ScriptableObjectManager.Instance on every read, so that instance must
    /// exist first. For repeated use, keep the result in a local.
    /// </summary>
    public static MaterialProductorsData materials { get { return ScriptableObjectManager.Instance.GetData<MaterialProductorsData>(); } }
    public static EnergyData energy { get { return ScriptableObjectManager.Instance.GetData<EnergyData>(); } }
    public static UpdateData updateData { get { return ScriptableObjectManager.Instance.GetData<UpdateData>(); } }
    public static TableData tableData { get { return ScriptableObjectManager.Instance.GetData<TableData>(); } }
    public static CraftingData craftingdata { get { return ScriptableObjectManager.Instance.GetData<CraftingData>(); } }
    public static SalesData saledata { get { return ScriptableObjectManager.Instance.GetData<SalesData>(); } }
    public static ShopListData shopListData { get { return ScriptableObjectManager.Instance.GetData<ShopListData>(); } }
    public static BuildingData buildingdata { get { return ScriptableObjectManager.Instance.GetData<BuildingData>(); } }
    public static AchievementsData achData { get { return ScriptableObjectManager.Instance.GetData<AchievementsData>(); } }
}
