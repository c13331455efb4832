using UnityEngine;

/// <summary>
/// Offer window of an action that sells a building (an action of type Structure): the building's
/// picture, name and description above the usual items, time left and price.
/// </summary>
public class BuildingSaleWindow : PromoWindow
{
    [SerializeField] private UI2DSprite buildingSprite;
    [SerializeField] private UILabel buildingTitle;
    [SerializeField] private UILabel buildingDescription;

    public override void UpdateWindow(string sid, ActionType type)
    {
        base.UpdateWindow(sid, type);
        int building = DataUtility.saledata.GetActions(int.Parse(sid)).items[0];
        buildingSprite.sprite2D = SpriteManager.instance.GetSprite(building);
        buildingTitle.text = StorageManager.GetSidTitle(building);
        buildingDescription.text = Locale.__e("storage:" + building + ":description");
    }
}
