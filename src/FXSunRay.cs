/*
 * A particle ray effect that, once switched on, drifts in a random direction for a random
 * lifetime. It then keeps drifting while its tint alpha fades, and switches itself off when the
 * alpha reaches zero. Meanwhile controlAlpha dims the ray near the bottom of the main camera's
 * view. SwitchOn restarts both coroutines by name, so a new run replaces the old one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FXSunRay : FX
{
	private ParticleSystem particle;
	public float minLifeTime = 100f;
	public float maxLifeTime = 100f;
	public float MoveRadius = 2f;
	private Renderer rend;
	private Color color;

	public override void Initialize()
	{
		particle = GetComponentInChildren<ParticleSystem>();
		if (particle != null) {
			particle.enableEmission = true;
			rend = particle.GetComponent<Renderer>();
			color = rend.material.GetColor("_TintColor");
		}
	}

	public override void SwitchOn ()
	{
		base.SwitchOn ();
		if (particle != null) {
			rend.enabled = true;
			StopCoroutine("waitToOff");
			StopCoroutine("controlAlpha");
			resetRayColor();			
			particle.enableEmission = true;
			particle.Play();
			StartCoroutine("waitToOff");
			StartCoroutine("controlAlpha");
		}
	}

	public override void SwitchOff ()
	{
		base.SwitchOff ();
		if (particle != null) {
			particle.Stop();
			resetRayColor();
			rend.enabled = false;
		}
	}

	IEnumerator controlAlpha()
	{
		// Below 20% of viewport height, alpha scales down linearly: at y 0.1 a base alpha of 0.5
		// becomes 0.25. The base is color, which waitToOff lowers while fading.
		while (particle.isPlaying) {
			yield return null;
			Vector3 viewpPos = Camera.main.WorldToViewportPoint(transform.position);
			if (viewpPos.y > 0.2f){
				rend.material.SetColor("_TintColor", color);
			} else {
				float alpha_f = viewpPos.y / 0.2f;
				Color c = color;
				c.a = c.a * alpha_f;
				rend.material.SetColor("_TintColor", c);
			}
		}

	}

	void resetRayColor()
	{
		color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		rend.material.SetColor("_TintColor", color);
	}

	IEnumerator waitToOff()
	{
		float time = Random.Range(minLifeTime, maxLifeTime);
		Vector3 dir = Random.insideUnitCircle;
		dir.z = 0;
		
		float dist = Random.Range(0, MoveRadius);
		// The speed is chosen so the ray covers dist over the whole lifetime.
		float speed = dist / time;
		while (time > 0) {
			transform.position += dir * speed * Time.deltaTime;
			time -= Time.deltaTime;			
			yield return null;
		}

		float alpha = rend.material.GetColor("_TintColor").a;
		color.a = alpha;

		float trailTime = 60f;
		while (trailTime > 0) {
			yield return null;
			transform.position += dir * speed * Time.deltaTime;
			trailTime -= Time.deltaTime;
			// Alpha drops 0.5 per second, so a starting 0.5 reaches zero after about one second,
			// well inside the 60-second limit.
			alpha -= Time.deltaTime / 2f;
			color.a = alpha;
			if (alpha <= 0) {
				StopCoroutine("controlAlpha");
				SwitchOff();
				break;	
			}
		}
	}
}
