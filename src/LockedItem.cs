/*
 * Fills its label with localized text for LocalKey at start, and Destroy sets the animator's tween
 * flag.
 */
using UnityEngine;
using TMPro;


public class LockedItem : MonoBehaviour
{
    public Animator Anim;
    public TextMeshPro LockedText;
    public string LocalKey;

    public void Start()
    {
        LockedText.text = Locale.__e(LocalKey, null);
    }

    public void Destroy(float alfaTime)
    {
        Anim.SetBool("tween", true);
    }
}
