/// <summary>
/// Contract for scroll entries initialised by sid and shown or hidden.
/// </summary>
public interface IScrollItem
{
    void Init(int sid);
    void SetVisible(bool visible);
}
