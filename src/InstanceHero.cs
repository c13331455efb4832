using UnityEngine;

/// <summary>
/// A personage's card in InstanceWindow. A free personage's card is dragged onto a stand (or the
/// drop area, or tapped) to join the team; the cards of the running team only show it.
/// </summary>
public class InstanceHero : UIDragDropItem
{
	public int sid;
	public bool isPicked;
	public UI2DSprite icon;
	public UILabel nameLabel;

	public void Initialization(int sid)
	{
		this.sid = sid;
		isPicked = false;
		if (icon != null)
			icon.sprite2D = SpriteManager.instance.GetSprite(sid);
		if (nameLabel != null)
			nameLabel.text = StorageManager.GetSidTitle(sid);
		// Cards of the running team are not dragged.
		interactable = false;
	}

	// The window's own cards: only a free personage can be sent.
	void OnEnable()
	{
		if (sid == 0 || UserController.instance == null)
			return;
		interactable = UserController.instance.freeHero.ContainsKey(sid);
		isPicked = false;
	}

	void OnClick()
	{
		if (!interactable || isPicked)
			return;
		InstanceWindow window = GetComponentInParent<InstanceWindow>();
		if (window != null)
			window.PickPersonage(this, "DropArea");
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);
		if (surface == null || isPicked)
			return;
		InstanceWindow window = GetComponentInParent<InstanceWindow>();
		if (window == null)
			return;
		InstanceHeroStand stand = surface.GetComponent<InstanceHeroStand>();
		if (stand != null)
			window.PickPersonage(this, stand.standName);
		else if (surface.name == "DropArea")
			window.PickPersonage(this, "DropArea");
	}
}
