using TMPro;
using UnityEngine;

/// <summary>
/// A hero's speech bubble in the world: placed at an offset from the speaker, it shows the line
/// and is removed after its time.
/// </summary>
public class RepicaContainer : MonoBehaviour
{
    [SerializeField] private TextMeshPro replicaText;

    /// <summary>
    /// Puts the bubble under parent (or in the world when parent is null) at localOffset with
    /// text, and destroys it after timeup seconds.
    /// </summary>
    public void Reparent(Transform parent, Vector3 localOffset, string text, float timeup)
    {
        transform.SetParent(parent, false);
        transform.localPosition = localOffset;
        replicaText.text = text;
        Destroy(gameObject, timeup);
    }
}
