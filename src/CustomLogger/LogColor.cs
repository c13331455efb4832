namespace CustomLogger
{
    /// <summary>
    /// The colour a DebugLogger line is shown in; it becomes a rich-text colour tag in the log.
    /// </summary>
    public enum LogColor
    {
        none,
        red, green, blue, aqua, cyan, gray, lime, paleVioletRed,
        Red, Green, Grey, Cyan, Magenta, Olive, Orange, Purple, Brown, Rose, CornflowerBlue, DarkSlateGreen,
        C1, C2, C3, C4, C5, C6, H8FF9099, TooltipCN
    }
}
