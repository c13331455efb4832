/*
 * Fades the sprite on this GameObject to full transparency when the component starts. The
 * coroutine lowers the SpriteRenderer's alpha by Time.deltaTime times the speed (1 here) after
 * each fixed-update wait, clamping at 0. FadeInSprite works the same way, raising alpha to 1.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Класс отвечает за исчезновение спрайта в альфу
/// </summary>
public class AlphaCoro : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		StartCoroutine(FadeOutSprite (gameObject, 1f));
	}

	IEnumerator FadeInSprite (GameObject obj, float speed)
	{
		SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
		float alpha = renderer.color.a;
		while (alpha < 1f)
		{
			// Stops early if the renderer is destroyed partway through the fade.
			if (!renderer)
				break;
			alpha += Time.deltaTime * speed;
			if (alpha > 1f) alpha = 1f;
			renderer.color = new Color (renderer.color.r, renderer.color.g, renderer.color.b, alpha);
			yield return new WaitForFixedUpdate ();
		}
	}

	IEnumerator FadeOutSprite (GameObject obj, float speed)
	{
		SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
		float alpha = renderer.color.a;
		while (alpha > 0f)
		{
			if (!renderer)
				break;
			alpha -= Time.deltaTime * speed;
			if (alpha < 0f) alpha = 0f;
			renderer.color = new Color (renderer.color.r, renderer.color.g, renderer.color.b, alpha);
			yield return new WaitForFixedUpdate ();
		}
	}
}
