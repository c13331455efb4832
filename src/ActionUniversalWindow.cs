using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// What an action on the picked unit costs, such as opening one of its views: "require" (sid to
/// count), "description" and "paramString", the command handed to the unit's Action once paid.
/// Each requirement shows have/need; with everything in stock the materials are taken and the
/// action runs, otherwise the first missing material is offered for purchase.
/// </summary>
public class ActionUniversalWindow : Window
{
    [SerializeField] private GameObject requireItemPrefab;
    [SerializeField] private UILabel descriptionLabel;

    private readonly Dictionary<int, int> require = new Dictionary<int, int>();
    private string paramString;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        ClearObjects();
        descriptionLabel.text = contentParams["description"].ToString();
        paramString = contentParams["paramString"].ToString();

        require.Clear();
        JsonData req = (JsonData)contentParams["require"];
        foreach (string sid in req.Keys)
        {
            int count = int.Parse(req[sid].ToString());
            require.Add(int.Parse(sid), count);
            GameObject item = NGUITools.AddChild(grid, requireItemPrefab);
            item.GetComponentInChildren<UI2DSprite>().sprite2D = SpriteManager.instance.GetSprite(sid);
            item.GetComponentInChildren<UILabel>().text = Stock.instance.GetMaterialCount(int.Parse(sid)) + "/" + count;
            objectsToClear.Add(item);
        }
        grid.GetComponent<UIGrid>().Reposition();
    }

    public void Confirm()
    {
        SoundManager.Instance.PlaySingle("Click");
        foreach (KeyValuePair<int, int> need in require)
        {
            if (Stock.instance.GetMaterialCount(need.Key) < need.Value)
            {
                CloseWindow();
                WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(need.Key);
                return;
            }
        }
        Unit unit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
        if (Stock.instance.TakeAll(require))
        {
            unit.SendMessage("Action", paramString); // the unit's own Action, or its Changeable's
        }
        CloseWindow();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
    }
}
