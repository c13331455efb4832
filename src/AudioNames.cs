using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits beside SoundManager and gives each clip its priority. When every channel is busy a clip
/// replaces one of the same or a lower priority; 0 (and any clip not listed) is never played over
/// another.
/// </summary>
public class AudioNames : MonoBehaviour
{
    [System.Serializable]
    public class AudioPriority
    {
        public string name;
        public int priority;
    }

    public List<AudioPriority> priorities = new List<AudioPriority>();

    public int GetAudioPriority(string clipName)
    {
        foreach (AudioPriority item in priorities)
        {
            if (item.name == clipName)
                return item.priority;
        }
        return 0;
    }
}
