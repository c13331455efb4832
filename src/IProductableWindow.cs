/// <summary>
/// Contract for windows exposing pressable items by key, their count, and a scroll view.
/// </summary>
public interface IProductableWindow
{
    IPressableItem ProdItem(int key);
    int ProdItemsCount { get; }
    UIScrollView ScrollView { get; }
}
