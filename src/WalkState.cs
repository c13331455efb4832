public enum WalkState
{
    ISWALK,    // идет
    NOTWALK,   // отдыхает
    NOTFINDPATH,  // зависает
    /// <summary>
    /// NULL is an ordinary value, 3; ISWALK is the default.
    /// </summary>
    NULL,
    THRUSTCONTROL
}
