// Stand-in for the SimpleJSON library (no Unity asset here): a JSON node tree; parsing is handed to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        // A missing key of an object reads as a placeholder that attaches itself on the first Add,
        // so chains such as node["Data"].Add(...) and node["a"]["b"] never meet a null reference.
        public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(null, null); } set { } }
        /// <summary>
        /// On a leaf node both indexers give a placeholder with no parent, which equals null and
        /// whose Add attaches nothing, where SimpleJSON's base indexers return null.
        /// </summary>
        public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(null, null); } set { } }
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) { Add("", aItem); }
        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual bool HasKey(string aKey) { return false; }

        internal virtual IEnumerable<KeyValuePair<string, JSONNode>> Pairs() { yield break; }

        public IEnumerable<KeyValuePair<string, JSONNode>> Linq { get { return Pairs(); } }
        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return Pairs().GetEnumerator(); }

        public virtual double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
            }
        }
        public int AsInt { get { return (int)AsDouble; } }
        public virtual bool AsBool
        {
            get
            {
                bool b;
                return bool.TryParse(Value, out b) ? b : !string.IsNullOrEmpty(Value);
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            WriteTo(sb, 0, 0, JSONTextMode.Compact);
            return sb.ToString();
        }

        internal abstract void WriteTo(StringBuilder sb, int indent, int level, JSONTextMode mode);

        internal static bool IsMissing(JSONNode n) { return ReferenceEquals(n, null) || n is JSONNull || n is JSONLazyCreator; }

        // ---- conversions ----
        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)new JSONNull() : new JSONString(s); }
        // An object or array reads as its JSON text ("log: " + node, JsonUtility.FromJson<T>(node)).
        public static implicit operator string(JSONNode d)
        {
            if (IsMissing(d)) return null;
            // Unlike SimpleJSON, where an object or array converts to an empty string, this stub
            // gives the node's compact JSON text, for example {"a":1}.
            return d is JSONObject || d is JSONArray ? d.ToString() : d.Value;
        }
        public static implicit operator double(JSONNode d) { return IsMissing(d) ? 0.0 : d.AsDouble; }
        public static implicit operator JSONNode(int n) { return new JSONNumber(n); }
        public static implicit operator int(JSONNode d) { return IsMissing(d) ? 0 : d.AsInt; }
        public static implicit operator bool(JSONNode d) { return !IsMissing(d) && d.AsBool; }
        public static implicit operator JSONNode(KeyValuePair<string, JSONNode> kv) { return kv.Value; }

        // ---- equality: data["code"] == 200, node == "text", node == null ----
        public static bool operator ==(JSONNode a, object b) { return Same(a, b); }
        public static bool operator !=(JSONNode a, object b) { return !Same(a, b); }
        public override bool Equals(object obj) { return Same(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool Same(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aMissing = IsMissing(a);
            bool bMissing = b == null || b is JSONNull || b is JSONLazyCreator;
            if (aMissing || bMissing) return aMissing && bMissing;
            var bn = b as JSONNode;
            if (bn != null)
            {
                if (a is JSONNumber && bn is JSONNumber) return a.AsDouble == bn.AsDouble;
                if (a is JSONBool && bn is JSONBool) return a.AsBool == bn.AsBool;
                if (a is JSONString && bn is JSONString) return a.Value == bn.Value;
                return false;
            }
            if (b is string) return a.Value == (string)b;
            if (b is bool) return a.AsBool == (bool)b;
            if (b is IConvertible && !(b is char))
            {
                double d;
                if (a is JSONNumber) return a.AsDouble == Convert.ToDouble(b, CultureInfo.InvariantCulture);
                if (a is JSONString && double.TryParse(a.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d == Convert.ToDouble(b, CultureInfo.InvariantCulture);
            }
            return false;
        }

        // ---- parsing ----
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            try
            {
                var reader = new JsonTextReader(new StringReader(aJSON))
                {
                    DateParseHandling = DateParseHandling.None,
                    FloatParseHandling = FloatParseHandling.Double
                };
                return FromToken(JToken.ReadFrom(reader));
            }
            catch (JsonException)
            {
                // Text that is not JSON (a plain answer such as "Not Found") reads as one string node.
                return new JSONString(aJSON.Trim());
            }
        }

        internal static JSONNode FromToken(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var o = new JSONObject();
                    foreach (var p in ((JObject)t).Properties()) o.Add(p.Name, FromToken(p.Value));
                    return o;
                case JTokenType.Array:
                    var a = new JSONArray();
                    foreach (var item in (JArray)t) a.Add(FromToken(item));
                    return a;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return new JSONNumber(double.Parse(t.ToString(Formatting.None), NumberStyles.Float, CultureInfo.InvariantCulture));
                case JTokenType.Boolean:
                    return new JSONBool((bool)t);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return new JSONNull();
                default:
                    return new JSONString((string)t);
            }
        }

        internal static void Newline(StringBuilder sb, int indent, int level, JSONTextMode mode)
        {
            if (mode != JSONTextMode.Indent) return;
            sb.Append('\n').Append(' ', indent * level);
        }
    }

    public class JSONObject : JSONNode
    {
        readonly List<string> order = new List<string>();
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode n;
                return aKey != null && dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey);
            }
            set { Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < order.Count ? dict[order[aIndex]] : new JSONLazyCreator(null, null); }
            set { if (aIndex >= 0 && aIndex < order.Count) dict[order[aIndex]] = value ?? new JSONNull(); }
        }

        public override int Count { get { return order.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (IsMissing(aItem)) aItem = new JSONNull();
            // An empty or null key gets a fresh Guid, so Add(item) on an object, which passes "",
            // stores each item under a new key. SimpleJSON gives a Guid only to a null key and
            // keeps "" as an ordinary key, so each such call overwrites the same entry.
            if (string.IsNullOrEmpty(aKey)) aKey = Guid.NewGuid().ToString();
            if (!dict.ContainsKey(aKey)) order.Add(aKey);
            dict[aKey] = aItem;
        }

        public override JSONNode Remove(string aKey)
        {
            JSONNode n;
            if (aKey == null || !dict.TryGetValue(aKey, out n)) return null;
            dict.Remove(aKey);
            order.Remove(aKey);
            return n;
        }

        public override bool HasKey(string aKey) { return aKey != null && dict.ContainsKey(aKey); }

        internal override IEnumerable<KeyValuePair<string, JSONNode>> Pairs()
        {
            foreach (var k in order.ToArray()) yield return new KeyValuePair<string, JSONNode>(k, dict[k]);
        }

        internal override void WriteTo(StringBuilder sb, int indent, int level, JSONTextMode mode)
        {
            sb.Append('{');
            for (int i = 0; i < order.Count; i++)
            {
                if (i > 0) sb.Append(',');
                Newline(sb, indent, level + 1, mode);
                sb.Append(JsonConvert.ToString(order[i])).Append(mode == JSONTextMode.Indent ? ": " : ":");
                dict[order[i]].WriteTo(sb, indent, level + 1, mode);
            }
            if (order.Count > 0) Newline(sb, indent, level, mode);
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONLazyCreator(this, null); }
            set
            {
                if (IsMissing(value)) value = new JSONNull();
                if (aIndex >= 0 && aIndex < list.Count) list[aIndex] = value;
                else list.Add(value);
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, null); }
            set { Add(value); }
        }

        public override int Count { get { return list.Count; } }

        public override void Add(string aKey, JSONNode aItem) { list.Add(IsMissing(aItem) ? new JSONNull() : aItem); }

        internal override IEnumerable<KeyValuePair<string, JSONNode>> Pairs()
        {
            foreach (var n in list.ToArray()) yield return new KeyValuePair<string, JSONNode>(string.Empty, n);
        }

        internal override void WriteTo(StringBuilder sb, int indent, int level, JSONTextMode mode)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                Newline(sb, indent, level + 1, mode);
                list[i].WriteTo(sb, indent, level + 1, mode);
            }
            if (list.Count > 0) Newline(sb, indent, level, mode);
            sb.Append(']');
        }
    }

    public class JSONString : JSONNode
    {
        string data;
        public JSONString(string aData) { data = aData ?? ""; }
        public override string Value { get { return data; } set { data = value ?? ""; } }
        internal override void WriteTo(StringBuilder sb, int indent, int level, JSONTextMode mode) { sb.Append(JsonConvert.ToString(data)); }
    }

    public class JSONNumber : JSONNode
    {
        double data;
        public JSONNumber(double aData) { data = aData; }
        public override double AsDouble { get { return data; } }
        public override bool AsBool { get { return data != 0; } }
        public override string Value
        {
            get
            {
                if (Math.Floor(data) == data && Math.Abs(data) < 1e15) return ((long)data).ToString(CultureInfo.InvariantCulture);
                return data.ToString("R", CultureInfo.InvariantCulture);
            }
            set { double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out data); }
        }
        internal override void WriteTo(StringBuilder sb, int indent, int level, JSONTextMode mode) { sb.Append(Value); }
    }

    public class JSONBool : JSONNode
    {
        bool data;
        public JSONBool(bool aData) { data = aData; }
        public override bool AsBool { get { return data; } }
        public override double AsDouble { get { return data ? 1 : 0; } }
        public override string Value { get { return data ? "true" : "false"; } set { bool.TryParse(value, out data); } }
        internal override void WriteTo(StringBuilder sb, int indent, int level, JSONTextMode mode) { sb.Append(Value); }
    }

    public class JSONNull : JSONNode
    {
        public override string Value { get { return "null"; } set { } }
        public override bool AsBool { get { return false; } }
        internal override void WriteTo(StringBuilder sb, int indent, int level, JSONTextMode mode) { sb.Append("null"); }
    }

    // The placeholder a missing key or index reads as. Adding to it creates the container and
    // attaches it to its parent under that key; until then it equals null and reads as empty.
    internal class JSONLazyCreator : JSONNode
    {
        JSONNode parent;
        readonly string key;
        JSONNode created;

        public JSONLazyCreator(JSONNode aParent, string aKey) { parent = aParent; key = aKey; }

        JSONNode Create(JSONContainerType type)
        {
            if (created != null) return created;
            created = type == JSONContainerType.Array ? (JSONNode)new JSONArray() : new JSONObject();
            if (parent != null)
            {
                if (key == null) parent.Add(created);
                else parent.Add(key, created);
            }
            parent = null;
            return created;
        }

        public override JSONNode this[string aKey]
        {
            get { return created != null ? created[aKey] : new JSONLazyCreator(this, aKey); }
            set { Create(JSONContainerType.Object).Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            get { return created != null ? created[aIndex] : new JSONLazyCreator(this, null); }
            set { Create(JSONContainerType.Array).Add(value); }
        }

        public override void Add(JSONNode aItem) { Create(JSONContainerType.Array).Add(aItem); }
        public override void Add(string aKey, JSONNode aItem) { Create(JSONContainerType.Object).Add(aKey, aItem); }
        public override string ToString() { return ""; }
        internal override void WriteTo(StringBuilder sb, int indent, int level, JSONTextMode mode) { sb.Append("null"); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
    }
}
