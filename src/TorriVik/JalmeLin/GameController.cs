/*
 * Holds the app-wide state for the current player, table and game mode, and drives login and the
 * connection to the game server. Login starts from saved credentials, from a WebGL JSON payload or
 * from a custom-ID master login into PlayFab. GetPlayerCombinedData then flattens the
 * combined-info payload into one JSON object, hands it to CurrentPlayerData, starts a periodic
 * device-ID and block check, and validates the account. Joining a table goes through
 * CheckAndConnectMirrorNetwork, which waits for reachability and runs an HTTP internet check.
 * InitializeGame then starts the Mirror client, waits for the local player and a usable ping, and
 * searches for or rejoins a game. The isAttemptingToReconnect and ConnectingToServer flags are
 * shared across these coroutines to keep connection attempts from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using System;
using Mirror;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace TorriVik.JalmeLin
{

    public class GameController : SingletonMonoBehaviour<GameController>
    {
        #region ApplicationVariable

        /// <summary>
        /// When true, Start does not schedule the delayed client login and only shows the loading
        /// screen, and AutoLoginInvokeForClient checks the same flag before it logs in.
        /// </summary>
        public bool isSeprateWebGL;

        /// <summary>
        /// Start forces this to true on the LinuxServer platform. When it is set, Start runs
        /// MasterLogin at once, and MasterLogin then fetches the combined player data.
        /// </summary>
        public bool isServerBuild;

        /// <summary>
        /// Payload read by SetGameData through GetGameDataJSON, which expects the keys username,
        /// password, mode, type, count and amount.
        /// </summary>
        public string webGlJson;
        /// <summary>
        /// SetMatchLogs reads this flag to choose its route: when true, logs go through
        /// CurrentPlayerData; when false, they go through PlayFabManager.
        /// </summary>
        [NaughtyAttributes.Label("Linux server or not")]
        [Tooltip("it used for only linux server. keep it false for localhost")]
        public bool isLocalServer;

        public bool isTryToSwitchTable;

        /// <summary>
        /// UpdatePlayerDetails and SetPlayerData both replace this with a new instance before
        /// filling it, so fields that a payload does not set start from their defaults.
        /// </summary>
        public PlayerDetails CurrentPlayerDetails = new PlayerDetails();
        #endregion

        public System.Action onPlayerDataChanged;
        /// <summary>
        /// StartLocationFetch invokes this only when the fetched status is FETCHED; when it is
        /// null, that path only writes a log line.
        /// </summary>
        public System.Action onLocationGranted;
        /// <summary>
        /// Backing field for CurrentGameTable. Writing this field directly bypasses the setter's
        /// model reset.
        /// </summary>
        [SerializeField] private GameTable _GameTable;
        /// <summary>
        /// GetPlayerCombinedData stores the maintenance flag through
        /// CurrentPlayerData.SetServerStatus and does not write to this field.
        /// </summary>
        public bool isServerUnderMaintainence = false;
        public GameObject[] gameList;

        [Space] public Sprite[] avatharPicture;
        public Color[] avatharColourCode;

        /// <summary>
        /// Table model for the current selection, holding Id, PotAmount, BootAmount and Name. The
        /// CurrentGameTable setter replaces it with a fresh model when the mode or table is NONE.
        /// </summary>
        [SerializeField] public GameTableModel _GameModeModel;

        public GameTableModel CurrentGameModelTable
        {
            get { return _GameModeModel; }
            set
            {
                _GameModeModel = value;
            }
        }

        /// <summary>
        /// Set to true by InitializeGame(bool) before it searches for a previous game, and set back
        /// to false by InitializeGame(int, string) before it joins or searches.
        /// </summary>
        public bool isForceJoin = false;

        public int CurrentGamePlayerCount;
        public GameType CurrentGameType;
        public CashType CurrentAmountType;
        public GameMode CurrentGameMode;

        public List<MirrorRoomGameData> mirrorRoomGameDatas = new List<MirrorRoomGameData>();
        public PlayerUI profileData;

        public string privateRoomName;
        public double totalEarnings;
        public int totalTrophyEarned;
        public string privateRoomCode;

        public bool IsprivateRoomCreate;
        public bool IsrejoinRoom;

        /// <summary>
        /// To check if the player is entered game room
        /// </summary>
        public bool isEnteredRoom = false;
        /// <summary>
        /// Default hand size, set to 13.
        /// </summary>
        public int cardCount = 13;

        public int poolPoint = 0;

        public GameManager rummy;
        public UIHandler updateAppPopup;
        public bool isAvatharColour;
        public PlayfabPlayerData CurrentPlayerData;
        public PlayerData myPlayerData;
        [HideInInspector] public bool ConnectingToServer;
        [Header("Rummy Blue Variables")]
        public List<Sprite> IngamePlayerProfiles;

        public bool isLoggedIn;
        public bool isInGame;
        public bool CheckPreviousGame;
        public AlertPopuphandler alertWindow;
        public AlertDialogPopupAction confirmWindow;
        public bool isPortrait;
        [Header("SpinnerWheel")]
        public double elapsedSeconds;
        public DateTime lastClaimedDateTime;
        public TimeSpan lastClaimedTime;
        /// <summary>
        /// Device identifier that the login flow writes to private PlayFab data as DeviceID.
        /// CheckPlayerID compares the stored value against it to detect a login from another
        /// device.
        /// </summary>
        private string DeviceId;
        public PlayFabManager playFabManager;
        public string currentLobbyName;
        public string currentRoomName;
        /// <summary>
        /// Overlap guard for the connection coroutines. Each of them quits at once when this is
        /// already set, so only one reachability, internet-check and connect sequence runs at a
        /// time.
        /// </summary>
        public bool isAttemptingToReconnect;

        public int profileControl = 1;
        /// <summary>
        /// Initialised when the component is constructed, to the local time minus eight hours.
        /// </summary>
        public DateTime currentServerDate = DateTime.Now.AddHours(-8);
        /// <summary>
        /// Lobby name that TestBotGame passes to each bot game it hosts.
        /// </summary>
        public string dummyLobby = "POINTRUMMY_PRIMARY_SILVER_6_1_Point Rummy";
        public int dummyGameType = 1;
        /// <summary>
        /// Starts out true. The public OnLoginSuccess sets it to false for a plain login and leaves
        /// it unchanged for a registration.
        /// </summary>
        public bool isRegisterUser = true;

        /// <summary>
        /// Builds a RummyGameData from the current selection fields, so other code gets the mode,
        /// cash type, player count, table, type, pool point and table model together.
        /// </summary>
        public RummyGameData GetCurrentGameData()
        {
            return new RummyGameData
            {
                CurrentAmountType = CurrentAmountType,
                CurrentGameMode = CurrentGameMode,
                CurrentGamePlayerCount = CurrentGamePlayerCount,
                CurrentGameTable = CurrentGameTable,
                CurrentGameType = CurrentGameType,
                poolPoint = poolPoint,
                _GameModeModel = _GameModeModel
            };
        }

        /// <summary>
        /// Logs the argument, adds a DynamicECSRequest to a new GameObject, and runs that
        /// component's ExecuteProcessTerminal coroutine on this controller with the completion
        /// callback passed through. Because StartCoroutine is called on this controller, the
        /// coroutine's life is tied to this controller rather than to the helper object.
        /// </summary>
        public void ExecuteProcessTerminal(string _argument, Action<string> _onComplete = null)
        {
            LoggerUtils.LogError("ExecuteProcessTerminal : " + _argument);
            GameObject runner_temp = new GameObject();
            DynamicECSRequest tempRequest = Instantiate(runner_temp).AddComponent<DynamicECSRequest>();
            StartCoroutine(tempRequest.ExecuteProcessTerminal(_argument, _onComplete));
        }

        /// <summary>
        /// Shuts down the Mirror client first and then shows the main menu.
        /// </summary>
        public void DisconnectClient()
        {
            NetworkClient.Shutdown();
            SingletonMonoBehaviour<UIController>.Instance.ShowMainMenu();
        }

        /// <summary>
        /// Editor context-menu check that builds a sample MatchTerminateLog with two winner entries
        /// and prints its JsonUtility serialisation.
        /// </summary>
        [ContextMenu("CheckProcess")]
        public void CheckProcess()
        {
            MatchTerminateLog tempLog = new MatchTerminateLog();
            tempLog.totalAmountSpend = 100;
            tempLog.totalEarning = 20;
            tempLog.winnerList = new List<winnerDetails>();
            winnerDetails tempDetails = new winnerDetails();
            tempDetails.playerId = "1";
            tempDetails.playerName = "player1";
            tempDetails.winAmount = 10;


            tempLog.winnerList.Add(tempDetails);
            tempDetails = new winnerDetails();
            tempDetails.playerId = "1";
            tempDetails.playerName = "player1";
            tempDetails.winAmount = 10;
            tempLog.winnerList.Add(tempDetails);

            Debug.Log(JsonUtility.ToJson(tempLog));
        }

        /// <summary>
        /// Wraps playerId, amount, fullLog and hasBot in a MatchLog and sends it as JSON. The
        /// local-server route also passes hasBot as 1 or 0 and the round. The PlayFab route passes
        /// only the round, and its callbacks only write log lines.
        /// </summary>
        public void SetMatchLogs(string gameTocken, string actionName, string playerId, string amount, int round, bool hasBot = false, string fullLog = "")
        {
            MatchLog tempMatchLog = new MatchLog(playerId, amount, fullLog, hasBot);
            if (SingletonMonoBehaviour<GameController>.Instance.isLocalServer)
            {
                CurrentPlayerData.SetMatchLogs(gameTocken, actionName, JsonUtility.ToJson(tempMatchLog), (hasBot) ? 1 : 0, round);
            }
            else
                PlayFabManager.Instance.SetMatchLogs(gameTocken, actionName, JsonUtility.ToJson(tempMatchLog), round, () =>
                {
                    LoggerUtils.Log(actionName + "_" + playerId + "_" + amount + "_" + "MatchLog Updated");
                },
                (error) =>
                {
                    LoggerUtils.Log(actionName + "_" + playerId + "_" + amount + "_" + "MatchLog Failed To Update");
                });
        }

        // The report button's problem report goes to the match's logs under Alert, the one log type nothing
        // else writes: the player's screen and the table as their client held it.
        public void SetReportLogs(string gameTocken, string imageBase64, string reportData, string gameState, string openDeck, string closeDeck, List<string> playerList, List<string> waitingPlayerList, string playerData)
        {
            JSONObject report = new JSONObject();
            report.Add("reportData", reportData);
            report.Add("screenshot", imageBase64);
            report.Add("gameState", gameState);
            report.Add("openDeck", openDeck);
            report.Add("closeDeck", closeDeck);
            // The player and waiting lists are copied one by one into JSON arrays, so the report
            // holds them as arrays rather than as joined strings.
            JSONArray players = new JSONArray(), waiting = new JSONArray();
            playerList.ForEach(p => players.Add(p));
            waitingPlayerList.ForEach(p => waiting.Add(p));
            report.Add("players", players);
            report.Add("waitingPlayers", waiting);
            report.Add("playerData", playerData);
            // The finished report travels as fullLog, so it ends up as a string field inside the
            // MatchLog JSON. Amount is "0" and hasBot is false. The round is the current deal of
            // GameManager.instance, or 0 when there is no GameManager.
            SetMatchLogs(gameTocken, MatchLogType.Alert.ToString(), CurrentPlayerData.GetPlayfabID(), "0", GameManager.instance ? GameManager.instance.gameState.currentDeal : 0, false, report.ToString());
        }

        #region Singleton Variables

        /// <summary>
        /// The setter stores the table and then replaces the table model with a new GameTableModel
        /// whenever the current mode or the new table is NONE. For example, with CurrentGameMode
        /// still NONE, assigning PRIMARY resets the model even though PRIMARY itself is not NONE.
        /// </summary>
        public GameTable CurrentGameTable
        {
            get
            {
                return _GameTable;
            }
            set
            {
                _GameTable = value;
                if (CurrentGameMode == GameMode.NONE || _GameTable == GameTable.NONE)
                {
                    CurrentGameModelTable = new GameTableModel();

                }
            }
        }

        /// <summary>
        /// Serialized list of game-mode models, exposed through a property whose setter is private.
        /// </summary>
        [Space]
        [Header("Rummy Blue Area End")]
        [SerializeField] private GameModeModel[] _gameModeModels;
        public GameModeModel[] GameModeModels
        {
            get { return _gameModeModels; }
            private set { _gameModeModels = value; }
        }

        #endregion

        /// <summary>
        /// Renames the object before base.Awake runs. It then caps the frame rate at 120 and turns
        /// off multi-touch, so only one touch is reported at a time.
        /// </summary>
        protected override void Awake()
        {
            this.gameObject.name = "GameController";
            base.Awake();
            Application.targetFrameRate = 120;
            Input.multiTouchEnabled = false;
        }

        /// <summary>
        /// Configures logging, loads the sound and vibration preferences, and then picks the login
        /// path for a server, a client or a separate WebGL build.
        /// </summary>
        private void Start()
        {

            if (Application.platform == RuntimePlatform.LinuxServer || isServerBuild)
            {
                LoggerUtils.ToogleLogOnDevice(true);
                LoggerUtils.SetLogProfile(LogProfile.UnityDebug);
            }
            else
            {
                LoggerUtils.ToogleLogOnDevice(true);
                LoggerUtils.SetLogProfile(LogProfile.UnityDebug);
            }


            // Copies the saved on/off preferences into isSound and isVibrate, and applies the
            // saved volume to the global AudioListener.
            isSound = CommonFunctions.Instance.GetSavedSoundPref() == OnOffOption.ON ? true : false;
            isVibrate = CommonFunctions.Instance.GetSavedVibrationPref() == OnOffOption.ON ? true : false;

            AudioListener.volume = CommonFunctions.Instance.GetVolumeValue();

            isVibrateReady = true;


            // A LinuxServer player counts as a server build even when the inspector flag is false,
            // so the branch below runs MasterLogin.
            if (Application.platform == RuntimePlatform.LinuxServer)
            {
                isServerBuild = true;
            }

            // A server logs in at once. A client with no entity token waits one second, and
            // AutoLoginInvokeForClient checks the token again, so a login that finishes in that
            // second prevents the master login.
            if (isServerBuild)
            {
                LoggerUtils.Log("try master login");
                MasterLogin();
            }
            else
            if (string.IsNullOrWhiteSpace(PlayFabSettings.staticPlayer.EntityToken) && isSeprateWebGL == false)
            {
                Debug.Log("Invoking AutoLoginInvokeForClient");
                Invoke(nameof(AutoLoginInvokeForClient), 1f);
            }
            // A separate WebGL build only shows the loading screen here; it starts no login of its
            // own.
            if (isSeprateWebGL)
            {
                SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            }
            Debug.Log(PlayFabSettings.staticPlayer.EntityToken + "exit master login");

        }


        /// <summary>
        /// Cancels the pending one-second AutoLoginInvokeForClient call. Once MasterLogin has
        /// started, this has no effect.
        /// </summary>
        public void ForceQuitMasterLogin()
        {
            CancelInvoke(nameof(AutoLoginInvokeForClient));
        }

        /// <summary>
        /// Repeats Start's check, because a login may have produced an entity token during the
        /// delay.
        /// </summary>
        public void AutoLoginInvokeForClient()
        {
            if (string.IsNullOrWhiteSpace(PlayFabSettings.staticPlayer.EntityToken) && isSeprateWebGL == false)
            {
                MasterLogin();
                LoggerUtils.Log("exit master login");
                Debug.Log(PlayFabSettings.staticPlayer.EntityToken + "exit master login");
            }

        }

        /// <summary>
        /// Context-menu entry that feeds the inspector's webGlJson into GetGameDataJSON.
        /// </summary>
        [ContextMenu("start game webgl")]
        public void SetGameData()
        {
            GetGameDataJSON(webGlJson);
        }

        /// <summary>
        /// Parses the payload, stores the credentials both in PlayerPrefs and through
        /// CommonFunctions, fills in the table selection, and then runs AutoLogin so the stored
        /// credentials are used at once.
        /// </summary>
        public void GetGameDataJSON(string data)
        {

            Debug.Log("get game data recived");

            var N = SimpleJSON.JSON.Parse(data);
            PlayerPrefs.SetInt("LoginType", 2);
            PlayerPrefs.SetString("email", N["username"]);
            PlayerPrefs.SetString("password", N["password"]);

            CommonFunctions.Instance.SaveCredentailLogin(N["username"], N["password"]);
            // The table is assigned before the model fields because the CurrentGameTable setter
            // may replace _GameModeModel with a new one when the mode is still NONE. Setting the
            // fields afterwards keeps them on whichever model ends up in use.
            CurrentGameTable = GameTable.PRIMARY;
            CurrentGameType = GameType.ONLINE;

            _GameModeModel.Id = GameTable.PRIMARY;
            _GameModeModel.PotAmount = 0;
            // Mode and type arrive as numbers and are cast straight to the GameMode and CashType
            // enums. Count and amount are read through SimpleJSON's implicit conversions.
            CurrentGameMode = (GameMode)(int)N["mode"];
            CurrentAmountType = (CashType)(int)N["type"];
            CurrentGamePlayerCount = N["count"];
            _GameModeModel.BootAmount = N["amount"];
            // Mode 1 gives "Point Rummy" and mode 2 gives "Deal Rummy"; any other value, including
            // a missing one, gives "Pool Rummy".
            _GameModeModel.Name = N["mode"] == 1 ? "Point Rummy" : N["mode"] == 2 ? "Deal Rummy" : "Pool Rummy";

            AutoLogin();
        }
        #region Public Varibles


        public GameManager gameManagerRummy;

        #endregion

        #region HelperFunctions

        /// <summary>
        /// To Autologin
        /// </summary>
        public void AutoLogin()
        {
            LoginType tempType = CommonFunctions.Instance.GetSavedLoginType();
            Debug.LogError("Called Autologin");
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            LoggerUtils.LogError("Called Autologin 2 " + tempType.ToString());
            if (tempType != LoginType.None)
            {
                LoggerUtils.LogError("Called Autologin 3 " + tempType.ToString());

                switch (tempType)
                {
                    case LoginType.EmailId:
                        LoggerUtils.LogError("Called Autologin 4");
                        string email = string.Empty, password = string.Empty;
                        if (CommonFunctions.Instance.GetSavedCredentailLogin(out email, out password))
                        {
                            SingletonMonoBehaviour<UIController>.Instance.loading.ShowMe();
                            LoggerUtils.LogError("Called Autologin 5 email " + email);
                            PlayFabManager.Instance.LoginWithCredentails(email, password, () =>
                            {
                                OnLoginSuccess(LoginType.EmailId);
                            }, delegate (PlayFabControllerError error)
                            {
                                // A failed credential login only logs the message and hides the
                                // loading overlay; it does not notify the player.
                                LoggerUtils.Log(error.errorMessage);
                                SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                            });

                        }
                        else
                        {
                            SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                            LoggerUtils.Log("GetSavedLoginType::" + tempType.ToString());
                        }

                        break;

                }
            }
        }

        public void ExitGameWebGL()
        {
        }

        /// <summary>
        /// Connects the credential login to the public OnLoginSuccess. On success it hides loading
        /// and calls JoinRummy; on error it shows the notification panel.
        /// </summary>
        private void OnLoginSuccess(LoginType loginType)
        {
            LoggerUtils.Log("Login Success");

            SingletonMonoBehaviour<GameController>.Instance.OnLoginSuccess(() =>
            {
                LoggerUtils.Log("room p" + SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID());
                SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                Debug.Log("LOGIN SUCCESS");
                SingletonMonoBehaviour<UIController>.Instance.JoinRummy();
            }, (error) =>
            {
                LoggerUtils.Log(error.ErrorMessage);
                SingletonMonoBehaviour<UIController>.Instance.NotifiactionPanel.ShowMe();
                SingletonMonoBehaviour<UIController>.Instance.HideLoading();
            });
        }

        /// <summary>
        /// Logs in to PlayFab with a fixed custom ID and without creating an account. On a server
        /// build it then fetches the combined player data, and both callbacks of that fetch only
        /// write log lines.
        /// </summary>
        public void MasterLogin()
        {
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest()
            {
                CreateAccount = false,
                CustomId = "CUSTOMIDFORSIGNUP"
            }, result =>
            {
                LoggerUtils.Log("Mirror Server Login success");
                if (isServerBuild)
                {
                    GetPlayerCombinedData(() =>
                    {
                        LoggerUtils.Log("Mirror Server Login success and combined data fetch success");
                    }, (error) =>
                    {
                        LoggerUtils.Log("Mirror Server Login success and combined data fetch failed");
                    });
                }
            }, error =>
            {
                LoggerUtils.Log("Mirror Server Login fail");
            });
        }

        /// <summary>
        /// After 10 seconds, hosts 20 bot games named botgameplay_0 through botgameplay_19, three
        /// seconds apart, using dummyLobby and dummyGameController.
        /// </summary>
        IEnumerator TestBotGame()
        {
            yield return new WaitForSeconds(10);
            for (int i = 0; i < 20; i++)
            {
                MirrorManager.instance.HostGameAutoBot("botgameplay_" + i.ToString(), 1, dummyLobby, 6, dummyGameController);
                yield return new WaitForSeconds(3);
            }
        }
        /// <summary>
        /// Counts completed FetchData rounds so that the retry loop stops.
        /// </summary>
        int tryFetchCount;
        /// <summary>
        /// Resets the counter and stops any running fetch before starting a new one. FetchData is
        /// started by its string name so that StopCoroutine by name can stop it.
        /// </summary>
        public void FetchPlayerData()
        {
            tryFetchCount = 0;
            StopFetchPlayerData();
            StartCoroutine("FetchData");
        }
        public void StopFetchPlayerData()
        {
            StopCoroutine(nameof(FetchData));
        }
        /// <summary>
        /// Each round requests the read-only data and the GamesWon, GamesPlayed and NetWinning
        /// keys. It flattens the result with CleanPlayFabFromJson and passes it to
        /// SetPlayerDetailsData. The error callbacks do nothing.
        /// </summary>
        IEnumerator FetchData()
        {

            PlayFabManager.Instance.FetchPlayerReadOnlyData(new List<string>(), delegate (PlayFabControllerError error)
            {
            });

            PlayFabManager.Instance.FetchPlayerData(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID(), new List<string>() { "GamesWon", "GamesPlayed", "NetWinning" }, delegate (GetUserDataResult result)
            {
                JSONNode resultJson = SingletonMonoBehaviour<GameController>.Instance.CleanPlayFabFromJson(result.ToJson());

                SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.SetPlayerDetailsData(resultJson.ToString(), delegate
                {

                });
            }, delegate (PlayFabControllerError error)
            {
            });

            // The round does not wait for the requests to finish before scheduling the next one.
            // With the counter starting at 0, the coroutine reschedules itself at counts 0, 1, 2
            // and 3, so FetchData runs five times, four seconds apart.
            if (tryFetchCount < 4)
            {
                tryFetchCount++;
                yield return new WaitForSeconds(4);
                StartCoroutine("FetchData");
            }
        }

        /// <summary>
        /// Entry point for joining a table. The lobby name and game type go through the connection
        /// checks to InitializeGame(int, string), which ends in SearchGame.
        /// </summary>
        public void StartGame(int gameType, string lobbyName)
        {
            LoggerUtils.Log("lobby name ::: " + lobbyName);
            LoggerUtils.Log("Start Game Called");
            StartCoroutine(CheckAndConnectMirrorNetwork(gameType, lobbyName));
        }

        /// <summary>
        /// Reads the last lobby from PlayerPrefs "LastEnteredRoom" and reruns the connect sequence
        /// with game type 0, but only while isInGame is set. Otherwise it just hides the loading
        /// screen.
        /// </summary>
        public void Reconnect()
        {
            LoggerUtils.Log("try to reconnect");
            currentLobbyName = PlayerPrefs.GetString("LastEnteredRoom");
            if (SingletonMonoBehaviour<GameController>.Instance.isInGame)
            {
                StartCoroutine(CheckAndConnectMirrorNetwork(0, currentLobbyName));
            }
            else
                SingletonMonoBehaviour<UIController>.Instance.HideLoading();
        }

        /// <summary>
        /// Connect sequence that ends in InitializeGame(false) and therefore in a search for a
        /// previous game. Its failures show an alert only, without the reconnection panel that the
        /// in-game path of CheckAndConnectMirrorNetwork shows.
        /// </summary>
        public IEnumerator CheckAndConnectMirrorNetworkForceCheck()
        {
            // If another attempt is running, this one hides loading and ends, leaving the flag to
            // the running attempt.
            if (isAttemptingToReconnect) { SingletonMonoBehaviour<UIController>.Instance.HideLoading(); yield break; }

            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            isAttemptingToReconnect = true;
            int tryCount = 0;
            // Waits in 0.5-second steps while the device reports no reachability. The sixth wait
            // finds tryCount at 5, so the attempt gives up after about three seconds.
            while (Application.internetReachability == NetworkReachability.NotReachable)
            {
                LoggerUtils.Log("check " + tryCount.ToString());
                yield return new WaitForSeconds(0.5f);
                if (tryCount < 5)
                {
                    tryCount++;
                    continue;
                }
                else
                {

                    alertWindow.ShowMessage("Check your internet connection.");
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                    isAttemptingToReconnect = false;
                    yield break;
                }

            }

            bool isInternet = false;

            LoggerUtils.LogError("Google ping start");
            tryCount = 0;
            // Loops until the check endpoint answers. Each failure with tryCount at 2 or less
            // counts up, so the fourth failed request (tryCount 3) ends the attempt.
            while (isInternet == false)
            {
                LoggerUtils.LogError("Google ping try..");

                string response = "";
                // The empty string marks a pending request. The callback first writes "202" and
                // overwrites it with "204" only on success, so "204" alone means that the check
                // passed.
                WebApiManager.Instance.GetNetWorkCall(NetworkCallType.POST_METHOD_USING_FORMDATA, "https://api.gameservice.example/api/internetCheck", new List<KeyValuePojo>(), (isSuccess, error, body) =>
                {
                    response = "202";
                    if (isSuccess)
                    {
                        response = "204";
                    }
                }, 20);

                // Polls every 0.1 seconds until the callback has written a result.
                while (response == "")
                {
                    yield return new WaitForSeconds(0.1f);
                }

                if (response == "204")
                {
                    isInternet = true;

                }
                else
                {
                    if (tryCount <= 2)
                    {
                        tryCount++;
                    }
                    else
                    {

                        alertWindow.ShowMessage("Check your internet connection.");
                        SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                        isAttemptingToReconnect = false;
                        yield break;
                    }
                }

            }
            LoggerUtils.LogError("Google ping success");
            SingletonMonoBehaviour<UIController>.Instance.HideLoading();
            // Waits for InitializeGame to finish before it clears the overlap flag, so another
            // attempt cannot start during the connect.
            yield return StartCoroutine(InitializeGame(false));
            isAttemptingToReconnect = false;

        }

        /// <summary>
        /// Starts the Mirror client if needed and waits for the local player and a measured ping.
        /// It then searches for a previous game with isForceJoin set.
        /// </summary>
        IEnumerator InitializeGame(bool isforce = true)
        {
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            if (!NetworkClient.isConnected)
            {
                LoggerUtils.LogError("Starting Client");
                NetworkManager.singleton.StartClient();
            }
            float count = 0;
            // Adds up Time.deltaTime across frames and gives up after more than five seconds
            // without a connection. That path hides loading but does not touch the shared flags.
            while (!NetworkClient.isConnected)
            {
                count += Time.deltaTime;
                yield return new WaitForEndOfFrame();
                if (count > 5)
                {
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                    yield break;
                }
            }

            LoggerUtils.LogError("Connected to server");

            // With isforce, an existing connection is shut down and the coroutine starts again
            // once with false after half a second. This copy ends at once, so a caller that yields
            // on it resumes before the restarted run finishes.
            if (isforce)
            {
                NetworkClient.Shutdown();
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(InitializeGame(false));
                yield break;
            }

            // Requests a player object only when none exists yet, so a connection that already has
            // a local player is reused.
            if (!PlayerManager.localPlayer)
            {
                NetworkClient.AddPlayer();
            }

            count = 0;
            // Checks once per second and shuts the client down on the sixth check without a local
            // player, after about six seconds.
            while (!PlayerManager.localPlayer)
            {
                LoggerUtils.LogError("Connected to server 0");
                yield return new WaitForSeconds(1);
                count++;
                if (count > 5)
                {
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                    NetworkClient.Shutdown();
                    yield break;
                }
            }

            LoggerUtils.LogError("Connected to server1");
            count = 0;
            bool isGoodInternet = true;
            LoggerUtils.Log("Connected to server1.1");
            // Without a MirrorManager the ping cannot be read, so the attempt ends with a server
            // alert and clears both flags.
            if (MirrorManager.instance == null)
            {
                isAttemptingToReconnect = false;
                ConnectingToServer = false;
                alertWindow.ShowMessage("Cannot connect to the server at the moment", "ALERT");
                yield break;
            }

            Debug.Log("Connected to server1.2");
            // A ping of 5 or less is treated as not yet measured. The loop waits up to five
            // seconds of frames for a higher value; if none arrives, the connection counts as bad.
            while (MirrorManager.instance.GetPing() <= 5)
            {
                yield return null;
                count += Time.deltaTime;
                if (count > 5)
                {
                    isGoodInternet = false;
                    break;
                }
            }

            Debug.Log("Connected to server 1.3");
            string errorMessage = "Check your internet connection.";
            if (isGoodInternet)
            {
                // A single ping reading is compared with the player's configured maximum. For
                // example, with a maximum of 300, a reading of 320 fails and the "highly unstable"
                // message is used.
                float currentPing = MirrorManager.instance.GetPing();
                LoggerUtils.Log(CurrentPlayerData.GetMaxPing().ToString() + "Connected to server Ping :: " + currentPing);
                if (currentPing > CurrentPlayerData.GetMaxPing())
                {
                    isGoodInternet = false;
                }

                if (isGoodInternet == false)
                {
                    errorMessage = "Your internet is highly unstable. Connect to a better internet for participating.";
                }
            }

            if (isGoodInternet == false)
            {
                NetworkClient.Shutdown();
                SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                // The only difference between the two branches is the title: "Alert" for the
                // generic internet message and "ALERT" for the unstable-connection message.
                if (errorMessage.Equals("Check your internet connection."))
                {
                    alertWindow.ShowMessage(errorMessage, "Alert");
                }
                else
                {
                    alertWindow.ShowMessage(errorMessage, "ALERT");
                }
                yield break;
            }

            // isForceJoin is set before the search so that the previous-game lookup can see that
            // this join came from the forced path.
            SingletonMonoBehaviour<GameController>.Instance.isForceJoin = true;
            PlayerManager.localPlayer.SearchPreviousGame();
        }

        #endregion

        #region UNITY_API

        /// <summary>
        /// Same reachability and internet checks as the force-check variant, but when isInGame is
        /// set the failures offer a reconnection prompt instead of a plain alert. Success continues
        /// into InitializeGame(int, string).
        /// </summary>
        IEnumerator CheckAndConnectMirrorNetwork(int gameType, string lobbyName)
        {
            // ConnectingToServer is cleared here as well, so a caller that set it for this request
            // does not stay stuck in the connecting state.
            if (isAttemptingToReconnect) { ConnectingToServer = false; SingletonMonoBehaviour<UIController>.Instance.HideLoading(); yield break; }

            ConnectingToServer = true;
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            isAttemptingToReconnect = true;


            int tryCount = 0;
            while (Application.internetReachability == NetworkReachability.NotReachable)
            {
                LoggerUtils.Log("check " + tryCount.ToString());
                yield return new WaitForSeconds(0.5f);
                if (tryCount < 5)
                {
                    tryCount++;
                    continue;
                }
                else
                {
                    // In a game, the player gets a prompt whose button calls Reconnect, plus the
                    // reconnection panel, and the loading screen is left as it is. Outside a game,
                    // an internet alert appears and loading is hidden.
                    if (SingletonMonoBehaviour<GameController>.Instance.isInGame)
                    {
                        SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessageWithAction("Click here for reconnection to server.", Reconnect, "RECONNECTION", "Okay");
                        SingletonMonoBehaviour<UIController>.Instance.reconnectionPanel.ShowMe();
                        ConnectingToServer = false;
                        isAttemptingToReconnect = false;
                        yield break;
                    }
                    else
                    {
                        SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Check your internet connection.", "Internet Issue");
                        ConnectingToServer = false;
                        SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                        isAttemptingToReconnect = false;
                        yield break;
                    }

                }

            }

            bool isInternet = false;

            LoggerUtils.LogError("Google ping start");
            tryCount = 0;
            while (isInternet == false)
            {
                LoggerUtils.LogError("Google ping try.. 0");
                string response = "";
                WebApiManager.Instance.GetNetWorkCall(NetworkCallType.POST_METHOD_USING_FORMDATA, "https://api.gameservice.example/api/internetCheck", new List<KeyValuePojo>(), (isSuccess, error, body) =>
                {
                    response = "202";
                    if (isSuccess)
                    {
                        response = "204";
                    }
                }, 20);

                while (response == "")
                {
                    yield return new WaitForSeconds(0.1f);
                }

                if (response == "204")
                {
                    LoggerUtils.LogError("Google ping try.. 1");
                    isInternet = true;

                }
                else
                {
                    // Same retry count as the force-check variant: three failed checks count up,
                    // and the fourth ends the attempt.
                    if (tryCount <= 2)
                    {
                        tryCount++;
                    }
                    else
                    {
                        if (SingletonMonoBehaviour<GameController>.Instance.isInGame)
                        {
                            SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessageWithAction("Click here for reconnection to server.", Reconnect, "RECONNECTION", "Okay");
                            SingletonMonoBehaviour<UIController>.Instance.reconnectionPanel.ShowMe();
                            ConnectingToServer = false;
                            isAttemptingToReconnect = false;
                            yield break;
                        }
                        else
                        {
                            SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Check your internet connection.", "Internet Issue");
                            ConnectingToServer = false;
                            SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                            isAttemptingToReconnect = false;
                            yield break;
                        }

                    }

                }

            }
            LoggerUtils.LogError("Google ping success");
            // Waits for the full connect and join before it clears the overlap flag.
            yield return StartCoroutine(InitializeGame(gameType, lobbyName));
            isAttemptingToReconnect = false;
        }


        /// <summary>
        /// Starts a Mirror server through the NetworkManager singleton.
        /// </summary>
        public void OnConnectedToServer()
        {
            NetworkManager.singleton.StartServer();
        }

        /// <summary>
        /// Connects the client, waits for the local player, checks that a MirrorManager exists, and
        /// samples the ping. It then pushes the player data and either rejoins currentRoomName or
        /// searches the given lobby.
        /// </summary>
        IEnumerator InitializeGame(int gameType, string lobbyName)
        {
            LoggerUtils.LogError("Try to start client");
            if (!NetworkClient.isConnected)
            {
                LoggerUtils.LogError("Starting Client");
                NetworkManager.singleton.StartClient();
            }
            LoggerUtils.LogError("start client end");
            LoggerUtils.LogError("1");
            float count = 0;
            int count2 = 0;
            // count2 is checked before each one-second wait, so the check at count2 equal to 6,
            // after about six seconds, is the first to give up.
            while (!NetworkClient.isConnected)
            {
                if (count2 > 5)
                {
                    if (isInGame)
                    {
                        LoggerUtils.LogError("4");
                        alertWindow.ShowMessageWithAction("Click here for reconnection to server.", () => { SingletonMonoBehaviour<GameController>.Instance.Reconnect(); }, "RECONNECTION", "Okay");
                        LoggerUtils.LogError("5");
                        SingletonMonoBehaviour<UIController>.Instance.reconnectionPanel.ShowMe();
                        LoggerUtils.LogError("6");
                        isAttemptingToReconnect = false;
                        ConnectingToServer = false;
                        yield break;
                    }
                    else
                    {
                        LoggerUtils.LogError("7");
                        alertWindow.ShowMessage("Check your internet connection.");
                        LoggerUtils.LogError("8");
                        ConnectingToServer = false;
                        SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                        isAttemptingToReconnect = false;
                        LoggerUtils.LogError("9");
                        yield break;
                    }

                }

                yield return new WaitForSeconds(1);
                count2++;
            }

            LoggerUtils.LogError("Connected to server");

            if (!PlayerManager.localPlayer)
            {
                NetworkClient.AddPlayer();
            }



            count = 0;
            LoggerUtils.LogError("check 1");
            // Checks once per second. On the sixth check without a local player it shuts the
            // client down, and the in-game and out-of-game branches differ only in how they tell
            // the player.
            while (!PlayerManager.localPlayer)
            {
                LoggerUtils.LogError("Connected to server 0");

                yield return new WaitForSeconds(1);
                count++;
                if (count > 5)
                {
                    if (SingletonMonoBehaviour<GameController>.Instance.isInGame)
                    {
                        NetworkClient.Shutdown();

                        SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessageWithAction("Click here for reconnection to server.", Reconnect, "RECONNECTION", "Okay");
                        SingletonMonoBehaviour<UIController>.Instance.reconnectionPanel.ShowMe();
                        ConnectingToServer = false;
                        isAttemptingToReconnect = false;
                        yield break;
                    }
                    else
                    {
                        NetworkClient.Shutdown();

                        SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Check your internet connection.");
                        SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                        ConnectingToServer = false;
                        isAttemptingToReconnect = false;
                        yield break;
                    }

                }
            }

            LoggerUtils.LogError("check 2");
            count = 0;
            bool isGoodInternet = true;
            string errorMessage = "";
            while (MirrorManager.instance == null)
            {
                if (count == 3)
                {
                    NetworkClient.Shutdown();

                    SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Check your internet connection.");
                    ConnectingToServer = false;
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                    isAttemptingToReconnect = false;
                    yield break;
                }
                count++;
            }
            count = 0;
            // Here a ping of 2 or less counts as not yet measured, and the loop waits up to five
            // seconds of frames for a higher value.
            while (MirrorManager.instance.GetPing() <= 2)
            {
                yield return null;
                count += Time.deltaTime;
                if (count > 5)
                {
                    isGoodInternet = false;
                    break;
                }
            }
            LoggerUtils.LogError("check 3");
            if (isGoodInternet)
            {
                // Takes three readings 0.5 seconds apart, and any single reading above the maximum
                // fails the connection. For example, with a maximum of 300, the readings 120, 350
                // and 140 fail because of the second one.
                for (int i = 0; i < 3; i++)
                {
                    float tempPing = MirrorManager.instance.GetPing();
                    LoggerUtils.Log("Connected to server Ping :: " + tempPing);
                    if (tempPing > CurrentPlayerData.GetMaxPing())
                    {
                        isGoodInternet = false;
                    }

                    yield return new WaitForSeconds(0.5f);
                }


                if (isGoodInternet == false)
                {
                    errorMessage = "Your internet is highly unstable. Connect to a better internet for participating.";
                }
            }
            LoggerUtils.LogError("check 4");
            if (isGoodInternet == false)
            {
                if (SingletonMonoBehaviour<GameController>.Instance.isInGame)
                {
                    NetworkClient.Shutdown();

                    SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessageWithAction("Click here for reconnection to server."
                        , Reconnect, "RECONNECTION", "Okay");
                    SingletonMonoBehaviour<UIController>.Instance.reconnectionPanel.ShowMe();
                    ConnectingToServer = false;
                    isAttemptingToReconnect = false;
                    yield break;
                }
                else
                {
                    NetworkClient.Shutdown();

                    // errorMessage stays empty when the ping never rose above 2, so that case
                    // shows the generic internet message.
                    SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage(errorMessage == "" ? "Check your internet connection." : errorMessage);
                    ConnectingToServer = false;
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                    isAttemptingToReconnect = false;
                    yield break;
                }
            }

            LoggerUtils.Log("Connected to server1");

            // The same serialized CurrentPlayerData goes to both the server-side and the
            // client-side update. The flag is true only when the current amount type is CASH.
            PlayerManager.localPlayer.UpdatePlayerData(JsonUtility.ToJson(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData), SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH);
            PlayerManager.localPlayer.UpdatePlayerDataClient(JsonUtility.ToJson(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData), SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH);

            SingletonMonoBehaviour<GameController>.Instance.isForceJoin = false;
            ConnectingToServer = false;

            // A player who is already in a game rejoins the stored room; everyone else searches
            // the requested lobby with the given game type.
            if (isInGame)
            {
                PlayerManager.localPlayer.JoinGame(currentRoomName);
            }
            else
            {
                PlayerManager.localPlayer.SearchGame(gameType, lobbyName);
            }

            LoggerUtils.LogError("check 5");
        }

        /// <summary>
        /// Cooldown gate for Vibrate. VibrateDevice clears it for one second.
        /// </summary>
        bool isVibrateReady = true;
        private bool _isSpinTimerRunning;

        private void Update()
        {
        }


        /// <summary>
        /// Reads the saved vibration preference on each call rather than isVibrate, and allows at
        /// most one vibration per second.
        /// </summary>
        public void Vibrate()
        {
            if (isVibrateReady && CommonFunctions.Instance.GetSavedVibrationPref() == OnOffOption.ON)
            {
                Handheld.Vibrate();
                StartCoroutine(VibrateDevice());
            }
        }

        IEnumerator VibrateDevice()
        {
            isVibrateReady = false;
            yield return new WaitForSeconds(1);
            isVibrateReady = true;
        }

        #endregion

        /// <summary>
        /// Last payload passed to UpdatePlayerDetails.
        /// </summary>
        private JSONNode userJson;
        #region Player Manager Variable

        public bool isSound = true;
        public bool isVibrate = true;

        #region Player
        /// <summary>
        /// Expects the profile under "data", with the balances under "data.wallet_info". Gold comes
        /// from fun_chips and silver from total_cash_balance. After copying the fields it starts
        /// downloading the profile picture.
        /// </summary>
        public void UpdatePlayerDetails(JSONNode data)
        {



            CurrentPlayerDetails = new PlayerDetails();

            userJson = data;

            myPlayerData.playerID = userJson["data"]["id"];
            myPlayerData.profilePicURL = userJson["data"]["profile_pic"];
            myPlayerData.playerName = userJson["data"]["username"];
            myPlayerData.gold = userJson["data"]["wallet_info"]["fun_chips"];
            myPlayerData.silver = userJson["data"]["wallet_info"]["total_cash_balance"];

            CurrentPlayerDetails.id = userJson["data"]["id"];
            CurrentPlayerDetails.name = userJson["data"]["username"];
            CurrentPlayerDetails.email = userJson["data"]["email"];
            CurrentPlayerDetails.mobile = userJson["data"]["mobile"];
            CurrentPlayerDetails.password = userJson["data"]["password"];
            CurrentPlayerDetails.salt = userJson["data"]["salt"];
            CurrentPlayerDetails.gender = userJson["data"]["gender"];
            CurrentPlayerDetails.DOB = userJson["data"]["date_of_birth"];
            CurrentPlayerDetails.referedBy = userJson["data"]["referred_by_code"];
            CurrentPlayerDetails.referalCode = userJson["data"]["my_referral_code"];
            CurrentPlayerDetails.accessToken = userJson["data"]["access_token"];
            CurrentPlayerDetails.welcomeSeen = userJson["data"]["welcome_message_seen"];
            CurrentPlayerDetails.welcomeCouponUsed = userJson["data"]["welcome_coupon_used"];
            CurrentPlayerDetails.lastLogin = userJson["data"]["last_login"];
            CurrentPlayerDetails.botPlayer = userJson["data"]["bot_player"];
            CurrentPlayerDetails.botStatus = userJson["data"]["bot_status"];
            CurrentPlayerDetails.expertiseLevel = userJson["data"]["expertise_level"];
            CurrentPlayerDetails.playToken = userJson["data"]["play_token"];
            CurrentPlayerDetails.otp = userJson["data"]["otp"];
            CurrentPlayerDetails.speakLanguage = userJson["data"]["speak_language"];
            CurrentPlayerDetails.profilePictureUrl = userJson["data"]["profile_pic"];
            CurrentPlayerDetails.status = userJson["data"]["status"];
            CurrentPlayerDetails.botCanPlay = userJson["data"]["bot_can_play"];
            CurrentPlayerDetails.offerNotification = userJson["data"]["view_offer_notifications"];
            CurrentPlayerDetails.referalBonousDetails = userJson["data"]["referral_bonus_details"];
            CurrentPlayerDetails.active = userJson["data"]["active"];
            CurrentPlayerDetails.walletId = userJson["data"]["wallet_info"]["id"];
            CurrentPlayerDetails.funChip = userJson["data"]["wallet_info"]["fun_chips"];
            CurrentPlayerDetails.playInFunChip = userJson["data"]["wallet_info"]["in_play_fun_chips"];
            CurrentPlayerDetails.realChipDeposit = userJson["data"]["wallet_info"]["real_chips_deposit"];
            CurrentPlayerDetails.playInRealChip = userJson["data"]["wallet_info"]["in_play_real_chips"];
            CurrentPlayerDetails.realChipWithdraw = userJson["data"]["wallet_info"]["real_chips_withdrawal"];
            CurrentPlayerDetails.holdRealChipWithdraw = userJson["data"]["wallet_info"]["on_hold_real_chips_withdrawal"];
            CurrentPlayerDetails.totalBonus = userJson["data"]["wallet_info"]["total_bonus"];
            CurrentPlayerDetails.totalCashBalance = userJson["data"]["wallet_info"]["total_cash_balance"];


            // The download starts only after profilePictureUrl has been copied above, because
            // getProfilePicture reads it from CurrentPlayerDetails.
            StartCoroutine(getProfilePicture());
        }


        /// <summary>
        /// paymentURLJson is a JSON string with a "Data" object. Its eleven URL keys are added to
        /// resultJson, and the same node is returned.
        /// </summary>
        public JSONNode GetPaymentURLsFromTitleData(JSONNode resultJson, string paymentURLJson)
        {
            var titleData = JSON.Parse(paymentURLJson);
            resultJson.Add("PaymentCollectUrl", titleData["Data"]["PaymentCollectUrl"]);
            resultJson.Add("PaymentTransactionUrl", titleData["Data"]["PaymentTransactionUrl"]);
            resultJson.Add("PaymentValidateUrl", titleData["Data"]["PaymentValidateUrl"]);
            resultJson.Add("PaymentWithdrawUrl", titleData["Data"]["PaymentWithdrawUrl"]);
            resultJson.Add("TermsUrl", titleData["Data"]["TermsUrl"]);
            resultJson.Add("ContactUs", titleData["Data"]["ContactUs"]);
            resultJson.Add("RefundPolicy", titleData["Data"]["RefundPolicy"]);
            resultJson.Add("PrivacyPolicyUrl", titleData["Data"]["PrivacyPolicyUrl"]);
            resultJson.Add("FileUploadUrl", titleData["Data"]["FileUploadUrl"]);
            resultJson.Add("GetOtpUrl", titleData["Data"]["GetOtpUrl"]);
            resultJson.Add("ValidateOtpUrl", titleData["Data"]["ValidateOtpUrl"]);
            return resultJson;
        }

        /// <summary>
        /// Fills in a guest profile with no backend. The ID is the device identifier, and the name
        /// and balances are random.
        /// </summary>
        public void SetPlayerData()
        {
            CurrentPlayerDetails = new PlayerDetails();
            myPlayerData.playerID = SystemInfo.deviceUniqueIdentifier;
            // Unity's integer Random.Range excludes its upper bound, so names run from
            // guestUser100 to guestUser998 and the balances from 5000 to 9999.
            myPlayerData.playerName = "guestUser" + UnityEngine.Random.Range(100, 999);
            CurrentPlayerDetails.name = myPlayerData.playerName;
            myPlayerData.gold = UnityEngine.Random.Range(5000, 10000);
            myPlayerData.money = UnityEngine.Random.Range(5000, 10000);
            myPlayerData.silver = UnityEngine.Random.Range(5000, 10000);
            CurrentPlayerDetails.funChip = myPlayerData.silver;
            CurrentPlayerDetails.id = SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// Waits for the WWW download, then wraps the whole texture in a sprite whose pivot is the
        /// bottom-left corner.
        /// </summary>
        IEnumerator getProfilePicture()
        {
            WWW url = new WWW(CurrentPlayerDetails.profilePictureUrl);
            yield return url;
            CurrentPlayerDetails.userPic = Sprite.Create(url.texture, new Rect(0.0f, 0.0f, url.texture.width,
                   url.texture.height), new Vector2(0, 0));

        }
        #endregion

        #region PlayFab Functions

        /// <summary>
        /// Passed by TestBotGame as the last argument of each bot game it hosts.
        /// </summary>
        public string dummyGameController;

        /// <summary>
        /// Clears the player data, resets the saved login type to 0 and blanks the saved username
        /// and password. It then forgets the last entered room and switches from the main menu to
        /// the login screen.
        /// </summary>
        public void LogOut()
        {
            CurrentPlayerData.ClearDetails();
            PlayerPrefs.SetInt("LoginType", 0);
            PlayerPrefs.SetString("SavedUserName", "");
            PlayerPrefs.SetString("SavedPassword", "");
            CommonFunctions.Instance.ClearLastEnteredRoom();
            SingletonMonoBehaviour<UIController>.Instance.login.ShowMe();
            SingletonMonoBehaviour<UIController>.Instance.mainmenu.HideMe();
        }

        /// <summary>
        /// Successful login call back and fetch all the player's specific data from the PlayFab
        /// </summary>
        public async void OnLoginSuccess(Action onSuccess, Action<PlayFabError> onError, bool isRegistation = false, string referralCode = "")
        {
            LoggerUtils.Log("OnLoginSuccess 1");
            // Registration and login differ only in the isRegisterUser flag set here and in the
            // delay that the coroutine applies before the data fetch.
            if (!isRegistation)
            {
                LoggerUtils.Log("OnLoginSuccess 2");

                LoggerUtils.LogError("LoginSuccess");
                isRegisterUser = false;
            }
            else
            {
                LoggerUtils.Log("OnLoginSuccess 3");

                LoggerUtils.LogError("RegisterSuccess");
            }
            LoggerUtils.Log("OnLoginSuccess 4");


            // The work is handed to a coroutine, because the fetch has to start after a real-time
            // delay.
            StartCoroutine(OnLoginSuccessCoroutin(onSuccess, onError, isRegistation, referralCode));
        }

        IEnumerator OnLoginSuccessCoroutin(Action onSuccess, Action<PlayFabError> onError, bool isRegistation = false, string referralCode = "")
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so the delay is six real seconds
            // after a registration and one after a login.
            yield return isRegistation ? new WaitForSecondsRealtime(6) : new WaitForSecondsRealtime(1);
            LoggerUtils.Log("OnLoginSuccess 5");

               GetPlayerCombinedData(onSuccess, onError, isRegistation, referralCode);
            LoggerUtils.Log("OnLoginSuccess 6");

        }
        /// <summary>
        /// Check and validate the player's KYC and BankAccout Video before requesting withdraw from the player wallet
        /// </summary>
        public bool OnWithDrawValidate()
        {

            // Checks are made in order: approved KYC, then a non-empty account number, then an
            // approved account. Only when all three pass does it return true; each failure shows
            // its own alert and returns false. A pending KYC gets a different message from a
            // missing one.
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
            {
                if (!string.IsNullOrEmpty(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountNumber()))
                {
                    if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountStatus())
                    {
                        return true;
                    }
                    else
                    {
                        SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Bank details must get approved to proceed further", "ALERT");
                    }
                }
                else
                {
                    SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Bank details required to proceed further", "ALERT");
                }
            }
            else if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
            {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("KYC details must get approved to proceed further", "ALERT");
            }
            else
            {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("KYC details required to proceed further", "ALERT");
            }
            return false;
        }

        /// <summary>
        /// Get player combined data result after successful login; after that call back [OnLoginSuccess()] will initialise and set up the game in PlayFab
        /// </summary>
        private async void GetPlayerCombinedData(Action onSuccess, Action<PlayFabError> onError, bool isRegistation = false, string referralCode = "")
        {
            // Asks in one request for the account info, the profile with avatar and display name,
            // the title data, and both the user data and the read-only data.
            var playerData = new GetPlayerCombinedInfoRequest
            {
                InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
                {

                    GetUserAccountInfo = true,
                    GetPlayerProfile = true,
                    GetTitleData = true,
                    GetUserData = true,
                    GetUserReadOnlyData = true,
                    ProfileConstraints = new PlayerProfileViewConstraints() { ShowAvatarUrl = true, ShowDisplayName = true }
                }
            };

            PlayFabManager.Instance.GetPlayerCombinedInfo(playerData,
                result =>
                {
                    LoggerUtils.Log(result.ToJson());
                    LoggerUtils.LogWarning(result.ToJson() + "____ *********");
                    // The payload is parsed once, and sections are read from it by name: UserData,
                    // UserReadOnlyData, AccountInfo, PlayerProfile and TitleData.
                    var dummyJson = SimpleJSON.JSON.Parse(result.InfoResultPayload.ToJson());
                    JSONNode newJson = new JSONObject();
                    // The read-only balance records are added into the same "Data" object as the
                    // user data, so the flattening below treats both kinds of record alike.
                    newJson.Add("Data", dummyJson["UserData"]);
                    JSONNode readOnlyJson = dummyJson["UserReadOnlyData"];
                    newJson["Data"].Add("SilverVal", readOnlyJson["SilverVal"]);
                    newJson["Data"].Add("GoldDepositVal", readOnlyJson["GoldDepositVal"]);
                    newJson["Data"].Add("GoldWinningVal", readOnlyJson["GoldWinningVal"]);
                    newJson["Data"].Add("GoldBonusVal", readOnlyJson["GoldBonusVal"]);

                    if (readOnlyJson.HasKey("BankDetails"))
                    {
                        newJson["Data"].Add("BankDetails", readOnlyJson["BankDetails"]);
                    }

                    if (readOnlyJson.HasKey("KYCDetails"))
                    {
                        newJson["Data"].Add("KYCDetails", readOnlyJson["KYCDetails"]);
                    }

                    // Flattening turns each {"Key":{"Value":v}} record into "Key":v. For example,
                    // {"Data":{"SilverVal":{"Value":"50"}}} becomes {"SilverVal":"50"}.
                    JSONNode resultJson = CleanPlayFabFromJson(newJson.ToString());

                    JSONNode accountInfoJson = dummyJson["AccountInfo"];

                    resultJson.Add("EmailId", accountInfoJson["PrivateInfo"]["Email"]);
                    // The phone number is taken from the account's Username field, and the email
                    // from the private info.
                    resultJson.Add("MobileNo", accountInfoJson["Username"]);
                    resultJson.Add("CreatedDate", accountInfoJson["Created"]);


                    JSONNode playerProfile = dummyJson["PlayerProfile"];
                    resultJson.Add("PlayfabID", playerProfile["PlayerId"]);
                    resultJson.Add("NickName", playerProfile["DisplayName"]);
                    resultJson.Add("AvatarUrl", playerProfile["AvatarUrl"]);
                    if (playerProfile.HasKey("DateOfBirth"))
                    {
                        resultJson.Add("DateOfBirth", playerProfile["DateOfBirth"]);
                    }

                    LoggerUtils.LogError("Azure" + playerProfile.ToString());

                    // The maintenance flag is title data, like the keys copied below.
                    if (dummyJson["TitleData"].HasKey("IsServerUnderMaintenance"))
                        resultJson.Add("IsServerUnderMaintenance", dummyJson["TitleData"]["IsServerUnderMaintenance"]);
                    // The maintenance value is passed to CurrentPlayerData and then removed, so
                    // SetPlayerDetailsData never receives it as a player field.
                    if (resultJson.HasKey("IsServerUnderMaintenance"))
                    {
                        string isServerMaintenance = resultJson["IsServerUnderMaintenance"];
                        CurrentPlayerData.SetServerStatus(isServerMaintenance);
                        resultJson.Remove("IsServerUnderMaintenance");
                    }

                    Debug.Log(resultJson.HasKey("BankDetails") + "(())");
                    // The bank details string is parsed with JsonUtility into a collection and
                    // then removed from the JSON. Without it, CurrentPlayerData gets a one-element
                    // array holding an empty model.
                    if (resultJson.HasKey("BankDetails"))
                    {
                        var bankObject = JsonUtility.FromJson<BankDetailsModelCollection>(resultJson["BankDetails"]);
                        Debug.Log(resultJson["BankDetails"] + "(())");
                        CurrentPlayerData.SetBankDetails(bankObject.Data);
                        resultJson.Remove("BankDetails");
                    }
                    else
                    {
                        var newBank = new BankDetailsModel("", "", "", "", 0, "", 0, false);
                        CurrentPlayerData.SetBankDetails(new BankDetailsModel[] { newBank });
                    }

                    // KYC details are set only when present; otherwise CurrentPlayerData keeps
                    // whatever it held before.
                    if (resultJson.HasKey("KYCDetails"))
                    {
                        var kycDetails = JsonUtility.FromJson<KYCDetailsModelCollection>(resultJson["KYCDetails"]);

                        CurrentPlayerData.SetKYCDetails(kycDetails.Data);

                        resultJson.Remove("KYCDetails");
                    }

                    LoggerUtils.Log("Get combain data 1");
                    JSONNode titleDataJson = dummyJson["TitleData"];

                    // AppVersion is title data whose value is itself a JSON string, so it is
                    // parsed again and three keys are read from its "Data" object.
                    if (titleDataJson.HasKey("AppVersion"))
                    {
                        var titleData = JSON.Parse((string)titleDataJson["AppVersion"]);

                        resultJson.Add("AndroidAppUrl", titleData["Data"]["AndroidAppUrl"]);
                        resultJson.Add("SupportEmail", titleData["Data"]["SupportEmail"]);
                        resultJson.Add("WebsiteUrl", titleData["Data"]["WebsiteUrl"]);

                    }

                    if (titleDataJson.HasKey("WelcomeText"))
                        resultJson.Add("WelcomeText", titleDataJson["WelcomeText"]);


                    if (titleDataJson.HasKey("FirstGoldDepositBonusPercentage"))
                        resultJson.Add("FirstGoldDepositBonusPercentage", titleDataJson["FirstGoldDepositBonusPercentage"]);

                    if (titleDataJson.HasKey("MaxPing"))
                        resultJson.Add("MaxPing", titleDataJson["MaxPing"]);


                    if (titleDataJson.HasKey("WinCommissionPercentage"))
                        resultJson.Add("WinCommissionPercentage", titleDataJson["WinCommissionPercentage"]);

                    if (titleDataJson.HasKey("CopyRights"))
                        resultJson.Add("CopyRights", titleDataJson["CopyRights"]);

                    if (titleDataJson.HasKey("SignUpBonusGoldDeposit"))
                        resultJson.Add("SignUpBonusGoldDeposit", titleDataJson["SignUpBonusGoldDeposit"]);

                    // PaymentUrls has the same nested-string shape, and thirteen of its "Data"
                    // keys are copied to the top level.
                    if (titleDataJson.HasKey("PaymentUrls"))
                    {
                        var PRTitleData = JSON.Parse((string)titleDataJson["PaymentUrls"]);
                        resultJson.Add("PaymentCollectUrl", PRTitleData["Data"]["PaymentCollectUrl"]);
                        resultJson.Add("PaymentTransactionUrl", PRTitleData["Data"]["PaymentTransactionUrl"]);
                        resultJson.Add("PaymentValidateUrl", PRTitleData["Data"]["PaymentValidateUrl"]);
                        resultJson.Add("PlayStoreLink", PRTitleData["Data"]["PlayStoreLink"]);
                        resultJson.Add("PaymentWithdrawUrl", PRTitleData["Data"]["PaymentWithdrawUrl"]);
                        resultJson.Add("ContactUs", PRTitleData["Data"]["ContactUs"]);
                        resultJson.Add("RefundPolicy", PRTitleData["Data"]["RefundPolicy"]);
                        resultJson.Add("TermsUrl", PRTitleData["Data"]["TermsUrl"]);
                        resultJson.Add("PrivacyPolicyUrl", PRTitleData["Data"]["PrivacyPolicyUrl"]);
                        resultJson.Add("ResponsibleGamingUrl", PRTitleData["Data"]["ResponsibleGamingUrl"]);
                        resultJson.Add("FileUploadUrl", PRTitleData["Data"]["FileUploadUrl"]);
                        resultJson.Add("GetOtpUrl", PRTitleData["Data"]["GetOtpUrl"]);
                        resultJson.Add("ValidateOtpUrl", PRTitleData["Data"]["ValidateOtpUrl"]);
                    }


                    // Runs after CurrentPlayerData accepts the flattened JSON. It marks the player
                    // as logged in and calls onSuccess before the maintenance check, then records
                    // the device ID. The CheckPlayerID watch starts only after that write
                    // succeeds.
                    CurrentPlayerData.SetPlayerDetailsData(resultJson.ToString(), () =>
                    {
                        isLoggedIn = true;

                        onSuccess();
                        DeviceId = SystemInfo.deviceUniqueIdentifier;
                        DeviceId = SystemInfo.deviceUniqueIdentifier;

                        PlayFabManager.Instance.UpdatePlayerData(UserDataPermission.Private, new Dictionary<string, string>() { { "DeviceID", DeviceId } }, () =>
                        {
                            StartCoroutine(nameof(CheckPlayerID));

                        }, (error) =>
                        {
                        });
                        LoggerUtils.Log("Get combain data 2");

                        // Under maintenance, the screen is shown and account validation is
                        // skipped, but onSuccess has already run.
                        if (CurrentPlayerData.GetIsServerMaintenance())
                        {
                            SingletonMonoBehaviour<UIController>.Instance.ServerMaintenance.ShowMe();
                            return;
                        }
                        LoggerUtils.Log("Get combain data 3");

                        UpdateDataOnSuccess(resultJson);
                        LoggerUtils.Log("Get combain data 4");

                    });

                }, (error) =>
                {
                    onError(error);
                });
        }

        /// <summary>
        /// Asks PlayFabManager to validate the account. An available update shows the update popup
        /// unless it is already open. A banned user or a failed check gets a message whose only
        /// action quits the app.
        /// </summary>
        private void UpdateDataOnSuccess(JSONNode resultJson)
        {
            Debug.Log("ValidateAccountDetails started");

            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            SingletonMonoBehaviour<PlayFabManager>.Instance.ValidateAccountDetails((bool isValidUser, bool isUpdateAvailable) =>
            {
                Debug.Log($"{isUpdateAvailable} ValidateAccountDetails started {isValidUser}");
                SingletonMonoBehaviour<UIController>.Instance.HideLoading();


                if (isUpdateAvailable)
                {
                    if (updateAppPopup != null && !updateAppPopup.gameObject.activeSelf)
                        updateAppPopup.ShowMe();
                }
                else
                {
                    if (isValidUser)
                    {
                        StartCoroutine(WaitAndApply());
                    }
                    else
                    {
                        alertWindow.ShowMessageWithAction("<color=red>You have been banned.</color>", () => { QuitGame(); }, "ALERT", "Quit");
                    }
                }
            }, (PlayFabControllerError error) =>
            {
                SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                LoggerUtils.Log("ValidateAccountDetails throws error");
                alertWindow.ShowMessageWithAction("Something went wrong, please try again later", () => { QuitGame(); }, "ALERT", "Quit");
            }
            );
        }

        /// <summary>
        /// Every 15 seconds, compares the stored DeviceID with this device, which quits the app
        /// four seconds after a mismatch, and checks that BlockStatus is "0".
        /// </summary>
        IEnumerator CheckPlayerID()
        {
            yield return new WaitForSeconds(15f);
            PlayFabManager.Instance.FetchPlayerData(CurrentPlayerData.GetPlayfabID(), new List<string>() { "DeviceID", "BlockStatus" }, delegate (GetUserDataResult result)
            {
                if (result.Data["DeviceID"].Value != DeviceId)
                {
                    StartCoroutine(nameof(AutoLogout));
                    // By the time the callback runs, the next round has already been started
                    // below, so stopping by name ends that pending round and the checks stop.
                    StopCoroutine(nameof(CheckPlayerID));
                }
                if (result.Data.ContainsKey("BlockStatus"))
                {
                    if (result.Data["BlockStatus"].Value != "0")
                    {
                        alertWindow.ShowMessageWithAction("You have been banned.", () => { QuitGame(); }, "ALERT", "Quit");
                        StopCoroutine(nameof(CheckPlayerID));
                    }
                }
            },
                            delegate (PlayFabControllerError result)
                {
                });
            // The next round is started as soon as the request is sent, without waiting for its
            // result.
            StartCoroutine(nameof(CheckPlayerID));

        }

        /// <summary>
        /// Waits a tenth of a second and does nothing further.
        /// </summary>
        IEnumerator WaitAndApply()
        {
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Gives the player four seconds to see what happened before the app quits.
        /// </summary>
        IEnumerator AutoLogout()
        {
            yield return new WaitForSeconds(4f);
            QuitGame();
        }

        /// <summary>
        /// Generates a 50-character alphanumeric token, saves it privately as DepositPlayerToken
        /// and returns it at once, without waiting for the write to complete.
        /// </summary>
        public string SetPaymentToken()
        {
            string tokenResult = SingletonMonoBehaviour<CommonFunctions>.Instance.GenRandomAlphaNum(50);
            UpdateDataToPlayFab("DepositPlayerToken", tokenResult, UserDataPermission.Private);
            return tokenResult;
        }


        /// <summary>
        /// Writes a single key, with public permission unless told otherwise. Both the success and
        /// error callbacks are empty.
        /// </summary>
        void UpdateDataToPlayFab(string key, string value, UserDataPermission permission = UserDataPermission.Public)
        {
            Dictionary<string, string> userData = new Dictionary<string, string>();
            userData.Add(key, value);
            PlayFabManager.Instance.UpdatePlayerData(permission, userData, () => { }, (PlayFabControllerError error) => { });
        }
        /// <summary>
        /// Clean the playfab payload string, caleaning ic necessary since the default payload is heavier than What we actually expected
        /// </summary>
        public JSONNode CleanPlayFabFromJson(string jsonData)
        {
            // Only the "Data" object is read, and each entry keeps only its "Value" field. All
            // other fields of the payload are dropped.
            JSONNode datasJson = JSON.Parse(jsonData);
            JSONNode resultJson = new JSONObject();

            foreach (var kv in datasJson["Data"].Linq)
            {
                resultJson.Add(kv.Key, kv.Value["Value"]);
            }
            return resultJson;
        }

        public void TearmsandPolicy_Click()
        {
            Application.OpenURL("https://www.gameportal.example/");
        }
        public void Privacey_Click()
        {
            Application.OpenURL("https://www.gameportal.example/");
        }
        /// <summary>
        /// Application.Quit has no effect in the Unity editor.
        /// </summary>
        public void QuitGame()
        {
            Application.Quit();
        }
        public void OpenUrlInApp(string url)
        {
            Application.OpenURL(url);
        }
        #endregion

        #endregion

        /// <summary>
        /// Shows loading and asks UserDeviceInfo for the location, then acts on the resulting
        /// status. FETCHED invokes onLocationGranted and leaves the loading screen to the listener.
        /// The other handled statuses hide loading and prompt the player.
        /// </summary>
        public void StartLocationFetch()
        {
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            SingletonMonoBehaviour<UserDeviceInfo>.Instance.FetchLocation(() =>
            {
                LoggerUtils.Log("checking location location fetched " + SingletonMonoBehaviour<UserDeviceInfo>.Instance.LocationStatus.ToString());
                if (SingletonMonoBehaviour<UserDeviceInfo>.Instance.LocationStatus == LocationStatusEnum.FETCHED)
                {
                    if (onLocationGranted != null)
                        onLocationGranted.Invoke();
                    else
                        LoggerUtils.Log("onLocationGranted invoke not found");
                }
                else if (SingletonMonoBehaviour<UserDeviceInfo>.Instance.LocationStatus == LocationStatusEnum.USER_NOT_AUTHORIZED)
                {
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();

                    // The settings prompt appears only when the platform says that a permission
                    // rationale should be shown. Otherwise loading is hidden and nothing more
                    // happens.
                    if (SingletonMonoBehaviour<MobileNativeManager>.Instance.CheckPermissionRationale("android.permission.ACCESS_FINE_LOCATION"))
                    {
                        alertWindow.ShowMessageWithAction("Location permission needs to be authorized", () =>
                        {
                            SingletonMonoBehaviour<MobileNativeManager>.Instance.OpenSettingScreen();
                        }, "ALERT", "Open Settings");
                    }


                }
                else if (SingletonMonoBehaviour<UserDeviceInfo>.Instance.LocationStatus == LocationStatusEnum.DISABLED_BY_USER)
                {
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                    alertWindow.ShowMessageWithAction("Please Enable Location", () =>
                    {
                        SingletonMonoBehaviour<MobileNativeManager>.Instance.EnableLocation();
                        // After asking to enable location, the fetch is retried one second later
                        // through CheckLocation, which calls StartLocationFetch again.
                        LocationCoroutine = StartCoroutine(CheckLocation());
                    }, "ALERT", "Enable Location");
                }
                else if (SingletonMonoBehaviour<UserDeviceInfo>.Instance.LocationStatus == LocationStatusEnum.FAILED)
                {
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                    alertWindow.ShowMessageWithAction("Failed to fetch location.", () =>
                    {
                        QuitGame();
                    }, "ALERT", "Close Application");
                }
            });
        }

        /// <summary>
        /// Handle for the pending CheckLocation retry. CheckLocation sets it back to null just
        /// before it fetches again.
        /// </summary>
        public Coroutine LocationCoroutine;
        IEnumerator CheckLocation()
        {
            yield return new WaitForSecondsRealtime(1.0f);
            LocationCoroutine = null;
            StartLocationFetch();
        }
    }


}
