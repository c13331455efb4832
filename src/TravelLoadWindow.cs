/*
 * Loading screen for travel. It titles itself for a friend visit or for the target island, passes
 * that text to TimeTraveler and replays its fade tween.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class TravelLoadWindow : Window
{
	public TextMeshProUGUI titleLabel;
	public TweenAlphaUI tweenSprite;

	public void Initialization(int islandId, bool goToFriend = false)
	{		
		if (goToFriend)
		{
			titleLabel.text = Lang.localeDictionary["flash:1382952380329"];	
		}
		else
		{
			titleLabel.text = Locale.__e("flash:1432132991867",new string[]{StorageManager.GetSidTitle(islandId)});
		}
		TimeTraveler.instance.MessageInLoadScreen = titleLabel.text;
		tweenSprite.ResetToBeginning();
		tweenSprite.PlayForward();
	}

	public override void OpenWindow(int id, Hashtable contentParams = null)
	{		
		base.OpenWindow(id, contentParams);
		// contentParams must hold islandId as a string; goToFriend counts only by being present,
		// and its value is ignored.
		Initialization(int.Parse(contentParams["islandId"] as string), contentParams.ContainsKey("goToFriend"));
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
	}
}
