using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using SaveManagerNamespace;

/// <summary>
/// The game's texts in the current language. PickLanguage chooses the language (the saved
/// CurrentLanguage code, else the device's language when the game has it, else Russian) and fills
/// localeDictionary from Resources/Locale/&lt;code&gt;, a JSON object of key to text. A key the
/// locale lacks is missing from the dictionary.
/// </summary>
public class Lang
{
    public static Dictionary<string, string> localeDictionary = new Dictionary<string, string>();

    // Codes in the order of the Language enum.
    static readonly string[] codes = { "ru", "en", "de", "pl", "es", "fr", "it", "nl", "pt" };
    static Language currLanguage = Language.Russian;

    public static void PickLanguage()
    {
        int saved = Array.IndexOf(codes, (string)PrefsManager.GetObj(PrefsTypes.CurrentLanguage));
        Language device;
        if (saved >= 0)
            currLanguage = (Language)saved;
        // The enum's names are the engine's SystemLanguage names.
        else if (Enum.TryParse(Application.systemLanguage.ToString(), out device))
            currLanguage = device;
        else
            currLanguage = Language.Russian;

        // Every supported language ships a locale file; a missing one throws here.
        TextAsset textAsset = Resources.Load<TextAsset>("Locale/" + GetCurrLanguage());
        localeDictionary = JsonMapper.ToObject<Dictionary<string, string>>(textAsset.text);
    }

    public static string GetCurrLanguage()
    {
        return codes[(int)currLanguage];
    }

    /// <summary>
    /// The game data's texts stand at paths that are locale keys ("storage:8:title" is
    /// data["storage"]["8"]["title"]): each text with an entry is replaced by it.
    /// </summary>
    public static void TranslateGameData(JsonData data)
    {
        if (data != null)
            TranslateNode(data, string.Empty);
    }

    static void TranslateNode(JsonData node, string path)
    {
        if (node.IsObject) {
            foreach (string key in new List<string>(node.Keys))
                node[key] = TranslateChild(node[key], path + key);
        } else if (node.IsArray) {
            for (int i = 0; i < node.Count; i++)
                node[i] = TranslateChild(node[i], path + i);
        }
    }

    static JsonData TranslateChild(JsonData child, string path)
    {
        string text;
        if (child == null)
            return null;
        if (child.IsString)
            return localeDictionary.TryGetValue(path, out text) ? new JsonData(text) : child;
        TranslateNode(child, path + ":");
        return child;
    }
}
