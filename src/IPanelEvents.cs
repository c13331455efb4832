/// <summary>
/// Contract for panels handling confirm, rotate, cancel and delete, plus event subscription.
/// </summary>
public interface IPanelEvents
{
    void Confirm();
    void Rotate();
    void Cancel();
    void Delete();
    void Subscribe();
    void Unsubscribe();
}
