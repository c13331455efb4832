using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns presses on the world into the game's clicks: the object under the pointer (through the
/// main camera's ray) gets MouseDown and MouseUp, a tutorial unit first, then a unit's Replace,
/// then a clickable (clouds, samples). While a unit is picked up to be moved it follows the
/// pointer. The unit last clicked or chosen by the help is pickedUnit.
/// </summary>
public class RaycastThrow : MonoBehaviour
{
	public delegate void raycastDelegate();

	/// <summary>Raised on every press on the world.</summary>
	public static event raycastDelegate OnMouseDownUnit;

	private static RaycastThrow instance;

	public static RaycastThrow Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<RaycastThrow>();
				if (instance == null)
					instance = new GameObject("RaycastThrow").AddComponent<RaycastThrow>();
			}
			return instance;
		}
	}

	public GameObject pickedUnit;
	public GameObject activeUnitForReplace;

	private GameObject pressedObject;
	private bool blocked;

	void Awake()
	{
		if (instance == null)
			instance = this;
	}

	void OnEnable()
	{
		ClickBlock.OnPressDelegate += Block;
		ClickBlock.OnUnpressDelegate += Unblock;
	}

	void OnDisable()
	{
		ClickBlock.OnPressDelegate -= Block;
		ClickBlock.OnUnpressDelegate -= Unblock;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	private void Block()
	{
		blocked = true;
	}

	private void Unblock()
	{
		blocked = false;
	}

	void Update()
	{
		// On a phone the first touch also drives mouse button 0.
		if (Input.GetMouseButtonDown(0))
			Press(Input.mousePosition);
		else if (Input.GetMouseButton(0))
			Drag(Input.mousePosition);
		if (Input.GetMouseButtonUp(0))
			Release();
	}

	private void Press(Vector3 screenPosition)
	{
		pressedObject = null;
		if (blocked || OverUI())
			return;
		if (OnMouseDownUnit != null)
			OnMouseDownUnit();
		pressedObject = Pick(screenPosition);
		// While a unit is moved a press only puts it down: no other unit is pressed.
		if (pressedObject == null || (activeUnitForReplace != null && pressedObject != activeUnitForReplace))
			return;
		ITutorialUnit tutorialUnit = pressedObject.GetComponent<ITutorialUnit>();
		Replace replace = pressedObject.GetComponent<Replace>();
		IClickable clickable = pressedObject.GetComponent<IClickable>();
		if (tutorialUnit != null)
			tutorialUnit.MouseDown();
		else if (replace != null)
			replace.MouseDown();
		else if (clickable != null)
			clickable.MouseDown();
	}

	private void Drag(Vector3 screenPosition)
	{
		if (activeUnitForReplace == null)
			return;
		Replace replace = activeUnitForReplace.GetComponent<Replace>();
		if (replace == null || !replace.GetIsUp() || replace.unitIsland == null)
			return;
		Vector2Int cell = RaycastSingle.GetPositionInGrid(screenPosition, replace.unitIsland);
		replace.MoveTo(new Vector2(cell.x, cell.y));
	}

	private void Release()
	{
		GameObject target = pressedObject;
		pressedObject = null;
		if (activeUnitForReplace != null && target != activeUnitForReplace)
		{
			// A unit being moved is put down wherever the press ends.
			Replace moving = activeUnitForReplace.GetComponent<Replace>();
			if (moving != null && moving.GetIsUp())
			{
				moving.PlacetoIsland();
				return;
			}
		}
		if (target == null || blocked)
			return;
		ITutorialUnit tutorialUnit = target.GetComponent<ITutorialUnit>();
		Replace replace = target.GetComponent<Replace>();
		IClickable clickable = target.GetComponent<IClickable>();
		if (tutorialUnit != null)
			tutorialUnit.MouseUp();
		else if (replace != null)
			replace.MouseUp();
		else if (clickable != null)
			clickable.MouseUp();
	}

	private static bool OverUI()
	{
		return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
	}

	/// <summary>
	/// The nearest collider under the screen point: the object that answers it (a unit's Replace or
	/// a clickable) found from the collider up through its parents.
	/// </summary>
	public static GameObject Pick(Vector3 screenPosition)
	{
		Camera camera = Camera.main;
		if (camera == null)
			return null;
		RaycastHit hit;
		if (!Physics.Raycast(camera.ScreenPointToRay(screenPosition), out hit, float.MaxValue, camera.cullingMask))
			return null;
		for (Transform t = hit.collider.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<ITutorialUnit>() != null || t.GetComponent<Replace>() != null || t.GetComponent<IClickable>() != null)
				return t.gameObject;
		}
		return null;
	}
}
