/*
 * Replays a sprite's tween from its start each time the object is enabled; disabling, or
 * DisableManualy, hides the sprite and stops the tween.
 */
using UnityEngine;

public class UIFadeController : MonoBehaviour
{
	public UITweener tween;

	public UISprite sprite;

	private void Awake()
	{
		this.tween.enabled = false;
		this.sprite.enabled = false;
	}

	private void OnEnable()
	{
		this.sprite.enabled = true;
		this.tween.ResetToBeginning();
		this.tween.PlayForward();
	}

	private void OnDisable()
	{
		this.DisableManualy();
	}

	public void DisableManualy()
	{
		this.tween.enabled = false;
		this.sprite.enabled = false;
	}
}
