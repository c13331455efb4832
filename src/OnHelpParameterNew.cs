using SearchUnit;
using UnityEngine;

/// <summary>
/// Данные для действия по поиску здания или территории.
/// Данные по переходу и том как открыть окно.
/// </summary>
public class OnHelpParameterNew
{
    public ActionEnum ActionType { get; set; }
    /// <summary>
    /// Selects how the target window is opened after the search action.
    /// </summary>
    public WindowsHelperEnum WindowOpenType { get; set; }
}
