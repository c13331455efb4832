using System.Collections.Generic;

/// <summary>
/// Orders the worlds' best push times latest first.
/// </summary>
public class MaxAlghoritmWorldsComparer : IComparer<int>
{
    public int Compare(int x, int y)
    {
        return y.CompareTo(x);
    }
}
