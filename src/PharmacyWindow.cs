/*
 * Shows the order queue of the Pharmacy unit picked in the world and animates the queue moving up
 * when a cell is removed. OpenWindow reads the unit's sid, sets the background, the mirrored or
 * plain sprite and the title, then calls Initialization. Initialization destroys the old cells and
 * builds three new ones from the unit's formulaId pairs. AddNewItem takes the cell being removed,
 * appends a fourth cell, tells the unit which index left, and tweens the later cells forward. Help
 * places tutorial arrows chosen by an optional "helpsid" parameter.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PharmacyWindow : Window
{
    [SerializeField] private GameObject pharmacyItem;
    /// <summary>
    /// Slots 0–2 hold the visible cells, and slot 3 holds the newly added cell during AddNewItem.
    /// </summary>
    [SerializeField] private GameObject[] queryFish = new GameObject[4];
    [SerializeField] private int[] DrugSids;
    [SerializeField] private GameObject buyedItem;
    [SerializeField] private Image BackGroundSprite;
    [SerializeField] private TextMeshProUGUI Title;
    [SerializeField] private Image PharmSprite;
    private Pharmacy pickedUnit;
    private int helpsid;
    private string spriteSid;
    public string PharmacySid => spriteSid;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, null);
        BackGroundSprite.sprite =
            Resources.Load<Sprite>("BigSprites/Deep/BackGround/Deep_bg2");
        spriteSid = RaycastThrow.Instance.pickedUnit.GetComponent<Pharmacy>().sid;

        PharmSprite.sprite = SpriteManager.instance.GetSprite(spriteSid);
        PharmSprite.preserveAspect = true;
        // Every sid except 707 is mirrored horizontally.
        if (int.Parse(spriteSid) != 707)
            PharmSprite.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);

        else
            PharmSprite.GetComponent<RectTransform>().localScale = Vector3.one;

        Initialization();
        Title.text = Lang.localeDictionary["storage:" + spriteSid + ":title"];

        if (contentParams != null)
            if (contentParams.ContainsKey("helpsid"))
            {
                // If parsing fails, helpsid is left at 0, which Help treats as an instruction to
                // mark all three cells.
                int.TryParse(contentParams["helpsid"].ToString(), out helpsid);
                Help();
            }
    }

    protected override void Initialization()
    {
        BackGroundSprite.SetNativeSize();
        // The layout group arranges freshly built cells; AddNewItem turns it off so the tweens
        // control their positions.
        grid.GetComponent<HorizontalLayoutGroup>().enabled = true;
        pickedUnit = RaycastThrow.Instance.pickedUnit.GetComponent<Pharmacy>();
        // The unit's first sprite renderer, when present, replaces the SpriteManager sprite and
        // also supplies its material.
        if (pickedUnit.GetUnitRenderer() != null && pickedUnit.GetUnitRenderer().GetSpriteRenderer() != null)
        {
            PharmSprite.sprite = pickedUnit.GetUnitRenderer().GetSpriteRenderer()[0].sprite;
            PharmSprite.material = pickedUnit.GetUnitRenderer().GetSpriteRenderer()[0].material;
        }

        if (queryFish.Length > 0)
            foreach (var VARIABLE in queryFish)
                Destroy(VARIABLE);

        for (int i = 0; i < 3; i++) CreateFish(i);
    }

    public void CreateFish(int i)
    {
        // formulaId is a flat list of sid/count pairs, so for cell 1 entries 2 and 3 are read. A
        // non-numeric entry makes int.Parse throw.
        int formulaSid1 = int.Parse(pickedUnit.formulaId[i * 2]);
        int formulaCount = int.Parse(pickedUnit.formulaId[i * 2 + 1]);
        GameObject FishCell = Instantiate(pharmacyItem, grid.transform);
        FishCell.transform.localScale = Vector3.one;
        FishCell.GetComponent<PharmacyItem>().CreatCustomer(formulaSid1, formulaCount, this);
        // Cells are spaced 180 units apart, so cell 2 sits at x 360 until a layout pass overrides
        // it.
        FishCell.transform.localPosition = new Vector3(i * 180, 0);
        queryFish[i] = FishCell;
    }

    public void AddNewItem(GameObject gameobjecttodestroy)
    {
        pickedUnit.AddLast();
        // CreateFish(3) reads formulaId entries 6 and 7, so the unit's list must hold a fourth
        // pair once AddLast has run.
        CreateFish(3);
        
        int indexDestroyingObject = 0;
        
        grid.GetComponent<HorizontalLayoutGroup>().enabled = false;
        
        // Each cell j+1 is aimed at cell j's current position. If the removed object is not found
        // in slots 0–2, the index stays 0.
        for (int j = 0; j < 3; j++)
        {
            queryFish[j + 1].GetComponent<TweenPositionUI>().to = queryFish[j].GetComponent<RectTransform>().anchoredPosition;
            if (queryFish[j] == gameobjecttodestroy) indexDestroyingObject = j;
        }
        
        pickedUnit.MoveQuery(indexDestroyingObject);
        
        Destroy(queryFish[indexDestroyingObject]);
        
        // Removing index 1 leaves the slots as [0, old 2, new], and only the shifted cells tween
        // forward. Slot 3 still points at the same object as slot 2 afterwards.
        for (int i = indexDestroyingObject; i < 3; i++)
        {
            queryFish[i] = queryFish[i + 1];
            queryFish[i].GetComponent<TweenPositionUI>().SetStartToCurrentValue();
            queryFish[i].GetComponent<TweenPositionUI>().ResetToBeginning();
            queryFish[i].GetComponent<TweenPositionUI>().PlayForward();
        }
    }

    private void Help()
    {
        // With helpsid 0 or equal to the unit's sid, all three cells get arrows. Otherwise only
        // the first cell whose Drug_Sid matches gets one, and the loop stops there.
        for (int i = 0; i < 3; i++)
            if (helpsid == 0 || helpsid == int.Parse(pickedUnit.sid))
            {
                UITip uiTip = UITip.PutTipNewUI(queryFish[i].GetComponent<RectTransform>(),
                    PrefabsManager.instance.UIArrowNew, ArrowUITip.Direction.Top, string.Empty);
                objectsToClear.Add(uiTip.gameObject);
            }
            else if (helpsid == queryFish[i].GetComponent<PharmacyItem>().Drug_Sid)
            {
                UITip uiTip = UITip.PutTipNewUI(queryFish[i].GetComponent<RectTransform>(),
                    PrefabsManager.instance.UIArrowNew, ArrowUITip.Direction.Top, string.Empty);
                objectsToClear.Add(uiTip.gameObject);
                break;
            }
    }
}
