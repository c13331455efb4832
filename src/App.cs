using System.IO;
using UnityEngine;

/// <summary>
/// The application's scene-wide state: the camera's input switches, the screen's size in inches,
/// the replace mode, the world the player travels to next, and debug copies of saved data.
/// </summary>
public class App : MonoBehaviour
{
    private static App _instance;

    // Screen size in inches, when the device reports no dpi.
    const float DefaultDpi = 160f;

    public float screenInchFloat;
    public bool replaceMode;
    public bool needChangeWorld;
    public GameObject friendBonusPrefab;

    private string changeWorldName = string.Empty;

    public static App instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<App>();
            }
            return _instance;
        }
    }

    public string ChangeWorldName
    {
        get { return changeWorldName; }
    }

    public void SetChangeWorldName(string worldName)
    {
        changeWorldName = worldName;
    }

    /// <summary>
    /// Writes a copy of the data under the persistent data folder, named as given.
    /// </summary>
    public static void WriteFile(string fileName, string data)
    {
        try
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), data);
        }
        catch (IOException e)
        {
            Debug.LogWarning("WriteFile " + fileName + ": " + e.Message);
        }
    }

    /// <summary>
    /// The screen's diagonal in inches.
    /// </summary>
    public void InitScreenInch()
    {
        float dpi = Screen.dpi > 0 ? Screen.dpi : DefaultDpi;
        float width = Screen.width / dpi;
        float height = Screen.height / dpi;
        screenInchFloat = Mathf.Sqrt(width * width + height * height);
    }

    /// <summary>
    /// Lets the player move the camera or not. With enableScale the zoom follows too; reSetTouch
    /// drops the touch in progress, so it does not move the camera once enabled.
    /// </summary>
    public void EnableDisableCamera(bool enableMoving, bool enableScale = true, bool reSetTouch = true)
    {
        CameraControl control = Camera.main != null ? Camera.main.GetComponent<CameraControl>() : null;
        if (control != null)
        {
            control.enabled = enableMoving;
            if (reSetTouch)
                control.ResetTouch();
        }

        if (enableScale && MonoSingleton<CameraScale>.Instance != null)
        {
            MonoSingleton<CameraScale>.Instance.enabled = enableMoving;
        }
    }
}
