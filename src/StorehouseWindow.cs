/*
 * NGUI window opened with a JSON data entry and an optional needButtonShine flag, both passed to
 * Initialization. It scales in on open, and a click or a drag past a screen-relative threshold
 * closes it; CancelClick only deactivates the game object.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class StorehouseWindow : Window
{
	public UI2DSprite unitSprite;
	
	public UILabel levelLabel;
	public UILabel productUnitName;
	
	public GameObject buttonUpgrade;
	
	public UISprite progressBar;
	public UILabel progressLabel;
	
	public Vector2 delta;
	
	public UILabel upgradeLabel;
	
	public GameObject upgradeButtonParticles;
	
	public void Initialization(JsonData data, bool needButonShine = false)
	{
	 
	}

	public void CancelClick()
	{
		NGUITools.SetActive(gameObject, false);
	}

	/// <summary>
	/// Converts delta from screen fractions to pixels once, before any drag.
	/// </summary>
	void Start()
	{
		delta.x *= Screen.width;
		delta.y *= Screen.height;
	}


	void OnDrag(Vector2 delta)
	{
		Vector2 Offset = new Vector2( System.Math.Abs(UICamera.currentTouch.totalDelta.x) - this.delta.x, System.Math.Abs(UICamera.currentTouch.totalDelta.y) - this.delta.y);
		
		if(Offset.x >= 0 || Offset.y >= 0)
		{
			CloseWindow();
		}
	}

	void OnClick()
	{
		CloseWindow();
	}
	
	public override void OpenWindow(int id = 0, System.Collections.Hashtable contentParams=null)
	{
		base.OpenWindow(id);
		
		// needButtonShine must hold a bool; data is cast with as, so a value that is not JSON
		// arrives as null.
		if (contentParams.ContainsKey("needButtonShine"))
		{
			Initialization(contentParams["data"] as JsonData, (bool)contentParams["needButtonShine"] );
		}
		else
		{
			Initialization(contentParams["data"] as JsonData);
		}
		
		iTween.ScaleFrom(gameObject, iTween.Hash(
			"scale", Vector3.zero, 
			"time", 0.5f
			));
	}
	
	public override void CloseWindow(bool CascadeClose = false)
	{		
		base.CloseWindow(CascadeClose);		
		// Restores full scale if the window closes before the scale-in animation ends.
		if(transform.localScale.x < 1)
		{
			transform.localScale = new Vector3(1,1,1);
		}
	}
}
