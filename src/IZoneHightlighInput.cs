/// <summary>
/// Contract with Init, CheckInput and OnDestroy steps for this input handler.
/// </summary>
public interface IZoneHightlighInput
{
    void Init();
    void OnDestroy();
    void CheckInput();
}
