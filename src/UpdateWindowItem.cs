/*
 * On click, sets the tooltip display time to two seconds and shows the tooltip for sid, anchored
 * to the grandparent object.
 */
using UnityEngine;

public class UpdateWindowItem : MonoBehaviour {

	public int sid;
	public UILabel titleLabel;
	public UI2DSprite sprite;

	void OnClick ()
	{
	    ToolTipManager.instance.showTime = 2f;
		ToolTipManager.instance.ShowToolTipBySidAuto(gameObject.transform.parent.parent.gameObject, gameObject, sid.ToString (), Vector2.one, new Vector2(0, 50), true, 22, 1.5f);
	}
}
