/*
 * Sizes the troop pool from an effect level and sets whether troops animate. Half a second after
 * start it speeds up a particle system, and each frame it drives a looping cloud shader value.
 * Start applies level 5 before starting the particle coroutine.
 */
using System.Collections;
using UnityEngine;

public class EffectsManager : MonoBehaviour {
	[SerializeField]
	private TroupsSpawner troupsspawner;

	[SerializeField]
	private bool troupsanimation;
	[SerializeField]
	private ParticleSystem particles1;
	public Material CloudMaterial;
	public int LevelOfEffect = 10;

	/// <summary>
	/// Pool size is three troops per level, so level 5 gives 15, and Init runs after it is set so
	/// the pool is rebuilt at that size. GetComponentsInChildren includes the troop itself, so its
	/// own Animator first takes troupsanimation and is then forced back on.
	/// </summary>
	public void SetEffectLevel(int Level) {
		troupsspawner.poolSize = 3 * Level;
		troupsspawner.Init();
		Troup[] _CurTroops = troupsspawner.gameObject.GetComponentsInChildren<Troup>();
		foreach(Troup _troops in _CurTroops) {
			foreach(Animator _anim in _troops.GetComponentsInChildren<Animator>()) {
				_anim.enabled = troupsanimation; 
			}
			_troops.GetComponent<Animator>().enabled = true;
		}
	}

	IEnumerator ChangeSunRay() {
		yield return new WaitForSeconds(0.5f);
		ParticleSystem.MainModule _main = particles1.main;
		_main.simulationSpeed = 1.1f;
	}

	private void Start() {
		SetEffectLevel(5);
		StartCoroutine(ChangeSunRay());
	}

	float innertimer = 0f;

	// Update is called once per frame
	void Update() {
		// The timer wraps every 60 seconds, which is exactly one sine period, so x stays
		// continuous: 0 at 0 s, 10 at 15 s, 0 at 30 s, -10 at 45 s.
		innertimer += Time.deltaTime;
		if (innertimer > 60)
			innertimer -= 60f;
		var x = 10 * Mathf.Sin((innertimer / 30f) * Mathf.PI);
		CloudMaterial.SetFloat("_ShaderTime", x);
	}
}
