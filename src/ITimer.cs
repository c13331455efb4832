/// <summary>
/// Timer contract; StartTimer's id defaults to -1, and status returns start and finish times.
/// </summary>
public interface ITimer
{
    void StartTimer(int _fid = -1);
    void FinishWork();
    void OnLoad();
    void GetTimerStatus(out int startTime, out int finishtime);
    void OnDestroy();
}
