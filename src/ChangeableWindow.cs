using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// The views of the picked Changeable unit ("unitSid"), one ChangeableItem each (storage
/// form.req). A view whose flag in formulaId[0] is '0' is locked: choosing it shows what opening it
/// costs; an open one is shown on the unit.
/// </summary>
public class ChangeableWindow : Window
{
    [SerializeField] private GameObject changeableItem;
    [SerializeField] private UILabel titleLabel;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, null);
        ClearObjects();
        string sid = contentParams["unitSid"] as string;
        titleLabel.text = StorageManager.GetSidTitle(int.Parse(sid));

        Unit unit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
        string flags = unit.formulaId[0];
        JsonData formReq = GameData.instance.jsonData["storage"][sid]["form"]["req"];
        for (int i = 0; i < formReq.Count; i++)
        {
            GameObject item = NGUITools.AddChild(grid, changeableItem);
            objectsToClear.Add(item);
            bool locked = i < flags.Length && flags[i] == '0';
            item.GetComponent<ChangeableItem>().Initialization(sid, i, locked, formReq[i]["v"].ToString());
        }
        grid.GetComponent<UIGrid>().Reposition();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
    }
}
