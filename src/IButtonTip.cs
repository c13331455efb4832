using UnityEngine;

/// <summary>
/// Contract exposing the button GameObject used for a tip.
/// </summary>
public interface IButtonTip
{
    GameObject GetButtonForTip { get; }
}
