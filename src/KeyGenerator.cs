/*
 * Returns an integer key kept in PlayerPrefs. A random key is generated and saved the first time,
 * or whenever the stored value is zero, and SaveKey overwrites it.
 */
using UnityEngine;
using CustomLogger;

public class KeyGenerator {

    private static string _key = "languge";

	public static int GenerateXORKey()
	{
	    var xorKey = 0;
        if(PlayerPrefs.HasKey(_key))
            xorKey = PlayerPrefs.GetInt(_key, 0);
	    // Zero means no key: GetInt returns 0 when the entry is missing, and Random.Range with
	    // these bounds never yields 0.
	    if (xorKey == 0)
	    {
	        xorKey = GeneratedNewkey();
	        PlayerPrefs.SetInt(_key, xorKey);
	    }
	    return xorKey;
	}

    private static int GeneratedNewkey()
    {
        int min = 1000000000;
        int max = int.MaxValue;
        int key = Random.Range(min, max);
        DebugLogger.Log("New Stock Key Was Generated");
        return key;
    }

    public static void SaveKey(int key)
    {
        PlayerPrefs.SetInt(_key, key);
    }
}
