namespace PushNotifications
{
    public enum AlghoritmType : int
    {
        /// <summary>
        /// минимум из двух
        /// </summary>
        Min,
        /// <summary>
        /// максимум из двух
        /// </summary>
        Max,
        Null
    }

    /// <summary>
    /// Combines a previous best time with a candidate; with Min, 300 and 120 give 120.
    /// </summary>
    public delegate int ChooseBestTime(int prevBest, int newBest);
}
