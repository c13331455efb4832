using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// The trade shop: other players' orders ("orders": user id to order, each with photo, aka, level
/// and up to three item slots), one TradeshopOrderItem row each, where the player sells them
/// materials for coins. The title is the picked trade shop's name.
/// </summary>
public class TradeshopWindow : Window
{
    [SerializeField] private GameObject orderItemPrefab;
    [SerializeField] private UILabel titleLabel;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        ClearObjects();
        titleLabel.text = StorageManager.GetSidTitle(int.Parse(RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().sid));
        JsonData orders = (JsonData)contentParams["orders"];
        foreach (string userId in orders.Keys)
        {
            GameObject row = NGUITools.AddChild(grid, orderItemPrefab);
            objectsToClear.Add(row);
            row.GetComponent<TradeshopOrderItem>().Initialization(userId, orders[userId]);
        }
        grid.GetComponent<UIGrid>().Reposition();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
    }
}
