// Unity engine stand-in (not Unity): WWW and UnityWebRequest doing real HTTP through .NET's HttpClient,
// which honours http_proxy; WWW also reads file:// URLs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    static class Http
    {
        static HttpClient client;

        /// <summary>Runs the request in the background; a failed connection or a status of 400 or more sets the error.</summary>
        internal static Task<(byte[] bytes, string error)> Send(Func<HttpRequestMessage> request)
        {
            Interlocked.Increment(ref Engine.pending);
            return Task.Run(async () =>
            {
                try
                {
                    client = client ?? new HttpClient();
                    using (var response = await client.SendAsync(request()))
                    {
                        var bytes = await response.Content.ReadAsByteArrayAsync();
                        int status = (int)response.StatusCode;
                        return (bytes, status >= 400 ? "HTTP/1.1 " + status + " " + response.ReasonPhrase : null);
                    }
                }
                catch (Exception e) { return (new byte[0], e.Message); }
                finally { Interlocked.Decrement(ref Engine.pending); }
            });
        }
    }

    public class WWW : IDisposable
    {
        readonly Task<(byte[] bytes, string error)> task;

        public WWW(string url)
        {
            if (url.StartsWith("file://"))
            {
                var path = "/" + url.Substring(7).TrimStart('/');
                task = Task.FromResult(File.Exists(path) ? (File.ReadAllBytes(path), (string)null) : (new byte[0], "Couldn't open file " + path));
            }
            else task = Http.Send(() => new HttpRequestMessage(HttpMethod.Get, url));
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? task.Result.error : null; } }
        public byte[] bytes { get { return isDone ? task.Result.bytes : null; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(bytes) : null; } }
        /// <summary>
        /// Unity decodes the bytes as an image; this texture only holds them.
        /// </summary>
        public Texture2D texture { get { return new Texture2D { bytes = bytes }; } }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        public string url, method, error;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public void SetRequestHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }

        public AsyncOperation Send()
        {
            var task = Http.Send(() =>
            {
                var request = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null) request.Content = new ByteArrayContent(uploadHandler.data);
                foreach (var h in headers)
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                return request;
            });
            return new AsyncOperation
            {
                finished = () =>
                {
                    if (!task.IsCompleted) return false;
                    // error and the download data are filled in only when isDone is read after the
                    // task ends; Unity sets them as soon as the request completes.
                    error = task.Result.error;
                    if (downloadHandler != null) downloadHandler.data = task.Result.bytes;
                    return true;
                }
            };
        }

        public void Dispose() { }
    }
}
