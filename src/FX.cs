/*
 * Base for effects: Initialize and SwitchOn do nothing here, and SwitchOff raises Finished for
 * listeners.
 */
using UnityEngine;

public class FX : MonoBehaviour
{
    public bool IsPlaying = false;

    public event System.EventHandler Finished;

	public virtual void Initialize()
	{
	}

	public virtual void SwitchOn()
	{		
	}

	public virtual void SwitchOff()
	{
		var tempHandle = Finished;
		if (tempHandle != null)
			tempHandle(this, System.EventArgs.Empty);
	}
}
