namespace Advertising
{
    /// <summary>
    /// One advertised event: its start and end (unix seconds) and whether it has already begun.
    /// </summary>
    public class EventModel
    {
        public int DataBegin;
        public int DataEnded;
        public bool IsStarted;
    }
}
