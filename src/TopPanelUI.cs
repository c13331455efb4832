using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's top panel: the player's coins, crystals, energy, level and experience (guest actions
/// in a friend's world), the quest and sale presenters, and the buttons around them.
/// </summary>
public class TopPanelUI : MonoBehaviour
{
    private static TopPanelUI _instance;

    public static TopPanelUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TopPanelUI>();
            }
            return _instance;
        }
    }

    public QuestsPresenter questPresenter;
    public SalesPresenter salesPresenter;
    public GameObject _GuestBonusButton;
    public GameObject StopWorkBtn;
    public GameObject BottomScrool;
    /// <summary>
    /// The "new" mark on the bottom panel's button, and whether it is due.
    /// </summary>
    public GameObject Mark;
    public bool _isMark;
    /// <summary>
    /// The energy hint shows while energy / energy limit is below this.
    /// </summary>
    public float energy_border = 1f;

    [SerializeField] TextMeshProUGUI coinsLabel;
    [SerializeField] TextMeshProUGUI gemsLabel;
    [SerializeField] TextMeshProUGUI energyLabel;
    [SerializeField] TextMeshProUGUI levelLabel;
    [SerializeField] TextMeshProUGUI expLabel;
    [SerializeField] Image expBar;
    [SerializeField] TextMeshProUGUI guestActionsLabel;
    [SerializeField] GameObject homeButtonLight;

    /// <summary>
    /// The icons that materials fly to; any other material flies to the experience icon.
    /// </summary>
    [SerializeField] RectTransform coinsIcon;
    [SerializeField] RectTransform gemsIcon;
    [SerializeField] RectTransform energyIcon;
    [SerializeField] RectTransform expIcon;
    [SerializeField] RectTransform guestActionsIcon;

    void Awake()
    {
        _instance = this;
    }

    // The panel shown again (after the tutorial hid it) shows what the stock changed meanwhile.
    void OnEnable()
    {
        Stock.OnStockUpdate += Refresh;
        Refresh();
    }

    void OnDisable()
    {
        Stock.OnStockUpdate -= Refresh;
    }

    void Start()
    {
        Refresh();
        // The quest list shows the open quests the save holds (QuestManager refreshes it only when
        // it opens or finishes a quest).
        if (questPresenter != null)
            questPresenter.UpdateQuestScroll();
        // So does the sales list with the offers on now (SalesManager works them out again on a
        // level-up or a finished quest).
        SalesManager.Instance.UpdateOffers();
    }

    /// <summary>
    /// Shows the stock's and the player's current values.
    /// </summary>
    public void Refresh()
    {
        if (Stock.instance == null || User.instance == null)
        {
            return;
        }
        Stock stock = Stock.instance;
        User user = User.instance;
        coinsLabel.text = stock.GetMaterialCount(Stock.COINS).ToString();
        gemsLabel.text = stock.GetMaterialCount(Stock.GEMS).ToString();
        energyLabel.text = stock.GetMaterialCount(Stock.ENERGY) + "/" + stock.energyLimit;
        levelLabel.text = user.userLevel.ToString();

        // The bar fills over the current level: from the experience the level began at to the
        // experience of the next one.
        int exp = stock.GetMaterialCount(Stock.EXP);
        expLabel.text = exp + "/" + user.needExp;
        int levelSpan = user.needExp - user.prevNeedExp;
        expBar.fillAmount = levelSpan > 0 ? (float)(exp - user.prevNeedExp) / levelSpan : 1f;
    }

    /// <summary>
    /// Shows the guest actions left in a friend's world, the free ones included.
    /// </summary>
    public void UpdateFreeGuestActions()
    {
        guestActionsLabel.text = (Stock.instance.GetMaterialCount(Stock.GUEST_ACTIONS) + Stock.instance.freeGuestAction).ToString();
    }

    /// <summary>
    /// The screen point of the panel's icon for the material.
    /// </summary>
    public Vector2 GetPixelPosition(int sid)
    {
        RectTransform icon;
        switch (sid)
        {
            case Stock.COINS: icon = coinsIcon; break;
            case Stock.GEMS: icon = gemsIcon; break;
            case Stock.ENERGY: icon = energyIcon; break;
            case Stock.GUEST_ACTIONS: icon = guestActionsIcon; break;
            default: icon = expIcon; break;
        }
        return RectTransformUtility.WorldToScreenPoint(null, icon.position);
    }

    /// <summary>
    /// Lights the home button up, or puts its light out.
    /// </summary>
    public void HomeButtonLightning(bool on)
    {
        homeButtonLight.SetActive(on);
    }
}
