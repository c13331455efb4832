/*
 * A reward row with an icon and a label. Visible is true only when both are enabled, and setting
 * it enables or disables both together.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RewardItem : MonoBehaviour 
{
    public Image Icon;
    public TextMeshProUGUI Label;

	public bool Visible {
		get {
			return Icon.enabled && Label.enabled;
		}
		
		set {
			if (value) {
				Icon.enabled = true;
				Label.enabled = true;
			}
			else
			{
				Icon.enabled = false;
				Label.enabled = false;
			}
		}
	}

    public void SetData(Sprite icon, string value) {
        Icon.sprite = icon;
        Label.text = value;
    }
}
