// The routes of the server stand-in: each ctr/act pair the game's compiled code sends, answered with
// the plainest reply the game's own parser of it accepts, from what was sent and what is stored.
using System;
using UnityEngine;

namespace Start
{
    public static class Routes
    {
        public static void RegisterAll(GameServer.Server server)
        {
            // ApplicationLoader.CheckAppVersionWebRequestCoroutine reads data.appVersion.
            server.Route("user", "version", (form, s) => "{\"data\":{\"appVersion\":\"" + Application.version + "\"}}");
            // UnixTime.CheckServerTimeWebRequestCoroutine reads data.__time (unix seconds) and data.ban.
            server.Route("user", "time", (form, s) => "{\"data\":{\"__time\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ",\"ban\":0}}");
        }
    }
}
