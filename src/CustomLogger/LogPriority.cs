namespace CustomLogger
{
    /// <summary>
    /// How important a DebugLogger line is; lines below DebugLogger.MinPriority are not written.
    /// </summary>
    public enum LogPriority
    {
        Debug,
        Low,
        Default,
        Medium,
        High
    }
}
