using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hand that carries a material (a seed, the feed, the fertilizer, or nothing to harvest)
/// from the unit that called it. Pressed, it follows the pointer, and every unit it passes over
/// takes it once (IHandCaller.TakeHand); released, it goes.
/// </summary>
public class Hand : MonoBehaviour, IClickable
{
	public delegate void DisposeHandDelegate();
	/// <summary>The hand went: the units that called it stop their highlight.</summary>
	public static event DisposeHandDelegate OnDisposeHand;

	private static Hand _instance;

	public static Hand instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<Hand>();
			return _instance;
		}
	}

	/// <summary>The unit that called the hand.</summary>
	public GameObject calledUnit;
	/// <summary>The carried material's icon.</summary>
	public SpriteRenderer icon;

	int sid;
	bool shown;
	bool dragging;
	readonly HashSet<GameObject> served = new HashSet<GameObject>();

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// An empty materialSid carries what the caller takes: nothing (0, to harvest) when it is
	/// ready, else its own material (takeSid).
	/// </summary>
	public void CreateHand(IHandCallerV2 caller, string materialSid)
	{
		if (shown)
			HideHand();
		calledUnit = caller.GetGameObject();
		if (string.IsNullOrEmpty(materialSid))
			sid = caller.GetUnitState() == Unit.UnitState.NeedCollect ? 0 : caller.takeSid;
		else
			sid = int.Parse(materialSid);
		if (icon != null)
		{
			icon.sprite = sid > 0 ? SpriteManager.instance.GetSprite(sid.ToString()) : null;
			icon.enabled = sid > 0;
		}
		transform.position = calledUnit.transform.position;
		gameObject.SetActive(true);
		SetPressable(true);
		shown = true;
	}

	/// <summary>The hand is taken: the calling unit takes it first.</summary>
	public void MouseDown()
	{
		if (!shown)
			return;
		dragging = true;
		// While it is carried, the pointer finds the units under the hand, not the hand.
		SetPressable(false);
		served.Clear();
		Serve(calledUnit);
	}

	public void MouseUp()
	{
		if (shown)
			HideHand();
	}

	public void HideHand()
	{
		dragging = false;
		shown = false;
		served.Clear();
		calledUnit = null;
		gameObject.SetActive(false);
		if (OnDisposeHand != null)
			OnDisposeHand();
	}

	void Update()
	{
		if (!dragging)
			return;
		if (!Input.GetMouseButton(0))
		{
			MouseUp();
			return;
		}
		if (Camera.main != null)
		{
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			transform.position = new Vector3(point.x, point.y, transform.position.z);
		}
		Serve(RaycastThrow.Pick(Input.mousePosition));
	}

	void SetPressable(bool pressable)
	{
		Collider own = GetComponent<Collider>();
		if (own != null)
			own.enabled = pressable;
	}

	// Each unit takes the hand once a drag.
	void Serve(GameObject target)
	{
		if (target == null || target == gameObject || served.Contains(target))
			return;
		IHandCaller caller = target.GetComponent<IHandCaller>();
		if (caller == null)
			return;
		served.Add(target);
		caller.TakeHand(sid);
	}
}
