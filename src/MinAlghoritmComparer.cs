using System.Collections.Generic;

/// <summary>
/// Orders units by the time their work ends (crafted), earliest first.
/// </summary>
public class MinAlghoritmComparer : IComparer<Unit>
{
    public int Compare(Unit x, Unit y)
    {
        return x.crafted.CompareTo(y.crafted);
    }
}
