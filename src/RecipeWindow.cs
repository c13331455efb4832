/*
 * Fills one panel of a production window with a crafting recipe: the result's icon, name, count
 * and duration, and one slot per ingredient. OpenWindow reads "fId" and an optional "needButton".
 * Initialization builds the slots from CraftingData and records each ingredient sid and count in
 * need. CheckButtonState then shows the produce button when Stock holds those materials, or the
 * close button when it does not. Stock and worker changes re-run that check while the panel is
 * open, CloseWindow unsubscribes and destroys the slots, and Create passes fId to
 * ProductionWindow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecipeWindow : MonoBehaviour
{
    [SerializeField] private ProductionWindow _core;

    private const int STARTWIDTH = 175;
    public GameObject grid;
    public GameObject productionItem;

    public GameObject productButton;
    public TMPro.TextMeshProUGUI productLabelButton;
    public GameObject CloseproductButton;
    public TMPro.TextMeshProUGUI CloseproductLabelButton;

    public RectTransform recipeBackground;
    
    private bool needAdditionalPanel;

    [SerializeField] private UnityEngine.UI.Image _resultIcon;
    [SerializeField] private TMPro.TextMeshProUGUI _resultName;
    [SerializeField] private TMPro.TextMeshProUGUI _resultCount;
    [SerializeField] private TMPro.TextMeshProUGUI _resultTime;

    private Dictionary<int, int> need;
    private Dictionary<int, ConstructionItem> productItems;
    /// <summary>
    /// Slots created by Initialization, destroyed by ClearObjects.
    /// </summary>
    private readonly List<GameObject> objectsToClear = new List<GameObject>();
    private int fId;
    private int needWorkersEnergy;
    private int needWorkers;
    private bool enoughToProduct;
    private bool needButton;

    private TutorialButton tutorialbuttonclose;
	
    [SerializeField] private TMPro.TextMeshProUGUI titleLabel;


    private void Initialization(int? _fId, bool needButton = true)
    {
        objectsToClear.Clear();
        // A missing or non-int "fId" arrives as null and becomes recipe 0.
        fId = _fId ?? 0;

        this.needButton = needButton;

        CraftingData.CraftData craftData = ScriptableObjectManager.Instance.GetData<CraftingData>().crafts[fId];

        string itemSid = craftData.outsid.ToString();

        if (craftData != null)
        {
            titleLabel.text = Locale.__e("storage:" + itemSid + ":title");
            _resultName.text = Locale.__e("storage:" + itemSid + ":title");
            if (craftData.outcount > 1)
            {
                _resultCount.text = "x" + craftData.outcount;
            }
            else
            {
                _resultCount.text = string.Empty;
            }
            DateTime time = UnixTime.instance.DateTimeFromUnixTime(craftData.time);
            // Hours appear only when nonzero. A time of 1 h 2 min 5 s reads 01:02:05, and 2 min 5
            // s reads 02:05.
            _resultTime.text = (time.Hour == 0 ? string.Empty : time.Hour.ToString("0#") + ":") + time.Minute.ToString("0#") + ":" + time.Second.ToString("0#");
            _resultIcon.sprite = SpriteManager.instance.GetSprite(itemSid);
            _resultIcon.GetComponent<TipCollider>().message = Locale.__e("storage:" + itemSid + ":description");
        }

        // The produce and close buttons share the same label.
        productLabelButton.text = Lang.localeDictionary["flash:1382952380036"];
        CloseproductLabelButton.text = productLabelButton.text;

        needAdditionalPanel = false;

        productItems = new Dictionary<int, ConstructionItem>();

        ClearObjects();

        need = new Dictionary<int, int>();

        var itemsCount = craftData.itemsids.Count;

        var specialSlotsCount = 0;

        if (craftData.itemsids.Contains(int.Parse(Stock.WORKER.ToString())))
        {
            specialSlotsCount++;
        }

        if (craftData.itemsids.Contains(int.Parse(Stock.WORKER_ENERGY.ToString())))
        {
            specialSlotsCount++;
        }

        for (int i = 0; i < itemsCount; i++)
        {
            int sid = craftData.itemsids[i];

            int count = craftData.itemcount[i];

            GameObject item = Instantiate(productionItem, grid.transform);

            item.transform.localScale = Vector3.one;

            objectsToClear.Add(item);

            ConstructionItem cItem = item.GetComponent<ConstructionItem>();

            // Every slot except the last shows a plus sign and the last shows an equals sign, so
            // three ingredients read +, +, =.
            if (i < itemsCount - 1)
            {
                cItem._plusButton.SetActive(true);
            }
            else
            {
                cItem._equalyButton.SetActive(true);
            }

            // Keyed by sid, so a sid listed twice in itemsids makes Add throw.
            productItems.Add(sid, cItem);
            cItem.Initialization(sid, count);
            need.Add(sid, count);
        }

        //=====CALC WINDOW DIMENSION
        ChangeWindow(needAdditionalPanel, itemsCount);

        CheckButtonState();

        if (UserController.instance.isTutorial)
        {
            Help();
        }
    }

    private void ClearObjects()
    {
        foreach (var o in objectsToClear)
        {
            Destroy(o);
        }
    }

    /// <summary>
    /// If Stock.instance is null, enoughToProduct keeps its previous value. The produce button
    /// shows only when materials suffice and needButton is true, and the close button shows
    /// whenever they do not.
    /// </summary>
    public void CheckButtonState()
    {
        if (Stock.instance != null)
        {
            enoughToProduct = Stock.instance.CheckMaterial(need, true);
        }


        if (CloseproductButton != null)
        {
            CloseproductButton.SetActive(!enoughToProduct);
        }

        if (productButton == null) return;

        productButton.SetActive(enoughToProduct);

        if (!needButton)
        {
            productButton.SetActive(false);
        }
    }

    public void Create()
    {
        SoundManager.Instance.PlaySingle("Click");
        ProductionWindow window = WindowManager.instance.GetWindow<ProductionWindow>();
        window.Product(fId);
        _core.CloseWindow(false);

    }

    /// <summary>
    /// In the tutorial, the help points at the first ingredient that is short. If none is short, it
    /// puts an arrow on the produce button and registers that button with TutorialController.
    /// </summary>
    public void Help()
    {
		
        foreach (KeyValuePair<int, ConstructionItem> pair in productItems)
        {
            if (!pair.Value.IsEnough())
            {
                pair.Value.Help();
                return;
            }
        }

        tutorialbuttonclose = productButton.gameObject.AddComponent<TutorialButton>();
        tutorialbuttonclose.AddArrow();
        tutorialbuttonclose.CheckButton();
        TutorialController.instance.AddTutorialClickToButton(productButton.gameObject.GetComponent<Button>());
    }

    private void Mworkers_changeWorkers(object sender, EventArgs e)
    {
        UpdateLabelsAndButton();
    }

    public void UpdateLabelsAndButton()
    {
        CheckButtonState();
    }

    /// <summary>
    /// Clears old slots before rebuilding. The two subscriptions made here are undone by
    /// CloseWindow, while OnDestroy removes only the stock handler.
    /// </summary>
    public void OpenWindow(Hashtable contentParams)
    {

        ClearObjects();

        if (contentParams.ContainsKey("needButton"))
        {
            Initialization(contentParams["fId"] as int?, (bool)contentParams["needButton"]);
        }
        else
        {
            Initialization(contentParams["fId"] as int?);
        }


        WorkersController.Instance.mworkers.changeWorkers += Mworkers_changeWorkers;
        Stock.OnStockUpdate += UpdateLabelsAndButton;
    }

    public void Close()
    {
        _core.CloseWindow(false);
    }

    private void OnDestroy()
    {
        Stock.OnStockUpdate -= UpdateLabelsAndButton;

    }

    public void CloseWindow()
    {
        Stock.OnStockUpdate -= UpdateLabelsAndButton;

        WorkersController.Instance.mworkers.changeWorkers -= Mworkers_changeWorkers;

        if (tutorialbuttonclose != null)
        {
            tutorialbuttonclose.HideArrow();
            Destroy(tutorialbuttonclose);
        }

        ClearObjects();
    }

    /// <summary>
    /// Width is 175 plus at least two slot widths. Example: slot width 150 with 3 items gives 625,
    /// and 1 item is treated as 2, giving 475.
    /// </summary>
    private void ChangeWindow(bool needAdditionalPanel, int itemsCount)
    {
        var countInUnityFLash = Mathf.Max(itemsCount, 2);

        recipeBackground.sizeDelta = new Vector2(STARTWIDTH + countInUnityFLash * productionItem.GetComponent<RectTransform>().sizeDelta.x, recipeBackground.sizeDelta.y);

    }
}
