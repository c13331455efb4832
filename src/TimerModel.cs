/// <summary>
/// Holds one pending TimerCallback entry: callback, absolute firing tick and sequence id.
/// </summary>
public class TimerModel
{
    public TimerCallback.TimerFinish Callback
    {
        get;
        set;
    }

    public int Time
    {
        get;
        set;
    }

    public int Id
    {
        get;
        set;
    }

    public TimerModel()
    {
    }
}
