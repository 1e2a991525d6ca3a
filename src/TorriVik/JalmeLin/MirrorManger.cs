/*
 * Keeps the server's registry of rummy match rooms for a Mirror networked game. It creates rooms
 * with their spawned game-manager objects, seats human and bot players, rejoins or switches
 * returning players, and tears down rooms that stay empty. roomList and roomIDs are kept in step,
 * and the hosting, joining and searching methods lock roomList. Most changes push a JSON snapshot
 * of this component through SetRoomData, followed by a matching ECS record call. When the last
 * player leaves, PlayerDisconnected starts a delayed clear tracked in emetyRooms, and any later
 * join cancels it through StopClearMatchCoroutine.
 */
using Mirror;
using PlayFab.AuthenticationModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace TorriVik.JalmeLin
{
    /// <summary>
    /// Scene-level component reached through the static instance, which Awake overwrites, so if
    /// several exist the last one to wake wins.
    /// </summary>
    public class MirrorManager : NetworkBehaviour
    {
        public static MirrorManager instance;
        /// <summary>
        /// Match ids of the rooms in roomList, used for fast existence checks; the hosting methods
        /// add to both lists and WaitAndClearMatch removes from both, so the two must stay paired.
        /// </summary>
        public List<string> roomIDs = new List<string>();
        /// <summary>
        /// One entry per pending empty-room clear, pairing a match id with its running
        /// WaitAndClearMatch coroutine so that a later join can stop it.
        /// </summary>
        public List<RemoveEmetyRoom> emetyRooms = new List<RemoveEmetyRoom>();
        [SerializeField]
        public List<MirrorRoomInfo> roomList = new List<MirrorRoomInfo>();
        /// <summary>
        /// Match ids whose clear coroutine is currently waiting; WaitAndClearMatch checks this list
        /// so a second run for the same room exits at once.
        /// </summary>
        public List<string> emptyRoomList = new List<string>();

        /// <summary>
        /// Instantiated and network-spawned once per new room; its GameManager component carries
        /// the room's NetworkMatch.
        /// </summary>
        [SerializeField]
        private GameObject gameManagerPrefab;
        /// <summary>
        /// Spawned by AddBot for each bot seat; the prefab needs PlayerManager and NetworkMatch
        /// components, because AddBot reads both.
        /// </summary>
        [SerializeField]
        private GameObject botPlayerManager;

        NetworkMatch networkMatch;

        public bool isConnectedToServer;

        /// <summary>
        /// Registers the singleton and, on server builds only, schedules the first RoomDataUpdate
        /// tick five seconds later.
        /// </summary>
        private void Awake()
        {
            instance = this;
            networkMatch = GetComponent<NetworkMatch>();
            if (GameController.Instance.isServerBuild)
            {
                Invoke(nameof(RoomDataUpdate), 5f);
            }

        }

        /// <summary>
        /// Last snapshot pushed by RoomDataUpdate, compared on each tick so that unchanged data is
        /// not sent again.
        /// </summary>
        string jsondata = "";
        /// <summary>
        /// Serializes the whole component with JsonUtility, pushes the result only when it differs
        /// from the previous push, then re-schedules itself with Invoke so that it repeats every
        /// five seconds.
        /// </summary>
        public void RoomDataUpdate()
        {
            if(jsondata != JsonUtility.ToJson(this))
            {
                jsondata = JsonUtility.ToJson(this);
                GameController.Instance.CurrentPlayerData.SetRoomData(jsondata);
            }
            Invoke(nameof(RoomDataUpdate), 5f);
        }

        private void OnEnable()
        {
            isConnectedToServer = true;
        }

        /// <summary>
        /// Disabling this component during a game, unless a table switch is in progress, is treated
        /// as a lost connection: the alert offers GameController.Reconnect as its action and the
        /// reconnection panel is shown.
        /// </summary>
        private void OnDisable()
        {
            if (GameController.Instance.isInGame && !GameController.Instance.isTryToSwitchTable)
            {
                Debug.Log("Reconnection panel called by MirrorManager");
                GameController.Instance.alertWindow.ShowMessageWithAction("Click here for reconnection to the server.", GameController.Instance.Reconnect, "RECONNECTION", "Okay");
                UIController.Instance.reconnectionPanel.ShowMe();
            }
            else {
                Debug.Log("Reconnection popup     ");
            }
        }

        /// <summary>
        /// Converts Mirror's round-trip time from seconds to whole milliseconds by truncation; for
        /// example, an rtt of 0.0837 gives 83. The value -1 marks that no client is connected, so
        /// callers can tell it apart from a real ping.
        /// </summary>
        public int GetPing()
        {
            if (NetworkClient.isConnected){
                return (int)(NetworkTime.rtt * 1000);
            }else{
                return -1;
            }
        }

        /// <summary>
        /// Spawns a bot PlayerManager, ties it to the GameManager's room and seats it if a seat is
        /// free. When the room is full, the freshly spawned bot is destroyed again and the method
        /// returns before the GameManager is touched.
        /// </summary>
        public void AddBot(PlayerState ps, GameManager gm)
        {
            lock (roomList)
            {
                UnityEngine.GameObject player = UnityEngine.GameObject.Instantiate(botPlayerManager);
                NetworkServer.Spawn(player);

                PlayerManager pm = player.GetComponent<PlayerManager>();
                // Uses the same ToGuid hash of the room name as the room's GameManager received
                // when it was created, so Mirror groups the bot with that match.
                player.GetComponent<NetworkMatch>().matchId = gm.roomInfo.roomName.ToGuid();
                pm.NetworkplayerID = ps.playerData.playerID;
                pm.myPlayerData = ps.playerData;
                pm.myPlayerState = ps;
                pm.NetworkroomName = gm.roomInfo.roomName;
                pm.SetPlayerState(ps);
                pm.NetworkisBot = true;
                pm.gameManager = gm;
                pm.gameManagerNetID = gm.GetComponent<NetworkIdentity>();

                MirrorPlayer m = new MirrorPlayer();
                m.playerID = ps.playerData.playerID;
                m.SetPlayerManager(pm);

                // Precondition: the GameManager's room must already be in roomList with the same
                // room name and lobby name.
                MirrorRoomInfo room1 = roomList.Find(x => x.roomName == gm.roomInfo.roomName && x.lobbyName == gm.roomInfo.lobbyName);

                // Seat check; for example, with maxPlayerCount 4, a room holding 3 players takes
                // the bot, while a room holding 4 rejects it.
                if (room1.players.Count < room1.maxPlayerCount)
                {
                    Debug.Log("Add bot called ::: 6");
                    room1.players.Add(m);
                    GameController.Instance.CurrentPlayerData.SetRoomData(JsonUtility.ToJson(this));
                    GameController.Instance.CurrentPlayerData.AddPlayerToRoomECS(room1.roomName, ps.playerData.playerID);
                }
                else
                {
                    Debug.Log("Add bot called ::: 7");
                    RemoveBot(player);
                    foreach (MirrorPlayer p in room1.players)
                    {
                        LoggerUtils.Log("player in room is " + p.playerID);
                    }
                    LoggerUtils.LogError(room1.maxPlayerCount + " bot removed " + room1.players.Count);
                    return;
                }
                
                // Hands the registry's room entry back to the GameManager, then records the bot
                // and lets the GameManager react through CheckBotStatus.
                gm.roomInfo = room1;
                gm.botPlayers.Add(player);
                gm.CheckBotStatus(pm);
            }
        }

        /// <summary>
        /// NetworkServer.Destroy unspawns the object on the clients and destroys it on the server,
        /// so this is meant for server-side calls.
        /// </summary>
        public void RemoveBot(GameObject go)
        {
            NetworkServer.Destroy(go);
        }



        public void Webhook(List<KeyValuePojo> Params, string url)
        {
            return;
        }

        /// <summary>
        /// Creates a room with no human host: it registers an empty room and then hands off to the
        /// GameManager's AddFirstBot. Unlike HostGame, it makes no SetRoomData or ECS room-creation
        /// call, and a duplicate match id is only logged.
        /// </summary>
        public void HostGameAutoBot(string _matchId, int gameMode, string lobbyName, int playerCount, string gameData)
        {
            lock (roomList)
            {
                if (!roomIDs.Contains(_matchId))
                {
                    //Spawn Game on server
                    GameObject gameManager = GameObject.Instantiate(gameManagerPrefab);
                    NetworkServer.Spawn(gameManager);
                    // The match Guid is derived from the id string, so any other object hashed
                    // from the same id joins the same Mirror match.
                    gameManager.GetComponent<GameManager>().networkMatch.matchId = _matchId.ToGuid();

                    // gameData must be JSON for RummyGameData; its mode, amount type and boot
                    // amount become the room-created parameters.
                    RummyGameData gameController = JsonUtility.FromJson<RummyGameData>(gameData);

                    //Send webhook. if match id doesnt exist
                    List<KeyValuePojo> Params = new List<KeyValuePojo>();
                    // GameId joins the lobby name and match id with no separator; for example,
                    // lobby "L1" and match "abc" give "L1abc".
                    Params.Add(new KeyValuePojo("GameId", lobbyName + _matchId));
                    Params.Add(new KeyValuePojo("GM", ((int)gameController.CurrentGameMode).ToString()));
                    Params.Add(new KeyValuePojo("CT", ((int)gameController.CurrentAmountType).ToString()));
                    Params.Add(new KeyValuePojo("DM", gameController._GameModeModel.BootAmount.ToString()));

                    Webhook(Params, "https://api.tablehost.example/roomCreated");

                    MirrorRoomInfo m = new MirrorRoomInfo();
                    m.roomName = _matchId;
                    m.gameManagerID = gameManager.GetComponent<NetworkIdentity>();
                    m.gameType = (GameMode)gameMode;
                    m.lobbyName = lobbyName;
                    m.maxPlayerCount = playerCount;

                    // Registration happens before roomInfo is assigned and AddFirstBot runs. If
                    // that call reaches AddBot, AddBot needs both the roomList entry and
                    // gm.roomInfo to find the room.
                    roomList.Add(m);
                    roomIDs.Add(_matchId);

                    gameManager.GetComponent<GameManager>().roomInfo = m;
                    gameManager.GetComponent<GameManager>().NetworkgameController = gameController;
                    gameManager.GetComponent<GameManager>().AddFirstBot();
                }
                else
                {
                    LoggerUtils.Log("Match ID already exists");
                }
            }
        }

        // Called by server to host game
        public bool HostGame(string _matchID, string _playerID, int _GameMode, string lobbyName, int playerCount, GameObject _playerObj, string gameData, out NetworkIdentity gameManagerNetID)
        {
            lock (roomList)
            {
                // An out parameter must be assigned on every path, so this placeholder covers the
                // duplicate-id return.
                gameManagerNetID = GetComponent<NetworkIdentity>();
                if (!roomIDs.Contains(_matchID))
                {
                    //Spawn Game on server
                    GameObject gameManager = GameObject.Instantiate(gameManagerPrefab);
                    NetworkServer.Spawn(gameManager);
                    gameManager.GetComponent<GameManager>().networkMatch.matchId = _matchID.ToGuid();

                    RummyGameData gameController = JsonUtility.FromJson<RummyGameData>(gameData);

                    //Send webhook. if match id doesnt exist
                    List<KeyValuePojo> Params = new List<KeyValuePojo>();
                    Params.Add(new KeyValuePojo("GameId", lobbyName + _matchID));
                    Params.Add(new KeyValuePojo("GM", ((int)gameController.CurrentGameMode).ToString()));
                    Params.Add(new KeyValuePojo("CT", ((int)gameController.CurrentAmountType).ToString()));
                    Params.Add(new KeyValuePojo("DM", gameController._GameModeModel.BootAmount.ToString()));

                    Webhook(Params, "https://api.tablehost.example/roomCreated");

                    //Add the Mirror Player to the room
                    MirrorRoomInfo m = new MirrorRoomInfo();
                    m.roomName = _matchID;
                    m.gameManagerID = gameManager.GetComponent<NetworkIdentity>();
                    m.gameType = (GameMode)_GameMode;
                    m.lobbyName = lobbyName;
                    m.maxPlayerCount = playerCount;

                    // The host is seated directly, without going through JoinGame, so the
                    // isRoomFull check that JoinGame performs is not run here.
                    MirrorPlayer mp = new MirrorPlayer();
                    mp.playerID = _playerID;
                    mp.SetPlayerManager(_playerObj.GetComponent<PlayerManager>());

                    m.players.Add(mp);
                    // These snapshots are taken before the room is added to roomList below, so
                    // they show the registry as it stood before this room; the ECS calls create
                    // the room record and then add the host.
                    GameController.Instance.CurrentPlayerData.SetRoomData(JsonUtility.ToJson(this));

                    GameController.Instance.CurrentPlayerData.RoomCreateECS(_matchID, _playerID, lobbyName, playerCount);

                    GameController.Instance.CurrentPlayerData.SetRoomData(JsonUtility.ToJson(this));
                    GameController.Instance.CurrentPlayerData.AddPlayerToRoomECS(_matchID, _playerID);

                    roomList.Add(m);
                    roomIDs.Add(_matchID);
                    gameManagerNetID = m.gameManagerID;
                    gameManager.GetComponent<GameManager>().roomInfo = m;

                    return true;
                }
                else
                {
                    LoggerUtils.Log("Match ID already exists");
                    return false;
                }
            }
        }

        // Called by server
        public bool JoinGame(string _matchID, string _playerID, GameObject _playerObj, out NetworkIdentity gameManagerNetID, bool isRejoin = true)
        {
            lock (roomList)
            {
                gameManagerNetID = GetComponent<NetworkIdentity>();
                if (roomIDs.Contains(_matchID))
                {
                    //Add player to list of players
                    for (int i = 0; i < roomList.Count; i++)
                    {
                        if (roomList[i].roomName == _matchID)
                        {
                            LoggerUtils.Log("match found rejoin : " + isRejoin + " ? " + roomList[i].players.Exists(x => x.playerID == _playerID) + " : " + !roomList[i].players.Exists(x => x.playerID == _playerID));
                            // The ternary flips the membership test: a rejoin needs an existing
                            // entry and a fresh join needs none. The first room with a matching
                            // name decides the result, because both branches leave the loop.
                            if (isRejoin ? roomList[i].players.Exists(x => x.playerID == _playerID) : !roomList[i].players.Exists(x => x.playerID == _playerID))
                            {
                                // A rejoin into a game that is not point rummy and already has a
                                // winnerPlayerID is refused.
                                if (isRejoin && roomList[i].GetGameState().gameController.CurrentGameMode != GameMode.POINTRUMMY && roomList[i].GetGameState().winnerPlayerID != null)
                                    return false;
                                
                                // An existing entry is replaced. The old PlayerManager is kicked
                                // and its entry removed, and if the kick throws (for example,
                                // because the manager is null or destroyed), the entry is still
                                // removed in the catch block.
                                if (roomList[i].players.Exists(x => x.playerID == _playerID))
                                {
                                    try
                                    {
                                        LoggerUtils.Log("server kick 1");
                                        roomList[i].players.Find(x => x.playerID == _playerID).GetPlayerManager().ServerKick("Kicked out. Same player joined in different device");
                                        roomList[i].players.RemoveAll(x => x.playerID == _playerID);
                                    }
                                    catch
                                    {
                                        LoggerUtils.Log("Kicked out. Same player joined in different device " + _playerID);
                                        roomList[i].players.RemoveAll(x => x.playerID == _playerID);
                                    }
                                }

                                MirrorPlayer m = new MirrorPlayer();
                                m.playerID = _playerID;
                                m.SetPlayerManager(_playerObj.GetComponent<PlayerManager>());
                                gameManagerNetID = roomList[i].gameManagerID;
                                roomList[i].players.Add(m);
                                GameController.Instance.CurrentPlayerData.SetRoomData(JsonUtility.ToJson(this));
                                GameController.Instance.CurrentPlayerData.AddPlayerToRoomECS(_matchID, _playerID);
                                // The full flag is set only on exact equality; for example, with
                                // maxPlayerCount 2 it flips when the second player is added.
                                if (roomList[i].players.Count == roomList[i].maxPlayerCount)
                                {
                                    roomList[i].isRoomFull = true;
                                }
                                break;
                            }
                            else
                            {
                                LoggerUtils.LogError("failed");
                                return false;
                            }
                        }
                    }
                    LoggerUtils.Log("Match joined");
                    // A successful join cancels any pending empty-room clear for this match, so a
                    // room that emptied and was refilled within 15 seconds survives.
                    StopClearMatchCoroutine(_matchID);
                    return true;
                }
                else
                {
                    LoggerUtils.Log("Match ID does not exist");
                    return false;
                }
            }
        }

        /// <summary>
        /// Detaches the PlayerManager from the player's entry in the named room without removing
        /// the entry; only the first matching entry is cleared. ForceJoinGame uses it for the room
        /// the player is leaving.
        /// </summary>
        public void ManagePreviousGamePlayerManager(string _matchID, string _playerID)
        {
            for (int i = 0; i < roomList.Count; i++)
            {
                if (roomList[i].roomName == _matchID)
                {
                    if (roomList[i].players.Exists(x => x.playerID == _playerID))
                    {
                        roomList[i].players.FindAll(x => x.playerID == _playerID)[0].SetPlayerManager(null);
                    }
                }
            }
        }

        // Called by server
        public bool ForceJoinGame(string _matchID, string _currentRoom, string _playerID, GameObject _playerObj, out NetworkIdentity gameManagerNetID)
        {
            lock (roomList)
            {
                gameManagerNetID = GetComponent<NetworkIdentity>();
                if (roomIDs.Contains(_matchID))
                {
                    //Add player to list of players
                    for (int i = 0; i < roomList.Count; i++)
                    {
                        if (roomList[i].roomName == _matchID)
                        {
                            if (roomList[i].players.Exists(x => x.playerID == _playerID))
                            {
                                roomList[i].players.RemoveAll(x => x.playerID == _playerID);

                                MirrorPlayer m = new MirrorPlayer();
                                m.playerID = _playerID;
                                m.SetPlayerManager(_playerObj.GetComponent<PlayerManager>());
                                gameManagerNetID = roomList[i].gameManagerID;
                                roomList[i].players.Add(m);
                                GameController.Instance.CurrentPlayerData.SetRoomData(JsonUtility.ToJson(this));
                                GameController.Instance.CurrentPlayerData.AddPlayerToRoomECS(_matchID, _playerID);
                                if (roomList[i].players.Count == roomList[i].maxPlayerCount)
                                {
                                    roomList[i].isRoomFull = true;
                                }
                                // The detach runs after the new seat is recorded, so the player is
                                // never left without a PlayerManager in both rooms at once.
                                ManagePreviousGamePlayerManager(_currentRoom, _playerID);

                                break;
                            }
                            else
                            {
                                LoggerUtils.LogError("failed");
                                return false;
                            }
                        }
                    }
                    LoggerUtils.Log("Match joined");
                    StopClearMatchCoroutine(_matchID);
                    return true;
                }
                else
                {
                    LoggerUtils.Log("Match ID does not exist");
                    return false;
                }
            }
        }

        /// <summary>
        /// Finds the first room where the player is still seated and the game state allows a
        /// return, rejoins them through JoinGame with isRejoin true, and returns that room's
        /// details. On false, the out values are left as empty strings, zero and this component's
        /// own NetworkIdentity.
        /// </summary>
        public bool SearchPreviousGame(GameObject _playerObj, string _playerID, out int _gameType, out string lobbyName,out string matchID,out NetworkIdentity gameManagerNetID)
        {
            lock (roomList)
            {
                matchID = "";
                gameManagerNetID = GetComponent<NetworkIdentity>();
                _gameType = 0;
                lobbyName = "";
                for (int i = 0; i < roomList.Count; i++)
                {
                    if (roomList[i].players.Exists(x => x.playerID == _playerID))
                    {
                        // Per-mode return rules based on the player's state x and the game state.
                        // Point rummy needs the player in state 1 or 5 or the game in state 1, and
                        // also needs the game not in state 4 or shownState set to 1. Deal rummy
                        // needs state 1, dealCount differing from currentDeal, or no winner yet.
                        // Pool rummy always qualifies, and any other mode never does.
                        if (roomList[i].GetGameState().players.Exists(x => x.playerData.playerID == _playerID) && 
                            roomList[i].GetGameState().players.Exists(x => x.playerData.playerID == _playerID&&
                            (roomList[i].GetGameState().gameController.CurrentGameMode==GameMode.POINTRUMMY?
                                (
                                    ((x.currentState == 1 || x.currentState == 5 || roomList[i].GetGameState().currentState == 1)&&
                                    (roomList[i].GetGameState().currentState != 4|| roomList[i].GetGameState().shownState == 1))
                                    
                                ):
                                roomList[i].GetGameState().gameController.CurrentGameMode == GameMode.DEALRUMMY ?
                                    ((((x.currentState == 1 || roomList[i].GetGameState().currentState == 1) || roomList[i].GetGameState().dealCount != roomList[i].GetGameState().currentDeal)||  roomList[i].GetGameState().winnerPlayerID == null))
                                :
                                roomList[i].GetGameState().gameController.CurrentGameMode == GameMode.POOLRUMMY?
                                    (true)
                                    :
                                    false
                            )
                            ))
                        {
                            //Rejoin player to game. Switch reference
                            if (roomList[i].GetGameState().gameController.CurrentGameMode == GameMode.POOLRUMMY && roomList[i].GetGameState().players.Count == 1)
                            {
                                // A pool rummy game in which this player is the only game-state
                                // player is not rejoined; instead the player is disconnected from
                                // it, which can schedule the room's clear.
                                PlayerDisconnected(_playerID, roomList[i].roomName);
                            }
                            else
                            {
                                // Players listed in the game's removedPlayers are skipped, and the
                                // loop moves on to later rooms.
                                if (!roomList[i].GetGameState().removedPlayers.Contains(_playerID))
                                {
                                    // JoinGame takes the same lock again; a C# lock is re-entrant
                                    // on the thread that holds it, so this nested call does not
                                    // block.
                                    if (JoinGame(roomList[i].roomName, _playerID, _playerObj, out gameManagerNetID,true))
                                    {
                                        matchID = roomList[i].roomName;
                                        gameManagerNetID = roomList[i].gameManagerID;
                                        _gameType = (int)roomList[i].gameType;
                                        lobbyName = roomList[i].lobbyName;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the id of the first room other than current_room where the player has both a
        /// registry entry and a game-state entry. It skips pool rummy rooms where that player is
        /// the only game-state player, and it does not rejoin anyone.
        /// </summary>
        public bool CheckSwitchGame(string _playerID, string current_room, out string matchID)
        {
            matchID = "";
            LoggerUtils.Log("Check force join");
            for (int i = 0; i < roomList.Count; i++)
            {
                if (roomList[i].roomName != current_room)
                {
                    if (roomList[i].players.Exists(x => x.playerID == _playerID) == true)
                    {
                        if (roomList[i].GetGameState().players.Exists(x => x.playerData.playerID == _playerID) == false)
                        {
                            LoggerUtils.Log("Force join failed 1");
                            continue;
                        }

                        if (roomList[i].GetGameState().players.Exists(x => x.playerData.playerID == _playerID) == true)
                        {
                            if (!(roomList[i].GetGameState().gameController.CurrentGameMode == GameMode.POOLRUMMY && roomList[i].GetGameState().players.Count == 1))
                            {
                                matchID = roomList[i].roomName;
                                return true;
                            }
                            else
                            {
                                LoggerUtils.Log("Force join failed 2");
                            }
                        }
                        else
                        {
                            LoggerUtils.Log("Force join failed 3");
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects GenerateMiniGameData strings for every room the player could return to, without
        /// rejoining them; true means at least one string was collected. The rules differ from
        /// SearchPreviousGame: point rummy also accepts player state 0 and has no state 4 or
        /// shownState test, and deal rummy has no winner test.
        /// </summary>
        public bool SearchPreviousGameList(string _playerID, out List<string> matchID)
        {
            lock (roomList)
            {
                matchID = new List<string>();
                for (int i = 0; i < roomList.Count; i++)
                {
                    if (roomList[i].players.Exists(x => x.playerID == _playerID))
                    {
                        if (roomList[i].GetGameState().players.Exists(x => x.playerData.playerID == _playerID) &&
                            roomList[i].GetGameState().players.Exists(x => x.playerData.playerID == _playerID &&
                            (roomList[i].GetGameState().gameController.CurrentGameMode == GameMode.POINTRUMMY ?
                                (
                                    (x.currentState == 0 || x.currentState == 1 || roomList[i].GetGameState().currentState == 1)
                                ) :
                                roomList[i].GetGameState().gameController.CurrentGameMode == GameMode.DEALRUMMY ?
                                    ((((x.currentState == 1 || roomList[i].GetGameState().currentState == 1) || roomList[i].GetGameState().dealCount != roomList[i].GetGameState().currentDeal)))
                                :
                                roomList[i].GetGameState().gameController.CurrentGameMode == GameMode.POOLRUMMY ?
                                    (true)
                                    :
                                    false
                            )
                            ))
                        {
                            //show list
                            if (roomList[i].GetGameState().gameController.CurrentGameMode == GameMode.POOLRUMMY && roomList[i].GetGameState().players.Count == 1)
                            {
                                // As in SearchPreviousGame, a lone pool rummy seat is disconnected
                                // here as a side effect of building the list.
                                PlayerDisconnected(_playerID, roomList[i].roomName);
                            }
                            else
                            {
                                matchID.Add(roomList[i].GenerateMiniGameData());
                                NetworkIdentity gameManagerNetID = roomList[i].gameManagerID;
                            }
                        }
                    }
                }
                if (matchID.Count == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Matchmaking for a fresh seat: walks roomList in order and joins the first room that
        /// matches the requested mode and lobby and is open, visible, not flagged full, below
        /// maxPlayerCount and without this player. If no room accepts, it logs the room count and
        /// returns false.
        /// </summary>
        public bool SearchGame(GameObject _playerObj, string _playerID, int _GameMode, string lobbyName, out string matchID, out NetworkIdentity gameManagerNetID)
        {
            lock (roomList)
            {
                matchID = "";
                gameManagerNetID = GetComponent<NetworkIdentity>();
                for (int i = 0; i < roomList.Count; i++)
                {
                    if ((int)roomList[i].gameType == _GameMode)
                    {
                        if (roomList[i].lobbyName == lobbyName)
                        {
                            if (!roomList[i].isClosed && roomList[i].isVisible && !roomList[i].isRoomFull && roomList[i].players.Count < roomList[i].maxPlayerCount)
                            {
                                if (!roomList[i].players.Exists(x => x.playerID == _playerID))
                                {
                                    //Force join user to game. Switch Reference
                                    if (JoinGame(roomList[i].roomName, _playerID, _playerObj, out gameManagerNetID,false))
                                    {
                                        matchID = roomList[i].roomName;
                                        gameManagerNetID = roomList[i].gameManagerID;
                                        return true;
                                    }
                                    else
                                    {
                                        LoggerUtils.LogError("bug in join room");
                                        continue;
                                    }
                                }
                            }
                            // Logged for every room with the matching lobby that was not joined,
                            // including rooms skipped only because the player is already in them.
                            LoggerUtils.Log("problem in room check close : " + roomList[i].isClosed + " check visable : " + roomList[i].isVisible + " check isfull : " + roomList[i].isRoomFull + "room players " + roomList[i].players.Count + " : " + roomList[i].maxPlayerCount);
                        }
                        else
                        {
                            LoggerUtils.Log("lobby not there");
                        }
                    }
                    else
                    {
                        LoggerUtils.Log("lobby not there");
                    }
                }
                LoggerUtils.LogError("search room failed "+ roomList.Count);
                return false;
            }
        }

        /// <summary>
        /// Cancels a pending empty-room clear and forgets it, removing the id from both tracking
        /// lists; it does nothing if no clear is pending. A coroutine stopped mid-wait never
        /// reaches its own final emptyRoomList removal, so the explicit Remove here is needed.
        /// </summary>
        void StopClearMatchCoroutine(string matchID)
        {
            if (emetyRooms.Exists(x => x.matchId == matchID))
            {
                if (emetyRooms.Find(x => x.matchId == matchID).coroutine != null)
                {
                    StopCoroutine(emetyRooms.Find(x => x.matchId == matchID).coroutine);
                }
                emptyRoomList.Remove(matchID);
                emetyRooms.RemoveAll(x => x.matchId == matchID);
            }
        }
        /// <summary>
        /// StartCoroutine runs WaitAndClearMatch up to its first yield before returning, so
        /// emptyRoomList already holds the id when this step is recorded.
        /// </summary>
        void StartCoroutinForClearMatch(MirrorRoomInfo room)
        {
            Coroutine cr = StartCoroutine(WaitAndClearMatch(room));
            RemoveEmetyRoom step = new RemoveEmetyRoom();
            step.coroutine = cr;
            step.matchId = room.roomName;
            emetyRooms.Add(step);
        }
        /// <summary>
        /// Removes a player from the first room with that name, matching either the PlayerManager's
        /// playerID or the entry's stored playerID, and clears the full flag. On the server it
        /// schedules the room's clear once GetPlayerCount reaches zero; an unknown room is only
        /// logged.
        /// </summary>
        public void PlayerDisconnected(string player, string _roomName)
        {
            for (int i = 0; i < roomList.Count; i++)
            {
                if (roomList[i].roomName == _roomName)
                {
                    // The snapshot is taken before the removal lines below, while the ECS record
                    // is told of the removal first.
                    GameController.Instance.CurrentPlayerData.SetRoomData(JsonUtility.ToJson(this));
                    GameController.Instance.CurrentPlayerData.RemovePlayerFromRoomECS(_roomName, player);
                    // The ?. operator lets entries whose PlayerManager was detached to null
                    // survive this pass; the next line then removes them by their stored id.
                    roomList[i].players.RemoveAll(x => x.GetPlayerManager()?.playerID == player);
                    roomList[i].players.RemoveAll(x => x.playerID == player);
                    roomList[i].isRoomFull = false;
                    // Non-server instances update their local copy of the room but never schedule
                    // clears.
                    if (!isServer)
                        return;
                    LoggerUtils.Log($"<color=orange>Player disconnected from match {_roomName} | {roomList[i].players.Count} | {player} players remaining</color>");
                    if (roomList[i].GetPlayerCount()<= 0)
                    {
                        LoggerUtils.Log($"<color=orange>No more players in Match. Attempting Terminating {_roomName}</color>");
                        // Any earlier pending clear is stopped first, so only one timer runs for
                        // the room and the 15-second wait restarts.
                        StopClearMatchCoroutine(_roomName);
                        StartCoroutinForClearMatch(roomList[i]);
                    }
                    return;
                }
            }
            LoggerUtils.LogError("Player not in room " + player + " room is " + _roomName);
        }

        /// <summary>
        /// Waits 15 seconds and, if the room is still empty, destroys the PlayerManagers listed on
        /// its GameManager, removes the room from both registry lists, pushes the snapshot and the
        /// removal record, and destroys the GameManager object. If the room is no longer empty, it
        /// only logs. emptyRoomList prevents a second concurrent run for the same id.
        /// </summary>
        IEnumerator WaitAndClearMatch(MirrorRoomInfo room)
        {
            if (!emptyRoomList.Contains(room.roomName))
            {
                emptyRoomList.Add(room.roomName);
            }
            else
            {
                yield break;
            }
            LoggerUtils.LogError("Empty room: " + room.roomName);
            yield return new WaitForSeconds(15f);
            // The count is checked again after the wait because a join may have refilled the room
            // in the meantime, even though joins normally stop this coroutine.
            if (room.GetPlayerCount() == 0)
            {
                GameManager gameManager = room.gameManagerID.GetComponent<GameManager>();
                string matchToken = gameManager.gameState.currentMatchToken;
                List<KeyValuePojo> Params = new List<KeyValuePojo>();
                Params.Add(new KeyValuePojo("GameId", room.lobbyName + room.roomName));
                Webhook(Params, "https://api.tablehost.example/roomClosed");

                List<PlayerManager> playerLeft = gameManager.playerManagerList.Where(x => x != null).ToList();

                // Drains the list from the front. Each pass destroys the first manager's object
                // when it exists, removes that manager and filters out nulls. If anything throws,
                // for example on a null or destroyed manager, index 0 is dropped instead, so every
                // pass shortens the list.
                while (gameManager.playerManagerList.Count > 0)
                {
                    try {
                        PlayerManager firstManager = gameManager.playerManagerList[0];
                        if (firstManager.gameObject != null)
                        {
                            NetworkServer.Destroy(firstManager.gameObject);
                        }
                        gameManager.playerManagerList.Remove(firstManager);
                        gameManager.playerManagerList = gameManager.playerManagerList.Where(x => x != null).ToList();
                    }
                    catch{
                        gameManager.playerManagerList.RemoveAt(0);
                    }
                    Debug.Log("Struck in WaitAndClearMatch " + room.roomName);
                }
                LoggerUtils.LogError("Empty room cleared: " + room.roomName);

                // Removing the room from both lists keeps roomIDs in step with roomList and allows
                // the same match id to be hosted again.
                roomList.Remove(room);
                roomIDs.Remove(room.roomName);
                GameController.Instance.CurrentPlayerData.SetRoomData(JsonUtility.ToJson(this));
                GameController.Instance.CurrentPlayerData.RoomRemoveECS(room.roomName);

                if (room.gameManagerID.gameObject)
                {
                    NetworkServer.Destroy(room.gameManagerID.gameObject);
                }
            }
            else
            {
                LoggerUtils.LogError("Room clear cancelled, Player count: " + room.players.Count);
            }
            // Reached on both branches, releasing the guard so that a later empty period can
            // schedule a fresh clear.
            emptyRoomList.Remove(room.roomName);
        }
    }

    /// <summary>
    /// Compact, JsonUtility-serializable room summary with one MirrorRoomPlayerData per seat;
    /// isVisible defaults to true.
    /// </summary>
    [Serializable]
    public class MirrorRoomGameData
    {
        public string roomName;
        public string lobbyName;
        public bool isClosed;
        public bool isRoomFull;
        public bool isVisible = true;
        public GameMode gameType;
        public int maxPlayer;
        public int CurrentState;
        public List<MirrorRoomPlayerData> players = new List<MirrorRoomPlayerData>();
    }

    /// <summary>
    /// Per-seat entry for MirrorRoomGameData, holding name, id, turn flag and state.
    /// </summary>
    [Serializable]
    public class MirrorRoomPlayerData
    {
        public string playerName;
        public string playerId;
        public bool isMyTurn;
        public int CurrentState;
    }
    public static class MatchExtensions
    {
        /// <summary>
        /// Hashes the id's Encoding.Default bytes with MD5. The 16-byte digest is exactly the
        /// length the Guid byte-array constructor requires, and equal strings yield equal Guids,
        /// which is how a room's GameManager and its bots end up in the same NetworkMatch. A null
        /// id throws when it is encoded.
        /// </summary>
        public static Guid ToGuid(this string id)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            byte[] inputBytes = Encoding.Default.GetBytes(id);
            byte[] hashBytes = provider.ComputeHash(inputBytes);

            return new Guid(hashBytes);
        }
    }
}
