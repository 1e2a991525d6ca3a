// Stand-in for the PlayFab SDK's client and CloudScript API classes (no PlayFab service here): each call goes to the in-process PlayFabBackend and answers on a later frame.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.CloudScriptModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static void ForgetAllCredentials() { PlayFabSettings.staticPlayer.ForgetAllCredentials(); }

        /// <summary>
        /// Each method in this class and in PlayFabCloudScriptAPI accepts extraHeaders but never
        /// passes them on, so they have no effect in this stub, unlike the PlayFab SDK, which sends
        /// them as extra HTTP headers on the request.
        /// </summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/LoginWithCustomID", request, PlayFabBackend.LoginWithCustomID, resultCallback, errorCallback, customData); }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/LoginWithEmailAddress", request, PlayFabBackend.LoginWithEmailAddress, resultCallback, errorCallback, customData); }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/LoginWithAndroidDeviceID", request, PlayFabBackend.LoginWithAndroidDeviceID, resultCallback, errorCallback, customData); }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/LoginWithFacebook", request, PlayFabBackend.LoginWithFacebook, resultCallback, errorCallback, customData); }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/RegisterPlayFabUser", request, PlayFabBackend.RegisterPlayFabUser, resultCallback, errorCallback, customData); }

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/LinkCustomID", request, PlayFabBackend.LinkCustomID, resultCallback, errorCallback, customData); }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/LinkFacebookAccount", request, PlayFabBackend.LinkFacebookAccount, resultCallback, errorCallback, customData); }

        public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest request, Action<UnlinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/UnlinkAndroidDeviceID", request, PlayFabBackend.UnlinkAndroidDeviceID, resultCallback, errorCallback, customData); }

        public static void AddOrUpdateContactEmail(AddOrUpdateContactEmailRequest request, Action<AddOrUpdateContactEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/AddOrUpdateContactEmail", request, PlayFabBackend.AddOrUpdateContactEmail, resultCallback, errorCallback, customData); }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/UpdateUserTitleDisplayName", request, PlayFabBackend.UpdateUserTitleDisplayName, resultCallback, errorCallback, customData); }

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/SendAccountRecoveryEmail", request, PlayFabBackend.SendAccountRecoveryEmail, resultCallback, errorCallback, customData); }

        public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/UpdateAvatarUrl", request, PlayFabBackend.UpdateAvatarUrl, resultCallback, errorCallback, customData); }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/GetPlayerCombinedInfo", request, PlayFabBackend.GetPlayerCombinedInfo, resultCallback, errorCallback, customData); }

        public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/GetPlayerProfile", request, PlayFabBackend.GetPlayerProfile, resultCallback, errorCallback, customData); }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/UpdateUserData", request, PlayFabBackend.UpdateUserData, resultCallback, errorCallback, customData); }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/GetUserData", request, r => PlayFabBackend.GetUserData(r, false), resultCallback, errorCallback, customData); }

        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/GetUserReadOnlyData", request, r => PlayFabBackend.GetUserData(r, true), resultCallback, errorCallback, customData); }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/GetTitleData", request, PlayFabBackend.GetTitleData, resultCallback, errorCallback, customData); }

        /// <summary>
        /// The time comes from this machine's clock through DateTime.UtcNow, unlike the PlayFab
        /// SDK, whose GetTime returns the server's UTC time, so in this stub a wrong device clock
        /// shows up here unchanged.
        /// </summary>
        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/GetTime", request, r => new GetTimeResult { Time = DateTime.UtcNow }, resultCallback, errorCallback, customData); }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/GetPlayerStatistics", request, PlayFabBackend.GetPlayerStatistics, resultCallback, errorCallback, customData); }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Call("/Client/GetLeaderboard", request,
                r => PlayFabBackend.Leaderboard(r, r.StatisticName, r.StartPosition, r.MaxResultsCount, r.ProfileConstraints, false),
                resultCallback, errorCallback, customData);
        }

        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Call("/Client/GetFriendLeaderboard", request,
                r => PlayFabBackend.Leaderboard(r, r.StatisticName, r.StartPosition, r.MaxResultsCount, r.ProfileConstraints, true),
                resultCallback, errorCallback, customData);
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/GetFriendsList", request, PlayFabBackend.GetFriendsList, resultCallback, errorCallback, customData); }

        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/AddFriend", request, PlayFabBackend.AddFriend, resultCallback, errorCallback, customData); }

        public static void RemoveFriend(RemoveFriendRequest request, Action<RemoveFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/Client/RemoveFriend", request, PlayFabBackend.RemoveFriend, resultCallback, errorCallback, customData); }
    }

    public static class PlayFabCloudScriptAPI
    {
        public static void ExecuteFunction(ExecuteFunctionRequest request, Action<ExecuteFunctionResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        { PlayFabBackend.Call("/CloudScript/ExecuteFunction", request, PlayFabBackend.ExecuteFunction, resultCallback, errorCallback, customData); }
    }
}
