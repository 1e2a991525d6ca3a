// Stand-in for the PlayFab SDK's core types (no PlayFab service here): settings, session context, errors, base models, serializer plugin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId = "GAME13";
        public static PlayFabAuthenticationContext staticPlayer = new PlayFabAuthenticationContext();
    }

    public class PlayFabAuthenticationContext
    {
        public string ClientSessionTicket;
        public string PlayFabId;
        public string EntityToken;
        public string EntityId;
        public string EntityType;

        public void ForgetAllCredentials()
        {
            ClientSessionTicket = PlayFabId = EntityToken = EntityId = EntityType = null;
        }
    }

    public enum PlayFabErrorCode
    {
        Success = 0,
        InternalServerError = 1110,
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountBanned = 1002,
        InvalidUsernameOrPassword = 1003,
        InvalidEmailAddress = 1005,
        EmailAddressNotAvailable = 1006,
        InvalidUsername = 1007,
        InvalidPassword = 1008,
        UsernameNotAvailable = 1009,
        UsersAlreadyFriends = 1183,
        LinkedAccountAlreadyClaimed = 1012,
        NameNotAvailable = 1058,
        NotAuthenticated = 1074,
        ServiceUnavailable = 1123,
        InvalidEntityToken = 1335,
        CloudScriptFunctionNotFound = 1340
    }

    public class PlayFabError
    {
        public string ApiEndpoint;
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
        public object CustomData;

        public override string ToString() { return GenerateErrorReport(); }

        public string GenerateErrorReport()
        {
            var sb = new StringBuilder();
            if (ApiEndpoint != null) sb.Append(ApiEndpoint).Append(": ");
            sb.Append(ErrorMessage);
            if (ErrorDetails != null)
                foreach (var kv in ErrorDetails)
                    sb.Append('\n').Append(kv.Key).Append(": ").Append(string.Join(", ", kv.Value));
            return sb.ToString();
        }
    }

    public interface IPlayFabPlugin { }

    /// <summary>
    /// This stub's interface declares only the untyped DeserializeObject, unlike the SDK's
    /// serializer plugin interface, which also declares generic deserialization and
    /// SerializeObject.
    /// </summary>
    public interface ISerializerPlugin : IPlayFabPlugin
    {
        object DeserializeObject(string json);
    }

    public enum PluginContract
    {
        PlayFab_Serializer,
        PlayFab_Transport
    }

    public static class PluginManager
    {
        static readonly Dictionary<string, IPlayFabPlugin> plugins = new Dictionary<string, IPlayFabPlugin>();

        /// <summary>
        /// Only the serializer contract gets a default plugin here, a Newtonsoft-based one cached
        /// under contract + "/" + instanceName. Any other contract that has nothing registered
        /// throws ArgumentException, whereas the PlayFab SDK also supplies a default transport
        /// plugin.
        /// </summary>
        public static T GetPlugin<T>(PluginContract contract, string instanceName = "") where T : IPlayFabPlugin
        {
            string key = contract + "/" + instanceName;
            IPlayFabPlugin plugin;
            if (!plugins.TryGetValue(key, out plugin))
            {
                if (contract != PluginContract.PlayFab_Serializer) throw new ArgumentException("No plugin for " + contract);
                plugins[key] = plugin = new Json.NewtonsoftSerializerPlugin();
            }
            return (T)plugin;
        }
    }
}

namespace PlayFab.Json
{
    // The SDK's plain JSON containers: objects as string-keyed dictionaries, arrays as lists,
    // leaves as string, long, double, bool or null.
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString() { return JsonConvert.SerializeObject(this); }
    }

    public class JsonArray : List<object>
    {
        public override string ToString() { return JsonConvert.SerializeObject(this); }
    }

    internal class NewtonsoftSerializerPlugin : ISerializerPlugin
    {
        public object DeserializeObject(string json)
        {
            var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return Plain(JToken.ReadFrom(reader));
        }

        internal static object Plain(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var o = new JsonObject();
                    foreach (var p in ((JObject)t).Properties()) o[p.Name] = Plain(p.Value);
                    return o;
                case JTokenType.Array:
                    var a = new JsonArray();
                    foreach (var item in (JArray)t) a.Add(Plain(item));
                    return a;
                case JTokenType.Integer: return (long)t;
                case JTokenType.Float: return (double)t;
                case JTokenType.Boolean: return (bool)t;
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                default: return (string)t;
            }
        }
    }
}

namespace PlayFab.SharedModels
{
    public class PlayFabBaseModel
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters = { new StringEnumConverter() },
            DateFormatString = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'",
            Culture = CultureInfo.InvariantCulture
        };

        internal static string Serialize(object o) { return JsonConvert.SerializeObject(o, Settings); }

        public string ToJson() { return Serialize(this); }
    }

    public class PlayFabRequestCommon : PlayFabBaseModel
    {
        [JsonIgnore] public PlayFabAuthenticationContext AuthenticationContext;
    }

    public class PlayFabResultCommon : PlayFabBaseModel
    {
        [JsonIgnore] public PlayFabRequestCommon Request;
        [JsonIgnore] public object CustomData;
    }
}

// Imported by MirrorManger.cs; nothing in it is used.
namespace PlayFab.AuthenticationModels { }
