/*
 * Shows a bonus marker above a unit. Create sets the item sprite and remembers the unit, and a
 * click on the marker is forwarded to that unit. MakeBonus hands a reward dictionary to Treasures
 * to spawn at the marker's position, then destroys the marker.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusItem : Cloud {
	Unit parentUnit;
	public Dictionary<int, int> sidAndCount;

	[SerializeField] SpriteRenderer itemsprite;

	void Awake() {
		// Allocated in Awake so the dictionary exists before Start or any caller fills it.
		sidAndCount = new Dictionary<int, int>();
	}

	protected override void Start() {
		base.Start();
		StartCoroutine(PunchPosition());
	}

	public void Create(Unit unit, int materialSid) {
		SetTreasure(materialSid);
		parentUnit = unit;
	}

	public override void MouseUp() {
		// Marks the parent unit as picked before calling Clicked, so clicking the marker behaves
		// like clicking the unit.
		RaycastThrow.Instance.pickedUnit = parentUnit.gameObject;
		parentUnit.Clicked();
	}

	public void MakeBonus(Dictionary<int, int> bonus) {
		// The coroutine runs on Treasures.instance, so it keeps going after this object is
		// destroyed on the next line.
		Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(bonus, transform.position, true));
		Destroy(gameObject);
	}

	protected override void Resize(float scale) {
		base.Resize(scale);
	}

	public void SetPos(GameObject parent) {
		Vector3 pos = getTopOfSprite(parent, this.gameObject, CloudPos.BOTTOMCENTER);
		this.transform.localPosition = pos;
	}

	public void SetLayer(string layername, int order) {
		SpriteRenderer[] spr = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer sprite in spr) {
			// Sprites accepted by CheckCloud keep their layer; all others move to the given layer,
			// three orders above order.
			if (!CheckCloud(sprite)) {
				sprite.sortingLayerName = layername;
				sprite.sortingOrder = order + 3;
			}
		}
	}

	public void SetTreasure(int sid) {
		// Coins hide the particle effect. A sid of 0 leaves the current sprite unchanged.
		if (sid == Sid.Coin) {
			partycles.gameObject.SetActive(false);
		} else {
			partycles.gameObject.SetActive(true);
		}
		if (sid != 0) {
            itemsprite.sprite = SpriteManager.instance.GetSprite(sid);
        }
	}
}
