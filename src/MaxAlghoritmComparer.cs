using System.Collections.Generic;

/// <summary>
/// Orders units by the time their work ends (crafted), latest first.
/// </summary>
public class MaxAlghoritmComparer : IComparer<Unit>
{
    public int Compare(Unit x, Unit y)
    {
        return y.crafted.CompareTo(x.crafted);
    }
}
