/// <summary>
/// Contract exposing a read-write sort order number.
/// </summary>
public interface ISortable
{
    int SortOrder { get; set; }
}
