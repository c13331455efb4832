/*
 * Decides which groups of UI panels are on screen for each interface state and slides them in or
 * out with position tweens. A state's row of flags in Interfacestates sets each group's NeedHide.
 * SwitchInterface compares that with the group's isHide, and ShowGroup queues the tweening
 * elements of groups that must change in _selectPanels, with a matching show or hide flag in
 * _showList. PlayTweens then plays or snaps those tweens, and a finish callback on the first
 * hiding tween deactivates the hidden panels. Subscribers to OnInterfaceSwitch learn after each
 * change whether the full interface is visible.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class InterFaceGroup {
	public string Name;
	public GameObject[] Elements;
	public bool isHide;
	public bool NeedHide;
}

[System.Serializable]
public class InterFaceState {
	public string Name;
	public bool[] ShowGroup;
}

public class InterfaceManager : MonoBehaviour {
	private static InterfaceManager _instance;
	public bool isHide;
	public bool friendPanelOn;
	[SerializeField]private InterfaceState currentInterfaceState;

	[SerializeField]private InterFaceGroup[] InterfaceGroup;
	[SerializeField]private InterFaceState[] Interfacestates;

	private List<GameObject> _selectPanels;
	private List<bool> _showList;
	private bool _isTweenSelected;
	[SerializeField]private bool isVisible;
	public delegate void interfaceSwitch(bool enabled);

	public static event interfaceSwitch OnInterfaceSwitch;

	private readonly List<BoxCollider> _coinsGroupColliders = new List<BoxCollider>();

	/// <summary>
	/// Finds the scene instance on first use and caches it; if none exists it returns null and
	/// searches again on the next call.
	/// </summary>
	public static InterfaceManager instance{
		get{
			if (_instance == null)
            {
                _instance = FindObjectOfType<InterfaceManager>();
            }
			return _instance;
		}
	}

	public InterfaceState CurrentState {
		get {
			return currentInterfaceState;
		}
	}

	/// <summary>
	/// Snaps to None without animation; if the serialized current state is already None, the switch
	/// does nothing and groups keep their scene layout.
	/// </summary>
	private void Start(){
		isHide = false;
		UnitPool.OnAllUnitsLoad += OpenInterfaceAfterLoad;
		instance.SwitchInterface(InterfaceState.None, true);
	}

	void OpenInterfaceAfterLoad(){
		
		if (!UserController.instance.isTutorial && WorldManager.instance.worldState!=WorldState.FRIEND_WORLD)
		{
			instance.SwitchInterface(InterfaceState.Full);
		}
	}

	public bool IsVisible() {
		return isVisible;
	}

	public void RestoreFullInterface(bool instantly = false) {
		if (UserController.instance.isTutorial || WorldManager.instance.worldState == WorldState.FRIEND_WORLD) {
			SwitchInterface(InterfaceState.None, instantly);
		} else {
			SwitchInterface(InterfaceState.Full, instantly);
		}
	}

	/// <summary>
	/// Outside None, requests are ignored during the tutorial. Asking for the current state is also
	/// ignored, so repeated calls do not replay tweens.
	/// </summary>
	public void SwitchInterface(InterfaceState interfaceState, bool instantly = false){
		if (interfaceState != InterfaceState.None)
			if(UserController.instance.isTutorial) return;
		if(currentInterfaceState != interfaceState) {
		    currentInterfaceState = interfaceState;
		        ChangeInterfaceVisibility(interfaceState);
		        _isTweenSelected = false;
		        // HidePanel reads these lists as they stand when its tween finishes, so a later
		        // switch replaces what it will hide.
		        _selectPanels = new List<GameObject>();
		        _showList = new List<bool>();
		        foreach (InterFaceGroup group in InterfaceGroup) {
		            // Only groups whose current isHide disagrees with NeedHide are touched; for
		            // example isHide true and NeedHide false shows the group.
		            if (group.isHide && !group.NeedHide) {
		                ShowGroup(group, true, instantly);
		            }
		            else if (!group.isHide && group.NeedHide) {
		                ShowGroup(group, false, instantly);
		            }
		        }
		        PlayTweens(instantly);
		        // Only Full and FullWithBottom count as visible; every other state reports hidden.
		        if (interfaceState == InterfaceState.Full || interfaceState == InterfaceState.FullWithBottom) {
		            isVisible = true;
		            isHide = false;
		        }
		        else {
		            isVisible = false;
		            isHide = true;
		        }

		        if (OnInterfaceSwitch != null) {
		            OnInterfaceSwitch(isVisible);
		        }
		}
	}

	void ChangeInterfaceVisibility(InterfaceState interfaceState){
		// The state's numeric value indexes Interfacestates, so that array must follow the enum's
		// order; flag i drives InterfaceGroup[i], and groups past the flag count keep their old
		// NeedHide.
		bool[] showGroups = Interfacestates[(int)interfaceState].ShowGroup;
		for (int i = 0; i < showGroups.Length; i++) {
			InterfaceGroup[i].NeedHide = !showGroups[i];
		}
	}

	void StopButtomPositionChange(){
		if(TopPanelUI.instance == null){
			return;
		}
		if(TopPanelUI.instance.StopWorkBtn == null){
			return;
		}
		TweenPositionUI stopButtonTween = TopPanelUI.instance.StopWorkBtn.GetComponentInChildren<TweenPositionUI>();
		if(stopButtonTween == null){
			return;
		}

		if(currentInterfaceState == InterfaceState.FullWithBottom){
			stopButtonTween.PlayForward();
		}else{
			stopButtonTween.PlayReverse();
		}
	}

	public void SwitchBottomPanel(){
		if(!TopPanelUI.instance.BottomScrool.activeInHierarchy){
			TopPanelUI.instance.BottomScrool.SetActive(true);
		}
		// Element 5 acts as a toggle here: while it is hidden this switches to FullWithBottom,
		// otherwise back to Full.
		if(InterfaceGroup[5].isHide){
			SwitchInterface(InterfaceState.FullWithBottom);
		}else{
			SwitchInterface(InterfaceState.Full);
		}
		StopButtomPositionChange();
	}

	/// <summary>
	/// Every named case toggles the same collider list; a name with no matching case changes
	/// nothing.
	/// </summary>
	private void SwitchColliders(string objectsName, bool isEnabled){
		switch (objectsName){
			case "coins":
				foreach(var collider in _coinsGroupColliders){
					collider.enabled = isEnabled;
				}
				break;
			case "slave":
				foreach(var collider in _coinsGroupColliders){
					collider.enabled = isEnabled;
				}
				break;
			case "exp":
				foreach(var collider in _coinsGroupColliders){
					collider.enabled = isEnabled;
				}
				break;
			case "friend":
				foreach(var collider in _coinsGroupColliders){
					collider.enabled = isEnabled;
				}
				break;
			case "bottom":
				foreach(var collider in _coinsGroupColliders){
					collider.enabled = isEnabled;
				}
				break;
		}
	}

	void ShowGroup(InterFaceGroup group, bool show, bool instantly = false){
		SwitchColliders(group.Name, true);
		group.isHide = !show;
		foreach (var tween in from interfaceObject in @group.Elements where interfaceObject != null select interfaceObject.GetComponent<TweenPositionUI>() into tween where tween != null select tween)
        {
			// Clearing drops a HidePanel callback left from an earlier switch.
			tween.onFinished.Clear();
			if (!show){
				if (instantly) {
					tween.gameObject.SetActive(false); 
                } else {
					_selectPanels.Add(tween.gameObject);
					_showList.Add(false);
					// Only the first hiding tween of a switch gets the callback, so HidePanel runs
					// once per animated hide.
					if (!_isTweenSelected){
						_isTweenSelected = true;
						tween.AddOnFinished(new EventDelegate(HidePanel));
					}
				}
			} else{
				// Activated before playing so the panel is visible while it slides in.
				tween.gameObject.SetActive(true);
				_selectPanels.Add(tween.gameObject);
				_showList.Add(true);
			}
		}
	}

	/// <summary>
	/// i keeps _showList in step with _selectPanels. Snapping resets to the start for shown panels
	/// and to the end for hidden ones, and animation plays shown panels in reverse, so each tween's
	/// forward direction is the move off screen.
	/// </summary>
	void PlayTweens(bool instantly){
		int i = 0;
		foreach (GameObject element in _selectPanels) {
			if (instantly) {
				if (_showList[i]) {
					element.GetComponent<TweenPositionUI>().ResetToBeginning();
				}
				else {
					element.GetComponent<TweenPositionUI>().ResetToEnding();
				}
			}
			else {
				if (_showList[i]) {
					element.GetComponent<TweenPositionUI>().PlayReverse();
				}
				else {
					element.GetComponent<TweenPositionUI>().PlayForward();
				}
			}
			i++;
		}
	}

	void HidePanel(){
		int i = 0;
		foreach (GameObject element in _selectPanels) {
			if (!_showList[i]) {
				element.SetActive(false);
			}
			i++;
		}
	}
}
