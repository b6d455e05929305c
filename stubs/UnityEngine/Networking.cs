// Stand-in for UnityEngine.Networking and UnityEngine.Video (not Unity). UnityWebRequest sends real
// HTTP with .NET's HttpClient and maps the outcome to Unity's results (no answer: ConnectionError;
// an HTTP error status: ProtocolError, with its body kept). VideoPlayer is a device stand-in whose
// frames advance with the engine's frames; nothing is decoded or shown.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UploadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Task sending;

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        long responseCode;
        public bool isDone => sending != null && sending.IsCompleted;
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public UploadHandler uploadHandler { get; set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
        public static UnityWebRequest Put(string uri, byte[] bodyData) =>
            new UnityWebRequest(uri, "PUT") { uploadHandler = new UploadHandler { data = bodyData } };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            sending = Task.Run(Send);
            return new UnityWebRequestAsyncOperation { doneCheck = () => isDone };
        }

        async Task Send()
        {
            try
            {
                using var request = new HttpRequestMessage(new HttpMethod(method), url);
                string contentType = null;
                foreach (var h in headers)
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                if (uploadHandler?.data != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/octet-stream");
                }
                // A timeout of zero or less becomes 30 seconds in this stub; in Unity a timeout of
                // 0, the default, means the request never times out.
                using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30));
                using var response = await client.SendAsync(request, cts.Token);
                responseCode = (long)response.StatusCode;
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode) result = Result.Success;
                else
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException)
            {
                result = Result.ConnectionError;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity's Dispose frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public class VideoClip : Object
    {
        public ulong frameCount { get; set; } = 100;
    }

    // A MonoBehaviour here, so that the player loop sends it Update and its frames advance.
    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;

        public VideoSource source;
        public VideoClip clip;
        public string url;
        public RenderTexture targetTexture;
        public long frame { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isPrepared { get; private set; }
        public ulong frameCount => clip != null ? clip.frameCount : 100;
        readonly Dictionary<ushort, bool> mutes = new Dictionary<ushort, bool>();

        /// <summary>
        /// Preparing finishes at once here and raises prepareCompleted inside this call, whereas
        /// Unity prepares asynchronously and raises the event on a later frame.
        /// </summary>
        public void Prepare() { isPrepared = true; prepareCompleted?.Invoke(this); }
        public void Play()
        {
            if (!isPrepared) Prepare();
            isPlaying = true; isPaused = false;
        }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Stop() { isPlaying = false; isPaused = false; frame = 0; isPrepared = false; }
        public bool GetDirectAudioMute(ushort trackIndex) => mutes.TryGetValue(trackIndex, out var m) && m;
        public void SetDirectAudioMute(ushort trackIndex, bool mute) => mutes[trackIndex] = mute;

        /// <summary>
        /// Advances exactly one video frame per engine Update, whatever the elapsed time, while
        /// Unity advances by playback time.
        /// </summary>
        void Update()
        {
            if (!isPlaying) return;
            frame++;
            if ((ulong)frame < frameCount) return;
            loopPointReached?.Invoke(this);
            isPlaying = false;
            frame = (long)frameCount;
        }
    }
}
