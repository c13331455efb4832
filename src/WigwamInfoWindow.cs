/*
 * Window for a wigwam unit that shows one of up to three crafting recipes ("professions"), chosen
 * by toggle buttons. OpenWindow must receive the "wigwam" unit and the "Crafting" key array before
 * any recipe can be built. CreateReceipte lays out the ingredients in the grid with plus and equal
 * signs, and RemoveReceipte destroys them when the profession changes. While the window is open,
 * every stock update re-checks whether the hire button can be pressed. Pressing it spends the
 * ingredients and asks the Wigwam to create the output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WigwamInfoWindow : Window
{
    [SerializeField]
    private GameObject WigwamWindow;
    [Space]
    [SerializeField]
    private TextMeshProUGUI windowTitle;
    [SerializeField]
    private TextMeshProUGUI JobTitle;
    [SerializeField]
    private TextMeshProUGUI hireButtonLabel;
    [SerializeField]
    private TextMeshProUGUI questsLeftlabel;
    [Space]
    [SerializeField]
    private UI2DSprite objectSprite;
    [SerializeField]
    private GameObject constructionItem;
    private Unit WigwamUnit;
    [SerializeField]
    private int CurrentPage;

    [SerializeField]
    private TextMeshProUGUI CountofOcto;

    [SerializeField]
    private Image LeftOcto;
    [SerializeField]
    private Image RightOcto;
    [SerializeField]
    private Sprite[] _octo;
    [SerializeField]
    private Sprite[] _squid;

    [SerializeField]
    private int FId;
    [SerializeField]
    private Image[] ButtonsProf = new Image[3];

    [SerializeField]
    private Button HireButton;

    private Sprite loadedSprite;

    [SerializeField]
    private List<ConstructionItem> citems = new List<ConstructionItem>();

    [SerializeField]
    private List<GameObject> singList = new List<GameObject>();

    [SerializeField]
    private int[] craftingKeys;

    [SerializeField]
    private GameObject[] SpriteSign = new GameObject[2];

    private string formulaId;

    private void Initialization()
    {
        // The title comes from a locale key built from the wigwam's sid, so WigwamUnit must
        // already be set; Start calls this as well.
        windowTitle.text = Locale.__e("storage:" + WigwamUnit.sid + ":title");
    }

    /// <summary>
    /// Signs and items are cleared only when items exist; the guard checks citems alone.
    /// </summary>
    public void RemoveReceipte()
    {
        if (citems.Count > 0)
        {
            foreach (GameObject signi in singList)
            {
                Destroy(signi);
            }

            foreach (ConstructionItem item in citems)
            {
                Destroy(item.gameObject);
            }

            citems.Clear();
            singList.Clear();
        }
    }

    /// <summary>
    /// key indexes the crafts collection and becomes FId. OCTO and SQUID ingredients are left out
    /// of the display, and every shown item gets a plus sign before it. Example: a recipe of wood,
    /// OCTO and stone shows "+ wood + stone =". If the meta crafting lookup returns null, the
    /// previously loaded result sprite stays.
    /// </summary>
    public void CreateReceipte(int key)
    {
        FId = key;
        CraftingData.CraftData entityCrafting = ScriptableObjectManager.Instance.GetData<CraftingData>().crafts[FId];

        JobTitle.text = Locale.__e("storage:" + entityCrafting.outsid.ToString() + ":title");
        hireButtonLabel.text = Lang.localeDictionary["flash:1382952380066"];
        questsLeftlabel.text = Lang.localeDictionary["flash:1481814370899"];

        for (int i = 0; i < entityCrafting.itemsids.Count; i++)
        {
            int itemSid = entityCrafting.itemsids[i];
            if (itemSid != Stock.OCTO && itemSid != Stock.SQUID)
            {
                GameObject signPlus = Instantiate(SpriteSign[0], grid.transform);
                signPlus.transform.localScale = Vector3.one;
                singList.Add(signPlus);
                CreateItem(entityCrafting.itemsids[i], entityCrafting.itemcount[i]);
            }
        }

        RefreshRecipte();
        GameObject signEqual = Instantiate(SpriteSign[1], grid.transform);
        signEqual.transform.localScale = Vector3.one;
        singList.Add(signEqual);

        CraftingData.CraftData metaCrafting = DataUtility.craftingdata.GetCrafting(FId);
        if (metaCrafting != null)
        {
            loadedSprite = Resources.Load<Sprite>("BigSprites/Deep/Profession/techno_" + metaCrafting.outsid);
        }

        RightOcto.sprite = loadedSprite;

        // The counter shows the wigwam's capacity, not a recipe amount.
        CountofOcto.text = WigwamUnit.capacity.ToString();
    }

    /// <summary>
    /// Each item listens to stock updates through RefreshItem so its count display stays current.
    /// </summary>
    public void CreateItem(int key, int value)
    {
        GameObject item = Instantiate(constructionItem, grid.transform);
        item.transform.localScale = Vector3.one;
        ConstructionItem script = item.GetComponent<ConstructionItem>();
        Stock.OnStockUpdate += script.RefreshItem;
        script.Initialization(key, value, StorageManager.GetSid(key).order);
        citems.Add(script);
    }

    private void Start()
    {
        Initialization();
    }

    /// <summary>
    /// Every time the window is enabled it returns to the first profession. If craftingKeys is
    /// still null, this only clears the grid and sets the page.
    /// </summary>
    private void OnEnable()
    {
        ChangeProfession(0);
    }

    /// <summary>
    /// The button counts every ingredient, including OCTO and SQUID, which are not shown in the
    /// grid.
    /// </summary>
    private void RefreshRecipte()
    {
        CraftingData.CraftData entityCrafting = ScriptableObjectManager.Instance.GetData<CraftingData>().crafts[FId];
        
        Dictionary<int, int> needItems = new Dictionary<int, int>();
        for (int i = 0; i < entityCrafting.itemsids.Count; i++)
        {
            needItems.Add(entityCrafting.itemsids[i], entityCrafting.itemcount[i]);
        }

        HireButton.interactable = Stock.instance.CheckMaterial(needItems, true);
    }

    /// <summary>
    /// Subscribes to stock updates first; CloseWindow removes the subscription. The profession
    /// buttons use the _octo sprites when the wigwam sid is "18" and the _squid sprites otherwise,
    /// so both arrays need three entries. With "helpsid", the window switches to the recipe whose
    /// output matches it; otherwise the first toggle is turned on.
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams)
    {
        Stock.OnStockUpdate += RefreshRecipte;
        if (contentParams.Contains("wigwam"))
            WigwamUnit = contentParams["wigwam"] as Unit;

        if (contentParams.Contains("Crafting"))
            craftingKeys = contentParams["Crafting"] as int[];
        Initialization();

        iTween.ScaleFrom(WigwamWindow, iTween.Hash("scale", Vector3.zero, "time", .5f));
        base.OpenWindow(id);
        int iwigsid = StorageManager.storagelist.GetWigwam(int.Parse(WigwamUnit.sid)).outs;
        
        LeftOcto.sprite = Resources.Load<Sprite>("BigSprites/Deep/Profession/techno_" + iwigsid);

        if (WigwamUnit.sid == "18")
        {
            for (int i = 0; i < 3; i++)
            {
                ButtonsProf[i].sprite = _octo[i];
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                ButtonsProf[i].sprite = _squid[i];
            }
        }

        if (contentParams.Contains("helpsid"))
        {
            string neerSid = contentParams["helpsid"] as string;
            int neerIndex = -1;

            // Later matches overwrite earlier ones, so the last recipe with that output wins.
            for (int i = 0; i < craftingKeys.Length; i++)
            {
                if (DataUtility.craftingdata.GetCrafting(craftingKeys[i]) != null && DataUtility.craftingdata.GetCrafting(craftingKeys[i]).outsid == int.Parse(neerSid))
                {
                    neerIndex = i;
                }
            }

            if (neerIndex >= 0)
            {
                try
                {
                    // Errors here are caught and logged, so the window still opens.
                    if (neerIndex >= 0 && neerIndex < ButtonsProf.Length && ButtonsProf[neerIndex].GetComponentInParent<Toggle>())
                    {
                        ButtonsProf[neerIndex].GetComponentInParent<Toggle>().isOn = true;
                    }

                    ChangeProfession(neerIndex);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(ex);
                }
            }
        }
        else
        {
            ButtonsProf[0].GetComponentInParent<Toggle>().isOn = true;
        }
    }

    /// <summary>
    /// Resets the scale if the opening tween was cut short, so that the next ScaleFrom starts from
    /// full size.
    /// </summary>
    public override void CloseWindow(bool CascadeClose = false)
    {
        Stock.OnStockUpdate -= RefreshRecipte;
        LeftOcto.sprite = null;
        RightOcto.sprite = null;
        Resources.UnloadAsset(loadedSprite);
        Resources.UnloadAsset(LeftOcto.sprite);

        base.CloseWindow(CascadeClose);

        if (WigwamWindow.transform.localScale.x < 1)
        {
            WigwamWindow.transform.localScale = Vector3.one;
        }
    }

    public void ChangeProfessionPovar()
    {
        ChangeProfession(0);
    }
    public void ChangeProfessionHunter()
    {
        ChangeProfession(1);
    }
    public void ChangeProfessionMiner()
    {
        ChangeProfession(2);
    }

    /// <summary>
    /// prof is an index into craftingKeys, 0 to 2 from the buttons. CurrentPage is updated even
    /// when no keys are loaded.
    /// </summary>
    public void ChangeProfession(int prof)
    {
        RemoveReceipte();
        if (craftingKeys != null)
        {
            CreateReceipte(craftingKeys[prof]);
        }
        CurrentPage = prof;
    }

    public void ProductPress()
    {
        Product(craftingKeys[CurrentPage].ToString());
        CloseWindow();
    }

    /// <summary>
    /// Checks stock again before spending. On success it takes the ingredients with a crafting stat
    /// record, reports a "dress" quest action with the output count, and calls CreateTechno on the
    /// unit cast to Wigwam. If stock is short, nothing happens.
    /// </summary>
    public void Product(string fId)
    {
        Dictionary<int, int> needItems = new Dictionary<int, int>();
        CraftingData.CraftData entityCrafting = ScriptableObjectManager.Instance.GetData<CraftingData>().crafts[int.Parse(fId)];

        for (int i = 0; i < entityCrafting.itemsids.Count; i++)
        {
            needItems.Add(entityCrafting.itemsids[i], entityCrafting.itemcount[i]);
        }

        bool canProduct = Stock.instance.CheckMaterial(needItems, true);

        if (canProduct)
        {
            StatData statAction = new StatData();

            statAction.StatType = StatisticType.Object;
            statAction.Controller = WigwamUnit.sid;
            statAction.Action = "crafting";
            statAction.Sid = WigwamUnit.sid;
            Stock.instance.TakeAll(needItems, statAction, true);
            QuestManager.instance.CheckAction(WigwamUnit.type, "dress", entityCrafting.outsid.ToString(), 0.5f, entityCrafting.outcount);
            ((Wigwam)WigwamUnit).CreateTechno(entityCrafting.outsid);
            CloseWindow();
        }
    }
}
