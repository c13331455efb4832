/*
 * Lists the materials needed to unlock a map zone and, once the stock covers them, spends them and
 * opens the zone. OpenWindow parses "zoneSid" from contentParams and hands it to Initialization.
 * Initialization builds the need dictionary and one construction item per requirement, then
 * subscribes UpdateButtons to Stock.OnStockUpdate so the open button shows or hides as stock
 * changes. Click checks the stock again, takes the materials, opens the zone on the current
 * island, closes the window and reports a quest action. CloseWindow removes that subscription and
 * clears the spawned items.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OpenZoneWindow : Window
{
    public GameObject OpenWindowObj;
    public GameObject openButton;
    public Image openButtonSprite;
    public Image backSprite;
    public bool enoughToOpen = false;

    public GameObject constructionItem;
    public TextMeshProUGUI titleLabel;
    public TextMeshProUGUI descriptionLabel;
    public TextMeshProUGUI openButtonLabel;
    private int zoneSid;
    /// <summary>
    /// Maps each required sid to its count. It is null until Initialization fills it, and
    /// UpdateButtons and Click pass it whole to CheckMaterial and TakeAll.
    /// </summary>
    private Dictionary<int, int> need = null;
    
    public void Initialization(int zoneSid)
    {
        this.zoneSid = zoneSid;
        
        // Each call adds one more subscription and CloseWindow removes one, so every
        // Initialization must be matched by a CloseWindow.
        Stock.OnStockUpdate += UpdateButtons;
        
        StorageList.ZoneData zoneData = StorageManager.storagelist.GetZone(zoneSid);
        titleLabel.text = Locale.__e("flash:1382952380333");
        
        need = new Dictionary<int, int>();
        for (int i = 0; i < zoneData.requiredsid.Count; i++)
        {
            int sid = zoneData.requiredsid[i];
            int count = zoneData.requiredcount[i];
            
            // Requirements whose sid type is "zones" are left out of both the display and need, so
            // they are neither checked nor taken here.
            if (StorageManager.GetSidType(sid).Equals("zones"))
                continue;
            
            // Dictionary.Add throws if requiredsid lists the same sid twice.
            need.Add(sid, count);
            
            GameObject currItem = NGUITools.AddChild(grid, constructionItem);
            
            string progress;
            string countInStock = Stock.instance.GetMaterialCount(sid).ToString();
            // Currencies show only the required amount, while other materials show stock over
            // need, so 3 in stock against 5 needed reads "3/5".
            if (Stock.IsCurrency(sid)) progress = count.ToString();
            else progress = countInStock + "/" + count.ToString();
            
            bool isEnough = Stock.instance.CheckMaterial(sid, count);
            
            currItem.GetComponent<ConstructionItem>().Initialization(sid, progress, count, isEnough, 0, true, true);
            
            objectsToClear.Add(currItem);
        }
        
        UpdateButtons();
        
        TranslateLocales();
    }
    
    private void TranslateLocales()
    {
        descriptionLabel.text = Lang.localeDictionary["flash:1382952380234"];
        openButtonLabel.text = Lang.localeDictionary["flash:1382952379890"];
    }
    
    private void UpdateButtons()
    {
        // The button is shown first and hidden again only when the combined check over need fails.
        NGUITools.SetActive(openButton, true);
        
        enoughToOpen = Stock.instance.CheckMaterial(need, false);
        
        if (!enoughToOpen) NGUITools.SetActive(openButton, false);
    }
    
    public void Help(bool isTutorial)
    {
        Button[] b = GetComponentsInChildren<Button>();
        foreach (Button button in b)
        {
            button.enabled = !isTutorial;
        }
        // In the tutorial every child button is disabled except the open button, which is
        // re-enabled here.
        openButton.GetComponent<Button>().enabled = true;
        
        if (isTutorial)
        {
            if (openButton.GetComponent<TutorialButton>() == null)
                openButton.AddComponent<TutorialButton>();
            openButton.GetComponent<TutorialButton>().AddArrow(true, false);
            openButton.GetComponent<TutorialButton>().CheckButton();
            TutorialController.instance.AddTutorialClickToButton(openButton.GetComponent<Button>());
        }
    }

    public override void Click()
    {
        SoundManager.Instance.PlaySingle("Click");
        
        // Stock may have changed since the last UpdateButtons, so it is checked again before
        // taking.
        enoughToOpen = Stock.instance.CheckMaterial(need, false);
        
        if (enoughToOpen)
        {
            StatData statData = new StatData
            {
                StatType = StatisticType.Object,
                Controller = "zone",
                Action = "open",
                Sid = zoneSid.ToString()
            };
            Stock.instance.TakeAll(need, statData, false);
        }
        else
            return;
        
        WorldManager.instance.currentIsland.OpenIslandZone(zoneSid.ToString(), true);
        CloseWindow(false);
        
        QuestManager.instance.CheckAction("world", "zone", zoneSid.ToString(), 0.5f);
    }
    
    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id, null);
        string s = contentParams["zoneSid"] as string;
        Initialization(int.Parse(s));
        
        iTween.ScaleFrom(OpenWindowObj, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
        
        Help(UserController.instance.isTutorial);
    }
    
    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        
        // If the window closes before the 0.5 s scale-in finishes, the scale is snapped back to
        // one for the next opening.
        if (OpenWindowObj.transform.localScale.x < 1f)
            OpenWindowObj.transform.localScale = Vector3.one;
        
        Stock.OnStockUpdate -= UpdateButtons;
        
        ClearObjects();
    }
}
