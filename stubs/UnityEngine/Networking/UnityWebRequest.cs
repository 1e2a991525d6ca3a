// Stand-in for Unity's UnityEngine.Networking web requests (no network here): each request is answered on the next frame by the in-process WebServiceStandIn.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation operation;

        public string method { get; set; }
        public string url { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }

        public UnityWebRequest() : this(null, kHttpVerbGET) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData != null)
            {
                r.uploadHandler = new UploadHandlerRaw(formData.data);
                foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            }
            return r;
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            return Post(uri, postData, "application/x-www-form-urlencoded");
        }

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")));
            r.SetRequestHeader("Content-Type", contentType);
            return r;
        }

        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }

        public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }
        public string GetRequestHeader(string name) { string v; return requestHeaders.TryGetValue(name, out v) ? v : null; }
        public string GetResponseHeader(string name) { string v; return responseHeaders.TryGetValue(name, out v) ? v : null; }
        public Dictionary<string, string> GetResponseHeaders() { return new Dictionary<string, string>(responseHeaders); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            result = Result.InProgress;
            Engine.Post(Finish);
            return operation;
        }

        // Runs on the next frame: the stand-in services answer at once.
        void Finish()
        {
            if (isDone) return;
            string contentType = GetRequestHeader("Content-Type") ?? (uploadHandler != null ? uploadHandler.contentType : null);
            var response = WebServiceStandIn.Send(method ?? kHttpVerbGET, url, contentType, uploadHandler != null ? uploadHandler.data : null);
            if (response.connectionError)
            {
                result = Result.ConnectionError;
                error = response.error ?? "Cannot connect to destination host";
                responseCode = 0;
            }
            else
            {
                responseCode = response.code;
                result = response.code >= 400 ? Result.ProtocolError : Result.Success;
                if (result == Result.ProtocolError) error = "HTTP/1.1 " + response.code + " " + (response.error ?? "Error");
                byte[] data = response.data ?? (response.text != null ? Encoding.UTF8.GetBytes(response.text) : new byte[0]);
                responseHeaders["Content-Length"] = data.Length.ToString();
                if (downloadHandler != null) downloadHandler.Receive(data);
            }
            isDone = true;
            operation.Complete();
        }

        public void Abort()
        {
            if (isDone) return;
            result = Result.ConnectionError;
            error = "Request aborted";
            isDone = true;
            if (operation != null) operation.Complete();
        }

        public void Dispose()
        {
            if (downloadHandler != null) downloadHandler.Dispose();
            if (uploadHandler != null) uploadHandler.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        byte[] received;
        public bool isDone { get; private set; }
        public byte[] data { get { return received; } }
        public string text { get { return received == null ? "" : Encoding.UTF8.GetString(received); } }

        internal void Receive(byte[] bytes)
        {
            received = bytes;
            isDone = true;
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
