/*
 * Contract for items raising a press event and carrying a settable active flag.
 */
using System;

public interface IPressableItem
{
    event EventHandler OnPressEvent;
    bool IsActive { get; set; }
}
