// Stand-in for the PlayFab service's client API (no network here): logins, registration, links, profile, data, statistics and friends on the in-process state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PlayFab.ClientModels;
using PlayFab.SharedModels;

namespace PlayFab
{
    public static partial class PlayFabBackend
    {
        // ---- logins ----
        internal static LoginResult LoginWithCustomID(LoginWithCustomIDRequest r)
        {
            // Custom ID login succeeds only for an ID already linked to an account, or creates one
            // when CreateAccount is set. Any ID passes here; PlayFab itself limits a custom ID's
            // length and characters.
            if (string.IsNullOrEmpty(r.CustomId)) throw new BackendException(PlayFabErrorCode.InvalidParams, "CustomId is required", "CustomId");
            return LoginBy(a => a.CustomIds.Contains(r.CustomId), r.CreateAccount, a => a.CustomIds.Add(r.CustomId));
        }

        internal static LoginResult LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest r)
        {
            if (string.IsNullOrEmpty(r.AndroidDeviceId)) throw new BackendException(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required", "AndroidDeviceId");
            return LoginBy(a => a.DeviceIds.Contains(r.AndroidDeviceId), r.CreateAccount, a => a.DeviceIds.Add(r.AndroidDeviceId));
        }

        internal static LoginResult LoginWithFacebook(LoginWithFacebookRequest r)
        {
            if (string.IsNullOrEmpty(r.AccessToken)) throw new BackendException(PlayFabErrorCode.InvalidParams, "AccessToken is required", "AccessToken");
            return LoginBy(a => a.FacebookToken == r.AccessToken, r.CreateAccount, a => a.FacebookToken = r.AccessToken);
        }

        internal static LoginResult LoginWithEmailAddress(LoginWithEmailAddressRequest r)
        {
            var a = Find(x => Same(x.Email, r.Email));
            if (a == null) throw new BackendException(PlayFabErrorCode.AccountNotFound, "User not found");
            if (a.PasswordHash != Hash(r.Password)) throw new BackendException(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid email address or password");
            return StartSession(a, false);
        }

        // ---- registration ----
        static Account CreateUser(string displayName, string username, string email, string password, bool requireBoth)
        {
            if ((requireBoth || !string.IsNullOrEmpty(email)) && (email == null || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")))
                throw new BackendException(PlayFabErrorCode.InvalidEmailAddress, "Invalid email address", "Email");
            if (password == null || password.Length < 6 || password.Length > 100)
                throw new BackendException(PlayFabErrorCode.InvalidPassword, "Password must be between 6 and 100 characters", "Password");
            if ((requireBoth || !string.IsNullOrEmpty(username)) && (username == null || !Regex.IsMatch(username, "^[A-Za-z0-9]{3,20}$")))
                throw new BackendException(PlayFabErrorCode.InvalidUsername, "Username must be 3 to 20 letters or digits", "Username");
            if (displayName != null && (displayName.Length < 3 || displayName.Length > 25))
                throw new BackendException(PlayFabErrorCode.InvalidParams, "Display name must be between 3 and 25 characters", "DisplayName");
            if (!string.IsNullOrEmpty(username) && Find(a => Same(a.Username, username)) != null)
                throw new BackendException(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
            if (!string.IsNullOrEmpty(email) && Find(a => Same(a.Email, email)) != null)
                throw new BackendException(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
            if (displayName != null && Find(a => Same(a.DisplayName, displayName)) != null)
                throw new BackendException(PlayFabErrorCode.NameNotAvailable, "Name not available");
            var created = NewAccount();
            created.DisplayName = displayName;
            created.Username = username;
            created.Email = email;
            created.PasswordHash = Hash(password);
            return created;
        }

        internal static RegisterPlayFabUserResult RegisterPlayFabUser(RegisterPlayFabUserRequest r)
        {
            var a = CreateUser(r.DisplayName, r.Username, r.Email, r.Password, r.RequireBothUsernameAndEmail != false);
            var login = StartSession(a, true);
            return new RegisterPlayFabUserResult { PlayFabId = a.PlayFabId, SessionTicket = login.SessionTicket, Username = a.Username };
        }

        /// <summary>The legacy REST registration: the same checks as RegisterPlayFabUser. Gives the account, or null and the reason.</summary>
        public static Account RegisterAccount(string displayName, string username, string email, string password, out string error)
        {
            lock (gate)
            {
                error = null;
                try
                {
                    var a = CreateUser(displayName, username, email, password, true);
                    Save();
                    return a;
                }
                catch (BackendException e)
                {
                    error = e.Message;
                    return null;
                }
            }
        }

        // ---- links ----
        internal static LinkCustomIDResult LinkCustomID(LinkCustomIDRequest r)
        {
            var me = Caller(r);
            var other = Find(a => a != me && a.CustomIds.Contains(r.CustomId));
            if (other != null)
            {
                if (r.ForceLink != true) throw new BackendException(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "The custom ID is already linked to another account");
                other.CustomIds.Remove(r.CustomId);
            }
            if (!me.CustomIds.Contains(r.CustomId)) me.CustomIds.Add(r.CustomId);
            return new LinkCustomIDResult();
        }

        internal static LinkFacebookAccountResult LinkFacebookAccount(LinkFacebookAccountRequest r)
        {
            var me = Caller(r);
            var other = Find(a => a != me && a.FacebookToken == r.AccessToken);
            if (other != null)
            {
                if (r.ForceLink != true) throw new BackendException(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "The Facebook account is already linked to another account");
                other.FacebookToken = null;
            }
            me.FacebookToken = r.AccessToken;
            return new LinkFacebookAccountResult();
        }

        internal static UnlinkAndroidDeviceIDResult UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest r)
        {
            var me = Caller(r);
            if (r.AndroidDeviceId == null) me.DeviceIds.Clear();
            else me.DeviceIds.Remove(r.AndroidDeviceId);
            return new UnlinkAndroidDeviceIDResult();
        }

        internal static AddOrUpdateContactEmailResult AddOrUpdateContactEmail(AddOrUpdateContactEmailRequest r)
        {
            var me = Caller(r);
            if (r.EmailAddress == null || !Regex.IsMatch(r.EmailAddress, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                throw new BackendException(PlayFabErrorCode.InvalidEmailAddress, "Invalid email address", "EmailAddress");
            me.ContactEmail = r.EmailAddress;
            me.ContactEmailStatus = EmailVerificationStatus.Pending;
            // The stub only writes the confirmation mail to the console. No mail is sent, and the
            // status stays Pending because nothing here ever confirms it. PlayFab itself sends the
            // verification mail.
            Console.WriteLine("Email to " + r.EmailAddress + ": please confirm your contact email address");
            return new AddOrUpdateContactEmailResult();
        }

        internal static SendAccountRecoveryEmailResult SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest r)
        {
            var a = Find(x => Same(x.Email, r.Email) || Same(x.ContactEmail, r.Email));
            if (a == null) throw new BackendException(PlayFabErrorCode.AccountNotFound, "User not found");
            // The recovery mail is only written to the console. PlayFab sends a real mail, which
            // carries the password reset link.
            Console.WriteLine("Email to " + r.Email + ": follow the link in this mail to reset your password" + (r.EmailTemplateId == null ? "" : " (template " + r.EmailTemplateId + ")"));
            return new SendAccountRecoveryEmailResult();
        }

        // ---- profile ----
        internal static UpdateUserTitleDisplayNameResult UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest r)
        {
            var me = Caller(r);
            if (r.DisplayName == null || r.DisplayName.Length < 3 || r.DisplayName.Length > 25)
                throw new BackendException(PlayFabErrorCode.InvalidParams, "Display name must be between 3 and 25 characters", "DisplayName");
            if (Find(a => a != me && Same(a.DisplayName, r.DisplayName)) != null)
                throw new BackendException(PlayFabErrorCode.NameNotAvailable, "Name not available");
            me.DisplayName = r.DisplayName;
            return new UpdateUserTitleDisplayNameResult { DisplayName = me.DisplayName };
        }

        internal static EmptyResponse UpdateAvatarUrl(UpdateAvatarUrlRequest r)
        {
            Caller(r).AvatarUrl = r.ImageUrl;
            return new EmptyResponse();
        }

        static PlayerProfileModel Profile(Account a, PlayerProfileViewConstraints c)
        {
            c = c ?? new PlayerProfileViewConstraints { ShowDisplayName = true };
            var p = new PlayerProfileModel { PlayerId = a.PlayFabId };
            if (c.ShowDisplayName) p.DisplayName = a.DisplayName;
            if (c.ShowAvatarUrl) p.AvatarUrl = a.AvatarUrl;
            if (c.ShowLastLogin) p.LastLogin = a.LastLogin;
            if (c.ShowContactEmailAddresses)
            {
                p.ContactEmailAddresses = new List<ContactEmailInfoModel>();
                if (a.ContactEmail != null)
                    p.ContactEmailAddresses.Add(new ContactEmailInfoModel { EmailAddress = a.ContactEmail, Name = "Primary", VerificationStatus = a.ContactEmailStatus });
            }
            return p;
        }

        static Account Target(PlayFabRequestCommon r, string playFabId)
        {
            var me = Caller(r);
            if (string.IsNullOrEmpty(playFabId) || playFabId == me.PlayFabId) return me;
            var a = ById(playFabId);
            if (a == null) throw new BackendException(PlayFabErrorCode.AccountNotFound, "User not found");
            return a;
        }

        internal static GetPlayerProfileResult GetPlayerProfile(GetPlayerProfileRequest r)
        {
            return new GetPlayerProfileResult { PlayerProfile = Profile(Target(r, r.PlayFabId), r.ProfileConstraints) };
        }

        internal static GetPlayerCombinedInfoResult GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest r)
        {
            var a = Target(r, r.PlayFabId);
            bool other = a != Caller(r);
            var q = r.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams();
            var payload = new GetPlayerCombinedInfoResultPayload();
            if (q.GetUserAccountInfo)
                payload.AccountInfo = new UserAccountInfo
                {
                    PlayFabId = a.PlayFabId, Created = a.Created, Username = a.Username,
                    PrivateInfo = other ? null : new UserPrivateAccountInfo { Email = a.Email }
                };
            if (q.GetPlayerProfile) payload.PlayerProfile = Profile(a, q.ProfileConstraints);
            if (q.GetTitleData) payload.TitleData = PickTitle(q.TitleDataKeys);
            if (q.GetUserData)
            {
                payload.UserData = Pick(a.UserData, q.UserDataKeys, other);
                payload.UserDataVersion = a.UserDataVersion;
            }
            if (q.GetUserReadOnlyData)
            {
                payload.UserReadOnlyData = Pick(a.ReadOnlyData, q.UserReadOnlyDataKeys, other);
                payload.UserReadOnlyDataVersion = a.ReadOnlyDataVersion;
            }
            if (q.GetPlayerStatistics) payload.PlayerStatistics = Stats(a, q.PlayerStatisticNames);
            return new GetPlayerCombinedInfoResult { PlayFabId = a.PlayFabId, InfoResultPayload = payload };
        }

        // ---- data ----
        internal static UpdateUserDataResult UpdateUserData(UpdateUserDataRequest r)
        {
            var me = Caller(r);
            var permission = r.Permission ?? UserDataPermission.Private;
            if (r.Data != null)
                foreach (var kv in r.Data) SetData(me, kv.Key, kv.Value, false, permission);
            if (r.KeysToRemove != null)
                foreach (string key in r.KeysToRemove) SetData(me, key, null, false);
            return new UpdateUserDataResult { DataVersion = me.UserDataVersion };
        }

        internal static GetUserDataResult GetUserData(GetUserDataRequest r, bool readOnly)
        {
            var a = Target(r, r.PlayFabId);
            bool other = a != Caller(r);
            return new GetUserDataResult
            {
                Data = Pick(readOnly ? a.ReadOnlyData : a.UserData, r.Keys, other),
                DataVersion = readOnly ? a.ReadOnlyDataVersion : a.UserDataVersion
            };
        }

        static Dictionary<string, string> PickTitle(List<string> keys)
        {
            var result = new Dictionary<string, string>();
            foreach (var kv in Title)
                if (keys == null || keys.Count == 0 || keys.Contains(kv.Key)) result[kv.Key] = kv.Value;
            return result;
        }

        internal static GetTitleDataResult GetTitleData(GetTitleDataRequest r)
        {
            Caller(r);
            return new GetTitleDataResult { Data = PickTitle(r.Keys) };
        }

        // ---- statistics and leaderboards ----
        static List<StatisticValue> Stats(Account a, List<string> names)
        {
            return a.Statistics.Where(kv => names == null || names.Count == 0 || names.Contains(kv.Key))
                .Select(kv => new StatisticValue { StatisticName = kv.Key, Value = kv.Value }).ToList();
        }

        internal static GetPlayerStatisticsResult GetPlayerStatistics(GetPlayerStatisticsRequest r)
        {
            return new GetPlayerStatisticsResult { Statistics = Stats(Caller(r), r.StatisticNames) };
        }

        internal static GetLeaderboardResult Leaderboard(PlayFabRequestCommon r, string statistic, int start, int? max, PlayerProfileViewConstraints c, bool friendsOnly)
        {
            var me = Caller(r);
            var ranked = S.Accounts.Where(a => a.Statistics.ContainsKey(statistic ?? "") && (!friendsOnly || a == me || me.Friends.Contains(a.PlayFabId)))
                .OrderByDescending(a => a.Statistics[statistic]).ToList();
            var board = new List<PlayerLeaderboardEntry>();
            // The page size defaults to 10, as in PlayFab, but it has no upper bound here. PlayFab
            // allows at most 100 entries per request.
            for (int i = Math.Max(0, start); i < ranked.Count && board.Count < (max ?? 10); i++)
                board.Add(new PlayerLeaderboardEntry
                {
                    PlayFabId = ranked[i].PlayFabId, DisplayName = ranked[i].DisplayName, StatValue = ranked[i].Statistics[statistic],
                    Position = i, Profile = Profile(ranked[i], c)
                });
            return new GetLeaderboardResult { Leaderboard = board };
        }

        // ---- friends ----
        internal static GetFriendsListResult GetFriendsList(GetFriendsListRequest r)
        {
            var me = Caller(r);
            var friends = new List<FriendInfo>();
            foreach (string id in me.Friends)
            {
                var f = ById(id);
                if (f != null)
                    friends.Add(new FriendInfo { FriendPlayFabId = f.PlayFabId, Username = f.Username, TitleDisplayName = f.DisplayName, Profile = Profile(f, r.ProfileConstraints), Tags = new List<string>() });
            }
            return new GetFriendsListResult { Friends = friends };
        }

        internal static AddFriendResult AddFriend(AddFriendRequest r)
        {
            var me = Caller(r);
            var f = Find(a => (r.FriendPlayFabId != null && a.PlayFabId == r.FriendPlayFabId) || Same(a.Username, r.FriendUsername)
                || Same(a.Email, r.FriendEmail) || Same(a.DisplayName, r.FriendTitleDisplayName));
            if (f == null) throw new BackendException(PlayFabErrorCode.AccountNotFound, "User not found");
            if (f == me) throw new BackendException(PlayFabErrorCode.InvalidParams, "A player cannot add themselves as a friend");
            if (me.Friends.Contains(f.PlayFabId)) throw new BackendException(PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
            me.Friends.Add(f.PlayFabId);
            return new AddFriendResult { Created = true };
        }

        internal static RemoveFriendResult RemoveFriend(RemoveFriendRequest r)
        {
            Caller(r).Friends.Remove(r.FriendPlayFabId);
            return new RemoveFriendResult();
        }
    }
}
