using UnityEngine;

/// <summary>
/// One decor of a sale set in the sets window: its title, icon and count.
/// </summary>
public class SalesSetsDecorItem : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel countLabel;
    public UI2DSprite icon;

    public void Initialization(int sid, int count)
    {
        titleLabel.text = StorageManager.GetSidTitle(sid);
        icon.sprite2D = SpriteManager.instance.GetSprite(sid);
        countLabel.text = "x" + count;
    }
}
