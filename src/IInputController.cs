using UnityEngine;

/// <summary>
/// Read-only input contract: a position plus three button-state flags.
/// </summary>
public interface IInputController
{
    Vector3 InputPosition { get; }
    bool GetDown { get; }   // the first condition is the button currently in the timer of one frame
    bool GetUp { get; } // second is the realization of the condition button release
    bool GetStatus { get; } // third condition, pressing at the same time and the button
}
