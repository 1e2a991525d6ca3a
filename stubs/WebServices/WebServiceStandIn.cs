// Stand-in for the game's web services (no network here): the game API, payment, file upload, room webhooks and IFSC hosts, answered in process by path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab;

public static partial class WebServiceStandIn
{
    public class Response
    {
        public long code;
        public string text;
        public byte[] data;
        public bool connectionError;
        public string error;
    }

    class Request
    {
        public string method;
        public Uri uri;
        public string path;                                       // lower case, no trailing slash
        public Dictionary<string, string> fields = new Dictionary<string, string>();
        public Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        public string this[string name] { get { string v; return fields.TryGetValue(name, out v) ? v : null; } }
    }

    // The game's API answers on each host the code names for it.
    static readonly string[] apiHosts = { "api.gameserver.example", "api.gameservice.example", "api.cardtable.example", "api.tablegame.example", "api.cardgame.example", "cardgame.example" };
    static readonly string[] pageHosts = { "www.gameportal.example", "cardrules.example" };

    public static Response Send(string method, string url, string contentType, byte[] body)
    {
        Uri uri;
        if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable
            || url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "https" && uri.Scheme != "http"))
            return Unreachable();
        var r = new Request { method = (method ?? "GET").ToUpperInvariant(), uri = uri, path = uri.AbsolutePath.TrimEnd('/').ToLowerInvariant() };
        ReadQuery(r, uri.Query);
        ReadBody(r, contentType, body);
        string host = uri.Host.ToLowerInvariant();
        Response answer = null;
        if (apiHosts.Contains(host)) answer = GameApi(r);
        else if (host == "api.tablehost.example" && (r.path == "/roomcreated" || r.path == "/roomclosed")) answer = Json(200, new { code = 200, message = "ok" });
        else if (host == "ifsc.razorpay.com") answer = Ifsc(r);
        else if (host == "payments.example") answer = PaymentGateway(r);
        else if (pageHosts.Contains(host)) answer = Text(200, "<html><head><title>" + host + uri.AbsolutePath + "</title></head><body>" + host + uri.AbsolutePath + "</body></html>");
        return answer ?? Unreachable();
    }

    // ---- answers ----
    static Response Unreachable() { return new Response { connectionError = true, error = "Cannot resolve destination host" }; }

    static Response Text(long code, string text) { return new Response { code = code, text = text, data = Encoding.UTF8.GetBytes(text) }; }

    static Response Json(long code, object body) { return Text(code, JsonConvert.SerializeObject(body)); }

    static string Num(double d) { return d.ToString(CultureInfo.InvariantCulture); }

    static double Amount(string s)
    {
        double d;
        return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
    }

    // ---- request parsing: query, URL-encoded form, multipart form or JSON body ----
    static void ReadQuery(Request r, string query)
    {
        // A page URL that already carries "?page=2" may get the caller's own "?a=b&..." appended.
        foreach (string pair in query.TrimStart('?').Split('&', '?'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string name = Unescape(eq < 0 ? pair : pair.Substring(0, eq));
            r.fields[name] = eq < 0 ? "" : Unescape(pair.Substring(eq + 1));
        }
    }

    static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

    static void ReadBody(Request r, string contentType, byte[] body)
    {
        if (body == null || body.Length == 0) return;
        string type = (contentType ?? "").ToLowerInvariant();
        if (type.StartsWith("multipart/form-data"))
        {
            string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) + 9).Trim('"');
            string all = Encoding.Latin1.GetString(body);
            foreach (string part in all.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (split < 0) continue;
                string head = part.Substring(0, split);
                string content = part.Substring(split + 4);
                if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                string name = Between(head, "name=\"", "\"");
                if (name == null) continue;
                byte[] bytes = Encoding.Latin1.GetBytes(content);
                if (head.Contains("filename=")) r.files[name] = bytes;
                else r.fields[name] = Encoding.UTF8.GetString(bytes);
            }
        }
        else if (type.StartsWith("application/json"))
        {
            foreach (var p in ((JObject)PlayFabBackend.ParseJson(Encoding.UTF8.GetString(body))).Properties())
                r.fields[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
        }
        else ReadQuery(r, Encoding.UTF8.GetString(body));
    }

    static string Between(string s, string start, string end)
    {
        int i = s.IndexOf(start, StringComparison.Ordinal);
        if (i < 0) return null;
        i += start.Length;
        int j = s.IndexOf(end, i, StringComparison.Ordinal);
        return j < 0 ? null : s.Substring(i, j - i);
    }

    // ---- IFSC lookup: a few invented branches; any other code is "Not Found" ----
    static readonly Dictionary<string, string[]> branches = new Dictionary<string, string[]>
    {
        { "EXBK0000001", new[] { "Example Bank", "Main Branch", "Mumbai", "Maharashtra" } },
        { "EXBK0000002", new[] { "Example Bank", "MG Road", "Bengaluru", "Karnataka" } },
        { "SMPL0001234", new[] { "Sample Cooperative Bank", "Park Street", "Kolkata", "West Bengal" } },
        { "DEMO0A1B2C3", new[] { "Demo Rural Bank", "Civil Lines", "Jaipur", "Rajasthan" } },
    };

    static Response Ifsc(Request r)
    {
        string code = r.uri.AbsolutePath.Trim('/').ToUpperInvariant();
        string[] b;
        if (r.method != "GET" || !branches.TryGetValue(code, out b)) return new Response { code = 404, text = "Not Found", data = Encoding.UTF8.GetBytes("Not Found"), error = "Not Found" };
        // Returns seven fields, with ADDRESS built from the branch and the city; the public
        // Razorpay IFSC service returns the branch's own postal address and more fields, such as
        // MICR and the payment flags.
        return Json(200, new { BANK = b[0], IFSC = code, BRANCH = b[1], CITY = b[2], STATE = b[3], BANKCODE = code.Substring(0, 4), ADDRESS = b[1] + ", " + b[2] });
    }
}
