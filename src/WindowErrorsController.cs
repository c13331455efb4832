/*
 * Static checks around the window queue that report problems through DebugLogger. The preparation
 * checks reject null or destroyed windows, purge bad entries from a queue and decide whether a new
 * window should open. The opening checks require the prefab and its Window script to exist and to
 * start inactive. SafeOpenWindow opens a window; if that throws, it shows an error window and
 * closes the failing one.
 */
using System.Collections.Generic;
using System.Linq;
using CustomLogger;
using UnityEngine;

public static class WindowErrorsController
{
    #region Window preparations

    public static bool IsWindowCorrect(Window window)
    {
        // Unity's bool conversion is false for both null and destroyed objects, so windows whose
        // object was destroyed are rejected too.
        if (window)
        {
            return true;
        }

        DebugLogger.Error(null, "Добавляемое окно в очередь некорректно. Окно не будет добавлено в очередь.", LogColor.Red);
        return false;
    }

    /// <summary>
    /// Removes one bad entry per pass and rescans from the start, since removing while indexing
    /// would shift later entries. The same list instance is changed and returned. Example: [A,
    /// null, B, destroyed] takes three passes.
    /// </summary>
    public static List<WindowQueueObject> CheckWindowsQueue(List<WindowQueueObject> windowsQueue)
    {
        while (true)
        {
            bool hasBadChek = true;

            for (int i = 0; i < windowsQueue.Count; i++)
            {
                if (windowsQueue[i] == null || !windowsQueue[i].Window)
                {
                    windowsQueue.Remove(windowsQueue[i]);
                    DebugLogger.Error(null, "Найдено некорректное окно в списке. Оно будет удалено из очереди.", LogColor.Red);
                    hasBadChek = false;
                    break;
                }
            }

            if (hasBadChek) break;
        }

        return windowsQueue;
    }

    public static bool CanReact(WindowQueueObject windowObject)
    {
        // An exception while reading Window, such as a null windowObject, is logged and reported
        // as false.
        try
        {
            if (windowObject.Window)
            {
                return true;
            }
        }
        catch (System.Exception e)
        {
            DebugLogger.Error(null, e, LogColor.Red);
            DebugLogger.Error(null, "Окно не может реагировать на открытие другого окна", LogColor.Red);
        }

        return false;
    }

    /// <summary>
    /// True when the window was added to the top or no queued window is open. Example: isOpen
    /// [false,false] gives true, and [false,true] gives false unless addedToTop. If that throws,
    /// the check is retried on WindowManager's own queue.
    /// </summary>
    public static bool NeedOpenWindow(List<WindowQueueObject> windowsObjects, bool addedToTop = false)
    {
        try
        {
            var activeStates = windowsObjects.Select(windowOb => windowOb.isOpen).ToList();

            return addedToTop || activeStates.All(isActive => isActive == false);
        }
        catch
        {
            windowsObjects = WindowManager.instance.WindowsQueue;

            var activeStates = windowsObjects.Select(windowOb => windowOb.isOpen).ToList();

            return addedToTop || activeStates.All(isActive => isActive == false);
        }
    }

    #endregion

    #region Window Opening

    public static bool CanOpenWindow(WindowQueueObject windowObject)
    {
        // A window that is already active cannot be opened again, and a missing Window also gives
        // false.
        if (windowObject.Window != null && !windowObject.Window.gameObject.activeSelf)
        {
            return true;
        }

        DebugLogger.Error(null, "Окно не может открыться. Это окно будет удалено из очереди, после чего менеджер запустит следующее окно из очереди.", LogColor.Orange);
        return false;
    }

    public static Window GetScript(GameObject windowPrefab)
    {
        var window = windowPrefab.GetComponent<Window>();
        if (!window)
        {
            DebugLogger.Error(null, "Скрипт окна отсутсвует на префабе. Результат поиска окна будет равен null, что весьма вероятно повлечет за собой ошибки.",
                LogColor.Red);
        }

        // An active prefab is switched off and logged, and its script is still returned.
        if (windowPrefab.activeSelf)
        {
            NGUITools.SetActive(windowPrefab, false);
            DebugLogger.Error(null, "Префаб окна " + windowPrefab.name + " изначально активирован. Его нужно отключать перед сохранением в префаб.", LogColor.Red);
        }

        return window;
    }

    public static bool IsPrefabNotNull(GameObject windowPrefab)
    {
        if (!windowPrefab)
            DebugLogger.Error(null, "Окно не было добавлено в WindowManager. Обновите ресурсы проекта. ", LogColor.Red);

        // Relies on the same bool conversion, so a destroyed prefab also counts as missing.
        return windowPrefab;
    }

    /// <summary>
    /// Предотвращает применение параметров в случае ошибки
    /// </summary>
    public static void SafeOpenWindow(WindowQueueObject windowObject)
    {
        try
        {
            windowObject.Window.OpenWindow(windowObject.Id, windowObject.ContentParams);
            // isOpen is set only after OpenWindow returns, so a failed open leaves it false, which
            // NeedOpenWindow counts as not open.
            windowObject.isOpen = true;
        }
        catch (System.Exception e)
        {
            DebugLogger.Error(null, e, LogColor.Magenta);
            DebugLogger.Log(null, "Произошла ошибка при открытии окна. Окно будет закрыто.", LogColor.Red);
            //Предполагает, что в префабе окна для ошибок Priority = 0, Time = 0, Delay = 0, Blocker = 0
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.WindowError);
            windowObject.Window.CloseWindow(false);
        }
    }

    #endregion
}
