using UnityEngine;

/// <summary>The glow behind an item of a list: IsVisible shows or hides it.</summary>
public class GlowController : MonoBehaviour
{
	/// <summary>The glow's object; the controller's own object when none is set.</summary>
	public GameObject glow;

	public bool IsVisible
	{
		get { return Glow.activeSelf; }
		set { Glow.SetActive(value); }
	}

	GameObject Glow
	{
		get { return glow != null ? glow : gameObject; }
	}
}
