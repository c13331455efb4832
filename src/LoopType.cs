/// <summary>
/// Loop modes (none, loop, ping-pong) and two tween function kinds, each starting at zero.
/// </summary>
public enum LoopType
{
    Non,
    Loop,
    PingPong
}

public enum TweenFunction
{
    Linear,
    lerp
}
