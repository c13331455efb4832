/*
 * Holds the player's profile: id, aka, photo link, level, experience thresholds and energy limit.
 * A lazily found singleton exposes it. LoadLevel fills these values from SceneGameData's user
 * JSON, PlayerPrefs, Stock and the LevelList data, and it must run before LevelUp, which builds on
 * userLevel and needExp. LevelUp grants the next level's bonuses through Stock, advances the level
 * and its thresholds, queues a LevelUpWindow after a second unless the tutorial is running, and
 * raises the static UserLvlUp event. OnDestroy clears the cached instance so a later scene
 * searches again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class User : MonoBehaviour
{

    [SerializeField]
    private string[] usersNameListing;
    private static User _instance;
    [SerializeField]
    private string _userID = string.Empty;
    public string aka;
    public string photoLink;

    public int needExp;
    public int currentExp;
    public int prevNeedExp;
    public int userLevel;
    public int energyLim;

    public int wishListID;
    public static User instance {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<User>();
            }
            return _instance;
        }
    }
    public string userID
    {
        get
        {
            // An empty backing field is filled from StaticUserID. That property returns _userID
            // only when it is non-empty, so in this case the device identifier is stored.
            if (_userID == string.Empty)
            {
                _userID = StaticUserID;
            }
            return _userID;
        }
        set
        {
            _userID = value;
        }
    }
    LevelList levellist;
    #region Properties
    public static string StaticUserID
    {
        get
        {
            // Falls back to the device identifier when there is no User in the scene or its id is
            // null or empty.
            if (instance != null && instance._userID != null && instance._userID != string.Empty)
            {
                return instance._userID;
            }
            else
            {
               return SystemInfo.deviceUniqueIdentifier;
            }
        }
    }
    #endregion
    public void LoadLevel()
    {
        if (SceneGameData.instance.userJsonFile.Keys.Contains("uid"))
        {
            if (SceneGameData.instance.userJsonFile.Keys.Contains("uid"))
            {
                userID = SceneGameData.instance.userJsonFile["uid"].ToString();
            }
        }
        else
        {
            userID = SystemInfo.deviceUniqueIdentifier;
            CustomLogger.DebugLogger.Log(this, "Your new ID " + userID, CustomLogger.LogPriority.Medium);
        }

        if (SceneGameData.instance.userJsonFile.Keys.Contains("wl"))
        {
            // wishListID comes from the first key of the "wl" object. TryParse sets it to 0 when
            // that key is not an integer.
            if (SceneGameData.instance.userJsonFile["wl"].Keys!=null && SceneGameData.instance.userJsonFile["wl"].Keys.Count > 0)
            {
                
                Debug.Log(SceneGameData.instance.userJsonFile["wl"].ToJson().ToString());
                int.TryParse(SceneGameData.instance.userJsonFile["wl"].Keys.First().ToString(), out wishListID);

            }
            
        }
        // Unlike "uid" and "wl", the "levels" key is read without first checking that it is
        // present.
        userLevel = int.Parse(SceneGameData.instance.userJsonFile["levels"].ToString());

        currentExp = Stock.instance.GetMaterialCount(Sid.Exp);

        // aka and photoLink are kept in PlayerPrefs, so a random name from usersNameListing is
        // picked on the first load only and then reused.
        if (PlayerPrefs.HasKey("aka"))
        {
            aka = PlayerPrefs.GetString("aka");
            photoLink = PlayerPrefs.GetString("photoLink");
        }
        else
        {
            aka = Locale.__e(usersNameListing[UnityEngine.Random.Range(0, usersNameListing.Length)]);
            photoLink= SocialNetworking.EncodingPhotoLink("http://m.game.example/resources/images/avatars/user_back_01.png");
            PlayerPrefs.SetString("aka", aka);
            PlayerPrefs.SetString("photoLink", photoLink);
        }

     
        if (levellist == null)
        {
            levellist = ScriptableObjectManager.Instance.GetData<LevelList>();
        }

        // LevelsData is indexed by level number. For level 3, prevNeedExp comes from entry 3, and
        // needExp and energyLim come from entry 4, so the table must reach userLevel+1.
        if (userLevel > 1)
        {
            prevNeedExp = levellist.LevelsData[userLevel].experience;
        }

        needExp = levellist.LevelsData[userLevel+1].experience;
        energyLim = levellist.LevelsData[userLevel+1].energy;

        Stock.instance.RefreshEnergyLimit();

        //для портов
        UserController.instance.portLevel = (int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.Port);
    }

    /// <summary>
    /// Only PlayerPrefs are written; the aka and photoLink fields keep their old values until the
    /// next LoadLevel.
    /// </summary>
    public void SetAkaPhotoLink(string aka, string photolink)
    {
        PlayerPrefs.SetString("aka", aka);
        PlayerPrefs.SetString("photoLink", photolink);
    }

    public void LevelUp()
    {
        Dictionary<int, int> reward = new Dictionary<int, int>();
        if (levellist == null)
        {
            levellist = ScriptableObjectManager.Instance.GetData<LevelList>();
      
        }
        // Rewards come from the parallel bonus_sid and bonus_count lists of the level being
        // reached, read before userLevel advances. Dictionary.Add throws if a sid repeats.
        for (int i = 0; i < levellist.LevelsData[userLevel + 1].bonus_sid.Count; i++)
        {
            reward.Add(levellist.LevelsData[userLevel + 1].bonus_sid[i], levellist.LevelsData[userLevel+1].bonus_count[i]);
        }
       

        userLevel++;
        // The old threshold becomes the previous one, and the new thresholds come from the level
        // after the new one. For example, going from 3 to 4 reads entry 5.
        prevNeedExp = needExp;
        needExp = levellist.LevelsData[userLevel + 1].experience;
        energyLim = levellist.LevelsData[userLevel + 1].energy;
        
        Stock.instance.AddAll(reward);
        Stock.instance.RefreshEnergyLimit();
        StartCoroutine(ShowWindowCoroutine(reward));
        SalesManager.Instance.UpdateOffers();
        AchivementManager.instance.CheckAction("stock", "levelup");
        OnUserLvlUp(userLevel.ToString());
    }

    private IEnumerator ShowWindowCoroutine(Dictionary<int, int> reward)
    {
        yield return new WaitForSeconds(1);
        // After one second, energy is topped up to the limit. For example, 40 of a limit of 100
        // adds 60.
        if (Stock.instance.GetMaterialCount((int)MaterialSID.energy) < Stock.instance.energyLimit)
        {
            Stock.instance.Add((int)MaterialSID.energy, Stock.instance.energyLimit - Stock.instance.GetMaterialCount((int)MaterialSID.energy));
        }
           
		if (!UserController.instance.isTutorial) {
			var contentParams = new Hashtable();
			contentParams.Add ("bonuses", reward);
			WindowManager.instance.AddWindowToQueue<LevelUpWindow> (WindowPriority.High, contentParams);
		}
    }

    #region Events
    public static event Action<string> UserLvlUp;
    protected virtual void OnUserLvlUp(string lvl)
    {
        var handler = UserLvlUp;
        if (handler != null) handler(lvl);
    }
    #endregion
	void OnDestroy()
	{
		// Clears the static cache, so the instance getter runs a new scene search next time.
		_instance = null;
	}
}
