/*
 * Help window whose label texts are fixed in Start rather than localized. It scales in from zero
 * on open and restores full scale on close if the animation was cut short.
 */
using System.Collections;
using UnityEngine;

public class TerritoryHelpWindow : Window
{
	public UILabel title;
	public UILabel firstLabel;
	public UILabel secondLabel;
	public UILabel thirdLabel;
	public UILabel okButton;
	
	void Start () 
	{
		title.text="Помощь";
		firstLabel.text="1";
		secondLabel.text="2";
		thirdLabel.text="3";
		okButton.text="Хорошо";
	}
	
	public override void OpenWindow(int id = 0, System.Collections.Hashtable contentParams=null)
	{
		base.OpenWindow(id);
		
		iTween.ScaleFrom(gameObject, iTween.Hash(
			"scale", Vector3.zero, 
			"time", 0.5f
			));
	}
	
	public override void CloseWindow(bool CascadeClose = false)
	{		
		base.CloseWindow(CascadeClose);		
		if(transform.localScale.x < 1)
		{
			transform.localScale = Vector3.one;
		}
	}
}
