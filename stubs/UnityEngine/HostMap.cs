// A setting of the stand-ins, not an engine API: which host names stand for this machine. The game's
// own URL lines stay as they are; a request to a mapped host goes to the address mapped for it (the
// server stand-in on a loopback port). Set by the host, or by GAME_HOSTS="name=127.0.0.1:port,...".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class HostMap
    {
        static readonly Dictionary<string, string> map = Load();

        static Dictionary<string, string> Load()
        {
            var m = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                if (kv.Length == 2) m[kv[0].Trim()] = kv[1].Trim();
            }
            return m;
        }

        /// <summary>Sends requests for host to authority ("127.0.0.1:port").</summary>
        public static void Map(string host, string authority) { lock (map) map[host] = authority; }

        /// <summary>The URL with a mapped host replaced by its address (plain http on loopback).</summary>
        public static string Resolve(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return url;
            string authority;
            lock (map) if (!map.TryGetValue(uri.Host, out authority)) return url;
            return "http://" + authority + uri.PathAndQuery;
        }
    }
}
