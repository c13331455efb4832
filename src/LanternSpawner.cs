/*
 * Keeps a pool of lanterns built from random prefabs under this object and picks random spawn and
 * travel points inside two side areas. Each area's position and lossy scale define a rectangle
 * centred on it. Travel targets lie in the opposite area, between its bottom edge and yShifting
 * below the current height. FindLanternHelp triggers help on the first pooled lantern inside the
 * camera bounds, or shows a message window when there is none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LanternSpawner : MonoBehaviour {
	static private LanternSpawner _instance;
	[SerializeField]protected List<Lantern> lanternPool;
	public List<GameObject> prefabs;
	public int lanternSpeed;
	public int lanternDelay;
	public GameObject LeftSide;
	public GameObject RightSide;
	public int poolSize = 3;
	public float lanternZPos = -2;
	public float yShifting = 5;

	static public LanternSpawner instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<LanternSpawner>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Setting the instance here spares the accessor a scene search once this object is awake.
	/// </summary>
	void Awake(){
		_instance = this;
	}

	void Start () {
		lanternPool = new List<Lantern>();
		Init();
	}

	/// <summary>
	/// Destroys any existing lanterns, then creates poolSize new ones at the local origin with
	/// depth lanternZPos. The pooled reference is the first Lantern found in each instance or its
	/// children.
	/// </summary>
	public void Init() {
		foreach (Lantern _tr in lanternPool) {
			if(_tr != null)
				GameObject.Destroy(_tr.gameObject);
		}
		lanternPool.Clear();

		for (int i = 0; i < poolSize; i++) {
			int _r = Random.Range(0, prefabs.Count);
			GameObject _obj = Instantiate(prefabs[_r], Vector3.zero, Quaternion.identity, transform);
			_obj.transform.localPosition = new Vector3(0, 0, lanternZPos);
			Lantern lant = _obj.GetComponentInChildren<Lantern>();
			lanternPool.Add(lant);
		}
	}

	/// <summary>
	/// The object counts as outside when its x is left of the top-left corner or right of the
	/// bottom-right corner, or its y is below the bottom-right corner or above the top-left corner.
	/// </summary>
	private bool isOutMap(Transform _obj){
		CameraControl _cam = Camera.main.GetComponent<CameraControl>();
		Vector2 leftTop = _cam.clampTopLeft;
		Vector2 rightBottom = _cam.clampRightBottom;
		if(_obj.position.x < leftTop.x || _obj.position.x > rightBottom.x || _obj.position.y < rightBottom.y || _obj.position.y > leftTop.y){
			return true;
		}
		return false;
	}

	public void FindLanternHelp() {
		for (int i = 0; i < lanternPool.Count; i++){
			if (lanternPool[i] != null){
				if (!isOutMap(lanternPool[i].transform)){
					lanternPool[i].OnHelp();
					return;
				}
			}
		}
		Hashtable args = new Hashtable();
		args.Add("title", Locale.__e("storage:590:title"));
		args.Add("message", Locale.__e("flash:1508752264075"));
		WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.Normal, args);
	}

	public Vector3 GetPositionToSpawn(){
		Vector3 pos;
		pos = new Vector3();
		// The integer Random.Range excludes its upper bound, so side is 0 or 1 with equal odds.
		// Example: a right area at x 10 with x scale 4 yields x between 8 and 12.
		int side = Random.Range(0,2);
		if (side == 1){
			float x = Random.Range(RightSide.transform.position.x - RightSide.transform.lossyScale.x/2, RightSide.transform.position.x + RightSide.transform.lossyScale.x/2);
			float y = Random.Range(RightSide.transform.position.y - RightSide.transform.lossyScale.y / 2, RightSide.transform.position.y + RightSide.transform.lossyScale.y / 2);
			pos = new Vector3(x,y, lanternZPos);
		}else{
			float x = Random.Range(LeftSide.transform.position.x - LeftSide.transform.lossyScale.x / 2, LeftSide.transform.position.x + LeftSide.transform.lossyScale.x / 2);
			float y = Random.Range(LeftSide.transform.position.y - LeftSide.transform.lossyScale.y / 2, LeftSide.transform.position.y + LeftSide.transform.lossyScale.y / 2);
			pos = new Vector3(x,y, lanternZPos);
		}
		return pos;
	}


	public virtual Vector3 GetPostionToMove(Vector3 currentPosition){
		Vector3 pos;
		pos = new Vector3();
		// A lantern left of the left area's right edge heads right, and any other heads left.
		// Example: at y 3 with yShifting 5 and an area bottom of -10, the target y falls between
		// -10 and -2.
		if (currentPosition.x < LeftSide.transform.position.x+ LeftSide.transform.lossyScale.x/2){
			float x = Random.Range(RightSide.transform.position.x - RightSide.transform.lossyScale.x / 2, RightSide.transform.position.x + RightSide.transform.lossyScale.x / 2);
			float y = Random.Range(RightSide.transform.position.y - RightSide.transform.lossyScale.y / 2, currentPosition.y - yShifting);
			pos = new Vector3(x,y, lanternZPos);
		}else{
			float x = Random.Range(LeftSide.transform.position.x - LeftSide.transform.lossyScale.x / 2, LeftSide.transform.position.x + LeftSide.transform.lossyScale.x / 2);
			float y = Random.Range(LeftSide.transform.position.y - LeftSide.transform.lossyScale.y / 2, currentPosition.y - yShifting);
			pos = new Vector3(x,y, lanternZPos);
		}
		return pos;	
	}
}
