/*
 * Base for areas that place and start an effect, relaying the effect's Finished event as
 * FXFinished.
 */
using UnityEngine;

public abstract class FXArea : MonoBehaviour
{
    public FX FXObject;

	public event System.EventHandler FXFinished;

	public virtual void Initialize(){
        FXObject.Initialize();
    }

	public virtual void CreateFX(){
		FXObject.Finished += new System.EventHandler(handleFXFinish);
	}

	/// <summary>
	/// Unsubscribes before relaying, so each CreateFX yields one FXFinished.
	/// </summary>
	void handleFXFinish(object sender, System.EventArgs e){
		FXObject.Finished -= new System.EventHandler(handleFXFinish);
		var tempHandle = FXFinished;
		if (tempHandle != null)
			tempHandle(this, System.EventArgs.Empty);
	}
}
