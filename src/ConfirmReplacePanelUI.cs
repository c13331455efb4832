using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The buttons shown while a unit is picked up to be moved: put it down here, or put it into the
/// stock. SelectButtonStock points the player at the stock button (a help step) until it is used.
/// </summary>
public class ConfirmReplacePanelUI : MonoBehaviour
{
    public static ConfirmReplacePanelUI Instance { get; private set; }

    [SerializeField] private Button confirmButton;
    [SerializeField] private Button stockButton;
    [SerializeField] private GameObject stockHighlight;

    void Awake()
    {
        Instance = this;
        confirmButton.onClick.AddListener(Confirm);
        stockButton.onClick.AddListener(PutToStock);
    }

    public void SelectButtonStock()
    {
        stockHighlight.SetActive(true);
    }

    public void Confirm()
    {
        GameObject active = RaycastThrow.Instance.activeUnitForReplace;
        if (active != null)
        {
            active.GetComponent<Replace>().PlacetoIsland();
        }
    }

    /// <summary>
    /// The picked unit leaves the world and one of it goes into the stock.
    /// </summary>
    public void PutToStock()
    {
        stockHighlight.SetActive(false);
        GameObject active = RaycastThrow.Instance.activeUnitForReplace;
        if (active == null)
        {
            return;
        }
        Unit unit = active.GetComponent<Unit>();
        Stock.instance.Add(int.Parse(unit.sid), 1);
        QuestManager.instance.CheckAction(unit.type, "put", unit.sid);
        active.GetComponent<Replace>().DeleteUnit(true);
    }
}
