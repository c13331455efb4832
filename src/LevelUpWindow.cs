/*
 * Shows the level-up screen. OpenWindow plays a sound, loads the character picture, opens the base
 * window, builds one reward tile per bonus entry and fires the "open" animator trigger.
 * PressToClose spawns flying drop items for the same rewards and fires "close". CloseWindow runs
 * the base close, offers the gem purchase window when the user level is one of the Android sale
 * levels, and then destroys the tiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using SaveManagerNamespace;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelUpWindow : Window
{
    public GameObject levelUpItem;
    public Image octoImage;
    [Space]
    public TextMeshProUGUI levelLabel;
    public TextMeshProUGUI levelTitleLabel;
    public TextMeshProUGUI rewardGridLabel;
    [SerializeField]
    private TextMeshProUGUI okButtonLabel;
    public GameObject rewardGrid;
    /// <summary>
    /// Bonuses from the last Initialization, kept for PressToClose; keys are item sids and values
    /// are amounts.
    /// </summary>
    private Dictionary<int, int> _rewards;

    public LevelUpWindow()
    {
    }

    
    public void Initialization(Dictionary<int, int> bonuses)
    {
        this._rewards = bonuses;
        PaiLogger.AddLog(nameof(Initialization) + " Level Up");

        this.levelTitleLabel.text = Lang.localeDictionary["flash:1393581217883"];
        this.rewardGridLabel.text = Lang.localeDictionary["flash:1382952380000"];
        this.okButtonLabel.text = Lang.localeDictionary["flash:1382952380298"];
        this.levelLabel.text = User.instance.userLevel.ToString();
        foreach (KeyValuePair<int, int> bonus in bonuses)
        {
            GameObject instance = UnityEngine.Object.Instantiate<GameObject>(this.levelUpItem, this.rewardGrid.transform);
            instance.GetComponent<RectTransform>().localScale = (Vector3)Vector2.one;
            // Sid 2 uses the "__coins" shop sprite; any other sid looks up a sprite named after
            // its number.
            Sprite sprite = bonus.Key == 2 ? SpriteManager.instance.GetShopSpriteByName("__coins") : SpriteManager.instance.GetSprite(bonus.Key.ToString());
            instance.GetComponent<RewardItem>().SetData(sprite, bonus.Value.ToString());
            // The hover tip is the localized "storage:<sid>:description" text.
            instance.GetComponent<TipCollider>().message = Locale.__e("storage:" + bonus.Key.ToString() + ":description", null);
            this.objectsToClear.Add(instance);
        }
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        SoundManager.Instance.PlaySingle("LevelUp");
        this.octoImage.sprite = Resources.Load<Sprite>("BigSprites/Deep/Quest/octopus_jonhy");
        base.OpenWindow(id, null);
        // "bonuses" must hold a Dictionary<int, int>; otherwise the cast gives null and the
        // foreach in Initialization throws.
        this.Initialization(contentParams["bonuses"] as Dictionary<int, int>);
        this.GetComponent<Animator>().SetTrigger("open");
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        SalesData.moneydata money = DataUtility.saledata.GetMoney("Android");
        // A missing money entry or an empty level list skips the offer.
        if (money != null && money.levels.Count > 0)
        {
            for (int index = 0; index < money.levels.Count; ++index)
            {
                // Each matching entry stores the current time, refreshes the top panel's bonus
                // levels and opens the gem purchase window, so a level listed twice does this
                // twice.
                if (money.levels[index] == User.instance.userLevel)
                {
                    int nowTime = UnixTime.instance.GetNowTime();
                    PrefsManager.SetObj(PrefsTypes.TimeWhenBonusLevelTake, nowTime);
                    TopPanelUI.instance.salesPresenter.CheckBonuseLevels();
                    WindowManager.instance.helper.OpenPurchaseWindow(Sid.Gem, WindowPriority.Normal, null);
                }
            }
        }
        this.ClearObjects();
    }

    public void Close()
    {
        this.CloseWindow(true);
    }

    public void PressToClose()
    {
        // The spawner is placed at the grid's world position and given the stored rewards.
        UITreasure treasure = UITreasure.CreateSpawner(this.rewardGrid.transform.position);
        treasure.GenerateTreasure<UIDropItem>(this._rewards);
        this.GetComponent<Animator>().SetTrigger("close");
    }
}
