using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// What the picked MegaField can grow: every recipe of the storage (an entry with "price",
/// "duration" and "outs") whose outputs are plants, one row each with the plant, its growing time
/// and its coin price. Choosing a row starts it on the field, which charges the price.
/// </summary>
public class MegaFieldWindow : Window
{
    [SerializeField] private GameObject recipeItemPrefab;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        ClearObjects();
        List<int> plants = StorageManager.storagelist.GetAllPlantSids();
        JsonData storage = GameData.instance.jsonData["storage"];
        foreach (string recipeId in storage.Keys)
        {
            JsonData recipe = storage[recipeId];
            if (!recipe.IsObject || !recipe.Keys.Contains("outs") || !recipe.Keys.Contains("price") || !recipe.Keys.Contains("duration"))
            {
                continue;
            }
            int plant = 0;
            foreach (string outSid in recipe["outs"].Keys)
            {
                plant = int.Parse(outSid);
                break;
            }
            if (!plants.Contains(plant))
            {
                continue;
            }
            AddRecipe(recipeId, plant, recipe);
        }
        grid.GetComponent<UIGrid>().Reposition();
    }

    private void AddRecipe(string recipeId, int plant, JsonData recipe)
    {
        GameObject item = NGUITools.AddChild(grid, recipeItemPrefab);
        objectsToClear.Add(item);
        item.GetComponentInChildren<UI2DSprite>().sprite2D = SpriteManager.instance.GetSprite(plant);
        UILabel[] labels = item.GetComponentsInChildren<UILabel>();
        labels[0].text = StorageManager.GetSidTitle(plant) + " " + TimeConverter.timeToString(int.Parse(recipe["duration"].ToString()));
        labels[1].text = recipe["price"].Keys.Contains("2") ? recipe["price"]["2"].ToString() : "0";
        EventDelegate.Add(item.GetComponent<UIButton>().onClick, () => Plant(recipeId));
    }

    private void Plant(string recipeId)
    {
        SoundManager.Instance.PlaySingle("Click");
        CloseWindow();
        RaycastThrow.Instance.pickedUnit.GetComponent<MegaField>().Action(recipeId);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
    }
}
