/*
 * On opening, shows the sprite, title and localized description of the storage sid passed as an
 * int under the sid key.
 */
using System.Collections;

public class TipsWindow : Window 
{
	public UI2DSprite sprite;
	public UILabel title;
	public UILabel description;

	public void Initialization(int sid)
	{
        sprite.sprite2D = SpriteManager.instance.GetSprite(sid.ToString());
		title.text = StorageManager.GetSidTitle(sid);
		description.text = Locale.__e("storage:"+sid.ToString()+":description");
	}
	
	public override void OpenWindow(int id = 0, System.Collections.Hashtable contentParams=null)
	{
		base.OpenWindow(id);
		
		Initialization((int)contentParams["sid"]);
	}
	
	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
	}
}
