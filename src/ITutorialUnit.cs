/// <summary>
/// Internal contract for tutorial units with pointer down and up callbacks.
/// </summary>
interface ITutorialUnit
{
    void MouseDown();
    void MouseUp();
}
