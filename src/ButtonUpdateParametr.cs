/*
 * Carries a sprite id and caption text for a guest bonus button.
 */
using UnityEngine;

public class ButtonUpdateParametr
{
    public int sidForSprit { get; set; }
    public string messageText { get; set; }
}
