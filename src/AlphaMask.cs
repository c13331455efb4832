/*
 * At startup, replaces the alpha of the sprite's texture with a slow ramp on up to three mip
 * levels and keeps the colour channels. It then uploads the edits without regenerating mipmaps.
 */
using UnityEngine;

public class AlphaMask : MonoBehaviour {

	/// <summary>
	/// Текстура, на которую накладывается альфа-маска
	/// </summary>
	public Texture2D targetTexture;

	public Texture2D originalTexture;
	public Texture2D tmpTexture;
	// Use this for initialization
	void Start () {
		Texture2D targetTexture = GetComponent<SpriteRenderer>().sprite.texture;

		Color[] colors = new Color[] { Color.red, Color.green, Color.blue };
		for (int count = Mathf.Min(3, targetTexture.mipmapCount), mip = 0; mip < count; mip++)
		{
			Color[] pix = targetTexture.GetPixels(mip);
				float fwarning = 0;
			int iwarning = 0;
			
			for (int i = 0; i < pix.Length; i += 1)
			{
				if (iwarning == 100)
				{
					iwarning = 0;
				}
				
				pix[i] = new Color(pix[i].r, pix[i].g, pix[i].b, fwarning);
				// Each level restarts at 0 and gains 0.000005 per pixel, so pixel 1000 of a level
				// gets alpha 0.005.
				fwarning += (0.000005f);
				iwarning += 1;
			}
			
			targetTexture.SetPixels(pix, mip);
		}
			targetTexture.Apply(false);
			
	}
}
