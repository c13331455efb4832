using System.Collections.Generic;

/// <summary>
/// Orders the worlds' best push times earliest first.
/// </summary>
public class MinAlghoritmWorldsComparer : IComparer<int>
{
    public int Compare(int x, int y)
    {
        return x.CompareTo(y);
    }
}
