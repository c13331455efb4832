/*
 * Inventory entry for one ship item. Start fills the sprite and count label from sid and count,
 * sizes the sprite to 86 by 86, and takes SortOrder from the storage order of that sid. Starting a
 * drag raises dragedToShipEvent. CreateUnitFromShop spawns the item as a unit at the grid cell
 * under the pointer and hands it to the placement controller.
 */
using System;
using UnityEngine;

public class ShipItem : MonoBehaviour, ISortable
{
    public UI2DSprite sprite;
    public UILabel countLabel;
    public GlowController glowControl;
    public int sid;
    public int count;

    public int SortOrder { get; set; }

    public event EventHandler dragedToShipEvent;

    private void Start()
    {
        sprite.sprite2D = SpriteManager.instance.GetSprite(sid.ToString());
        countLabel.text = count.ToString();
        SortOrder = StorageManager.GetSid(sid).order;
        SpriteManager.MakeSpritePerfect(sprite, 86, 86);
    }

    void OnClick()
    {
        // The tooltip is anchored to the item's grandparent object.
        ToolTipManager.instance.ShowToolTipBySidAuto(gameObject.transform.parent.parent.gameObject, gameObject, sid.ToString(), Vector2.zero, Vector2.zero, true, 18, 1.5f, true);   
    }

    public void CreateUnitFromShop()
    {
        Vector2Int currentPos = RaycastSingle.GetPositionInGrid(true);
        GameObject createdUnit = DuplicateController.instance.DuplicateUnit(currentPos, true, sid.ToString(), 26, 1, 1);
        Replace replaceController = createdUnit.GetComponentInChildren<Replace>();
        replaceController.fromShop = true;
        replaceController.isStart = true;
        MonoSingleton<CameraScale>.Instance.cameraControl.CenterToGameObject(createdUnit, false, 0f);
        RaycastThrow.Instance.activeUnitForReplace = replaceController.gameObject;
    }

    private void OnDragStart()
    {
        EventHandler handler = dragedToShipEvent;
        if (handler != null) handler(this, EventArgs.Empty);
    }
}
