/*
 * A unit that starts walking with its Walk component right after the base Start.
 */
using UnityEngine;

public class Fish : Unit
{
	#region Manage
	public override void Start()
	{
		base.Start();

		GetComponent<Walk>().StartWalk();
	}
	#endregion
}
