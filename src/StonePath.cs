/*
 * Moves the object along a named iTween path, reversed if set. While the object is visible to any
 * camera, it spins the parent about Y by rotate degrees each frame. Becoming invisible stops the
 * spin and disables the iTween component.
 */
using System.Collections;
using UnityEngine;

public class StonePath : MonoBehaviour {

	public float time;
	public string pathName;
	public float rotate;
	public bool reversed;

	IEnumerator ie;

	public IEnumerator move()
    {
    		Vector3[] path = reversed ? iTweenPath.GetPathReversed(pathName) : iTweenPath.GetPath(pathName);
	        Hashtable hash = iTween.Hash ("path", path, "time", time, "easetype", iTween.EaseType.linear, "oncomplete", "move"); 
	        iTween.MoveTo(gameObject, hash);
        yield return null;
    }
    
    public IEnumerator Rotate(){
        while (true) {
            yield return new WaitForEndOfFrame();
            transform.parent.Rotate (0, 1 * rotate, 0);
        }
    } 

	void OnBecameVisible(){
        ie = Rotate();
        StartCoroutine (ie);
        enableDisableStones (true);
    }

	void OnBecameInvisible(){
        StopCoroutine (ie);
        enableDisableStones (false);
    }
    
    private void enableDisableStones(bool enable){
        // Disabling the iTween component pauses the path motion while the object is off-screen.
        if(GetComponent<iTween>() != null)		GetComponent<iTween>().enabled = enable;
    }
}
