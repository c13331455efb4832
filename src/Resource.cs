using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A resource on the map (tree, stone, bush) that heroes gather: a click hands it to the heroes,
/// each collect takes one of its capacity and gives its treasure, and the last one removes it. The
/// bubble over the last clicked resource shows what is left.
/// </summary>
public class Resource : Unit
{
	public enum CollectInstrument
	{
		Axe,
		Pick,
		Sickle,
		Gather
	}

	/// <summary>The bubble over the resource being gathered; one for the whole map.</summary>
	public static ResourceHand resourceHand;

	public CollectInstrument collectInstrument;
	/// <summary>The hero sid that gathers this resource; "0" lets any hero do it.</summary>
	[SerializeField]
	private string collectCharSid = "0";
	public GameObject resourceHandPrefab;

	private string currentCollectCharSid;
	private int maxCapacity;
	private bool oneTouchMode;
	private Material[] ownMaterials;

	public bool IsHandling { get; set; }

	public bool IsBlocked
	{
		get { return replace != null && replace.isBlocked; }
	}

	public string CollectCharSid
	{
		get { return currentCollectCharSid ?? collectCharSid; }
		set { currentCollectCharSid = value; }
	}

	public override void Start()
	{
		base.Start();
		maxCapacity = Mathf.Max(capacity, 1);
	}

	public void ResetCollectCharSid()
	{
		currentCollectCharSid = null;
	}

	/// <summary>In the tutorial one tap gathers the whole resource at once.</summary>
	public void SetOneTouchMode()
	{
		oneTouchMode = true;
	}

	public bool CanCollect(bool slave)
	{
		return capacity > 0 && !IsBlocked && (!IsHandling || slave);
	}

	/// <summary>Every hero that may gather it is handed the resource.</summary>
	public override void Clicked()
	{
		if (IsBlocked || capacity <= 0)
			return;
		foreach (CharWorking worker in FindObjectsOfType<CharWorking>())
		{
			if (!worker.slave)
				worker.HandleResource(this);
		}
	}

	/// <summary>One gather: its treasure goes to the stock. The last one removes the resource.</summary>
	public override void Collect(bool slave)
	{
		if (capacity <= 0)
			return;
		int times = oneTouchMode ? capacity : 1;
		capacity -= times;
		string treasure = StorageManager.GetSid(int.Parse(sid)).treasure;
		for (int i = 0; i < times; i++)
		{
			Dictionary<int, int> reward = new Dictionary<int, int>(Treasures.instance.Generate(treasure, false, Treasures.TreasureType.SIMPLE));
			Stock.instance.AddAll(reward);
			Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(reward, transform.position, true, 1f));
		}
		QuestManager.instance.CheckAction(type, "collect", sid, 0.5f, times);
		iTween.PunchScale(gameObject, iTween.Hash("y", -0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));

		if (capacity > 0)
		{
			WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
			return;
		}
		Island island = replace.unitIsland;
		DeleteUnit();
		replace.DeleteUnit(true);
		// A resource that guards a zone opens it when it is gone.
		if (island != null)
			island.CheckTreasureResource(int.Parse(sid));
	}

	/// <summary>Shows the bubble with count of max left over this resource.</summary>
	public void CreateHand(int count, int max)
	{
		if (resourceHand == null)
		{
			if (resourceHandPrefab == null)
				return;
			resourceHand = Instantiate(resourceHandPrefab).GetComponent<ResourceHand>();
		}
		resourceHand.Init(this, GetUnitRenderer(), count, max, int.Parse(sid));
	}

	/// <summary>Draws the resource with the given material, or with its own when light is off.</summary>
	public void Highlight(bool light, Material material = null)
	{
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
		if (ownMaterials == null)
		{
			ownMaterials = new Material[renderers.Length];
			for (int i = 0; i < renderers.Length; i++)
				ownMaterials[i] = renderers[i].material;
		}
		for (int i = 0; i < renderers.Length && i < ownMaterials.Length; i++)
			renderers[i].material = light && material != null ? material : ownMaterials[i];
	}

	/// <summary>Points the player at this resource among the others: it lights up for a while.</summary>
	public void UnderAll()
	{
		if (ResourceHighlight.Instance != null)
			ResourceHighlight.Instance.HighlightSingle(this, 3f);
	}
}
