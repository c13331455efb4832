/*
 * Shows a timed bundle of offers, either a "bulks" set or a "sales" set, read from GameData JSON
 * by id. The offers are laid out four per page in containers under grid, with one page button per
 * page. OpenWindow passes the id and type to Initialization, which builds the pages, starts the
 * UpdateTimer countdown and hands the button list to the paginator. The arrow handlers,
 * ScrollToByGo and UpdatePageNumber all read and update openPage, currentPageButton, allButtons
 * and containersTransform, keeping them in step. CloseWindow stops the timer, empties the lists
 * and unsubscribes from server time sync.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class SalesSetsWindow : Window
{
	public GameObject salesSetsContainer;
	public GameObject salesSetsItem;
	public GameObject salesSetsDecorItem;
	
	public GameObject pageButtonPrefab;
	public GameObject pageButtonGrid;
	public UICenterOnChild center;
	
	public GameObject nextButton;
	public GameObject prevButton;
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UILabel timerTitleLabel;
	public UILabel timerLabel;
	
	public SharpScroll sharpScroll;
	public PaginatorScroll paginatorScr;
	
	/// <summary>
	/// Page buttons by page index. Initialization adds pageButtonPrefab first, so it stands for
	/// page one and later buttons follow in page order.
	/// </summary>
	private List<GameObject> allButtons = new List<GameObject>();
	/// <summary>
	/// Width of one page in scroll units; UpdatePageNumber divides the scroll position by it to
	/// find the page.
	/// </summary>
	private float containerStepX = 800f;
	
	/// <summary>
	/// Stays true until the delayed initScroll runs, so the scroll is fully set up only on the
	/// first open and only refreshed on later opens.
	/// </summary>
	private bool firstTime = true;
	private JsonData data;
	/// <summary>
	/// Unix time at which the offer ends; leftTime is recomputed from it on each server time sync.
	/// </summary>
	private int endTime;
	private int leftTime;
	
	private int simpleSets = 0;
	private int decorSets = 0;
	
	private GameObject currentPageButton;
	/// <summary>
	/// Zero-based page index, while page buttons are named from one, so the button named "2" is
	/// page 1.
	/// </summary>
	public  int openPage;
	private List<Transform> containersTransform;
		
	public void Initialization(string setId, string setType)
	{	
		// Resets the scroll view and its clipping to the start so a reopened window begins on the
		// first page.
		grid.transform.parent.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		grid.GetComponentInParent<UIPanel>().clipOffset = new Vector2(0f, 0f);
		containersTransform = new List<Transform>();
		
		openPage = 0;
		
		descriptionLabel.text = Lang.localeDictionary["flash:1393582651596"];
		timerTitleLabel.text = Lang.localeDictionary["flash:1393581955601"];
		titleLabel.text = Lang.localeDictionary["flash:1382952379793"];
		
		// The prefab instance already in the button grid serves as the page-one button; only later
		// pages get new buttons below.
		allButtons.Add(pageButtonPrefab);

		if (setType == "bulks")
		{
			
			data = GameData.instance.jsonData["bulks"][setId];
			// Duration is in hours: a duration of 24 ends 86400 seconds after the archived start
			// time.
			endTime = SalesManager.Instance._bulksArchive[setId].startTime + int.Parse(data["duration"].ToString()) * 3600;
			leftTime = endTime - UnixTime.instance.GetNowTime();
			timerLabel.text = TimeConverter.timeToDaysWithHours(leftTime);
			grid.GetComponent<UIGrid>().Reposition();
			
			JsonData itemsData = data["items"];
			JsonData iorderData = data["iorder"];
			simpleSets = itemsData.Count;
			// The iorder keys give the display order; the enumerator advances once per offer, so
			// offers fill the pages in that order.
			IEnumerator<string> iorderKeys = iorderData.Keys.GetEnumerator();
			
			int itemId = 0;
			
			
			// One container is built per group of up to four offers, so 9 offers make 3 pages.
			for (int i = 0; i < (simpleSets + 3)/4; i++)
			{
				GameObject newContainer = NGUITools.AddChild(grid, salesSetsContainer);
				containersTransform.Add(newContainer.transform);
				objectsToClear.Add(newContainer);
				
				if (i > 0)
				{
					GameObject button = NGUITools.AddChild(pageButtonGrid, pageButtonPrefab);
					// The name carries the one-based page number that ScrollToByGo parses back
					// into an index.
					button.name = (i + 1).ToString();
					button.GetComponentInChildren<UILabel>().text = (i + 1).ToString();
					button.GetComponentInChildren<UISprite>().color = new Color32(255,255,255,255);
					button.transform.localScale = Vector3.one;
					objectsToClear.Add(button);
					allButtons.Add(button);
				}
				
				for (int j = 0; j < 4 && itemId < simpleSets; j++, itemId++)
				{
					// Each offer takes the next iorder key; itemId runs across pages, so page two
					// starts at the fifth key.
					iorderKeys.MoveNext();
					string code = iorderKeys.Current;
					
					int id = int.Parse(code);
					
					GameObject item = NGUITools.AddChild(newContainer, salesSetsItem);
					item.GetComponent<SalesSetsItem>().Initialization(id.ToString(), setId);
				}
				newContainer.GetComponent<UIGrid>().Reposition();
				
			}
		}
		// Sales sets use the decor item prefab and their own description; page building mirrors
		// the bulks branch, but each item also gets a count read from items under its key.
		if (setType == "sales")
		{
			descriptionLabel.text = Lang.localeDictionary["flash:1393583201665"];
			data = GameData.instance.jsonData["sales"][setId];
			
			endTime = SalesManager.Instance._salesArchive[setId].startTime + int.Parse(data["duration"].ToString()) * 3600;
			leftTime = endTime - UnixTime.instance.GetNowTime();
			
			timerLabel.text = TimeConverter.timeToDaysWithHours(leftTime);
			
			grid.GetComponent<UIGrid>().Reposition();
			
			JsonData itemsData = data["items"];
			JsonData iorderData = data["iorder"];
			decorSets = itemsData.Count;
			IEnumerator<string> iorderKeys = iorderData.Keys.GetEnumerator();
			
			int itemId = 0;
			
			
			// Ceiling division by four, as for bulks: 5 decor offers make 2 pages.
			for (int i = 0; i < (decorSets + 3)/4; i++)
			{
				GameObject newContainer = NGUITools.AddChild(grid, salesSetsContainer);
				containersTransform.Add(newContainer.transform);
				objectsToClear.Add(newContainer);
				
				if (i > 0)
				{
					GameObject button = NGUITools.AddChild(pageButtonGrid, pageButtonPrefab);
					button.name = (i + 1).ToString();
					button.GetComponentInChildren<UILabel>().text = (i + 1).ToString();
					button.GetComponentInChildren<UISprite>().color = new Color32(255,255,255,255);
					button.transform.localScale = Vector3.one;
					objectsToClear.Add(button);
					allButtons.Add(button);
				}
				
				for (int j = 0; j < 4 && itemId < decorSets; j++, itemId++)
				{
					iorderKeys.MoveNext();
					string code = iorderKeys.Current;
					
					int id = int.Parse(code);
					// The items entry under this key holds the count passed to the decor item.
					int count = int.Parse(itemsData[code].ToString());
					
					GameObject item = NGUITools.AddChild(newContainer, salesSetsDecorItem);
					item.GetComponent<SalesSetsDecorItem>().Initialization(id, count);
				}
				newContainer.GetComponent<UIGrid>().Reposition();
					
			}
		}
		
		// Page one starts highlighted, tinted and scaled to 1.2, which is the same look that
		// ScrollToByGo and UpdateButtonColor give the selected button.
		currentPageButton = pageButtonPrefab;
		
		pageButtonGrid.GetComponent<UIGrid>().Reposition();
		
		pageButtonPrefab.GetComponentInChildren<UISprite>().color = new Color32(183,163,123,255);
		pageButtonPrefab.transform.localScale = new Vector3(1.2f, 1.2f, 1);
		
		grid.GetComponent<UIGrid>().Reposition();
		StartCoroutine("UpdateTimer");
		
		// On first open the scroll is set up after a short Invoke delay; on later opens only its
		// pages are rebuilt and reset.
		if (firstTime)
		{
			Invoke("initScroll", 0.01f);
		}
		else
		{
			sharpScroll.UpdatePages();
			sharpScroll.SetToDefault();
		}
		
		paginatorScr.Initialization(allButtons);
	}
	
	private void initScroll()
	{ 
		firstTime=false;
		sharpScroll.InitializeScroll();
		sharpScroll.UpdatePages();
		sharpScroll.SetToDefault();
	}
	
	public override void RefreshTime()
	{
		// Resyncs the countdown to server time; UpdateTimer reads leftTime, so the next tick
		// continues from the corrected value.
		leftTime = endTime - UnixTime.instance.GetNowTime();
	}
	
	/// <summary>
	/// Decrements leftTime once a second rather than reading the clock, leaving drift to
	/// RefreshTime. At zero it waits one more second, asks SalesManager to refresh offers and
	/// closes the window.
	/// </summary>
	private IEnumerator UpdateTimer()
	{
		while (leftTime > 0)
		{
			leftTime--;
			timerLabel.text = TimeConverter.timeToDaysWithHours(leftTime);
			yield return new WaitForSeconds(1);
		}
		yield return new WaitForSeconds(1);
		SalesManager.Instance.UpdateOffers();
		CloseWindow();
	}

	public void ScrollNextStep()
	{
		SoundManager.Instance.PlaySingle("ArrowClick");
		// Moves only if a later page exists; the arrows are then set from the resulting openPage,
		// hiding Next on the last page.
		if (openPage + 1 < containersTransform.Count)
		{
			ScrollTo(openPage + 1);
		}
		
		NGUITools.SetActive(prevButton, true);
		if (openPage == containersTransform.Count - 1)
		{
			NGUITools.SetActive(nextButton, false);
		}
	}
	
	public void ScrollPrevStep()
	{
		SoundManager.Instance.PlaySingle("ArrowClick");
		// Moves only if an earlier page exists; Prev is hidden once openPage reaches the first
		// page.
		if (openPage - 1 >= 0)
		{
			ScrollTo(openPage - 1);
		}
		
		NGUITools.SetActive(nextButton, true);
		if (openPage == 0)
		{
			NGUITools.SetActive(prevButton, false);
		}
		
	}
	
	public void ScrollTo(int pageNumber)
	{
		// Highlights the matching page button before centering the page container.
		openPage = pageNumber;
		UpdateButtonColor(openPage);
		
		center.CenterOn(containersTransform[openPage]);
		
	}
	
	public void ScrollToByGo(GameObject go)
	{
		SoundManager.Instance.PlaySingle("Click");
		
		// Unhighlights the previous button before highlighting the pressed one.
		if (currentPageButton != null)
		{
			currentPageButton.GetComponentInChildren<UISprite>().color = Color.white;
			currentPageButton.transform.localScale = Vector3.one;
		}
		
		currentPageButton = go;
		currentPageButton.GetComponentInChildren<UISprite>().color = new Color32(183,163,123,255);
		currentPageButton.transform.localScale = new Vector3(1.2f, 1.2f, 1);
		
		// Button "1" maps to page 0.
		int index = int.Parse(go.name) - 1;
		openPage = index;
		 
		paginatorScr.UpdateButtonScroll(openPage);
		
		// The arrows follow the page: Prev is hidden on the first page, Next on the last, and both
		// are shown in between.
		if (openPage == 0)
		{
			NGUITools.SetActive(prevButton, false);
			NGUITools.SetActive(nextButton, true);
		}
		else if (openPage == containersTransform.Count - 1)
		{
			NGUITools.SetActive(prevButton, true);
			NGUITools.SetActive(nextButton, false);
		}
		else
		{
			NGUITools.SetActive(prevButton, true);
			NGUITools.SetActive(nextButton, true);
		}
		
		center.CenterOn(containersTransform[openPage]);
	}
	
	public void UpdatePageNumber(float containerXPosition)
	{
		// Truncates the scroll offset to a page: at x = -1650, -1650 / 800 is -2.06, which is cast
		// to -2, giving page 2.
		openPage = Mathf.Abs((int) (containerXPosition / containerStepX));
		
		UpdateButtonColor(openPage);
		
		if (openPage == 0)
		{
			NGUITools.SetActive(prevButton, false);
			NGUITools.SetActive(nextButton, true);
		}
		else if (openPage == containersTransform.Count - 1)
		{
			NGUITools.SetActive(prevButton, true);
			NGUITools.SetActive(nextButton, false);
		}
		else
		{
			NGUITools.SetActive(prevButton, true);
			NGUITools.SetActive(nextButton, true);
		}
	}
	
	private void UpdateButtonColor(int currentButton)
	{
		// Ignores indices past the button list and does nothing while no button is highlighted.
		if (allButtons.Count > currentButton)
		{
			if (currentPageButton == null)
			{
				return;
			}
			currentPageButton.GetComponentInChildren<UISprite>().color = new Color32(255,255,255,255);
			currentPageButton.transform.localScale = Vector3.one;
			currentPageButton = allButtons[currentButton];
			currentPageButton.GetComponentInChildren<UISprite>().color = new Color32(183,163,123,255);
			currentPageButton.transform.localScale = new Vector3(1.2f, 1.2f, 1);
			paginatorScr.UpdateButtonScroll(int.Parse(currentPageButton.name));
		}
	}
	
	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id, null);
		
		// contentParams must hold the "saleId" and "setType" strings.
		Initialization(contentParams["saleId"] as string, contentParams["setType"] as string);
		
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
		
		// Paired with the unsubscribe in CloseWindow.
		UnixTime.OnServerTimeSync += RefreshTime;
	}
	
	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		// Stopped by name, matching the string-based StartCoroutine call in Initialization.
		StopCoroutine("UpdateTimer");
		
		allButtons.Clear();
		containersTransform.Clear();
		
		// A window closed during its opening scale-in is reset to full scale for its next open.
		if (transform.localScale.x < 1)
		{
			transform.localScale = Vector3.one;
		}
		
		ClearObjects();
		
		UnixTime.OnServerTimeSync -= RefreshTime;
	}
}
