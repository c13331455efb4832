/*
 * Runs a timed reward chest on an instance. Initialization picks a sprite from the first personage
 * and counts down to finishTime against the Unix clock, one tick per second, filling the progress
 * bar. When time runs out, CompleteProduct swaps in the chest sprite and enables the collider.
 * Tapping then collects from the parent unit, rolls each stored material against the personages'
 * chances, adds the winners to Stock, and flies the chest toward the top-right of the screen
 * before destroying it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InstanceSample : Cloud
{
	/// <summary>
	/// Material sid to amount, each entry rolled separately in MouseUp.
	/// </summary>
	public Dictionary<int, int> sidAndCount;
	public List<int> personages;

	public GameObject bonusItem;
	
	public ProgressBar progressBar;
	public GameObject background;
	
	[HideInInspector] public Vector3 point;
	private RaycastHit hit;
	private Ray ray;
	public Vector3[] path;
	private Transform cam;
	private Transform thisTransform;
	
	[HideInInspector] public int leftTime;
	[HideInInspector] public int startTime;
	[HideInInspector] public int finishTime;
	
	public SpriteRenderer thisSprite;

	private float allTime;

	private Instance curInstance;

	private void Awake()
	{
		sidAndCount = new Dictionary<int, int>();
	}

	protected override void Start()
	{
		base.Start();

		thisTransform = transform;
		cam = Camera.main.transform;

		// Looks on the parent first, then under it; Initialization repeats this because it can be
		// called before Start has run.
		curInstance = transform.parent.GetComponent<Instance>();
		if (curInstance == null)
		{
			curInstance = transform.parent.GetComponentInChildren<Instance>();
		}
	}

	public void Initialization(int startTime, int finishTime)
	{
		int firstPers = 0;
		
		for(int i = 0;i < personages.Count;i++)
		{
			firstPers = personages[0];
		}
		
		// Only these four personage ids change the sprite; any other id, or an empty list giving
		// 0, leaves it as it is.
		switch(firstPers)
		{
		case 162:
			thisSprite.sprite = SpriteManager.instance.GetSprite("162");
			break;
		case 163:
			thisSprite.sprite = SpriteManager.instance.GetSprite("163");
			break;
		case 292:
			thisSprite.sprite = SpriteManager.instance.GetSprite("292");
			break;
		case 532:
			thisSprite.sprite = SpriteManager.instance.GetSprite("532");
			break;
		}
		this.startTime = startTime;
		this.finishTime = finishTime;
		
		// Example: start 1000, finish 1600 and now 1300 give allTime 600 and leftTime 300, so the
		// bar starts at 1 - 300/600 = 0.5.
		allTime = finishTime - startTime;
		
		int curTime = UnixTime.instance.GetNowTime();
		leftTime = finishTime - curTime;
		
		if (leftTime <= 0)
		{
			CompleteProduct();
		}
		else
		{
			// The chest cannot be tapped while counting down; CompleteProduct turns the collider
			// back on.
			GetComponent<Collider>().enabled = false;

			curInstance = transform.parent.GetComponent<Instance>();
			if (curInstance == null)
			{
				curInstance = transform.parent.GetComponentInChildren<Instance>();
			}

			StartCoroutine(Check());
		}
		
	}

	private IEnumerator Check()
	{
		// Counts down by one each second rather than rereading the clock, which is why RefreshTime
		// resyncs it after a pause.
		while (leftTime > 0)
		{
			yield return new WaitForSeconds(1f);
			
			leftTime--;
			
			float prog = 1f - (leftTime / allTime);
			
			progressBar.SetProgress(prog);
		}
		CompleteProduct();
	}

	public void CompleteProduct()
	{
		leftTime = 0;
		
		GetComponent<Collider>().enabled = true;
		
		progressBar.gameObject.SetActive(false);
		background.SetActive(false);
		
		partycles.gameObject.SetActive(true);
		thisSprite.sprite = SpriteManager.instance.GetMaterialSpriteByName("dower_chest");

		
		gameObject.SetActive(true);
		
		StartCoroutine(PunchPosition());
	}

    private void OnApplicationPause(bool pauseStatus)
	{
		// Acts only on resume; leftTime is reread from the clock, and if it is already zero or
		// less the running Check loop ends after its next wait.
		if(!pauseStatus)
		{
			RefreshTime(startTime, finishTime);
		}
	}
	
	private void RefreshTime(int startTime, int finishTime)
	{
		int curTime = UnixTime.instance.GetNowTime();
		leftTime = finishTime - curTime;
		
		float prog = 1f - (leftTime / allTime);
		
		progressBar.SetProgress(prog);
	}

	private IEnumerator StartTween()
	{
		yield return new WaitForSeconds(0.5f);

		// Targets the point 95 pixels in from the top-right screen corner, projected onto the
		// Ground layer; on a miss the previous point is kept.
		Vector2 temp = new Vector2(Screen.width - 95, Screen.height - 95);

		ray = Camera.main.ScreenPointToRay(temp);

		if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Ground")))
		{
			point = hit.point;
		}
		
		point -= transform.position;
		
		cam = Camera.main.transform;
		// Reparenting makes the flight follow the camera, so the offset to the target is added to
		// the new local position and the path runs in local space.
		thisTransform.parent = cam;

		point += thisTransform.localPosition;
		
		path = new Vector3[3];
		
		path[0] = new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z);
		// The middle point is random between the start and one unit short of the target in x and
		// y, so each flight curves differently.
		path[1] = new Vector3(UnityEngine.Random.Range(thisTransform.localPosition.x, point.x - 1), UnityEngine.Random.Range(thisTransform.localPosition.y, point.y - 1), thisTransform.localPosition.z);
		path[2] = new Vector3(point.x, point.y, thisTransform.localPosition.z);
		
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "movetopath", false, "time", 2));

		Destroy(gameObject, 2);
	}

	protected override void Resize(float scale)
	{
		// Enlarges the chest relative to other clouds: a scale of 1 reaches the base as 1.2.
		base.Resize(scale*1.2f);
	}

	public override void MouseUp()
	{
		base.MouseUp();

		if (curInstance != null)
		{
			Debug.LogError("clear");
			curInstance.clearUnits();
		}
		
		try
		{
			// If the parent has no Unit the call throws, and the unit is looked up among the
			// parent's children instead.
			transform.parent.GetComponent<Unit>().Collect(false);
		}
		catch
		{
			transform.parent.GetComponentInChildren<Unit>().Collect(false);
		}
		
		Dictionary<int,int> result = new Dictionary<int,int>();
		
		foreach(KeyValuePair<int, int> count in sidAndCount)
		{
			int chance = 0;
			
			foreach(int pers in personages)
			{
				// Each personage adds its percent chance for this material from the storage JSON,
				// capped at 100; int.Parse needs the value to be a plain integer.
				chance += int.Parse(GameData.instance.jsonData["storage"][count.Key.ToString()]["personages"][pers.ToString()].ToJson());
				
				if(chance > 100)
				{
					chance = 100;
				}
			}

			// Example: chance 30 compares a draw from 0 to 999 against 300, so the material drops
			// 30% of the time; chance 100 always drops.
			if (UnityEngine.Random.Range(0, 1000) < (chance * 10))
			{
				Stock.instance.Add(count.Key, count.Value);
				result.Add(count.Key, count.Value);				
			}
		}
		
		Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(result, 
		                                                                      transform.position, true));
		
		// Hops up 3 local units while StartTween's half-second wait runs, before the flight
		// begins.
		iTween.MoveTo(gameObject, iTween.Hash("y", 3f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic));

		StartCoroutine(StartTween());
		InstanceManager.instance.HideInstanceButton(curInstance.sid);
		// The chest stays for its flight, but is not tapped again.
		GetComponent<Collider>().enabled = false;

		// Removed once the half-second wait and the two-second flight have finished.
		Destroy(gameObject, 2.5f);
	}
}
