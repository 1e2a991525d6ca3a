// Stand-in for Unity's UnityEngine.Networking web requests (no network here): each request is answered on the next frame by the in-process WebServiceStandIn.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation operation;

        public string method { get; set; }
        public string url { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), null);
            if (formData != null)
            {
                r.uploadHandler = new UploadHandlerRaw(formData.data);
                foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            }
            return r;
        }

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")));
            r.SetRequestHeader("Content-Type", contentType);
            return r;
        }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }
        public string GetRequestHeader(string name) { string v; return requestHeaders.TryGetValue(name, out v) ? v : null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call just returns the first operation here, whereas Unity throws because a
            // request can be sent only once.
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation();
            result = Result.InProgress;
            Engine.Post(Finish);
            return operation;
        }

        // Runs on the next frame: the stand-in services answer at once.
        void Finish()
        {
            if (isDone) return;
            string contentType = GetRequestHeader("Content-Type") ?? (uploadHandler != null ? uploadHandler.contentType : null);
            var response = WebServiceStandIn.Send(method ?? "GET", url, contentType, uploadHandler != null ? uploadHandler.data : null);
            if (response.connectionError)
            {
                result = Result.ConnectionError;
                error = response.error ?? "Cannot connect to destination host";
            }
            else
            {
                result = response.code >= 400 ? Result.ProtocolError : Result.Success;
                if (result == Result.ProtocolError) error = "HTTP/1.1 " + response.code + " " + (response.error ?? "Error");
                byte[] data = response.data ?? (response.text != null ? Encoding.UTF8.GetBytes(response.text) : new byte[0]);
                if (downloadHandler != null) downloadHandler.Receive(data);
            }
            isDone = true;
            operation.Complete();
        }

        public void Dispose()
        {
            if (downloadHandler != null) downloadHandler.Dispose();
            if (uploadHandler != null) uploadHandler.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public abstract class DownloadHandler : IDisposable
    {
        byte[] received;
        public byte[] data { get { return received; } }
        public string text { get { return received == null ? "" : Encoding.UTF8.GetString(received); } }

        internal void Receive(byte[] bytes)
        {
            received = bytes;
        }

        public virtual void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
            contentType = "application/octet-stream";
        }
    }
}
