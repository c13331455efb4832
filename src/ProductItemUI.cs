/*
 * Recipe entry for the production window. It restarts its scale tween and shows the recipe's
 * output with a level tip. On a press it opens that recipe in the enclosing ProductionWindow,
 * which it finds and caches on first use.
 */
using UnityEngine;


public class ProductItemUI : ProductItem
{
	[SerializeField] public UnityEngine.UI.Button button;
    private ProductionWindow productionwindow;
	public TweenScale _tween;
	
	public void Initialization(CraftingData.CraftData _craft)
	{
		_tween.ResetToBeginning();
		craft = _craft;

		base.Initialization(craft.level, craft.outsid, craft.outcount);
        if (tipCollider != null)
        {
            tipCollider.message = Locale.__e("flash:1477933129759", new string[]{level.ToString()}) + " " + StorageManager.GetSidTitle(craft.outsid);
        }
	}
	
	public void Craft()
    {
        if (User.instance.userLevel < craft.level)
        {
            return;
        }
        // Without a ProductionWindow above this object, nothing opens.
        if (productionwindow == null) productionwindow = gameObject.GetComponentInParent<ProductionWindow>();
        if(productionwindow != null)productionwindow.OpenRecipteWindow(craft.fid, false);
	}

    public void BuidlingHighLight(bool need)
    {
        if (productionwindow == null) productionwindow = gameObject.GetComponentInParent<ProductionWindow>();
        if (productionwindow != null) productionwindow.HighLight(need);
    }
}
