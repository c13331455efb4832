// Stand-in for the game's server: an HTTP listener on a free loopback port. The game posts forms with
// "ctr" and "act" fields (and fetches asset bundles by path); each route the game sends has a handler
// here that answers the plainest reply the game's own parser accepts, computed from what it was sent
// and what it stored. A request no handler knows is logged and answered 404. What it stored is kept in a
// file (store.json under the setting GAME_SERVER_DATA_PATH, else a folder "ServerData" in the working
// directory), read at its start and written after each request, so it keeps it across starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        public delegate string Handler(Dictionary<string, string> form, Server server);

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Handler> routes = new Dictionary<string, Handler>();
        readonly Dictionary<string, Handler> posts = new Dictionary<string, Handler>();
        readonly Dictionary<string, Func<string, byte[]>> files = new Dictionary<string, Func<string, byte[]>>();
        Thread thread;

        /// <summary>What the server keeps between requests (saves, users...), by key; locked while a handler runs.</summary>
        public readonly Dictionary<string, string> Store = new Dictionary<string, string>();
        readonly string dataPath = Environment.GetEnvironmentVariable("GAME_SERVER_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "ServerData");
        string StoreFile { get { return Path.Combine(dataPath, "store.json"); } }
        public int Port { get; private set; }
        public string Authority { get { return "127.0.0.1:" + Port; } }
        public string BaseUrl { get { return "http://" + Authority + "/"; } }

        /// <summary>Answers the form posts whose ctr and act fields are these; ctr "*" stands for any
        /// controller that has no route of its own for this act (the game sends a unit's type as ctr).</summary>
        public void Route(string ctr, string act, Handler handler) { lock (routes) routes[ctr + "/" + act] = handler; }

        /// <summary>Answers the form posts without ctr and act fields sent to this path.</summary>
        public void RoutePost(string path, Handler handler) { lock (posts) posts[path] = handler; }

        /// <summary>Whether the billing stand-in made this order of this product paid (only a test's own
        /// GoogleIAB.TestSetNextPurchasePaid call does).</summary>
        public static bool IsOrderPaid(string orderId, string productId) { return GoogleIAB.IsPaid(orderId, productId); }

        /// <summary>Answers GET requests under a path prefix with the bytes the function gives (null: 404).</summary>
        public void Serve(string pathPrefix, Func<string, byte[]> content) { lock (files) files[pathPrefix] = content; }

        public void Start()
        {
            if (File.Exists(StoreFile))
                foreach (var kept in JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(StoreFile))) Store[kept.Key] = kept.Value;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
                finally { context.Response.Close(); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            byte[] body = null;
            if (request.HttpMethod == "POST")
            {
                string text;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
                var form = ParseForm(text);
                form.TryGetValue("ctr", out string ctr);
                form.TryGetValue("act", out string act);
                Handler handler = null;
                if (ctr == null && act == null) lock (posts) posts.TryGetValue(request.Url.AbsolutePath, out handler);
                else lock (routes) if (!routes.TryGetValue(ctr + "/" + act, out handler)) routes.TryGetValue("*/" + act, out handler);
                if (handler != null) lock (Store)
                {
                    body = Encoding.UTF8.GetBytes(handler(form, this) ?? "");
                    Directory.CreateDirectory(dataPath);
                    File.WriteAllText(StoreFile, JsonConvert.SerializeObject(Store));
                }
                else Console.Error.WriteLine("GameServer: no route for " + request.Url.AbsolutePath + " ctr=" + ctr + " act=" + act);
            }
            else
            {
                string path = request.Url.AbsolutePath;
                string prefix;
                lock (files) prefix = files.Keys.Where(k => path.StartsWith(k, StringComparison.Ordinal)).OrderByDescending(k => k.Length).FirstOrDefault();
                if (prefix != null) body = files[prefix](path.Substring(prefix.Length));
                if (body == null) Console.Error.WriteLine("GameServer: nothing at " + path);
            }
            if (body == null) { context.Response.StatusCode = 404; return; }
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        static Dictionary<string, string> ParseForm(string text)
        {
            var form = new Dictionary<string, string>();
            var parsed = HttpUtility.ParseQueryString(text);
            foreach (string key in parsed.AllKeys) if (key != null) form[key] = parsed[key];
            return form;
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }
    }
}
