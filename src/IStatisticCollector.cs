/// <summary>
/// Contract for statistic collectors with initialise, start and stop steps.
/// </summary>
public interface IStatisticCollector
{
    void Initialize();
    void StartCollect();
    void StopCollect();
}
