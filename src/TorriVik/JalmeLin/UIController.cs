/*
 * Coordinates the UI for the rummy game. It keeps a stack of open pages so back presses reach the
 * top page, shows or hides the reconnection panel from reachability checked every frame, and turns
 * chosen game settings into a lobby name and a game start. DefaultGame, JoinDefaultGame and
 * joinPreviousGame write mode, table, amount type, player count, boot amount and name into
 * GameController. WaitAndEnterGame then confirms connectivity with a server call, builds the lobby
 * string from those values and calls StartGame. CreateNewGame swaps in a fresh game object and
 * points GameController at its manager.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace TorriVik.JalmeLin {
    public class UIController : SingletonMonoBehaviour<UIController> {
        /// <summary>
        /// Stack of open pages with the top at the end. Update and OnBackForce send back presses to
        /// the last entry, and AddToOpenPages keeps the alert window above newly added pages.
        /// </summary>
        public List<UIHandler> openedPages;

        public Sprite[] cashChipPic;
        public GameObject fullScreenNoti;
        public TextMeshProUGUI notiText;

        public UIHandler login;

        public UIHandler loading;
        public UIHandler BlurLoad;
        public UIHandler mainmenu;
        public UIHandler rummygame;
        public UIHandler reconnectionPanel;
        public UIHandler avathar;
        public UIHandler profile;
        public UIHandler MultipleLoginAlert;
        public UIHandler InfoPanel;
        public UIHandler AutoLoginLoading;
        public UIHandler TransactionHistory;
        public UIHandler NotifiactionPanel;
        public UIHandler ServerMaintenance;
        public UIHandler KycPanel;
        public UIHandler bankPanel;
        public UIHandler WithdrawPanel;
        public UIHandler HistoryPanel;
        public UIHandler DepositPanel;
        public UIHandler WalletScreen;
        public UIHandler homePanel;
        public UIHandler GameModeSelectionPanel;
        public UIHandler cityBottomTab;
        /// <summary>
        /// Prefab that CreateNewGame clones under gameSceanParent to replace rummygame.
        /// </summary>
        public GameObject rummyInGame;
        public Transform gameSceanParent;
        public BottomTabRummyportrait rummyportraitmenu;

        public void ShowLoading() {
            LoggerUtils.Log("Show loading");
            Debug.Log("showLoading");
            loading.ShowMe();
        }

        /// <summary>
        /// Besides hiding the loader, asks the avatar handler to check its update time, but only
        /// while the avatar panel is active.
        /// </summary>
        public void HideLoading() {
            LoggerUtils.Log("Hide loading");
            Debug.Log("HideLoading");
            loading.HideMe();
            if (avathar != null && avathar.gameObject.activeSelf) {
                avathar.GetComponent<AvatharHandelar>().CheckUpdateTime();
            }
        }

        /// <summary>
        /// Destroys the current game HUD and instantiates a fresh copy. It then looks for a child
        /// named GameManager and points both gameManagerRummy and rummy on GameController at it. If
        /// that child is missing, those references are left unchanged and only a log line records
        /// it.
        /// </summary>
        public void CreateNewGame() {
            LoggerUtils.Log("Create New Room call");
            Destroy(rummygame.gameObject);
            GameObject obj = Instantiate(rummyInGame, gameSceanParent);
            obj.name = "RummyInGame (1)";
            rummygame = obj.GetComponent<RummyGameUIHandler>();
            Transform gameManager = obj.transform.Find("GameManager");
            if (gameManager != null) {
                GameManager manager = gameManager.gameObject.GetComponent<GameManager>();
                SingletonMonoBehaviour<GameController>.Instance.gameManagerRummy = manager;
                SingletonMonoBehaviour<GameController>.Instance.rummy = manager;
                LoggerUtils.Log("Create New Room reference success");
            } else {
                LoggerUtils.Log("Create New Room reference failed");
            }
        }

        private void Start() {
            // In the separate WebGL build, login is not pushed as the first open page.
            if (!SingletonMonoBehaviour<GameController>.Instance.isSeprateWebGL) {
                SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(login);
            }

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // After each scene unload, unused assets are released through OnSceneUnloaded.
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void OnSceneUnloaded(Scene current) {
            LoggerUtils.Log("OnSceneUnloaded: " + current.name);
            _ = Resources.UnloadUnusedAssets();
        }

        private void Update() {
            // Escape goes only to the top page, and it is ignored while the loading panel is
            // visible.
            if (Input.GetKeyDown(KeyCode.Escape) && openedPages.Count > 0 && openedPages.Count != 0 && !loading.gameObject.activeSelf) {
                openedPages[openedPages.Count - 1].OnBack();
            }

            // Shows the reconnection panel as soon as reachability is lost. It is hidden again
            // only once carrier data or local network reachability returns.
            if (Application.internetReachability == NetworkReachability.NotReachable && !reconnectionPanel.gameObject.activeSelf) {
                reconnectionPanel.ShowMe();
            } else {
                if (reconnectionPanel.gameObject.activeSelf && (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)) {
                    reconnectionPanel.HideMe();
                }
            }
        }

        public void OnBackForce() {
            if (openedPages.Count > 0 && openedPages.Count != 0 && !loading.gameObject.activeSelf) {
                openedPages[openedPages.Count - 1].OnBack();
            }
        }

        public void DisplayConnectionPopUp() {
        }

        private void Test() {

        }

        /// <summary>
        /// True when at least one page lies beneath the top page.
        /// </summary>
        public bool Swipe() {
            return openedPages.Count > 1;
        }

        /// <summary>
        /// Moves a handler to the top, dropping any earlier entry so it appears only once. If the
        /// alert window is on top and at least two pages are open, the new page goes just beneath
        /// it. For example, [menu, alert] plus profile gives [menu, profile, alert], while [alert]
        /// alone plus profile gives [alert, profile].
        /// </summary>
        public void AddToOpenPages(UIHandler handler) {
            if (openedPages.Contains(handler)) {
                _ = openedPages.Remove(handler);
            }

            if (openedPages.Count > 1 && openedPages[openedPages.Count - 1] == SingletonMonoBehaviour<GameController>.Instance.alertWindow) {
                _ = openedPages.Remove(SingletonMonoBehaviour<GameController>.Instance.alertWindow);
                openedPages.Add(handler);
                openedPages.Add(SingletonMonoBehaviour<GameController>.Instance.alertWindow);
            } else {
                openedPages.Add(handler);
            }
        }

        /// <summary>
        /// Does nothing when the handler is not in the stack.
        /// </summary>
        public void RemoveFromOpenPages(UIHandler handler) {
            LoggerUtils.Log(handler.name);
            if (openedPages.Contains(handler)) {
                _ = openedPages.Remove(handler);
            }
        }

        /// <summary>
        /// The confirm dialog's Play action calls joinPreviousGame.
        /// </summary>
        public void previousGameFound() =>
            SingletonMonoBehaviour<GameController>.Instance.confirmWindow.ShowMessageWithAction("Do you want to check if the previous game is terminated or playable?",
                () => joinPreviousGame(), null, "PREVIOUS GAME", "", "Play", "No");

        /// <summary>
        /// Restores the last entered mode, table, type, amount type, boot, name and pot from
        /// CommonFunctions, marks the entry as a rejoin, and enters through WaitAndEnterGame.
        /// Because CheckPreviousGame is cleared here, the lobby is rebuilt from these restored
        /// values rather than read from the stored lobby name.
        /// </summary>
        public void joinPreviousGame() {
            SingletonMonoBehaviour<GameController>.Instance.IsrejoinRoom = true;
            SingletonMonoBehaviour<GameController>.Instance.CheckPreviousGame = false;
            GameManager.instance = SingletonMonoBehaviour<GameController>.Instance.gameManagerRummy;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = (GameMode)SingletonMonoBehaviour<CommonFunctions>.Instance.GetLastEnteredGameMode();
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable = (GameTable)SingletonMonoBehaviour<CommonFunctions>.Instance.GetLastEnteredGameTable();
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameType = (GameType)SingletonMonoBehaviour<CommonFunctions>.Instance.GetLastEnteredGameType();
            SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = (CashType)SingletonMonoBehaviour<CommonFunctions>.Instance.GetLastEnteredGameAmountType();
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount = SingletonMonoBehaviour<CommonFunctions>.Instance.GetLastEnteredBootAmount();
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Id = (GameTable)SingletonMonoBehaviour<CommonFunctions>.Instance.GetLastEnteredGameTable();
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = SingletonMonoBehaviour<CommonFunctions>.Instance.GetLastEnteredGameName();
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.PotAmount = SingletonMonoBehaviour<CommonFunctions>.Instance.GetLastEnteredGamePotAmount();
            _ = StartCoroutine(WaitAndEnterGame());
        }

        /// <summary>
        /// Waits 0.3 seconds, then starts GameController's forced network check as a separate
        /// coroutine.
        /// </summary>
        public IEnumerator CheckPreviousGame() {
            yield return new WaitForSeconds(0.3f);
            _ = StartCoroutine(SingletonMonoBehaviour<GameController>.Instance.CheckAndConnectMirrorNetworkForceCheck());
        }

        /// <summary>
        /// type 1 selects CASH and any other value SILVER. The rest is fixed: a two-player online
        /// Point Rummy game on the primary table with boot 50 and pot 0.
        /// </summary>
        public void DefaultGame(int type) {
            SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 2;
            if (type == 1) {
                SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.CASH;
            } else {
                SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.SILVER;
            }

            SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = GameMode.POINTRUMMY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameType = GameType.ONLINE;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount = 50;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "Point Rummy";
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Id = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.PotAmount = 0;
            SingletonMonoBehaviour<UIController>.Instance.JoinRummy();
        }

        public void actionfun() {

        }

        public void commingsoonPopup() =>
            SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("This feature will be available soon.", "COMING SOON", "#FFFFFF");

        public void JoinRummy() {
            SingletonMonoBehaviour<GameController>.Instance.IsrejoinRoom = false;
            SingletonMonoBehaviour<GameController>.Instance.CheckPreviousGame = false;
            _ = StartCoroutine(WaitAndEnterGame());
        }

        public void JoinDefaultGame(int id) {
            _ = StartCoroutine(CheckForPlay(id));
        }

        /// <summary>
        /// Stops with an alert when the gold value is under 80. Otherwise it sets up a six-player
        /// online cash game on the primary table. id 2 gives Deal Rummy and id 3 gives 101 Pool,
        /// both with boot 80, and any other id gives Point Rummy with boot 1.
        /// </summary>
        private IEnumerator CheckForPlay(int id) {
            if (80 > (true ? SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal() : SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetSilverVal())) {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage(("You need a minimum of xxx to play this game.").Replace("xxx", 80.ToString() + " " + (true ? "cash" : "coins")), "ALERT", "#FFFFFF");
                yield break;
            }
            ShowLoading();
            SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 6;
            if (true) {
                SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.CASH;
            } else {
                SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.SILVER;
            }

            SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameType = GameType.ONLINE;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Id = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.PotAmount = 0;
            if (id == 2) {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = GameMode.DEALRUMMY;
                SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount = 80;
                SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "Deal Rummy";
            } else if (id == 3) {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = GameMode.POOLRUMMY;
                SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount = 80;
                SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "101 Pool";
                // Only pool mode sets poolPoint, and WaitAndEnterGame appends it to the lobby only
                // for POOLRUMMY.
                SingletonMonoBehaviour<GameController>.Instance.poolPoint = 101;
            } else {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = GameMode.POINTRUMMY;
                SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount = 1;
                SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "Point Rummy";
            }
            JoinRummy();
        }

        /// <summary>
        /// Enters a game once a server call confirms connectivity. ConnectingToServer and isInGame
        /// are set before the request.
        /// </summary>
        private IEnumerator WaitAndEnterGame() {
            SingletonMonoBehaviour<GameController>.Instance.ConnectingToServer = true;
            ShowLoading();
            bool isInternet = false;
            SingletonMonoBehaviour<GameController>.Instance.isInGame = false;
            string response = "";
            // The callback sets response to 202 on failure or 204 on success. The loop below polls
            // every 0.1 seconds until the callback has set one of them.
            SingletonMonoBehaviour<WebApiManager>.Instance.GetNetWorkCall(NetworkCallType.POST_METHOD_USING_FORMDATA, "https://api.gameserver.example/api/internetCheck", new List<KeyValuePojo>(), delegate (bool isSuccess, string error, string body) {
                response = "202";
                if (isSuccess) {
                    response = "204";
                }
            }, 20);
            while (response == "") {
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForEndOfFrame();
            if (response == "204") {
                isInternet = true;
            }
            // On failure, ConnectingToServer is cleared and the loader is hidden so the UI becomes
            // usable again.
            if (!isInternet) {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Check your internet connection.", "ALERT", "#FFFFFF");
                SingletonMonoBehaviour<GameController>.Instance.ConnectingToServer = false;
                HideLoading();
            } else {
                // Joins mode, table, amount type, player count, boot and name with underscores.
                // For example, JoinDefaultGame(3) gives POOLRUMMY_PRIMARY_CASH_6_80_101 Pool, and
                // the step below then adds _101.
                string lobby = SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode.ToString() + "_" + SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable.ToString() + "_" + SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType.ToString() + "_" + SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount.ToString() + "_" + SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount.ToString() + "_" + SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name;
                if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POOLRUMMY) {
                    lobby = lobby + "_" + SingletonMonoBehaviour<GameController>.Instance.poolPoint.ToString();
                }

                LoggerUtils.LogError(lobby);
                // When checking a previous game, the stored lobby name replaces the one just
                // built.
                if (SingletonMonoBehaviour<GameController>.Instance.CheckPreviousGame) {
                    lobby = SingletonMonoBehaviour<CommonFunctions>.Instance.GetLastEnteredLobby();
                }

                GameManager.instance = SingletonMonoBehaviour<GameController>.Instance.rummy;

                // Private games always use the lobby "Private". Their room details go into
                // privateRoomName, built from mode, table, room code and name.
                if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameType == GameType.PRIVATE) {
                    lobby = "Private";
                    SingletonMonoBehaviour<GameController>.Instance.privateRoomName = "Private_" + SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode.ToString() + "_" + SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable.ToString() + "_" + SingletonMonoBehaviour<GameController>.Instance.privateRoomCode + "_" + SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name;
                }

                SingletonMonoBehaviour<GameController>.Instance.currentLobbyName = lobby;
                // StartGame receives the mode as its integer value, along with the final lobby
                // name, which is also recorded in currentLobbyName.
                SingletonMonoBehaviour<GameController>.Instance.StartGame((int)SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode, lobby);
            }
        }

        public void showNotification(string message) {
            notiText.text = message;
            fullScreenNoti.SetActive(true);
            // Invoke finds HideNotification by its name string, so renaming that method stops the
            // notification from auto-hiding after two seconds.
            Invoke("HideNotification", 2f);
        }

        public void HideNotification() {
            notiText.text = "";
            fullScreenNoti.SetActive(false);
        }

        public void GuestLogin() {
            // Hides login and shows the loader before opening the main menu.
            SingletonMonoBehaviour<UIController>.Instance.login.HideMe();
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            SingletonMonoBehaviour<UIController>.Instance.mainmenu.ShowMe();
        }

        public void ShowGameHUD() {
            rummygame.ShowMe();
            // In the separate WebGL build, the main menu is not toggled around the game HUD.
            if (!SingletonMonoBehaviour<GameController>.Instance.isSeprateWebGL) {
                mainmenu.HideMe();
            }
        }

        public void ShowMainMenu() {
            rummygame.HideMe();

            // In the separate WebGL build there is no main menu to return to, so ExitGameWebGL is
            // called instead.
            if (!SingletonMonoBehaviour<GameController>.Instance.isSeprateWebGL) {
                mainmenu.ShowMe();
                login.HideMe();
            } else {
                SingletonMonoBehaviour<GameController>.Instance.ExitGameWebGL();
            }
        }
    }
}
