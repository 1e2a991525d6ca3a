/*
 * Runs the server side of a rummy round, from the start signal to paying out, using the gameState
 * shared with the client coroutines in GameManager.RoundStart. StartGameTimerServer tells every
 * client to show the countdown and then hands over to DealCards. ShowWinnerServer waits until
 * every player has won, lost or dropped, charges the losers, and pays out the pot in a way that
 * depends on the mode. It then writes the result screen into gameState and starts ResetGameServer.
 * The money helpers AddWinningAmount and AddRemainingAMount change balances and write match logs,
 * GetMatchToken gets the match token with up to three tries, and the bot helpers clear bots from
 * an empty table. Almost every change to gameState is followed by UpdateGameStateToServer, which
 * pushes the new state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirror;
using UnityEngine;

namespace TorriVik.JalmeLin
{
    public partial class GameManager : NetworkBehaviour
    {
        /// <summary>
        /// Starts a round on the server. It sends the countdown RPC to the clients and then yields
        /// DealCards. Because of that yield, this coroutine finishes only after the cards are dealt
        /// or the table has gone back to state 0.
        /// </summary>
        [Server]
        IEnumerator StartGameTimerServer()
        {
            // When the server is not active, this warns and ends without sending anything.
            if (!NetworkServer.active)
            {
                Debug.LogWarning("[Server] function 'System.Collections.IEnumerator TorriVik.JalmeLin.GameManager::StartGameTimerServer()' called when server was not active");
                yield break;
            }
            // The pooled writer must be returned after sending so it can be reused.
            NetworkWriterPooled writer = NetworkWriterPool.Get();
            // Channel 0 is Mirror's reliable channel, so every client gets the start signal. The
            // writer carries no arguments because RpcStartGameTimer takes none.
            this.SendRPCInternal("System.Void TorriVik.JalmeLin.GameManager::RpcStartGameTimer()", writer, 0, true);
            NetworkWriterPool.Return(writer);
            // The server side of the start countdown: wait out the start window, take the boot and deal.
            yield return DealCards();
        }

        /// <summary>
        /// Returns true when the player's money cannot cover the stake for the coming deal.
        /// GameStatUpdate shows the rejoin prompt only when this returns false.
        /// </summary>
        public bool RemovePlayerForInSuffientBalance(PlayerState ps)
        {
            if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
            {
                // Point rummy needs cover for the full 80-point stake, so boot 10 requires at
                // least 800. Deal and pool modes charge only the boot, and only on the first deal.
                if ((gameController._GameModeModel.BootAmount * 80) > ps.playerData.money)
                    return true;
            }
            else
            {
                // Once the first deal is over, this branch never returns true, because later deals
                // in these modes take no boot in DealCards.
                if (gameState.currentDeal == 1 && gameController._GameModeModel.BootAmount > ps.playerData.money)
                    return true;
            }
            // Equal money passes the check because the comparisons are strict. With boot 10 in
            // point rummy, a balance of exactly 800 is enough.
            return false;
        }

        /// <summary>
        /// Every caller in this file uses the result only to play bet or pot animations. It never
        /// uses it to decide who pays or who wins.
        /// </summary>
        PlayerManager GetActivePlayerManager()
        {
            // When no manager has a player ID, this returns a placeholder with an empty ID.
            // Callers check for "" before animating the pot.
            PlayerManager activePlayerManager = new PlayerManager();
            activePlayerManager.NetworkplayerID = "";
            foreach (var item in playerManagerList)
            {
                // Null entries are skipped and the first manager with a non-empty ID is used, so
                // the order of playerManagerList decides which manager plays the animations.
                if (item != null && item.playerID != "")
                {
                    activePlayerManager = item;
                    break;
                }
            }
            return activePlayerManager;
        }

        /// <summary>
        /// Pays out a pot. The net amount after commission is added to gold or silver and to money,
        /// and the gross amount goes to the opponent and statistics records.
        /// </summary>
        void AddWinningAmount(double amount, string playerId)
        {
            var ps = GetPlayerState(playerId);
            // Commission is taken here, so callers pass the gross pot. With pot 1000 and
            // commission 0.1, the winner gets 900, which is also stored as amountWon.
            var winningAmount = amount * (1 - SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetCommissionPercentage());
            // Cash games credit gold and every other amount type credits silver. Money is raised
            // by the same net amount in both cases.
            if (gameController.CurrentAmountType == CashType.CASH)
                ps.playerData.gold += winningAmount;
            else
                ps.playerData.silver += winningAmount;
            ps.playerData.money += winningAmount;
            // amountWon is overwritten, not added to, so if this runs twice for one player, only
            // the last payout is kept.
            ps.amountWon = winningAmount;
            // The transaction log carries the net amount and the deal number, which
            // ShowWinnerServer has already raised by the time this runs.
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(
                gameState.currentMatchToken, MatchLogType.Transaction.ToString(), ps.playerData.playerID,
                winningAmount.ToString() ?? "",
                gameState.currentDeal,
                ps.playerData.isBot,
                $"Add winning amount to {ps.playerData.playerName}");
            // The opponent record and the statistics below receive the gross amount, not the net
            // one.
            SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.AddWinningAmountOpponent(amount,
                gameController.CurrentGameMode == GameMode.POINTRUMMY ? gameController._GameModeModel.BootAmount * 80 : gameController._GameModeModel.BootAmount
                , playerId, gameState.currentMatchToken, gameController.CurrentAmountType, GetBotCountInGame() > 0 ? 1 : 0);
            // Both record calls pass the stake per player, which is 80 × boot in point rummy and
            // the plain boot otherwise, plus a flag of 1 when any bot is at the table.
            SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.UpdateMatchDetailsStatics(amount,
           gameController.CurrentGameMode == GameMode.POINTRUMMY ? gameController._GameModeModel.BootAmount * 80 : gameController._GameModeModel.BootAmount, playerId, gameController.CurrentAmountType,
           GetBotCountInGame() > 0 ? 1 : 0);
        }

        /// <summary>
        /// Asks the local server or PlayFab for a match token and stores it in gameState. Each try
        /// waits for its callback before the next one starts. DealCards starts this without
        /// awaiting it, so dealing goes on while the request is still open.
        /// </summary>
        async Task GetMatchToken()
        {
            // gameStart is set before the first await, so DealCards does not ask for a token again
            // until ShowWinnerServer sets gameStart back to false for the next round.
            gameStart = true;
            int MatchTokenRetry = 0;
            // A whitespace-only token counts as missing. There are at most 3 attempts.
            while (string.IsNullOrWhiteSpace(gameState.currentMatchToken) && MatchTokenRetry < 3)
            {
                // A fresh completion source is needed on each attempt, because SetResult can only
                // be called once per source.
                TaskCompletionSource<bool> IsSomethingLoading = new TaskCompletionSource<bool>();
                MatchTokenRetry++;
                // isLocalServer picks which service is asked. Both branches send the same mode,
                // seat count, boot, amount type, pool point and bot flag.
                if (SingletonMonoBehaviour<GameController>.Instance.isLocalServer)
                {
                    SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.MatchCreateECS(gameController.CurrentGameMode,
                    gameController.CurrentGamePlayerCount,
                    gameController._GameModeModel.BootAmount, gameController.CurrentAmountType, gameState.poolPoint,
                    (token, makeWin) =>
                    {
                        // On success the token and the bot-win flag are stored, the wait is
                        // released, and the new state is pushed so that clients see the token.
                        gameState.currentMatchToken = token;
                        isBotWin = makeWin;
                        IsSomethingLoading.SetResult(true); UpdateGameStateToServer();
                    },
                        () => { IsSomethingLoading.SetResult(true); },
                        GetBotCountInGame() > 0);
                    // The failure callback also completes the task. A failed try therefore ends
                    // the wait with the token still empty, and the loop tries again until three
                    // tries have been used.
                    await IsSomethingLoading.Task;
                }
                else
                {
                    SingletonMonoBehaviour<PlayFabManager>.Instance.GetMatchToken(gameController.CurrentGameMode,
                        gameController.CurrentGamePlayerCount,
                        gameController._GameModeModel.BootAmount, gameController.CurrentAmountType, gameState.poolPoint,
                        (token, makeWin) =>
                        {
                            gameState.currentMatchToken = token;
                            isBotWin = makeWin;
                            IsSomethingLoading.SetResult(true); UpdateGameStateToServer();
                        },
                        (error) => { IsSomethingLoading.SetResult(true); },
                        GetBotCountInGame() > 0);
                    // The PlayFab error object is not looked at. Any failure simply counts as one
                    // of the three tries.
                    await IsSomethingLoading.Task;
                }
            }
            // After three failed attempts the game only logs this and carries on without a token.
            if (string.IsNullOrWhiteSpace(gameState.currentMatchToken) && MatchTokenRetry >= 3)
            {
                LoggerUtils.Log("ABANDON THIS GAME");
            }
        }

        public void CheckForRemoveAllBots()
        {
            // Bots are removed only once no players are left.
            if (GetPlayerCount() == 0)
            {
                RemoveAllBot();
            }
        }

        void RemoveAllBot()
        {
            int count = 0;
            // The loop runs until no bots remain. Going past 5 rounds only logs, it does not stop
            // the loop.
            while (GetBotCountInGame() != 0)
            {
                count++;
                // Each pass removes the bot that GetBotInGame returns. The loop ends only when
                // GetBotCountInGame reports zero.
                RemovePlayerByServer(GetBotInGame());
                if (count > 5)
                {
                    Debug.Log("Stuck in remove bot loop  " + roomInfo.roomName);
                }
            }
        }

        /// <summary>
        /// Takes a bot out everywhere. It is removed from the game by ID first, and then its object
        /// is dropped from botPlayers and from MirrorManager.
        /// </summary>
        void RemovePlayerByServer(PlayerState ps)
        {
            GetPlayerManager(ps.playerData.playerID);
            RemoveFromGameByServer(ps.playerData.playerID);
            // The bot's GameObject is found by the same player ID after the removal from the game,
            // and that one object is passed to both removals below.
            GameObject bot = getBotObject(ps.playerData.playerID);
            botPlayers.Remove(bot);
            MirrorManager.instance.RemoveBot(bot);
        }

        public void SetDisconnectedPlayer(string playerID)
        {
            // The inactive-player kick check runs only before a game starts or after a winner is
            // declared.
            if (gameState.currentState == GameState.GameSceneState.NOTSTARTED || gameState.currentState == GameState.GameSceneState.WINNER_DECLARED)
            {
                // Each disconnect in one of these two states starts a separate check coroutine.
                StartCoroutine(CheckForKickInactivePlayer());
            }
        }

        /// <summary>
        /// Gives part of a point-rummy stake back to a player. The refund is added to gold or
        /// silver and to money, and amountLost keeps the rest of the 80 × boot stake. The winner
        /// gets the whole 80 × boot back, so their amountLost comes out as 0.
        /// </summary>
        void AddRemainingAMount(double point, string playerId)
        {
            var ps = GetPlayerState(playerId);
            if (gameController.CurrentAmountType == CashType.CASH)
                ps.playerData.gold += point;
            else
                ps.playerData.silver += point;
            ps.playerData.money += point;
            // The point argument is the refund, not the score. With boot 10 and a refund of 550,
            // the amount lost is 800 - 550 = 250.
            ps.amountLost = 80 * gameController._GameModeModel.BootAmount - point;
            // The transaction log stores the refund, not the amount lost.
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Transaction.ToString(), ps.playerData.playerID,
                point.ToString() ?? "",
                gameState.currentDeal,
                ps.playerData.isBot,
                $"Add remaining amount to {ps.playerData.playerName}");
            // The opponent coin record gets the refund, together with a flag of 1 when a bot is at
            // the table.
            SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.AddToCoinsOpponent(point, playerId, gameState.currentMatchToken, gameController.CurrentAmountType, GetBotCountInGame() > 0 ? 1 : 0);
        }

        /// <summary>
        /// Divides the pool pot between two or three survivors according to their totals. tempState
        /// must be sorted from lowest total up, as the pool branch of ShowWinnerServer passes it.
        /// It must also hold two or three players, because index 2 is read whenever the count is
        /// not 2.
        /// </summary>
        public void SplitPoolPrice(List<PlayerState> tempState)
        {
            // All split amounts are cleared first, so players left out of this split do not keep
            // an earlier amount.
            foreach (PlayerState player in gameState.players)
            {
                player.splitAmount = 0;
            }
            // The pot is turned into a float, and every share below is worked out from this copy.
            float totalPrice = (float)gameState.totalPot;
            if (tempState.Count() == 2)
            {
                // tempState is ordered from lowest total up. If the leader is within 30 points of
                // the second player, both get half. Otherwise the second gets 30%, so pot 1000
                // becomes 700 and 300.
                if (tempState[0].totalPoints + 30 > tempState[1].totalPoints)
                {
                    tempState[0].splitAmount = totalPrice / 2;
                    tempState[1].splitAmount = totalPrice / 2;
                }
                else
                {
                    tempState[1].splitAmount = (totalPrice / 100) * 30;
                    tempState[0].splitAmount = totalPrice - tempState[1].splitAmount;
                }
            }
            else if (tempState[0].totalPoints + 30 > tempState[1].totalPoints && tempState[0].totalPoints + 30 >= tempState[2].totalPoints)
            {
                // The pot is floored to whole units. A pot of 1000 gives 333 each, and 1 is left
                // unassigned.
                float temp = (Mathf.Floor(totalPrice / 3));
                // Equal thirds need the leader to be less than 30 ahead of the second player and
                // at most 30 ahead of the third. For example, totals of 10, 35 and 40 pass both
                // tests.
                tempState[0].splitAmount = temp;
                tempState[1].splitAmount = temp;
                tempState[2].splitAmount = temp;
            }
            else if (tempState[1].totalPoints + 30 < tempState[2].totalPoints)
            {
                // Flooring to hundredths means any remainder below 100 units is not handed out.
                float temp = (Mathf.Floor(totalPrice / 100));
                // This branch is chosen when the third player trails the second by more than 30.
                // For example, totals of 10, 50 and 90 with a pot of 1000 give 400, 350 and 250.
                tempState[0].splitAmount = temp * 40;
                tempState[1].splitAmount = temp * 35;
                tempState[2].splitAmount = temp * 25;
            }
            else
            {
                // Otherwise the split is 40/30/30.
                float temp = (Mathf.Floor(totalPrice / 100));
                // This case covers the remaining cases, for example totals of 10, 50 and 70. A pot
                // of 1000 then gives 400, 300 and 300.
                tempState[0].splitAmount = temp * 40;
                tempState[1].splitAmount = temp * 30;
                tempState[2].splitAmount = temp * 30;
            }
            foreach (PlayerState player in tempState)
            {
                // Amounts are written through the state looked up by ID, so the game state holds
                // them even when the list holds other references.
                var ps = GetPlayerState(player.playerData.playerID);
                ps.splitAmount = player.splitAmount;
            }
            // hasSplitAmount makes GameStatUpdate on clients show the split screen, as long as the
            // player's own total is under poolPoint.
            gameState.hasSplitAmount = true;
            // The start time is reset so timers shown after a split count from this moment.
            gameState.gameStartTime = NetworkTime.time;
            // The pushed state carries the new split amounts, the flag and the new start time
            // together.
            UpdateGameStateToServer();
        }

        /// <summary>
        /// Settles a finished round on the server. It waits until every player has won, lost or
        /// dropped, forcing bots out after 8 seconds and everyone after 33. It then charges the
        /// losers, pays out according to the mode, builds the result screen and starts the reset.
        /// </summary>
        IEnumerator ShowWinnerServer()
        {
            // The flag makes this settle a round only once. A second start just waits one frame.
            if (!isWinnerDisplayedServer)
            {
                // isFarePlay flips each time a round is settled, so its value alternates from
                // round to round.
                isFarePlay = !isFarePlay;
                // The deal number is raised before settling, so every log written below carries
                // the incremented deal.
                ++gameState.currentDeal;
                // gameId is raised together with the deal, once for each settled round.
                ++gameState.gameId;
                // Setting gameStart back to false lets the next DealCards ask for a new match
                // token.
                gameStart = false;
                isWinnerDisplayedServer = true;
                // The loop repeats once a second until no player is left open.
                bool check = true;
                while (check)
                {
                    // This counts players who have not dropped and are neither LOST nor WINNER.
                    // The loop ends only when it reaches zero.
                    int inActCount = 0;
                    foreach (var item in gameState.players)
                    {
                        if (!item.hasDrop && item.currentState != GameState.PlayerState.LOST && item.currentState != GameState.PlayerState.WINNER)
                        {
                            inActCount++;
                        }
                        // Bots still playing 8 seconds after gameStartTime are settled as lost. In
                        // point rummy their refund comes out of the pot.
                        if ((int)(gameState.gameStartTime + 8 - NetworkTime.time) < 1 && item.playerData.isBot &&
                       !item.hasDrop && item.currentState != GameState.PlayerState.LOST && item.currentState != GameState.PlayerState.WINNER)
                        {
                            // A bot marked LOST here no longer counts as open on later passes, and
                            // it is skipped by the forced-loss steps below.
                            item.currentState = GameState.PlayerState.LOST;
                            if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
                            {
                                // Points are capped at 80 so the refund is never negative. With
                                // boot 10 and 25 points, the bot gets (80 - 25) × 10 = 550 back
                                // out of the pot.
                                var amount = (80 - (item.point > 80 ? 80 : item.point)) * gameController._GameModeModel.BootAmount;
                                // The refund leaves the pot before the winner is paid, so each
                                // bot's refund makes the winner's prize smaller.
                                gameState.totalPot -= amount;
                                var activePlayerManager = GetActivePlayerManager();
                                if (activePlayerManager.playerID != "")
                                {
                                    activePlayerManager.potAmountanim(amount, item.playerData.playerID);
                                }
                                // AddRemainingAMount also sets the bot's amountLost to the part of
                                // the stake that was not refunded.
                                AddRemainingAMount(amount, item.playerData.playerID);
                            }
                            UpdateGameStateToServer();
                        }
                    }
                    // When the count reaches zero, gameEndTime records when the last open player
                    // finished.
                    if (inActCount == 0)
                    {
                        check = false;
                        gameState.gameEndTime = NetworkTime.time;
                        UpdateGameStateToServer();
                    }
                    if (check)
                    {
                        // After 33 seconds, anyone still playing is forced to LOST with at least 2
                        // points. This stops the wait loop from running forever.
                        if ((int)(gameState.gameStartTime + 33 - NetworkTime.time) < 1)
                        {
                            foreach (var item in gameState.players)
                            {
                                if (!item.hasDrop && item.currentState != GameState.PlayerState.LOST && item.currentState != GameState.PlayerState.WINNER)
                                {
                                    // After the timeout, each open player is charged point × boot.
                                    // For example, 2 points at boot 10 costs 20. In point rummy
                                    // this loop only plays the animation and changes no balance.
                                    item.currentState = GameState.PlayerState.LOST;
                                    // Any player still open is charged a minimum of 2 points.
                                    if (item.point < 2)
                                    {
                                        item.point = 2;
                                    }
                                    var amount = item.point * gameController._GameModeModel.BootAmount;
                                    // amountLost is stored for the result screen.
                                    item.amountLost = amount;
                                    if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
                                    {
                                        var activePlayerManager = GetActivePlayerManager();
                                        if (activePlayerManager.playerID != "")
                                        {
                                            activePlayerManager.potAmountanim(amount, item.playerData.playerID);
                                        }
                                    }
                                }
                            }
                            // The state is pushed once after every forced loss, so clients see all
                            // the new LOST states together.
                            UpdateGameStateToServer();
                        }
                        // The wait loop checks again once every second until the count of open
                        // players reaches zero.
                        yield return new WaitForSeconds(1f);
                    }
                    else
                    {
                        foreach (var item in gameState.players)
                        {
                            if (!item.hasDrop && item.currentState != GameState.PlayerState.LOST && item.currentState != GameState.PlayerState.WINNER)
                            {
                                item.currentState = GameState.PlayerState.LOST;
                                if (item.point < 2)
                                {
                                    item.point = 2;
                                }
                                var amount = item.point * gameController._GameModeModel.BootAmount;
                                item.amountLost = amount;
                                if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
                                {
                                    var activePlayerManager = GetActivePlayerManager();
                                    if (activePlayerManager.playerID != "")
                                    {
                                        activePlayerManager.potAmountanim(amount, item.playerData.playerID);
                                    }
                                }
                            }
                        }
                        UpdateGameStateToServer();

                        // winnerPlayer starts as an empty placeholder. The loop replaces it with a
                        // player in WINNER state, and if there are several, the last one in the
                        // list is kept.
                        PlayerState winnerPlayer = new PlayerState();
                        foreach (var item in gameState.players)
                        {
                            // Every player gets a score log entry whose value is "0". The real
                            // round point is given only in the log text.
                            if (item.currentState == GameState.PlayerState.WINNER)
                            {
                                string str = item.playerData.playerName + " current game point is 0";
                                if (this.gameController.CurrentGameMode != GameMode.POINTRUMMY)
                                {
                                    str += (" and their total point is " + item.totalPoints.ToString());
                                }
                                SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.PlayerScore.ToString(), item.playerData.playerID,
                                    "0",
                                    gameState.currentDeal,
                                    item.playerData.isBot,
              str);

                                winnerPlayer = item;
                            }
                            else
                            {
                                // A non-winner with 0 points is raised to 2 before the score is
                                // logged.
                                if (item.point == 0)
                                {
                                    item.point = 2;
                                }
                                string str = item.playerData.playerName + " current game point is " + item.point.ToString();
                                if (this.gameController.CurrentGameMode != GameMode.POINTRUMMY)
                                {
                                    str += (" and their total point is " + item.totalPoints.ToString());
                                }
                                SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.PlayerScore.ToString(), item.playerData.playerID,
                                    "0",
                                    gameState.currentDeal,
                                    item.playerData.isBot, str);
                            }
                        }
                        // In point rummy there is one winner. They get their own stake back, and
                        // then the rest of the pot minus commission.
                        if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
                        {
                            var activePlayerManager = GetActivePlayerManager();
                            if (activePlayerManager.playerID != "")
                            {
                                activePlayerManager.potAmountanim((gameState.totalPot), winnerPlayer.playerData.playerID);
                            }
                            // The winner's own 80 × boot stake goes back untaxed and leaves the
                            // pot first. Commission below then applies only to what the other
                            // players lost, so keep this before AddWinningAmount.
                            AddRemainingAMount(80 * gameController._GameModeModel.BootAmount, winnerPlayer.playerData.playerID);
                            gameState.totalPot -= 80 * gameController._GameModeModel.BootAmount;

                            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Winner.ToString(),
                                winnerPlayer.playerData.playerID,
                                winnerPlayer.amountWon.ToString() ?? "",
                                gameState.currentDeal,
                                winnerPlayer.playerData.isBot,
                                winnerPlayer.playerData.playerName + " win the game");

                            // This is worked out from the same pot that is paid next. With pot
                            // 1000 and commission 0.1, earning is 100 and the winner is credited
                            // 900.
                            var earning = (float)gameState.totalPot * SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetCommissionPercentage();

                            // Commission is taken from the pot after the winner's stake has been
                            // removed. For example, 6 players at boot 10 make a pot of 4800;
                            // removing 800 leaves 4000, so with a commission of 0.1 the winner is
                            // credited 3600.
                            AddWinningAmount(gameState.totalPot, winnerPlayer.playerData.playerID);

                            var terminatelog = new MatchTerminateLog();
                            var winnerDetailsList = new List<winnerDetails>();
                            var item = new winnerDetails();
                            item.playerId = winnerPlayer.playerData.playerID;
                            item.playerName = winnerPlayer.playerData.playerName;
                            // This is read after AddWinningAmount, so winAmount is the net amount
                            // credited to the winner.
                            item.winAmount = winnerPlayer.amountWon;
                            winnerDetailsList.Add(item);
                            terminatelog.winnerList = winnerDetailsList;
                            // Total spend is the player count times the stake. With 6 players and
                            // boot 10 in point rummy, that is 6 × 800 = 4800.
                            terminatelog.totalAmountSpend =
                                gameState.playerCount * (gameState.gameController.CurrentGameMode == GameMode.POINTRUMMY ? gameState.gameController._GameModeModel.BootAmount * 80 : gameState.gameController._GameModeModel.BootAmount);
                            // earning was worked out from the same reduced pot before the payout,
                            // so it matches the commission that AddWinningAmount took.
                            terminatelog.totalEarning = earning;
                            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.GameEnd.ToString(),
                                winnerPlayer.playerData.playerID,
                                "0", gameState.currentDeal, false, JsonUtility.ToJson(terminatelog));
                            UpdateGameStateToServer();

                            // Every other player gets a statistics entry with 0 won and the full
                            // stake.
                            foreach (var item1 in gameState.players)
                            {
                                if (item1.playerData.playerID != winnerPlayer.playerData.playerID)
                                {
                                    SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.UpdateMatchDetailsStatics(0,
                                        gameController.CurrentGameMode == GameMode.POINTRUMMY ? gameController._GameModeModel.BootAmount * 80 : gameController._GameModeModel.BootAmount, item1.playerData.playerID,
                                        gameController.CurrentAmountType, GetBotCountInGame() > 0 ? 1 : 0);
                                }
                            }
                        }
                        else if (gameController.CurrentGameMode == GameMode.DEALRUMMY && gameState.currentDeal == gameState.dealCount + 1)
                        {
                            // On the last deal of deal rummy, each loser gives their round points
                            // to the round winner. For example, losers with 20 and 15 points lose
                            // those points and the winner gains 35.
                            gainPoint = 0;
                            string player_id = string.Empty;
                            foreach (var item in gameState.players)
                            {
                                if (item.currentState != GameState.PlayerState.WINNER)
                                {
                                    item.totalPoints -= item.point;
                                    gainPoint += item.point;
                                }
                                else
                                {
                                    player_id = item.playerData.playerID;
                                    SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Winner.ToString(),
                                        item.playerData.playerID,
                                        "0",
                                        gameState.currentDeal,
                                        item.playerData.isBot,
                                        item.playerData.playerName + " win the round " + gameState.currentDeal);
                                }
                            }
                            // All of gainPoint goes to the player found in WINNER state.
                            GetPlayerState(player_id).totalPoints += gainPoint;
                            // Totals are sorted from highest down. A tie at the top adds another
                            // deal by raising dealCount instead of naming a winner.
                            var dealWinner = gameState.players.OrderByDescending(x => x.totalPoints).ToList();
                            // This assumes at least two players, because index 1 is read.
                            LoggerUtils.Log(dealWinner[0].totalPoints + " deal winner ---- " + dealWinner[1].totalPoints);
                            if (dealWinner[0].totalPoints != dealWinner[1].totalPoints)
                            {
                                string winnerId = dealWinner[0].playerData.playerID;
                                // winnerPlayerID is set only when the highest total is not tied.
                                gameState.winnerPlayerID = winnerId;
                                var activePlayerManager = GetActivePlayerManager();
                                if (activePlayerManager.playerID != "")
                                {
                                    activePlayerManager.potAmountanim((gameState.totalPot), dealWinner[0].playerData.playerID);
                                }

                                var winner = GetPlayerState(dealWinner[0].playerData.playerID);
                                SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Winner.ToString(),
                                    winner.playerData.playerID,
                                    winner.amountWon.ToString() ?? "",
                                    gameState.currentDeal,
                                    winner.playerData.isBot,
                                    winner.playerData.playerName + " win the game");
                                var earning = (float)gameState.totalPot * SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetCommissionPercentage();
                                gameState.winnerPlayerID = winnerId;
                                // The whole pot collected on the first deal is paid out here,
                                // minus commission.
                                AddWinningAmount(gameState.totalPot, winnerId);
                                var wplayer = GetPlayerState(winnerId);
                                var terminatelog = new MatchTerminateLog();
                                var winnerDetailsList = new List<winnerDetails>();
                                var item = new winnerDetails();
                                item.playerId = wplayer.playerData.playerID;
                                item.playerName = wplayer.playerData.playerName;
                                item.winAmount = wplayer.amountWon;
                                winnerDetailsList.Add(item);
                                terminatelog.winnerList = winnerDetailsList;
                                terminatelog.totalAmountSpend =
                                    gameState.playerCount * (gameState.gameController.CurrentGameMode == GameMode.POINTRUMMY ? gameState.gameController._GameModeModel.BootAmount * 80 : gameState.gameController._GameModeModel.BootAmount);
                                terminatelog.totalEarning = earning;
                                SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.GameEnd.ToString(),
                                    wplayer.playerData.playerID,
                                    "0", gameState.currentDeal, false, JsonUtility.ToJson(terminatelog));
                            }
                            else
                            {
                                // A tie adds one more deal. currentDeal then no longer equals
                                // dealCount + 1, so the next settlement takes the ordinary deal
                                // rummy branch again.
                                ++gameState.dealCount;
                            }
                            // The state is pushed once, whether there is a winner or a tie.
                            UpdateGameStateToServer();
                        }
                        else if (gameController.CurrentGameMode == GameMode.POOLRUMMY)
                        {
                            foreach (var item in gameState.players)
                            {
                                if (item.currentState != GameState.PlayerState.WINNER)
                                {
                                    // In pool rummy, losers add their round points and the winner
                                    // adds nothing, so a lower total is better.
                                    item.totalPoints += item.point;
                                }
                                else
                                {
                                    SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(
                gameState.currentMatchToken, MatchLogType.Winner.ToString(),
                item.playerData.playerID,
                "0",
                gameState.currentDeal,
                item.playerData.isBot,
                item.playerData.playerName + " win the round " + gameState.currentDeal);
                                }
                            }
                            // Pool totals are sorted from lowest up, so list[0] is the best
                            // player. count is the number of players at or over poolPoint, which
                            // means they are out.
                            var list = gameState.players.OrderBy(x => x.totalPoints).ToList();
                            int count = 0;
                            // tempState ends up as the last player under the limit in ascending
                            // order, which is the survivor with the highest total.
                            var tempState = new PlayerState();
                            foreach (var item in list)
                            {
                                if (item.totalPoints >= gameState.poolPoint)
                                {
                                    count++;
                                }
                                else
                                {
                                    tempState = item;
                                }
                            }
                            // Only one player remains under the pool limit, so that player wins
                            // the pot.
                            if (list.Count == count + 1)
                            {
                                // One survivor is left, so the pool ends and that player wins.
                                ++gameState.dealCount;
                                var activePlayerManager = GetActivePlayerManager();
                                if (activePlayerManager.playerID != "")
                                {
                                    // list[0] has the lowest total. When only one player is under
                                    // the limit, that player is list[0].
                                    activePlayerManager.potAmountanim((gameState.totalPot), list[0].playerData.playerID);
                                }
                                var winner = GetPlayerState(list[0].playerData.playerID);
                                SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Winner.ToString(),
                                    winner.playerData.playerID,
                                    winner.amountWon.ToString() ?? "",
                                    gameState.currentDeal,
                                    winner.playerData.isBot,
                                    winner.playerData.playerName + " win the game");
                                gameState.winnerPlayerID = winner.playerData.playerID;
                                var earning = (float)gameState.totalPot * SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetCommissionPercentage();
                                // The payout is the full pot minus commission.
                                AddWinningAmount(gameState.totalPot, winner.playerData.playerID);
                                winnerPlayer = GetPlayerState(winner.playerData.playerID);
                                var terminatelog = new MatchTerminateLog();
                                var winnerDetailsList = new List<winnerDetails>();
                                var item = new winnerDetails();
                                item.playerId = winnerPlayer.playerData.playerID;
                                item.playerName = winnerPlayer.playerData.playerName;
                                // Here winAmount is the gross pot, not the net amountWon that the
                                // other modes record.
                                item.winAmount = (gameState.totalPot);
                                winnerDetailsList.Add(item);
                                terminatelog.winnerList = winnerDetailsList;
                                terminatelog.totalAmountSpend =
                                    gameState.playerCount * (gameState.gameController.CurrentGameMode == GameMode.POINTRUMMY ? gameState.gameController._GameModeModel.BootAmount * 80 : gameState.gameController._GameModeModel.BootAmount);
                                terminatelog.totalEarning = earning;
                                SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.GameEnd.ToString(),
                                    winnerPlayer.playerData.playerID,
                                    "0", gameState.currentDeal, false, JsonUtility.ToJson(terminatelog));
                            }
                            else
                            {
                                // When more than one player survives, only six-player tables add a
                                // deal and offer a rejoin or a split. Other seat counts only save
                                // the new totals.
                                if (gameController.CurrentGamePlayerCount == 6)
                                {
                                    ++gameState.dealCount;
                                    // Rejoin is offered only in six-player games, only when
                                    // someone is out, and only when the leading survivor is at
                                    // least 21 below the limit. With poolPoint 101 and a leader on
                                    // 70, rejoin opens at 71 points.
                                    if (tempState.totalPoints <= gameState.poolPoint - 21 && count != 0)
                                    {
                                        // Rejoin stays open until a later state turns it off.
                                        // rejoinPoint is one above the highest surviving total,
                                        // for example 71 when that total is 70.
                                        gameState.hasRejoin = true;
                                        gameState.rejoinPoint = tempState.totalPoints + 1;
                                        // The reset start time makes the 19-second rejoin window
                                        // in GameStatUpdate count from this point.
                                        gameState.gameStartTime = NetworkTime.time;
                                    }
                                    else
                                    {
                                        gameState.hasRejoin = false;
                                        gameState.hasSplitAmount = false;
                                        // Eliminated players are removed first, so the split only
                                        // ever sees survivors. It runs only when three or fewer
                                        // are left.
                                        list.RemoveAll(x => x.totalPoints >= gameState.poolPoint);
                                        // With four or more survivors, no split is made and play
                                        // goes on.
                                        if (list.Count() <= 3)
                                        {
                                            // SplitPoolPrice resets gameStartTime itself, so the
                                            // split screen's 19-second window also starts at that
                                            // point.
                                            SplitPoolPrice(list);
                                        }
                                    }
                                }
                            }
                            UpdateGameStateToServer();
                        }
                        else
                        {
                            // This branch covers every round that ends no match. Deal rummy moves
                            // the losers' points to the winner, and any other mode adds each
                            // player's round point to their total, the winner's included.
                            if (gameController.CurrentGameMode == GameMode.DEALRUMMY)
                            {
                                gainPoint = 0;
                                string player_id = string.Empty;
                                foreach (var item in gameState.players)
                                {
                                    if (item.currentState != GameState.PlayerState.WINNER)
                                    {
                                        item.totalPoints -= item.point;
                                        gainPoint += item.point;
                                    }
                                    else
                                    {
                                        player_id = item.playerData.playerID;
                                        SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Winner.ToString()
                                            , item.playerData.playerID,
                                            "0",
                                            gameState.currentDeal,
                                            item.playerData.isBot,
                                            item.playerData.playerName + " win the round " + gameState.currentDeal);
                                    }
                                }
                                // As in the final-deal branch, the winner gains the sum of the
                                // points the losers lost.
                                GetPlayerState(player_id).totalPoints += gainPoint;
                            }
                            else
                            {
                                foreach (var item in gameState.players)
                                {
                                    // Every player adds their round point here, the winner
                                    // included.
                                    item.totalPoints += item.point;
                                }
                            }
                            // The new totals are pushed before the one-second pause below.
                            UpdateGameStateToServer();
                        }
                        // The pause comes before the round point is cleared, so the cleared point
                        // appears in the result screen but not in this round's totals.
                        yield return new WaitForSeconds(1f);
                        // If every non-winner skipped, dropped or lost connection, the winner's
                        // round point is set to 0.
                        if (gameState.players.Where(x => x.currentState != GameState.PlayerState.WINNER)
                            .All(x => x.currentState == GameState.PlayerState.SKIPED || x.currentState == GameState.PlayerState.DROPPED || x.currentState == GameState.PlayerState.CONNECTION_LOST))
                        {
                            gameState.players.Where(x => x.currentState == GameState.PlayerState.WINNER).First().point = 0;
                        }
                    }
                }
                // A new ResultScreen replaces the one from the last round, so no entries are
                // carried over.
                gameState.resultScreen = new ResultScreen();
                // The JSON round trip gives the result screen its own copy of the joker card
                // instead of a reference to the live one.
                gameState.resultScreen.jockerCard = JsonUtility.FromJson<CardData>(JsonUtility.ToJson(gameState.jockerCard));
                gameState.resultScreen.playerResult = new List<ResultScreenData>();

                foreach (var item in gameState.players)
                {
                    var resultScreenData = new ResultScreenData();
                    // Each entry counts only its own player, so the value is 0 for a dropped
                    // player and 1 otherwise.
                    resultScreenData.playingPlayerCount = 0;
                    if (!item.hasDrop)
                    {
                        resultScreenData.playingPlayerCount++;
                    }
                    resultScreenData.isWinner = item.currentState == GameState.PlayerState.WINNER;
                    resultScreenData.playerName = item.playerData.playerName;
                    // decCount adds up every card slot in the declared groups, empty slots
                    // included. For example, a freshly dealt hand array of cardCount + 1 slots
                    // counts in full.
                    int decCount = 0;
                    foreach (var item1 in item.declaredDeck)
                    {
                        if (item1.cardDataArray != null)
                        {
                            // For a one-dimensional array, GetLength(0) is the array's length.
                            decCount += item1.cardDataArray.GetLength(0);
                        }
                    }

                    if (decCount < 0)
                    {
                        item.declaredDeck[0].cardDataArray = item.currentCards;
                        item.declaredDeck[0].cardsCombination = CardsCombination.INVALID;
                        for (int i = 1; i < 7; i++)
                        {
                            item.declaredDeck[i] = new();
                        }
                    }

                    // The array reference is copied, so the result entry shares the player's
                    // declared groups and does not copy them.
                    resultScreenData.declaredDeck = item.declaredDeck;
                    resultScreenData.amountLost = item.amountLost;
                    resultScreenData.currentState = item.currentState;
                    resultScreenData.point = item.point;
                    resultScreenData.amountWon = item.amountWon;
                    resultScreenData.totalPoints = item.totalPoints;
                    resultScreenData.playerId = item.playerData.playerID;
                    resultScreenData.hasDrop = item.hasDrop;
                    resultScreenData.avatarIndex = item.playerData.avatarIndex;
                    resultScreenData.profilePicURL = item.playerData.profilePicURL;
                    gameState.resultScreen.playerResult.Add(resultScreenData);
                }
                // The flag is set only after every player's entry has been added, so any state
                // pushed with it carries the full list.
                gameState.isResultUpdated = true;
                UpdateGameStateToServer();
                // Clients get 3 seconds on the result screen before the reset starts.
                yield return new WaitForSeconds(3);
                // ResetGameServer runs as a separate coroutine with an argument of 3, so this
                // coroutine does not wait for it to finish.
                StartCoroutine(ResetGameServer(3));
            }
            // Both paths end by waiting one frame. The settling path reaches this wait only after
            // the reset has been started.
            yield return new WaitForEndOfFrame();
        }
    }
}
