using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the game's data assets (storage, quests, sales...) by type. An asset set from a
/// bundle (SetData) wins; otherwise the one shipped under Resources/Data/&lt;type name&gt; is loaded
/// once and kept. A type with no asset gives null after logging.
/// </summary>
public class ScriptableObjectManager
{
    const string DATA_PATH = "Data/";

    static ScriptableObjectManager _instance;
    public static ScriptableObjectManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new ScriptableObjectManager();
            return _instance;
        }
    }

    Dictionary<Type, ScriptableObject> data = new Dictionary<Type, ScriptableObject>();

    public T GetData<T>() where T : ScriptableObject
    {
        ScriptableObject asset;
        if (!data.TryGetValue(typeof(T), out asset) || asset == null)
        {
            asset = Resources.Load<T>(DATA_PATH + typeof(T).Name);
            if (asset == null)
            {
                Debug.LogError("No data " + typeof(T).Name);
                return null;
            }
            data[typeof(T)] = asset;
        }
        return (T)asset;
    }

    /// <summary>
    /// Replaces the asset of its type, e.g. the sales downloaded with the "scriptable" bundle.
    /// </summary>
    public void SetData(ScriptableObject asset)
    {
        data[asset.GetType()] = asset;
    }
}
