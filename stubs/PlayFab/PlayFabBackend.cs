// Stand-in for the PlayFab service behind the SDK (no network here): one in-process state of accounts, data, title data and the game's payments, kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.SharedModels;

namespace PlayFab
{
    public static partial class PlayFabBackend
    {
        public class Account
        {
            public string PlayFabId;
            public string EntityId;
            public string Username;
            public string Email;
            public string PasswordHash;
            public string DisplayName;
            public string AvatarUrl;
            public string ContactEmail;
            public EmailVerificationStatus ContactEmailStatus;
            public string FacebookToken;
            public List<string> CustomIds = new List<string>();
            public List<string> DeviceIds = new List<string>();
            public bool Banned;
            public DateTime Created;
            public DateTime? LastLogin;
            public Dictionary<string, UserDataRecord> UserData = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, UserDataRecord> ReadOnlyData = new Dictionary<string, UserDataRecord>();
            public uint UserDataVersion;
            public uint ReadOnlyDataVersion;
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public List<string> Friends = new List<string>();
            public List<string> FriendRequests = new List<string>();
        }

        // A deposit or withdrawal the game's payment service received (see WebServiceStandIn).
        public class Transaction
        {
            public string Id;
            public string Type;          // "Deposit" or "Withdraw"
            public string PlayFabId;
            public string PaymentToken;
            public double Amount;
            public string Status;        // deposits: "unpaid" until a test marks them "paid"; withdrawals: "pending"
            public DateTime Date;
            public string Email;
            public string Phone;
            public string Name;
            public string BankDetails;
        }

        public class Match
        {
            public string Token;
            public string CreatedBy;
            public JObject Details;
            public List<string> Players = new List<string>();
            public List<JObject> Logs = new List<JObject>();
        }

        class State
        {
            public List<Account> Accounts = new List<Account>();
            public List<Transaction> Transactions = new List<Transaction>();
            public List<Match> Matches = new List<Match>();
        }

        class BackendException : Exception
        {
            public readonly PlayFabErrorCode Code;
            public readonly Dictionary<string, List<string>> Details;
            public BackendException(PlayFabErrorCode code, string message, string field = null) : base(message)
            {
                Code = code;
                if (field != null) Details = new Dictionary<string, List<string>> { { field, new List<string> { message } } };
            }
        }

        public const string FileName = "playfab-backend.json";
        // The title's shared account that every client and the game server log into before a player does.
        const string SignUpCustomId = "CUSTOMIDFORSIGNUP";
        static readonly string[] BalanceKeys = { "SilverVal", "GoldDepositVal", "GoldWinningVal", "GoldBonusVal", "NetWinning" };

        static State state;
        static Dictionary<string, string> titleData;          // what clients read (GetTitleData)
        static Dictionary<string, string> internalData;       // what only the functions read
        static readonly Dictionary<string, string> sessions = new Dictionary<string, string>();      // session ticket → PlayFabId
        static readonly Dictionary<string, string> entityTokens = new Dictionary<string, string>();  // entity token → PlayFabId
        static readonly object gate = new object();

        static string FilePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, FileName); } }

        static State S
        {
            get
            {
                if (state == null) Load();
                return state;
            }
        }

        static Dictionary<string, string> Title
        {
            get
            {
                if (titleData == null) LoadTitleData();
                return titleData;
            }
        }

        static Dictionary<string, string> Internal
        {
            get
            {
                if (internalData == null) LoadTitleData();
                return internalData;
            }
        }

        static void Load()
        {
            state = null;
            try
            {
                if (File.Exists(FilePath))
                    state = JsonConvert.DeserializeObject<State>(File.ReadAllText(FilePath), PlayFabBaseModel.Settings);
            }
            catch (Exception e)
            {
                Console.WriteLine("PlayFab stand-in: could not read " + FilePath + ": " + e.Message);
            }
            if (state == null) state = new State();
            if (!state.Accounts.Any(a => a.CustomIds.Contains(SignUpCustomId)))
            {
                var master = NewAccount();
                master.CustomIds.Add(SignUpCustomId);
                master.DisplayName = "SignUpService";
                Save();
            }
        }

        static void Save()
        {
            if (state == null) return;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(state, Formatting.Indented, PlayFabBaseModel.Settings));
            }
            catch (Exception e)
            {
                Console.WriteLine("PlayFab stand-in: could not write " + FilePath + ": " + e.Message);
            }
        }

        // Title data comes from stubs/PlayFab/TitleData.json, embedded in the build ("TitleData" for clients,
        // "TitleInternalData" for the functions). Object values are kept as their JSON text, as PlayFab keeps
        // every value as a string.
        static void LoadTitleData()
        {
            string text;
            var asm = typeof(PlayFabBackend).Assembly;
            string res = asm.GetManifestResourceNames().First(n => n.EndsWith("TitleData.json", StringComparison.Ordinal));
            using (var reader = new StreamReader(asm.GetManifestResourceStream(res))) text = reader.ReadToEnd();
            JToken all = ParseJson(text ?? "{}");
            titleData = Strings(all["TitleData"] as JObject);
            internalData = Strings(all["TitleInternalData"] as JObject);
        }

        static Dictionary<string, string> Strings(JObject o)
        {
            var data = new Dictionary<string, string>();
            if (o != null)
                foreach (var p in o.Properties())
                    data[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
            return data;
        }

        // JSON text to tokens, leaving date-like strings as strings.
        internal static JToken ParseJson(string text)
        {
            return JToken.ReadFrom(new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None });
        }

        // ---- the call pipeline: the request is handled on the next frame, then the callback runs ----
        internal static void Call<TReq, TRes>(string api, TReq request, Func<TReq, TRes> handler, Action<TRes> resultCallback, Action<PlayFabError> errorCallback, object customData)
            where TReq : PlayFabRequestCommon where TRes : PlayFabResultCommon
        {
            // The SDK sends an HTTP request and can have several in flight. Here each handler runs
            // to its end under gate on a later frame. The whole state file is rewritten after
            // every call that succeeds.
            UnityEngine.Engine.Post(() =>
            {
                TRes result;
                PlayFabError error = null;
                lock (gate)
                {
                    try
                    {
                        if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
                            throw new BackendException(PlayFabErrorCode.ServiceUnavailable, "Cannot resolve destination host");
                        result = handler(request);
                        Save();
                    }
                    catch (Exception e)
                    {
                        result = null;
                        var b = e as BackendException ?? new BackendException(PlayFabErrorCode.InternalServerError, "Internal server error: " + e.Message);
                        if (!(e is BackendException)) Console.WriteLine("PlayFab stand-in: " + api + " failed: " + e);
                        error = new PlayFabError
                        {
                            ApiEndpoint = api,
                            HttpCode = b.Code == PlayFabErrorCode.ServiceUnavailable ? 503 : b.Code == PlayFabErrorCode.InternalServerError ? 500 : 400,
                            HttpStatus = b.Code == PlayFabErrorCode.ServiceUnavailable ? "ServiceUnavailable" : b.Code == PlayFabErrorCode.InternalServerError ? "InternalServerError" : "BadRequest",
                            Error = b.Code,
                            ErrorMessage = b.Message,
                            ErrorDetails = b.Details,
                            CustomData = customData
                        };
                    }
                }
                if (error != null)
                {
                    errorCallback?.Invoke(error);
                    return;
                }
                result.Request = request;
                result.CustomData = customData;
                resultCallback?.Invoke(result);
            });
        }

        // ---- accounts and sessions ----
        static string NewId(int hexDigits)
        {
            var bytes = new byte[hexDigits / 2];
            RandomNumberGenerator.Fill(bytes);
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        static string Hash(string password)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? "")));
        }

        static Account NewAccount()
        {
            var a = new Account { PlayFabId = NewId(16), EntityId = NewId(16), Created = DateTime.UtcNow };
            JObject initial = (JObject)ParseJson(GetTitleDataValue("InitialBalances") ?? "{}");
            foreach (string key in BalanceKeys) SetData(a, key, (string)initial[key] ?? "0", true);
            double bonus;
            if (double.TryParse(GetTitleDataValue("SignUpBonusGoldDeposit"), NumberStyles.Float, CultureInfo.InvariantCulture, out bonus))
                SetBalance(a, "GoldDepositVal", Balance(a, "GoldDepositVal") + bonus);
            S.Accounts.Add(a);
            return a;
        }

        static Account Find(Func<Account, bool> match) { return S.Accounts.FirstOrDefault(match); }

        static bool Same(string x, string y) { return !string.IsNullOrEmpty(x) && string.Equals(x, y, StringComparison.OrdinalIgnoreCase); }

        static Account ById(string playFabId) { return Find(a => a.PlayFabId == playFabId); }

        static Account Caller(PlayFabRequestCommon request)
        {
            var ctx = request.AuthenticationContext ?? PlayFabSettings.staticPlayer;
            string id;
            if (ctx == null || ctx.ClientSessionTicket == null || !sessions.TryGetValue(ctx.ClientSessionTicket, out id) || ById(id) == null)
                throw new BackendException(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            return ById(id);
        }

        static LoginResult StartSession(Account a, bool created)
        {
            a.LastLogin = DateTime.UtcNow;
            string ticket = a.PlayFabId + "-" + NewId(24);
            string token = NewId(48);
            sessions[ticket] = a.PlayFabId;
            entityTokens[token] = a.PlayFabId;
            var p = PlayFabSettings.staticPlayer;
            p.ClientSessionTicket = ticket;
            p.PlayFabId = a.PlayFabId;
            p.EntityToken = token;
            p.EntityId = a.EntityId;
            p.EntityType = "title_player_account";
            // PlayFab's LoginResult also hands back the EntityToken. This stub's LoginResult has
            // no such field, so the token reaches the client only through
            // PlayFabSettings.staticPlayer, as set above.
            return new LoginResult { PlayFabId = a.PlayFabId, SessionTicket = ticket, NewlyCreated = created };
        }

        static LoginResult LoginBy(Func<Account, bool> match, bool? createAccount, Action<Account> link)
        {
            var a = Find(match);
            if (a != null) return StartSession(a, false);
            if (createAccount != true) throw new BackendException(PlayFabErrorCode.AccountNotFound, "User not found");
            a = NewAccount();
            link(a);
            return StartSession(a, true);
        }

        // ---- data helpers ----
        static void SetData(Account a, string key, string value, bool readOnly, UserDataPermission permission = UserDataPermission.Public)
        {
            var data = readOnly ? a.ReadOnlyData : a.UserData;
            if (value == null) data.Remove(key);
            else data[key] = new UserDataRecord { Value = value, LastUpdated = DateTime.UtcNow, Permission = permission };
            // PlayFab raises a data version once per set call, whatever the number of keys. Here
            // it rises once per key written. NewAccount writes the five balance keys, so it leaves
            // ReadOnlyDataVersion at 5, or 6 when a sign-up bonus is added, where PlayFab would
            // count fewer steps.
            if (readOnly) a.ReadOnlyDataVersion++;
            else a.UserDataVersion++;
        }

        static string GetData(Account a, string key, bool readOnly)
        {
            UserDataRecord r;
            return (readOnly ? a.ReadOnlyData : a.UserData).TryGetValue(key, out r) ? r.Value : null;
        }

        static double Balance(Account a, string key)
        {
            double d;
            return double.TryParse(GetData(a, key, true), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        static void SetBalance(Account a, string key, double value)
        {
            SetData(a, key, Math.Round(value, 2).ToString(CultureInfo.InvariantCulture), true);
        }

        static Dictionary<string, UserDataRecord> Pick(Dictionary<string, UserDataRecord> data, List<string> keys, bool publicOnly)
        {
            var result = new Dictionary<string, UserDataRecord>();
            foreach (var kv in data)
                if ((keys == null || keys.Count == 0 || keys.Contains(kv.Key)) && (!publicOnly || kv.Value.Permission != UserDataPermission.Private))
                    result[kv.Key] = kv.Value;
            return result;
        }

        // ---- for tests and the web stand-in ----
        /// <summary>Forgets every account, session and record, and deletes the state file.</summary>
        public static void Reset()
        {
            lock (gate)
            {
                Unload();
                try { if (File.Exists(FilePath)) File.Delete(FilePath); } catch (IOException) { }
            }
        }

        /// <summary>Forgets what is in memory (sessions, OTPs, rooms) but keeps the file, as a new start of the program would.</summary>
        public static void Unload()
        {
            lock (gate)
            {
                state = null;
                titleData = internalData = null;
                sessions.Clear();
                entityTokens.Clear();
                otps.Clear();
                rooms.Clear();
                PlayFabSettings.staticPlayer.ForgetAllCredentials();
            }
        }

        public static Account FindAccount(string idUsernameEmailOrCustomId)
        {
            lock (gate)
                return Find(a => a.PlayFabId == idUsernameEmailOrCustomId || Same(a.Username, idUsernameEmailOrCustomId)
                    || Same(a.Email, idUsernameEmailOrCustomId) || a.CustomIds.Contains(idUsernameEmailOrCustomId));
        }

        /// <summary>A title data value, client or internal (null if none).</summary>
        public static string GetTitleDataValue(string key)
        {
            lock (gate)
            {
                string v;
                return Title.TryGetValue(key, out v) || Internal.TryGetValue(key, out v) ? v : null;
            }
        }

        /// <summary>Sets a title data value for this run (tests): an internal key stays internal, any other is client title data.</summary>
        public static void SetTitleData(string key, string value)
        {
            lock (gate)
            {
                var data = Internal.ContainsKey(key) ? Internal : Title;
                if (value == null) data.Remove(key);
                else data[key] = value;
            }
        }

        public static string GetUserDataValue(string playFabId, string key, bool readOnly = false) { lock (gate) return GetData(ById(playFabId), key, readOnly); }

        internal static void SetUserData(string playFabId, string key, string value, bool readOnly = false)
        {
            lock (gate)
            {
                SetData(ById(playFabId), key, value, readOnly);
                Save();
            }
        }

        /// <summary>Bans or unbans an account: the login check (ValidaPlayerOnLoginECS) and the user data BlockStatus follow it.</summary>
        public static void SetBanned(string playFabId, bool banned)
        {
            lock (gate)
            {
                var a = ById(playFabId);
                a.Banned = banned;
                SetData(a, "BlockStatus", banned ? "1" : "0", false);
                Save();
            }
        }

        /// <summary>The operator approves the KYC documents a player uploaded: each card pending approval becomes APPROVED.</summary>
        public static void ApproveKyc(string playFabId) { Approve(playFabId, "KYCDetails", "CardStatus", 1, 2); }

        /// <summary>The operator approves the bank details a player uploaded (BankStatus true).</summary>
        public static void ApproveBank(string playFabId) { Approve(playFabId, "BankDetails", "BankStatus", false, true); }

        static void Approve(string playFabId, string key, string flag, object pending, object approved)
        {
            lock (gate)
            {
                var a = ById(playFabId) ?? throw new ArgumentException("no account " + playFabId);
                JToken data = ParseJson(GetData(a, key, true) ?? "{}");
                var waiting = (data["Data"] as JArray ?? new JArray()).Where(e => FlagIs(e, flag, pending)).ToList();
                if (waiting.Count == 0) throw new ArgumentException("no " + key + " upload waits for approval");
                foreach (var e in waiting) e[flag] = JToken.FromObject(approved);
                SetData(a, key, data.ToString(Formatting.None), true);
                if (key == "KYCDetails" && data["Data"].All(e => (int?)e["CardStatus"] == 2)) SetData(a, "KYCStatus", "2", false);
                Save();
                Console.WriteLine("PlayFab stand-in: " + key + " of " + playFabId + " approved");
            }
        }

        // An upload entry's status flag, read as the type of the value it is compared with (CardStatus a number, BankStatus a bool).
        static bool FlagIs(JToken entry, string flag, object value) { return Equals(entry[flag]?.ToObject(value.GetType()), value); }

        public static IList<Match> Matches { get { lock (gate) return S.Matches.ToList(); } }

        public static Transaction RecordPayment(string type, string playFabId, string paymentToken, double amount, string email, string phone, string name, string bankDetails)
        {
            lock (gate)
            {
                var a = ById(playFabId);
                var t = new Transaction
                {
                    Id = "TXN" + (S.Transactions.Count + 1).ToString("D6"), Type = type, PlayFabId = playFabId, PaymentToken = paymentToken,
                    Amount = amount, Status = type == "Deposit" ? "unpaid" : "pending", Date = DateTime.UtcNow,
                    Email = email, Phone = phone, Name = name, BankDetails = bankDetails
                };
                if (type == "Withdraw")
                {
                    if (a == null || Balance(a, "GoldWinningVal") < amount) return null;
                    SetBalance(a, "GoldWinningVal", Balance(a, "GoldWinningVal") - amount);
                }
                else if (a != null) SetData(a, "LatestPaymentStatus", "0", false, UserDataPermission.Private);
                S.Transactions.Add(t);
                Save();
                return t;
            }
        }

        public static Transaction FindPayment(string paymentTokenOrId)
        {
            lock (gate) return S.Transactions.LastOrDefault(t => t.PaymentToken == paymentTokenOrId || t.Id == paymentTokenOrId);
        }

        /// <summary>Newest first.</summary>
        public static List<Transaction> TransactionsOf(string playFabId)
        {
            lock (gate) return S.Transactions.Where(t => t.PlayFabId == playFabId).OrderByDescending(t => t.Date).ThenByDescending(t => t.Id).ToList();
        }

        /// <summary>For tests only: nothing in the stand-ins pays. Credits the deposit (with the first-deposit bonus) and sets LatestPaymentStatus "1".</summary>
        internal static bool MarkPaymentPaid(string paymentToken)
        {
            lock (gate)
            {
                var t = S.Transactions.LastOrDefault(x => x.PaymentToken == paymentToken && x.Type == "Deposit");
                if (t == null || t.Status == "paid") return false;
                var a = ById(t.PlayFabId);
                bool first = !S.Transactions.Any(x => x.PlayFabId == t.PlayFabId && x.Type == "Deposit" && x.Status == "paid");
                t.Status = "paid";
                if (a != null)
                {
                    SetBalance(a, "GoldDepositVal", Balance(a, "GoldDepositVal") + t.Amount);
                    double pct;
                    if (first && double.TryParse(GetTitleDataValue("FirstGoldDepositBonusPercentage"), NumberStyles.Float, CultureInfo.InvariantCulture, out pct))
                        SetBalance(a, "GoldBonusVal", Balance(a, "GoldBonusVal") + t.Amount * pct / 100.0);
                    SetData(a, "LatestPaymentStatus", "1", false, UserDataPermission.Private);
                }
                Save();
                return true;
            }
        }

        /// <summary>Checks an email address or mobile number with its password (the legacy REST login).</summary>
        public static Account CheckPassword(string emailOrUsername, string password)
        {
            lock (gate)
            {
                var a = Find(x => Same(x.Email, emailOrUsername) || Same(x.Username, emailOrUsername));
                return a != null && a.PasswordHash == Hash(password) ? a : null;
            }
        }
    }
}
