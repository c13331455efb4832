using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Shop item that scrolls with its list until the pointer leaves the viewport. It is then moved
/// under the window root as a surrogate that follows the pointer, and dropping it on the target
/// crafts it.
/// </summary>
public class ScroollItem : MonoBehaviour, IDragHandler,IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
	
	[SerializeField] private GameObject viewport; //окно вывода
	[SerializeField] private GameObject ItemElement; //расположение обьекта в скроле
	[SerializeField] private ScrollRect scrollRect; //скрол оба измерения
	[SerializeField] private GameObject roottransform; //канвас
	[SerializeField] private GameObject targetDrop=null; //цель
	private RectTransform recttransform;//положение обьекта на канвасе
	private RectTransform Itemrecttransform;//положение обьекта в скроле на канвасе
	[SerializeField] private bool IsSurrogate; //находится ли объект в режиме перетаскивания
	[SerializeField] private bool CanDropToTarget = true;
	private Vector2 windowOffset;

	private ProductItem productitem;//контроллер строительных элементов

	public Vector2 publicposition;
	public Rect rect;


	private void Awake()
	{
		recttransform = gameObject.GetComponent<RectTransform>();

		if (ItemElement == null)
		{
			// By default the parent is the slot this item returns to.
			ItemElement = gameObject.transform.parent.gameObject;
		}

		if (viewport == null)
		{
			viewport = ItemElement.GetComponentInParent<Mask>().gameObject;
		}

		if (roottransform == null)
		{
			roottransform = ItemElement.GetComponentInParent<Window>().gameObject;
		}

		if (scrollRect == null)
		{
			scrollRect = gameObject.GetComponentInParent<ScrollRect>();
		}

		// Half the root size is subtracted from the pointer's UI position while the item is a
		// surrogate.
		windowOffset = roottransform.GetComponent<RectTransform>().rect.size / 2.0f;


		productitem = GetComponent<ProductItem>();

		if (gameObject.GetComponent<PlantItemUI>() != null)
		{
			// Plant items can be dragged but never dropped onto the target.
			CanDropToTarget = false;
		}
	}

	/// <summary>
	/// возврат обьекта в скрол
	/// </summary>
	public void ReturnElement()
	{
		IsSurrogate = false;

        transform.SetParent(ItemElement.transform);
        recttransform.anchoredPosition = new Vector2(0, 0);
        iTween.ScaleTo(gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.5f);
	}

	/// <summary>
	/// процесс плавного возврата элемента в начало в карусель или начало скрола
	/// </summary>
	/// <returns></returns>
	IEnumerator returnToOrigin()
	{
		float speed = 10f;
		// A surrogate is first put back under its slot so that the lerp toward (0, 0) runs in slot
		// space. It also returns twice as fast.
		if (IsSurrogate)
		{
			speed = 20f;
			transform.parent = ItemElement.transform;
			IsSurrogate = false;
		}
        
		iTween.ScaleTo(gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.5f);

        // Stops within 2 units and places the item exactly at (0, 0).
        while ((recttransform.anchoredPosition - new Vector2(0, 0)).magnitude > 2f)
		{
            recttransform.anchoredPosition = Vector2.Lerp(recttransform.anchoredPosition, new Vector2(0, 0), speed * Time.deltaTime);
			yield return null;
		}
        recttransform.anchoredPosition = new Vector2(0, 0);
	}

	/// <summary>
	/// проверка, нужно ли переносить элемент скрола в другое место
	/// </summary>
	/// <param name="position"></param>
	public void ReparentIfNeed(Vector2 position)
	{
		// Happens once per drag. IsSurrogate keeps AddSurrogate from being called again while
		// outside the viewport.
		if (!IsSurrogate && !RectTransformUtility.RectangleContainsScreenPoint(viewport.GetComponent<RectTransform>(), position))
		{
			transform.parent = roottransform.transform;
			IsSurrogate = true;
			productitem.AddSurrogate();
		}
	}

	/// <summary>
	/// события тачдовна элеменои
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerDown(PointerEventData eventData)
	{
        iTween.ScaleTo(gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.5f);
		// A press outside the viewport already turns the item into a surrogate.
		ReparentIfNeed(eventData.position);
        LootWindow.PutLootWindow(roottransform.GetComponent<RectTransform>(), gameObject, PrefabsManager.instance.TipLootWindow, ArrowUITip.Direction.Left, productitem.GetCraft());

		if (GetTarget() != null) 
		{
			GetTarget ().GetComponent<TargetArrow> ().SetTargetArrow (gameObject);
		}

	}

	/// <summary>
	/// события отпускания тача на элемент
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerUp(PointerEventData eventData)
	{
		LootWindow.HideWindow();

		// A successful drop skips the return because the item shrinks away and crafts instead.
		if (!TargetDrop(eventData.position))
		{
			StartCoroutine(returnToOrigin());
		}
	}

	/// <summary>
	/// назначение вью порта объекта
	/// </summary>
	/// <param name="_viewport"></param>
	public void SetViewPort(GameObject _viewport)
	{
		viewport = _viewport;
	}

	/// <summary>
	/// назначение цели
	/// </summary>
	/// <param name="_targetDrop"></param>
	public void SetTarget(GameObject _targetDrop)
	{
		targetDrop = _targetDrop;
	}

	/// <summary>
	/// возврат цели 
	/// </summary>
	/// <returns></returns>
	public GameObject GetTarget()
	{
		return targetDrop;
	}
	/// <summary>
	/// проверка, находится ли взодлизи цели
	/// </summary>
	/// <param name="position"></param>
	/// <returns></returns>
	bool IsInTarget(Vector2 position)
	{
		if (targetDrop != null && RectTransformUtility.RectangleContainsScreenPoint(targetDrop.GetComponent<RectTransform>(), position))
		{
			return true;
		}
		return false;
	}

  /// <summary>
  /// проверка, можно ли бросить элемент в цель
  /// </summary>
  /// <param name="position"></param>
  /// <returns></returns>
	bool TargetDrop(Vector2 position)
	{
		if (IsInTarget(position) && CanDropToTarget)
		{
			// iTween calls ItemCraft by name on this object after the scale ends. Renaming
			// ItemCraft would silently stop crafting.
			iTween.ScaleTo(gameObject, iTween.Hash(
                "islocal", true,
                "scale", new Vector3(0.0f, 0.0f, 0.0f),
				"time", 0.5f,
                "oncomplete", "ItemCraft",
                "easetype", iTween.EaseType.linear));
			return true;
		}
		return false;
	}

    /// <summary>
    /// создание элемента в контроллере
    /// </summary>
    public void ItemCraft()
    {
        ProductItemUI productItemUI = gameObject.GetComponent<ProductItemUI>();
        if (productItemUI)
        {
            productItemUI.Craft();
        }
        ReturnElement();
    }

	/// <summary>
	/// выделение здания
	/// </summary>
	/// <param name="select"></param>
    public void SelectBuiding(bool select)
    {
		ProductItemUI productItemUI = gameObject.GetComponent<ProductItemUI> ();
		if (productItemUI)
		{
			productItemUI.BuidlingHighLight (select);
		}
    }
	/// <summary>
	/// события старта перетаскивания
	/// </summary>
	/// <param name="_EventData"></param>
	public void OnBeginDrag(PointerEventData _EventData)
	{
		//исполнение перетаскивания в скроле
		scrollRect.OnBeginDrag (_EventData);

		if (GetTarget() != null)
		{
			GetTarget ().GetComponent<TargetArrow> ().SetTargetArrow (gameObject);
		}
	}

	/// <summary>
	/// события перетаскивания
	/// </summary>
	/// <param name="_EventData"></param>
	public void OnDrag(PointerEventData _EventData)
	{
		Vector2 delta = InputScreenUI.PositionUI(_EventData.delta);
		Vector2 position = InputScreenUI.PositionUI(_EventData.position);
		if (IsSurrogate)
		{
			// A surrogate tracks the pointer. In the list, the drag goes to the ScrollRect and the
			// item itself moves only vertically.
			recttransform.anchoredPosition = position - windowOffset;
		}
		else
		{
			//исполнение перетаскивания в скроле
			scrollRect.OnDrag(_EventData);
			recttransform.anchoredPosition += new Vector2(0, delta.y);
		}
//		рассчет закрепления объекта в режиме перетаскивания
		ReparentIfNeed(_EventData.position);

		if (GetTarget () != null) 
		{
			SelectBuilding (_EventData.position);
		}
	}

	/// <summary>
	/// события окончания перетаскивания
	/// </summary>
	/// <param name="eventData"></param>
	public void OnEndDrag(PointerEventData eventData)
	{
		//исполнение перетаскивания в скроле
		scrollRect.OnEndDrag(eventData);

		if (!(IsInTarget(eventData.position) && CanDropToTarget))
		{
			StartCoroutine(returnToOrigin());
		}
	}

	/// <summary>
	/// Remembers the last result so the highlight toggles only when entering or leaving the target,
	/// not every frame.
	/// </summary>
	bool previousIsInTarget;
	/// <summary>
	/// выделение здания
	/// </summary>
	/// <param name="position"></param>
	private void SelectBuilding(Vector2 position)
	{
		bool inTarget = IsInTarget (position);

		if (inTarget && !previousIsInTarget)
		{
			SelectBuiding (true);
		}

		if (!inTarget && previousIsInTarget)
		{
			SelectBuiding (false);
		}

		previousIsInTarget = inTarget;
	}
}
