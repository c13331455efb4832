/// <summary>
/// Ids passed to WindowManagerHelper.OpenSimpleWindow for windows that are about no material: an id
/// outside the material sids lets the window type choose the text.
/// </summary>
public static class BonusWindowsId
{
    public const int NO_INTERNET = 0;
}
