/*
 * Shows a plant as a pickable entry. It reuses ProductItem's icon, count and lock display, and
 * builds a CraftData so its cost can be read like a recipe through GetCraft. Picking it closes the
 * field window and hands the plant to the drag hand on the picked tile.
 */
using UnityEngine;

public class PlantItemUI : ProductItem
{
	[SerializeField] private StorageList.PlantData plant;
	
	public StorageList.PlantData GetPlant()
	{
		return plant;
	}
	
	public void Initialization(StorageList.PlantData _plant)
	{
		plant = _plant;
		// Needs at least one entry in outsid and outcount. When sid is 536, the icon uses the
		// plant's own sid instead of its first output.
		base.Initialization(plant.level, plant.sid == 536 ? plant.sid : plant.outsid[0], plant.outcount[0]);
		craft = new CraftingData.CraftData();
		craft.time = plant.leveltime;
		// The cost is the plant's coin price plus one energy.
		craft.itemsids = new System.Collections.Generic.List<int>{Sid.Coin};
		craft.itemcount = new System.Collections.Generic.List<int>{StorageManager.GetSid(_plant.sid).price};
		craft.itemsids.Add(Sid.Energy);
		craft.itemcount.Add(1);
		craft.outsid = plant.sid;
	}

	public override void Highlight(bool flag = true)
	{
		Arrow.SetActive(flag);
		
		if (flag == true)
		{
			RectTransform rectTransform = gameObject.GetComponentInParent<ProductFieldWindow>().GetContent.GetComponent<RectTransform>();
            // For example, a content width of 800 and a parent x of 250 put the content at x 150.
            rectTransform.anchoredPosition = new Vector2(rectTransform.sizeDelta.x/2  - gameObject.transform.parent.GetComponent<RectTransform>().anchoredPosition.x, rectTransform.anchoredPosition.y);
            UnityEngine.UI.HorizontalLayoutGroup horizontalLayoutgroup = gameObject.transform.GetComponentInParent<UnityEngine.UI.HorizontalLayoutGroup>();
            if (horizontalLayoutgroup != null)
            {
                horizontalLayoutgroup.enabled = true;
            }
		}
	}
	
	public override void AddSurrogate()
	{
		WindowManager.instance.GetWindow<ProductFieldWindow>().CloseWindow(false);
        FieldTile tile = RaycastThrow.Instance.pickedUnit.GetComponentInChildren<FieldTile>();
        tile.CreateHand(tile, plant.sid);
        Hand.instance.MouseDown();
	}
}
