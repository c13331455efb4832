using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// The picked tower (Floors): its floor out of the tower's floors and the friends' kicks gathered
/// against the floor's need (storage tower[floor].c). With enough kicks the next floor is built;
/// otherwise the missing kicks can be bought for gems. Both go through the tower's server requests.
/// </summary>
public class FloorsWindow : Window
{
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UILabel floorLabel;
    [SerializeField] private UILabel kicksLabel;
    [SerializeField] private UILabel buyPriceLabel;
    [SerializeField] private GameObject buildButton;
    [SerializeField] private GameObject buyKicksButton;

    private Floors unit;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        unit = RaycastThrow.Instance.pickedUnit.GetComponent<Floors>();
        Refresh();
    }

    private void Refresh()
    {
        JsonData tower = GameData.instance.jsonData["storage"][unit.sid]["tower"];
        int floor = unit.unitLevel - unit.openProductLevel;
        titleLabel.text = StorageManager.GetSidTitle(int.Parse(unit.sid));
        floorLabel.text = (floor + 1) + "/" + (tower.Count + 1);

        bool topFloor = floor >= tower.Count;
        unit.needKicks = topFloor ? 0 : int.Parse(tower[floor]["c"].ToString());
        unit.RefreshKicks();
        kicksLabel.text = Mathf.Min(unit.capacity, unit.needKicks) + "/" + unit.needKicks;
        buyPriceLabel.text = Mathf.Max(unit.kicksLeft, 0).ToString();

        NGUITools.SetActive(buildButton, !topFloor && unit.kicksLeft <= 0);
        NGUITools.SetActive(buyKicksButton, !topFloor && unit.kicksLeft > 0);
    }

    public void BuyKicks()
    {
        SoundManager.Instance.PlaySingle("Click");
        StartCoroutine(BuyKicksAndRefresh());
    }

    private IEnumerator BuyKicksAndRefresh()
    {
        yield return StartCoroutine(unit.helper.BuyKicksCoro());
        Refresh();
    }

    public void Build()
    {
        SoundManager.Instance.PlaySingle("Click");
        CloseWindow();
        unit.StartCoroutine(unit.helper.BuildCoro());
    }
}
