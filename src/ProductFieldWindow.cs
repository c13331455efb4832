using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A field's window: a tile for each plant that can be sown (locked below the plant's level).
/// Taking a tile closes the window and gives the picked field a hand with that plant.
/// </summary>
public class ProductFieldWindow : Window
{
    /// <summary>
    /// The plant sids a field accepts, as LoadRecipes last read them from the storage catalogue.
    /// </summary>
    public static List<int> recipes = new List<int>();

    /// <summary>The scroll content that holds the plant tiles.</summary>
    public GameObject content;
    /// <summary>A plant tile, with a PlantItemUI.</summary>
    public GameObject plantItemPrefab;

    private readonly List<PlantItemUI> items = new List<PlantItemUI>();

    public GameObject GetContent
    {
        get { return content; }
    }

    public static void LoadRecipes()
    {
        recipes = new List<int>(StorageManager.storagelist.GetAllPlantSids());
    }

    /// <summary>
    /// Keys: "helpsid" (optional, a plant or its product the player looks for: that tile is
    /// highlighted).
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        int helpSid = contentParams != null && contentParams.ContainsKey("helpsid") ? (int)contentParams["helpsid"] : 0;

        ClearItems();
        LoadRecipes();
        foreach (int sid in recipes)
        {
            StorageList.PlantData plant = StorageManager.storagelist.PlantBySid(sid);
            GameObject item = Instantiate(plantItemPrefab, content.transform);
            item.transform.localScale = Vector3.one;
            PlantItemUI plantItem = item.GetComponent<PlantItemUI>();
            plantItem.Initialization(plant);
            items.Add(plantItem);
        }

        if (helpSid != 0)
        {
            foreach (PlantItemUI item in items)
            {
                StorageList.PlantData plant = item.GetPlant();
                if (plant.sid == helpSid || plant.outsid.Contains(helpSid))
                {
                    item.Highlight(true);
                    break;
                }
            }
        }
        windowLoadFullyEvent();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearItems();
    }

    private void ClearItems()
    {
        foreach (PlantItemUI item in items)
        {
            if (item != null)
                Destroy(item.gameObject);
        }
        items.Clear();
    }
}
