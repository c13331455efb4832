/*
 * Window for a traveler wigwam. It shows a sprite picked by the wigwam's sid and that wigwam's
 * required items, read from building data. The send button is enabled only while stock covers
 * those items and is re-checked on every stock update while the window is open. Sending spends the
 * items and starts production on the WigwamTraveler component of the unit picked by RaycastThrow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WigwamTravelerWindow : Window
{
    [SerializeField]
    private GameObject thisWigwamWindow;
    [SerializeField]
    private TextMeshProUGUI SendLabel;
    [SerializeField]
    private Image objectSprite;
    [SerializeField]
    private string[] AnimalSprites;
    [SerializeField]
    private GameObject constructionItem;
    [SerializeField]
    private List<ConstructionItem> citems = new List<ConstructionItem>();
    private string sIdWigwam;
    private Unit WigwamUnit;
    [SerializeField]
    private int CurrentPage;
    private string[] craftingKeys;

    private string formulaIdSid;

    private WigwamTraveler wigwamt;
    private string formulaId;

    private void ClearItems()
    {
        foreach (ConstructionItem item in citems)
        {
            Destroy(item.gameObject);
        }
        citems.Clear();
    }

    /// <summary>
    /// Only sids "778" and "779" change the sprite; any other sid keeps the previous one. Items are
    /// rebuilt from the parallel requiredsid and requiredcount lists, and all of them start at the
    /// same local position.
    /// </summary>
    private void Initialization(string sid)
    {
        if (sid == "778")
        {
            objectSprite.sprite = Resources.Load<Sprite>(AnimalSprites[0]);
        }
        if (sid == "779")
        {
            objectSprite.sprite = Resources.Load<Sprite>(AnimalSprites[1]);
        }
        sIdWigwam = sid;
        
        ClearItems();
        BuildingData.TWigwamData currentWigwam = DataUtility.buildingdata.TwigwamBySid(int.Parse(sIdWigwam));
        
        for (int i = 0; i < currentWigwam.requiredcount.Count; i++)
        {
            GameObject item = Instantiate(constructionItem, new Vector3(0, 0, 0), transform.rotation, transform);
            item.transform.parent = thisWigwamWindow.transform;
            item.transform.localPosition = new Vector3(200, -50, 0);
            ConstructionItem script = item.GetComponent<ConstructionItem>();
            script.Initialization(currentWigwam.requiredsid[i], currentWigwam.requiredcount[i], 0);
            citems.Add(script);
        }
    }

    public void RemoveReceipte()
    {
    }

    /// <summary>
    /// Waits briefly before repositioning the grid so it works on the children as they then stand.
    /// </summary>
    private IEnumerator MakeReposition()
    {
        yield return new WaitForSeconds(0.001f);
        grid.GetComponent<UIGrid>().Reposition();
    }

  

    public void Ce(string key)
    {
    }

    void Start()
    {
        Initialization();
        SendLabel.text = Lang.localeDictionary["flash:1382952380137"];
    }

    /// <summary>
    /// Requires a picked unit; wigwamt is null if that unit has no WigwamTraveler child. "id" sets
    /// the wigwam sid that CheckNeedItem and Product rely on.
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams)
    {
        wigwamt = RaycastThrow.Instance.pickedUnit.GetComponentInChildren<WigwamTraveler>();

        if (contentParams.Contains("id"))
            Initialization(contentParams["id"].ToString());

        iTween.ScaleFrom(thisWigwamWindow, iTween.Hash("scale", Vector3.zero, "time", .5f));

        RechargeSendButton();
        Stock.OnStockUpdate += RechargeSendButton;

        base.OpenWindow(id);
    }

    /// <summary>
    /// When stock is short the label is drawn at half alpha and its parent button is disabled.
    /// </summary>
    public void RechargeSendButton()
    {
        Dictionary<int, int> needItems = CheckNeedItem();
        bool canSend = Stock.instance.CheckMaterial(needItems, true);

        if (!canSend)
        {
            SendLabel.color = new Color(1f, 1f, 1f, 0.5f);
            SendLabel.transform.parent.GetComponent<Button>().interactable = false;
        }
        else
        {
            SendLabel.color = new Color(1f, 1f, 1f, 1f);
            SendLabel.transform.parent.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Builds the cost afresh from building data on each call; a duplicate required sid throws.
    /// </summary>
    private Dictionary<int, int> CheckNeedItem()
    {
        Dictionary<int, int> needItems = new Dictionary<int, int>();
        BuildingData.TWigwamData currentWigwam = DataUtility.buildingdata.TwigwamBySid(int.Parse(sIdWigwam));

        for (int i = 0; i < currentWigwam.requiredcount.Count; i++)
        {
            needItems.Add(currentWigwam.requiredsid[i], currentWigwam.requiredcount[i]);
        }
        return needItems;
    }

    /// <summary>
    /// The scale reset undoes an interrupted opening tween. Unsubscribing here matches the
    /// subscription made in OpenWindow.
    /// </summary>
    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        if (thisWigwamWindow.transform.localScale.x < 1)
        {
            thisWigwamWindow.transform.localScale = Vector3.one;
        }
        Stock.OnStockUpdate -= RechargeSendButton;
    }

    public void ProductPress()
    {
        Product(sIdWigwam);
        CloseWindow();
    }

    /// <summary>
    /// Spends the items only when stock covers them, starts production if the traveler component
    /// was found, and closes the window in either case.
    /// </summary>
    public void Product(string fId)
    {
        Dictionary<int, int> needItems = CheckNeedItem();
        bool canSend = Stock.instance.CheckMaterial(needItems, true);

        if (canSend)
        {
            StatData statAction = new StatData();
            statAction.StatType = StatisticType.Object;
            statAction.Controller = sIdWigwam;
            statAction.Action = "crafting";
            statAction.Sid = sIdWigwam;
            Stock.instance.TakeAll(needItems, statAction, true);
            if (wigwamt)
                wigwamt.StartProduction();
        }

        CloseWindow();
    }

    /// <summary>
    /// Needs wigwamt, because the reward list is keyed by its child techno sid.
    /// </summary>
    public void RewardsListOpen()
    {
        Hashtable contentParams = new Hashtable();
        contentParams.Add("Sid", sIdWigwam);
        contentParams.Add("TSid", wigwamt.GetChildTechnoSid());
        WindowManager.instance.AddWindowToQueue<WindowWigwamRewardListUI>(WindowPriority.OverOtherWindows, contentParams);
    }
}
