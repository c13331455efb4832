/*
 * World map window. Opening it plays slide and scale tweens, loads the map sprite from Resources
 * and fills each world icon with its title. Closing it unloads that sprite, restores the camera
 * mask and hides the icons. In scene "4" the upgrade button opens construction for the picked
 * site; elsewhere it travels to island "4". CheckIfZoneOpened counts an island as reachable only
 * when it has no charge and is in openZones.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class TravelWindow : Window
{
	public UILabel titleLabel;

	public GameObject topElement;
	public GameObject bottomElement;
	public GameObject backElement;
	public GameObject[] travelElement;
	public GameObject[] backPanels;

    public GameObject upgradeButton;
    public UILabel upgradeLabel;

	public GameObject loadWindow;
	public UILabel loadWindowLabel;

	public UI2DSprite map1_Sprite;
	private Sprite loadedSprite;

    AsyncOperation ao;

	void Start()
	{
        Translate();
	}

    void Translate()
    {
        titleLabel.text = Lang.localeDictionary["flash:1432116737753"];
        // Scene "1" gets a different button label, and OpenWindow hides the button there.
        if (Application.loadedLevelName == "1") upgradeLabel.text = Lang.localeDictionary["flash:1393580216438"];
        else
        {
            upgradeLabel.text = Lang.localeDictionary["flash:1382952379764"];
        }
    }

	public void OpenUpgradeWindow()
	{
        SoundManager.Instance.PlaySingle("Click");
        if (Application.loadedLevelName == "4")
        {
            Hashtable param = new Hashtable();
            // The storage entry is looked up by the sid of the unit RaycastThrow last picked, and
            // its devel data goes to ConstructWindow.
            var siteData = GameData.instance.jsonData["storage"][RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().sid];
            param.Add("data", siteData["devel"]);
            WindowManager.instance.AddWindowToQueue<ConstructWindow>(WindowPriority.Normal, param);
            CloseWindow();
            return;
        }
        if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
        {
            FriendData.instance.ClearFriendData();
        }
        Hashtable hash = new Hashtable();
        hash.Add("islandId", "4");
        WindowManager.instance.AddWindowToQueue<TravelLoadWindow>(WindowPriority.Normal, hash);
        TravelManager.instance.LoadTerritory("4", TravelType.ToOwnIsland);
        CloseWindow();

        return;
	}

	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id);

        if (Application.loadedLevelName == "1")
            NGUITools.SetActive(upgradeButton, false);
        else NGUITools.SetActive(upgradeButton, true);

		Destroy(this.GetComponent<iTween>());
		iTween.ScaleFrom(backElement.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
		iTween.MoveTo(topElement.gameObject, iTween.Hash("islocal", true, "y", 323f, "movetopath", true, "time", 1.0f));
		iTween.MoveTo(bottomElement.gameObject, iTween.Hash("islocal", true, "y", -315f, "movetopath", true, "time", 1.0f));
		// Icons appear after half a second, once the back element's 0.5 s scale-in has run.
		Invoke("OpenIconsTween", 0.5f);
        SetSprite();
        // Each world's icon is named by its world and shows the world's title.
        foreach (GameObject g in travelElement) g.GetComponent<WorldItem>().Initialization(StorageManager.GetSidTitle(int.Parse(g.name)), g.name);
	}

    void SetSprite()
    {
        loadedSprite = Resources.Load<Sprite>("BigSprites/TravelSprites/map_1sm");
        map1_Sprite.sprite2D = loadedSprite;
    }
	public override void CloseWindow(bool CascadeClose = false)
	{
        map1_Sprite.sprite2D = null;
        // Detaching the sprite first leaves the loaded asset unused by the UI before it is
        // unloaded.
        Resources.UnloadAsset(loadedSprite);
		base.CloseWindow(CascadeClose);
		// OpenIconsTween set the mask to 0, so the main camera draws nothing while the window is
		// up; -1 turns every layer back on.
		Camera.main.cullingMask = -1;

		ClearObjects();
		
		// These put the top and bottom bars back at their start positions for the next open's
		// MoveTo.
		topElement.transform.localPosition = new Vector3(0, 445, 0);
		bottomElement.transform.localPosition = new Vector3(0, -450, 0);
        
		foreach (GameObject g in travelElement)
		{
			g.GetComponent<UISprite>().enabled = false;
			g.GetComponentInChildren<UILabel>().text = string.Empty;
		}
	}

	public void OpenIconsTween()
	{
		Camera.main.cullingMask = 0;
        // Snaps the back element to full scale in case its ScaleFrom has not yet reached 1.
        if (backElement.gameObject.transform.localScale.x < 1) backElement.gameObject.transform.localScale = new Vector3(1, 1, 1);
		foreach (GameObject g in travelElement)
		{
			g.GetComponent<UISprite>().enabled = true;
			g.GetComponentInChildren<UILabel>().enabled = true;
			iTween.ScaleFrom(g.gameObject, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutElastic, "time", 0.8f));
		}
	}

	public bool CheckIfZoneOpened(string zoneId)
	{
		// Any entry with a charge key counts as not opened, whatever openZones holds.
		bool isTravelable = !GameData.instance.jsonData["storage"][zoneId].Keys.Contains("charge");

		if (isTravelable)
		{
			if (WorldManager.instance.openZones.Contains(int.Parse(zoneId)))
			{
				return true;
			}
			return false;
		}
		return false;
	}

    Dictionary<string,int> zoneOpenLevel;
    int portMaxLevel = 99;

    IEnumerator OpenZones()
    {
        yield return new WaitForEndOfFrame();
        // Rebuilt on each run. Zones listed under open[i] open at level i+1, so a port level of 2
        // reads open[0] and open[1].
        zoneOpenLevel = new Dictionary<string, int>();
        JsonData data = GameData.instance.jsonData["storage"]["765"]["devel"]["open"];
        for (int i = 0; i < UserController.instance.portLevel; i++)
        {
            foreach (var zone in data[i].Keys)
            {
                zoneOpenLevel.Add(zone.ToString(), i + 1);
            }
        }
    }
}
