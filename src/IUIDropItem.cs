/// <summary>
/// Contract for UI drop items set up by sid and count.
/// </summary>
public interface IUIDropItem
{
    void Initialize(int sid, int count);
    void OnBasicAnimationFinish();
}
