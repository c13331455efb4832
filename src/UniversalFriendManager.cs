/*
 * Scene-level holder of avatar placeholder textures set in the inspector, with lookups that pick
 * one by icon state and, for DEFAULT, an extra state. The instance property finds the component in
 * the scene on first use and caches it, returning null if none exists. The overloads share one
 * mapping: one returns the texture and one assigns it to a UITexture's mainTexture.
 */
using System;
using UnityEngine;

public class UniversalFriendManager : MonoBehaviour
{
	public enum stateIcon
	{
		DEFAULTFBICON,
		DOWNLOADING,
		DEFAULT
	}

	public enum additionalState
	{
		QUESTIONMARK,
		ADDICON,
		NONE
	}

	private static UniversalFriendManager _instance;

	public Texture defaultFBSprite;

	public Texture downloadingSprite;

	public Texture defaultSprite;

	public Texture defaultAddSprite;

	public Texture defaultQuestionMark;

	public Texture bralebexSprite;

	public static UniversalFriendManager instance
	{
		get
		{
			// A destroyed cached component compares equal to null under Unity's operator, so the
			// scene search runs again.
			if (UniversalFriendManager._instance == null)
			{
				UniversalFriendManager._instance = (UnityEngine.Object.FindObjectOfType(typeof(UniversalFriendManager)) as UniversalFriendManager);
			}
			return UniversalFriendManager._instance;
		}
	}

	/// <summary>
	/// QUESTIONMARK, ADDICON and NONE map to the question mark, add and plain default textures;
	/// other values give null.
	/// </summary>
	private Texture GetAdditionalTexture(UniversalFriendManager.additionalState addState)
	{
		Texture result = null;
		switch (addState)
		{
		case UniversalFriendManager.additionalState.QUESTIONMARK:
			result = this.defaultQuestionMark;
			break;
		case UniversalFriendManager.additionalState.ADDICON:
			result = this.defaultAddSprite;
			break;
		case UniversalFriendManager.additionalState.NONE:
			result = this.defaultSprite;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns the chosen texture without assigning it anywhere; for example, DOWNLOADING gives
	/// downloadingSprite.
	/// </summary>
	public Texture SetPhoto(UniversalFriendManager.stateIcon state, UniversalFriendManager.additionalState addState = UniversalFriendManager.additionalState.NONE)
	{
		Texture result = null;
		switch (state)
		{
		case UniversalFriendManager.stateIcon.DEFAULTFBICON:
			result = this.defaultFBSprite;
			break;
		case UniversalFriendManager.stateIcon.DOWNLOADING:
			result = this.downloadingSprite;
			break;
		case UniversalFriendManager.stateIcon.DEFAULT:
			result = this.GetAdditionalTexture(addState);
			break;
		}
		return result;
	}

	/// <summary>
	/// Assigns the chosen texture to the UITexture; TradeshopOrderItem calls this for its
	/// downloading and fallback icons.
	/// </summary>
	public void SetPhoto(UITexture phototext, UniversalFriendManager.stateIcon state, UniversalFriendManager.additionalState addState = UniversalFriendManager.additionalState.NONE)
	{
		Texture mainTexture = null;
		switch (state)
		{
		case UniversalFriendManager.stateIcon.DEFAULTFBICON:
			mainTexture = this.defaultFBSprite;
			break;
		case UniversalFriendManager.stateIcon.DOWNLOADING:
			mainTexture = this.downloadingSprite;
			break;
		case UniversalFriendManager.stateIcon.DEFAULT:
			mainTexture = this.GetAdditionalTexture(addState);
			break;
		}
		phototext.mainTexture = mainTexture;
	}

	public void SetPhoto(Texture photo, UniversalFriendManager.stateIcon state, UniversalFriendManager.additionalState addState = UniversalFriendManager.additionalState.NONE)
	{
		Texture texture = null;
		switch (state)
		{
		case UniversalFriendManager.stateIcon.DEFAULTFBICON:
			texture = this.defaultFBSprite;
			break;
		case UniversalFriendManager.stateIcon.DOWNLOADING:
			texture = this.downloadingSprite;
			break;
		case UniversalFriendManager.stateIcon.DEFAULT:
			texture = this.GetAdditionalTexture(addState);
			break;
		}
		photo = texture;
	}
}
