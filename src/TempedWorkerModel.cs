using UnityEngine.SceneManagement;

/// <summary>
/// The workers hired for a while in a world are kept per world, under the key "Temped_Workers" and
/// the world's scene name.
/// </summary>
public static class TempedWorkerModel
{
    const string KEY_PREFIX = "Temped_Workers";

    /// <summary>
    /// The key of the given world's temped workers; with no scene name, of the world open now.
    /// </summary>
    public static string GetCurWorldTempedWorkersName(string sceneName = "")
    {
        if (string.IsNullOrEmpty(sceneName))
            sceneName = SceneManager.GetActiveScene().name;
        return KEY_PREFIX + sceneName;
    }
}
