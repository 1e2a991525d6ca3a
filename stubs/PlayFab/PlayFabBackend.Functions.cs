// Stand-in for the game's CloudScript functions on the PlayFab service (no network here): one plain handler per function name the game sends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.CloudScriptModels;

namespace PlayFab
{
    public static partial class PlayFabBackend
    {
        class FunctionError : Exception { public FunctionError(string message) : base(message) { } }

        static readonly Dictionary<string, string> otps = new Dictionary<string, string>();   // mobile number or email → pending OTP
        static readonly Random random = new Random();

        static readonly Dictionary<string, Func<Account, JObject, JToken>> functions = new Dictionary<string, Func<Account, JObject, JToken>>
        {
            { "ValidateMobileECS", ValidateMobile },
            { "ValidateMobileAndEmailECS", ValidateMobileAndEmail },
            { "GenerateOTPECS", GenerateOtp },
            { "ValidateOTPECS", ValidateOtp },
            { "ValidaPlayerOnLoginECS", ValidatePlayerOnLogin },
            { "AddAmountToUserECS", (a, p) => { Credit(a, p, "addAmount"); return DataOf(a); } },
            { "SubtractAmountFromUserECS", (a, p) => { Debit(a, p, "addAmount"); return DataOf(a); } },
            { "AddWinningAmountECS", (a, p) => { Win(a, p); return DataOf(a); } },
            { "AddAmountToOpponentECS", (a, p) => Opponent(p, o => Credit(o, p, "addAmount")) },
            { "SubtractAmountFromOpponentECS", (a, p) => Opponent(p, o => Debit(o, p, "subAmount")) },
            { "AddWinningAmountOpponentECS", (a, p) => Opponent(p, o => Win(o, p)) },
            { "AddSpinamountECS", (a, p) => { SetBalance(a, "GoldBonusVal", Balance(a, "GoldBonusVal") + Num(p, "bonusAmount")); return DataOf(a); } },
            { "PlayersDailyClaimECS", DailyClaim },
            { "UpdateStaticsECS", UpdateStatistics },
            { "UpdateRewardStaticsECS", (a, p) => { Increment(a, "RewardedVideoCount", 1); return DataOf(a); } },
            { "MatchCreateECS", MatchCreate },
            { "MatchPlayersECS", MatchPlayers },
            { "MatchLogsECS", MatchLogs },
            { "UploadKYCDetailsECS", UploadKyc },
            { "UploadBankDetailsECS", UploadBank },
            { "ValidateReferralCodeECS", ValidateReferral },
            { "GetABotECS", GetABot },
            { "RoomCreateECS", (a, p) => Room(p, true, null) },
            { "RoomRemoveECS", (a, p) => Room(p, false, null) },
            { "AddPlayerToRoomECS", (a, p) => Room(p, null, true) },
            { "RemovePlayerFromRoomECS", (a, p) => Room(p, null, false) },
            { "InitPlayerData", InitPlayerData },
            { "SendFriendRequest", SendFriendRequest },
            { "AcceptFriendRequest", (a, p) => AnswerFriendRequest(a, p, true) },
            { "DenyFriendRequest", (a, p) => AnswerFriendRequest(a, p, false) },
        };

        /// <summary>
        /// PlayFab's ExecuteFunction sends the call to the service, which runs a function
        /// registered for the title. Here the name is looked up in the functions table, and the
        /// handler runs in-process on the account found through the entity token: the request's own
        /// token, else the one in PlayFabSettings.staticPlayer. A BackendException, such as the
        /// not-logged-in or unknown-function one, leaves as a PlayFab API error. Any other
        /// exception thrown by a handler becomes the result's Error instead.
        /// </summary>
        internal static ExecuteFunctionResult ExecuteFunction(ExecuteFunctionRequest r)
        {
            string token = r.AuthenticationContext != null && !string.IsNullOrEmpty(r.AuthenticationContext.EntityToken)
                ? r.AuthenticationContext.EntityToken : PlayFabSettings.staticPlayer.EntityToken;
            string id;
            if (string.IsNullOrEmpty(token) || !entityTokens.TryGetValue(token, out id) || ById(id) == null)
                throw new BackendException(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            Func<Account, JObject, JToken> handler;
            if (r.FunctionName == null || !functions.TryGetValue(r.FunctionName, out handler))
                throw new BackendException(PlayFabErrorCode.CloudScriptFunctionNotFound, "Cannot find function " + r.FunctionName);
            var parameters = r.FunctionParameter == null ? new JObject() : JObject.FromObject(r.FunctionParameter);
            var result = new ExecuteFunctionResult { FunctionName = r.FunctionName };
            try
            {
                result.FunctionResult = Json.NewtonsoftSerializerPlugin.Plain(handler(ById(id), parameters));
            }
            catch (Exception e) when (!(e is BackendException))
            {
                // As CloudScript does, a function that fails answers with Error and no result.
                result.Error = new FunctionExecutionError { Error = e is FunctionError ? "FunctionError" : "JavascriptException", Message = e.Message, StackTrace = e is FunctionError ? null : e.StackTrace };
            }
            return result;
        }

        // ---- parameter and answer helpers ----
        static string Str(JObject p, string name) { var t = p[name]; return t == null || t.Type == JTokenType.Null ? null : t.ToString(); }

        static double Num(JObject p, string name)
        {
            double d;
            return double.TryParse(Str(p, name), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        static JObject Answer(int code, string message, object extra = null)
        {
            var o = new JObject { ["code"] = code, ["message"] = message };
            if (extra != null) o.Merge(JObject.FromObject(extra));
            return o;
        }

        // The balances in the shape GetUserReadOnlyData answers, { "Data": { key: { "Value": ... } } }, which the game flattens.
        static JToken DataOf(Account a)
        {
            var result = new GetUserDataResult { Data = Pick(a.ReadOnlyData, BalanceKeys.ToList(), false), DataVersion = a.ReadOnlyDataVersion };
            return ParseJson(result.ToJson());
        }

        static bool Cash(JObject p) { return Num(p, "cashType") == 0; }   // CashType.CASH = 0, SILVER = 1

        static void Credit(Account a, JObject p, string amountName)
        {
            string key = Cash(p) ? "GoldDepositVal" : "SilverVal";
            SetBalance(a, key, Balance(a, key) + Num(p, amountName));
        }

        // Cash is taken from the deposit first, then the winnings, then the bonus.
        static void Debit(Account a, JObject p, string amountName)
        {
            double amount = Num(p, amountName);
            string[] keys = Cash(p) ? new[] { "GoldDepositVal", "GoldWinningVal", "GoldBonusVal" } : new[] { "SilverVal" };
            if (keys.Sum(k => Balance(a, k)) + 1e-9 < amount) throw new FunctionError("Insufficient balance");
            foreach (string k in keys)
            {
                double take = Math.Min(amount, Balance(a, k));
                SetBalance(a, k, Balance(a, k) - take);
                amount -= take;
            }
        }

        // The game sends the gross win; the title data's WinCommissionPercentage is taken here, to the cent, so the
        // wallet gets the net the game showed (which it works out in float: 899.99997... for 900).
        static void Win(Account a, JObject p)
        {
            double percentage;
            double.TryParse(GetTitleDataValue("WinCommissionPercentage") ?? "0", NumberStyles.Float, CultureInfo.InvariantCulture, out percentage);
            double win = Math.Round(Num(p, "winAmount") * (100 - percentage) / 100, 2);
            if (!Cash(p))
            {
                SetBalance(a, "SilverVal", Balance(a, "SilverVal") + win);
                return;
            }
            SetBalance(a, "GoldWinningVal", Balance(a, "GoldWinningVal") + win);
        }

        // A bot's id names no account: its amount is not kept.
        static JToken Opponent(JObject p, Action<Account> change)
        {
            var o = ById(Str(p, "playerID"));
            if (o != null) change(o);
            return Answer(200, o != null ? "Updated" : "No account for " + Str(p, "playerID"));
        }

        static void Increment(Account a, string statistic, int by)
        {
            int v;
            a.Statistics.TryGetValue(statistic, out v);
            a.Statistics[statistic] = v + by;
        }

        static int IntData(Account a, string key)
        {
            int v;
            return int.TryParse(GetData(a, key, false), out v) ? v : 0;
        }

        // ---- mobile, email and OTP ----
        static bool MobileTaken(string mobile) { return Find(a => Same(a.Username, mobile) || (mobile != null && a.CustomIds.Contains(mobile))) != null; }

        public static bool IsMobileRegistered(string mobile) { lock (gate) return MobileTaken(mobile); }

        /// <summary>Makes a 6-digit code for a number or email and prints it as the SMS or mail gateway would.</summary>
        public static string SendOtp(string to, bool mobile)
        {
            lock (gate)
            {
                string code = random.Next(0, 1000000).ToString("D6");
                otps[to] = code;
                Console.WriteLine((mobile ? "SMS to " : "Email to ") + to + ": your OTP is " + code);
                return code;
            }
        }

        /// <summary>True once for the right code; the code is then used up.</summary>
        public static bool CheckOtp(string to, string code)
        {
            lock (gate)
            {
                string expected;
                if (to == null || !otps.TryGetValue(to, out expected) || expected != code) return false;
                otps.Remove(to);
                return true;
            }
        }

        static JToken ValidateMobile(Account caller, JObject p)
        {
            bool taken = MobileTaken(Str(p, "mobileNo"));
            return Answer(200, taken ? "Mobile number already registered" : "Mobile number not registered", new { success = taken ? 1 : 0 });
        }

        static JToken ValidateMobileAndEmail(Account caller, JObject p)
        {
            bool mobile = MobileTaken(Str(p, "mobileNo"));
            bool email = Find(a => Same(a.Email, Str(p, "email"))) != null;
            string message = mobile ? "Mobile number already registered" : email ? "Email already registered" : "Mobile number and email are available";
            return Answer(200, message, new { mobile_exists = mobile ? 1 : 0, email_exists = email ? 1 : 0 });
        }

        static JToken GenerateOtp(Account caller, JObject p)
        {
            string to = Str(p, "EmailMobile");
            if (string.IsNullOrWhiteSpace(to)) return Answer(201, "Mobile number or email is required", new { otp_next_allow_at = 0 });
            SendOtp(to, Str(p, "IsMobileOtp") == "1");
            // otp_next_allow_at: the seconds until a resend is allowed, as the game's countdowns read it.
            return Answer(200, "OTP sent", new { otp_next_allow_at = 90 });
        }

        static JToken ValidateOtp(Account caller, JObject p)
        {
            if (!CheckOtp(Str(p, "EmailMobile"), Str(p, "OtpVal"))) return Answer(201, "OTP invalid", new { status = "OTP invalid" });
            return Answer(200, "OTP verified", new { status = "OTP verified" });
        }

        // code 201 asks for an update (the app is older than title data MinimumAppVersion);
        // code 200 with success 0 lets the player in, success 1 means banned.
        static JToken ValidatePlayerOnLogin(Account a, JObject p)
        {
            SetData(a, "LastLoginDevice", p.ToString(Newtonsoft.Json.Formatting.None), true);
            Version have, need;
            string minimum = GetTitleDataValue("MinimumAppVersion");
            if (Version.TryParse(Str(p, "AppVersion") ?? "", out have) && Version.TryParse(minimum ?? "", out need) && have < need)
                return Answer(201, "Update required: version " + minimum + " or later", new { success = 0 });
            return Answer(200, a.Banned ? "Player is banned" : "Player is valid", new { success = a.Banned ? 1 : 0 });
        }

        // ---- matches ----
        static JToken MatchCreate(Account a, JObject p)
        {
            var m = new Match { Token = "MT" + NewId(24), CreatedBy = a.PlayFabId, Details = p };
            S.Matches.Add(m);
            return Answer(200, "Match created", new { success = new { token = m.Token, makeWin = 0 } });
        }

        static Match MatchOf(JObject p)
        {
            string token = Str(p, "matchToken");
            return S.Matches.FirstOrDefault(m => m.Token == token);
        }

        static JToken MatchPlayers(Account a, JObject p)
        {
            var m = MatchOf(p);
            if (m == null) return Answer(201, "Match not found");
            var players = p["PlayersInMatch"] as JArray;
            if (players != null)
                foreach (var id in players)
                    if (!m.Players.Contains((string)id)) m.Players.Add((string)id);
            return Answer(200, "Players recorded");
        }

        static JToken MatchLogs(Account a, JObject p)
        {
            var m = MatchOf(p);
            if (m == null) return Answer(201, "Match not found");
            m.Logs.Add(p);
            return Answer(200, "Log recorded");
        }

        // The table server names the player (playerID); a bot's id names no account and is skipped.
        static JToken UpdateStatistics(Account caller, JObject p)
        {
            var a = Str(p, "playerID") == null ? caller : ById(Str(p, "playerID"));
            if (a == null) return Answer(200, "No account for " + Str(p, "playerID"));
            double win = Num(p, "WinAmount");
            SetData(a, "GamesPlayed", (IntData(a, "GamesPlayed") + 1).ToString(), false);
            if (win > 0) SetData(a, "GamesWon", (IntData(a, "GamesWon") + 1).ToString(), false);
            if (Cash(p))
            {
                // Kept in both places the game reads it from: read-only data and user data.
                SetBalance(a, "NetWinning", Balance(a, "NetWinning") + win - Num(p, "SpentAmount"));
                SetData(a, "NetWinning", GetData(a, "NetWinning", true), false);
            }
            Increment(a, "PlayerXP", 1);
            return Answer(200, "Statistics updated");
        }

        static JToken DailyClaim(Account a, JObject p)
        {
            string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            if (GetData(a, "LastDailyClaim", true) == today) return Answer(201, "Daily reward already claimed");
            double amount;
            double.TryParse(GetTitleDataValue("DailyRewardAmount") ?? "0", NumberStyles.Float, CultureInfo.InvariantCulture, out amount);
            if (p["IsMultiplied"] != null && (bool)p["IsMultiplied"]) amount *= 2;
            SetBalance(a, "SilverVal", Balance(a, "SilverVal") + amount);
            SetData(a, "LastDailyClaim", today, true);
            return DataOf(a);
        }

        // ---- bots and rooms of the table server ----
        static readonly Dictionary<string, List<string>> rooms = new Dictionary<string, List<string>>();

        // A bot from title data BotNames that is not yet at the table (botList holds the ids there).
        static JToken GetABot(Account a, JObject p)
        {
            var taken = (p["botList"] as JArray ?? new JArray()).Select(t => (string)t).ToList();
            var names = (JArray)ParseJson(GetTitleDataValue("BotNames") ?? "[]");
            var free = Enumerable.Range(0, names.Count).Where(i => !taken.Contains("BOT" + (i + 1).ToString("D4"))).ToList();
            if (free.Count == 0) return Answer(200, "No bot free", new { status = "none" });
            int pick = free[random.Next(free.Count)];
            return Answer(200, "Bot found", new { status = new { player_playfab_id = "BOT" + (pick + 1).ToString("D4"), player_name = (string)names[pick], avatar_id = "" } });
        }

        static JToken Room(JObject p, bool? create, bool? join)
        {
            string room = Str(p, "roomName") ?? "";
            if (create == true) rooms[room] = new List<string>();
            else if (create == false) rooms.Remove(room);
            else if (!rooms.ContainsKey(room)) return Answer(201, "Room not found");
            else if (join == true) { if (!rooms[room].Contains(Str(p, "playerID"))) rooms[room].Add(Str(p, "playerID")); }
            else rooms[room].Remove(Str(p, "playerID"));
            return Answer(200, "ok");
        }

        // ---- KYC and bank: an upload waits for the operator's approval (ApproveKyc, ApproveBank) ----
        static JToken UploadKyc(Account a, JObject p)
        {
            var cards = Pending(a, "KYCDetails", Str(p, "Data"), "CardStatus", 2, 1, "CardType", "CardNumber");   // APPROVED, else PENDING_FOR_APPROVAL
            SetData(a, "KYCStatus", cards.Count > 0 && cards.All(c => (int?)c["CardStatus"] == 2) ? "2" : "1", false);
            return Answer(200, "KYC details uploaded");
        }

        static JToken UploadBank(Account a, JObject p)
        {
            Pending(a, "BankDetails", Str(p, "Data"), "BankStatus", true, false, "AccNumber", "IfscCode");
            if (Str(p, "NewBankData") != null) Pending(a, "NewBankData", Str(p, "NewBankData"), "BankStatus", true, false, "AccNumber", "IfscCode");
            return Answer(200, "Bank details uploaded");
        }

        // Keeps what a client sends under its read-only key, each entry pending unless the operator approved the same entry before.
        static JArray Pending(Account a, string key, string json, string flag, object approved, object pending, params string[] same)
        {
            var before = ParseJson(GetData(a, key, true) ?? "{}")["Data"] as JArray ?? new JArray();
            var data = ParseJson(json ?? "{}");
            var entries = data["Data"] as JArray ?? new JArray();
            foreach (var e in entries)
                e[flag] = JToken.FromObject(before.Any(o => FlagIs(o, flag, approved) && same.All(f => JToken.DeepEquals(o[f], e[f]))) ? approved : pending);
            SetData(a, key, data.ToString(Newtonsoft.Json.Formatting.None), true);
            return entries;
        }

        // ---- referral, friends, start data ----
        static JToken ValidateReferral(Account a, JObject p)
        {
            string code = Str(p, "referralCode");
            var referrer = Find(x => x != a && (x.PlayFabId == code || Same(x.Username, code)));
            if (referrer == null) return Answer(201, "Invalid referral code");
            if (GetData(a, "ReferredBy", false) != null) return Answer(201, "Referral code already applied");
            SetData(a, "ReferredBy", referrer.PlayFabId, false);
            SetData(referrer, "ReferralCount", (IntData(referrer, "ReferralCount") + 1).ToString(), false);
            return Answer(200, "Referral code applied");
        }

        static JToken InitPlayerData(Account a, JObject p)
        {
            foreach (string key in BalanceKeys)
                if (GetData(a, key, true) == null) SetBalance(a, key, 0);
            return Answer(200, "Player data ready");
        }

        static JToken SendFriendRequest(Account a, JObject p)
        {
            var to = ById(Str(p, "playerPlayfabId"));
            if (to == null || to == a) return Answer(201, "User not found");
            if (!to.FriendRequests.Contains(a.PlayFabId)) to.FriendRequests.Add(a.PlayFabId);
            return Answer(200, "Friend request sent");
        }

        static JToken AnswerFriendRequest(Account a, JObject p, bool accept)
        {
            string from = Str(p, "playerPlayfabId");
            if (!a.FriendRequests.Remove(from)) return Answer(201, "No friend request from this player");
            var other = ById(from);
            if (accept && other != null)
            {
                if (!a.Friends.Contains(from)) a.Friends.Add(from);
                if (!other.Friends.Contains(a.PlayFabId)) other.Friends.Add(a.PlayFabId);
            }
            return Answer(200, accept ? "Friend request accepted" : "Friend request denied");
        }
    }
}
