/*
 * Declares WorkerUnit as a Unit subclass with no members of its own.
 */
using UnityEngine;

public class WorkerUnit : Unit
{


}
