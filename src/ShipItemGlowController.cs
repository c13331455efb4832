/*
 * Hides the ShipItem's glow once a drag on that item begins; the subscription made in Start is
 * removed in OnDestroy.
 */
using System;

public class ShipItemGlowController : GlowController
{
    public ShipItem shipItem;
    // Start is called before the first frame update
    void Start()
    {
        shipItem.dragedToShipEvent += handleDragedToShipEvent;
    }

    void handleDragedToShipEvent(object sender, System.EventArgs e)
    {
        IsVisible = false;
    }

    void OnDestroy()
    {
        shipItem.dragedToShipEvent -= handleDragedToShipEvent;
    }
}
