using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rolls rewards from the treasure tables (TreasureData) and shows rewards dropping in the world.
/// It only shows them: the callers put the rewards in the stock. Lives in the game scene; its
/// coroutines outlive the objects that start them.
/// </summary>
public class Treasures : MonoBehaviour
{
    public enum TreasureType
    {
        SIMPLE,
        FRIEND
    }

    public enum DropType
    {
        Coins,
        Crystals
    }

    const string FRIEND_ACTION = "friend";
    const string ADDITIONAL_ACTION = "additional";
    // Most icons one reward pair drops, and the icons per bank drop size.
    const int MAX_ICONS = 5;
    const int BANK_ICONS_PER_SIZE = 3;

    private static Treasures _instance;
    public static Treasures instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<Treasures>();
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Rolls the treasure: each entry gets its tries (tryint, at least 1), each paying its count
    /// with its probability in percent; rcount above 0 keeps only that many sids. A friend's
    /// treasure is the table's "friend" variant (the plain one when it has none); needAdditional
    /// adds a roll of its "additional" variant. An unknown treasure gives nothing.
    /// </summary>
    public Dictionary<int, int> Generate(string treasure, bool needAdditional = false, TreasureType type = TreasureType.SIMPLE)
    {
        TreasureData data = ScriptableObjectManager.Instance.GetData<TreasureData>();
        Dictionary<int, int> result = new Dictionary<int, int>();
        TreasureData.treasure_data table = null;
        if (type == TreasureType.FRIEND)
            table = data.GetTresure(treasure, FRIEND_ACTION);
        if (table == null)
            table = data.GetTresure(treasure);
        if (table == null)
        {
            Debug.LogError("No treasure " + treasure);
            return result;
        }
        Roll(table, result);
        if (needAdditional)
        {
            TreasureData.treasure_data additional = data.GetTresure(treasure, ADDITIONAL_ACTION);
            if (additional != null)
                Roll(additional, result);
        }
        return result;
    }

    static void Roll(TreasureData.treasure_data table, Dictionary<int, int> result)
    {
        int given = 0;
        for (int i = 0; i < table.sid.Count; i++)
        {
            if (table.rcount > 0 && given >= table.rcount)
                break;
            int tries = table.tryint != null && i < table.tryint.Count ? Mathf.Max(1, table.tryint[i]) : 1;
            int won = 0;
            for (int t = 0; t < tries; t++)
            {
                if (Random.Range(0, 100) < table.probability[i])
                    won += table.count[i];
            }
            if (won == 0)
                continue;
            int had;
            result.TryGetValue(table.sid[i], out had);
            result[table.sid[i]] = had + won;
            given++;
        }
    }

    /// <summary>
    /// Drops the rewards' icons at position, one at a time; they hop and fly to the top panel.
    /// single drops one icon a sid, otherwise one a counted unit up to MAX_ICONS.
    /// </summary>
    public IEnumerator InstantiateBonus(Dictionary<int, int> bonus, Vector3 position, bool single = false, float scale = 1f)
    {
        foreach (KeyValuePair<int, int> pair in new Dictionary<int, int>(bonus))
        {
            int icons = single ? 1 : Mathf.Clamp(pair.Value, 1, MAX_ICONS);
            for (int i = 0; i < icons; i++)
            {
                DropIcon(pair.Key, position, scale);
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// The bank's purchase drop: size times BANK_ICONS_PER_SIZE coin or gem icons (a DropType).
    /// </summary>
    public IEnumerator BankWindowDrop(int size, int iconType, Vector3 position)
    {
        int sid = (DropType)iconType == DropType.Coins ? Sid.Coin : Sid.Gem;
        for (int i = 0; i < size * BANK_ICONS_PER_SIZE; i++)
        {
            DropIcon(sid, position, 1f);
            yield return new WaitForSeconds(0.05f);
        }
    }

    void DropIcon(int sid, Vector3 position, float scale)
    {
        GameObject icon = Instantiate(PrefabsManager.instance.bonusItemResource, position, Quaternion.identity);
        BonusItemResource item = icon.GetComponent<BonusItemResource>();
        item.sid = sid;
        item.itemScale = Vector3.one * scale;
        icon.transform.localScale = item.itemScale;
    }

    /// <summary>
    /// The items fall onto target, e.g. an animal's food.
    /// </summary>
    public void GenerateFallingObjects(Dictionary<int, int> items, GameObject target)
    {
        GameObject falling = new GameObject("FallingProduct");
        falling.AddComponent<FallingProduct>().WriteSoloMessage(items, target);
    }
}
