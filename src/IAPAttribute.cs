using System;

/// <summary>
/// Marks a window class that sells for real money; an action window among them is closed by
/// WindowManager.CloseActionWindows.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class IAPAttribute : Attribute
{
    public bool IsActionWindow { get; private set; }

    public IAPAttribute(bool isActionWindow)
    {
        IsActionWindow = isActionWindow;
    }
}
