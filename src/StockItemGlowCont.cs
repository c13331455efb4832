/*
 * Glow controller for a StockItem; its handler hides the glow when called.
 */
using System;

public class StockItemGlowCont : GlowController
{
    public StockItem stockItem;

    private void Start()
    {

    }
    void handleOpenSellWndEvent(object sender, System.EventArgs e)
    {
        IsVisible = false;
    }
    private void OnDestroy()
    {

    }
}
