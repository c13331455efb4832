/*
 * Lifts this tip above its parent, turns it 90 degrees and punches it along x on an endless
 * three-second loop.
 */
using UnityEngine;

public class ArrowTip : Tip
{
	public override void Initialize (params object[] args)
	{
		base.Initialize (args);

		// A parent height of 400 gives 4, and 150 gives 1.5, which is raised to the 2.5 floor.
		float yOffset = parentSize.y / 100;
		if(yOffset < 2.5f) {
			yOffset = 2.5f;
		}
		transform.localPosition = new Vector3(0, yOffset, 0);
		transform.localEulerAngles = new Vector3(0, 0, 90);
		iTween.PunchPosition(gameObject, iTween.Hash("x", 1, "looptype", iTween.LoopType.loop, "time", 3f));
	}
}
