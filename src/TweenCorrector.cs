/*
 * Remembers a transform's local position and scale when Initialize is called, and restores them
 * each time the object is enabled afterwards.
 */
using UnityEngine;

public class TweenCorrector : MonoBehaviour
{
    private Vector3 locPos; 
    private Vector3 locScale; 

    private bool initialized;
	
	public void Initialize()
    {
        locPos = transform.localPosition;
        locScale = transform.localScale;

        initialized = true;
	}

    void OnEnable()
    {

        if (initialized)
        {
            transform.localPosition = locPos;
            transform.localScale = locScale;
        }
	}
}
