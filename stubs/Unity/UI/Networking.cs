// Stands in for Unity networking (UnityWebRequest and its handlers, WWWForm, WWW) over HttpClient.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        internal byte[] received;
        internal string charset;

        public byte[] data => received;
        public bool isDone => received != null;

        public string text
        {
            get
            {
                if (received == null) return "";
                Encoding e = Encoding.UTF8;
                if (!string.IsNullOrEmpty(charset))
                    try { e = Encoding.GetEncoding(charset.Trim('"')); } catch (ArgumentException) { }
                return e.GetString(received);
            }
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false });

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;
        volatile bool done;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone => done;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest(uri, "POST")
            {
                downloadHandler = new DownloadHandlerBuffer(),
                uploadHandler = new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] }
            };

        public static string EscapeURL(string s)
        {
            if (s == null) throw new ArgumentNullException(nameof(s));
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            cancel = new CancellationTokenSource();
            CancellationToken token = cancel.Token;
            Task.Run(() => Run(token));
            return operation;
        }

        async Task Run(CancellationToken token)
        {
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    string path = FilePath(url);
                    if (!File.Exists(path)) { Finish(Result.ConnectionError, "Cannot connect to destination host"); return; }
                    byte[] bytes = await File.ReadAllBytesAsync(path, token);
                    if (downloadHandler != null) downloadHandler.received = bytes;
                    Finish(Result.Success, null);
                    return;
                }
                using var request = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data ?? Array.Empty<byte>());
                    string type = requestHeaders.TryGetValue("Content-Type", out string t) ? t
                        : uploadHandler.contentType ?? "application/octet-stream";
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                }
                foreach (var h in requestHeaders)
                    if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && !request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using HttpResponseMessage response = await client.SendAsync(request, token);
                byte[] body = await response.Content.ReadAsByteArrayAsync(token);
                responseCode = (long)response.StatusCode;
                if (downloadHandler != null)
                {
                    downloadHandler.charset = response.Content.Headers.ContentType?.CharSet;
                    downloadHandler.received = body;
                }
                if (responseCode >= 200 && responseCode < 300) Finish(Result.Success, null);
                else Finish(Result.ProtocolError, $"HTTP/1.1 {responseCode} {response.ReasonPhrase}".TrimEnd());
            }
            catch (HttpRequestException e)
            {
                SocketError? code = (e.InnerException as SocketException)?.SocketErrorCode;
                string message = code switch
                {
                    SocketError.HostNotFound or SocketError.TryAgain or SocketError.NoData => "Cannot resolve destination host",
                    SocketError.ConnectionRefused => "Cannot connect to destination host",
                    _ => e.Message
                };
                Finish(Result.ConnectionError, message);
            }
            catch (OperationCanceledException)
            {
                // If the token was not cancelled, the cancellation came from the shared
                // HttpClient's own timeout, which is 100 seconds by default, whereas a Unity
                // request has no timeout unless one is set.
                Finish(Result.ConnectionError, token.IsCancellationRequested ? "Request aborted" : "Request timeout");
            }
            catch (Exception e) when (e is UriFormatException or InvalidOperationException or NotSupportedException or ArgumentException or IOException)
            {
                Finish(Result.ConnectionError, e.Message);
            }
        }

        void Finish(Result r, string message)
        {
            result = r;
            error = message;
            Thread.MemoryBarrier();
            done = true;
            operation.isDone = true;
        }

        static string FilePath(string url)
        {
            string p = url.Substring(5).TrimStart('/', '\\');
            if (!(p.Length >= 2 && p[1] == ':')) p = "/" + p;
            if (!File.Exists(p) && File.Exists(Uri.UnescapeDataString(p))) p = Uri.UnescapeDataString(p);
            return p;
        }

        public void Dispose()
        {
            if (!done) cancel?.Cancel();
        }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, byte[] value, string fileName, string mimeType)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = Guid.NewGuid().ToString("N");
        bool containsFiles;

        public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            containsFiles = true;
            fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = containsFiles ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                var body = new MemoryStream();
                void Write(string s) { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); }
                if (!containsFiles)
                {
                    for (int k = 0; k < fields.Count; k++)
                        Write((k > 0 ? "&" : "") + UnityWebRequest.EscapeURL(fields[k].name) + "=" + UnityWebRequest.EscapeURL(Encoding.UTF8.GetString(fields[k].value)));
                    return body.ToArray();
                }
                foreach (var f in fields)
                {
                    Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
                    if (f.fileName != null) Write("; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType);
                    Write("\r\n\r\n");
                    body.Write(f.value, 0, f.value.Length);
                    Write("\r\n");
                }
                Write("--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            request = new UnityWebRequest(url, postData == null ? "GET" : "POST") { downloadHandler = new DownloadHandlerBuffer() };
            if (postData != null) request.uploadHandler = new UploadHandlerRaw(postData);
            if (headers != null)
                foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            request.SendWebRequest();
        }

        public string url => request.url;
        public bool isDone => request.isDone;
        public override bool keepWaiting => !isDone;
        public string text => isDone ? request.downloadHandler.text : "";
        public byte[] bytes => isDone ? request.downloadHandler.data ?? Array.Empty<byte>() : Array.Empty<byte>();

        public string error
        {
            get
            {
                if (!isDone || request.result == UnityWebRequest.Result.Success) return null;
                string e = request.error;
                return e.StartsWith("HTTP/1.1 ") ? e.Substring(9) : e;
            }
        }

        /// <summary>
        /// This stub never decodes pixels, unlike Unity: it keeps only the width and height read
        /// from a PNG or JPEG header, and any other non-empty data gives a blank 8 by 8 texture.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                if (b.Length == 0) return null;
                (int w, int h) = ImageSize(b) ?? (8, 8);
                return new Texture2D(w, h, TextureFormat.RGB24, false);
            }
        }

        static (int, int)? ImageSize(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return (BigEndian(b, 16, 4), BigEndian(b, 20, 4));
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return null;
            int i = 2;
            while (i + 3 < b.Length)
            {
                if (b[i] != 0xFF) return null;
                byte marker = b[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                int length = BigEndian(b, i + 2, 2);
                bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (sof && i + 8 < b.Length) return (BigEndian(b, i + 7, 2), BigEndian(b, i + 5, 2));
                i += 2 + length;
            }
            return null;
        }

        static int BigEndian(byte[] b, int offset, int count)
        {
            int v = 0;
            for (int k = 0; k < count; k++) v = (v << 8) | b[offset + k];
            return v;
        }

        public void Dispose() => request.Dispose();
    }
}
