// Stand-in for the Unity engine's Screen and SystemInfo: the device's screen size (set by the host,
// 1280x720 by default; dpi 0, unknown, as Unity reports it when the device does not) and its unique identifier (each data
// folder is a device: an id made at the first ask and kept in the folder's file device_id; or what the host sets).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; }
    }

    public static class SystemInfo
    {
        static string deviceId;
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId != null) return deviceId;
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file);
            }
            set { deviceId = value; }
        }
    }
}
