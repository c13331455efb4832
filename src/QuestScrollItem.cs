/*
 * Drives one icon in the quest scroll. Initialize loads the quest definition, chooses a preview
 * sprite from the first mission's targets or map and sets the character portrait; IconAdjustment
 * then schedules InvokedCheck to toggle the new label one second later. Click queues the
 * QuestWindow only for quests that are still open, and OnPress enables camera movement while the
 * icon is held and disables it on release.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Имейдж ивента. По нажатию вызывает окно ивента.
/// </summary>
public class QuestScrollItem : MonoBehaviour {
	public string questId;

	[SerializeField]
	private GameObject newLabel;
	public Image characterSprite;
	public Image previewSprite;
	QuestsData.quest_data questdata;
	DaylicsData.missiondata missiondata;
	[SerializeField]
	private Image BackGroundCircle;
	string preview;


	public void Initialize(string questId)
	{
		previewSprite.sprite = null;
		this.questId = questId;
		questdata = ScriptableObjectManager.Instance.GetData<QuestsData>().GetQuest(int.Parse(questId));

        // Only regular quests with at least one mission get a preview from mission data; every
        // other quest is left without one.
        if (questdata.questtype == QuestsData.Questtype.Quest) {
			if (questdata.missions.Length > 0) {
				missiondata = questdata.missions[0];
			} else {
				missiondata = null;
			}
		} else {
			missiondata = null;
		}

        int _sid = 0;
		if (missiondata != null)
        {
            if (missiondata.target != null && missiondata.target.Count > 0)
            {
                // Targets take priority and map entries are used only when the target list is
                // empty; if no sprite is registered for a map sid, the sprite comes from a scene
                // object named after the sid with "(Clone)".
                _sid = StorageManager.GetExistSid(missiondata.target.ToArray());
                if (_sid > 0)
                {
                    previewSprite.sprite = SpriteManager.instance.GetSprite(_sid.ToString());
                }
            }
            else
            {
                if (missiondata.map != null && missiondata.map.Count > 0)
                {
                    _sid = StorageManager.GetExistSid(missiondata.map.ToArray());
                    Sprite sr = SpriteManager.instance.GetSprite(_sid.ToString());
                    if (sr == null)
                    {
                        GameObject go = GameObject.Find(_sid.ToString() + "(Clone)");
                        if (go != null)
                        {
                            sr = go.GetComponentInChildren<SpriteRenderer>().sprite;
                        }
                    }
                    previewSprite.sprite = sr;
                }
            }


			// For state missions with no preview yet, the target lookup is retried through the
			// integer sprite overload.
			if (missiondata._event == "state" && previewSprite.sprite == null && missiondata.target != null && missiondata.target.Count > 0)
			{
				int sid1 = StorageManager.GetExistSid(missiondata.target.ToArray());
				previewSprite.sprite = SpriteManager.instance.GetSprite(sid1);
			}

			if (missiondata._event == "zone")
			{
				previewSprite.sprite = SpriteManager.instance.GetMaterialSpriteByName("chief_quest");
			}

			if (missiondata._event == "zone")
			{
				previewSprite.sprite = SpriteManager.instance.GetMaterialSpriteByName("castle_new_territorySmall");
			}
		}


        // The image is hidden rather than left showing an empty sprite.
        if (previewSprite.sprite == null)
        {
            previewSprite.enabled = false;
        }
        else
        {
            previewSprite.enabled = true;
        }
        IconAdjustment();
	}

    public void InvokedCheck()
    {
        if (QuestManager.instance.CheckIfNew(questId))
        {
            NGUITools.SetActive(newLabel, true);    
        }
        else
        {
            NGUITools.SetActive(newLabel, false);
        }

    }

    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            App.instance.EnableDisableCamera(enableMoving: true, enableScale: false, reSetTouch: false);
        }
        else
        {
            App.instance.EnableDisableCamera(enableMoving: false, enableScale: false, reSetTouch: false);
        }
    }

    public void Click()
    {
        // Nothing happens during the tutorial or while a QuestWindow is already queued; finished
        // quests play the click sound but open nothing.
        if (UserController.instance.isTutorial)
        {
            return;
        }
        if (WindowManager.instance.IsWindowInQueue<QuestWindow>())
        {
            return;
        }

        SoundManager.Instance.PlaySingle("Click");

        if (QuestManager.instance.openQuests.ContainsKey(questId))
        {

            System.Collections.Hashtable table = new System.Collections.Hashtable();
            table.Add("questId", questId);
            WindowManager.instance.AddWindowToQueue<QuestWindow>(WindowPriority.Normal, table);

        }

    }

    void IconAdjustment()
    {
        
        int rSid;
        string rarity = "1";
        // CharacterSprites is indexed by the quest's character value.
        SetQuestSprite(SpriteManager.instance.CharacterSprites[questdata.character], characterSprite);
        
        if (!int.TryParse(rarity, out rSid))
        {
            rSid = 1;
        }
        BackGroundCircle.name = "QuestBack_" + rSid.ToString();
        // Invoke finds InvokedCheck by its name, so the new label updates one second after
        // initialization.
        Invoke("InvokedCheck", 1.0f);
    }

    /// <summary>
    /// Resizes the image to the sprite's pixel size and converts the sprite pivot to a normalized
    /// pivot; the anchored position is set even when the sprite is null. Example: a 100x50 sprite
    /// with pivot (50, 0) gets pivot (0.5, 0).
    /// </summary>
    void SetQuestSprite(Sprite sprite, Image faceImage)
    {
        var size = faceImage.GetComponent<RectTransform>();

        if (null != sprite)
        {
            faceImage.sprite = sprite;
            size.sizeDelta = new Vector2(faceImage.sprite.rect.width, faceImage.sprite.rect.height);
            size.pivot = new Vector2(faceImage.sprite.pivot.x / faceImage.sprite.rect.width, faceImage.sprite.pivot.y / faceImage.sprite.rect.height);
        }
        size.anchoredPosition = new Vector2(80, 0);
    }
}
