// Stands in for the engine's WWW: file reads at once, http(s) GETs on a background task sent to Settings.WebAddress (offline without one).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new() { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] data;
        string failure;
        AudioClip clip;

        public WWW(string url)
        {
            this.url = url;
            if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                if (string.IsNullOrEmpty(Settings.WebAddress)) failure = "Cannot resolve destination host";
                else task = Task.Run(() => Get(url));
                return;
            }
            string path = url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
            try { data = File.ReadAllBytes(path); }
            catch (Exception e) { failure = e.Message; }
        }

        // Scheme, host and port become those of Settings.WebAddress; path and query are kept.
        async Task Get(string url)
        {
            try
            {
                var web = new Uri(Settings.WebAddress);
                var target = new UriBuilder(url) { Scheme = web.Scheme, Host = web.Host, Port = web.Port }.Uri;
                using var response = await http.GetAsync(target);
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { data = null; failure = e.Message; }
        }

        public string url { get; }
        public bool isDone => task == null || task.IsCompleted;
        // A yield on a request waits for its answer (bounded by the client's timeout), so simulated time does not outrun the network.
        public override bool keepWaiting { get { task?.Wait(); return !isDone; } }
        public string error => isDone ? failure : null;
        // As in Unity: empty while not done or when nothing was received; an HTTP error page's body is kept.
        public byte[] bytes => isDone && data != null ? data : Array.Empty<byte>();
        public string text => new StreamReader(new MemoryStream(bytes)).ReadToEnd();
        public int bytesDownloaded => bytes.Length;
        public AudioClip audioClip => clip ??= AudioClip.FromWav(bytes, Path.GetFileNameWithoutExtension(url ?? ""));

        public void Dispose() { }
    }
}
