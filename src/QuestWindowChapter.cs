/*
 * Shows a chapter popup as one of three panels, start, finish or story, chosen by the "status"
 * open parameter, with the texts read from GameData JSON for the given chapterId and questId.
 * SwitchChapterType activates the panel child with the matching name. Each panel method then fills
 * its labels, loads a portrait through ShowPersonage and resizes the background with
 * SetWindowSize, which reads which panel is active. The finish panel adds the chapter bonus to
 * Stock as soon as it is shown, and GetReward only plays the fly-out of the items before closing.
 * Closing unloads the portrait and clears the spawned reward items.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class QuestWindowChapter : Window
{
	/// <summary>
	/// Panel roots, matched by GameObject name: "StartPanel", "FinishPanel" and "StoryPanel".
	/// </summary>
	[SerializeField] GameObject[] chapterObjests;

	//Finish
	[SerializeField] GameObject chapterFinish;

	[SerializeField] UI2DSprite characterSprite;
	[SerializeField] UILabel titleLabel;
	[SerializeField] UILabel descriptionLabel;

	// Start Panel
	[SerializeField] UILabel targetText;
	[SerializeField] UI2DSprite targetSprite;
	[SerializeField] UILabel targetButtonLabel;

	// Finist Panel
	[SerializeField] UILabel rewardText;
	[SerializeField] UILabel rewardButtonText;
	[SerializeField] GameObject collectedItem;

	// Finist Panel
	[SerializeField] GameObject rewardItem;
	[SerializeField] GameObject rewardGrid;
	[SerializeField] UISprite backgroundSprite;
	[SerializeField] UISprite questRewardBacking;
	[SerializeField] UISprite roundBacking;
	
	// StoryPanel
	[SerializeField] UI2DSprite storyTargerSprite;
	[SerializeField] UILabel storyTargerDescriptionLabel;
	[SerializeField] UILabel storyButtonLabel;

	Sprite loadedSprite;

	string chapterId;
	string questId;
	LitJson.JsonData chapterData;
	LitJson.JsonData questData;
	
	/// <summary>
	/// Maps a storage sid to a count. It is filled only by ChapterFinish, and GetReward iterates
	/// it.
	/// </summary>
	Dictionary<int,int> reward;

	static Dictionary<string, int> bbs;

	void ChapterStart() 
	{
		SwitchChapterType("StartPanel");
		ShowPersonage();
		// The chapter's target sid picks both the storage title and the sprite.
		string locTargetSID = chapterData["target"].ToString();
		targetText.text = Lang.localeDictionary["flash:1426177901851"] + " " + GameData.instance.jsonData["storage"][locTargetSID]["title"].ToString();
		targetSprite.sprite2D = SpriteManager.instance.GetSprite(locTargetSID);
		SpriteManager.MakeSpritePerfect(targetSprite, 120, 120);
		targetButtonLabel.text = Lang.localeDictionary["flash:1424770409895"];
		titleLabel.text = chapterData["title"].ToString();
		descriptionLabel.text = chapterData["description"].ToString();
		SetWindowSize();
	}

	void ChapterFinish() 
	{
		SwitchChapterType("FinishPanel");
		ShowPersonage();

		reward = new Dictionary<int, int> ();
		
		// Bonus keys and values are parsed as ints. A bonus of "3": 50 becomes reward[3] = 50.
		foreach (var item in chapterData["bonus"].Keys) 
		{
			reward.Add (int.Parse(item), int.Parse(chapterData["bonus"][item].ToString()));
		}

		// The rewards are granted here, when the panel appears, not when the player presses the
		// button.
		Stock.instance.AddAll(reward);

		foreach (KeyValuePair<int,int> item in reward)
		{
			GameObject locRewardItem = NGUITools.AddChild(rewardGrid, rewardItem);
			locRewardItem.GetComponent<UI2DSprite>().sprite2D = SpriteManager.instance.GetSprite (item.Key.ToString());
			locRewardItem.GetComponentInChildren<UILabel>().text = item.Value.ToString();
			objectsToClear.Add(locRewardItem);
		}

		// Lays out the reward items just added to the grid.
		rewardGrid.GetComponent<UIGrid>().Reposition();
		
		rewardText.text = Lang.localeDictionary["flash:1382952380000"];
		rewardButtonText.text = Lang.localeDictionary["flash:1404394519330"];
		
		Debug.LogError("BROKE");
		
		SetWindowSize();
	}

	void ChapterStory ()
	{
		SwitchChapterType("StoryPanel");
		ShowPersonage ();
		string locTargetSID = questData ["target"].ToString ();
		storyTargerDescriptionLabel.text = Lang.localeDictionary["flash:1426177901851"] + GameData.instance.jsonData["storage"] [locTargetSID] ["title"].ToString ();
		storyTargerSprite.sprite2D = SpriteManager.instance.GetSprite (locTargetSID);

		Debug.LogError (locTargetSID);

		storyButtonLabel.text = Lang.localeDictionary ["flash:1424770409895"];
		titleLabel.text = questData ["title"].ToString();
		descriptionLabel.text = questData ["description"].ToString();
		SetWindowSize();
	}

	void SwitchChapterType(string enableObjName)
	{
		foreach (var item in chapterObjests)
		{
			// Only an exact name match is activated, and every other panel is deactivated.
			if (item.name == enableObjName) NGUITools.SetActive(item, true);
			else NGUITools.SetActive(item, false); 
		}
	}

	public void BeginChapter()
	{
		SoundManager.Instance.PlaySingle("Click");
		CloseWindow(false);
	}

	public void GetReward()
	{
		SoundManager.Instance.PlaySingle("Click");
		OverDepthItems.instance.SetActive(true);
		foreach (var item in reward)
		{
			// The prefab itself gets this reward's sid before cloning, so each clone carries its
			// own sid. Each clone spawns within 0.2 world units of the window.
			GameObject tmp = this.collectedItem;
			tmp.GetComponent<CollectedItem>().sid = item.Key;
			tmp.GetComponent<CollectedItem>().achievement = false;
			tmp = NGUITools.AddChild(OverDepthItems.instance.gameObject, tmp);
			tmp.transform.position = transform.position + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f), 0);
			CollectedItem comp = tmp.GetComponent<CollectedItem>();
			// The coroutine runs on the clone's component, not on this window.
			comp.StartCoroutine(comp.boom(false, Vector3.zero, 1.5f));
			OverDepthItems.instance.LastObjectSpawned(tmp);
		}
		CloseWindow(false);
	}

	/// <summary>
	/// An empty argument falls back to the chapter's "personage". Any id without a case, such as
	/// "5" or "7", gets the same portrait as "2".
	/// </summary>
	void ShowPersonage(string character = "")
	{
		if(string.IsNullOrEmpty(character))
		{
			character = chapterData["personage"].ToString();	
		}
		switch(character)
		{
		case "1":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharChief");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "2":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharProf");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "3":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharGirl");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "4":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharBoy");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "6":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharSpirit");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "8":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharZikimus");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "10":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharShaman");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "11":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharZikimund");
			characterSprite.sprite2D = loadedSprite;
			break;
		default:
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharProf");
			characterSprite.sprite2D = loadedSprite;
			break;
		}

		// Fits the portrait within 350 by 550.
		SpriteManager.MakeSpritePerfect(characterSprite, 350, 550);
	}

	void SetWindowSize()
	{
		int locHeightBackground;

		if(chapterFinish.activeSelf)
		{
			// The height is the description, the backing and the title plus 50. With 120, 200 and
			// 40, the background is 410 tall. The finish panel measures the reward backing, and
			// the others measure the round backing.
			locHeightBackground = descriptionLabel.height + questRewardBacking.height + titleLabel.height + 50;
		}
		else
		{
			locHeightBackground = descriptionLabel.height + roundBacking.height + titleLabel.height + 50;
		}

		backgroundSprite.SetDimensions(backgroundSprite.width, locHeightBackground);
	}

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id, null);
		
		chapterId = contentParams["chapterId"] as string;
		questId =  contentParams["questId"] as string;
		chapterData = GameData.instance.jsonData["chapters"][chapterId];
		// Both lookups run for any status. A missing or unknown status leaves the panels as they
		// were, but the window still scales in.
		questData = GameData.instance.jsonData["quests"][questId];
		
		if(contentParams.ContainsKey("status"))
		{
			switch(contentParams["status"] as string)
			{
			case "start":
				ChapterStart();
				break;
			case "finish":
				ChapterFinish();
				break;
			case "story":
				ChapterStory();
				break;
			}
		}
        // Scales the window in from zero over half a second.
        iTween.ScaleFrom(this.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}	
	
	public override void CloseWindow(bool CascadeClose = false)
	{
		characterSprite.sprite2D = null;
		Resources.UnloadAsset(loadedSprite);
		base.CloseWindow(CascadeClose);
		// Resets the scale in case the close interrupts the scale-in tween.
		if(transform.localScale.x < 1)
			transform.localScale=Vector3.one;
		ClearObjects();
	}
}
