/*
 * Reads and writes typed values in PlayerPrefs by PrefsTypes. PrefsData supplies the int or string
 * kind, CheckForUniques builds the key, and an optional step parses strings to ints before
 * writing. Most types use their enum name as the key, while SceneName and TempedWorkers get keys
 * derived from a scene name. Reads always build the key without a scene name, so they resolve
 * against the active world.
 */
using System;
using CustomLogger;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SaveManagerNamespace
{
    public static class PrefsManager
    {

        #region Static

        #region Uniques

        static string WorldUnique(string sceneName = "")
        {
            // With no scene name, the active scene's name becomes the key. For example, in scene
            // "Forest", SceneName is stored under "Forest".
            string worldUnique = SceneManager.GetActiveScene().name;

            if (sceneName != string.Empty)
                worldUnique = sceneName;

            return worldUnique;
        }

        static string TempedWorkersUnique(string sceneName = "")
        {
            // Always called, even when the next step replaces the result.
            string worldUnique = TempedWorkerModel.GetCurWorldTempedWorkersName(sceneName);

            // Example: the scene name "Forest" gives the key "Temped_WorkersForest".
            if (sceneName != string.Empty)
                worldUnique = "Temped_Workers" + sceneName;

            return worldUnique;
        }

        public static string CheckForUniques(PrefsTypes type, string sceneName = "")
        {
            string key = type.ToString();
            switch (type)
            {
                case PrefsTypes.SceneName:
                    key = WorldUnique(sceneName);
                    break;
                case PrefsTypes.TempedWorkers:
                    key = TempedWorkersUnique(sceneName);
                    break;
            }
            return key;
        }

        #endregion

        #region PlayerPrefs
        
        static void PlayerPrefsSet(PrefsReturnType type, string key, object data)
        {
            switch (type)
            {
                case PrefsReturnType.Int:
                    // Unboxing needs a boxed int, so a string here throws InvalidCastException
                    // unless CheckForConvertTypes converted it first.
                    int intData = (int)data;
                    PlayerPrefs.SetInt(key, intData);
                    break;
                case PrefsReturnType.String:
                    // A null value throws here.
                    string stringData = data.ToString();
                    PlayerPrefs.SetString(key, stringData);
                    break;
            }
        }

        static object PlayerPrefsGet(PrefsReturnType type, string key)
        {
            object obj = null;
            switch (type)
            {
                case PrefsReturnType.Int:
                    // A missing key reads as 0, or as an empty string in the case below.
                    obj = PlayerPrefs.GetInt(key);
                    break;
                case PrefsReturnType.String:
                    obj = PlayerPrefs.GetString(key);
                    break;
            }
            return obj;
        }
        
        #endregion

        #region Additional
        
        static object CheckForConvertTypes(PrefsReturnType retType, object data, bool needCheck = false)
        {
            if (!needCheck)
                return data;

            switch (retType)
            {
                case PrefsReturnType.Int:
                    Type type = data.GetType();
                    // Only strings are parsed, and int.Parse throws on text such as "abc". Values
                    // of other types pass through unchanged.
                    if (type == typeof(string))
                        data = int.Parse(data.ToString());
                    break;
            }

            return data;
        }

        #endregion

        #region GetSetType

        static void SetChoosePrefsReturnType(PrefsTypes type, object data, bool needCheck = false, string sceneName = "")
        {
            PrefsReturnType prefsReturnType = PrefsData.GetPrefsReturnType(type);

            // Types without a PrefsData entry are logged and skipped.
            if (prefsReturnType == PrefsReturnType.Null)
            {
                DebugLogger.Log("Need Add To PrefsManager static data:" + type);
                return;
            }

            string key = CheckForUniques(type, sceneName);

            data = CheckForConvertTypes(prefsReturnType, data, needCheck);

            PlayerPrefsSet(prefsReturnType, key, data);
        }

        static object GetChoosePrefsReturnType(PrefsTypes type)
        {
            PrefsReturnType prefsReturnType = PrefsData.GetPrefsReturnType(type);

            if (prefsReturnType == PrefsReturnType.Null)
            {
                DebugLogger.Log("Need Add To PrefsManager static data:" + type);
                return null;
            }

            // No scene name is passed, so SceneName and TempedWorkers are read for the active
            // world only.
            string key = CheckForUniques(type);

            object obj = PlayerPrefsGet(prefsReturnType, key);

            return obj;
        }
        
        public static void SetUserData(PrefsTypes type, object data)
        {
            SetChoosePrefsReturnType(type, data);
        }
        
        public static void SetObj(PrefsTypes type, object data)
        {
            SetChoosePrefsReturnType(type, data);
        }

        /// <summary>
        /// The scene name lets a save be written under another world's key.
        /// </summary>
        public static void SetObjLoadFromSave(PrefsTypes type, string sceneName, object data)
        {
            SetChoosePrefsReturnType(type, data, false, sceneName);
        }

        /// <summary>
        /// Use this when an Int setting may arrive as text; for example, "42" is stored as 42.
        /// </summary>
        public static void SetObjWithCheckDataType(PrefsTypes type, object data)
        {
            SetChoosePrefsReturnType(type, data, true);
        }

        public static object GetObj(PrefsTypes type)
        {
            object obj = GetChoosePrefsReturnType(type);
            return obj;
        }

        #endregion

        #endregion
    }
}
