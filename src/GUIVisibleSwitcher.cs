/*
 * An empty MonoBehaviour that can be attached to a GameObject but adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIVisibleSwitcher : MonoBehaviour {
}
