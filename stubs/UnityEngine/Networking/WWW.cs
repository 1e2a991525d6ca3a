// Stand-in for Unity's UnityEngine.WWW and UnityEngine.WWWForm (no network here): form encoding, and WWW on top of the UnityWebRequest stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        class Field
        {
            public string name;
            public byte[] value;
            public string fileName;
            public string mimeType;
        }

        readonly List<Field> fields = new List<Field>();
        readonly string boundary = "----FormBoundary" + Guid.NewGuid().ToString("N");
        bool binary;

        public void AddField(string fieldName, string value)
        {
            fields.Add(new Field { name = fieldName, value = Encoding.UTF8.GetBytes(value ?? "") });
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            binary = true;
            fields.Add(new Field { name = fieldName, value = contents ?? new byte[0], fileName = fileName ?? fieldName + ".dat", mimeType = mimeType ?? "application/octet-stream" });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", binary ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded" }
                };
            }
        }

        // Without binary fields: name=value&... (URL-encoded); with them: multipart/form-data.
        public byte[] data
        {
            get
            {
                if (!binary)
                {
                    var parts = new List<string>();
                    foreach (var f in fields)
                        parts.Add(Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.value)));
                    return Encoding.UTF8.GetBytes(string.Join("&", parts));
                }
                var ms = new MemoryStream();
                foreach (var f in fields)
                {
                    string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\""
                        + (f.fileName != null ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType : "") + "\r\n\r\n";
                    ms.Write(Encoding.UTF8.GetBytes(head));
                    ms.Write(f.value);
                    ms.Write(Encoding.UTF8.GetBytes("\r\n"));
                }
                ms.Write(Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
                return ms.ToArray();
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public WWW(string url, WWWForm form)
        {
            request = UnityWebRequest.Post(url, form);
            request.SendWebRequest();
        }

        public override bool keepWaiting { get { return !request.isDone; } }
        public bool isDone { get { return request.isDone; } }
        public string url { get { return request.url; } }
        public string error { get { return request.isDone && request.result != UnityWebRequest.Result.Success ? request.error : null; } }
        public byte[] bytes { get { return request.downloadHandler.data ?? new byte[0]; } }
        public string text { get { return request.downloadHandler.text; } }

        // A blank texture of the downloaded image's size.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { request.Dispose(); }
    }
}
