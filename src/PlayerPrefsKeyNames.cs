/*
 * Holds the key name string "timeCheckpoint" as a shared static field.
 */
using UnityEngine;

public class PlayerPrefsKeyNames
{
    public static string timeCheckpoint = "timeCheckpoint";
}
