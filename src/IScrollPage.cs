/// <summary>
/// Contract for scroll pages tied to a sid and to their ScrollView.
/// </summary>
public interface IScrollPage
{
    int Sid { get; }
    void Init(int sid, ScrollView scroll);
    void SetActive(bool active);
    void OverCount();
}
