/*
 * Finds the scene configuration asset for the current world and caches it until the world name
 * changes.
 */
using UnityEngine;
using System.Linq;

public static class SceneConfigManager
{
    const string DEFAULT_CONFIG_NAME = "DefaultSceneConfig";

    static SceneConfigScriptableObject _currentSceneConfig;
    public static SceneConfigScriptableObject CurrentSceneConfig
    {
        get
        {
            // Reuses the cached config only while its SceneID equals the current world name.
            // Otherwise it reloads, so a world switch refreshes it on the next read.
            var c = _currentSceneConfig != null && _currentSceneConfig.SceneID.Equals(WorldManager.instance.currentWorldName) ? _currentSceneConfig : GetCurrentSceneConfig();
            _currentSceneConfig = c;
            return c;
        }
    }

    public static SceneConfigScriptableObject GetCurrentSceneConfig()
    { 
        var worldName = WorldManager.instance.currentWorldName;
        // Loads every config under Resources/ScriptableObjects on each call. The asset named
        // DefaultSceneConfig is the fallback, and First throws if that is missing too.
        var configs = Resources.LoadAll<SceneConfigScriptableObject>("ScriptableObjects/");
        var result = configs.FirstOrDefault(obj => obj.SceneID.Equals(worldName));
        if (result == null)
        {
            result = configs.First(obj => obj.name == DEFAULT_CONFIG_NAME);
        }
        return result;
    }
}
