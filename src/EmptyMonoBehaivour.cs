using UnityEngine;

/// <summary>
/// A script with no behaviour of its own: added to an object so that code outside any
/// MonoBehaviour can run coroutines that end with that object.
/// </summary>
public class EmptyMonoBehaivour : MonoBehaviour
{
}
