/*
 * Ends a rummy round on both sides of the network. On the server, GameEndSequence waits while the
 * state is GAME_END and then settles the table. Depending on the rejoin and split flags and the
 * game mode, it eliminates players, pays out accepted splits or declares a last survivor. It then
 * removes players who cannot afford the next entry and calls InitNewRoundState until the state
 * leaves GAME_END. On the client, LoserSequence runs the declare countdown and then steps through
 * banners and the result screen. Both sides time themselves against the shared gameStartTime and
 * gameEndTime compared with NetworkTime.time, not against fixed delays.
 */
using Mirror;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public partial class GameManager : NetworkBehaviour
    {
        // Started by ShowWinnerServer once the results are out: after the delay, the round is settled and
        // the table is reset for the next deal or game.
        IEnumerator ResetGameServer(int delay)
        {
            // The delay is in seconds of scaled game time, so a paused or slowed timeScale
            // stretches it.
            yield return new WaitForSeconds(delay);
            // Yielding the nested enumerator makes Unity run GameEndSequence to completion inside
            // this coroutine, so ResetGameServer finishes only when the whole settlement and reset
            // loop has finished.
            yield return GameEndSequence();
        }

        // The client side of the DisplayWinner state: the declare countdown, the banners and the result screen.
        IEnumerator ShowWinner()
        {
            // The coroutine finishes only when LoserSequence finishes, including all its waits on
            // the network clock.
            yield return LoserSequence();
        }

        /// <summary>
        /// Server-side settlement. The two lists are scratch lists of player IDs reused by every
        /// branch, and in several branches winningPlayer holds the players about to be kicked
        /// rather than winners. The elimination branches run only if the state is GAME_END on
        /// entry. The reset loop that follows runs for as long as the state stays GAME_END.
        /// </summary>
        private IEnumerator GameEndSequence()
        {
            List<string> winningPlayer = new List<string>();
            List<string> losingPlayer = new List<string>();
            if (gameState.currentState == GameStates.GAME_END)
            {
                // A fixed five-second pause comes before any elimination, so clients get time on
                // the result state before players are kicked.
                yield return new WaitForSeconds(5);
                // Rejoin branch: anyone at or above poolPoint is bust and goes through two passes,
                // one before and one after the rejoin window.
                if (gameState.hasRejoin)
                {
                    winningPlayer.Clear();
                    foreach (var item in gameState.players)
                    {
                        // The comparison is inclusive. With a poolPoint of 101, a player on 101 is
                        // bust and one on 100 is not.
                        if (item.totalPoints >= gameState.poolPoint)
                        {
                            winningPlayer.Add(item.playerData.playerID);
                        }
                    }
                    foreach (var item in winningPlayer)
                    {
                        PlayerState player = GetPlayerState(item);
                        // Only a player still seated (GetPlayerState finds an ID); one who cannot pay
                        // the rejoin boot is eliminated at once.
                        if (!string.IsNullOrWhiteSpace(player.playerData.playerID))
                        {
                            // First pass: a bust player whose money is below BootAmount cannot pay
                            // to rejoin and is logged, kicked and recorded with zero winnings
                            // straight away.
                            if (player.playerData.money < gameController._GameModeModel.BootAmount)
                            {
                                SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Elimination.ToString(), player.playerData.playerID, 0 + "", gameState.currentDeal, player.playerData.isBot, "Elimination from game at " + player.totalPoints + " : " + player.playerData.playerName);
                                InactiveUserKick(player.playerData.playerID, "You have been eliminated from the game.");
                                // The amount recorded as spent is BootAmount × 80 in point rummy
                                // and BootAmount otherwise. With a BootAmount of 5 that is 400 or
                                // 5. The last argument is 1 when any bot is in the game, else 0.
                                SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.UpdateMatchDetailsStatics(0d, gameController.CurrentGameMode == GameMode.POINTRUMMY ? (double)(gameController._GameModeModel.BootAmount * 80) : gameController._GameModeModel.BootAmount, player.playerData.playerID, gameController.CurrentAmountType, (GetBotCountInGame() > 0) ? 1 : 0);
                            }
                        }
                    }
                    // Holds the rejoin window open until 19 seconds after gameStartTime. The clock
                    // is checked once a second, so the window can run up to a second past that
                    // mark.
                    while (gameState.gameStartTime + 19.0 >= NetworkTime.time)
                    {
                        _ = gameState.gameStartTime;
                        _ = NetworkTime.time;
                        yield return new WaitForSeconds(1);
                    }
                    // Second pass over the same IDs collected before the wait, after the rejoin
                    // window has closed.
                    foreach (var item in winningPlayer)
                    {
                        PlayerState player = GetPlayerState(item);
                        if (!string.IsNullOrWhiteSpace(player.playerData.playerID))
                        {
                            // Points are read again because they can change during the wait. Only
                            // players still at or above poolPoint are eliminated now.
                            if (player.totalPoints >= gameState.poolPoint)
                            {
                                SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Elimination.ToString(), player.playerData.playerID, 0 + "", gameState.currentDeal, player.playerData.isBot, "Elimination from game at " + player.totalPoints + " : " + player.playerData.playerName);
                                InactiveUserKick(player.playerData.playerID, "You have been eliminated from the game.");
                                SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.UpdateMatchDetailsStatics(0d, gameController.CurrentGameMode == GameMode.POINTRUMMY ? (double)(gameController._GameModeModel.BootAmount * 80) : gameController._GameModeModel.BootAmount, player.playerData.playerID, gameController.CurrentAmountType, (GetBotCountInGame() > 0) ? 1 : 0);
                            }
                        }
                    }
                }
                else if (gameState.hasSplitAmount)
                {
                    // Split branch: a nonzero splitAmount marks a player as sharing the pot.
                    // Everyone with a zero share is eliminated before the acceptance wait starts.
                    winningPlayer.Clear();
                    losingPlayer.Clear();
                    foreach (var item in gameState.players)
                    {
                        if (item.splitAmount != 0)
                        {
                            winningPlayer.Add(item.playerData.playerID);
                        }
                        else
                        {
                            losingPlayer.Add(item.playerData.playerID);
                        }
                    }
                    foreach (var item in losingPlayer)
                    {
                        PlayerState player = GetPlayerState(item);
                        // Losers are logged, kicked and recorded at once and are not part of the
                        // acceptance poll below.
                        SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Elimination.ToString(), player.playerData.playerID, 0 + "", gameState.currentDeal, player.playerData.isBot, "Elimination from at " + player.totalPoints + " : " + player.playerData.playerName);
                        InactiveUserKick(item, "You have been eliminated from the game.");
                        SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.UpdateMatchDetailsStatics(0d, gameController.CurrentGameMode == GameMode.POINTRUMMY ? (double)(gameController._GameModeModel.BootAmount * 80) : gameController._GameModeModel.BootAmount, item, gameController.CurrentAmountType, (GetBotCountInGame() > 0) ? 1 : 0);
                    }
                    // Polls once a second until 20 seconds after gameStartTime. If a human among
                    // the split winners has not accepted by then, the loop ends with no payout.
                    // Control then falls through to the reset loop.
                    while (gameState.gameStartTime + 20.0 > NetworkTime.time)
                    {
                        // Counts human split winners who have not yet accepted on this pass. It is
                        // reset to zero on every poll.
                        int currentResponse3 = 0;
                        foreach (var item in winningPlayer)
                        {
                            PlayerState player = GetPlayerState(item);
                            if (!player.hasAccept)
                            {
                                // Bots accept on the first poll that sees them. Each acceptance is
                                // logged and pushed to the server, so they never hold up the
                                // count.
                                if (player.playerData.isBot)
                                {
                                    player.hasAccept = true;
                                    SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Accept_Split.ToString(), player.playerData.playerID, 0 + "", gameState.currentDeal, player.playerData.isBot, player.playerData.playerName + " Accept Split");
                                    UpdateGameStateToServer();
                                }
                                else
                                {
                                    currentResponse3++;
                                }
                            }
                        }
                        // Zero means every split winner has accepted, so the pot is paid out once
                        // and the poll ends.
                        if (currentResponse3 == 0)
                        {
                            List<winnerDetails> winnerDetailsList = new List<winnerDetails>();
                            float totalCommission = 0;
                            foreach (var item in winningPlayer)
                            {
                                PlayerState player = GetPlayerState(item);
                                // The pot animation plays only when a local active player manager
                                // with a non-empty ID exists. Payout and logging happen either
                                // way.
                                PlayerManager activePlayerManager = GetActivePlayerManager();
                                if (!string.IsNullOrWhiteSpace(activePlayerManager.playerID))
                                {
                                    activePlayerManager.potAmountanim(gameState.totalPot, player.playerData.playerID);
                                }
                                float winAmount = player.splitAmount;
                                AddWinningAmount(player.splitAmount, player.playerData.playerID);
                                winnerDetails details = new winnerDetails();
                                details.playerId = item;
                                details.playerName = player.playerData.playerName;
                                details.winAmount = player.splitAmount;
                                winnerDetailsList.Add(details);
                                // Commission is the share times the commission percentage, summed
                                // over winners. A share of 500 with a percentage of 0.1 adds 50.
                                totalCommission += (winAmount * SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetCommissionPercentage());
                            }

                            MatchTerminateLog terminateLog = new MatchTerminateLog();
                            terminateLog.winnerList = winnerDetailsList;
                            // Total spend is the player count times the per-player entry. With 4
                            // players and a BootAmount of 10 outside point rummy that is 40. In
                            // point rummy with the same boot it is 3200.
                            terminateLog.totalAmountSpend = gameState.playerCount * (gameState.gameController.CurrentGameMode == GameMode.POINTRUMMY ? (gameState.gameController._GameModeModel.BootAmount * 80) : gameState.gameController._GameModeModel.BootAmount);
                            terminateLog.totalEarning = totalCommission;
                            // The game-end record is keyed to the first split winner's ID and
                            // carries the whole terminate log as JSON in its message field.
                            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.GameEnd.ToString(), winningPlayer[0], 0 + "", gameState.currentDeal, false, JsonUtility.ToJson(terminateLog));
                            UpdateGameStateToServer();
                            // A two-second pause separates the game-end log and state push from
                            // kicking the winners. Each winner's message has its amountWon
                            // abbreviated, followed by " cash" or " chips".
                            yield return new WaitForSeconds(2);
                            foreach (var item in winningPlayer)
                            {
                                PlayerState player = GetPlayerState(item);
                                InactiveUserKick(player.playerData.playerID, "Congratulations! You are the winner of this game. Your account will be credited with xxx shortly.".Replace("xxx", SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(player.amountWon) + (gameController.CurrentAmountType == CashType.CASH ? " cash" : " chips")));
                            }
                            // Leaving the poll here stops a second payout on the next tick.
                            break;
                        }
                        yield return new WaitForSeconds(1);
                    }
                }
                else
                {
                    // Neither flag is set: only pool rummy does anything here. It eliminates
                    // players at or above poolPoint and names a winner when exactly one entry
                    // remains in players.
                    if (gameController.CurrentGameMode == GameMode.POOLRUMMY)
                    {
                        winningPlayer.Clear();
                        foreach (var item in gameState.players)
                        {
                            if (item.totalPoints >= gameState.poolPoint)
                            {
                                winningPlayer.Add(item.playerData.playerID);
                            }
                        }

                        foreach (var item in winningPlayer)
                        {
                            PlayerState player = GetPlayerState(item);
                            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Elimination.ToString(), player.playerData.playerID, 0 + "", gameState.currentDeal, player.playerData.isBot, "Elimination from at " + player.totalPoints + " : " + player.playerData.playerName);
                            InactiveUserKick(item, "You have been eliminated from the game.");
                            SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.UpdateMatchDetailsStatics(0d, gameController.CurrentGameMode == GameMode.POINTRUMMY ? (double)(gameController._GameModeModel.BootAmount * 80) : gameController._GameModeModel.BootAmount, item, gameController.CurrentAmountType, (GetBotCountInGame() > 0) ? 1 : 0);
                        }
                        if (gameState.players.Count == 1)
                        {
                            // The winner log carries amountWon as its amount and is followed by a
                            // kick that shows the credit message.
                            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Winner.ToString(), gameState.players[0].playerData.playerID, gameState.players[0].amountWon + "", gameState.currentDeal, gameState.players[0].playerData.isBot, gameState.players[0].playerData.playerName + " win the game");
                            InactiveUserKick(gameState.players[0].playerData.playerID, "Congratulations! You are the winner of this game. Your account will be credited with xxx shortly.".Replace("xxx", SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(gameState.players[0].amountWon) + (gameController.CurrentAmountType == CashType.CASH ? " cash" : " chips")));
                        }
                    }
                }
            }

            // Point rummy reopens the room to new players before the reset loop. Other modes leave
            // roomInfo.isVisible as it is.
            if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
            {
                roomInfo.isVisible = true;
            }
            // Some passes through this loop never yield, such as the next-deal branch. Every sixth
            // pass therefore waits a frame, so the loop cannot block the main thread while
            // currentState is still GAME_END.
            int counter = 0;
            // Nothing in this method assigns currentState, so the loop ends only when
            // InitNewRoundState or another writer moves the state off GAME_END.
            while (gameState.currentState == GameStates.GAME_END)
            {
                counter++;
                if (counter > 5)
                {
                    counter = 0;
                    yield return new WaitForEndOfFrame();
                    Debug.Log("Struck in wile loop Reset Game Server " + roomInfo.roomName);
                }
                winningPlayer.Clear();
                // Full reset path: every point rummy round, or the other modes once currentDeal
                // has gone one past dealCount. With a dealCount of 2, this happens when
                // currentDeal is 3. Any other case takes the next-deal branch below.
                if (gameController.CurrentGameMode == GameMode.POINTRUMMY || gameState.currentDeal == gameState.dealCount + 1)
                {
                    foreach (var item in gameState.players)
                    {
                        // Checks both seated and waiting players. A true result puts the ID on the
                        // kick list, and a false result marks the entry inactive.
                        if (RemovePlayerForInSuffientBalance(item))
                        {
                            winningPlayer.Add(item.playerData.playerID);
                        }
                        else
                        {
                            item.isActive = false;
                        }
                    }
                    foreach (var item in gameState.waitingPlayers)
                    {
                        if (RemovePlayerForInSuffientBalance(item))
                        {
                            winningPlayer.Add(item.playerData.playerID);
                        }
                        else
                        {
                            item.isActive = false;
                        }
                    }
                    foreach (var item in winningPlayer)
                    {
                        // The minimum in the message is the same entry amount used for statistics.
                        // With a BootAmount of 5, point rummy shows 400 and other modes show 5.
                        InactiveUserKick(item, "You need a minimum of xxx to play this game.".Replace("xxx", (gameController.CurrentGameMode == GameMode.POINTRUMMY ? (gameController._GameModeModel.BootAmount * 80) : gameController._GameModeModel.BootAmount) + ""));
                    }
                    // Outside point rummy this path ends the game: anyone with amountWon above
                    // zero is sent the winner message and everyone else is eliminated.
                    if (gameController.CurrentGameMode != GameMode.POINTRUMMY)
                    {
                        winningPlayer.Clear();
                        losingPlayer.Clear();
                        foreach (var item in gameState.players)
                        {
                            if (item.amountWon > 0)
                            {
                                winningPlayer.Add(item.playerData.playerID);
                            }
                            else
                            {
                                losingPlayer.Add(item.playerData.playerID);
                                // Only deal rummy records statistics for losers here. Pool rummy
                                // losers are recorded where they are eliminated.
                                if (gameController.CurrentGameMode == GameMode.DEALRUMMY)
                                {
                                    SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.UpdateMatchDetailsStatics(0d, gameController.CurrentGameMode == GameMode.POINTRUMMY ? (double)(gameController._GameModeModel.BootAmount * 80) : gameController._GameModeModel.BootAmount, item.playerData.playerID, gameController.CurrentAmountType, (GetBotCountInGame() > 0) ? 1 : 0);
                                }
                            }
                        }
                        foreach (var item in winningPlayer)
                        {
                            string disMessages = "Congratulations! You are the winner of this game. Your account will be credited with xxx shortly.".Replace("xxx", SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(GetPlayerState(item).amountWon) + (gameController.CurrentAmountType == CashType.CASH ? " cash" : " chips"));
                            InactiveUserKick(item, disMessages);
                        }
                        foreach (var item in losingPlayer)
                        {
                            string disMessages = "You have been eliminated from the game.";
                            InactiveUserKick(item, disMessages);
                        }
                    }
                    else
                    {
                        // Point rummy keeps the table going. CheckInactiveClient runs, and 1.5
                        // seconds pass before isActive is read for the removal list.
                        CheckInactiveClient();
                        yield return new WaitForSeconds(1.5f);

                        foreach (var item in gameState.waitingPlayers)
                        {
                            // Only inactive humans are queued for removal. Bots stay unless the
                            // count below removes them.
                            if (!item.isActive && !item.playerData.isBot)
                            {
                                gameState.AddPlayerToRemoveList(item.playerData.playerID);
                            }
                        }
                        foreach (var item in gameState.players)
                        {
                            if (!item.isActive && !item.playerData.isBot)
                            {
                                gameState.AddPlayerToRemoveList(item.playerData.playerID);
                            }
                        }

                        // Counts humans as seated plus waiting minus bots. With 3 seated, 1
                        // waiting and 1 bot, that gives 3, so every bot is removed.
                        if (gameState.players.Count + gameState.waitingPlayers.Count - GetBotCountInGame() >= 3)
                        {
                            RemoveAllBot();
                        }
                    }

                    // Four seconds pass before the new round state is built. The true argument
                    // marks this full reset, while the next-deal branch passes false. The state is
                    // pushed after the bot check.
                    yield return new WaitForSeconds(4);
                    gameState.InitNewRoundState(true);
                    CheckForRemoveAllBots();
                    UpdateGameStateToServer();
                }
                else
                {
                    // Next-deal path for pool rummy. It repeats the bust elimination and the
                    // single-survivor winner check on the current points before the next deal is
                    // set up.
                    if (gameController.CurrentGameMode == GameMode.POOLRUMMY)
                    {
                        winningPlayer.Clear();
                        foreach (var item in gameState.players)
                        {
                            if (item.totalPoints >= gameState.poolPoint)
                            {
                                winningPlayer.Add(item.playerData.playerID);
                            }
                        }
                        foreach (var item in winningPlayer)
                        {
                            PlayerState player = GetPlayerState(item);
                            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Elimination.ToString(), player.playerData.playerID, 0 + "", gameState.currentDeal, player.playerData.isBot, "Elimination from at " + player.totalPoints + " : " + player.playerData.playerName);
                            InactiveUserKick(item, "You have been eliminated from the game.");
                            SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.UpdateMatchDetailsStatics(0d, gameController.CurrentGameMode == GameMode.POINTRUMMY ? (double)(gameController._GameModeModel.BootAmount * 80) : gameController._GameModeModel.BootAmount, item, gameController.CurrentAmountType, (GetBotCountInGame() > 0) ? 1 : 0);
                        }
                        if (gameState.players.Count == 1)
                        {
                            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Winner.ToString(), gameState.players[0].playerData.playerID, gameState.players[0].amountWon + "", gameState.currentDeal, gameState.players[0].playerData.isBot, gameState.players[0].playerData.playerName + " win the game");
                            InactiveUserKick(gameState.players[0].playerData.playerID, "Congratulations! You are the winner of this game. Your account will be credited with xxx shortly.".Replace("xxx", SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(gameState.players[0].amountWon) + (gameController.CurrentAmountType == CashType.CASH ? " cash" : " chips")));
                        }
                    }

                    // Sets up the next deal of the same game and pushes it. No yield comes first,
                    // which is why the frame counter above is needed.
                    gameState.InitNewRoundState(false);
                    UpdateGameStateToServer();
                }
            }
            // A final one-second pause before the coroutine and ResetGameServer complete.
            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Client-side round end. isWinnerDisplayed is set on the first run, so later runs skip the
        /// whole sequence and only log, until other code clears the flag.
        /// </summary>
        private IEnumerator LoserSequence()
        {
            LoggerUtils.Log("winner display 2 ", LogLevel.Verbose);
            if (!isWinnerDisplayed)
            {
                LoggerUtils.Log("winner display 3 ", LogLevel.Verbose);
                LoggerUtils.Log("show winner", LogLevel.Verbose);
                // Seconds left in the 30-second declare window, truncated. With gameStartTime at
                // 100 and the clock at 112.6, it shows 17.
                GameHUD.instance.declareSecText.text = ((int)((gameState.gameStartTime + 30.0) - NetworkTime.time)) + "";
                isWinnerDisplayed = true;
                foreach (var item in GameHUD.instance.playerUIDetails)
                {
                    // Every seat's turn UI is ended before the countdown, so no turn timer runs
                    // alongside the declare timers.
                    item.EndTurn(true);
                }
                bool losser = true;
                string winner = "";
                // Polls once a second until no player is still pending. A pending player has not
                // dropped and is neither in DECLARE nor in GAME_END.
                while (losser)
                {
                    int currentResponse = 0;
                    foreach (var item in gameState.players)
                    {
                        LoggerUtils.Log(currentResponse + "xxlosser playerid = " + item.playerData.playerID + " - drop = " + item.hasDrop + " - currentstate = " + item.currentState, LogLevel.Verbose);
                        if (!item.hasDrop && item.currentState != GameStates.DECLARE && item.currentState != GameStates.GAME_END)
                        {
                            PlayerUI player = GetPlayerUI(item.playerData.playerID);
                            // The fraction of the 30-second window used, clamped to 0..1. Twelve
                            // seconds in gives 0.4, so the avatar timer is 0.6 full.
                            float percent = (float)((NetworkTime.time - gameState.gameStartTime) / 30.0);
                            percent = Mathf.Clamp(percent, 0, 1);
                            // A pending player with no UI still counts, so the countdown waits for
                            // them even though no timer is drawn.
                            if (player == null)
                            {
                                currentResponse++;
                                continue;
                            }
                            player.SetAvatharTimer(true);
                            player.avatharTimer.fillAmount = 1 - percent;
                            // The timer colour is remapped between green and red by the same
                            // elapsed fraction.
                            Color c = SingletonMonoBehaviour<CommonFunctions>.Instance.ReMapColor(0.5f, 0.8f, Color.green, Color.red, percent);
                            player.avatharTimer.color = c;
                            currentResponse++;
                        }
                        else if (item.currentState == GameStates.GAME_END)
                        {
                            // A player in GAME_END is the one who showed. The name is used in the
                            // declare prompt built later in the same pass.
                            winner = item.playerData.playerName;
                        }
                        else
                        {
                            // As above, a player with no UI has no timer to clear.
                            PlayerUI player = GetPlayerUI(item.playerData.playerID);
                            if (player != null)
                                player.avatharTimer.fillAmount = 0;
                        }
                    }
                    // No pending players are left, so the countdown ends and the reveal steps
                    // begin.
                    if (currentResponse == 0)
                    {
                        losser = false;
                    }
                    LoggerUtils.Log(currentResponse + "xxlosser playerid = " + losser, LogLevel.Verbose);
                    if (losser)
                    {
                        // The local player still has to declare: drop and finish-discard are
                        // turned off and the declare button is turned on. The drop button shows 40
                        // × BootAmount, so a boot of 5 shows 200. The seconds left are floored at
                        // 0.
                        if (!myPlayerState.hasDrop && myPlayerState.currentState != GameStates.DECLARE && myPlayerState.currentState != GameStates.GAME_END)
                        {
                            SingletonMonoBehaviour<HandCardManager>.Instance.ToggleDrop(false);
                            GameHUD.instance.SetDropValueOnBtnTxt(40 * SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount);
                            SingletonMonoBehaviour<HandCardManager>.Instance.ToggleFinishNDiscard(false);
                            SingletonMonoBehaviour<HandCardManager>.Instance.ToggleDeclareButton(true);
                            int time = 5;
                            GameHUD.instance.declareMessageText.text = "`" + winner + "` has shown their card. Please arrange your cards into valid sequences or sets.";
                            time = (int)((gameState.gameStartTime + 30.0) - NetworkTime.time);
                            if (time < 0)
                            {
                                time = 0;
                            }
                            GameHUD.instance.declarePannel.SetActive(true);
                            GameHUD.instance.declareSecText.text = time + "";
                        }
                        else
                        {
                            // The local player is done or out: the hand and its controls are
                            // disabled while others declare. The notification clamps the seconds
                            // to 0..35.
                            SingletonMonoBehaviour<HandCardManager>.Instance.ToggleDeclareButton(false);
                            SingletonMonoBehaviour<HandCardManager>.Instance.ToggleCardPicked(false);
                            SingletonMonoBehaviour<HandCardManager>.Instance.ToggleHandCardDisable(false, true);
                            int time = 5;
                            time = (int)((gameState.gameStartTime + 30.0) - NetworkTime.time);
                            GameHUD.instance.setTableNotification("Waiting for opponent to declare. " + Mathf.Clamp(time, 0, 35) + " Sec", 0f);
                        }
                        yield return new WaitForSeconds(1);
                        // Goes back to the poll, so the reveal below runs only once every player
                        // is settled.
                        continue;
                    }
                    // Hides the action buttons and returns pooled rows in the score and rejoin
                    // views before the reveal, so stale entries are not shown.
                    SingletonMonoBehaviour<HandCardManager>.Instance.HideAllBtns();
                    foreach (var item in GameHUD.instance.scoreView.GetComponentsInChildren<PoolObjects>())
                    {
                        item.DisablePoolObject();
                    }
                    foreach (var item in GameHUD.instance.rejoinView.GetComponentsInChildren<PoolObjects>())
                    {
                        item.DisablePoolObject();
                    }
                    GameObject dPannel = GameHUD.instance.declarePannel;
                    dPannel?.SetActive(false);
                    // The reveal steps are keyed to gameEndTime: banners after 2 seconds, the
                    // state push after 4, then hand removal and a wait to 6 seconds.
                    while (gameState.gameEndTime + 2 >= NetworkTime.time)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    GameHUD.instance.setTableNotification("", 3);
                    _ = new PlayerState();
                    foreach (var item in gameState.players)
                    {
                        if (item.currentState == GameStates.GAME_END)
                        {
                            // The GAME_END player gets the winning banner and everyone else gets
                            // the losing banner with their point. Seats with no UI are skipped.
                            GetPlayerUI(item.playerData.playerID)?.ToggleWinLoseBanner(true, true);
                        }
                        else
                        {
                            GetPlayerUI(item.playerData.playerID)?.ToggleWinLoseBanner(true, false, item.point);
                        }
                    }
                    while (gameState.gameEndTime + 4 >= NetworkTime.time)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }

                    // Outside point rummy the client pushes state here. In point rummy nothing is
                    // pushed at this step.
                    if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode != GameMode.POINTRUMMY)
                    {
                        // The final deal of deal rummy (currentDeal one past dealCount) and pool
                        // rummy each take their own branch. Every branch ends by pushing state.
                        if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.DEALRUMMY && gameState.currentDeal == gameState.dealCount + 1)
                        {
                            gainPoint = 0;
                            string playerID = string.Empty;
                            GetPlayerState(playerID).totalPoints += gainPoint;
                            List<PlayerState> list4 = gameState.players.OrderByDescending((PlayerState x) => x.totalPoints).ToList();
                            UpdateGameStateToServer();
                        }
                        else if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POOLRUMMY)
                        {
                            List<PlayerState> specialOrderList = gameState.players.OrderBy((PlayerState x) => x.totalPoints).ToList();
                            UpdateGameStateToServer();
                        }
                        else
                        {
                            UpdateGameStateToServer();
                        }
                    }

                    SingletonMonoBehaviour<HandCardManager>.Instance.RemoveHandCards();
                    yield return new WaitForSeconds(1.5f);
                    while (gameState.gameEndTime + 6 >= NetworkTime.time)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    while (gameState.gameEndTime + 5 >= NetworkTime.time)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    // Waits for the result flag on the shared state and for the pool card reset to
                    // finish, so the result screen opens only with settled data.
                    while (!gameState.isResultUpdated)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    while (SingletonMonoBehaviour<PoolManager>.Instance.isPoolCardReset)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    ShowResultScreen();
                }
                // Clears the notification and hides the game info panel. StartCoroutine runs
                // ResetGameClient on its own, so this coroutine ends without waiting for it.
                GameHUD.instance.setTableNotification("", 3);
                GameHUD.instance.GameInfoHandler.HideMe();
                StartCoroutine(ResetGameClient());
            }
            else
            {
                // A repeat call while the winner is already displayed only logs.
                LoggerUtils.Log("show winner failed", LogLevel.Verbose);
            }
            LoggerUtils.Log("winner display 4 ", LogLevel.Verbose);
            // Waits for the end of the frame before the coroutine completes, so ShowWinner
            // finishes after the frame's rendering.
            yield return new WaitForEndOfFrame();
        }
    }
}
