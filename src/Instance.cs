using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using EventDrivenCore;

/// <summary>
/// A mission house. Its room (storage data under its sid: time, count, require, outs) is started
/// from InstanceWindow with a team of personages (Go); while the team is away a chest counts down
/// over the house (InstanceSample), and when the time is up the chest opens and gives the outs.
/// </summary>
public class Instance : Unit
{
	/// <summary>The team away on the running mission.</summary>
	public List<int> personages = new List<int>();
	/// <summary>Seconds until the team comes back.</summary>
	public float leftTime;
	/// <summary>The chest prefab (InstanceSample) shown over the house while the mission runs.</summary>
	public GameObject instanceSample;

	InstanceSample chest;

	public override void Start()
	{
		base.Start();
		InstanceRoomData room;
		int roomSid = int.Parse(sid);
		if (InstanceManager.instance == null)
			return;
		// After a start the mission comes back from the save: its end time (crafted) and its team, busy in this room.
		if (!InstanceManager.instance.instanceData.TryGetValue(roomSid, out room) && crafted > 0)
			InstanceManager.instance.instanceData[roomSid] = room = new InstanceRoomData(roomSid, crafted, UserController.instance.getSidsFromInstance(roomSid));
		if (room != null)
			Run(room);
	}

	public override void OpenWindow()
	{
		// A finished mission is taken from its chest.
		if (needCollect)
			return;
		Hashtable param = new Hashtable();
		param.Add("room", int.Parse(sid));
		param.Add("canClick", cantClick);
		WindowManager.instance.AddWindowToQueue<InstanceWindow>(WindowPriority.Low, param);
	}

	/// <summary>Sends the team: the room is kept by InstanceManager and the heroes are busy.</summary>
	public void Go(InstanceRoomData room)
	{
		InstanceManager.instance.instanceData[room.roomSid] = room;
		foreach (int heroSid in room.personagesSids)
		{
			UserController.instance.freeHero.Remove(heroSid);
			UserController.instance.SetBusy(heroSid, true, room.roomSid);
		}
		StartWork(0, room.endTime, sid);
		Push(PushTriggers.StartProduct);
		if (replace != null && replace.unitIsland != null)
			WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
		Run(room);
	}

	void Run(InstanceRoomData room)
	{
		personages = new List<int>(room.personagesSids);
		crafted = room.endTime;
		cantClick = true;
		unitState = UnitState.Product;
		leftTime = Mathf.Max(0, crafted - UnixTime.instance.GetNowTime());
		ShowChest(room);
		if (leftTime <= 0)
			Product();
	}

	void ShowChest(InstanceRoomData room)
	{
		if (instanceSample == null || chest != null)
			return;
		JsonData data = GameData.instance.jsonData["storage"][sid];
		GameObject go = Instantiate(instanceSample, transform);
		go.transform.localPosition = Vector3.zero;
		chest = go.GetComponent<InstanceSample>();
		chest.personages = new List<int>(room.personagesSids);
		foreach (string outSid in data["outs"].Keys)
			chest.sidAndCount[int.Parse(outSid)] = int.Parse(data["outs"][outSid].ToString());
		chest.Initialization(room.endTime - int.Parse(data["time"].ToString()), room.endTime);
	}

	void Update()
	{
		if (!cantClick || needCollect)
			return;
		leftTime = Mathf.Max(0, crafted - UnixTime.instance.GetNowTime());
		if (leftTime <= 0)
			Product();
	}

	/// <summary>The team is back: the chest is ready and the house shows its button.</summary>
	protected override void Product()
	{
		base.Product();
		leftTime = 0;
		Push(PushTriggers.FinishProduct);
		if (chest != null && chest.leftTime > 0)
			chest.CompleteProduct();
		InstanceManager.instance.ShowInstanceButton(sid);
	}

	/// <summary>The team leaves the house: its heroes are free again.</summary>
	public void clearUnits()
	{
		foreach (int heroSid in personages)
		{
			Hero hero;
			UserController.instance.SetBusy(heroSid, false, 0);
			if (UserController.instance.heros.TryGetValue(heroSid, out hero) && !UserController.instance.freeHero.ContainsKey(heroSid))
				UserController.instance.freeHero.Add(heroSid, hero);
		}
		personages.Clear();
		InstanceManager.instance.instanceData.Remove(int.Parse(sid));
	}

	public override void Collect(bool isConstruct)
	{
		crafted = 0;
		if (unitData != null)
			unitData.crafted = 0;
		chest = null;
		base.Collect(isConstruct);
	}
}
