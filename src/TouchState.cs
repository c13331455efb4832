/// <summary>
/// Touch phases: None as the zero default, then TouchStart and TouchEnd.
/// </summary>
public enum TouchState
{
    None,
    TouchStart,
    TouchEnd
}
