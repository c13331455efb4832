/*
 * Base class whose empty Handle and UnHandle are overridden by tip controllers to start and stop
 * their hint.
 */
using UnityEngine;

public class TipController : MonoBehaviour 
{
	public virtual void Handle(object param = null, string sid = "")
	{
		
	}
	
	public virtual void UnHandle()
	{
		
	}
}
