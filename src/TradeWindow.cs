/*
 * Trade order panel that slides in from the side, tops the active orders up to nine and builds one
 * TradeItem per order in the grid. Spawned items go into objectsToClear so that closing the window
 * destroys them. A fixed-step timer ticks the items in timerItems once per second while that list
 * holds any. When the slide-in finishes, iTweenFinish punches the backgrounds and the grid.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TradeWindow : Window 
{
	public List<GameObject> backgrounds;
	public GameObject title;
	public UILabel description;
	public UILabel titleLabel;
	public GameObject tradeItem;
	public List<TradeItem> tradeItems;
	private float tick = 0f;
	public List<TradeItem> timerItems;
	public GameObject rightPosition;
	public GameObject titleBar;
	public Collider closeCollider;
	
	void Start()
	{
		TweenCorrector correcter = grid.AddComponent<TweenCorrector>();
		correcter.Initialize();
		
		foreach (GameObject g in backgrounds)
		{
			TweenCorrector corrector = g.AddComponent<TweenCorrector>();
			corrector.Initialize();
		}
		
		titleLabel.text = Lang.localeDictionary["flash:1402386358519"];
		description.text = Lang.localeDictionary["storage:179:description"];
	}
	
	protected override void Initialization()
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("islocal", true, "x", rightPosition.transform.localPosition.x, "movetopath", false,  "time", 0.2f, "oncomplete", "iTweenFinish", "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.linear));
		iTween.MoveTo(titleBar, iTween.Hash("islocal", true, "x", -510f, "movetopath", false,  "time", 1f));
		closeCollider.enabled = true;
		
		
		
		// For example, six active orders create three more at the user's level.
		if (TradeManager.instance.activeOrders.Count < 9)
		{
			TradeManager.instance.CreateOrder((9 - TradeManager.instance.activeOrders.Count),User.instance.userLevel, 0);	
		}
		
		timerItems = new List<TradeItem>();
		tradeItems = new List<TradeItem>();
		
		foreach (KeyValuePair<int, TradeItemData> tradeItemData in TradeManager.instance.activeOrders)
		{
			GameObject go = tradeItem;
			go = NGUITools.AddChild(grid, go);
			objectsToClear.Add(go);
			TradeItem it = go.GetComponent<TradeItem>();
			it.tradeItemData = tradeItemData.Value;
			it.GenerateTradeItem();
			tradeItems.Add(it);
		}

		grid.GetComponent<UIGrid>().Reposition();
	}
	
	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id);
		Initialization();
	}
	
	/// <summary>
	/// Both slides call Disable on this object when they end, but the base close and ClearObjects
	/// run right away without waiting for them.
	/// </summary>
	public override void CloseWindow(bool CascadeClose = false)
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("islocal", true, "x", 1200f, "movetopath", false,  "time", 1f, "onComplete", "Disable", "onCompleteTarget", this.gameObject));
		iTween.MoveTo(titleBar, iTween.Hash("islocal", true, "x", 0f, "movetopath", false,  "time", 3f, "onComplete", "Disable", "onCompleteTarget", this.gameObject));
		closeCollider.enabled = false;
		base.CloseWindow(CascadeClose);
		ClearObjects();
	}
	
	private void iTweenFinish()
	{
		Helper.TweenPunchScale(backgrounds, 0.08f);
		Helper.TweenPunchPosition(grid, new Vector2(-0.1f, 0));
	}
	
	
	private void FixedUpdate()
	{
		// With no timed items the accumulator does not advance.
		if (timerItems.Count == 0)
		{
			return;
		}
		tick += Time.fixedDeltaTime;
		
		if (tick > 1f)
		{
			// Subtracting one instead of resetting keeps the remainder, so a total of 1.02 s
			// leaves 0.02 s toward the next tick.
			tick -= 1;
			foreach (TradeItem tradeItem in timerItems)
			{
				tradeItem.Tick();
			}
		}
	}
}
