// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP GET or POST on a background task; the
// coroutine that yields it resumes when the answer (or the error) is in. Asset bundles come through it too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { files.Add((fieldName, contents, fileName, mimeType)); }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", files.Count > 0 ? "multipart/form-data" : "application/x-www-form-urlencoded" } }; }
        }

        /// <summary>
        /// The files added by AddBinaryData are left out of this body. Unity's WWWForm.data gives a
        /// multipart body once any binary data is added.
        /// </summary>
        public byte[] data
        {
            get
            {
                string body = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
                return Encoding.UTF8.GetBytes(body);
            }
        }

        internal HttpContent ToContent()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            var multi = new MultipartFormDataContent();
            foreach (var f in fields) multi.Add(new StringContent(f.Value), f.Key);
            foreach (var f in files) multi.Add(new ByteArrayContent(f.data), f.name, f.file);
            return multi;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        volatile bool done;
        byte[] body = new byte[0];
        string errorText;
        Dictionary<string, string> headersReceived = new Dictionary<string, string>();
        int cacheVersion = -1;
        AssetBundle bundle;

        public string url { get; }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress here is only ever 0 or 1, while Unity's WWW reports fractions during the
        /// transfer.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public float uploadProgress { get { return done ? 1f : 0f; } }
        public int bytesDownloaded { get { return body.Length; } }
        public string error { get { return errorText; } }
        public byte[] bytes { get { return body; } }
        public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
        public Dictionary<string, string> responseHeaders { get { return headersReceived; } }
        public ThreadPriority threadPriority { get; set; }
        public override bool keepWaiting { get { return !done; } }

        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(body); return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(body); }
        public AssetBundle assetBundle { get { return bundle ?? (bundle = done && errorText == null ? AssetBundle.FromBytes(url.Substring(url.LastIndexOf('/') + 1), body) : null); } }

        /// <summary>A bundle from the cache when that version of the URL is there, else downloaded and cached.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            byte[] cached = Caching.Read(url, version);
            if (cached == null) return new WWW(url, version);
            var hit = new WWW(url, true);
            hit.Finish(cached, null);
            return hit;
        }
        WWW(string url, int version)
        {
            this.url = url;
            cacheVersion = version;
            Start(() => new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url) { this.url = url; Start(() => new HttpRequestMessage(HttpMethod.Get, url)); }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Start(() => new HttpRequestMessage(HttpMethod.Post, url) { Content = form.ToContent() });
        }
        public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string>()) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Start(() =>
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                foreach (var h in headers ?? new Dictionary<string, string>())
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                return request;
            });
        }

        protected WWW(string url, bool noRequest) { this.url = url; }

        void Start(Func<HttpRequestMessage> make)
        {
            NetworkActivity.Begin();
            Task.Run(async () =>
            {
                try
                {
                    HttpRequestMessage request = make();
                    request.RequestUri = new Uri(HostMap.Resolve(request.RequestUri.ToString()));
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        body = await response.Content.ReadAsByteArrayAsync();
                        var h = new Dictionary<string, string> { { "STATUS", "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase } };
                        foreach (var pair in response.Headers.Concat(response.Content.Headers)) h[pair.Key.ToUpperInvariant()] = string.Join(", ", pair.Value);
                        headersReceived = h;
                        if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                        else if (cacheVersion >= 0) Caching.Store(url, cacheVersion, body);
                    }
                }
                catch (Exception e)
                {
                    errorText = e.InnerException?.Message ?? e.Message;
                }
                finally { done = true; NetworkActivity.End(); }
            });
        }

        /// <summary>Ends a request made without a connection (a download served from the cache).</summary>
        protected void Finish(byte[] data, string errorMessage)
        {
            body = data ?? new byte[0];
            errorText = errorMessage;
            done = true;
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace("+", " ")); }

        /// <summary>
        /// Dispose does nothing here. In Unity it aborts a request still in flight.
        /// </summary>
        public void Dispose() { }
    }
}
