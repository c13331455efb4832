/*
 * Shows one offered barter item: its title from the sid, which must parse as an int, a label of
 * "x" plus the count, and its sprite passed to SpriteManager.MakeSpritePerfect at 74 by 74.
 */
using UnityEngine;

public class BarterOffersItem : MonoBehaviour {
	public UILabel titleLabel;
	public UI2DSprite itemSprite;
	public UILabel countLabel;

	public void Init(string sid, string count){
		titleLabel.text = StorageManager.GetSidTitle(int.Parse(sid));
		countLabel.text = "x" + count;
		itemSprite.sprite2D = SpriteManager.instance.GetSprite(sid);
		SpriteManager.MakeSpritePerfect(itemSprite, 74, 74);
	}
}
