/// <summary>
/// Contract exposing a sid through takeSid and a TakeHand call taking a sid.
/// </summary>
public interface IHandCaller
{
    int takeSid { get; }
    void TakeHand(int inSid);
}
