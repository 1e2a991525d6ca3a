using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.CloudScriptModels;
using SimpleJSON;
using TorriVik.JalmeLin;

namespace TorriVik
{
    /// <summary>
    /// The logged-in player's data as the backend hands it over: profile, balances and records
    /// from the read-only data, counters from the user data, and the title data the game reads.
    /// SetPlayerDetailsData takes the flat { "key": value } object that
    /// GameController.CleanPlayFabFromJson and GetPlayerCombinedData build. The data sits in
    /// public fields so that JsonUtility carries it to the table server
    /// (PlayerManager.InitializePlayerData). The *ECS methods are the table server's calls to
    /// the backend.
    /// </summary>
    [Serializable]
    public class PlayfabPlayerData
    {
        #region Data
        // Profile and account info.
        public string PlayfabID;
        public string NickName;
        public string EmailId;
        public string MobileNo;
        /// <summary>
        /// Holds the avatar index as text (AvatharHandelar parses it back with int.Parse).
        /// </summary>
        public string AvatarUrl;
        public string DateOfBirth;

        // Read-only data: balances. Gold is the cash wallet, silver the practice chips.
        public double SilverVal;
        public double GoldDepositVal;
        public double GoldWinningVal;
        public double GoldBonusVal;
        public double NetWinning;

        // Read-only data: bank accounts and KYC documents.
        public BankDetailsModel[] BankDetails;
        public KYCDetailsModel[] KYCDetails;

        // User data.
        public int GamesPlayed;
        public int GamesWon;
        /// <summary>
        /// 0 until the first deposit is made; the first deposit earns the bonus percentage.
        /// </summary>
        public int InitialDeposit;
        /// <summary>
        /// "0" while a payment is open, "1" paid, "2" failed, "-" unknown.
        /// </summary>
        public string LatestPaymentStatus;

        // Title data.
        public string WelcomeText;
        public float FirstGoldDepositBonusPercentage;
        public float MaxPing;
        public float WinCommissionPercentage;
        public string PaymentCollectUrl;
        public string PaymentTransactionUrl;
        public string PaymentWithdrawUrl;
        public string FileUploadUrl;
        public string TermsUrl;
        public string PrivacyPolicyUrl;
        public string RefundPolicy;
        public string ResponsibleGamingUrl;
        public string ContactUs;
        public bool IsServerUnderMaintenance;

        /// <summary>
        /// The last room list the table server published (MirrorManager.RoomDataUpdate).
        /// </summary>
        [NonSerialized] public string RoomData;
        #endregion

        #region Setters
        /// <summary>
        /// Stores every known key found in the flat JSON object, leaves the other values as they
        /// are, then calls onComplete and tells the panels through GameController.onPlayerDataChanged.
        /// </summary>
        public void SetPlayerDetailsData(string json, Action onComplete)
        {
            JSONNode data = string.IsNullOrWhiteSpace(json) ? null : JSON.Parse(json);
            if (data != null)
            {
                ReadString(data, "PlayfabID", ref PlayfabID);
                ReadString(data, "NickName", ref NickName);
                ReadString(data, "EmailId", ref EmailId);
                ReadString(data, "MobileNo", ref MobileNo);
                ReadString(data, "AvatarUrl", ref AvatarUrl);
                ReadString(data, "DateOfBirth", ref DateOfBirth);

                ReadDouble(data, "SilverVal", ref SilverVal);
                ReadDouble(data, "GoldDepositVal", ref GoldDepositVal);
                ReadDouble(data, "GoldWinningVal", ref GoldWinningVal);
                ReadDouble(data, "GoldBonusVal", ref GoldBonusVal);
                ReadDouble(data, "NetWinning", ref NetWinning);

                if (Has(data, "BankDetails"))
                {
                    BankDetailsModelCollection bank = JsonUtility.FromJson<BankDetailsModelCollection>(data["BankDetails"].Value);
                    SetBankDetails(bank != null ? bank.Data : null);
                }
                if (Has(data, "KYCDetails"))
                {
                    KYCDetailsModelCollection kyc = JsonUtility.FromJson<KYCDetailsModelCollection>(data["KYCDetails"].Value);
                    SetKYCDetails(kyc != null ? kyc.Data : null);
                }

                ReadInt(data, "GamesPlayed", ref GamesPlayed);
                ReadInt(data, "GamesWon", ref GamesWon);
                ReadInt(data, "InitialDeposit", ref InitialDeposit);
                ReadString(data, "LatestPaymentStatus", ref LatestPaymentStatus);

                ReadString(data, "WelcomeText", ref WelcomeText);
                ReadFloat(data, "FirstGoldDepositBonusPercentage", ref FirstGoldDepositBonusPercentage);
                ReadFloat(data, "MaxPing", ref MaxPing);
                ReadFloat(data, "WinCommissionPercentage", ref WinCommissionPercentage);
                ReadString(data, "PaymentCollectUrl", ref PaymentCollectUrl);
                ReadString(data, "PaymentTransactionUrl", ref PaymentTransactionUrl);
                ReadString(data, "PaymentWithdrawUrl", ref PaymentWithdrawUrl);
                ReadString(data, "FileUploadUrl", ref FileUploadUrl);
                ReadString(data, "TermsUrl", ref TermsUrl);
                ReadString(data, "PrivacyPolicyUrl", ref PrivacyPolicyUrl);
                ReadString(data, "RefundPolicy", ref RefundPolicy);
                ReadString(data, "ResponsibleGamingUrl", ref ResponsibleGamingUrl);
                ReadString(data, "ContactUs", ref ContactUs);
                if (Has(data, "IsServerUnderMaintenance"))
                {
                    SetServerStatus(data["IsServerUnderMaintenance"].Value);
                }
            }
            onComplete?.Invoke();
            if (GameController.Instance != null)
            {
                GameController.Instance.onPlayerDataChanged?.Invoke();
            }
        }

        /// <summary>
        /// An empty or missing list becomes one blank record, as GameController does at login, so
        /// that the panels that read record [0] find one.
        /// </summary>
        public void SetBankDetails(BankDetailsModel[] bankDetails)
        {
            if (bankDetails == null || bankDetails.Length == 0)
            {
                bankDetails = new BankDetailsModel[] { new BankDetailsModel("", "", "", "", 0, "", 0, false) };
            }
            BankDetails = bankDetails;
        }

        public void SetKYCDetails(KYCDetailsModel[] kycDetails)
        {
            KYCDetails = kycDetails;
        }

        public void SetNickName(string nickName)
        {
            NickName = nickName;
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = nickName },
                result => LoggerUtils.Log("Nickname saved: " + nickName, LogLevel.Verbose),
                error => LoggerUtils.LogError("Nickname not saved: " + error.ErrorMessage));
        }

        /// <summary>
        /// Kept in the user data, from where the next login reads it back.
        /// </summary>
        public void SetDateofBirth(string dateOfBirth)
        {
            DateOfBirth = dateOfBirth;
            PlayFabManager.Instance.UpdatePlayerData(UserDataPermission.Public, new Dictionary<string, string> { { "DateOfBirth", dateOfBirth } },
                () => LoggerUtils.Log("Date of birth saved: " + dateOfBirth, LogLevel.Verbose),
                error => LoggerUtils.LogError("Date of birth not saved: " + error.errorMessage));
        }

        /// <summary>
        /// The avatar is an index into GameController.avatharPicture, kept as the profile's
        /// avatar URL.
        /// </summary>
        public void SetAvatarIndex(int avatarIndex)
        {
            AvatarUrl = avatarIndex.ToString();
            PlayFabManager.Instance.UpdatePlayerProfilePic(AvatarUrl,
                () => LoggerUtils.Log("Avatar saved: " + AvatarUrl, LogLevel.Verbose),
                error => LoggerUtils.LogError("Avatar not saved: " + error.errorMessage));
        }

        /// <summary>
        /// The colour skins keep an index into GameController.avatharColourCode in the same place.
        /// </summary>
        public void SetAvatarColorCode(int colorCode)
        {
            SetAvatarIndex(colorCode);
        }

        public void SetLatestPaymentStatus(string status)
        {
            LatestPaymentStatus = status;
        }

        public void SetAmountDeposited()
        {
            InitialDeposit = 1;
        }

        /// <summary>
        /// "true" or "1" (quoted or not) means the server is under maintenance.
        /// </summary>
        public void SetServerStatus(string status)
        {
            string value = status == null ? "" : status.Trim().Trim('"');
            IsServerUnderMaintenance = value.Equals("true", StringComparison.OrdinalIgnoreCase) || value == "1";
        }

        public void SetRoomData(string roomData)
        {
            RoomData = roomData;
            LoggerUtils.Log("Room data: " + roomData, LogLevel.Verbose);
        }

        /// <summary>
        /// Forgets the player (logout). Title data stays, it belongs to the game, not the player.
        /// </summary>
        public void ClearDetails()
        {
            PlayfabID = NickName = EmailId = MobileNo = AvatarUrl = DateOfBirth = LatestPaymentStatus = null;
            SilverVal = GoldDepositVal = GoldWinningVal = GoldBonusVal = NetWinning = 0;
            GamesPlayed = GamesWon = InitialDeposit = 0;
            BankDetails = null;
            KYCDetails = null;
        }
        #endregion

        #region Getters
        public string GetPlayfabID() { return PlayfabID; }
        public string GetNickName() { return NickName; }
        public string GetEmailID() { return EmailId; }
        public string GetMobileNumber() { return MobileNo; }
        public string GetDateOfBirth() { return DateOfBirth; }

        /// <summary>
        /// A player who never chose an avatar has avatar 0.
        /// </summary>
        public string GetAvatarUrl()
        {
            return string.IsNullOrWhiteSpace(AvatarUrl) ? "0" : AvatarUrl;
        }

        public int GetAvatarIndex()
        {
            int index;
            return int.TryParse(GetAvatarUrl(), out index) ? index : 0;
        }

        public Sprite GetAvatarSprite()
        {
            return CommonFunctions.Instance.GetProfilePicture(GetAvatarIndex(), GetAvatarUrl());
        }

        /// <summary>
        /// The cash balance: deposit, winnings and bonus together.
        /// </summary>
        public double GetGoldVal() { return GoldDepositVal + GoldWinningVal + GoldBonusVal; }
        public double GetSilverVal() { return SilverVal; }
        /// <summary>
        /// Only winnings can be withdrawn.
        /// </summary>
        public double GetGoldWinningVal() { return GoldWinningVal; }
        public double GetNetWinning() { return NetWinning; }
        public int GetGamesPlayed() { return GamesPlayed; }
        public int GetGamesWon() { return GamesWon; }
        public int GetInitialDeposit() { return InitialDeposit; }
        public string GetLatestPaymentStatus() { return LatestPaymentStatus ?? "-"; }

        public BankDetailsModel[] GetBankDetails()
        {
            if (BankDetails == null || BankDetails.Length == 0)
            {
                SetBankDetails(null);
            }
            return BankDetails;
        }

        /// <summary>
        /// The account withdrawals go to: the one marked default, else the first.
        /// </summary>
        private BankDetailsModel GetDefaultBank()
        {
            BankDetailsModel[] banks = GetBankDetails();
            foreach (BankDetailsModel bank in banks)
            {
                if (bank != null && bank.IsDefault == 1)
                {
                    return bank;
                }
            }
            return banks[0];
        }

        public string GetAccountName() { BankDetailsModel b = GetDefaultBank(); return b != null ? b.AccName ?? "" : ""; }
        public string GetAccountNumber() { BankDetailsModel b = GetDefaultBank(); return b != null ? b.AccNumber ?? "" : ""; }
        public string GetIFSCCode() { BankDetailsModel b = GetDefaultBank(); return b != null ? b.IfscCode ?? "" : ""; }
        public string GetBankBranch() { BankDetailsModel b = GetDefaultBank(); return b != null ? b.BankName ?? "" : ""; }

        /// <summary>
        /// True once the bank account has been approved.
        /// </summary>
        public bool GetAccountStatus() { BankDetailsModel b = GetDefaultBank(); return b != null && b.BankStatus; }

        /// <summary>
        /// One record per document the game asks for (PAN and Aadhaar); a player who has uploaded
        /// nothing gets blank records to fill in.
        /// </summary>
        public KYCDetailsModel[] GetKYCDetails()
        {
            if (KYCDetails == null || KYCDetails.Length == 0)
            {
                KYCDetails = new KYCDetailsModel[]
                {
                    new KYCDetailsModel(KYCProofType.PAN_CARD) { CardNumber = "", CardMessage = "", CardStatus = KYCStatusState.NOT_UPLOADED },
                    new KYCDetailsModel(KYCProofType.AADHAAR_CARD) { CardNumber = "", CardMessage = "", CardStatus = KYCStatusState.NOT_UPLOADED }
                };
            }
            return KYCDetails;
        }

        /// <summary>
        /// The overall state of the documents: NOT_UPLOADED while one is missing, then REUPLOAD if
        /// one was refused, PENDING_FOR_APPROVAL while one waits, APPROVED when all are approved.
        /// </summary>
        public KYCStatusState GetKYCStatus()
        {
            bool pending = false, reupload = false, missing = false;
            foreach (KYCDetailsModel model in GetKYCDetails())
            {
                if (model == null || model.CardStatus == KYCStatusState.NOT_UPLOADED)
                    missing = true;
                else if (model.CardStatus == KYCStatusState.REUPLOAD)
                    reupload = true;
                else if (model.CardStatus == KYCStatusState.PENDING_FOR_APPROVAL)
                    pending = true;
            }
            if (missing) return KYCStatusState.NOT_UPLOADED;
            if (reupload) return KYCStatusState.REUPLOAD;
            if (pending) return KYCStatusState.PENDING_FOR_APPROVAL;
            return KYCStatusState.APPROVED;
        }

        /// <summary>
        /// The title data holds the commission in percent; the table code multiplies by this
        /// fraction (10 percent gives 0.1).
        /// </summary>
        public float GetCommissionPercentage() { return WinCommissionPercentage / 100f; }
        public float GetFirstGoldDepositBonusPercentage() { return FirstGoldDepositBonusPercentage; }
        public float GetMaxPing() { return MaxPing; }
        public bool GetIsServerMaintenance() { return IsServerUnderMaintenance; }
        public string GetWelcomeText() { return WelcomeText; }
        public string GetPaymentCollectUrl() { return PaymentCollectUrl; }
        public string GetPaymentTransactionUrl() { return PaymentTransactionUrl; }
        public string GetPaymentWithdrawUrl() { return PaymentWithdrawUrl; }
        public string GetFileUploadUrl() { return FileUploadUrl; }
        public string GetTermsUrl() { return TermsUrl; }
        public string GetPrivacyPolicyUrl() { return PrivacyPolicyUrl; }
        public string GetRefundPolicy() { return RefundPolicy; }
        public string GetResponsibleGamingUrl() { return ResponsibleGamingUrl; }
        public string GetContactUs() { return ContactUs; }
        #endregion

        #region Table server calls
        /// <summary>
        /// Asks the backend for a match token; onFailed runs when none was issued.
        /// </summary>
        public void MatchCreateECS(GameMode gameMode, int playerCount, int bootAmount, CashType cashType, int poolPoint, Action<string, bool> onSuccess, Action onFailed, bool isBot)
        {
            PlayFabManager.Instance.GetMatchToken(gameMode, playerCount, bootAmount, cashType, poolPoint, onSuccess, error =>
            {
                LoggerUtils.LogError("MatchCreateECS failed: " + error.errorMessage);
                onFailed?.Invoke();
            }, isBot);
        }

        public void AddMatchPlayersECS(string matchToken, string[] players)
        {
            PlayFabManager.Instance.SetMatchPlayer(matchToken, players,
                () => LoggerUtils.Log("Match players saved: " + matchToken, LogLevel.Verbose),
                error => LoggerUtils.LogError("Match players not saved: " + error.errorMessage));
        }

        /// <summary>
        /// hasBot is already inside the serialized log in details.
        /// </summary>
        public void SetMatchLogs(string matchToken, string action, string details, int hasBot, int round)
        {
            PlayFabManager.Instance.SetMatchLogs(matchToken, action, details, round,
                () => LoggerUtils.Log(action + " MatchLog Updated", LogLevel.Verbose),
                error => LoggerUtils.Log(action + " MatchLog Failed To Update: " + error.errorMessage));
        }

        /// <summary>
        /// Gives a player an amount back (the point rummy refund).
        /// </summary>
        public void AddToCoinsOpponent(double amount, string playerId, string matchToken, CashType cashType, int botInGame)
        {
            PlayFabManager.Instance.AddAmountToOpponentECS(amount, playerId, matchToken, botInGame,
                () => LoggerUtils.Log("Added " + amount + " to " + playerId, LogLevel.Verbose),
                error => LoggerUtils.LogError("Adding " + amount + " to " + playerId + " failed: " + error.errorMessage), cashType);
        }

        /// <summary>
        /// Takes a player's boot or entry fee.
        /// </summary>
        public void SubtractFromCoinsOpponent(double amount, string playerId, string matchToken, CashType cashType, int botInGame)
        {
            PlayFabManager.Instance.SubtractAmountFromOpponentECS(amount, playerId, matchToken, botInGame,
                () => LoggerUtils.Log("Took " + amount + " from " + playerId, LogLevel.Verbose),
                error => LoggerUtils.LogError("Taking " + amount + " from " + playerId + " failed: " + error.errorMessage), cashType);
        }

        public void AddWinningAmountOpponent(double winAmount, double spentAmount, string playerId, string matchToken, CashType cashType, int botInGame)
        {
            PlayFabManager.Instance.AddWinningAmountOpponentECS(winAmount, spentAmount, playerId, matchToken, botInGame,
                () => LoggerUtils.Log("Winning " + winAmount + " added to " + playerId, LogLevel.Verbose),
                error => LoggerUtils.LogError("Winning " + winAmount + " for " + playerId + " failed: " + error.errorMessage), cashType);
        }

        /// <summary>
        /// A player's games and amounts statistics. PlayFabManager.UpdateStaticsECS counts for the
        /// caller's own account, so the server names the player.
        /// </summary>
        public void UpdateMatchDetailsStatics(double winAmount, double spentAmount, string playerId, CashType cashType, int botInGame)
        {
            ExecuteECS("UpdateStaticsECS", new { cashType = (int)cashType, botInGame = botInGame, WinAmount = winAmount, SpentAmount = spentAmount, playerID = playerId }, null);
        }

        /// <summary>
        /// Asks the backend for a bot not yet at the table. The answer's text goes to onResult
        /// ({"code":200,"status":{"player_playfab_id","player_name","avatar_id"}}).
        /// </summary>
        public void GetABotECS(int bootAmount, string gameMode, List<string> botsInGame, Action<string> onResult)
        {
            ExecuteECS("GetABotECS", new { bootAmount = bootAmount, gameMode = gameMode, botList = botsInGame }, onResult);
        }

        public void RoomCreateECS(string roomName, string playerId, string lobbyName, int playerCount)
        {
            ExecuteECS("RoomCreateECS", new { roomName = roomName, playerID = playerId, lobbyName = lobbyName, playerCount = playerCount }, null);
        }

        public void RoomRemoveECS(string roomName)
        {
            ExecuteECS("RoomRemoveECS", new { roomName = roomName }, null);
        }

        public void AddPlayerToRoomECS(string roomName, string playerId)
        {
            ExecuteECS("AddPlayerToRoomECS", new { roomName = roomName, playerID = playerId }, null);
        }

        public void RemovePlayerFromRoomECS(string roomName, string playerId)
        {
            ExecuteECS("RemovePlayerFromRoomECS", new { roomName = roomName, playerID = playerId }, null);
        }

        /// <summary>
        /// Runs a CloudScript function as PlayFabManager's calls do and hands its answer text on;
        /// a failed call answers {"code":-1,"message":...}.
        /// </summary>
        private void ExecuteECS(string functionName, object parameter, Action<string> onResult)
        {
            ExecuteFunctionRequest request = new ExecuteFunctionRequest()
            {
                Entity = new EntityKey()
                {
                    Id = PlayFabSettings.staticPlayer.EntityId,
                    Type = PlayFabSettings.staticPlayer.EntityType,
                },
                AuthenticationContext = new PlayFabAuthenticationContext()
                {
                    EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                },
                FunctionName = functionName,
                FunctionParameter = parameter,
                GeneratePlayStreamEvent = PlayFabManager.Instance.ToGeneratePlayStreamEvent
            };
            PlayFabCloudScriptAPI.ExecuteFunction(request, result =>
            {
                string answer = result.FunctionResult != null ? result.FunctionResult.ToString() : "";
                if (result.Error != null)
                {
                    answer = Failure(functionName + " failed");
                }
                LoggerUtils.Log(functionName + " result::" + answer, LogLevel.Verbose);
                onResult?.Invoke(answer);
            }, error =>
            {
                LoggerUtils.LogError(functionName + " error::" + error.ErrorMessage);
                onResult?.Invoke(Failure(error.ErrorMessage));
            });
        }

        private static string Failure(string message)
        {
            return "{\"code\":-1,\"message\":\"" + (message ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";
        }
        #endregion

        #region Reading the JSON
        /// <summary>
        /// A key counts when present and not JSON null.
        /// </summary>
        private static bool Has(JSONNode data, string key)
        {
            if (!data.HasKey(key))
            {
                return false;
            }
            string value = data[key].Value;
            return value != null && value != "null";
        }

        private static void ReadString(JSONNode data, string key, ref string field)
        {
            if (Has(data, key)) field = data[key].Value;
        }

        private static void ReadDouble(JSONNode data, string key, ref double field)
        {
            if (Has(data, key)) field = data[key].AsDouble;
        }

        private static void ReadFloat(JSONNode data, string key, ref float field)
        {
            if (Has(data, key)) field = (float)data[key].AsDouble;
        }

        private static void ReadInt(JSONNode data, string key, ref int field)
        {
            if (Has(data, key)) field = (int)data[key].AsDouble;
        }
        #endregion
    }
}
