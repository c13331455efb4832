using System.Collections;
using UnityEngine;

/// <summary>
/// A personage on the island. It registers in UserController.heros under its sid (heroSID), and
/// in freeHero once it is known not to be away on a mission (InstanceManager). Worker, the slave
/// hero, registers in slaves instead, under its own counting ids.
/// </summary>
public class Hero : Unit
{
	public int heroSID;
	[HideInInspector]
	public Animator animator;

	void Awake()
	{
		heroSID = int.Parse(sid);
		animator = GetComponent<Animator>();
		if (!UserController.instance.heros.ContainsKey(heroSID))
			UserController.instance.heros.Add(heroSID, this);
	}

	public override void Start()
	{
		base.Start();
		StartCoroutine(CheckFree());
	}

	// Waits for the end of the first frame, so that the rooms are loaded before the check.
	IEnumerator CheckFree()
	{
		yield return new WaitForEndOfFrame();
		if (!InstanceManager.instance.IsPersonageBusy(heroSID) && !UserController.instance.freeHero.ContainsKey(heroSID))
			UserController.instance.freeHero.Add(heroSID, this);
	}

	/// <summary>A bought personage is open and free at once.</summary>
	public override void AfterPurchase()
	{
		base.AfterPurchase();
		UserController.instance.AddOpenCharacter(heroSID);
		if (!UserController.instance.freeHero.ContainsKey(heroSID))
			UserController.instance.freeHero.Add(heroSID, this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (UserController.instance == null)
			return;
		Hero registered;
		if (UserController.instance.heros.TryGetValue(heroSID, out registered) && registered == this)
			UserController.instance.heros.Remove(heroSID);
		if (UserController.instance.freeHero.TryGetValue(heroSID, out registered) && registered == this)
			UserController.instance.freeHero.Remove(heroSID);
	}
}
