/// <summary>
/// Shop subcategories Decor and Golden, numbered 0 and 1.
/// </summary>
public enum ShopSubCategory
{
    Decor,
    Golden,
}
