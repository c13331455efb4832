/*
 * Holds a window title and a SimpleArgs.button value, both set by the constructor.
 */
using UnityEngine;

public class ButtonHoldWindow
{
    public string Title;
    public SimpleArgs.button handlerArg;

    public ButtonHoldWindow(string _title, SimpleArgs.button _args)
    {
        Title = _title;
        handlerArg = _args;
    }
}
