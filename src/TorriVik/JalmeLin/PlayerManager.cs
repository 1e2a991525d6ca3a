/*
 * Networked per-player object that carries a card-table player through matchmaking and play over
 * Mirror. Public client methods send Commands, and the server either asks MirrorManager to search,
 * host, join or switch rooms or queues game actions on the room's GameManager. TargetRpc or
 * ClientRpc calls then carry results and animations back to clients. After a successful join
 * reply, WaitAndCheckJoinStatus pushes player data, registers with GameManager and calls
 * CheckJoinStatus, then WaitForPlayerInGameState ends in InitPlayerManager, which binds a
 * PlayerUI. State is shared through the GameManager and GameController singletons and the static
 * localPlayer.
 */
using UnityEngine;
using Mirror;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace TorriVik.JalmeLin
{
    /// <summary>
    /// Instance fields hold one player's data, its UI binding and its room's GameManager. The same
    /// class runs both the server-side Command bodies and the client-side RPC bodies, so which
    /// fields hold meaningful values depends on which side is executing.
    /// </summary>
    public class PlayerManager : NetworkBehaviour
    {
        /// <summary>
        /// Points at the instance whose player is the signed-in user; OnStartClient,
        /// OnStartLocalPlayer and UpdatePlayerState assign it.
        /// </summary>
        public static PlayerManager localPlayer;
        /// <summary>
        /// Its matchId is what the server changes to tie this object to a room; every matchmaking
        /// command sets it from the room name through ToGuid.
        /// </summary>
        public NetworkMatch networkMatch;
        public PlayerData myPlayerData;
        /// <summary>
        /// Round state for this player; InitializePlayerData and the update methods replace it and
        /// point myPlayerData at its playerData.
        /// </summary>
        public PlayerState myPlayerState = new PlayerState();

        /// <summary>
        /// SyncVars, so the server's values reach clients. playerID is written by UpdatePlayerData
        /// and InitializePlayerData, and roomName by the matchmaking commands, which also pass it
        /// as an out argument to MirrorManager.
        /// </summary>
        [SyncVar]
        public string playerID;
        [SyncVar]
        public string roomName;
        [SyncVar]
        public int playerIndex;
        [SyncVar]
        public bool isBot;
        /// <summary>
        /// Because this field is declared in this class, every isLocalPlayer read here uses it
        /// instead of Mirror's own property. UpdatePlayerState sets it true when the state's player
        /// ID matches the signed-in user, and WaitAndCheckJoinStatus sets it true for this client's
        /// own join.
        /// </summary>
        public bool isLocalPlayer;

        // Setters of the synced fields, as Mirror's weaver generates them (these fields name no hook).
        public string NetworkplayerID { get { return playerID; } set { playerID = value; } }
        public string NetworkroomName { get { return roomName; } set { roomName = value; } }
        public bool NetworkisBot { get { return isBot; } set { isBot = value; } }

        private bool hasRandomUI;
        public PlayerUI myUI;
        public NetworkIdentity gameManagerNetID;
        /// <summary>
        /// The room's GameManager. On the server it is taken from gameManagerNetID after a
        /// successful matchmaking call; on clients WaitAndCheckJoinStatus copies
        /// GameManager.instance into it. Most commands dereference it without a null check, so they
        /// need a room to have been joined first.
        /// </summary>
        public GameManager gameManager;

        /// <summary>
        /// Caches NetworkMatch before any matchmaking command writes its matchId. A bot starts
        /// InitPlayerManager right away, and that coroutine then waits for playerID to arrive.
        /// </summary>
        private void Awake()
        {
            networkMatch = GetComponent<NetworkMatch>();

            if (isBot == true)
            {
                InitilizeBot();
            }
        }

        public PlayerState GetPlayerState()
        {
            return myPlayerState;
        }

        /// <summary>
        /// Only a pure client, not the host, registers the object this way, once both its data and
        /// the manager exist.
        /// </summary>
        private void OnEnable()
        {
            if (isClientOnly)
            {
                StartCoroutine(AddPlayerManager());
            }
        }

        /// <summary>
        /// Polls twice a second with no time limit: first until myPlayerData has an ID, then until
        /// the GameManager singleton exists.
        /// </summary>
        IEnumerator AddPlayerManager()
        {

            while (string.IsNullOrEmpty(myPlayerData.playerID))
            {
                yield return new WaitForSeconds(0.5f);
            }
            while (GameManager.instance == null)
            {
                yield return new WaitForSeconds(0.5f);
            }
            GameManager.instance.AddPlayerManager(this);
            GameManager.instance.LinkPlayerManagerToUI();
        }

        /// <summary>
        /// Unlike UpdatePlayerState, this only replaces the cached data and state; it touches
        /// neither the UI nor the local-player flags.
        /// </summary>
        public void SetPlayerState(PlayerState ps)
        {
            myPlayerData = ps.playerData;
            myPlayerState = ps;
        }

        public string GetPlayerID()
        {
            return playerID;
        }

        /// <summary>
        /// Marked [Client], so Mirror skips the body with a warning when it is called where no
        /// client is active.
        /// </summary>
        [Client]
        private void InitilizeBot()
        {
            StartCoroutine(InitPlayerManager());
        }

        /// <summary>
        /// Binds this manager to a PlayerUI and applies GameManager's state for its player. It
        /// waits in three stages, each polling every 0.5 s with no limit: for the playerID SyncVar
        /// to be non-empty, for GameManager to know this player, and for GameManager to know the
        /// signed-in user. With reset true, the UI slot is chosen again even if one is already
        /// bound.
        /// </summary>
        public IEnumerator InitPlayerManager(bool reset = false)
        {
            if (isLocalPlayer)
                UIController.Instance.HideLoading();

            while (string.IsNullOrEmpty(playerID))
            {
                yield return new WaitForSeconds(0.5f);

            }


            while (GameManager.instance.FindPlayerInGame(playerID) == false)
            {
                yield return new WaitForSeconds(0.5f);

            }
            while (GameManager.instance.FindPlayerInGame(GameController.Instance.CurrentPlayerData.GetPlayfabID()) == false)
            {
                yield return new WaitForSeconds(0.5f);

            }

            var ps = GameManager.instance.GetPlayerState(playerID);



            // A new slot is chosen only when none is bound, the bound one is marked random, or a
            // reset was asked for. Otherwise the existing myUI is kept and only refreshed by
            // UpdatePlayerState below.
            if ((hasRandomUI || myUI == null) || reset)
            {
                if (hasRandomUI)
                {
                    myUI.ClearUI();
                    hasRandomUI = false;
                }
                // An empty player ID skips binding; UpdatePlayerState below also returns early for
                // such a state.
                if (ps.playerData.playerID != "")
                {
                    var ui = GameManager.instance.GetUI(this.playerID);
                    // GetUI's slot is swapped for GetAvailableUI's only when all three hold: the
                    // slot reports IsFull, this player is in the waiting list, and the slot
                    // belongs to a different player ID. A waiting player whose returned slot is
                    // held by someone else therefore gets a free slot.
                    if (ui.IsFull() && GameManager.instance.gameState.waitingPlayers.Exists(x => x.playerData.playerID == this.playerID) && ui.playerID != playerID)
                    {
                        ui = GameManager.instance.GetAvailableUI();
                    }
                    myUI = ui;
                    GameManager.instance.UpdateGameState();
                }
            }

            UpdatePlayerState(ps);
        }

        /// <summary>
        /// Sent only to this object's owner, and acted on only when this object is the signed-in
        /// user's own player.
        /// </summary>
        [TargetRpc]
        public void RemoveExtraCards()
        {
            if (this.playerID == GameController.Instance.CurrentPlayerData.GetPlayfabID())
                StartCoroutine(GameManager.instance.RemoveUnwantedCards());
        }

        /// <summary>
        /// Applies a state from GameManager. A state with an empty player ID is ignored. Otherwise
        /// the state is cached and shown on the bound UI, with an error logged if none is bound,
        /// and its ID decides whether this is the signed-in user's player, which also updates the
        /// static localPlayer.
        /// </summary>
        public void UpdatePlayerState(PlayerState ps)
        {
            if (ps.playerData.playerID == "")
                return;

            myPlayerState = ps;
            myPlayerData = ps.playerData;

            if (myUI != null)
            {
                myUI.UpdateStatus(ps);
            }
            else
            {
                LoggerUtils.LogError("ui missing");
            }

            if (myPlayerState.playerData.playerID == GameController.Instance.CurrentPlayerData.GetPlayfabID())
            {
                localPlayer = this;
                isLocalPlayer = true;
            }
            else
            {
                isLocalPlayer = false;
            }

        }

        /// <summary>
        /// Runs on the server with the owning client's JSON data. Writing playerID here updates the
        /// SyncVar that other clients and InitPlayerManager wait on. iscash makes gold, rather than
        /// silver, the money balance.
        /// </summary>
        [Command]
        public void UpdatePlayerData(string playerDataRaw, bool iscash)
        {
            InitializePlayerData(playerDataRaw, iscash);
            // Order: InitializePlayerData builds a fresh state, ResetState runs on it,
            // disconnectTime is then set to -1, and myPlayerData is re-read from the state so both
            // fields agree.
            myPlayerState.ResetState(true);
            myPlayerState.disconnectTime = -1;
            myPlayerData = myPlayerState.playerData;
            playerID = myPlayerData.playerID;
        }

        /// <summary>
        /// Same steps as UpdatePlayerData, but run locally, so the calling client has its own data
        /// at once instead of waiting for the server and the SyncVar round trip.
        /// </summary>
        public void UpdatePlayerDataClient(string playerDataRaw, bool iscash)
        {
            InitializePlayerData(playerDataRaw, iscash);
            myPlayerState.ResetState(true);
            myPlayerState.disconnectTime = -1;
            myPlayerData = myPlayerState.playerData;
            playerID = myPlayerData.playerID;
        }

        public void GetPreviousMatchDetails()
        {
            LoggerUtils.Log("run 0", LogLevel.Verbose);
        }

        [Command]
        public void Cmd_GetMatchList()
        {
        }
        /// <summary>
        /// Replaces the client's room list with one parsed entry per JSON string received; an empty
        /// list leaves it empty.
        /// </summary>
        [TargetRpc]
        public void Target_Rpc_MatchList(List<string> room)
        {
            GameController.Instance.mirrorRoomGameDatas.Clear();
            foreach (var t in room)
            {
                GameController.Instance.mirrorRoomGameDatas.Add(JsonUtility.FromJson<MirrorRoomGameData>(t));
                LoggerUtils.Log(t, LogLevel.Verbose);
                LoggerUtils.Log("run .01", LogLevel.Verbose);
            }
            LoggerUtils.Log("run 1", LogLevel.Verbose);
        }

        void OnPlayerStateChanged(PlayerState ps)
        {
            myPlayerState = ps;
            if (myPlayerState.playerData.playerID == GameController.Instance.CurrentPlayerData.GetPlayfabID())
            {
                localPlayer = this;
                isLocalPlayer = true;
            }
            else
            {
                isLocalPlayer = false;
            }
        }

        /// <summary>
        /// An object not flagged local starts WaitAndCheckJoinStatus without isMine. It then
        /// registers with GameManager and watches the game state, but it never pushes player data
        /// or runs CheckJoinStatus.
        /// </summary>
        public override void OnStartClient()
        {
            LoggerUtils.LogError("OnStartClient: " + myPlayerData.playerID + " : " + playerID + " : " + GameController.Instance.CurrentPlayerData.GetPlayfabID());

            if (isLocalPlayer)
            {
                localPlayer = this;
            }
            else
            {
                StartCoroutine(WaitAndCheckJoinStatus());
            }
        }

        public override void OnStartLocalPlayer()
        {
            localPlayer = this;
        }

        /// <summary>
        /// On a pure client, the loading overlay is hidden when the stopping object is the
        /// signed-in user's own player or has no ID yet. Every client then detaches the object from
        /// its GameManager.
        /// </summary>
        public override void OnStopClient()
        {
            LoggerUtils.Log("Client Stopped: " + playerID, LogLevel.Verbose);
            if (isClientOnly)
            {
                if (playerID == GameController.Instance.CurrentPlayerData.GetPlayfabID() || string.IsNullOrWhiteSpace(playerID))
                    UIController.Instance.HideLoading();
            }
            ClientDisconnect();
        }

        bool isDuplicate = false;

        /// <summary>
        /// Server-side teardown: detaches from the room's manager, reports the player as
        /// disconnected unless isDuplicate is set, then ServerDisconnect tells clients and clears
        /// the room binding.
        /// </summary>
        public override void OnStopServer()
        {
            LoggerUtils.LogError($"{isDuplicate}");
            if (gameManager == null)
            {
                LoggerUtils.LogError("gm null " + playerID);
            }
            else
            {
                gameManager.RemovePlayerManager(this);

            }

            if (gameManager && !isDuplicate)
            {
                gameManager.SetDisconnectedPlayer(playerID);
            }
            LoggerUtils.Log("Client Stopped on Server", LogLevel.Verbose);
            ServerDisconnect();
        }

        #region GAME_MANAGMENT

        #region SEARCH_PREVIOUS

        /// <summary>
        /// Asks the server whether the signed-in user has a game to return to. The reply arrives as
        /// TargetSearchGame on success or as ForceSearchGameFailed otherwise.
        /// </summary>
        public void SearchPreviousGame()
        {
            LoggerUtils.LogError("search previous game");
            CmdSearchPreviousGame(GameController.Instance.CurrentPlayerData.GetPlayfabID());
        }

        [Command]
        void CmdSearchPreviousGame(string id)
        {
            string _lobbyName;
            int _gameType;

            // MirrorManager fills roomName and gameManagerNetID through out parameters, along with
            // the game type and lobby name that are echoed back to the client.
            if (MirrorManager.instance.SearchPreviousGame(this.gameObject, id, out _gameType, out _lobbyName, out this.roomName, out this.gameManagerNetID))
            {
                LoggerUtils.Log($"<color=green>Game Found Successfully</color>", LogLevel.Verbose);
                this.networkMatch.matchId = this.roomName.ToGuid();
                this.gameManager = this.gameManagerNetID.GetComponent<GameManager>();
                TargetSearchGame(true, this.roomName, _gameType, _lobbyName);
                return;
            }
            else
            {
                LoggerUtils.LogError($"<color=red>previous game not found</color>");
                ForceSearchGameFailed();
            }
        }

        #endregion

        #region SWITCH_TABLE
        /// <summary>
        /// Client entry point for moving to another table. It shows loading and sets
        /// isTryToSwitchTable, which is cleared on failure in Target_SwitchTable or when
        /// CheckJoinStatus sends a fresh join.
        /// </summary>
        public void SwitchTable()
        {
            UIController.Instance.ShowLoading();
            GameController.Instance.isTryToSwitchTable = true;
            Cmd_SwitchTable();
        }

        /// <summary>
        /// newRoomName is sent in both branches; on failure it holds whatever CheckSwitchGame left
        /// in the out parameter, and the client's failure branch ignores it.
        /// </summary>
        [Command]
        public void Cmd_SwitchTable()
        {
            if (MirrorManager.instance.CheckSwitchGame(playerID, roomName, out string newRoomName))
            {
                Target_SwitchTable(true, newRoomName);
            }
            else
            {
                Target_SwitchTable(false, newRoomName);
            }
        }

        [TargetRpc]
        public void Target_SwitchTable(bool success, string switchRoomName)
        {
            if (success)
            {
                // A successful check leads to a second round trip: ForceJoinGame asks the server
                // to move this player from the synced roomName into the new room.
                ForceJoinGame(roomName, switchRoomName);
            }
            else
            {
                UIController.Instance.HideLoading();
                GameController.Instance.isTryToSwitchTable = false;
                GameController.Instance.alertWindow.ShowMessage("Previous game not found", "ALERT", "#FFFFFF");
            }
        }


        #endregion

        #region FORCE_JOIN
        public void ForceJoinGame(string currentRoom, string switchRoomName)
        {
            Cmd_ForceJoinGame(currentRoom, switchRoomName);
        }

        /// <summary>
        /// Unlike the search path, a successful force join adds this manager to the new room's
        /// GameManager on the server right away, then updates roomName and answers the client.
        /// </summary>
        [Command]
        void Cmd_ForceJoinGame(string currentRoom, string switchRoomName)
        {
            if (MirrorManager.instance.ForceJoinGame(switchRoomName, currentRoom, playerID, this.gameObject, out this.gameManagerNetID))
            {
                this.networkMatch.matchId = switchRoomName.ToGuid();
                this.gameManager = this.gameManagerNetID.GetComponent<GameManager>();
                this.gameManager.AddPlayerManager(this);
                this.roomName = switchRoomName;
                Target_ForceJoinGame(true, switchRoomName);
                return;
            }
            else
            {
                Target_ForceJoinGame(false, switchRoomName);
                return;
            }
        }

        /// <summary>
        /// On success the client copies the new room name locally and into GameController, clears
        /// isForceJoin and starts the join wait as its own player. On failure it only hides loading
        /// and shows an alert.
        /// </summary>
        [TargetRpc]
        void Target_ForceJoinGame(bool success, string switchRoomName)
        {
            if (success)
            {
                GameController.Instance.isForceJoin = false;
                this.roomName = switchRoomName;
                GameController.Instance.currentRoomName = switchRoomName;
                StartCoroutine(WaitAndCheckJoinStatus(true));
                return;
            }
            else
            {
                UIController.Instance.HideLoading();
                GameController.Instance.alertWindow.ShowMessage("Previous game not found", "ALERT", "#FFFFFF");
            }
        }

        #endregion

        #region SEARCH_GAME

        /// <summary>
        /// Used when no previous game exists. It shuts the client down, hides loading, returns to
        /// the main menu if the in-game screen was showing, and stops this object's coroutines.
        /// </summary>
        [TargetRpc]
        void ForceSearchGameFailed()
        {
            Debug.Log("<color=aqua>ForceSearchGameFailed, going back to main menu</color>");
            NetworkClient.Shutdown();
            UIController.Instance.HideLoading();
            if (UIController.Instance.rummyInGame.activeSelf)
            {
                UIController.Instance.rummyInGame.SetActive(false);
                UIController.Instance.mainmenu.ShowMe();
            }

            StopAllCoroutines();
        }

        /// <summary>
        /// Searches for an open room. If the server finds none, TargetSearchGame falls through to
        /// HostGame, except for a private game that is not being created, which gets an alert
        /// instead.
        /// </summary>
        public void SearchGame(int _gameType, string lobbyName)
        {
            LoggerUtils.LogError("host host " + JsonUtility.ToJson(GameController.Instance.GetCurrentGameData()));
            CmdSearchGame(_gameType, lobbyName);
        }

        [Command]
        void CmdSearchGame(int _gameType, string lobbyName)
        {
            if (MirrorManager.instance.SearchGame(this.gameObject, playerID, _gameType, lobbyName, out this.roomName, out this.gameManagerNetID))
            {
                LoggerUtils.Log($"<color=green>Game Found Successfully</color>", LogLevel.Verbose);
                this.networkMatch.matchId = this.roomName.ToGuid();
                this.gameManager = this.gameManagerNetID.GetComponent<GameManager>();
                TargetSearchGame(true, this.roomName, _gameType, lobbyName);
                return;
            }
            else
            {
                LoggerUtils.Log($"<color=red>Game Search Failed</color>", LogLevel.Verbose);
                TargetSearchGame(false, this.roomName, _gameType, lobbyName);
                return;
            }
        }

        /// <summary>
        /// roomName is overwritten locally in both branches; on failure it holds whatever the
        /// server's search left in it.
        /// </summary>
        [TargetRpc]
        void TargetSearchGame(bool success, string _matchID, int _gameType, string lobbyName)
        {
            this.roomName = _matchID;
            if (success)
            {
                LoggerUtils.LogError("TargetSearchGame success");
                GameController.Instance.currentRoomName = _matchID;
                // LastEnteredRoom is stored on each successful search, host or join, and cleared
                // through ClearLastEnteredRoom when the server removes the player.
                PlayerPrefs.SetString("LastEnteredRoom", _matchID);
                StartCoroutine(WaitAndCheckJoinStatus(true));
            }
            else
            {
                LoggerUtils.LogError("TargetSearchGame failed");
                if (GameController.Instance.CurrentGameType == GameType.PRIVATE && !GameController.Instance.IsprivateRoomCreate)
                {
                    GameController.Instance.alertWindow.ShowMessage("Room currently unavailable.", "ALERT", "#FFFFFF");
                }
                else
                {
                    HostGame(_gameType, lobbyName);
                }

            }
        }

        #endregion

        #region HOST_GAME

        /// <summary>
        /// Builds the room ID as "Room_" followed by the current UTC time to the seventh fractional
        /// digit of a second, ending in Z. It is sent together with the current game data
        /// serialized to JSON.
        /// </summary>
        public void HostGame(int _gameType, string lobbyName)
        {
            string _matchID = $"Room_{DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ")}";
            Debug.Log("host game ::::: " + JsonUtility.ToJson(GameController.Instance.GetCurrentGameData()));
            CmdHostGame(_matchID, _gameType, lobbyName, JsonUtility.ToJson(GameController.Instance.GetCurrentGameData()));
        }

        /// <summary>
        /// The JSON game data is parsed twice: once for the CurrentGamePlayerCount passed to
        /// MirrorManager.HostGame, and again for the value stored on the GameManager.
        /// </summary>
        [Command]
        void CmdHostGame(string _matchID, int _gameType, string lobbyName, string gameData)
        {
            // roomName is set before the host attempt and stays set even if hosting fails.
            this.roomName = _matchID;
            LoggerUtils.LogError("cmd host");

            if (MirrorManager.instance.HostGame(_matchID, playerID, _gameType, lobbyName, JsonUtility.FromJson<RummyGameData>(gameData).CurrentGamePlayerCount, this.gameObject, gameData, out this.gameManagerNetID))
            {
                LoggerUtils.Log($"<color=green>Game hosted successfully</color>", LogLevel.Verbose);
                this.networkMatch.matchId = _matchID.ToGuid();
                this.gameManager = this.gameManagerNetID.GetComponent<GameManager>();

                // The parsed game data is stored on the manager and assigned from there to its
                // game state. A new deck is built before InitNewRoundState prepares the round.
                gameManager.gameController = JsonUtility.FromJson<RummyGameData>(gameData);
                gameManager.gameState.gameController = gameManager.gameController;

                gameManager.NewDeck();
                gameManager.gameState.InitNewRoundState();
                TargetHostGame(true, _matchID, _gameType, lobbyName);
                return;
            }
            else
            {
                LoggerUtils.Log($"<color=red>Game hosted failed</color>", LogLevel.Verbose);
                TargetHostGame(false, _matchID, _gameType, lobbyName);
                return;
            }

        }

        /// <summary>
        /// A failed host makes the client call HostGame again. That builds a new timestamped room
        /// ID, so each failure produces a fresh request.
        /// </summary>
        [TargetRpc]
        void TargetHostGame(bool success, string _matchID, int _gameType, string lobbyName)
        {
            if (success)
            {
                this.roomName = _matchID;
                LoggerUtils.Log("MatchID: " + this.roomName + " == " + _matchID, LogLevel.Verbose);
                GameController.Instance.currentRoomName = _matchID;
                PlayerPrefs.SetString("LastEnteredRoom", _matchID);
                StartCoroutine(WaitAndCheckJoinStatus(true));
                return;
            }
            else
            {
                HostGame(_gameType, lobbyName);
            }
        }

        #endregion

        #region JOIN_GAME

        public void JoinGame(string _matchID)
        {
            CmdJoinGame(_matchID);
            LoggerUtils.Log("Join Game", LogLevel.Verbose);
        }

        /// <summary>
        /// roomName is set before the join attempt, so it keeps the requested ID even when the join
        /// fails. On success the server registers this manager with the room's GameManager before
        /// replying.
        /// </summary>
        [Command]
        void CmdJoinGame(string _matchID)
        {
            this.roomName = _matchID;

            if (MirrorManager.instance.JoinGame(_matchID, playerID, this.gameObject, out this.gameManagerNetID))
            {
                this.networkMatch.matchId = _matchID.ToGuid();
                this.gameManager = this.gameManagerNetID.GetComponent<GameManager>();

                gameManager.AddPlayerManager(this);
                TargetJoinGame(true, _matchID);
                return;
            }
            else
            {
                TargetJoinGame(false, _matchID);
            }

        }

        [TargetRpc]
        void TargetJoinGame(bool success, string _matchID)
        {
            if (success)
            {
                this.roomName = _matchID;
                GameController.Instance.currentRoomName = _matchID;
                PlayerPrefs.SetString("LastEnteredRoom", _matchID);
                StartCoroutine(WaitAndCheckJoinStatus(true));
            }
            else
            {
                // A failed join returns to the main menu and disconnects the client.
                UIController.Instance.ShowMainMenu();
                NetworkClient.Disconnect();
            }
        }

        #endregion

        #region DISCONNECT_CLIENT

        /// <summary>
        /// Server handles a voluntary leave in this order: RemovePlayerFromGame notifies clients,
        /// clears the room and drops the player from the manager, and only then does the owner get
        /// TargetRPCRemovePlayerManager.
        /// </summary>
        [Command]
        public void CmdDisconnectGame()
        {
            RemovePlayerFromGame();
            TargetRPCRemovePlayerManager();
        }

        /// <summary>
        /// Remove player from game manager internal list
        /// </summary>
        public void RemovePlayerFromGame()
        {
            // ServerDisconnect runs first and stops this object's coroutines. Removal from the
            // manager's list and from the game then follows with playerID, which ServerDisconnect
            // leaves intact.
            ServerDisconnect();
            gameManager.RemovePlayerManager(this);
            gameManager.RemoveFromGame(playerID, true);
        }

        /// <summary>
        /// Owner-side cleanup: clears in-game flags, shows the main menu and forgets the last room,
        /// then disconnects. Coroutines are stopped before the client is finally shut down.
        /// </summary>
        [TargetRpc]
        public void TargetRPCRemovePlayerManager()
        {
            gameManager.RemovePlayerManager(this);
            LoggerUtils.Log("Destroyed PUN:" + playerID, LogLevel.Verbose);
            GameController.Instance.isInGame = false;
            GameManager.instance.isPlayerstateInitialized = false;
            UIController.Instance.ShowMainMenu();
            CommonFunctions.Instance.ClearLastEnteredRoom();
            NetworkClient.Disconnect();
            StopAllCoroutines();
            NetworkClient.Shutdown();
        }

        /// <summary>
        /// Clears this object's room binding on the server. RpcDisconnectGame is sent before
        /// matchId is reset through ToGuid on an empty string and before the synced roomName is
        /// emptied.
        /// </summary>
        public void ServerDisconnect()
        {
            StopAllCoroutines();
            RpcDisconnectGame();
            networkMatch.matchId = ("").ToGuid();
            roomName = "";
        }

        /// <summary>
        /// Forwards a kick to every client. The message may be empty, in which case the owner is
        /// disconnected without an alert.
        /// </summary>
        public void ServerKick(string message)
        {
            LoggerUtils.Log("server kick start: 1", LogLevel.Verbose);
            RpcKickedOutGame(message);
        }

        /// <summary>
        /// The owning client leaves the game, shows the message if it is non-empty and closes an
        /// open confirm window. All other clients only detach this object from their GameManager.
        /// </summary>
        [ClientRpc]
        void RpcKickedOutGame(string message)
        {
            if (isLocalPlayer)
            {
                GameController.Instance.isInGame = false;
                LoggerUtils.LogError("Kicked out. " + message);
                if (message != "")
                    GameController.Instance.alertWindow.ShowMessage(message, "ALERT", "#FFFFFF");
                GameController.Instance.DisconnectClient();
                if (GameController.Instance.confirmWindow.gameObject.activeSelf)
                    GameController.Instance.confirmWindow.gameObject.SetActive(false);
            }
            else
            {
                ClientDisconnect();
            }
        }

        /// <summary>
        /// Every client detaches this object; the owner first disconnects through GameController as
        /// well.
        /// </summary>
        [ClientRpc]
        void RpcDisconnectGame()
        {
            if (isLocalPlayer)
            {
                GameController.Instance.DisconnectClient();
            }
            ClientDisconnect();
        }

        /// <summary>
        /// Does nothing when no GameManager has been assigned.
        /// </summary>
        void ClientDisconnect()
        {
            if (gameManager != null)
            {
                gameManager.RemovePlayerManager(this);
            }
        }

        #endregion

        #region OLD_CALLBACKS

        /// <summary>
        /// Client-side join sequence shared by search, host, join, force join and OnStartClient.
        /// isMine is true only for replies to this client's own matchmaking requests. For those it
        /// sends the player data to the server, shows the HUD, marks this object local and runs
        /// CheckJoinStatus.
        /// </summary>
        IEnumerator WaitAndCheckJoinStatus(bool isMine = false)
        {
            int tryCount = 0;
            // Polls once a second until both the field and the singleton are set, copying the
            // singleton into the field when it appears.
            while (gameManager == null || !GameManager.instance)
            {
                if (GameManager.instance)
                {
                    this.gameManager = GameManager.instance;
                }
                yield return new WaitForSeconds(1);
                LoggerUtils.LogError("GameManager initializing..");
                // tryCount is checked after each wait, so this branch first runs after the 17th
                // one-second wait, about 17 s. If the game screen is not showing, loading is
                // hidden and the client shut down; the counter then resets and polling goes on.
                if (tryCount > 15)
                {
                    if (UIController.Instance.rummygame.gameObject.activeSelf == false)
                    {
                        UIController.Instance.HideLoading();
                        NetworkClient.Shutdown();
                        StopAllCoroutines();
                    }
                    tryCount = 0;
                    continue;
                }
                else
                {
                    tryCount++;
                }
            }

            GameManager.instance.InitGameData();

            // UpdatePlayerData is a Command that runs on the server; UpdatePlayerDataClient
            // repeats the same steps here so local fields are ready before any SyncVar update
            // arrives. CASH selects gold as the money balance, and any other type selects silver.
            if (isMine)
            {
                UpdatePlayerData(JsonUtility.ToJson(GameController.Instance.CurrentPlayerData), GameController.Instance.CurrentAmountType == CashType.CASH);

                UpdatePlayerDataClient(JsonUtility.ToJson(GameController.Instance.CurrentPlayerData), GameController.Instance.CurrentAmountType == CashType.CASH);
                UIController.Instance.ShowGameHUD();
            }

            // Registration waits until the GameHUD exists, then one further second.
            while (GameHUD.instance == null)
            {
                yield return new WaitForSeconds(1);
                LoggerUtils.LogError("waiting");
            }

            yield return new WaitForSeconds(1);
            gameManager.AddPlayerManager(this);
            // For the local join, isLocalPlayer is set before CheckJoinStatus, because that method
            // returns at once when it is false.
            if (isMine)
            {
                isLocalPlayer = true;
                CheckJoinStatus();
            }
            LoggerUtils.LogError("OnStartClient: WaitAndCheckJoinStatus" + isLocalPlayer);

            // Used to reset player UI in between losing connection
            if (WaitForPlayerInGameStateCoroutine == null)
            {
                WaitForPlayerInGameStateCoroutine = StartCoroutine(WaitForPlayerInGameState());
            }

        }

        /// <summary>
        /// Holds the single WaitForPlayerInGameState run per object. It is never set back to null
        /// in this class, so later WaitAndCheckJoinStatus runs do not start a second one.
        /// </summary>
        public Coroutine WaitForPlayerInGameStateCoroutine;

        /// <summary>
        /// Waits until this player's ID appears in the game state's players or waitingPlayers list
        /// and the signed-in user's ID also appears in one of them. It then runs InitPlayerManager
        /// to bind the UI.
        /// </summary>
        public IEnumerator WaitForPlayerInGameState()
        {
            bool isAddedToGameState = false;
            int tryCount = 0;
            while (!isAddedToGameState)
            {
                if (gameManager.gameState.players.Exists(x => x.playerData.playerID == playerID))
                {
                    isAddedToGameState = true;
                }

                else if (gameManager.gameState.waitingPlayers.Exists(x => x.playerData.playerID == playerID))
                {
                    isAddedToGameState = true;
                }
                else
                {
                    yield return new WaitForSeconds(0.2f);
                    tryCount++;
                    // Each miss waits 0.2 s. After more than 15 misses, about 3.2 s, the local
                    // player runs CheckJoinStatus again to re-send its join or rejoin, and the
                    // count restarts; remote players just keep waiting.
                    if (tryCount > 15 && isLocalPlayer)
                    {
                        tryCount = 0;
                        CheckJoinStatus();
                    }
                }

                // Even after this player is found, the flag is cleared while the signed-in user is
                // absent from both lists, so the loop continues with another 0.2 s wait.
                if (gameManager.gameState.players.Exists(x => x.playerData.playerID == GameController.Instance.CurrentPlayerData.GetPlayfabID()) == false)
                {
                    if (gameManager.gameState.waitingPlayers.Exists(x => x.playerData.playerID == GameController.Instance.CurrentPlayerData.GetPlayfabID()) == false)
                    {
                        isAddedToGameState = false;
                        yield return new WaitForSeconds(0.2f);
                    }
                }
            }
            StartCoroutine(InitPlayerManager());
        }

        /// <summary>
        /// Decides between a rejoin and a fresh join for the local player. GameManager first
        /// receives this player's state, data, object and ID and runs its own CheckJoinStatus. If
        /// the ID is found in players, then in waitingPlayers, the server's entry replaces
        /// myPlayerState, CmdRejoinGame is sent and the UI is relinked. Only when neither list
        /// holds the ID is the player sent to the waiting list.
        /// </summary>
        public void CheckJoinStatus()
        {
            LoggerUtils.Log("CheckJoinStatus called", LogLevel.Verbose);
            if (!isLocalPlayer)
            {
                return;
            }

            GameManager.instance.myPlayerState = myPlayerState;
            GameManager.instance.myPlayerData = myPlayerData;
            GameManager.instance.myPlayer = this;
            GameManager.instance.myPlayerID = playerID;

            GameManager.instance.CheckJoinStatus();

            foreach (PlayerState s in gameManager.gameState.players)
            {
                LoggerUtils.Log(s.playerData.playerID + " --- " + myPlayerState.playerData.playerID, LogLevel.Verbose);
                if (s.playerData.playerID == myPlayerState.playerData.playerID)
                {
                    myPlayerState = s;
                    LoggerUtils.Log("Rejoining", LogLevel.Verbose);
                    CmdRejoinGame(this.playerID);
                    GameManager.instance.AddPlayerManager(this);
                    GameManager.instance.LinkPlayerManagerToUI(true);
                    return;
                }
            }

            foreach (PlayerState s in gameManager.gameState.waitingPlayers)
            {
                LoggerUtils.Log(s.playerData.playerID + " --- " + myPlayerState.playerData.playerID, LogLevel.Verbose);
                if (s.playerData.playerID == myPlayerState.playerData.playerID)
                {
                    myPlayerState = s;
                    CmdRejoinGame(this.playerID);
                    GameManager.instance.AddPlayerManager(this);
                    GameManager.instance.LinkPlayerManagerToUI(true);
                    return;
                }
            }

            // The whole state goes to the server as JSON along with the client's NetworkTime.
            // isTryToSwitchTable is cleared only on this fresh-join path.
            CmdAddPlayersToWaitingList(myPlayerData.playerID, NetworkTime.time, JsonUtility.ToJson(myPlayerState));
            GameController.Instance.isTryToSwitchTable = false;
        }


        /// <summary>
        /// Parses the JSON into PlayfabPlayerData, clears isBot, and copies ID, nickname, silver,
        /// gold, avatar URL and index into myPlayerData. money takes gold when isCash is true and
        /// silver otherwise, so a cash game shows the gold balance. A new PlayerState is then
        /// created around myPlayerData, replacing any previous state.
        /// </summary>
        void InitializePlayerData(string playerDataRaw, bool isCash)
        {
            PlayfabPlayerData playerData = JsonUtility.FromJson<PlayfabPlayerData>(playerDataRaw);

            isBot = false;
            playerID = playerData.GetPlayfabID();

            myPlayerData.playerID = playerData.GetPlayfabID();
            myPlayerData.playerName = playerData.GetNickName();
            myPlayerData.silver = playerData.GetSilverVal();
            myPlayerData.gold = playerData.GetGoldVal();

            if (!isCash)
            {
                myPlayerData.money = playerData.GetSilverVal();
            }
            else
            {
                myPlayerData.money = playerData.GetGoldVal();
            }
            myPlayerData.profilePicURL = playerData.GetAvatarUrl();

            myPlayerData.avatarIndex = playerData.GetAvatarIndex();
            myPlayerState = new PlayerState();
            myPlayerState.playerData = myPlayerData;
        }

        #endregion

        #endregion

        #region GAME_DATA
        /// <summary>
        /// Server side of a rejoin: logs a Reconnect entry with the current match token, the deal
        /// and the player's bot flag and name, then lets the manager restore the player and re-adds
        /// this object. The parameter shadows the playerID field, so the ID the client sent is the
        /// one used.
        /// </summary>
        [Command]
        void CmdRejoinGame(string playerID)
        {
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameManager.gameState.currentMatchToken, "Reconnect",
                playerID, "0", gameManager.gameState.currentDeal,
                gameManager.GetPlayerState(playerID).playerData.isBot, gameManager.GetPlayerState(playerID).playerData.playerName + " Reconnect this game");
            gameManager.RejoinGame(playerID);
            gameManager.AddPlayerManager(this);
        }

        /// <summary>
        /// Requests the next turn, stamping it with the client's NetworkTime, which becomes the
        /// event's request time on the server.
        /// </summary>
        public void NextPlayerTurnCommand()
        {
            CmdNextPlayerTurn(playerID, NetworkTime.time);
        }

        [Command]
        void CmdAddPlayersToWaitingList(string userID, double serverTime, string newPlayerDetails)
        {
            PlayerState newPlayerState = JsonUtility.FromJson<PlayerState>(newPlayerDetails);

            // The first player added to a room whose GetPlayerCount is zero is recorded as
            // GameCreatePlayerID.
            if (gameManager.GetPlayerCount() == 0)
            {
                gameManager.gameState.GameCreatePlayerID = newPlayerState.playerData.playerID;
            }
            LoggerUtils.Log("CheckJoinStatus called", LogLevel.Verbose);
            gameManager.AddPlayersToWaitingList(newPlayerState);
            gameManager.AddPlayerManager(this);
        }

        [Command]
        void CmdNextPlayerTurn(string userID, double serverTime)
        {
            SWEvent eData = new SWEvent();

            eData.playerID = userID;
            eData.reqTime = serverTime;

            // The turn change is not done here. It is wrapped in an SWEvent with the player ID and
            // request time, and runs only when the manager invokes eventAction.
            eData.eventAction = () =>
            {
                gameManager.NextPlayerTurn();
            };

            gameManager.AddServerEvent(eData);
        }

        /// <summary>
        /// Runs on every client. It is skipped when no GameManager exists, when
        /// CheckForAniminateCards returns false, or when the named player has no UI.
        /// </summary>
        [ClientRpc]
        public void Betamountanim(double amount, string playerId)
        {
            if (GameManager.instance != null)
            {
                if (GameManager.instance.CheckForAniminateCards() == false)
                    return;
            }
            else
            {
                return;
            }
            var ui = GameManager.instance.GetPlayerUI(playerId);

            if (ui == null)
            {
                return;
            }
            ui.PlayerBetAmountMovement(amount);
        }

        #region PlayerAction

        /// <summary>
        /// Server entry for taking the open card. An empty userID is ignored, the state change is
        /// queued as an SWEvent, and the animation RPC goes out at once, before the queued action
        /// runs.
        /// </summary>
        [Command]
        public void TakeOpenCard(
            int rank,
            int suit,
            int rank1,
            int suit1,
            string data,
            string data1,
            string userID,
            double serverTime
            )
        {
            if (userID == "")
                return;

            SWEvent eData = new SWEvent();

            eData.playerID = userID;
            eData.reqTime = serverTime;

            eData.eventAction = () => {
                gameManager.GetCardFromOpenCardMaster(userID, data, data1);
            };

            gameManager.AddServerEvent(eData);

            TakeOpenCardClient(rank, suit, rank1, suit1, userID);
        }

        [ClientRpc]
        public void TakeOpenCardClient(
            int rank,
            int suit,
            int rank1,
            int suit1,
            string userID
            )
        {
            // Uses this object's own myUI, so the animation plays on the slot bound to the player
            // whose object sent the command, not on one looked up by userID.
            if (myUI == null)
                return;

            CardData newOpenCard;
            // suit1 of -1 means there is no new open card, so a default CardData is passed
            // instead.
            if (suit1 != -1)
                newOpenCard = new CardData(suit1, rank1, false);
            else
                newOpenCard = new CardData();

            myUI.GetCardFromOpenDeck(suit, rank, newOpenCard);
            LoggerUtils.Log("next open card : rank :: " + rank1 + "  suit :: " + suit1, LogLevel.Verbose);
        }

        #endregion

        #region DECLARE_PART

        /// <summary>
        /// Declare commands accept only this object's own synced playerID; any other userID is
        /// dropped.
        /// </summary>
        [Command]
        public void DeclareFailed(string data, string userID, double serverTime)
        {
            if (userID != playerID)
                return;
            // The failed-declare reset goes to all clients before the server-side update is
            // queued.
            DeclareFailedClient();

            SWEvent eData = new SWEvent();

            eData.playerID = userID;
            eData.reqTime = serverTime;

            eData.eventAction = () => {
                gameManager.UpdateDeclareFailedMaster(userID, data);
            };

            gameManager.AddServerEvent(eData);
        }

        [Command]
        public void DeclareWinner(string data, string userID, double serverTime)
        {
            LoggerUtils.LogError("DeclareWinner ");
            if (userID != playerID)
                return;
            SWEvent eData = new SWEvent();

            eData.playerID = userID;
            eData.reqTime = serverTime;

            eData.eventAction = () => {
                gameManager.UpdateDeclareSuccessMaster(userID, data);
            };

            gameManager.AddServerEvent(eData);
        }

        [Command]
        public void DeclareLoss(int amount, string data, string userID, double serverTime)
        {
            if (userID != playerID)
                return;
            SWEvent eData = new SWEvent();

            eData.playerID = userID;
            eData.reqTime = serverTime;

            eData.eventAction = () => {
                gameManager.UpdateDeclareLossMaster(userID, amount, data);
            };

            gameManager.AddServerEvent(eData);
        }

        [ClientRpc]
        public void DeclareFailedClient()
        {
            HandCardManager.Instance.GetFinishDeckSlot().ResetGroup();
        }

        /// <summary>
        /// Marks this player active by looking up, on the server, the state for myPlayerData's ID.
        /// </summary>
        [Command]
        public void CMD_PlayerActive()
        {
            LoggerUtils.Log("Check inactive player 3", LogLevel.Verbose);
            gameManager.GetPlayerState(myPlayerData.playerID).isActive = true;
        }

        /// <summary>
        /// Queues a declare check; unlike the declare commands above, it does not compare userID
        /// with playerID.
        /// </summary>
        [Command]
        public void CheckDeclare(int pcurrentstate, bool drop, int gcurrentstate, bool nextturn, string userID, double serverTime)
        {
            SWEvent eData = new SWEvent();

            eData.playerID = userID;
            eData.reqTime = serverTime;

            eData.eventAction = () =>
            {
                gameManager.UpdateCheckDeclareMaster(userID, pcurrentstate, gcurrentstate, drop, nextturn);
            };

            gameManager.AddServerEvent(eData);
        }
        #endregion

        #region CloseOpenCardParts

        [Command]
        public void Rejoin(string myPlayerID, double time)
        {
            gameManager.UpdateRejoin(myPlayerID);
        }

        [Command]
        public void AcceptSplit(string myPlayerID, double time)
        {
            gameManager.UpdateSplitPrice(myPlayerID);
        }

        /// <summary>
        /// Sends the draw animation to all clients first, then queues the server-side draw as an
        /// SWEvent.
        /// </summary>
        [Command]
        public void TakeCloseCard(
            int rank,
            int suit,
            string data,
            string data1,
            string userID,
            double serverTime
            )
        {
            TakeCloseCardClient(rank, suit, userID);

            SWEvent eData = new SWEvent();

            eData.playerID = userID;
            eData.reqTime = serverTime;

            eData.eventAction = () => {
                gameManager.GetCardFromCloseCardMaster(userID, data, data1);
            };

            gameManager.AddServerEvent(eData);
        }

        [ClientRpc]
        public void TakeCloseCardClient(
            int rank,
            int suit,
            string userID
            )
        {
            if (GameManager.instance != null)
            {
                if (GameManager.instance.CheckForAniminateCards() == false)
                    return;
            }
            else
            {
                return;
            }
            var ui = GameManager.instance.GetPlayerUI(userID);

            if (ui == null)
            {
                return;
            }

            // 0.25f and the current close-deck count are passed to the UI; the count comes from
            // this client's copy of the game state.
            ui.GetCardFromCloseDeck(suit, rank, 0.25f, gameManager.gameState.currentDeck.Count);
        }

        /// <summary>
        /// Only relays the draw animation and changes no server state. The opponent variant passes
        /// false as the last UI argument.
        /// </summary>
        [Command]
        public void TakeCloseCardOpponent(
            int rank,
            int suit,
            string playerId
            )
        {
            TakeCloseCardOpponentClient(rank, suit, playerId);
        }

        [ClientRpc]
        public void TakeCloseCardOpponentClient(
            int rank,
            int suit,
            string playerId
            )
        {
            if (GameManager.instance != null)
            {
                if (GameManager.instance.CheckForAniminateCards() == false)
                    return;
            }
            else
            {
                return;
            }
            var ui = GameManager.instance.GetPlayerUI(playerId);

            if (ui == null)
            {
                return;
            }
            ui.GetCardFromCloseDeck(suit, rank, 0.25f, gameManager.gameState.currentDeck.Count, false);
        }

        /// <summary>
        /// Command path used from a client. isServer keeps its default of false here, so the local
        /// cleanup in PutCardClient does not run for this path.
        /// </summary>
        [Command]
        void PutCardServer(
            int rank,
            int suit,
            int slotType,
            string userId,
            double serverTime,
            int delay,
            string data
            )
        {
            PutCardActionServer(rank, suit, slotType, userId, serverTime, delay, data);
        }

        /// <summary>
        /// The server updates the game through gameManager.PutCardServer first, then tells all
        /// clients to animate the discard.
        /// </summary>
        void PutCardActionServer(int rank, int suit, int slotType, string userId, double serverTime, int delay, string data, bool isServer = false)
        {
            gameManager.PutCardServer(rank, suit, slotType, userId, serverTime, delay, data);
            PutCardClient(rank, suit, slotType, userId, isServer);
        }

        [ClientRpc]
        public void PutCardClient(
            int rank,
            int suit,
            int slotType,
            string userId,
            bool isServer)
        {
            LoggerUtils.Log("Discard Card", LogLevel.Verbose);
            // Any cards left in the finish slot are reset on every client before the discard
            // animation.
            if (HandCardManager.Instance.GetFinishDeckSlot().transform.childCount != 0)
                HandCardManager.Instance.GetFinishDeckSlot().ResetGroup();

            if (GameManager.instance == null)
            {
                return;
            }
            var ui = GameManager.instance.GetPlayerUI(userId);

            if (ui == null)
            {
                return;
            }

            ui.PutCardToOpenDeck(suit, rank, slotType, true);

            // Extra cleanup runs only for discards made on the server-only path, and only on the
            // client whose signed-in user made them. The last taken card is removed if present,
            // the finish and discard controls are turned off, and ResetCards runs 2 s later.
            if (isServer && (userId == GameController.Instance.CurrentPlayerData.GetPlayfabID()))
            {
                if (GameManager.instance != null)
                {
                    if (GameManager.instance.CheckForAniminateCards() == false)
                        return;
                }
                else
                {
                    return;
                }

                if (HandCardManager.Instance.lastTakenCard != null && HandCardManager.Instance.lastTakenCard.GetComponent<RummyCardBehaviour>() != null)
                {
                    HandCardManager.Instance.OnRemoveExtraCard(HandCardManager.Instance.lastTakenCard.GetComponent<RummyCardBehaviour>());
                }
                HandCardManager.Instance.ToggleFinishNDiscard(false);
                // Invoke finds the method by its name string, so renaming ResetCards would
                // silently stop this call.
                Invoke("ResetCards", 2f);
            }
        }

        void ResetCards()
        {
            GameManager.instance.ResetCards(true);
        }

        /// <summary>
        /// isClient is true on a host as well as on a pure client, so only a server without a
        /// client runs the action directly with isServer set.
        /// </summary>
        public void PutCard(int rank,
            int suit,
            int slotType,
            string userId,
            double serverTime,
            int delay,
            string data)
        {
            if (isClient)
            {
                LoggerUtils.Log("Discard Card", LogLevel.Verbose);
                PutCardServer(rank, suit, slotType, userId, serverTime, delay, data);
            }
            else
            {
                PutCardActionServer(rank, suit, slotType, userId, serverTime, delay, data, true);
            }
        }

        #endregion

        #region DropPart


        [Command]
        public void SuffleCards()
        {

        }

        /// <summary>
        /// Queues marking the player as dropped with the given amount.
        /// </summary>
        [Command]
        public void PlayerDrop(double amount, string userID, double serverTime)
        {

            SWEvent eData = new SWEvent();

            eData.playerID = userID;
            eData.reqTime = serverTime;

            eData.eventAction = () => {

                gameManager.UpdateSetPlayerAsDropUpdate(userID, amount);

            };

            gameManager.AddServerEvent(eData);
        }
        #endregion

        #region other

        /// <summary>
        /// A blank player ID is logged and ignored. Clients relay through the server, while a
        /// server without a client sends the RPC directly.
        /// </summary>
        public void potAmountanim(double amount, string playerid)
        {

            if (string.IsNullOrWhiteSpace(playerid))
            {
                LoggerUtils.Log("potAmountanim error : " + amount + " -- " + playerID, LogLevel.Verbose);
                return;
            }

            if (isClient)
            {
                PotAmountAnimServer(amount, playerid);
            }
            else
            {
                PotAmountAnimeClient(amount, playerid);
            }
        }

        [Command]
        void PotAmountAnimServer(double amount, string playerid)
        {
            PotAmountAnimeClient(amount, playerid);
        }

        [ClientRpc]
        void PotAmountAnimeClient(double amount, string playerid)
        {

            if (GameManager.instance != null)
            {
                if (GameManager.instance.CheckForAniminateCards() == false)
                    return;
            }
            else
            {
                return;
            }


            var ui = GameManager.instance.GetPlayerUI(playerid);
            if (ui == null)
            {
                return;
            }
            ui.PlayerPotAmountMovement(amount);
        }

        #endregion

        #region Chat
        /// <summary>
        /// Relays a chat message to every client, where it appears on this object's own bound UI. A
        /// client with no UI bound for this object shows nothing.
        /// </summary>
        [Command]
        public void CmdSendChatMessageMirror(string message)
        {
            LoggerUtils.LogError("Went in Chat CMD");
            RPCMessage(message);
        }

        [ClientRpc]
        public void RPCMessage(string message)
        {
            if (myUI == null)
            {
                return;
            }
            myUI.ShowMessage(message);
        }
        #endregion

        #endregion

        #region Test

        /// <summary>
        /// Sends the server's room list to the calling client as JSON strings. Each room is
        /// round-tripped through JSON into a MirrorRoomInfo and has its game state cleared before
        /// it is serialized again, so the entries sent carry no game state.
        /// </summary>
        [Command]
        public void cmd_TestServer()
        {
            List<string> rooms = new List<string>();
            foreach (var room in MirrorManager.instance.roomList)
            {
                MirrorRoomInfo roomData = JsonUtility.FromJson<MirrorRoomInfo>(JsonUtility.ToJson(room));
                roomData.SetGameState(null);
                rooms.Add(JsonUtility.ToJson(roomData));
            }

            target_TestServer(rooms);
        }

        /// <summary>
        /// Only logs each received entry.
        /// </summary>
        [TargetRpc]
        public void target_TestServer(List<string> data)
        {
            foreach (var t in data)
            {
                LoggerUtils.Log(t, LogLevel.Verbose);
            }
        }

        #endregion
    }
}
