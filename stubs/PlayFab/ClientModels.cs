// Stand-in for the PlayFab SDK's client request/result models (no PlayFab service here): the fields the game sets and reads.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    public enum UserDataPermission { Private, Public }
    public enum EmailVerificationStatus { Unverified, Pending, Confirmed }

    // ---- shared models ----
    public class UserDataRecord : PlayFabBaseModel
    {
        public string Value;
        public DateTime LastUpdated;
        public UserDataPermission? Permission;
    }

    /// <summary>
    /// PlayFab's StatisticValue also carries a uint Version; this stub keeps only the statistic's
    /// name and value.
    /// </summary>
    public class StatisticValue : PlayFabBaseModel
    {
        public string StatisticName;
        public int Value;
    }

    public class ContactEmailInfoModel : PlayFabBaseModel
    {
        public string EmailAddress;
        public string Name;
        public EmailVerificationStatus? VerificationStatus;
    }

    public class PlayerProfileModel : PlayFabBaseModel
    {
        public string PlayerId;
        public string DisplayName;
        public string AvatarUrl;
        public DateTime? LastLogin;
        public List<ContactEmailInfoModel> ContactEmailAddresses;
    }

    /// <summary>
    /// PlayFab's PlayerProfileViewConstraints has many more Show flags, among them ShowCreated,
    /// ShowTags and ShowOrigination; this stub has only these six, so no other profile part can be
    /// asked for.
    /// </summary>
    public class PlayerProfileViewConstraints : PlayFabBaseModel
    {
        public bool ShowAvatarUrl;
        public bool ShowContactEmailAddresses;
        public bool ShowDisplayName;
        public bool ShowLastLogin;
        public bool ShowLocations;
        public bool ShowStatistics;
    }

    public class UserPrivateAccountInfo : PlayFabBaseModel { public string Email; }

    public class UserAccountInfo : PlayFabBaseModel
    {
        public string PlayFabId;
        public DateTime Created;
        public string Username;
        public UserPrivateAccountInfo PrivateInfo;
    }

    public class PlayerLeaderboardEntry : PlayFabBaseModel
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
        public PlayerProfileModel Profile;
    }

    public class FriendInfo : PlayFabBaseModel
    {
        public string FriendPlayFabId;
        public string Username;
        public string TitleDisplayName;
        public List<string> Tags;
        public PlayerProfileModel Profile;
    }

    public class EmptyResponse : PlayFabResultCommon { }

    // ---- login and account ----
    public class LoginResult : PlayFabResultCommon
    {
        /// <summary>
        /// PlayFab's LoginResult also returns EntityToken, InfoResultPayload and LastLoginTime;
        /// this stub has only these three fields.
        /// </summary>
        public string PlayFabId;
        public string SessionTicket;
        public bool NewlyCreated;
    }

    public class LoginWithCustomIDRequest : PlayFabRequestCommon
    {
        public string CustomId;
        public bool? CreateAccount;
    }

    public class LoginWithEmailAddressRequest : PlayFabRequestCommon
    {
        public string Email;
        public string Password;
    }

    public class LoginWithAndroidDeviceIDRequest : PlayFabRequestCommon
    {
        public string AndroidDeviceId;
        public bool? CreateAccount;
    }

    public class LoginWithFacebookRequest : PlayFabRequestCommon
    {
        public string AccessToken;
        public bool? CreateAccount;
    }

    public class RegisterPlayFabUserRequest : PlayFabRequestCommon
    {
        public string DisplayName;
        public string Username;
        public string Email;
        public string Password;
        public bool? RequireBothUsernameAndEmail;
    }

    /// <summary>
    /// PlayFab's RegisterPlayFabUserResult also carries an EntityToken, which this stub leaves out.
    /// </summary>
    public class RegisterPlayFabUserResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public string SessionTicket;
        public string Username;
    }

    public class LinkCustomIDRequest : PlayFabRequestCommon { public string CustomId; public bool? ForceLink; }

    public class LinkCustomIDResult : PlayFabResultCommon { }

    public class LinkFacebookAccountRequest : PlayFabRequestCommon { public string AccessToken; public bool? ForceLink; }

    public class LinkFacebookAccountResult : PlayFabResultCommon { }

    public class UnlinkAndroidDeviceIDRequest : PlayFabRequestCommon { public string AndroidDeviceId; }

    public class UnlinkAndroidDeviceIDResult : PlayFabResultCommon { }

    public class AddOrUpdateContactEmailRequest : PlayFabRequestCommon { public string EmailAddress; }

    public class AddOrUpdateContactEmailResult : PlayFabResultCommon { }

    public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon { public string DisplayName; }

    public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon { public string DisplayName; }

    public class SendAccountRecoveryEmailRequest : PlayFabRequestCommon
    {
        public string Email;
        public string EmailTemplateId;
        public string TitleId;
    }

    public class SendAccountRecoveryEmailResult : PlayFabResultCommon { }

    public class UpdateAvatarUrlRequest : PlayFabRequestCommon { public string ImageUrl; }

    // ---- combined info and profile ----
    public class GetPlayerCombinedInfoRequestParams : PlayFabBaseModel
    {
        /// <summary>
        /// PlayFab's request parameters also include flags such as GetUserInventory,
        /// GetUserVirtualCurrency and GetCharacterList; this stub has only the account, profile,
        /// title data, user data and statistics flags.
        /// </summary>
        public bool GetUserAccountInfo;
        public bool GetPlayerProfile;
        public bool GetTitleData;
        public bool GetUserData;
        public bool GetUserReadOnlyData;
        public bool GetPlayerStatistics;
        public List<string> PlayerStatisticNames;
        public List<string> TitleDataKeys;
        public List<string> UserDataKeys;
        public List<string> UserReadOnlyDataKeys;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetPlayerCombinedInfoRequest : PlayFabRequestCommon { public GetPlayerCombinedInfoRequestParams InfoRequestParameters; public string PlayFabId; }

    public class GetPlayerCombinedInfoResultPayload : PlayFabBaseModel
    {
        public UserAccountInfo AccountInfo;
        public PlayerProfileModel PlayerProfile;
        public Dictionary<string, string> TitleData;
        public Dictionary<string, UserDataRecord> UserData;
        public uint UserDataVersion;
        public Dictionary<string, UserDataRecord> UserReadOnlyData;
        public uint UserReadOnlyDataVersion;
        public List<StatisticValue> PlayerStatistics;
    }

    public class GetPlayerCombinedInfoResult : PlayFabResultCommon { public string PlayFabId; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

    public class GetPlayerProfileRequest : PlayFabRequestCommon { public string PlayFabId; public PlayerProfileViewConstraints ProfileConstraints; }

    public class GetPlayerProfileResult : PlayFabResultCommon { public PlayerProfileModel PlayerProfile; }

    // ---- data ----
    public class UpdateUserDataRequest : PlayFabRequestCommon
    {
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataResult : PlayFabResultCommon { public uint DataVersion; }

    public class GetUserDataRequest : PlayFabRequestCommon { public List<string> Keys; public string PlayFabId; }

    public class GetUserDataResult : PlayFabResultCommon { public Dictionary<string, UserDataRecord> Data; public uint DataVersion; }

    public class GetTitleDataRequest : PlayFabRequestCommon { public List<string> Keys; }

    public class GetTitleDataResult : PlayFabResultCommon { public Dictionary<string, string> Data; }

    public class GetTimeRequest : PlayFabRequestCommon { }

    public class GetTimeResult : PlayFabResultCommon { public DateTime Time; }

    // ---- statistics and leaderboards ----
    public class GetPlayerStatisticsRequest : PlayFabRequestCommon { public List<string> StatisticNames; }

    public class GetPlayerStatisticsResult : PlayFabResultCommon { public List<StatisticValue> Statistics; }

    public class GetLeaderboardRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetFriendLeaderboardRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
        public bool? IncludeFacebookFriends;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    /// <summary>
    /// PlayFab's GetLeaderboardResult also has a NextReset time, which this stub does not have.
    /// </summary>
    public class GetLeaderboardResult : PlayFabResultCommon { public List<PlayerLeaderboardEntry> Leaderboard; public int Version; }

    // ---- friends ----
    public class GetFriendsListRequest : PlayFabRequestCommon { public bool? IncludeFacebookFriends; public PlayerProfileViewConstraints ProfileConstraints; }

    public class GetFriendsListResult : PlayFabResultCommon { public List<FriendInfo> Friends; }

    public class AddFriendRequest : PlayFabRequestCommon
    {
        public string FriendPlayFabId;
        public string FriendUsername;
        public string FriendEmail;
        public string FriendTitleDisplayName;
    }

    public class AddFriendResult : PlayFabResultCommon { public bool Created; }

    public class RemoveFriendRequest : PlayFabRequestCommon { public string FriendPlayFabId; }

    public class RemoveFriendResult : PlayFabResultCommon { }
}
