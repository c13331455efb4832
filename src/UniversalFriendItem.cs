/*
 * Static helper that maps an icon state, and for the DEFAULT state an extra state, to one of five
 * shared textures and puts it on a UITexture. SetTextures fills the static fields; until it runs,
 * every lookup gives null.
 */
using UnityEngine;

public class UniversalFriendItem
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

	public static Texture defaultFBSprite;

	public static Texture downloadingSprite;

	public static Texture defaultSprite;

	public static Texture defaultAddSprite;

	public static Texture defaultQuestionMark;

	public static void SetTextures(Texture _defaultFBSprite, Texture _downloadingSprite, Texture _defaultSprite, Texture _defaultAddSprite, Texture _defaultQuestionMark)
	{
		UniversalFriendItem.defaultFBSprite = _defaultFBSprite;
		UniversalFriendItem.downloadingSprite = _downloadingSprite;
		UniversalFriendItem.defaultSprite = _defaultSprite;
		UniversalFriendItem.defaultAddSprite = _defaultAddSprite;
		UniversalFriendItem.defaultQuestionMark = _defaultQuestionMark;
	}

	/// <summary>
	/// QUESTIONMARK gives the question mark, ADDICON the add texture and NONE the plain default;
	/// any other value returns null.
	/// </summary>
	private static Texture GetAdditionalTexture(UniversalFriendItem.additionalState addState)
	{
		Texture result = null;
		switch (addState)
		{
		case UniversalFriendItem.additionalState.QUESTIONMARK:
			result = UniversalFriendItem.defaultQuestionMark;
			break;
		case UniversalFriendItem.additionalState.ADDICON:
			result = UniversalFriendItem.defaultAddSprite;
			break;
		case UniversalFriendItem.additionalState.NONE:
			result = UniversalFriendItem.defaultSprite;
			break;
		}
		return result;
	}

	/// <summary>
	/// Only DEFAULT consults addState. Example: SetPhoto(p, DEFAULT, ADDICON) sets p's mainTexture
	/// to defaultAddSprite.
	/// </summary>
	public static void SetPhoto(UITexture photo, UniversalFriendItem.stateIcon state, UniversalFriendItem.additionalState addState = UniversalFriendItem.additionalState.NONE)
	{
		Texture mainTexture = null;
		switch (state)
		{
		case UniversalFriendItem.stateIcon.DEFAULTFBICON:
			mainTexture = UniversalFriendItem.defaultFBSprite;
			break;
		case UniversalFriendItem.stateIcon.DOWNLOADING:
			mainTexture = UniversalFriendItem.downloadingSprite;
			break;
		case UniversalFriendItem.stateIcon.DEFAULT:
			mainTexture = UniversalFriendItem.GetAdditionalTexture(addState);
			break;
		}
		photo.mainTexture = mainTexture;
	}
}
