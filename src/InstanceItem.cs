using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// A material in InstanceWindow: either one the mission requires (with the stock, and its price
/// in material 3 while it is short) or one of the mission's outs with the chance the chosen team
/// brings it back.
/// </summary>
public class InstanceItem : MonoBehaviour
{
	public UI2DSprite icon;
	public UILabel countLabel;
	public UILabel chanceLabel;

	public int sid;
	public int requireCount;

	bool isRequire;

	/// <summary>A required material that is short marks the window as not enough.</summary>
	public void Initialization(int sid, int count, bool isRequire)
	{
		this.sid = sid;
		this.isRequire = isRequire;
		requireCount = count;
		if (icon != null)
			icon.sprite2D = SpriteManager.instance.GetSprite(sid);
		if (isRequire)
		{
			RefreshRequire();
			if (GetMissing() > 0)
			{
				InstanceWindow window = GetComponentInParent<InstanceWindow>();
				if (window != null)
					window.notEnough = true;
			}
		}
		else
		{
			countLabel.text = count.ToString();
			if (chanceLabel != null)
				chanceLabel.text = "0%";
		}
	}

	int GetMissing()
	{
		return Mathf.Max(0, requireCount - Stock.instance.GetMaterialCount(sid));
	}

	void RefreshRequire()
	{
		countLabel.text = Stock.instance.GetMaterialCount(sid) + "/" + requireCount;
	}

	/// <summary>The price, in material 3, of what is short of this requirement.</summary>
	public int GetPrice()
	{
		if (!isRequire)
			return 0;
		return GetMissing() * int.Parse(GameData.instance.jsonData["storage"][sid.ToString()]["price"][0].ToString());
	}

	/// <summary>What was short is bought (the window has taken the price).</summary>
	public void Buy()
	{
		int missing = GetMissing();
		if (isRequire && missing > 0)
			Stock.instance.Add(sid, missing);
		RefreshRequire();
	}

	/// <summary>
	/// The chance of this out with the team: each personage adds its own percent (storage
	/// sid/personages/personage), capped at 100, as the chest counts it.
	/// </summary>
	int GetChance(List<int> personages)
	{
		JsonData chances = GameData.instance.jsonData["storage"][sid.ToString()];
		if (!chances.Keys.Contains("personages"))
			return 0;
		chances = chances["personages"];
		int chance = 0;
		foreach (int pers in personages)
		{
			if (chances.Keys.Contains(pers.ToString()))
				chance += int.Parse(chances[pers.ToString()].ToJson());
		}
		return Mathf.Min(chance, 100);
	}

	public void RefreshChance(List<int> personages)
	{
		if (chanceLabel != null)
			chanceLabel.text = GetChance(personages) + "%";
	}

	public bool CheckChance100(List<int> personages)
	{
		return GetChance(personages) >= 100;
	}
}
