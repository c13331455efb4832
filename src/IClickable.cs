/// <summary>
/// Contract for objects notified when the pointer goes down and comes up.
/// </summary>
public interface IClickable
{
    void MouseDown();
    void MouseUp();
}
