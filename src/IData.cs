/// <summary>
/// Contract with a single parameterless Write operation.
/// </summary>
public interface IData
{
    void Write();
}
