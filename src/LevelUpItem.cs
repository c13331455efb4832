/*
 * Holds a sid, title label and sprite; both handlers are empty.
 */
using UnityEngine;

public class LevelUpItem: MonoBehaviour
{
	public int sid;
	public UILabel titleLabel;
	public UI2DSprite sprite;
    LevelUpWindow window;

	void OnEnable() {
	}

	public void OnPress(bool isPressed)
	{
	}

}
