/*
 * Animates a dropped resource pickup. On Start it loads its sprite by sid and plays a three-stage
 * bounce chained through iTween completion callbacks. After a fixed delay, or on an earlier click,
 * StartTween plays a sound, attaches a puff effect, and flies the item toward the top panel icon
 * for its sid. The item is re-parented under the camera and scaled by camera distance on the way;
 * outside the main world it is simply destroyed. The isClick flag lets the fly-off start only
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusItemResource : Cloud {
    public Vector3 point = new Vector3();
    private RaycastHit hit;
	private Ray ray;
	public int sid;

	private Transform thisTransform;
	private Transform cam;

	private bool isClick = false;

	public GameObject gameObj;

	public Vector3[] path;

	float N = 20000f;
	float directionX = 1f;
	float dScale = 0.025f; //0.05
	float _dY = 0.3f;

	public Vector3 itemScale = new Vector3();

    [SerializeField] SpriteRenderer _spriteRenderer;
    public SpriteRenderer SpriteRenderer { get {return _spriteRenderer; } }

	Hashtable ht = new Hashtable();

	float _x;
	float _y;
	float Xs;
	float Ys;
	float dY;
	// Use this for initialization
	protected override void Start () {
		thisTransform = transform;
		cam = Camera.main.transform;

        _spriteRenderer.sprite = SpriteManager.instance.GetSprite(sid.ToString());

		int curStage = 0;

		// Stage 0 starts the bounce chain. Each MoveTo names tweenPingPong as oncomplete and
		// passes the next stage number, and stage 2 ends the chain.
		tweenPingPong (curStage);

		if (!isClick) {
			StartCoroutine(WaitForClick(3));
		}
	}

	/// <summary>
	/// Places the item at (Xs, Ys) and keeps its z. It draws dY in [0, 0.03) and directionX in
	/// [-0.15, 0.15).
	/// </summary>
	public void BezieDrop(float Xs, float Ys) {
		this.Xs = Xs;
		this.Ys = Ys;
        
		thisTransform.position = new Vector3(Xs, Ys, thisTransform.position.z);
		dY = UnityEngine.Random.value * 0.03f;

		directionX = UnityEngine.Random.value * 0.3f - 0.15f;
    }

	/// <summary>
	/// Turns relative offsets into local-space points by adding the current local position. The
	/// array is changed in place.
	/// </summary>
	void addPos(Vector3[] newPos) {
		for (int i = 0; i < newPos.Length; i++) {
			newPos[i] += transform.localPosition;
		}
	}

	float timer1;
	int posXAdd;
	int cadr;

	/// <summary>
	/// Paths are offsets from the item's current local position. Stage 0 picks a horizontal sign,
	/// posXAdd, that later stages reuse, then arcs up. For example, deep 0.5, size 1.5 and posXAdd
	/// -1 give (0,0), (-0.5,1.5), (-1,0). Stage 1 rebuilds a lower hop that ends 0.1 to 0.8 below
	/// its start. Stage 2 only punches scale and position.
	/// </summary>
	void tweenPingPong(int curStage) {
		float x = 1.3f;
		Vector3 defMaterialScale = new Vector3(x, 1 / x, 1f);
		Vector3 defMaterialScale1 = new Vector3(defMaterialScale.y, defMaterialScale.x, 1f);
		
		// Also fixes the auto fly-off delay in WaitForClick: 0.45 × 4 = 1.8 s.
		timer1 = 0.45f;
        if (curStage == 0)
        {
            posXAdd = (UnityEngine.Random.Range(0, 2) == 0) ? 1 : -1;
		}
		float deep;
		float size;
		
		deep = UnityEngine.Random.Range(0.25f, 0.75f);
		size = UnityEngine.Random.Range(1f, 2f);
		Vector3[] path = new Vector3[]{
			Vector3.zero,
			new Vector3(deep * posXAdd, size, 0),
			new Vector3(2 * deep * posXAdd, 0, 0)};
		addPos(path);
		switch (curStage) {
		case 0:
			iTween.MoveTo(gameObject, iTween.Hash(
				"islocal", true, 
				"path", path,
				"time", timer1,
				"movetopath", false, 
				"oncomplete", "tweenPingPong",
				"oncompleteparams", 1,
				"easetype", iTween.EaseType.linear
			));
			break;
		case 1:
			path[0] = Vector3.zero;
			deep = UnityEngine.Random.Range(0.25f, 0.75f);
			size = UnityEngine.Random.Range(0f, .3f);
			path[1] = new Vector3(posXAdd * deep, size, 0);

			size = UnityEngine.Random.Range(-.8f, -0.1f);
			path[2] = new Vector3(posXAdd * deep * 1.333f, size, 0);

			addPos(path);
			iTween.PunchScale(gameObject, iTween.Hash(
				"y", 0.2f,
				"time", 1f
			));
			iTween.MoveTo(gameObject, iTween.Hash(
				"islocal", true, 
				"path", path,
				"time", timer1, 
				"movetopath", false, 
				"oncomplete", "tweenPingPong", 
				"oncompleteparams", 2,
				"easetype", iTween.EaseType.linear
			));
			break;
		case 2:
			path[0] = new Vector3(posXAdd * .1f, 0, 0);
			addPos(path);
			iTween.PunchScale(gameObject, iTween.Hash(
				"y", -0.2f,
				"time", 0.8f
			));

			iTween.PunchPosition(gameObject, iTween.Hash(
				"islocal", true,
				"y", -0.1f,
				"time", 0.6f,
				"easetype", iTween.EaseType.linear
			));
			break;
		}
	}

	/// <summary>
	/// Waits a 24th of timer1, about 0.019 s, then runs the next bounce stage.
	/// </summary>
	IEnumerator tweenPingPongNum(int curStage)
	{
		yield return new WaitForSeconds(timer1 / 24);
		curStage++;
		tweenPingPong(curStage);
	}

	IEnumerator WaitForClick (float delay) {
		// The wait is timer1 × 4; the delay argument does not enter into it. Start sets timer1
		// through tweenPingPong before this coroutine begins.
		yield return new WaitForSeconds (timer1 * 4 );
		if (!isClick) {
			StartCoroutine(StartTween());
		}
		yield return null;
	}

	IEnumerator StartTween() {
		SubscribeOnInterface();
		if(sid == Sid.Coin)
		{
			SoundManager.Instance.PlaySingle("CoinsFly");
		}
		else if(sid == Sid.Exp)
		{
			SoundManager.Instance.PlaySingle("ExperienceFly");
		}
		else
		{
			SoundManager.Instance.PlaySingle("MaterialFly");
		}

		GameObject magicPuff = Instantiate( ParticleManager.instance.GetParticle(ParticleType.Misc), Vector3.zero, Quaternion.identity);
		
		magicPuff.transform.parent = this.transform;
		magicPuff.transform.localPosition = Vector3.zero;
		ParticleSystem[] partSyst = magicPuff.GetComponentsInChildren<ParticleSystem>();

		string sortingLayerName = SpriteRenderer.sortingLayerName;

		int sortingOrder = SpriteRenderer.sortingOrder;
		
		foreach (ParticleSystem ps in partSyst) {
			ps.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
			// Puff particles draw five orders below the item sprite, so the effect stays behind
			// it.
			ps.GetComponent<Renderer>().sortingOrder = sortingOrder - 5;
		}

		// Set before the flight starts, so neither MouseUp nor WaitForClick can start a second
		// fly-off.
		isClick = true;
		Vector2 temp = TopPanelUI.instance.GetPixelPosition(sid);
		ray = Camera.main.ScreenPointToRay(temp);

		// Casts from the screen position of the sid's top-panel icon against the World layer. On a
		// miss, point keeps its previous value, which starts at zero.
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("World"))) {
			point = hit.point;
		}
		// Parenting a temporary object to the camera keeps its world position, so its
		// localPosition is the hit point in camera space. The item is parented to the camera too,
		// so both move with it.
		GameObject go = new GameObject ();
		go.transform.position = point;
		cam = Camera.main.transform;
		thisTransform.parent = cam;
		go.transform.parent = cam;

		point = go.transform.localPosition;

		itemScale = Vector3.one;

		// Scales by camera distance: |z| below 7 gives 0.5, 7 up to 9 gives 0.65, and 9 or more
		// gives 0.95. For example, z = -8 gives a scale of 0.65.
		float scaleZ = Mathf.Abs(cam.transform.localPosition.z);

		if (scaleZ < 7) {
			itemScale *= 0.5f;
		} else if (scaleZ >= 7 && scaleZ < 9) {
			itemScale *= 0.65f;
		} else if (scaleZ >= 9) {
			itemScale *= 0.95f;
		}

		Destroy (go);

		// The middle control point is random between the current position and the target shifted
		// by -1 in x and y, which gives each flight its own curve.
		path = new Vector3[] {
			new Vector3(thisTransform.localPosition.x,thisTransform.localPosition.y,thisTransform.localPosition.z),
			new Vector3(UnityEngine.Random.Range(thisTransform.localPosition.x,point.x-1),UnityEngine.Random.Range(thisTransform.localPosition.y,point.y-1),thisTransform.localPosition.z),
			new Vector3(point.x,point.y, point.z)
		};

		// Hashtable.Add throws on a repeated key, so this relies on StartTween running only once
		// per object.
		FillHashTable(point.x, point.y);
		if (WorldManager.instance.worldState == WorldState.MAIN_WORLD) {
			if (InterfaceManager.instance.isHide)
				FlyAway();
			else {
				iTween.MoveTo (this.gameObject, iTween.Hash (
					"islocal", true, "path", path, 
					"movetopath", false,
					"oncomplete", "Destroy",
					"time", 2.5f
                ));
				iTween.ScaleTo (this.gameObject, iTween.Hash (
					"scale", itemScale, "time", 3
                ));
			}
			// The object is destroyed after 3 s even if the tween's oncomplete has not fired;
			// outside the main world this happens after 0.5 s.
			Destroy (this.gameObject, 3);
		} else {
			Destroy (this.gameObject, 0.5f);
		}
		yield return null;
	}

	/// <summary>
	/// Pushes the target 3 units further out horizontally on the side it already lies, then flies
	/// there over 4 s along the same kind of curved path.
	/// </summary>
	public override void FlyAway () {
		
		if (point.x > 0) {
			point.x += 3;
		} else {
			point.x -= 3;
		}
		path = new Vector3[] {
			new Vector3(thisTransform.localPosition.x,thisTransform.localPosition.y,thisTransform.localPosition.z),
			new Vector3(UnityEngine.Random.Range(thisTransform.localPosition.x,point.x-1),UnityEngine.Random.Range(thisTransform.localPosition.y,point.y-1),thisTransform.localPosition.z),
			new Vector3(point.x,point.y, point.z)
		};

		iTween.MoveTo(gameObject, iTween.Hash(
			"islocal", true, "path", path,
			"movetopath", false,
			"oncomplete", "Destroy",
			"time", 4f
		));
	}
	public void Clicked() {
		
	}
	public override void MouseUp () {
		if (!isClick) {
			StartCoroutine(StartTween());
		}
	}

	/// <summary>
	/// The tween's oncomplete target; it destroys whatever gameObj refers to.
	/// </summary>
	void Destroy() {
		Destroy (gameObj);
	}

	void FillHashTable(float x, float y) {
		ht.Add ("islocal", true);
		ht.Add ("path", path);
		ht.Add ("movetopath", false);
		ht.Add ("oncomplete", "Destroy");
		ht.Add ("time", 1);
	}

	/// <summary>
	/// Left empty, so the base Cloud resizing never touches this item.
	/// </summary>
	protected override void Resize(float scale) {
	}
}
