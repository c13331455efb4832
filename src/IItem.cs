/// <summary>
/// Contract for items whose buttons can be set to OK, set to closed, or reset.
/// </summary>
public interface IItem
{
    void SetButtonOk();
    void SetButtonClosed();
    void ResetButtons();
}
