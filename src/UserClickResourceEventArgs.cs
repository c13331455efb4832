using System;

/// <summary>
/// The resource the player tapped, handed to UserController.UserClickResource's handlers.
/// </summary>
public class UserClickResourceEventArgs : EventArgs
{
    public Resource resource;

    public UserClickResourceEventArgs(Resource resource)
    {
        this.resource = resource;
    }
}
