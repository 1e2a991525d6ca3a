// Stand-in for Unity's UnityEngine.WWW and UnityEngine.WWWForm (no network here): form encoding, and WWW on top of the UnityWebRequest stand-in.
using System;
using System.Collections.Generic;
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
        }

        readonly List<Field> fields = new List<Field>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new Field { name = fieldName, value = Encoding.UTF8.GetBytes(value ?? "") });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", "application/x-www-form-urlencoded" }
                };
            }
        }

        // name=value&... (URL-encoded).
        public byte[] data
        {
            get
            {
                var parts = new List<string>();
                foreach (var f in fields)
                    parts.Add(Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.value)));
                return Encoding.UTF8.GetBytes(string.Join("&", parts));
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

        public override bool keepWaiting { get { return !request.isDone; } }
        public byte[] bytes { get { return request.downloadHandler.data ?? new byte[0]; } }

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
