/*
 * Runs one networked card match on Mirror: the server keeps the live gameState, and clients
 * rebuild their copy from synced JSON strings. UpdateGameStateToServer copies each player's state
 * onto its PlayerManager and diffs the player and waiting lists entry by entry into
 * playerStateJson and WaitingplayerStateJson. It writes the decks and result screen to their own
 * fields and the rest of the state to gameStateJson; when anything changed it pushes the state to
 * the room and clients and handles queued server events. On clients, UpdateGameState parses these
 * fields back into gameState, refreshes the HUD and restarts RefreshGame, which calls it again
 * five seconds later. Turns flow from SufflingCardsServer into NextPlayerTurn, which ends the
 * round when one active player is left, recycles the open pile when the deck runs out, and
 * otherwise hands the turn on through NextPlayerIndex. Both the server and client paths lock on
 * gameState while they read or rebuild it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Mirror;
using UnityEngine.SceneManagement;
using System.Collections;

using Random = UnityEngine.Random;
using System.Threading.Tasks;
using DG.Tweening;

namespace TorriVik.JalmeLin
{
    public partial class GameManager : NetworkBehaviour
    {
        public bool isBotIncressBet = false;
        /// <summary>
        /// Set in Awake, so it holds the most recently awakened GameManager.
        /// </summary>
        public static GameManager instance;
        /// <summary>
        /// Filled from myPlayerState.playerData by UpdateGameState and InitGameData.
        /// </summary>
        public PlayerData myPlayerData = null;
        public List<GameObject> botPlayers = new List<GameObject>();
        public PlayerState myPlayerState;
        public PlayerManager myPlayer;
        public string myPlayerID;
        public bool isWinnerDisplayed = false;
        private int playingPlayerIndex = 0;
        private PlayerState playingPlayerState;
        private GameState _players;
        private Task oneTimeMatchTokenTask = null;

        /// <summary>
        /// Supplies the room name and the room's player list; UpdateGameStateToServer walks that
        /// list, and Exit treats a null roomName as having no room.
        /// </summary>
        public MirrorRoomInfo roomInfo;

        #region SyncVariables

        /// <summary>
        /// Holds gameState serialized with players, waitingPlayers, tossDeck, resultScreen,
        /// currentDeck and opencard emptied; those parts travel in their own fields and are put
        /// back by UpdateGameState.
        /// </summary>
        [SyncVar(hook = nameof(OnGameStateChanged))]
        public string gameStateJson;

        /// <summary>
        /// A CardDetailsClass wrapper whose Deck is gameState.currentDeck. The server rewrites it
        /// on every update, and writing it alone does not count as a change.
        /// </summary>
        [SyncVar]
        public string currentDeckJson;

        /// <summary>
        /// Same wrapper, holding gameState.opencard.
        /// </summary>
        [SyncVar]
        public string openDeckJson;

        /// <summary>
        /// Compared against a fresh serialization of gameState.resultScreen on each server update,
        /// and a mismatch counts as a change.
        /// </summary>
        [SyncVar]
        public string resultScreenJson;

        // Setters of the synced fields, as Mirror's weaver generates them: they set the field and,
        // where the [SyncVar] names a hook, call it with the old and new value as the host client does.
        public string NetworkgameStateJson
        {
            get { return gameStateJson; }
            set { string old = gameStateJson; gameStateJson = value; if (old != value) OnGameStateChanged(old, value); }
        }

        public string NetworkcurrentDeckJson { get { return currentDeckJson; } set { currentDeckJson = value; } }

        public string NetworkopenDeckJson { get { return openDeckJson; } set { openDeckJson = value; } }

        public string NetworkresultScreenJson { get { return resultScreenJson; } set { resultScreenJson = value; } }

        #endregion

        /// <summary>
        /// Number of numbered cards NewDeck adds in its first pass.
        /// </summary>
        public const int deckCount = 52;
        /// <summary>
        /// Its matchId filters which PlayerManagers this match accepts; its isClientOnly flag stops
        /// a pure client from running UpdateGameStateToServer.
        /// </summary>
        public NetworkMatch networkMatch;

        /// <summary>
        /// Holds the single running turn timer, which NextPlayerTurn stops before it starts the
        /// next one.
        /// </summary>
        private Coroutine playerTurnTimerRoutine;
        public bool isDeclare;
        public bool isdealingCard = false;



        public int botLimit;
        #region UI_Images
        public Sprite[] tableImages;

        public Sprite[] bGImages;

        /// <summary>
        /// Indexed as [local seat].playerIndex[target seat] to pick the HUD slot for a player when
        /// the table holds more than two players.
        /// </summary>
        public UIDETAILS[] playerUiPosition;

        #endregion
        public bool isPlayerstateInitialized = false;
        /// <summary>
        /// Set by CheckJoinStatus before it calls UpdateGameState, so that the first update after a
        /// join redraws the local hand once. UpdateGameState then clears it.
        /// </summary>
        bool IsFirstUpdate = false;
        /// <summary>
        /// Set true only at the end of CheckJoinStatus, after the state, deck and UI links are in
        /// place.
        /// </summary>
        public bool isReadyToRunGameLogic = false;
        /// <summary>
        /// Reset at the start of every NextPlayerTurn when the match has a bot.
        /// </summary>
        bool isBotDiscard = false;
        public string[] roomplayerid;
        /// <summary>
        /// Scratch deep copy reused by UpdateGameStateToServer, so that stripping lists out of it
        /// leaves the live gameState untouched.
        /// </summary>
        GameState tempGameState;
        int playercount;
        /// <summary>
        /// Handle to the 15-second RefreshServer wait, which restarts on every pushed change.
        /// </summary>
        Coroutine refreshGameServer = null;
        /// <summary>
        /// Both refresh times are stamped with NetworkTime.time in CheckJoinStatus.
        /// </summary>
        public double refreshTime = 0;
        public double refreshGameTime = 0;
        Coroutine CheckForKickInactivePlayerCoroutin;
        bool isBotAddingInGame;
        bool isAddingBot;
        double lastBotAddingTime;
        Coroutine StartGameTimerCoroutine;
        Coroutine CheckForDeclare;
        Coroutine startGameTimerCoroutineClient;
        // The server loop's own flags. In host mode the server and the host client run on this one object,
        // so the client tick's isWinnerDisplayed, isToss, isSufflingCards and CheckForDeclare stay its own.
        bool isWinnerDisplayedServer, isTossServer, isSufflingCardsServer;
        Coroutine CheckForDeclareServer;

        [SyncVar]
        public int AutoGamePlayCount;

        bool isToss;
        bool gameStart;
        int gainPoint;
        string previousPlayerId;
        /// <summary>
        /// RefreshGame offers Exit or Reconnect instead of a plain warning once this passes 3.
        /// </summary>
        int pingTryCount;
        double lastDiscardTime;
        double lastAutoPlayTime;

        /// <summary>
        /// Registers the singleton early, so other components can reach it as soon as they start.
        /// </summary>
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Takes a screenshot first. ReportProblemSuccess runs as its callback, so screenBase64 is
        /// filled by the time the report is built.
        /// </summary>
        public void ReportProblem()
        {
           
           SingletonMonoBehaviour<CommonFunctions>.Instance.testScreenShot(ReportProblemSuccess);
        }

        public void ReportProblemSuccess()
        {
            // Passes the match token (twice), the screenshot, the raw synced JSON strings and
            // copies of both player JSON lists to GameController.SetReportLogs.
            SingletonMonoBehaviour<GameController>.Instance.SetReportLogs(gameState.currentMatchToken, SingletonMonoBehaviour<CommonFunctions>.Instance.screenBase64, "", gameStateJson, openDeckJson, currentDeckJson, playerStateJson.ToList(), WaitingplayerStateJson.ToList(), gameState.currentMatchToken);
        }

        /// <summary>
        /// Rebuilds _currentDeckTemp from scratch. In the first pass num2 runs 1 to 13 and each
        /// wrap bumps num, giving (1,1)…(1,13), (2,1)…(4,13), which is 52 cards. Every pass then
        /// appends a (5,14) card. A two-player match makes one pass and ends with 53 cards; any
        /// other count makes two passes and ends with 54.
        /// </summary>
        public void NewDeck()
        {
            _currentDeckTemp.Clear();

            int num = 1;
            int num2 = 1;
            // One pass when GameController's CurrentGamePlayerCount is 2, otherwise two.
            for (int j = 0; j < (gameController.CurrentGamePlayerCount == 2 ? 1 : 2); j++)
            {
                num = 1;
                num2 = 1;
                for (int i = 0; i < deckCount; i++)
                {
                    // After num2 reaches 13 it becomes 14 here, so it resets to 1 and the first
                    // value moves on to the next group.
                    if (num2 % 14 == 0)
                    {
                        num++;
                        num2 = 1;
                    }

                    // Numbered cards are added only in pass 0; later passes just run the counters.
                    if (j == 0)
                    {
                        _currentDeckTemp.Add(new CardData(num, num2, true));
                    }

                    num2++;
                }

                // Added once at the end of every pass.
                _currentDeckTemp.Add(new CardData(5, 14, true));
            }
        }

        public void OnDestroy()
        {
            // Only for a pure client still in a game and not switching tables: losing this object
            // mid-game opens the reconnection alert and panel.
            if (isClientOnly && SingletonMonoBehaviour<GameController>.Instance.isInGame && !SingletonMonoBehaviour<GameController>.Instance.isTryToSwitchTable)
            {
                Debug.Log("Reconnection Panel called by GameManager");
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessageWithAction("Click here for reconnection to server.", SingletonMonoBehaviour<GameController>.Instance.Reconnect, "RECONNECTION", "Okay", "#FFFFFF");
                SingletonMonoBehaviour<UIController>.Instance.reconnectionPanel.ShowMe();
            }
        }

        /// <summary>
        /// Linear search of botPlayers by each one's PlayerManager.playerID; returns null when no
        /// bot matches.
        /// </summary>
        public GameObject getBotObject(string id)
        {
            foreach (GameObject bot in botPlayers)
            {
                if (bot.GetComponent<PlayerManager>().playerID == id)
                {
                    return bot;
                }
            }

            return null;
        }

        void OnGameStateChanged(string oldStr, string newStr)
        {
          
        }

        public void AddFirstBot()
        {
            // Starts the AddBotIfRequired coroutine on this object.
            StartCoroutine(AddBotIfRequired());
        }
       
        #region GameState

        public void UpdateGameState()
        {
            // Server-only instances do nothing here, since they own the live gameState.
            if (!isClient)
            {
                return;
            }

            lock (gameState)
            {
                // Before the first sync there is nothing to parse, so the local state is left as
                // it is.
                if (string.IsNullOrWhiteSpace(gameStateJson))
                {
                    return;
                }
                // On a host the server's own gameState is the live one, so it is not replaced by the copy.
                if (!isServer)
                {
                    gameState = JsonUtility.FromJson<GameState>(gameStateJson);
                    Debug.Log("Game state data " + gameStateJson);
                    // The result screen and both player lists are stripped out of gameStateJson on
                    // the server, so they are parsed from their own synced fields.
                    gameState.resultScreen = JsonUtility.FromJson<ResultScreen>(resultScreenJson);

                    tempPS = new List<PlayerState>();
                    foreach (string PS in playerStateJson)
                    {
                        tempPS.Add(JsonUtility.FromJson<PlayerState>(PS));
                        Debug.Log(PS);
                    }
                    gameState.players = tempPS;
               
                    tempPS = new List<PlayerState>();
                    LoggerUtils.LogError("Waiting Player count" + WaitingplayerStateJson?.ToString());
                    foreach (string PS in WaitingplayerStateJson)
                    {
                        tempPS.Add(JsonUtility.FromJson<PlayerState>(PS));
                        Debug.Log(PS);
                    }
                    gameState.waitingPlayers = tempPS;

                    // The decks come wrapped in CardDetailsClass and are unwrapped back into the
                    // state's lists.
                    gameState.currentDeck = (JsonUtility.FromJson<CardDetailsClass>(currentDeckJson)).Deck;

                    gameState.opencard = (JsonUtility.FromJson<CardDetailsClass>(openDeckJson)).Deck;
                    Debug.Log(currentDeckJson);
                    Debug.Log(openDeckJson);
                }
                myPlayerID = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID();

                myPlayerState = GetPlayerState("");
                myPlayerData = myPlayerState.playerData;

                myPlayer = GetPlayerManager(myPlayerID);

                // With no active HUD the method returns before the hand redraw and before
                // RefreshGame is restarted, so the five-second refresh loop ends until something
                // calls this method again.
                if (GameHUD.instance == null)
                {
                    return;
                }
                if (!GameHUD.instance.gameObject.activeSelf)
                {
                    return;
                }
                if (IsFirstUpdate)
                {

                    // On the first update after a join, the local hand is redrawn only while a
                    // round is running, showing its result or ending, and only if the local player
                    // is playing.
                    if (gameState.currentState == GameState.GAME_ROUND_RUN || gameState.currentState == GameState.GAME_ROUND_RESULT || gameState.currentState == GameState.GAME_END_REASON)
                    {

                        if (myPlayerState.currentState == PlayerState.STATE_PLAYING)
                        {
                            ResetCards(true);
                        }
                    }
                   
                }
                IsFirstUpdate = false;

                // UpdateNetworkGame runs before RefreshGame is restarted. The coroutine is stopped
                // and started by name so that only one five-second refresh is pending at a time.
                UpdateNetworkGame();
                StopCoroutine("RefreshGame");
                StartCoroutine("RefreshGame");
            }
        }
        #endregion

        #region Players

        /// <summary>
        /// Ignores managers from other matches. A joining manager's player is taken off the removal
        /// list, destroyed entries (null to Unity) are pruned, and the manager is added only if it
        /// is not already listed.
        /// </summary>
        public void AddPlayerManager(PlayerManager pm)
        {
            if (pm.networkMatch.matchId != networkMatch.matchId)
            {
                return;
            }
            gameState.RemovePlayerFromRemoveList(pm.myPlayerData.playerID);
            playerManagerList = playerManagerList.Where(x => x!=null).ToList();
            if (!playerManagerList.Contains(pm))
            {
                playerManagerList.Add(pm);
            }
        }

        /// <summary>
        /// Same match filter and pruning as AddPlayerManager, then removes the manager if present.
        /// </summary>
        public void RemovePlayerManager(PlayerManager pm)
        {
            if (pm.networkMatch.matchId != networkMatch.matchId)
            {
                return;
            }
            playerManagerList = playerManagerList.Where(x => x != null).ToList();
            if (playerManagerList.Contains(pm))
            {
                playerManagerList.Remove(pm);
            }
        }

        /// <summary>
        /// If the bot's id is already among the seated players, its manager gets that stored state.
        /// Otherwise the bot is reset, marked connected with disconnectTime -1, given the lowest
        /// free seat, listed, added to the waiting players, and the state is pushed. Only
        /// gameState.players is searched.
        /// </summary>
        public void CheckBotStatus(PlayerManager botManager)
        {
            for (int i = 0; i < gameState.players.Count; i++)
            {
                if (gameState.players[i].playerData.playerID == botManager.GetPlayerState().playerData.playerID)
                {
                    botManager.SetPlayerState(gameState.players[i]);
                    return;
                }
            }
            botManager.GetPlayerState().ResetState(true);
            botManager.GetPlayerState().disconnectTime = -1f;
            botManager.GetPlayerState().myIndex = getUiIndex();
            playerManagerList.Add(botManager);
            gameState.waitingPlayers.Add(botManager.GetPlayerState());
            UpdateGameStateToServer();

        }


        /// <summary>
        /// Counts human players whose disconnectTime is negative, which marks them as connected,
        /// across both lists. Example: seated are a connected human, a bot and a human with
        /// disconnectTime 12, and one connected human is waiting, giving 2.
        /// </summary>
        public int GetPlayerCount()
        {
            int count = 0;
            for (int i = 0; i < gameState.players.Count; i++)
            {
                if (!gameState.players[i].playerData.isBot)
                {
                    if (gameState.players[i].disconnectTime < 0)
                    {
                        count++;
                    }
                }
            }
            for (int i = 0; i < gameState.waitingPlayers.Count; i++)
            {
                if (!gameState.waitingPlayers[i].playerData.isBot)
                {
                    if (gameState.waitingPlayers[i].disconnectTime < 0)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        public int GetMyPlayerIndex()
        {
            // Seat position in gameState.players, or -1 when the local player is only waiting or
            // absent.
            return gameState.players.FindIndex((PlayerState x) => string.Equals(x.playerData.playerID, myPlayerID));
        }

        #endregion

        #region SetUp_UI

       
        #region Get PlayerUI

        public PlayerUI GetUI(string targetPlayfabID)
        {

            // Two-player tables use fixed slots: slot 0 for the local player and slot 3 for the
            // opponent.
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount == 2)
            {
                if (targetPlayfabID == SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID())
                {
                    return GameHUD.instance.playerUIDetails[0];
                }
                else
                    return GameHUD.instance.playerUIDetails[3];
            }

            PlayerUI ui;
            List<PlayerState> tempStates = new List<PlayerState>();

            tempStates.Clear();
            foreach (var currentPlayer in gameState.players)
            {
                tempStates.Add(currentPlayer);
            }

            foreach (var waitingplayer in gameState.waitingPlayers)
            {
                tempStates.Add(waitingplayer);
            }

            // Seat numbers come from each state's myIndex. Example: local seat 2 and target seat 4
            // give the slot playerUiPosition[2].playerIndex[4].
            int mine = GetPlayerState(myPlayerID).myIndex;
            int target = (GetPlayerState(targetPlayfabID)).myIndex;

            ui = (GameHUD.instance.playerUIDetails[this.playerUiPosition[mine].playerIndex[target]]);


            // Runs on every lookup, so a player whose seat mapping moved cannot stay shown in an
            // old slot as well.
            CheckUIDuplication(ui, targetPlayfabID);

            return ui;
    }

        /// <summary>
        /// Clears every slot other than assignedUI that still carries this player's id.
        /// </summary>
        private void CheckUIDuplication(PlayerUI assignedUI, string playfabID)
        {
            foreach (var ui in GameHUD.instance.playerUIDetails)
            {
                if ((ui != assignedUI) && ui.playerID == playfabID)
                {
                    ui.ClearUI();
                }
            }
        }

        /// <summary>
        /// Walks all slots and keeps the last one that is not full. If every slot is full, it
        /// returns the PlayerUI created with new at the top.
        /// </summary>
        public PlayerUI GetAvailableUI()
        {
            PlayerUI availableUI = new PlayerUI();
            foreach (var ui in GameHUD.instance.playerUIDetails)
            {
                if (!ui.IsFull())
                {
                    availableUI = ui;
                }
            }

            return availableUI;
        }

        /// <summary>
        /// First slot showing this player id, or null.
        /// </summary>
        public PlayerUI GetPlayerUI(string playerID)
        {
            foreach (var ui in GameHUD.instance.playerUIDetails)
            {
                if (ui.playerID == playerID)
                    return ui;
            }

            return null;
        }
        #endregion

        #endregion

        #region InitialSetup

        /// <summary>
        /// Clears the dealing coroutine handle and its timestamp so dealing can start again after a
        /// join, then reloads the previous game data and game info.
        /// </summary>
        void InitData()
        {

            GameHUD.instance.GetPreviousGameData();
            DealingCardsCoroutine = null;
            lastDealingTime = 0;
            setGameInfoData();
        }

        /// <summary>
        /// Only on a forced join: it rebuilds gameState and both player lists from the synced JSON,
        /// leaving out the decks and result screen, and locates the local player. It then copies
        /// the match's amount type, mode, table, type, mode model and player count into
        /// GameController.
        /// </summary>
        public void InitGameData()
        {
            if (SingletonMonoBehaviour<GameController>.Instance.isForceJoin)
            {
                if (string.IsNullOrWhiteSpace(gameStateJson))
                {
                    return;
                }
                gameState = JsonUtility.FromJson<GameState>(gameStateJson);

                tempPS = new List<PlayerState>();
                foreach (string PS in playerStateJson)
                {
                    tempPS.Add(JsonUtility.FromJson<PlayerState>(PS));
                }
                gameState.players = tempPS;

                tempPS = new List<PlayerState>();
                foreach (string PS in WaitingplayerStateJson)
                {
                    tempPS.Add(JsonUtility.FromJson<PlayerState>(PS));
                }
                gameState.waitingPlayers = tempPS;
                myPlayerID = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID();

                myPlayerState = GetPlayerState("");
                myPlayerData = myPlayerState.playerData;

                myPlayer = GetPlayerManager(myPlayerID);

                SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = gameState.gameController.CurrentAmountType;
                SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = gameState.gameController.CurrentGameMode;
                SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable = gameState.gameController.CurrentGameTable;
                SingletonMonoBehaviour<GameController>.Instance.CurrentGameType = gameState.gameController.CurrentGameType;
                SingletonMonoBehaviour<GameController>.Instance._GameModeModel = gameState.gameController._GameModeModel;
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = gameState.gameController.CurrentGamePlayerCount;



            }

        }

        /// <summary>
        /// Builds parallel id and name arrays sized to the seated players. The local player goes
        /// first when seated, then the others in seat order, and the arrays are passed to the
        /// discard display.
        /// </summary>
        public void RefreshDiscardCards()
        {
            string[] pId = new string[gameState.players.Count];
            string[] pName = new string[gameState.players.Count];

            int count = 0;

            if (gameState.players.Exists(x => x.playerData.playerID == SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID()))
            {
                PlayerState myState = GetPlayerState(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID());
                pId[count] = myState.playerData.playerID;
                pName[count] = myState.playerData.playerName;
                count++;


            }

            foreach (var currentPlayer in gameState.players)
            {
                if(currentPlayer.playerData.playerID == SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID())
                {
                    continue;
                }
                pId[count] = currentPlayer.playerData.playerID;
                pName[count] = currentPlayer.playerData.playerName;
                count++;
            }

            GameHUD.instance.discarddata.SetGameData(pId,pName);
        }
        #endregion

        #region Gameplay Logic

        /// <summary>
        /// Stops coroutines on the HUD and on every player UI slot as well as on this object.
        /// </summary>
        public void StopAllCoroutineInGame()
        {
            Debug.Log("<color=aqua>  StopAllCoroutineInGame  </color>");
            // On a host this object also runs the server loop, whose coroutines must go on.
            if (!isServer)
            {
                StopAllCoroutines();
            }
            GameHUD.instance.StopAllCoroutines();
            foreach (var ui in GameHUD.instance.playerUIDetails)
            {
                ui.StopAllCoroutines();
            }
        }


        /// <summary>
        /// True when every player who has not dropped is in the declare-result state or the drop
        /// state; an empty player list also gives true.
        /// </summary>
        public bool CheckDeclareEnd()
        {
            foreach (var player in gameState.players)
            {
                if (!player.hasDrop)
                {
                    if (player.currentState != PlayerState.STATE_DECLARE_RESULT && player.currentState != PlayerController.STATE_DROP)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        #region Check_Join_status
        /// <summary>
        /// Resets the table for a join or rejoin. StopAllCoroutineInGame must run before
        /// UpdateGameState, because UpdateGameState starts RefreshGame and stopping afterwards
        /// would cancel it. IsFirstUpdate is set before the update so the hand is redrawn once.
        /// </summary>
        public void CheckJoinStatus()
        {
            GameHUD.instance.scorePannel.SetActive(false);
            GameHUD.instance.setTableNotification("", 3f);
            Debug.ClearDeveloperConsole();
            CheckForDeclare = null;
            isWinnerDisplayed = false;
            InitData();
            SingletonMonoBehaviour<UIController>.Instance.reconnectionPanel.HideMe();
            SingletonMonoBehaviour<UIController>.Instance.loading.ShowMe();
            IsFirstUpdate = true;
            GameHUD.instance.ClearAllUI();
            StopAllCoroutineInGame();

            UpdateGameState();

            // Outside a running, resulting or ending round there is no hand to keep, so the rejoin
            // popup is hidden and the hand cards are removed.
            if (gameState.currentState != GameState.GAME_END_REASON && gameState.currentState != GameState.GAME_ROUND_RUN && gameState.currentState != GameState.GAME_ROUND_RESULT)
            {
                GameHUD.instance.rejoinPopup.HideRejoinPannel();
                SingletonMonoBehaviour<HandCardManager>.Instance.RemoveHandCards();
            }



            if (gameState.currentState == GameState.GAME_ROUND_RUN || gameState.currentState == GameState.GAME_ROUND_RESULT)
            {
                GameHUD.instance.ShowGameHudOnStart();
                RefreshDiscardCards();
                // The drop button shows 40 times the boot amount once the current turn holder's
                // turnCount is above 1, otherwise 20 times. Example: boot 10 shows 200 on the
                // first turn and 400 afterwards.
                GameHUD.instance.SetDropValueOnBtnTxt((gameState.players[GetCurrentPlayingPlayerIndex()].turnCount > 1 ? 40 : 20) * SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount);
            }

            if(gameState.currentState == GameState.GAME_ROUND_RUN)
            {
                // isChall is false only during a running round when it is the local player's turn
                // and a card has already been taken this turn.
                if(myPlayerState.isMyTurn && gameState.isTakeCard)
                {
                    isChall=false;
                }
                else
                {
                    isChall=true;
                }
            }
            else
            {
                isChall=true;
            }

            refreshGameTime = NetworkTime.time;
            NewDeck();
            refreshTime = NetworkTime.time;

            // Player managers are linked to UI slots only after the state and deck are rebuilt,
            // and only then is game logic allowed to run.
            LinkPlayerManagerToUI(true);
            CheckForDeclare = null;

            isReadyToRunGameLogic = true;

            SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
        }
    
        #endregion

        #region RefreshGameState

        /// <summary>
        /// One step of the client refresh loop. It waits five seconds and stops if no longer in a
        /// game. On a poor network it shows a warning, or once pingTryCount passes 3 an Exit or
        /// Reconnect choice where Reconnect shuts the client down. It then calls UpdateGameState,
        /// which schedules the next step.
        /// </summary>
        IEnumerator RefreshGame()
        {
            yield return new WaitForSeconds(5);
            if (!SingletonMonoBehaviour<GameController>.Instance.isInGame)
            {
                yield break;
            }
            if (!IsGoodNetwork())
            {
                if (pingTryCount > 3)
                {
                    SingletonMonoBehaviour<GameController>.Instance.confirmWindow.ShowMessageWithAction("Your internet connection is too poor.", () =>
                     {
                         Exit();
                     }, () =>
                     {
                         NetworkClient.Shutdown();
                     }, "ALERT", "", "Exit", "Reconnect");
                }
                else
                {
                    SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Check your internet connection. Your internet connection is too poor.", "ALERT", "#FFFFFF");
                }
            }
            UpdateGameState();
            yield break;
        }
        #endregion

        #region Networks
        

        #region Game_Utils

        /// <summary>
        /// Always clears the hand and leaves the in-game flag. With no room name, or when the state
        /// found for the local id carries another id, it goes straight to the main menu with a
        /// fresh GameState; otherwise it asks the server to disconnect this player.
        /// </summary>
        public void Exit(bool isforce = true)
        {
            SingletonMonoBehaviour<HandCardManager>.Instance.RemoveHandCards();
            SingletonMonoBehaviour<GameController>.Instance.isInGame = false;
            if (roomInfo.roomName == null)
            {
                SingletonMonoBehaviour<UIController>.Instance.ShowMainMenu();
                gameState = new GameState();
                return;
            }
            if (GetPlayerState(myPlayerID).playerData.playerID != myPlayerID)
            {
                SingletonMonoBehaviour<UIController>.Instance.ShowMainMenu();
                gameState = new GameState();
                return;
            }

            OnExitLeaveRoomToMenu(isforce);
        }

        /// <summary>
        /// Counts seated players who have not dropped; waiting players are not included.
        /// </summary>
        public int GetActivePlayerCount()
        {
            int activeCount = 0;
            foreach (var player in gameState.players)
            {
                if (!player.hasDrop)
                {
                    activeCount++;
                }
            }

            return activeCount;
        }

        /// <summary>
        /// Same as GetActivePlayerCount but counts only non-bot players.
        /// </summary>
        public int GetActiveRealPlayerCount()
        {
            int activeCount = 0;
            foreach (var player in gameState.players)
            {
                if (!player.hasDrop && !player.playerData.isBot)
                {
                    activeCount++;
                }
            }

            return activeCount;
        }

        /// <summary>
        /// Returns the last seated player who has not dropped, or players[0] when all have dropped;
        /// it needs at least one seated player.
        /// </summary>
        public PlayerState GetActivePlayerState()
        {
            PlayerState winner = gameState.players[0];
            foreach (var player in gameState.players)
            {
                if (!player.hasDrop)
                {
                    winner = player;
                }
            }
            return winner;
        }

        #endregion

        #region GameLogic

        /// <summary>
        /// Polls once a second until seven seconds after gameStartTime, then starts the round and
        /// hands out the first turn.
        /// </summary>
        public IEnumerator SufflingCardsServer()
        {
            while (gameState.gameStartTime + 7 > NetworkTime.time)
            {
                yield return new WaitForSeconds(1f);
            }
            gameState.currentState = GameState.GAME_ROUND_RUN;
            NextPlayerTurn();
        }

        public void SufflingCardsClient()
        {

        }

        public void NextPlayerTurn(int delay = 0, bool updatestate = true)
        {

            delay = 0;

            if (gameState.hasBot)
            {
                isBotDiscard = false;
            }

            // When only one player is left in a running round, that player is set to
            // declare-result, the game moves to its end state and the clock restarts. No turn is
            // handed out.
            if (GetActivePlayerCount() == 1)
            {
                if (gameState.currentState == GameState.GAME_ROUND_RUN)
                {

                    gameState.gameStartTime = NetworkTime.time;
                    GetActivePlayerState().currentState = PlayerState.STATE_DECLARE_RESULT;
                    gameState.currentState = GameState.GAME_END_REASON;
                    if (updatestate)
                    {
                        UpdateGameStateToServer();
                    }
                    return;
                }
            }

            // An empty deck ends the round as card-finished and moves open cards back into the
            // deck until one remains.
            if (gameState.currentDeck.Count == 0)
            {
                StopCoroutine(playerTurnTimerRoutine);
                gameState.currentState = GameState.GAME_ROUND_CARD_FINISHED;

                gameState.gameStartTime = NetworkTime.time;

                int count = 0;
                while (gameState.opencard.Count > 1)
                {
                    count++;
                    // The integer Range excludes its upper bound, so the last card is never picked
                    // and stays as the open card. Example: with 5 open cards the index is drawn
                    // from 0 to 2; with 2 cards Range(0,0) gives 0.
                    int rnd = Random.Range(0, gameState.opencard.Count - 2);
                    // A JSON round trip gives the deck its own CardData object rather than the one
                    // just removed.
                    CardData card = JsonUtility.FromJson<CardData>(JsonUtility.ToJson(gameState.opencard[rnd]));
                    gameState.opencard.RemoveAt(rnd);
                    gameState.currentDeck.Add(card);

                    if (count > 10)
                    {
                        count = 0;
                        Debug.Log("Struck in loop Next Player Turn " + roomInfo.roomName);
                    }
                }

                if (updatestate)
                {
                    UpdateGameStateToServer();
                }

                return;
            }

            // Turns are handed out only while a round is running.
            if (GetCurrentGameState() != GameState.GAME_ROUND_RUN)
            {
                return;
            }

            int currentPlayerIndex = GetCurrentPlayingPlayerIndex();

            // NextPlayerIndex first clears the current holder's turn, then the chosen player is
            // given the turn.
            gameState.players[NextPlayerIndex(currentPlayerIndex)].SetMyTurn(true, delay);
            if (playerTurnTimerRoutine != null)
                StopCoroutine(playerTurnTimerRoutine);
            playerTurnTimerRoutine = StartCoroutine(StartPlayerTimer(GetCurrentPlayingPlayerID()));

            // A new turn starts with no card taken yet.
            gameState.isTakeCard = false;


            if (updatestate)
            {
                UpdateGameStateToServer();
            }
        }

        /// <summary>
        /// Walks forward from the current seat, wrapping to 0 and bumping currentRound on each
        /// wrap, until it finds a player who is playing and has not dropped. isCheck only skips
        /// clearing the current turn; the round count still advances on a wrap. Example: 4 players,
        /// current 3, player 0 dropped: wrap to 0 (round +1), skip it, return 1.
        /// </summary>
        public int NextPlayerIndex(int currentPlayerIndex, bool isCheck = false)
        {
            int nextPlayerIndex = currentPlayerIndex;
            if (!isCheck)
            {
                gameState.players[currentPlayerIndex].SetMyTurn(false, 0);
            }

            bool found = false;
            int count = 0;
            while (!found)
            {
                if (nextPlayerIndex + 1 == gameState.players.Count)
                {
                    nextPlayerIndex = 0;
                    gameState.currentRound++;
                }
                else
                {
                    nextPlayerIndex++;
                }

                if (gameState.players[nextPlayerIndex].currentState == PlayerState.STATE_PLAYING && !gameState.players[nextPlayerIndex].hasDrop)
                {
                    found = true;
                }
                count++;
                if (count > 10)
                {

                    Debug.Log("Next Player Index Not Fount Struck in loop " + roomInfo.roomName);
                }
            }

            return nextPlayerIndex;
        }


        #endregion

        #region Leave_Game
        /// <summary>
        /// Forwards to RemoveMeFromGame.
        /// </summary>
        private async void OnExitLeaveRoomToMenu(bool isforce = true)
        {
            RemoveMeFromGame(isforce);
        }

        public void RemoveMeFromGame(bool isforce = true)
        {
            // The removal is requested from the server through the local PlayerManager's command.
            myPlayer.CmdDisconnectGame();
        }
       
        #endregion


        #region Rejoin_Logic

        /// <summary>
        /// Marks the match as a rejoin, clears the player's disconnect state and pushes the updated
        /// state.
        /// </summary>
        public void RejoinGame(string playerID)
        {
            isRejoin = true;
            SetPlayerReconnected(playerID);
            UpdateGameStateToServer();
        }



        /// <summary>
        /// Takes the player off the removal list and sets disconnectTime to -1, which the player
        /// counts treat as connected.
        /// </summary>
        public void SetPlayerReconnected(string playerID)
        {
            gameState.RemovePlayerFromRemoveList(playerID);
            GetPlayerState(playerID).disconnectTime = -1;
        }
        #endregion

        #region UpdateGameState

        public void UpdateGameStateToServer()
        {
            // Pure clients only read synced state and never publish it.
            if (networkMatch.isClientOnly)
            {
                return;
            }

            
            lock (gameState)
            {
                Debug.Log("Gamestate Updated");
                int changeCount = 0;
                
                // Each room player's manager first receives its current state from either list
                // before the JSON lists are diffed.
                foreach (var player in roomInfo.players)
                {
                    var playerManager = player.GetPlayerManager();
                    if (playerManager != null)
                    {
                        if (gameState.players.Exists(x => x.playerData.playerID == playerManager.playerID))
                        {
                            playerManager.SetPlayerState(GetPlayerState(playerManager.playerID));
                        }
                        else if (gameState.waitingPlayers.Exists(x => x.playerData.playerID == playerManager.playerID))
                        {
                            playerManager.SetPlayerState(GetPlayerState(playerManager.playerID));
                        }
                    }
                }

                // The stored list is reparsed only for its length. Matching positions are replaced
                // when their JSON differs, new ones are appended, and surplus ones are trimmed by
                // the while loop. Example: 3 stored and 2 seated compares two and removes one.
                tempPS.Clear();
                foreach (string PS in playerStateJson)
                {
                    tempPS.Add(JsonUtility.FromJson<PlayerState>(PS));
                }

                int count = 0;
                foreach (var player in gameState.players)
                {
                    if (tempPS.Count > count)
                    {
                        if (playerStateJson[count] != JsonUtility.ToJson(player))
                        {
                            changeCount++;
                            playerStateJson[count] = JsonUtility.ToJson(player);
                        }
                    }
                    else
                    {
                        changeCount++;
                        playerStateJson.Add(JsonUtility.ToJson(player));
                    }
                    count++;
                }

                while (playerStateJson.Count > count)
                {
                    changeCount++;
                    playerStateJson.RemoveAt(count);
                }

                tempPS.Clear();
                foreach (string PS in WaitingplayerStateJson)
                {
                    tempPS.Add(JsonUtility.FromJson<PlayerState>(PS));
                }

                count = 0;
                foreach (var player in gameState.waitingPlayers)
                {
                    if (tempPS.Count > count)
                    {
                        if (WaitingplayerStateJson[count] != JsonUtility.ToJson(player))
                        {
                            changeCount++;
                            WaitingplayerStateJson[count] = JsonUtility.ToJson(player);
                        }
                    }
                    else
                    {
                        changeCount++;
                        WaitingplayerStateJson.Add(JsonUtility.ToJson(player));
                    }
                    count++;
                }

                LoggerUtils.LogError("Waiting Player count" + WaitingplayerStateJson.Count);
                while (WaitingplayerStateJson.Count > count)
                {
                    changeCount++;
                    WaitingplayerStateJson.RemoveAt(count);
                }

                if (resultScreenJson != JsonUtility.ToJson(gameState.resultScreen))
                {
                    changeCount++;
                    NetworkresultScreenJson = JsonUtility.ToJson(gameState.resultScreen);
                }

                // A deep copy through JSON, so clearing its lists below leaves the live gameState
                // intact.
                tempGameState = JsonUtility.FromJson<GameState>(JsonUtility.ToJson(gameState));

                tempGameState.players.Clear();
                tempGameState.waitingPlayers.Clear();
                tempGameState.tossDeck.Clear();
                tempGameState.resultScreen = null;

                // JsonUtility needs an object at the root, so each deck is wrapped in the reused
                // cardDetailsClass before it is serialized.
                cardDetailsClass.Deck = tempGameState.currentDeck;
                NetworkcurrentDeckJson = JsonUtility.ToJson(cardDetailsClass);

                cardDetailsClass.Deck = tempGameState.opencard;
                NetworkopenDeckJson = JsonUtility.ToJson(cardDetailsClass);

                tempGameState.currentDeck.Clear();
                tempGameState.opencard.Clear();

                // Both decks are cleared from the copy before it is serialized, so deck changes
                // alone do not change gameStateJson.
                string gameStateTemp = JsonUtility.ToJson(tempGameState);
                if (gameStateJson != gameStateTemp)
                {
                    NetworkgameStateJson = gameStateTemp;
                    changeCount++;
                }


                

                // Only a real change publishes to the room, updates clients, clears finished
                // events, checks for pending actions and restarts the 15-second server refresh.
                if (changeCount != 0)
                {

                    roomInfo.SetGameState(gameState);
                    UpdateClientGameState();

                    RemoveCompletedEvents();
                    CheckActionRequired();

                    if (refreshGameServer != null)
                    {
                        StopCoroutine(refreshGameServer);
                    }
                    refreshGameServer = StartCoroutine(RefreshServer());

                }
            }
        }

        /// <summary>
        /// Runs RefreshGameServer 15 seconds after the last published change unless a newer change
        /// restarts it.
        /// </summary>
        IEnumerator RefreshServer()
        {
            yield return new WaitForSeconds(15f);
            RefreshGameServer();
            yield break;
        }

        void RefreshGameServer()
        {
            // At game start it also checks for inactive players to kick.
            if (gameState.currentState == GameState.GAME_START)
            {
                StartCoroutine(CheckForKickInactivePlayer());
            }

            // When the room still lists players but the state has none, each room player is
            // disconnected through MirrorManager, always reading index 0 for the number of times
            // counted at the start, and any manager object found is removed as a bot.
            if (gameState.players.Count == 0 && gameState.waitingPlayers.Count == 0 && roomInfo.players.Count != 0)
            {
                int count = roomInfo.players.Count;
                for (int i = 0; i < count; i++)
                {
                    LoggerUtils.Log("force remove players :: roomname" + roomInfo.roomName, LogLevel.Verbose);
                    LoggerUtils.Log("force remove players :: waiting player" + gameState.waitingPlayers.Count, LogLevel.Verbose);
                    LoggerUtils.Log("force remove players :: room players" + roomInfo.players.Count, LogLevel.Verbose);

                    GameObject botPlayer = null;
                    if (roomInfo.players[0].GetPlayerManager() != null)
                    {
                        botPlayer = roomInfo.players[0].GetPlayerManager().gameObject;
                    }
                    MirrorManager.instance.PlayerDisconnected(roomInfo.players[0].playerID, roomInfo.roomName);
                    if (botPlayer != null)
                    {
                        MirrorManager.instance.RemoveBot(botPlayer);

                    }
                }
            }

            CheckActionRequired();
        }

        

        /// <summary>
        /// Looks the local player up among seated players, then waiting players. If the player is
        /// in neither list, the local manager's wait coroutine is started unless one is already
        /// running.
        /// </summary>
        public void RefreshMyPlayerState()
        {
            if (gameState.players.Exists(x => string.Equals(x.playerData.playerID, myPlayerID)))
            {
                myPlayerState = gameState.players.Find(x => string.Equals(x.playerData.playerID, myPlayerData.playerID));
                return;
            }
            else if (gameState.waitingPlayers.Exists(x => string.Equals(x.playerData.playerID, myPlayerID)))
            {
                myPlayerState = gameState.waitingPlayers.Find(x => string.Equals(x.playerData.playerID, myPlayerData.playerID));
                return;
            }


            if (myPlayer && myPlayer.WaitForPlayerInGameStateCoroutine == null)
            {
                myPlayer.WaitForPlayerInGameStateCoroutine = StartCoroutine(myPlayer.WaitForPlayerInGameState());
            }


        }
        #endregion

        #region Server_Requests

        /// <summary>
        /// Events are dropped while the match has no players; otherwise they are queued and pending
        /// actions are checked at once.
        /// </summary>
        public void AddServerEvent(SWEvent newEvent)
        {
            if (gameState.players.Count + gameState.waitingPlayers.Count == 0)
            {
                return;
            }

            requestList.Add(newEvent);
            CheckActionRequired();
        }

        public void RemoveServerEvent(string eventID)
        {
            // Removes every queued event with this id, so duplicates go together.
            requestList.RemoveAll(x => x.GetEventID() == eventID);
        }

        /// <summary>
        /// Runs after each published change: ids marked completed are taken out of the queue and
        /// the completed list is emptied.
        /// </summary>
        private void RemoveCompletedEvents()
        {
            foreach (var eventID in completedRequests)
            {
                RemoveServerEvent(eventID);
            }
            completedRequests.Clear();
        }

        /// <summary>
        /// Lowest seat from 0 to 5 not held by a seated or waiting player. Example: used {0,1,3}
        /// gives 2; -1 when all six are taken.
        /// </summary>
        public int getUiIndex()
        {
            List<int> usedIndexes = new List<int>();
            foreach (var player in gameState.players)
            {
                usedIndexes.Add(player.myIndex);
            }
            foreach (var player in gameState.waitingPlayers)
            {
                usedIndexes.Add(player.myIndex);
            }
            for (int i = 0; i < 6; i++)
            {
                if (!usedIndexes.Contains(i))
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion

        #region GameSetup

        public bool isSufflingCards;
        public bool isRejoin;
        public double lastDealingTime;
        Sequence mCutKJokerAnim;


        /// <summary>
        /// InitData sets this back to null so a new dealing run can start after a join.
        /// </summary>
        public Coroutine DealingCardsCoroutine = null;

        string winnerID;

        public CardData discardbot;
        public CardData tempdiscardbot;


        #endregion

        #endregion
    }
}
