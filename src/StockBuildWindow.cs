/*
 * Confirms placing one stored item on the map. Initialization shows the item's icon, count, title
 * and description; Confirm closes the window and loads the unit prefab, and CreateUnit then
 * duplicates the unit at the grid cell under the raycast and hands it to replace mode. Cancel
 * returns to the stock list.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StockBuildWindow : Window
{
    public Image ItemIcon;
    public TextMeshProUGUI itemCountLabel;
    public TextMeshProUGUI itemNameLabel;
    public TextMeshProUGUI DiscriptionTitleLabel;
    public TextMeshProUGUI ConfirmButtonTitle;
    
    [SerializeField] GameObject _window;

	private int _itemSid;

    public void Initialization (int sid, int count)
    {
	    _itemSid = sid;
        itemCountLabel.text = "x" + count.ToString();
	    
	    ItemIcon.sprite = SpriteManager.instance.GetSprite(sid.ToString());

	    itemNameLabel.text = StorageManager.GetSidTitle(sid);

		DiscriptionTitleLabel.text = Lang.localeDictionary["storage:" + sid.ToString() + ":description"];
	    
	    ConfirmButtonTitle.text = Lang.localeDictionary["flash:1504181772403"];
    }

    void OnSetUnit()
    {
	    // CreateUnit is passed as the callback, so placement waits until the prefab has loaded.
	    PrefabsManager.instance.TryLoadUnit(_itemSid.ToString(), CreateUnit);
    }

    void CreateUnit()
    {
      	    Vector2Int position = RaycastSingle.GetPositionInGrid();
                int level = 1;

                // New units always start at level 1.
                GameObject un = DuplicateController.instance.DuplicateUnit(position, true, _itemSid.ToString(), _itemSid, level);
                var replace = un.GetComponentInChildren<Replace>();
                // Marks the copy as coming from the shop and as a fresh placement, then makes it
                // the active unit for replacement so the player can position it.
                replace.fromShop = true;
                replace.isStart = true;

                MonoSingleton<CameraScale>.Instance.cameraControl.CenterToGameObject(un);

                RaycastThrow.Instance.activeUnitForReplace = replace.gameObject;
    }
	
    public void Confirm()
    {
	    CloseWindow();
	    OnSetUnit();
    }

    public void Cancel()
    {
	    // Queues the stock window before closing so the player returns to the list.
	    WindowManager.instance.AddWindowToQueue<StockWindow>(WindowPriority.Normal);
	    CloseWindow();
    }
    
    public override void OpenWindow(int id = 0, Hashtable contentParams=null)
    {
	    
	    base.OpenWindow(id);
	    Initialization((int)contentParams["sid"], (int)contentParams["count"]);

	    iTween.ScaleFrom(_window, iTween.Hash(
		    "scale", Vector3.zero,
		    "time", 0.3f
	    ));
    }
}
