/*
 * The window keeps the distinct collection sids and an index into them; Show rebuilds every slot
 * for the collection at that index, and Next, Prev and Click move or change state and then call
 * Show. Materials and Rewards turn catalogue data into sid-to-count maps, used both for the slots
 * and for the stock exchange. Every slot is tracked in shown so Clear can destroy them on each
 * redraw and on close.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The collections, one at a time: its materials with how many the stock has, and its reward.
/// With one of each material the collection is exchanged for the reward.
/// </summary>
public class CollectionWindow : Window
{
    public TextMeshProUGUI titleLabel;
    /// <summary>A material slot: an Image for its icon and a text for its count.</summary>
    public GameObject itemPrefab;
    public Transform rewardsRoot;
    public GameObject exchangeButton;

    private List<int> collections = new List<int>();
    private int current;
    private readonly List<GameObject> shown = new List<GameObject>();

    /// <summary>
    /// Keys (optional): "collection" or "highlight", a collection's sid as text: the window opens
    /// on it. Otherwise it opens on the first collection.
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        // Collections_collections holds one entry per material, so a sid repeats; Distinct keeps
        // each once, in order of first appearance.
        collections = StorageManager.storagelist.collections_collections.Distinct().ToList();
        current = 0;
        if (contentParams != null)
        {
            // When both keys are given, "collection" wins; a value that is not text is ignored,
            // and the window stays on the first collection.
            string wanted = (contentParams["collection"] ?? contentParams["highlight"]) as string;
            int sid;
            if (wanted != null && int.TryParse(wanted, out sid) && collections.Contains(sid))
                current = collections.IndexOf(sid);
        }
        Show();
    }

    public void Next()
    {
        if (collections.Count == 0)
            return;
        current = (current + 1) % collections.Count;
        Show();
    }

    public void Prev()
    {
        if (collections.Count == 0)
            return;
        // Count is added before subtracting so the operand stays non-negative: with 3 collections
        // and current 0, (0 + 3 - 1) % 3 gives 2, the last one.
        current = (current + collections.Count - 1) % collections.Count;
        Show();
    }

    /// <summary>
    /// Exchange: one of each material is taken and the reward added.
    /// </summary>
    public override void Click()
    {
        if (collections.Count == 0)
            return;
        int collection = collections[current];
        Dictionary<int, int> need = Materials(collection);
        // Rewards are added only when the check and the taking both succeed.
        if (!Stock.instance.CheckMaterial(need))
            return;
        StatData statData = new StatData { StatType = StatisticType.Action, Controller = "Collection", Action = collection.ToString() };
        if (!Stock.instance.TakeAll(need, statData))
            return;
        Stock.instance.AddAll(Rewards(collection));
        // Redrawing refreshes the stock counts and hides the exchange button once the materials
        // are spent.
        Show();
    }

    private void Show()
    {
        Clear();
        if (collections.Count == 0)
            return;
        int collection = collections[current];
        titleLabel.text = StorageManager.GetSidTitle(collection);
        foreach (KeyValuePair<int, int> pair in Materials(collection))
            AddSlot(grid.transform, pair.Key, Stock.instance.GetMaterialCount(pair.Key).ToString());
        foreach (KeyValuePair<int, int> pair in Rewards(collection))
            AddSlot(rewardsRoot, pair.Key, pair.Value.ToString());
        // The button shows only while the stock holds one of each material.
        exchangeButton.SetActive(Stock.instance.CheckMaterial(Materials(collection)));
    }

    private void AddSlot(Transform parent, int sid, string count)
    {
        GameObject item = Instantiate(itemPrefab, parent);
        item.transform.localScale = Vector3.one;
        item.GetComponent<Image>().sprite = SpriteManager.instance.GetSprite(sid);
        item.GetComponentInChildren<TextMeshProUGUI>().text = count;
        shown.Add(item);
    }

    private static Dictionary<int, int> Materials(int collection)
    {
        Dictionary<int, int> need = new Dictionary<int, int>();
        foreach (int material in CollectionManager.instance.GetCollectionSid(collection))
            need[material] = 1;
        return need;
    }

    private static Dictionary<int, int> Rewards(int collection)
    {
        Dictionary<int, int> rewards = new Dictionary<int, int>();
        StorageList.CollectionData data = StorageManager.storagelist.GetCollection(collection);
        if (data != null)
        {
            // Rewardsid and rewardcount are paired by index; a repeated reward sid keeps its last
            // count.
            for (int i = 0; i < data.rewardsid.Count; i++)
                rewards[data.rewardsid[i]] = data.rewardcount[i];
        }
        return rewards;
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        Clear();
    }

    private void Clear()
    {
        foreach (GameObject item in shown)
        {
            if (item != null)
                Destroy(item);
        }
        // Emptying the list keeps the next Clear from destroying these objects again.
        shown.Clear();
    }
}
