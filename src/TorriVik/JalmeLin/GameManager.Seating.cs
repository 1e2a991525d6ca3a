/*
 * Seats players and bots at a networked rummy table and drives the game's flow on both the server
 * and the clients. On the server, CheckActionRequired locks gameState and works in three stages:
 * it kicks queued players, runs pending requests, and then acts on gameState.currentState. In that
 * last stage it seats waiting players, tops up bots through the AddBotIfRequired coroutine and
 * starts per-phase coroutines, and finally it pushes the state with UpdateGameStateToServer. On
 * clients, UpdateNetworkGame reacts to the same state by redrawing seats and the HUD and starting
 * client coroutines. Almost every method reads or changes the shared gameState lists players and
 * waitingPlayers, and removals pass through a remove list that the server later acts on.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using Mirror;
using Random = UnityEngine.Random;

namespace TorriVik.JalmeLin
{
    /// <summary>
    /// Acts as game logic manager. This script reside in server object and controls the logic of Whole game.
    /// This also acts as game logic manager for each player as both share same script.
    /// The core logic of this game resides in this manager to sync all client from server
    /// </summary>
    public partial class GameManager : NetworkBehaviour
    {
        /// <summary>
        /// Seats a joining player in the waiting list. The ID is first taken off the remove list,
        /// so a player who left and came back is not kicked by the next CheckActionRequired pass.
        /// An ID already in players or waitingPlayers is not added again, but the state is still
        /// pushed to clients in either case.
        /// </summary>
        public void AddPlayersToWaitingList(PlayerState newPlayerState)
        {
            gameState.RemovePlayerFromRemoveList(newPlayerState.playerData.playerID);
            if (gameState.waitingPlayers.Exists(x => x.playerData.playerID == newPlayerState.playerData.playerID) == false && gameState.players.Exists(x => x.playerData.playerID == newPlayerState.playerData.playerID) == false)
            {
                // The join is written to the match log only while a match token is set.
                if (!string.IsNullOrWhiteSpace(gameState.currentMatchToken))
                {
                    SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameTocken: gameState.currentMatchToken, actionName: "Add Player", newPlayerState.playerData.playerID, amount: "0", gameState.currentDeal, newPlayerState.playerData.isBot, fullLog: GetPlayerState(newPlayerState.playerData.playerID).playerData.playerName + " join this game");
                }
                // The seat index is fixed here at join time, and AddPlayersToGame later orders
                // players by this index.
                newPlayerState.myIndex = getUiIndex(); //until its not full
                // The table size is copied into the shared state on each new join, so clients read
                // it from gameState.
                gameState.playerCount = gameController.CurrentGamePlayerCount;

                gameState.waitingPlayers.Add(newPlayerState);
            }

            UpdateGameStateToServer();
        }
        /// <summary>
        /// Moves every spectator from players back to waitingPlayers. The copy has to run before
        /// RemoveAll, or the spectator states would be lost. CheckActionRequired calls this in
        /// GameStart before AddPlayersToGame(true), and that method skips spectators, so they stay
        /// in the waiting list.
        /// </summary>
        public void ToggleSpectatorUsers()
        {
            gameState.waitingPlayers.AddRange(gameState.players.Where(x => x.isSpectator).ToList());
            gameState.players.RemoveAll(x => x.isSpectator);
        }
        /// <summary>
        /// Binds each local PlayerManager to its seat and passes repositionUI through as reset to
        /// each InitPlayerManager coroutine. With repositionUI set, every seat is cleared first so
        /// the seats can be laid out again.
        /// </summary>
        public void LinkPlayerManagerToUI(bool repositionUI = false)
        {
            //For rejoin clear all the players
            if (repositionUI == true)
            {
                foreach (PlayerUI _playerUI in GameHUD.instance.playerUIDetails)
                {
                    _playerUI.ClearUI();
                }
            }

            foreach (PlayerManager _playerMng in playerManagerList)
            {
                StartCoroutine(_playerMng.InitPlayerManager(reset: repositionUI));
            }

            // Seat statuses are drawn only when the local player's own ID resolves to a state with
            // a non-empty ID. Seated or waiting players that have no PlayerManager then get their
            // seat drawn directly from their PlayerState.
            if (!string.IsNullOrWhiteSpace(GetPlayerState(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID()).playerData.playerID))
            {

                foreach (PlayerState ps in gameState.players)
                {
                    if (!playerManagerList.Exists(x => x.playerID == ps.playerData.playerID))
                    {
                        //Update UI for game Ready
                        GetUI(targetPlayfabID: ps.playerData.playerID).UpdateStatus(ps: ps, check: false);
                    }
                }

                foreach (PlayerState ps in gameState.waitingPlayers)
                {
                    if (!playerManagerList.Exists(x => x.playerID == ps.playerData.playerID))
                    {
                        //Update UI for game Ready
                        GetUI(targetPlayfabID: ps.playerData.playerID).UpdateStatus(ps: ps, check: false);
                    }
                }
            }

        }


        /// <summary>
        /// Returns true when the ID is in players or in waitingPlayers. The remove list is not
        /// consulted, so a player who is queued for removal still counts as in the game.
        /// </summary>
        public bool FindPlayerInGame(string id)
        {
            foreach (PlayerState playerState in gameState.players)
            {
                if (playerState.playerData.playerID == id)
                {
                    return true;
                }
            }
            foreach (PlayerState playerState in gameState.waitingPlayers)
            {
                if (playerState.playerData.playerID == id)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Server coroutine that marks every waiting player inactive, asks clients to answer
        /// through CheckInactiveClient, waits 1.5 seconds, and then queues each human who is still
        /// inactive for removal. Bots are never queued. It does nothing while players is empty,
        /// even if players are waiting.
        /// </summary>
        IEnumerator CheckForKickInactivePlayer()
        {
            if (gameState.players.Count == 0)
            {
                yield break;
            }
            // The IDs are copied before the wait because the lists can change while the coroutine
            // is paused.
            List<string> playerList = new List<string>();
            foreach (PlayerState player in gameState.waitingPlayers)
            {
                player.isActive = false;
                playerList.Add(player.playerData.playerID);
            }

            Debug.Log("Server call CLIENTRPC for check inactive client ::::: ");
            CheckInactiveClient();
            yield return new WaitForSeconds(1.5f);

            foreach (string playerid in playerList)
            {
                // The empty-ID check skips IDs that no longer resolve to a seated state after the
                // wait.
                PlayerState playerState = GetPlayerState(playerid);
                if (!string.IsNullOrWhiteSpace(playerState.playerData.playerID))
                {
                    if (!playerState.isActive)
                    {
                        if (playerState.playerData.isBot == false)
                        {
                            gameState.AddPlayerToRemoveList(playerState.playerData.playerID);
                        }
                    }
                }
            }

            // The handle is cleared once the check has run, so a new check can be started later.
            CheckForKickInactivePlayerCoroutin = null;
            UpdateGameStateToServer();

            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Holds isAddingBot for three seconds after a throttled or unusable bot response, then
        /// clears it.
        /// </summary>
        IEnumerator SetDelayToBot()
        {
            yield return new WaitForSeconds(3);
            isAddingBot = false;
        }
        /// <summary>
        /// Collects the IDs of bots in players and then waitingPlayers. The list is passed to
        /// GetABotECS together with the boot amount and the game mode.
        /// </summary>
        public List<string> GetBotList()
        {

            List<string> _temp = new List<string>();
            foreach (PlayerState ps in gameState.players)
            {
                if (ps.playerData.isBot)
                {
                    _temp.Add(ps.playerData.playerID);
                }
            }
            foreach (PlayerState ps in gameState.waitingPlayers)
            {
                if (ps.playerData.isBot)
                {
                    _temp.Add(ps.playerData.playerID);
                }
            }
            return _temp;
        }
        /// <summary>
        /// Server coroutine that may add one bot and then restarts itself while the table still has
        /// room. It stops and clears isBotAddingInGame in several cases: no human is seated, the
        /// room is hidden or closed, botLimit or the table size is reached, the phase is outside
        /// the join window, or three or more humans are seated outside deal rummy. Callers restart
        /// it by name with StopCoroutine and then StartCoroutine, so a restart replaces a running
        /// copy.
        /// </summary>
        public IEnumerator AddBotIfRequired()
        {
            lastBotAddingTime = NetworkTime.time;
            // Humans are counted as all seats minus bots. For example, with two seats both held by
            // bots the count is 0 and no bot is added.
            if (gameState.players.Count + gameState.waitingPlayers.Count - GetBotCountInGame() == 0)
            {
                isBotAddingInGame = false;
                yield break;
            }
            if (!roomInfo.isVisible || roomInfo.isClosed)
            {
                isBotAddingInGame = false;
                yield break;
            }

            if (GetBotCountInGame() >= botLimit || (gameState.players.Count + gameState.waitingPlayers.Count == gameController.CurrentGamePlayerCount))
            {
                isBotAddingInGame = false;
                yield break;
            }
            // Bots join only in WaitingForPlayers, or in GameStart while more than 3 seconds of
            // the 12 after gameStartTime remain. Example: with gameStartTime 100, at time 108 the
            // sum is 4 and a bot may join, but at time 109 it is 3 and the coroutine stops.
            if (gameState.currentState != (int)GameFlowStates.WaitingForPlayers && (gameState.currentState != (int)GameFlowStates.GameStart
                || (gameState.gameStartTime + 12 - NetworkTime.time) <= 3))
            {
                isBotAddingInGame = false;
                yield break;
            }
            // Example: with 3 humans seated at a point rummy table no bot is added, while deal
            // rummy ignores this cap.
            if (gameState.players.Count + gameState.waitingPlayers.Count - GetBotCountInGame() >= 3 && gameController.CurrentGameMode != GameMode.DEALRUMMY)
            {
                isBotAddingInGame = false;
                yield break;
            }
            // The integer form of Random.Range excludes its maximum, so the wait is 2 or 3
            // seconds.
            int TimeToAdd = Random.Range(2, 4);
            yield return new WaitForSeconds(TimeToAdd);
            // The limits are checked again after the wait because players may have joined
            // meanwhile.
            if (GetBotCountInGame() >= botLimit || (gameState.players.Count + gameState.waitingPlayers.Count == gameController.CurrentGamePlayerCount))
            {
                isBotAddingInGame = false;
                yield break;
            }
            LoggerUtils.Log("7");
            gameState.hasBot = true;
            // A local server asks the remote bot service for a bot; otherwise a bot is built here
            // with a numbered ID.
            if (SingletonMonoBehaviour<GameController>.Instance.isLocalServer)
            {
                try
                {
                    SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetABotECS(gameController._GameModeModel.BootAmount, gameState.gameController.CurrentGameMode.ToString(), GetBotList(), ((result) =>
                    {
                        // A throttled reply adds no bot and releases isAddingBot after three
                        // seconds. The coroutine is not restarted from this branch.
                        if (result.Contains("Too Many Requests"))
                        {
                            StartCoroutine(SetDelayToBot());
                            return;
                        }
                        var jsonResponse = SimpleJSON.JSON.Parse(result);
                        isAddingBot = false;

                        if (jsonResponse["code"] == 200)
                        {
                            // A status whose text is shorter than 20 characters adds no bot and
                            // takes the same three-second delay.
                            if (jsonResponse["status"].ToString().Length < 20)
                            {
                                StartCoroutine(SetDelayToBot());
                                return;
                            }

                            PlayerData playerData = new PlayerData();
                            playerData.playerID = (string)jsonResponse["status"]["player_playfab_id"];

                            playerData.playerName = (string)jsonResponse["status"]["player_name"];
                            playerData.playerName = playerData.playerName.Replace(" ", "_");
                            Debug.Log("Bot not added 0.9");

                            // Balances are random integers from 10000 up to 49999. Money copies
                            // gold at cash tables and silver otherwise.
                            playerData.silver = UnityEngine.Random.Range(10000, 50000);
                            Debug.Log("Bot not added 0.10");

                            playerData.gold = UnityEngine.Random.Range(10000, 50000);
                            if (gameController.CurrentAmountType == CashType.CASH)
                            {
                                playerData.money = playerData.gold;
                            }
                            else
                            {
                                playerData.money = playerData.silver;
                            }

                            playerData.isBot = true;
                            playerData.avatarIndex = 1;
                            // The avatar value from the service is used when present; otherwise a
                            // random index into avatharPicture is stored as text.
                            if (!string.IsNullOrWhiteSpace((string)jsonResponse["status"]["avatar_id"]))
                            {
                                playerData.profilePicURL = (string)jsonResponse["status"]["avatar_id"];
                            }
                            else
                            {
                                playerData.profilePicURL = Random.Range(0, SingletonMonoBehaviour<GameController>.Instance.avatharPicture.Length).ToString();
                            }

                            PlayerState botPlayer = new PlayerState();
                            botPlayer.ResetState();
                            botPlayer.playerData = playerData;

                            //send to server for verify bot has expalin not more then two bot in a single game
                            if (GetBotCountInGame() < botLimit && gameState.players.Count + gameState.waitingPlayers.Count < gameController.CurrentGamePlayerCount)
                            {
                                MirrorManager.instance.AddBot(botPlayer, this);
                            }


                            // If room still remains after AddBot, the coroutine is restarted to
                            // try for another bot.
                            if (GetBotCountInGame() < botLimit && gameState.players.Count + gameState.waitingPlayers.Count < gameController.CurrentGamePlayerCount)
                            {
                                StopCoroutine(methodName: "AddBotIfRequired");
                                StartCoroutine(methodName: "AddBotIfRequired");
                            }
                        }
                    }));
                }
                catch (Exception)
                {
                    throw;
                }

            }
            else
            {

                PlayerData pData = new PlayerData();
                // Local bot IDs count up from the current bot total. For example, with one bot
                // seated the new bot is "bot 2", and its name matches its ID.
                pData.playerID = "bot " + (GetBotCountInGame() + 1).ToString();
                pData.playerName = "bot " + (GetBotCountInGame() + 1).ToString();
                pData.silver = UnityEngine.Random.Range(10000, 50000);
                pData.gold = UnityEngine.Random.Range(10000, 50000);
                try
                {
                    if (gameController.CurrentAmountType == CashType.CASH)
                    {
                        pData.money = pData.gold;
                    }
                    else
                    {
                        pData.money = pData.silver;
                    }
                }
                catch (Exception)
                {
                    // If the amount type cannot be read, the bot's money falls back to 0.
                    pData.money = 0;
                }

                pData.isBot = true;
                pData.avatarIndex = 1;
                pData.profilePicURL = Random.Range(0, SingletonMonoBehaviour<GameController>.Instance.avatharPicture.Length).ToString();

                PlayerState botPlayer = new PlayerState();
                botPlayer.ResetState();
                botPlayer.playerData = pData;

                //send to server for verify bot has expalin not more then two bot in a single game
                MirrorManager.instance.AddBot(botPlayer, this);

                // This check only decides whether to restart for another bot.
                if (GetBotCountInGame() < botLimit && gameState.players.Count + gameState.waitingPlayers.Count < gameController.CurrentGamePlayerCount)
                {
                    StopCoroutine(methodName: "AddBotIfRequired");
                    StartCoroutine(methodName: "AddBotIfRequired");
                }
            }
        }

        /// <summary>
        /// Server tick that moves gameState forward one step and then sends it to all clients.
        /// Everything runs under a lock on gameState. First, while currentState is 0 or 1, in point
        /// rummy or the first deal, players on the remove list are kicked. Then queued requests
        /// run, and then the current phase is handled.
        /// </summary>
        [Server]
        public void CheckActionRequired()
        {
            lock (gameState)
            {
                if (gameState.currentState == 0 || gameState.currentState == 1)
                {
                    if (gameController.CurrentGameMode == GameMode.POINTRUMMY || gameState.currentDeal == 1)
                    {
                        for (int i = 0; i < gameState.removedPlayers.Count; i++)
                        {
                            // Each pass reads the first queued ID. A kick takes that ID off the
                            // remove list before InactiveUserKick runs.
                            PlayerState p = GetPlayerState(gameState.removedPlayers[0]);
                            // An empty ID means the queued entry no longer resolves to a seated
                            // state, and the returned state object is removed from players.
                            if (string.IsNullOrWhiteSpace(p.playerData.playerID))
                            {
                                gameState.players.Remove(p);
                            }
                            else if (gameState.removedPlayers.Contains(p.playerData.playerID))
                            {
                                if (gameState.currentState == 0 || gameState.currentState == 1)
                                {
                                    if (gameController.CurrentGameMode == GameMode.POINTRUMMY || gameState.currentDeal == 1)
                                    {
                                        gameState.RemovePlayerFromRemoveList(p.playerData.playerID);
                                        InactiveUserKick(p.playerData.playerID, "You have been removed from the previous game.");
                                    }
                                }
                            }
                        }
                    }
                }


                // Every queued request runs, and its ID is recorded as completed. A copy is walked and
                // each request is marked before it runs: its action can push the state, which runs this
                // check again, and a request must not run twice.
                foreach (SWEvent _event in requestList.ToList())
                {
                    // The live-list check also skips a request that an earlier action removed from
                    // requestList during this walk.
                    if (!requestList.Contains(_event) || completedRequests.Contains(_event.GetEventID()))
                    {
                        continue;
                    }
                    // Add processes requests and make sure they aren't serviced again.
                    completedRequests.Add(_event.GetEventID());
                    // Just invoke the event action
                    _event.eventAction.Invoke();
                }

                switch (gameState.currentState)
                {
                    case (int)GameFlowStates.WaitingForPlayers:
                        // WaitingForPlayers restarts bot filling and drops the start-timer handle.
                        // AddPlayersToGame(false) may then move the table to GameStart and stamp a
                        // fresh gameStartTime.
                        StopCoroutine(methodName: "AddBotIfRequired");
                        StartCoroutine(methodName: "AddBotIfRequired");
                        if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
                        {
                            // Point rummy also runs its bot cleanup while the table is waiting.
                            CheckForRemoveAllBots();
                        }
                        StartGameTimerCoroutine = null;
                        AddPlayersToGame(false);
                        break;
                    case (int)GameFlowStates.GameStart:
                        // Spectators go back to waiting first. AddPlayersToGame(true) then seats
                        // latecomers without resetting gameStartTime, and the server start timer
                        // starts only once, guarded by its handle.
                        ToggleSpectatorUsers();
                        StopCoroutine(methodName: "AddBotIfRequired");
                        StartCoroutine(methodName: "AddBotIfRequired");
                        AddPlayersToGame(true);
                        if (StartGameTimerCoroutine == null)
                        {
                            StartGameTimerCoroutine = StartCoroutine(methodName: "StartGameTimerServer");
                        }
                        isWinnerDisplayedServer = false;
                        break;
                    case (int)GameFlowStates.Shuffling:
                        // Shuffling clears the winner and shuffle flags, so the next DisplayWinner
                        // and WinnerReward phases can run their work again.
                        isWinnerDisplayedServer = false;
                        isSufflingCardsServer = false;
                        CheckBotTurn();
                        break;

                    case (int)GameFlowStates.Joker:

                        // isTossServer makes the toss run once per deal. DealCards resets it while
                        // it waits out the start window.
                        if (!isTossServer)
                        {
                            isTossServer = true;
                            StartCoroutine(methodName: "TossProcessServer");
                        }

                        break;
                    case (int)GameFlowStates.DisplayWinner:
                        StartCoroutine(ShowWinnerServer());
                        // The start timer is stopped and its handle cleared, so the next GameStart
                        // can start it again.
                        StopCoroutine(methodName: "StartGameTimerServer");
                        StartGameTimerCoroutine = null;

                        break;
                    case (int)GameFlowStates.Attendence:

                        // The declare check starts once per Attendence phase. CheckDeclardMaster
                        // clears the handle when it ends.
                        if (CheckForDeclareServer == null)
                        {
                            CheckForDeclareServer = StartCoroutine(CheckDeclardMaster());
                        }
                        break;
                    case (int)GameFlowStates.WinnerReward:
                        // The flag is set before the coroutine starts, so repeated ticks in
                        // WinnerReward start it only once; the Shuffling phase clears the flag.
                        if (!isSufflingCardsServer)
                        {
                            isSufflingCardsServer = true;
                            StartCoroutine(SufflingCardsServer());
                        }
                        break;
                }

                // Update all clients with the current gamestate
                UpdateGameStateToServer();
            }
        }

        /// <summary>
        /// Client-side counterpart of CheckActionRequired: it redraws the seats and then applies
        /// the HUD for the current phase. Nothing runs until isReadyToRunGameLogic is set, and
        /// refreshGameTime records when each update was applied. Flags and coroutine handles make
        /// per-phase animations start only once, even though this runs for every state update.
        /// </summary>
        public void UpdateNetworkGame()
        {
            if (!isReadyToRunGameLogic)
            {
                return;
            }

            refreshGameTime = NetworkTime.time;
            lock (gameState)
            {
                try
                {
                    // A failure while redrawing the seats is swallowed, so the phase handling
                    // below still runs.
                    UpdateUI();
                }
                catch
                {

                }

                LoggerUtils.Log("Update Network Game Called  " + gameState.currentState);
                switch (gameState.currentState)
                {
                    case (int)GameFlowStates.WaitingForPlayers:
                        // WaitingForPlayers resets the per-game client flags and stops the
                        // countdown, so the next GameStart starts it fresh.
                        isRejoin = false;
                        startGameTimerCoroutineClient = null;
                        StopCoroutine("StartGameTimerClient");
                        isWinnerDisplayed = false;
                        GameHUD.instance.scorePannel.SetActive(value: false);
                        GameHUD.instance.poolSplitScreen.HideSplitScreen();
                        setGameInfoData();

                        GameHUD.instance.declarePannel.SetActive(false);
                        GameHUD.instance.activateExitButton(exit: true);
                        GameHUD.instance.DiscardBtnGo.SetActive(false);
                        LinkPlayerManagerToUI();
                        GameHUD.instance.ResetHud();
                        GameHUD.instance.HideHud();
                        GameHUD.instance.tableNoti.SetActive(true);
                        // Deal rummy shows the seat count, so 3 seated at a 6-seat table reads "(
                        // 3 / 6 )". Other modes show plain text.
                        if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.DEALRUMMY)
                        {
                            GameHUD.instance.setTableNotification(msg: "Waiting for players to join ( " + (gameState.players.Count + gameState.waitingPlayers.Count) + " / " + SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount + " )");
                        }
                        else
                        {
                            GameHUD.instance.setTableNotification(msg: "Waiting for players to join");
                        }
                        break;

                    case (int)GameFlowStates.GameStart:
                        GameHUD.instance.DiscardBtnGo.SetActive(false);
                        GameHUD.instance.poolSplitScreen.HideSplitScreen();
                        GameHUD.instance.declarePannel.SetActive(false);
                        setGameInfoData();

                        GameHUD.instance.ResetHud();
                        LinkPlayerManagerToUI();
                        // The countdown starts once per GameStart. Its handle is cleared in
                        // WaitingForPlayers, Shuffling and DisplayWinner.
                        if (startGameTimerCoroutineClient == null)
                        {
                            startGameTimerCoroutineClient = StartCoroutine("StartGameTimerClient");
                        }
                        GameHUD.instance.HideHud();
                        break;

                    case (int)GameFlowStates.Shuffling:
                        // Clearing isSufflingCards and isToss lets the WinnerReward shuffle and
                        // the Joker toss play again in the next round.
                        isSufflingCards = false;

                        isToss = false;
                        GameHUD.instance.DisableTableNotification("Shuffling cards");

                        // A player who has dropped sees their hand dulled.
                        if (myPlayerState.hasDrop)
                        {
                            SingletonMonoBehaviour<HandCardManager>.Instance.DullCards();
                        }

                        CheckForDealingCards();
                        setGameInfoData();

                        // Only the handle is cleared, without stopping the coroutine, so the next
                        // Attendence phase can start CheckDeclard again.
                        if (CheckForDeclare != null)
                        {
                            CheckForDeclare = null;
                        }

                        GameHUD.instance.scorePannel.SetActive(value: false);
                        GameHUD.instance.declarePannel.SetActive(false);
                        isWinnerDisplayed = false;
                        // Exit is offered at silver tables, or when the local player is completed,
                        // being dropped or dropped.
                        GameHUD.instance.activateExitButton(
                            exit: gameState.gameController.CurrentAmountType == CashType.SILVER ||
                            myPlayerState.currentState == (int)GameplayState.Completed ||
                            myPlayerState.currentState == (int)GameplayState.BeingDropped ||
                            myPlayerState.currentState == (int)GameplayState.Dropped
                        );
                        SetTestingCardDetails();

                        UpdatePlayingPlayer();
                        CheckMyTurn();
                        startGameTimerCoroutineClient = null;
                        break;

                    case (int)GameFlowStates.Joker:
                        GameHUD.instance.scorePannel.SetActive(value: false);
                        GameHUD.instance.declarePannel.SetActive(false);
                        LoggerUtils.Log("TossProcess Client Called 0 " + isToss, LogLevel.Verbose);
                        // The toss animation starts once per round, and Shuffling clears isToss
                        // again.
                        if (!isToss)
                        {
                            isToss = true;
                            LoggerUtils.Log("TossProcess Client Called 1");
                            StartCoroutine(TossProcess(0));
                        }
                        break;

                    case (int)GameFlowStates.DisplayWinner:
                        LoggerUtils.Log("winner display 1 " + GameHUD.instance.poolSplitScreen.gameObject.activeSelf +
                            "  ----  " +
                            GameHUD.instance.rejoinPopup.gameObject.activeSelf +
                            "  ----  " +
                            GameHUD.instance.scorePannel.activeSelf);
                        StartCoroutine(ShowWinner());
                        GameHUD.instance.DiscardBtnGo.SetActive(false);
                        GameHUD.instance.activateExitButton(exit: true);
                        GameHUD.instance.HideHud();
                        startGameTimerCoroutineClient = null;
                        StopCoroutine("StartGameTimerClient");
                        break;

                    case (int)GameFlowStates.Attendence:
                        // Only a player still in the Waiting state runs the dealing check during
                        // Attendence.
                        if (myPlayerState.currentState == (int)GameplayState.Waiting)
                        {
                            CheckForDealingCards();
                        }

                        Debug.Log($"<color=aqua>CheckDeclard :::: Is CheckForDeclare null {CheckForDeclare == null}</color>");
                        // CheckDeclard starts once per Attendence phase, guarded by its handle.
                        if (CheckForDeclare == null)
                        {
                            CheckForDeclare = StartCoroutine(CheckDeclard());
                        }
                        break;

                    case (int)GameFlowStates.WinnerReward:
                        // The shuffle animation plays once per round, and only within 2 seconds
                        // after gameStartTime. Example: with gameStartTime 50, a state arriving at
                        // 51.5 plays it, but one arriving at 52.5 does not.
                        if (!isSufflingCards && (gameState.gameStartTime + 2) >= NetworkTime.time)
                        {
                            isSufflingCards = true;
                            GameHUD.instance.SuffleCards();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the phase as its raw integer value.
        /// </summary>
        public int GetCurrentGameState()
        {
            return gameState.currentState;
        }



        /// <summary>
        /// Refreshes the testing panel only when the HUD has one.
        /// </summary>
        public void SetTestingCardDetails()
        {
            if (GameHUD.instance.testingPannel != null)
            {
                GameHUD.instance.testingPannel.UpdateCardDetails();
            }
        }

        /// <summary>
        /// Removes the player from the lists on the server, pushes the state, and then sends the
        /// kick with its message. The kick is sent only when GetPlayerManager returns a manager
        /// that carries this ID.
        /// </summary>
        public void InactiveUserKick(string playerid, string message)
        {
            RemoveFromGameByServer(playerid);
            UpdateGameStateToServer();
            if (GetPlayerManager(playerid).playerID == playerid)
            {
                GetPlayerManager(playerid).ServerKick(message: message);
            }
        }

        /// <summary>
        /// Only queues the ID for removal, so nothing leaves the lists until the server acts on the
        /// remove list. An unknown ID is ignored. The check argument decides whether the state is
        /// pushed right away.
        /// </summary>
        public void RemoveFromGame(string playerID, bool check)
        {
            if (gameState.players.Exists(x => x.playerData.playerID == playerID))
            {
                gameState.AddPlayerToRemoveList(playerID);
            }
            else if (gameState.waitingPlayers.Exists(x => x.playerData.playerID == playerID))
            {
                gameState.AddPlayerToRemoveList(playerID);
            }

            if (check)
            {
                UpdateGameStateToServer();
            }
        }

        /// <summary>
        /// Removes the ID at once from whichever list holds it, checking players first. It then
        /// clears the queue entry and reports the disconnect to MirrorManager. An ID that is in
        /// neither list is left alone, including any queue entry it has.
        /// </summary>
        public void RemoveFromGameByServer(string playerID)
        {
            if (gameState.players.Exists(x => x.playerData.playerID == playerID))
            {
                gameState.players.RemoveAll(x => x.playerData.playerID == playerID);
                gameState.RemovePlayerFromRemoveList(playerID);
                MirrorManager.instance.PlayerDisconnected(playerID, roomInfo.roomName);
            }
            else if (gameState.waitingPlayers.Exists(x => x.playerData.playerID == playerID))
            {
                gameState.waitingPlayers.RemoveAll(x => x.playerData.playerID == playerID);
                gameState.RemovePlayerFromRemoveList(playerID);
                MirrorManager.instance.PlayerDisconnected(playerID, roomInfo.roomName);
            }
        }


        public void GlobalMessage(string _globalInfo)
        {
            // A client, host included, sends the message through GlobalMessageServer; a server
            // with no client part calls GlobalMessageClient directly.
            if (isClient)
            {
                GlobalMessageServer(_globalInfo);
            }
            else
            {
                GlobalMessageClient(_globalInfo);
            }
        }

        #region Game Master's Functions

        /// <summary>
        /// Updates all of the player UI elements with the players in the game
        /// </summary>
        public void UpdateUI()
        {
            // Only occupied seats are checked. Each seat's state comes from players, then from
            // waitingPlayers, and is null when the ID is in neither list.
            foreach (PlayerUI ui in GameHUD.instance.playerUIDetails)
            {
                if (ui.IsFull())
                {
                    PlayerState _tempPlayerState = new PlayerState();

                    if (gameState.players.Exists(x => x.playerData.playerID == ui.playerID))
                    {
                        _tempPlayerState = gameState.players.Find(x => x.playerData.playerID == ui.playerID);
                    }
                    else if (gameState.waitingPlayers.Exists(x => x.playerData.playerID == ui.playerID))
                    {
                        _tempPlayerState = gameState.waitingPlayers.Find(x => x.playerData.playerID == ui.playerID);
                    }
                    else
                    {
                        _tempPlayerState = null;
                    }


                    // When the seat has a PlayerManager, a state that was found is pushed to it.
                    // If the state is missing and the seat is the local player's,
                    // WaitForPlayerInGameState starts once, guarded by the handle on myPlayer.
                    // Every seat with a missing state then gets a delayed clear check.
                    if (!string.IsNullOrWhiteSpace(GetPlayerManager(ui.playerID).GetPlayerID()))
                    {
                        if (_tempPlayerState != null)
                        {
                            GetPlayerManager(ui.playerID).UpdatePlayerState(_tempPlayerState);
                        }
                        else
                        {
                            if (ui.playerID == SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID())
                            {
                                if (myPlayer.WaitForPlayerInGameStateCoroutine == null)
                                {
                                    myPlayer.WaitForPlayerInGameStateCoroutine = StartCoroutine(GetPlayerManager(ui.playerID).WaitForPlayerInGameState());
                                }
                            }
                            StartCoroutine(CheckPlayerManagerAndClearUI(ui));
                        }
                    }
                    else
                    {
                        // With no PlayerManager, the seat still shows the state but is marked
                        // disconnected. When the state is missing as well, the seat is cleared.
                        if (_tempPlayerState != null)
                        {
                            //Update UI for game Ready
                            ui.UpdateStatus(ps: _tempPlayerState, check: false);
                            ui.SetDisconnected();
                        }
                        else if (_tempPlayerState == null)
                        {
                            ui.ClearUI();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears each occupied seat whose ID is on the remove list and takes that ID off the list.
        /// It does nothing while the list is empty.
        /// </summary>
        private void RemoveUnusedPlayerUI()
        {
            if (gameState.removedPlayers.Count == 0)
            {
                return;
            }
            foreach (PlayerUI ui in GameHUD.instance.playerUIDetails)
            {
                if (ui.IsFull() && gameState.removedPlayers.Exists(x => x == ui.playerID))
                {
                    gameState.RemovePlayerFromRemoveList(ui.playerID);
                    ui.ClearUI();
                }
            }
        }

        /// <summary>
        /// Waits one second, then clears the seat if GetPlayerManager returns a manager with a
        /// non-empty ID for it.
        /// </summary>
        IEnumerator CheckPlayerManagerAndClearUI(PlayerUI playerUI)
        {
            yield return new WaitForSeconds(1);
            if (!string.IsNullOrWhiteSpace(GetPlayerManager(playerUI.playerID).GetPlayerID()))
            {
                playerUI.ClearUI();
            }
        }



        /// <summary>
        /// Once at least two players are seated in total, non-spectator waiting players move into
        /// players, and players is ordered by myIndex so play follows the seats. Private tables
        /// stop there. At other tables with two or more players, everyone is marked Ready, and a
        /// table that has not started moves to GameStart with a fresh gameStartTime. If only one
        /// active player remains, the table falls back to WaitingForPlayers and all players return
        /// to waiting.
        /// </summary>
        [Server]
        public void AddPlayersToGame(bool isGameStarted)
        {
            if (gameState.waitingPlayers.Count + gameState.players.Count > 1)
            {
                foreach (PlayerState ps in gameState.waitingPlayers)
                {
                    //now avoiding spectator from game
                    if (!ps.isSpectator && !gameState.players.Exists(x => x.playerData.playerID == ps.playerData.playerID))
                    {
                        gameState.players.Add(ps);
                    }
                }

                // Every non-spectator leaves waitingPlayers, including entries skipped above
                // because they were already in players.
                gameState.waitingPlayers.RemoveAll(x => !x.isSpectator);

                gameState.players = gameState.players.OrderBy(x => x.myIndex).ToList();
            }


            if (gameController.CurrentGameType == GameType.PRIVATE)
            {
                return;
            }

            bool checkTime = true;

            if (gameController.CurrentGameMode == GameMode.DEALRUMMY)
            {
                checkTime = false;
            }

            if (gameState.players.Count > 1)
            {
                // Deal rummy starts only with a full table. For example, 3 players at a 4-seat
                // table keep waiting, while a point rummy table starts with 2.
                if (checkTime || gameController.CurrentGamePlayerCount == gameState.players.Count)
                {
                    foreach (PlayerState ps in gameState.players)
                    {
                        ps.currentState = (int)GameplayState.Ready;
                    }

                    if (!isGameStarted)
                    {
                        StopCoroutine(methodName: "AddBotIfRequired");
                        StartCoroutine(methodName: "AddBotIfRequired");
                        gameState.currentState = (int)GameFlowStates.GameStart;
                        gameState.gameStartTime = NetworkTime.time;
                    }
                }
            }

            if (GetActivePlayerCount() == 1)
            {
                gameState.currentState = (int)GameFlowStates.WaitingForPlayers;
                if (gameState.players.Count != 0)
                {
                    isGameStarted = false;
                    gameState.waitingPlayers.AddRange(gameState.players);
                    gameState.players.Clear();

                }
            }
        }





        #endregion

        #region Sharing Function With Both Logic Declared Here

        /// <summary>
        /// Looks only at players, so a bot that is still waiting does not count.
        /// </summary>
        public bool IsBotInGame()
        {
            foreach (PlayerState ps in gameState.players)
            {
                if (ps.playerData.isBot)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With isingame set, only bots in players are counted; by default waiting bots are counted
        /// too. Example: one bot playing and one waiting gives 1 with isingame and 2 without.
        /// </summary>
        public int GetBotCountInGame(bool isingame = false)
        {
            int count = 0;
            foreach (PlayerState ps in gameState.players)
            {
                if (ps.playerData.isBot)
                {
                    count++;
                }
            }
            if (isingame)
            {
                return count;
            }
            foreach (PlayerState ps in gameState.waitingPlayers)
            {
                if (ps.playerData.isBot)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns the first bot, checking players before waitingPlayers. When there is no bot it
        /// returns a new empty PlayerState, so callers must check its ID rather than test for null.
        /// </summary>
        public PlayerState GetBotInGame()
        {
            foreach (PlayerState ps in gameState.players)
            {
                if (ps.playerData.isBot)
                {
                    return ps;
                }
            }
            foreach (PlayerState ps in gameState.waitingPlayers)
            {
                if (ps.playerData.isBot)
                {
                    return ps;
                }
            }
            return new PlayerState();
        }


        /// <summary>
        /// Fills the game-info panel. Point rummy shows BootAmount as the per-point value and bases
        /// the max win on BootAmount × 80, while other modes use BootAmount itself. Deal rummy caps
        /// the round shown at dealCount, so deal 4 of 3 reads "Round : 3 / 3".
        /// </summary>
        private void setGameInfoData()
        {
            var _gameGeneralDataModel = new GameData();
            double gameWinValue;
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POINTRUMMY)
            {
                _gameGeneralDataModel.gameAmountTxt = "Per Point";
                gameWinValue = (SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount * 80);

                _gameGeneralDataModel.gameRoundVal = "-";
                _gameGeneralDataModel.gameAmountVal = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount, true);
            }
            else
            {
                _gameGeneralDataModel.gameRoundTxt = "-";
                _gameGeneralDataModel.gameAmountTxt = "Amount";
                gameWinValue = SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount;
                _gameGeneralDataModel.gameAmountVal = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(gameWinValue, true);
                if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.DEALRUMMY)
                {
                    _gameGeneralDataModel.gameRoundTxt = "No Of Rounds";
                    _gameGeneralDataModel.gameRoundVal = "Round : " + (gameState.currentDeal > gameState.dealCount ? gameState.dealCount : gameState.currentDeal) + " / " + gameState.dealCount;

                }
                else
                {
                    _gameGeneralDataModel.gameRoundTxt = "Current Round";
                    _gameGeneralDataModel.gameRoundVal = "Round " + gameState.currentDeal;
                }
            }


            _gameGeneralDataModel.gameModeTxt = "Game Mode";
            _gameGeneralDataModel.gameModeVal = SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name;

            _gameGeneralDataModel.gameWinTxt = "Max Win Amount";
            LoggerUtils.Log("Amountttttttt" + gameWinValue + "___" + gameState.playerCount, LogLevel.Verbose);
            // The multiplier is the table size while currentRound is 0 and the phase is not
            // Shuffling, and gameState.playerCount otherwise. Example: point rummy with BootAmount
            // 2 at a 6-seat table in round 0 gives 2 × 80 × 6 = 960.
            _gameGeneralDataModel.gameWinVal = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(gameWinValue * (gameState.currentState != (int)GameFlowStates.Shuffling && gameState.currentRound == 0 ? gameController.CurrentGamePlayerCount : gameState.playerCount), true);
            LoggerUtils.Log("Amountttttttt" + _gameGeneralDataModel.gameWinVal, LogLevel.Verbose);

            GameHUD.instance.gameInfo.SetData(_gameGeneralDataModel);
        }

        /// <summary>
        /// Returns the pooled card objects under BotcardHolder by disabling each one. It does
        /// nothing if the holder is missing.
        /// </summary>
        void ClearBotCards()
        {
            if (GameHUD.instance.BotcardHolder == null)
            {
                return;
            }
            foreach (PoolObjects card in GameHUD.instance.BotcardHolder.GetComponentsInChildren<PoolObjects>())
            {
                card.DisablePoolObject();
            }
        }

        /// <summary>
        /// Clears the table notification text and then starts DistributeCards.
        /// </summary>
        void SetGameStartUI()
        {
            GameHUD.instance.DisableTableNotification("");
            StartCoroutine(DistributeCards());
        }

        /// <summary>
        /// Makes two passes over the seats and waits 0.05 s for each occupied seat whose player is
        /// in players. For example, 3 seated players give 6 waits, about 0.3 s in total.
        /// </summary>
        public IEnumerator DistributeCards()
        {
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < GameHUD.instance.playerUIDetails.Count; j++)
                {
                    if (GameHUD.instance.playerUIDetails[j].IsFull() &&
                        gameState.players.Exists(x => x.playerData.playerID == GameHUD.instance.playerUIDetails[j].playerID))
                    {
                        yield return new WaitForSeconds(0.05f);
                    }
                }
            }
        }


        /// <summary>
        /// Client countdown for GameStart. The remaining time is (gameStartTimeLimit − 3) − (now −
        /// gameStartTime); for example, a limit of 10 with the game started 4 s ago shows 3
        /// seconds. The loop runs until the phase leaves GameStart.
        /// </summary>
        [Client]
        IEnumerator StartGameTimerClient()
        {
            GameHUD.instance.DisableTableNotification("Starting Game");
            SetGameStartUI();

            yield return new WaitForSecondsRealtime(0.5f);

            // The first computed value is replaced inside the loop before it is shown.
            double _time = NetworkTime.time;
            double _countDuration = (_time - gameState.gameStartTime);
            _countDuration = (gameState.gameStartTimeLimit - 3) - _countDuration;

            do
            {
                _time = NetworkTime.time;

                _countDuration = (_time - gameState.gameStartTime);
                _countDuration = (gameState.gameStartTimeLimit - 3) - _countDuration;
                if (gameState.players.Count != 0)
                {
                    // When the notification was hidden, this pass only re-enables it, and the text
                    // is written on the next pass.
                    if (!GameHUD.instance.tableNoti.activeSelf)
                    {
                        GameHUD.instance.tableNoti.SetActive(true);
                    }
                    else
                    {
                        if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.DEALRUMMY)
                        {
                            // In deal rummy, a limit above 1 or equal to 0 keeps the seat count on
                            // screen. Only a limit above 0 and at most 1 shows the seconds.
                            if (gameState.gameStartTimeLimit > 1  || gameState.gameStartTimeLimit == 0)
                            {
                                GameHUD.instance.setTableNotification(msg: "Waiting for players to join   ( " + (gameState.players.Count + gameState.waitingPlayers.Count) + " / " + SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount + " )");

                            }
                            else if (gameState.gameStartTimeLimit > 0)
                            {
                                GameHUD.instance.DisableTableNotification("Starting game in " + _countDuration.ToString("0.##") + " seconds");
                            }
                            else
                            {
                                GameHUD.instance.DisableTableNotification("Starting game");

                            }
                        }
                        else
                        {
                            // In other modes, any limit above 1 shows the countdown, formatted
                            // with up to two decimals.
                            if (gameState.gameStartTimeLimit > 1)
                            {

                                GameHUD.instance.DisableTableNotification("Starting game in " + _countDuration.ToString("0.##") + " seconds");
                            }
                            else
                            {
                                GameHUD.instance.DisableTableNotification("Starting game");

                            }
                        }

                    }

                    LoggerUtils.Log(GameHUD.instance.tableNoti.activeSelf + " ____ " + _countDuration.ToString());
                }
                else
                {
                    // With no one in players the seat count is shown, and the loop waits an extra
                    // half second before its next pass.
                    GameHUD.instance.setTableNotification(msg: "Waiting for players to join   ( " + (gameState.players.Count + gameState.waitingPlayers.Count) + " / " + SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount + " )");

                    yield return new WaitForSeconds(0.5f);
                }

                // Each pass waits one frame, so the countdown text keeps refreshing. The loop
                // repeats only while the state is still GameStart.
                yield return null;
            } while (gameState.currentState == (int)GameFlowStates.GameStart);
        }
        #endregion

        public void SetCurrentDeckJokerNClone()
        {
        }

    }
}
