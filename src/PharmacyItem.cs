/*
 * One pharmacy customer row: a fish asking for a drug at a fixed price of 300 coins. The owning
 * PharmacyWindow calls CreatCustomer to fill the row and store itself as parent. FishBuyDrugs then
 * either sells the drug, which takes one unit from Stock, adds the coins, reports a quest action
 * and hands the row back through parent.AddNewItem, or opens the item help when the drug is
 * missing.
 */
using UnityEngine;

public class PharmacyItem : MonoBehaviour
{
    [SerializeField]
    GameObject Fish, FishOrder;
    [SerializeField]
    UnityEngine.UI.Image Drugsprite;
    [SerializeField]
    TMPro.TextMeshProUGUI drugCount;
    [SerializeField]
    Sprite[] FishSprites;

    [SerializeField]
    UIDragDropItem orderdrag;
    [SerializeField]
    SpringPosition spring;
    [SerializeField]
    ParticleSystem ps;

    bool isCalm = false;
    [SerializeField]
    GameObject findbutton;
    [SerializeField]
    GameObject PriceLabel;

    PharmacyWindow parent;

    [SerializeField]
    TMPro.TextMeshProUGUI DrugPriceLabel;

    int DrugSid = 0;
    int price = 300;
    string pharmacySid;

    public int Drug_Sid
    {
        get
        {
            return DrugSid;
        }
    }

    public void EndOfAnimation()
    {
        parent.AddNewItem(this.gameObject);
    }


    /// <summary>
    /// sid_fish indexes FishSprites directly, so it must be within that array's bounds. parent is
    /// assigned only at the end, and EndOfAnimation needs it, so this must run before any sale.
    /// </summary>
    public void CreatCustomer(int sid_drug, int sid_fish, PharmacyWindow _parent)
    {
        DrugSid = sid_drug;
        DrugPriceLabel.text = price.ToString();
        pharmacySid = _parent.PharmacySid;
        Drugsprite.sprite = SpriteManager.instance.GetSprite(sid_drug.ToString());
        Fish.GetComponent<UnityEngine.UI.Image>().sprite = FishSprites[sid_fish];

        // When the drug is in stock, its count is written but hidden along with the find button.
        // When it is missing, the row shows "0" and the find button.
        if (Stock.instance.CheckMaterial(sid_drug))
        {
            drugCount.text = Stock.instance.GetMaterialCount(sid_drug).ToString();
            drugCount.gameObject.SetActive(false);
            findbutton.SetActive(false);
        }
        else
        {
            drugCount.gameObject.SetActive(true);
            findbutton.SetActive(true);
            drugCount.text = "0";
        }

        parent = _parent;
    }

    public void Help()
    {
        Helper.ItemDoubleHelp(DrugSid);
    }

    public void FishBuyDrugs()
    {
        if (Stock.instance.CheckMaterial(DrugSid))
        {// продажа товара

            // The sale first removes one drug and reports a pharmacy "sell" action for this
            // pharmacy. It then spawns the coin effect at the fish and credits the 300 coins in
            // Stock, which is separate from the visual effect.
            Stock.instance.RemoveFromStock(DrugSid, 1);
            QuestManager.instance.CheckAction("pharmacy", "sell", pharmacySid, 0f, 1);
            UITreasure item = UITreasure.CreateSpawner(Fish.transform.position);
            item.GenerateTreasure<UIDropItem>(Sid.Coin, price);

            Stock.instance.Add(Sid.Coin, price);

            // After the sale, the row is passed back to the parent window through AddNewItem.
            EndOfAnimation();
        }
        else
        {// доставать ингридиенты
            Helper.ItemDoubleHelp(DrugSid);
        }
    }
    public bool CheckDrugMaterial()
    {
        return Stock.instance.CheckMaterial(DrugSid);
    }
}
