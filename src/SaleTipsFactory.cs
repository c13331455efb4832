/*
 * Puts a left-pointing quest arrow on a sale item once TipsController's first frame has passed;
 * requests made earlier are dropped.
 */
using UnityEngine;

public class SaleTipsFactory
{
	private TipsController tipController;
	
	public SaleTipsFactory(TipsController tipController)
	{
		this.tipController = tipController;
	}
	
	public void Handle(SaleEventArg e)
	{
		if (tipController.firstGroupLoaded)
		{
			createQuestItemArrow(e);	
		}
	}
	
	private void createQuestItemArrow(SaleEventArg e)
	{
		// Size comes from the first UIWidget on the item or its children, so the item itself is
		// used when it has one.
		UIWidget buttonWidget = e.Item.GetComponentInChildren<UIWidget>();
		
		string text = Lang.localeDictionary["flash:1382952379743"];
		Tip arrow = Tip.PutTipUI(e.Item, tipController.ArrowQuestPrefab, 
			"parSize", new Vector2(buttonWidget.width, buttonWidget.height),
			"dir", ArrowUITip.Direction.Left, "text", text);
		QuestArrowController controller = arrow.gameObject.AddComponent<QuestArrowController>();
		controller.Initialize();
	}
}
