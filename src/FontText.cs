/*
 * Holds one shared text color and font size, white and 140 by default, which HUDText copies into
 * each TextMesh it creates.
 */
using UnityEngine;

public class FontText
{

	private FontText(){
		color = Color.white;
		fontSize = 140;
	}
	
	private static FontText _instance;
	
	public static FontText instance
	{
		get{
			if(_instance == null)
			{
				_instance = new FontText();
			}
			return _instance;
		}
	}

	public Color color;
	public int fontSize;

	public void SetColorText(Color col){
		color = col;
	}

	public void SetFontSizeText(int size){
		fontSize = size;
	}

	public void SetTextParams(Color col, int size){
		SetColorText(col);
		SetFontSizeText(size);
	}

	/// <summary>
	/// Restores the same defaults as the constructor.
	/// </summary>
	public void ResetTextParams(){
		SetTextParams(Color.white, 140);
	}
}
