using UnityEngine;

/// <summary>
/// A place for one personage of the team in InstanceWindow. It shows the hero set on it; a tap
/// takes the hero off again.
/// </summary>
public class InstanceHeroStand : MonoBehaviour
{
	public string standName;
	public bool isFree = true;
	public UI2DSprite heroIcon;

	InstanceHero hero;

	/// <summary>Empties the stand for a new window.</summary>
	public void Refresh()
	{
		hero = null;
		isFree = true;
		if (heroIcon != null)
			heroIcon.gameObject.SetActive(false);
	}

	/// <summary>A hero already on the stand gives its place to the new one.</summary>
	public void SetHero(InstanceHero instanceHero)
	{
		if (hero != null)
			TakeOff();
		hero = instanceHero;
		hero.isPicked = true;
		isFree = false;
		if (heroIcon != null)
		{
			heroIcon.sprite2D = SpriteManager.instance.GetSprite(instanceHero.sid);
			heroIcon.gameObject.SetActive(true);
		}
	}

	void OnClick()
	{
		if (hero != null)
			TakeOff();
	}

	void TakeOff()
	{
		InstanceHero old = hero;
		Refresh();
		old.isPicked = false;
		InstanceWindow window = GetComponentInParent<InstanceWindow>();
		if (window != null)
			window.RemovePersonage(old.sid);
	}
}
