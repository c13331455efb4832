/*
 * Shows a single shared tooltip listing what a craft needs. PutLootWindow creates the window from
 * a prefab on first use and reuses it afterwards. It places the window beside the parent on the
 * side given by the direction, fills one row per ingredient and plays a scale-in tween. HideWindow
 * empties the rows and deactivates the window, while Update keeps it 30 units above the Caller for
 * as long as it is active.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootWindow : MonoBehaviour
{
    /// <summary>
    /// The one shared instance; every static method works on it, and HideWindowDelay expects it to
    /// exist.
    /// </summary>
    public static LootWindow lootwindow;

    public GameObject           Item;
    public GameObject           GridRoot;
    public GameObject           Caller;
    public TextMeshProUGUI      Title;
    public TextMeshProUGUI      Time;
    /// <summary>
    /// Offset chosen for the requested side, applied as anchoredPosition at the end of
    /// PutLootWindow.
    /// </summary>
    public Vector2              windowPos;

    public List<GameObject> ListItem = new List<GameObject>();
    
    public static GameObject PutLootWindow(RectTransform parent, GameObject _Caller, GameObject lootWindowprefab, ArrowUITip.Direction dir, CraftingData.CraftData craftdata)
    {
        if (lootwindow == null)
        {
            GameObject win_obj = Instantiate(lootWindowprefab, parent);
            lootwindow = win_obj.GetComponent<LootWindow>();
        }
        else
        {
            lootwindow.gameObject.SetActive(true);
        }

        Vector2 pivot = Vector2.zero;

        // The pivot sits on the edge facing the parent, so the window extends away from it. For
        // example, Left with a 200-wide parent gives windowPos (-130, 0) and pivot (1, 0.5),
        // placing the window's right-middle point there. Any other value keeps windowPos from the
        // last call and pivot (0, 0).
        switch (dir)
        {
            case ArrowUITip.Direction.Left:
                lootwindow.windowPos = new Vector2(-(parent.rect.width / 2) - 30, 0);
                pivot = new Vector2(1f, 0.5f);
                break;

            case ArrowUITip.Direction.Top:
                lootwindow.windowPos = new Vector2(0, (parent.rect.height / 2));
                pivot = new Vector2(0.5f, 0);
                break;

            case ArrowUITip.Direction.Right:
                lootwindow.windowPos = new Vector2((parent.rect.width / 2), 0);
                pivot = new Vector2(0, 0.5f);
                break;

            case ArrowUITip.Direction.Bottom:
                pivot = new Vector2(0.5f, 1);
                lootwindow.windowPos = new Vector2(0, -(parent.rect.height / 2));
                break;
        }


        lootwindow.Caller = _Caller;
        lootwindow.Title.text = StorageManager.GetSidTitle(craftdata.outsid);
        lootwindow.Time.text = TimeConverter.timeToCuts(craftdata.time);
        // Reparented on every call, because a reused instance may still sit under the previous
        // parent.
        lootwindow.gameObject.transform.parent = parent;

        //clear
        if (lootwindow.ListItem != null)
        {
            // DestroyImmediate removes old rows at once, before the new ones are added to the same
            // grid.
            for (int i = 0; i < lootwindow.ListItem.Count; i++)
            {
                DestroyImmediate(lootwindow.ListItem[i]);
            }
        }
        lootwindow.ListItem.Clear();
        // Loops over itemcount and reads itemsids at the same index, so itemsids must be at least
        // as long.
        for (int i = 0; i < craftdata.itemcount.Count; i++)
        {
            GameObject go = Instantiate(lootwindow.Item, lootwindow.GridRoot.transform);

            // Currency shows only the required amount; other items show owned over required, e.g.
            // 3 in stock and 5 needed gives "3/5".
            if (Stock.IsCurrency(craftdata.itemsids[i]))
            {
                go.GetComponentInChildren<TextMeshProUGUI>().text = craftdata.itemcount[i].ToString();
            }
            else
            {
                go.GetComponentInChildren<TextMeshProUGUI>().text = Stock.instance.GetMaterialCount(craftdata.itemsids[i]).ToString() + "/" + craftdata.itemcount[i].ToString();
            }

            go.GetComponentInChildren<Image>().sprite = SpriteManager.instance.GetSprite(craftdata.itemsids[i]);
    
            lootwindow.ListItem.Add(go);
            go.transform.localScale = Vector3.one;
        }

        lootwindow.gameObject.transform.localScale = Vector3.one;

        RectTransform rect = lootwindow.gameObject.GetComponent<RectTransform>();
        rect.pivot = pivot;
        rect.rotation = Quaternion.identity;
        rect.anchoredPosition = lootwindow.windowPos;

        // Reset first so the scale-in plays from its start even if an earlier tween was midway.
        lootwindow.GetComponent<TweenScale>().ResetToBeginning();
        lootwindow.GetComponent<TweenScale>().Play();

        return lootwindow.gameObject;
    }

    public static void HideWindowDelay(float delay)
    {
        // Plays the scale tween backwards from its end; the window is not deactivated here.
        lootwindow.GetComponent<TweenScale>().ResetToEnding();
        lootwindow.GetComponent<TweenScale>().PlayReverse();
    }

    public static void HideWindow()
    {
        if (lootwindow != null)
        {
            //clear
            if (lootwindow.ListItem != null)
            {
                for (int i = 0; i < lootwindow.ListItem.Count; i++)
                {
                    DestroyImmediate(lootwindow.ListItem[i]);
                }
            }
            lootwindow.ListItem.Clear();
            // The instance is kept inactive for the next PutLootWindow call.
            lootwindow.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // Runs each frame while active and needs Caller set, which PutLootWindow does before
        // returning; this world position replaces the anchoredPosition set there.
        gameObject.GetComponent<RectTransform>().position = Caller.GetComponent<RectTransform>().position + new Vector3(0, 30, 0);
    }
}
