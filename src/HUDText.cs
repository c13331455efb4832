/*
 * Builds world-space TextMesh labels on the overlay sorting layer. Text labels come from
 * createTextMesh, which applies the shared FontText color and size and the main font. The public
 * methods then position them and animate them, either through a coroutine run by a helper
 * component on the label or through iTween. PutTextOnScreenFly and CreateTextUnparent destroy
 * their labels when the motion ends.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class HUDText
{
    /// <summary>
    /// Converts a viewport point through the main camera and parents the label to that camera. The
    /// helper component only runs the fly coroutine, which dies with the label.
    /// </summary>
    public static void PutTextOnScreenFly(string text, Vector3 viewp_pos, float waitTime = 0f)
    {
        TextMesh textMesh = createTextMesh(99, Camera.main.transform);
        textMesh.text = text;
        textMesh.transform.position = Camera.main.ViewportToWorldPoint(viewp_pos);
        EmptyMonoBehaivour help = textMesh.gameObject.AddComponent<EmptyMonoBehaivour>();
        help.StartCoroutine(fly(textMesh.transform, waitTime));
    }

    public static GameObject CreateText(string text, int sortingOrder, Transform parent = null)
    {
        TextMesh textMesh = createTextMesh(sortingOrder, parent);
        textMesh.text = text;
        textMesh.transform.localPosition = new Vector3(0.6f, 0.2f, 0);
        return textMesh.gameObject;
    }

    public static GameObject CreateTextUnparent(string text, int sortingOrder, Vector3 localOffset, Transform parent = null, bool moveUp = true, float timeup = 1.5f)
    {
        GameObject go = HUDText.CreateText(text, sortingOrder, parent);
        go.transform.localPosition += localOffset;
        // Detaching keeps the world placement, so the label stays put while its former parent
        // moves. The x scale is then made positive so the text is not mirrored.
        go.transform.parent = null;
        Vector3 scale = go.transform.localScale;
        scale.x = Mathf.Abs(scale.x);
        go.transform.localScale = scale;

        // Moves the label 0.5 up or down over timeup seconds while fading it toward transparent,
        // and destroys it after timeup seconds.
        float offsetY = moveUp ? 0.5f : -0.5f;
		
		iTween.MoveTo (go, iTween.Hash("islocal", true, "y", go.transform.localPosition.y + offsetY, "movetopath", true,"time", timeup, "easetype", iTween.EaseType.easeInOutCubic) );
		iTween.ColorTo(go, iTween.Hash("color", new Color(1f, 1f, 1f, 0f), "time", timeup + 0.3f, "easetype", iTween.EaseType.easeInOutSine));
		Object.Destroy(go, timeup);

        return go;
    }

    public static GameObject HeroReplics(string text, int sortingOrder, Vector3 localOffset, Transform parent = null, bool moveUp = true, float timeup = 1.5f)
    {
        // Instantiates the replica background prefab and lets its component attach it and show the
        // text.
        GameObject ReplicaContainer = GameObject.Instantiate(PrefabsManager.instance.UIReplicaBackground);
        ReplicaContainer.GetComponent<RepicaContainer>().Reparent(parent, localOffset, text, timeup);

        return ReplicaContainer;
    }

	public static void SetTextParams(GameObject text, Color col, float characterSize){
		if(text != null){
			TextMesh textMesh = text.GetComponent<TextMesh>();
			textMesh.color = col;
			textMesh.characterSize = characterSize;
		}
	}

	/// <summary>
	/// Anchors the text at its middle-left and adds a child sprite just right of it, drawn at
	/// sorting order 32000 and faded out over 1.5 seconds.
	/// </summary>
	public static void AttachSprite(GameObject text, int spriteSid, Vector3 spriteScale){
		text.GetComponent<TextMesh>().anchor = TextAnchor.MiddleLeft;
		GameObject go = new GameObject();
		go.transform.parent = text.transform;
		go.transform.localPosition = new Vector3(0.35f, 0.03f, 0);
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = spriteScale;
		SpriteRenderer spriteRend = go.AddComponent<SpriteRenderer>();
		if(MaterialManager.instance.fallingSpriteMaterial != null){
			spriteRend.sharedMaterial = MaterialManager.instance.fallingSpriteMaterial;
		}
		spriteRend.sprite = SpriteManager.instance.GetSprite(spriteSid.ToString());
		spriteRend.sortingLayerName = "OverUILayer";
		spriteRend.sortingOrder = 32000;
		iTween.ColorTo(go, iTween.Hash("color", new Color(1f, 1f, 1f, 0f), "time", 1.5f, "easetype", iTween.EaseType.easeInOutSine));
	}

	/// <summary>
	/// After waitTime, the label rises one unit per second for two seconds while alpha drops by a
	/// third per second. An opaque label therefore ends near 0.33 alpha before it is destroyed.
	/// </summary>
	static IEnumerator fly(Transform trans, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        float t = 0;
        Renderer rend = trans.gameObject.GetComponent<Renderer>();
        Color col = rend.material.color;

        while (t < 2.0f)
        {
            Vector3 pos = trans.localPosition;
            pos.y += Time.deltaTime;
            trans.localPosition = pos;
            t += Time.deltaTime;
            col.a -= Time.deltaTime / 3f;
            rend.material.color = col;
            yield return null;
        }
        Object.Destroy(trans.gameObject);
    }

    static TextMesh createTextMesh(int sortingOrder, Transform parent = null)
    {
        GameObject go = new GameObject ("Text");
        go.transform.parent = parent;

        Vector3 scl = Vector3.one;
        if (parent != null)
        {
            // A mirrored parent gets a child x scale of -1, which cancels the flip.
            scl.x = parent.localScale.x < 0 ? -1:1;
        }

        go.transform.localScale = scl;
        
        go.AddComponent<TextMesh>();
        go.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));

        TextMesh tm = go.GetComponent<TextMesh>();
        tm.characterSize = 0.04f;
        tm.color = FontText.instance.color;        
        tm.fontSize = FontText.instance.fontSize;
        tm.font = MaterialManager.instance.mainFont;

        Renderer trendtext = tm.GetComponent<Renderer>();
        trendtext.sharedMaterial = tm.font.material;
        trendtext.sortingLayerName = "OverUILayer";
        // Sorted 5 above the given order, so PutTextOnScreenFly's 99 becomes 104.
        trendtext.sortingOrder = sortingOrder + 5;
        
        return tm;
    }
}
