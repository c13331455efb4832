// Stand-in for the Unity engine's Screen and SystemInfo: the device's screen size (set by the host,
// 1280x720 by default; dpi 0, unknown, as Unity reports it when the device does not) and its unique identifier (a hash of this machine and user, or what the host sets).
using System;
using System.Security.Cryptography;
using System.Text;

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
                return deviceId ??= Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
            }
            set { deviceId = value; }
        }
    }
}
