using LitJson;
using UnityEngine;

/// <summary>
/// One item of a bulk set in the sets window: its title, icon and what the set gives of it.
/// </summary>
public class SalesSetsItem : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel countLabel;
    public UI2DSprite icon;

    public void Initialization(string sid, string setId)
    {
        JsonData item = GameData.instance.jsonData["bulks"][setId]["items"][sid];
        titleLabel.text = StorageManager.GetSidTitle(int.Parse(sid));
        icon.sprite2D = SpriteManager.instance.GetSprite(sid);
        countLabel.text = item.IsObject && item.Keys.Contains("count") ? item["count"].ToString() : item.ToString();
    }
}
