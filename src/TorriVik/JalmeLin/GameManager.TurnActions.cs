/*
 * Runs the turn cycle and the end-of-round screen for the game manager. Local input methods check
 * turn, timing, animation and ping gates, serialize the hand groups to JSON, and send each pick,
 * discard or drop through myPlayer. The methods named with Master apply picks and discards to the
 * shared gameState and log them through SetMatchLogs; discards and drops then hand the turn on
 * with NextPlayerTurn. StartPlayerTimer acts for a player whose turn runs out, either dropping
 * them once their lives are gone or picking and discarding for them. gameState, myPlayerState,
 * previousPlayerId, lastDiscardTime, isChall and pingTryCount are shared by these methods, so the
 * order in which each method sets them matters to the others.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.SceneManagement;
namespace TorriVik.JalmeLin
{
    public partial class GameManager : NetworkBehaviour
    {
        /// <summary>
        /// Shows the score panel and adds one pooled row for each entry of
        /// gameState.resultScreen.playerResult. The money figure on each row is chosen per game
        /// mode.
        /// </summary>
        public void ShowResultScreen()
        {
            Debug.Log("<color=blue>Called ShowResultScreen</color>");
            GameHUD.instance.scoreTimer.text = "";
            GameHUD.instance.scorePannel.SetActive(true);

            // The scoreboard leave button is optional here, so it is hidden only when it is
            // assigned.
            if (GameHUD.instance.leaveButton_ScoreBoard != null)
            {
                GameHUD.instance.leaveButton_ScoreBoard.gameObject.SetActive(false);
            }
            GameHUD.instance.ShowResultBtn();
            // When every player outside state 4 is in state 8, 9 or 10, the first state-4 player
            // in gameState.players gets a point of 0.
            if (gameState.players.Where(x => x.currentState != 4)
                                    .All
                                    (x => x.currentState == 8 || x.currentState == 9 || x.currentState == 10)
                                    )
            {
                gameState.players.Where(x => x.currentState == 4).First().point = 0;
            }

            List<ResultScreenData> result = new List<ResultScreenData>(gameState.resultScreen.playerResult.ToArray());

            // Rows are placed by ascending currentState, with ties broken by ascending point. For
            // example, (state 8, 20), (state 4, 0) and (state 8, 10) come out as state 4, then
            // state 8 with 10, then state 8 with 20.
            List<ResultScreenData> list = result
                                    .OrderBy(x => x.currentState)
                                    .ThenBy(n => n.point)
                                    .ToList();

            // Takes the playerId of the entry with the highest totalPoints. OrderByDescending is
            // stable, so on a tie the entry that comes first in the list wins. Only the deal-mode
            // branch reads this value.
            var winnerIds = result
                            .OrderByDescending(x => x.totalPoints)
                            .ToList()[0].playerId;

            foreach (var x in list)
            {
                // The row comes from the pool under cardAnimParentGo and is moved under scoreView
                // on the next steps.
                GameObject scorebg = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("ScoreCardRow", SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo);
                PlayerScore row_gameobject = scorebg.GetComponent<PlayerScore>();

                scorebg.transform.SetParent(GameHUD.instance.scoreView);
                GroupCardData[] cardlist = new GroupCardData[1];
                // Adds up the cards in all declared groups; a group whose array is null adds
                // nothing.
                int cardCount = 0;
                foreach (var card in x.declaredDeck)
                {
                    if (card.cardDataArray != null)
                    {
                        cardCount += card.cardDataArray.Length;
                    }
                }

                // The row gets the player's declaredDeck array itself, which replaces the one-slot
                // array made above.
                cardlist = x.declaredDeck;

                // In point mode, a state-4 player shows amountWon plus 80 times the boot amount,
                // and every other player shows the negative amountLost. For example, boot 5 and
                // amountWon 200 give 200 + 400 = 600.
                if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POINTRUMMY)
                {
                    row_gameobject.SetPlayerScoreAs
                    (
                        x.playerName,
                        x.avatarIndex,
                        x.profilePicURL,
                        x.point.ToString(),
                        x.currentState == 4 ? (x.amountWon) + (gameState.gameController._GameModeModel.BootAmount * 80) : -(x.amountLost),
                        cardlist,
                    x.currentState,
                    x.totalPoints,
                    SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POINTRUMMY,
                    x.hasDrop || x.playingPlayerCount == 1
                    );
                }
                else if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.DEALRUMMY)
                {
                    // In deal mode, a state-4 player's point text is "0". Money shows only when
                    // currentDeal equals dealCount + 1: winnerIds gets amountWon and the others
                    // get -amountLost. For example, dealCount 2 and currentDeal 3 show money, and
                    // any earlier deal shows 0.
                    row_gameobject.SetPlayerScoreAs
                    (
                        x.playerName,
                        x.avatarIndex,
                        x.profilePicURL,
                        x.currentState != 4 ? x.point.ToString() : "0",
                        gameState.currentDeal == gameState.dealCount + 1 ? (x.playerId == winnerIds ? x.amountWon : -x.amountLost) : 0,

                        cardlist,
                        x.currentState,
                        x.totalPoints,
                        SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POINTRUMMY,
                        x.hasDrop || x.playingPlayerCount == 1
                        );
                }
                else
                {
                    // Other modes use the same last-deal test, but they pick the sign from the
                    // entry's own isWinner flag rather than from winnerIds.
                    row_gameobject.SetPlayerScoreAs
                    (
                        x.playerName,
                        x.avatarIndex,
                        x.profilePicURL,
                        x.point.ToString(),
                        gameState.currentDeal == gameState.dealCount + 1 ? (x.isWinner ? x.amountWon : -x.amountLost) : 0,
                        cardlist,
                        x.currentState,
                        x.totalPoints,
                        SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POINTRUMMY,
                        x.hasDrop || x.playingPlayerCount == 1
                        );
                }
            }
        }
        /// <summary>
        /// Coroutine that watches one player's turn. It waits 42 seconds, then polls until 43
        /// seconds after that player's myTurnTime, and acts only if it is still their turn while
        /// gameState.currentState is 2.
        /// </summary>
        IEnumerator StartPlayerTimer(string playerID)
        {
            // A player already in removedPlayers is dropped right away and the state is pushed.
            // The coroutine still goes on to its wait after that.
            if (gameState.removedPlayers.Contains(playerID))
            {
                UpdateSetPlayerAsDropUpdate(playerID, -1);
                UpdateGameStateToServer();
            }
            yield return new WaitForSeconds(42);

            PlayerState state = new PlayerState();
            // A seated player is used directly. If the player is not seated and no one holds the
            // turn, state becomes null and the turn is forced on. If the player is not seated but
            // someone else has the turn, the coroutine stops.
            if (gameState.players.Exists(x => x.playerData.playerID == playerID))
            {
                state = gameState.players.Find(x => x.playerData.playerID == playerID);
            }
            else if (string.IsNullOrWhiteSpace(GetCurrentPlayingPlayerID()))
            {
                state = null;
            }
            else
            {
                yield break;
            }
            if (state == null)
            {
                this.NextPlayerTurn(0, true);
            }
            else if (state.isMyTurn && gameState.currentState == 2)
            {
                // Polls once a second. For example, with myTurnTime 100 the loop ends at the first
                // check where the network time is past 143, or earlier if gameState.currentState
                // leaves 2.
                while (gameState.currentState == 2 && state.myTurnTime + 43 >= NetworkTime.time)
                {
                    yield return new WaitForSeconds(1);
                }
                // Checked again because the player may have acted, or the round may have moved on,
                // during the waits.
                if (state.isMyTurn && gameState.currentState == 2)
                {
                    // Each expired turn costs one life. At zero lives, with a myTurnTime that was
                    // set, the player is dropped with amount -1. That value makes
                    // UpdateSetPlayerAsDropUpdate also remove a human player's extra cards.
                    state.lives--;
                    if (state.myTurnTime > 0 && state.lives <= 0)
                    {
                        UpdateSetPlayerAsDropUpdate(state.playerData.playerID, -1);
                        UpdateGameStateToServer();
                    }
                    else if (gameState.isTakeCard)
                    {
                        GetPlayerState(playerID).declaredDeck = GetPlayerState(playerID).declaredDeckTemp;
                        GetPlayerState(state.playerData.playerID).point = GetPlayerState(state.playerData.playerID).pointTemp;
                        SetAsDiscardCard(playerID, 0);
                    }
                    else
                    {
                        // No card was picked yet, so the player takes from the closed deck, waits
                        // 1 second, and then SetAsDiscardCard(playerID, 0) is called.
                        GetCardFromClosedDeck(playerID);

                        yield return new WaitForSeconds(1);
                        SetAsDiscardCard(playerID, 0);
                    }
                }
            }
        }

        /// <summary>
        /// An empty ID means the local player. Seated players are searched first, then waiting
        /// players.
        /// </summary>
        public PlayerState GetPlayerState(string playerID = "")
        {
            if (playerID == "")
            {
                playerID = myPlayerID;
            }
            if (gameState.players.Exists(x => x.playerData.playerID == playerID))
            {
                return gameState.players.Find(x => x.playerData.playerID == playerID);
            }
            else if (gameState.waitingPlayers.Exists(x => x.playerData.playerID == playerID))
            {
                return gameState.waitingPlayers.Find(x => x.playerData.playerID == playerID);
            }
            // Not seated: an empty player, whose ID the callers test and whose name they log.
            return new PlayerState { playerData = new PlayerData() };
        }

        /// <summary>
        /// Returns the index of the player whose isMyTurn is set. Otherwise it returns the index of
        /// previousPlayerId, which is -1 if that player is not seated, or -1 when there is no
        /// previous ID. Callers index gameState.players with the result directly.
        /// </summary>
        public int GetCurrentPlayingPlayerIndex()
        {
            if (gameState.players.Exists(x => x.isMyTurn))
            {

                return gameState.players.FindIndex(x => x.isMyTurn);
            }
            else if (!string.IsNullOrWhiteSpace(previousPlayerId))
            {
                return gameState.players.FindIndex(x => x.playerData.playerID == previousPlayerId);
            }
            return -1;
        }

        /// <summary>
        /// A player who is not seated gets the cached playingPlayerIndex rather than -1.
        /// </summary>
        public int GetPlayerIndex(string id)
        {
            int i = gameState.players.FindIndex(x => x.playerData.playerID == id);
            if (i != -1)
            {
                return i;
            }
            return playingPlayerIndex;
        }
        /// <summary>
        /// ID counterpart of GetCurrentPlayingPlayerIndex. It falls back to previousPlayerId, then
        /// to "".
        /// </summary>
        public string GetCurrentPlayingPlayerID()
        {
            if (gameState.players.Exists(x => x.isMyTurn))
            {
                return gameState.players.Find(x => x.isMyTurn).playerData.playerID;
            }
            else if (!string.IsNullOrWhiteSpace(previousPlayerId))
            {
                return previousPlayerId;
            }
            return "";
        }

        /// <summary>
        /// With no match it returns a fresh PlayerManager that is not in playerManagerList. Callers
        /// tell this case apart by its playerID being empty.
        /// </summary>
        public PlayerManager GetPlayerManager(string playerId)
        {
            if (playerManagerList.Exists(x => x.GetPlayerID() == playerId))
            {
                return playerManagerList.FirstOrDefault(x => x.GetPlayerID() == playerId);
            }
            return new PlayerManager();
        }
        /// <summary>
        /// Charges a boot amount. It logs the charge as a negative transaction and passes a flag of
        /// 1 to SubtractFromCoinsOpponent when any bot is in the game, or 0 when none is. It then
        /// resets amountWon and takes the amount from gold for CASH games or from silver otherwise,
        /// and from money in every case. For example, amount 50 in a CASH game lowers both gold and
        /// money by 50.
        /// </summary>
        void GetBootAmount(double amount, string playerId)
        {
            PlayerState state = GetPlayerState(playerId);
            //================ Added for database mangement ===================//
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(
                gameState.currentMatchToken,
                MatchLogType.Transaction.ToString(),
                state.playerData.playerID,
                "-" + amount.ToString(),
                gameState.currentDeal,
                state.playerData.isBot,
                "Get Boot Amount from " + state.playerData.playerName
                );

            SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.SubtractFromCoinsOpponent(amount, playerId, gameState.currentMatchToken, gameController.CurrentAmountType, GetBotCountInGame(false) > 0 ? 1 : 0);
            state.amountWon = 0;

            if (gameController.CurrentAmountType == CashType.CASH)
            {
                state.playerData.gold -= amount;
            }
            else
            {
                state.playerData.silver -= amount;
            }
            state.playerData.money -= amount;

        }

        /// <summary>
        /// Same steps as GetBootAmount; only the log text differs.
        /// </summary>
        void GetRejoinAmount(double amount, string playerId)
        {
            PlayerState state = GetPlayerState(playerId);

            //================ Added for database mangement ===================//
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(
                 gameState.currentMatchToken,
                MatchLogType.Transaction.ToString(),
                state.playerData.playerID,
                "-" + amount.ToString(),
                gameState.currentDeal,
                state.playerData.isBot,
                "Get Rejoin Amount from " + state.playerData.playerName
                );

            SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.SubtractFromCoinsOpponent(amount, playerId, gameState.currentMatchToken, gameController.CurrentAmountType, GetBotCountInGame(false) > 0 ? 1 : 0);
            state.amountWon = 0;
            if (gameController.CurrentAmountType == CashType.CASH)
            {
                state.playerData.gold -= amount;
            }
            else
            {
                state.playerData.silver -= amount;
            }
            state.playerData.money -= amount;
        }

        /// <summary>
        /// Sets playingPlayerIndex and playingPlayerState from the last player whose isMyTurn is
        /// set. If no player has it set, both keep their previous values.
        /// </summary>
        void UpdatePlayingPlayer()
        {
            int totalPlayingPlayer = 0;
            for (int i = 0; i < gameState.players.Count; i++)
            {

                if (gameState.players[i].isMyTurn)
                {
                    totalPlayingPlayer++;
                    playingPlayerIndex = i;
                    playingPlayerState = gameState.players[i];
                }
            }
        }
        /// <summary>
        /// Shows the action HUD on the local player's turn and hides it, with both turn notices, on
        /// any other turn.
        /// </summary>
        public void CheckMyTurn()
        {
            if (GetPlayerState("").isMyTurn)
            {
                // More than 40 seconds past myTurnTime, the method returns and leaves the HUD as
                // it is.
                if (myPlayerState.myTurnTime + 40 - GetCurrentTime() < 0)
                {
                    return;
                }
                GameHUD.instance.ShowHud();

                // The drop button shows 20 times the boot on the first turn and 40 times the boot
                // after it. For example, boot 10 with turnCount 2 shows 400.
                GameHUD.instance.SetDropValueOnBtnTxt((gameState.players[GetCurrentPlayingPlayerIndex()].turnCount > 1 ? 40 : 20) * SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount);
            }
            else
            {
                GameHUD.instance.HideHud();
                GameHUD.instance.DisableTableNotification("Your turn to pick a card");
                GameHUD.instance.DisableTableNotification("Please discard a card");
            }
        }

        /// <summary>
        /// Sends a connectivity request with 20 as its timeout argument. OnSuccess runs only when
        /// the request succeeds; a failure does nothing. The coroutine does not wait for the reply
        /// and ends after one frame.
        /// </summary>
        public IEnumerator CheckInternetAndProceed(Callback OnSuccess)
        {
            SingletonMonoBehaviour<WebApiManager>.Instance.GetNetWorkCall(NetworkCallType.POST_METHOD_USING_FORMDATA, "https://api.cardtable.example/api/internetCheck", new List<KeyValuePojo>(), delegate (bool isSuccess, string error, string body)
            {
                if (isSuccess)
                {
                    OnSuccess();
                }
            }, 20);
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Shares the 2-second IsDiscard gate with discards. The drop itself happens only after the
        /// connectivity check succeeds.
        /// </summary>
        public void SetPlayerAsDrop(Action OnComplete = null)
        {
            if (!IsDiscard())
            {
                return;
            }
            StartCoroutine(CheckInternetAndProceed(delegate ()
            {
                if (OnComplete != null)
                {
                    OnComplete();
                }

                int curPlayerIndex = GetCurrentPlayingPlayerIndex();
                if (curPlayerIndex == GetMyPlayerIndex())
                {
                    SingletonMonoBehaviour<HandCardManager>.Instance.ToggleHighlightToTakeCards(false);
                }
                // The drop amount is (80 minus the penalty) times the boot, where the penalty is
                // 20 on the first turn and 40 later. For example, boot 10 gives 600 at turnCount 1
                // and 400 at turnCount 3.
                double amount = (80 - ((gameState.players[curPlayerIndex].turnCount) > 1 ? 40 : 20)) * SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount;
                if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POINTRUMMY)
                {
                    GetPlayerManager(gameState.players[curPlayerIndex].playerData.playerID).potAmountanim(amount, gameState.players[curPlayerIndex].playerData.playerID);
                }

                // Sends the drop for the current turn holder with the amount and the network time.
                myPlayer.PlayerDrop(amount, gameState.players[curPlayerIndex].playerData.playerID, NetworkTime.time);
                if (myPlayer)
                {
                    GameHUD.instance.HideHud();
                    // The status text is set on the playerUIDetails slot that matches the player's
                    // index in gameState.players.
                    GameHUD.instance.playerUIDetails[curPlayerIndex].playerStatusTxt.text = "Dropped";
                }
            }));

        }

        /// <summary>
        /// Applies a drop to gameState. Timer paths pass -1; with -1, a human player who has a
        /// manager first has their extra cards removed.
        /// </summary>
        public void UpdateSetPlayerAsDropUpdate(string playerid, double amount)
        {
            if (amount == -1)
            {
                PlayerManager drop = GetPlayerManager(playerid);
                if (!string.IsNullOrWhiteSpace(drop.playerID) && !GetPlayerState(playerid).playerData.isBot)
                {
                    drop.RemoveExtraCards();
                }
            }
            // The passed amount is replaced by the same (80 minus penalty) times boot formula that
            // SetPlayerAsDrop uses.
            try
            {
                amount = (80 - ((GetPlayerState(playerid).turnCount) > 1 ? 40 : 20)) * gameController._GameModeModel.BootAmount;
            }
            catch
            {
                if (amount == -1)
                {
                    amount = (80 - ((GetPlayerState(playerid).turnCount) > 1 ? 40 : 20)) * gameController._GameModeModel.BootAmount;
                }
            }

            PlayerState state = GetPlayerState(playerid);
            //================ Added for database mangement ===================//
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(
             gameState.currentMatchToken,
              GetPlayerState(playerid).turnCount > 1 ? MatchLogType.Mid_Drop.ToString() : MatchLogType.First_Drop.ToString(),
              state.playerData.playerID,
              "0",
              gameState.currentDeal,
              state.playerData.isBot,
              state.playerData.playerName + " Perform " + (GetPlayerState(playerid).turnCount > 1 ? "Mid" : "First") + " Drop"
              );

            // A drop sets point to 20 on the first turn or 40 later, and currentState to 8 or 9 to
            // match. ShowResultScreen tests these states.
            state.hasDrop = true;
            state.point = (GetPlayerState(playerid).turnCount > 1 ? 40 : 20);
            state.currentState = (state.turnCount > 1) ? 9 : 8;
            // In point mode, the drop amount leaves totalPot and is passed to AddRemainingAMount.
            if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
            {
                gameState.totalPot -= amount;
                AddRemainingAMount(amount, playerid);
            }
            // If the player had already picked, the taken card goes back onto the open pile tagged
            // with the player. The JSON round trip adds a separate CardData object, and both
            // managers then animate the card.
            if (gameState.isTakeCard)
            {
                CardData x = new CardData();
                x = GetCardDataFor((int)gameState.TakenCard.suitCard, gameState.TakenCard.rankCard);
                x.playerid = playerid;
                gameState.opencard.Add(JsonUtility.FromJson<CardData>(JsonUtility.ToJson(x)));
                GetPlayerManager(GetCurrentPlayingPlayerID()).PutCardClient(this.discardbot.rankCard, (int)this.discardbot.suitCard, 0, GetCurrentPlayingPlayerID(), false);
                PlayerManager player = GetActivePlayerManager();
                if (player.playerID != "")
                {
                    player.PutCardClient(gameState.TakenCard.rankCard, (int)gameState.TakenCard.suitCard, 0, playerid, isServer);
                }
            }
            NextPlayerTurn(0);
        }

        /*---------Player---------*/



        public void GetCardFromOpenDeck()
        {
            // The pick is ignored while cards are being dealt, when gameState.currentState is not
            // 2, or when it is not the local player's turn.
            if (DealingCardsCoroutine != null || gameState.currentState != 2 || !myPlayerState.isMyTurn)
            {
                return;
            }

            // Picks are refused in the first 2 seconds of a turn and again from 40 seconds after
            // myTurnTime.
            if (NetworkTime.time - myPlayerState.myTurnTime < 2)
            {
                return;
            }
            if (!CheckForAniminateCards())
            {
                return;
            }

            if (myPlayerState.myTurnTime + 40 - GetCurrentTime() < 0)
            {
                return;
            }

            // If the hand UI holds a different number of cards than cardCount, the hand is rebuilt
            // instead of picking.
            if (SingletonMonoBehaviour<HandCardManager>.Instance.GetCardCountInHandCards() != SingletonMonoBehaviour<GameController>.Instance.cardCount)
            {
                ResetCards();
                return;
            }

            // Picks are spaced at least 6 seconds apart unless isChall is false is not the case;
            // isChall is set after this player's own discard, so the first pick after a discard
            // skips the cooldown.
            if (!isChall && GameHUD.instance.lastCardPickTime != 0 && GameHUD.instance.lastCardPickTime + 6 > NetworkTime.time)
            {
                return;
            }
            SingletonMonoBehaviour<HandCardManager>.Instance.discardCardPos = GameHUD.instance.playerUIDetails[0].profileImage.transform.position;
            SingletonMonoBehaviour<HandCardManager>.Instance.ToggleHighlightToTakeCards(false);
            if (!gameState.isTakeCard && myPlayerState.isMyTurn)
            {
                // The open card cannot be taken while it is a joker and canPickJokerCard is false.
                if (!gameState.canPickJokerCard && gameState.GetOpenCard().IsJokerCard())
                {
                    return;
                }
                if (!IsGoodNetwork())
                {
                    // After more than 3 consecutive poor ping readings, the player gets Exit and
                    // Reconnect choices instead of a plain alert.
                    if (pingTryCount > 3)
                    {
                        SingletonMonoBehaviour<GameController>.Instance.confirmWindow.ShowMessageWithAction("Your internet connection is too poor.", () => { Exit(true); },
                        () =>
                        {
                            NetworkClient.Shutdown();
                        }, "ALERT", "", "Exit", "Reconnect", 0);
                    }
                    else
                    {
                        SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Check your internet connection. Your internet connection is too poor.", "ALERT", "#FFFFFF");
                    }
                    return;
                }

                SingletonMonoBehaviour<HandCardManager>.Instance.ToggleDrop(false);

                isChall = false;
                GameHUD.instance.lastCardPickTime = NetworkTime.time;
                SingletonMonoBehaviour<HandCardManager>.Instance.ToggleCardPicked(false);
                // data1 is the hand as it is; data2 adds the open card to the last group. A Point
                // of -1 tells the receiving side to keep the stored point.
                DeclareData d = new DeclareData();
                d.listdata = SingletonMonoBehaviour<HandCardManager>.Instance.handCardsGroupData;
                d.Point = -1;
                string data1 = JsonUtility.ToJson(d);
                GroupCardData group = d.listdata[d.listdata.Count - 1];
                List<CardData> list = group.cardDataArray.ToList();
                list.Add(gameState.GetOpenCard());
                group.cardDataArray = list.ToArray();
                d.listdata[d.listdata.Count - 1] = group;
                string data2 = JsonUtility.ToJson(d);
                CardData discardCard = gameState.GetNextOpenCard();
                // When GetNextOpenCard returns null, -1 is sent for both its rank and its suit.
                if (discardCard == null)
                {
                    myPlayer.TakeOpenCard(gameState.GetOpenCard().rankCard, (int)gameState.GetOpenCard().suitCard, -1, -1, data2, data1, myPlayerID, NetworkTime.time);
                }
                else
                {
                    myPlayer.TakeOpenCard(gameState.GetOpenCard().rankCard, (int)gameState.GetOpenCard().suitCard, discardCard.rankCard, (int)discardCard.suitCard, data2, data1, myPlayerID, NetworkTime.time);
                }
                GameHUD.instance.setTableNotification("Please discard a card", 0);
            }
        }

        /// <summary>
        /// Records an open-deck pick. declaredDeckTemp keeps the hand before the pick (from data1
        /// when given), declaredDeck holds the hand after it, and pointTemp keeps the point.
        /// StartPlayerTimer restores these temp values on a timeout.
        /// </summary>
        public void GetCardFromOpenCardMaster(string userid, string data, string data1)
        {
            PlayerState state = GetPlayerState(userid);
            //================ Added for database mangement ===================//
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(
                 gameState.currentMatchToken,
                MatchLogType.Get_Card_From_Opendeck.ToString(),
                state.playerData.playerID,
                "0",
                gameState.currentDeal,
                state.playerData.isBot,
                JsonUtility.ToJson(gameState.GetOpenCard())
                );

            state.declaredDeckTemp = GetPlayerState(userid).declaredDeck;
            if (!string.IsNullOrWhiteSpace(data1))
            {
                DeclareData d = JsonUtility.FromJson<DeclareData>(data1);
                GetPlayerState(userid).declaredDeckTemp = d.listdata.ToArray();
            }
            if (!string.IsNullOrWhiteSpace(data))
            {
                DeclareData d = JsonUtility.FromJson<DeclareData>(data);
                GetPlayerState(userid).declaredDeck = d.listdata.ToArray();
            }
            state.pointTemp = GetPlayerState(userid).point;
            // The picked card goes in slot cardCount of currentCards, one past the regular hand.
            // UpdateSetCardAsDiscardMaster clears that slot on discard.
            state.currentCards[SingletonMonoBehaviour<GameController>.Instance.cardCount] = gameState.GetOpenCard();
            gameState.canPickJokerCard = false;
            gameState.isTakeCard = true;
            // isTakeCard is set before the card leaves the open pile, and joker picks are turned
            // off for the rest of the turn.
            gameState.TakeOpenCard();
        }
        /// <summary>
        /// Counts consecutive readings above the player's maximum ping in pingTryCount, and resets
        /// the count on any good reading.
        /// </summary>
        public bool IsGoodNetwork()
        {
            if (MirrorManager.instance.GetPing() > SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetMaxPing())
            {
                pingTryCount++;
                return false;
            }
            else
            {
                pingTryCount = 0;
            }
            return true;
        }
        /// <summary>
        /// Same guards as the open-deck pick, without the 2-second start delay and the joker rule.
        /// Here the ping check comes before the 6-second cooldown.
        /// </summary>
        public void GetCardFromClosedDeck()
        {
            if (DealingCardsCoroutine != null || gameState.currentState != 2 || !myPlayerState.isMyTurn)
            {
                return;
            }

            if (SingletonMonoBehaviour<HandCardManager>.Instance.GetCardCountInHandCards() != SingletonMonoBehaviour<GameController>.Instance.cardCount)
            {
                ResetCards();
                return;
            }

            if (!CheckForAniminateCards())
            {
                return;
            }

            if (myPlayerState.myTurnTime + 40 - GetCurrentTime() < 0)
            {
                return;
            }
            if (!IsGoodNetwork())
            {
                if (pingTryCount > 3)
                {
                    SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessageWithAction("Your internet connection is too poor.", () => { Exit(true); }, "Exit Game", "Okay", "#FFFFFF");
                }
                else
                {
                    SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Check your internet connection. Your internet connection is too poor.", "ALERT", "#FFFFFF");
                }
                return;
            }

            if (!isChall && GameHUD.instance.lastCardPickTime != 0 && GameHUD.instance.lastCardPickTime + 6 > NetworkTime.time)
            {
                return;
            }
            SingletonMonoBehaviour<HandCardManager>.Instance.discardCardPos = GameHUD.instance.playerUIDetails[0].profileImage.transform.position;
            SingletonMonoBehaviour<HandCardManager>.Instance.ToggleHighlightToTakeCards(false);
            if (!gameState.isTakeCard && myPlayerState.isMyTurn)
            {
                SingletonMonoBehaviour<HandCardManager>.Instance.ToggleDrop(false);
                GameHUD.instance.lastCardPickTime = NetworkTime.time;

                isChall = false;
                SingletonMonoBehaviour<HandCardManager>.Instance.ToggleCardPicked(false);
                // Builds the same two snapshots, with the closed-deck top card appended in data2.
                DeclareData d = new DeclareData();
                d.listdata = SingletonMonoBehaviour<HandCardManager>.Instance.handCardsGroupData;
                d.Point = -1;
                string data1 = JsonUtility.ToJson(d);
                GroupCardData group = d.listdata[d.listdata.Count - 1];
                List<CardData> list = group.cardDataArray.ToList();
                list.Add(gameState.GetCloseCard());
                group.cardDataArray = list.ToArray();
                d.listdata[d.listdata.Count - 1] = group;
                string data2 = JsonUtility.ToJson(d);
                myPlayer.TakeCloseCard(gameState.GetCloseCard().rankCard, (int)gameState.GetCloseCard().suitCard, data2, data1, myPlayerID, NetworkTime.time);
                GameHUD.instance.setTableNotification("Please discard a card", 0);
            }
        }

        /// <summary>
        /// Rebuilds the hand UI. It does nothing for a dropped player holding more than 12 cards,
        /// while card animations run, or when there is no instance.
        /// </summary>
        public void ResetCards(bool isForce = true)
        {
            if (myPlayerState.hasDrop && SingletonMonoBehaviour<HandCardManager>.Instance.GetCardCountInHandCards() > 12)
            {
                return;
            }
            if (instance != null)
            {
                if (!instance.CheckForAniminateCards())
                {
                    return;
                }
            }
            else
            {
                return;
            }

            GameHUD.instance.DisableTableNotification("");
            // Stamps lastDealingTime before the hand is cleared. With isForce, the regrouping
            // coroutine then starts.
            lastDealingTime = NetworkTime.time;
            SingletonMonoBehaviour<HandCardManager>.Instance.ClearHandCards();
            if (isForce)
            {
                StartCoroutine(SingletonMonoBehaviour<HandCardManager>.Instance.SortCardToGrpUIUpdate());
            }
        }
        /// <summary>
        /// Closed-deck counterpart of GetCardFromOpenCardMaster. isTakeCard is set first, and
        /// declaredDeckTemp changes only when data1 is given.
        /// </summary>
        public void GetCardFromCloseCardMaster(string userid, string data, string data1)
        {
            gameState.isTakeCard = true;
            PlayerState state = GetPlayerState(userid);
            if (!string.IsNullOrWhiteSpace(data1))
            {
                DeclareData d = JsonUtility.FromJson<DeclareData>(data1);
                GetPlayerState(userid).declaredDeckTemp = d.listdata.ToArray();
            }
            if (!string.IsNullOrWhiteSpace(data))
            {
                DeclareData d = JsonUtility.FromJson<DeclareData>(data);
                GetPlayerState(userid).declaredDeck = d.listdata.ToArray();
            }

            //================ Added for database mangement ===================//
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(
                gameState.currentMatchToken,
                MatchLogType.Get_Card_From_Closedeck.ToString(),
               state.playerData.playerID,
               "0",
               gameState.currentDeal,
               state.playerData.isBot,
               JsonUtility.ToJson(gameState.GetCloseCard())
               );

            state.pointTemp = GetPlayerState(userid).point;
            // The drawn card fills the extra slot cardCount before the card leaves the closed
            // pile.
            state.currentCards[SingletonMonoBehaviour<GameController>.Instance.cardCount] = gameState.GetCloseCard();
            gameState.canPickJokerCard = false;
            gameState.TakeCloseCard();

            gameState.canPickJokerCard = false;
        }

        public void UpdateTakenCardMaster(bool istaken)
        {
            gameState.isTakeCard = istaken;
        }
        /// <summary>
        /// Pick used by the turn timer for a player whose turn ran out. It animates the draw on the
        /// active manager, removes the card from the closed pile, and pushes the state.
        /// </summary>
        public void GetCardFromClosedDeck(string playerId)
        {

            gameState.isTakeCard = true;

            //================ Added for database mangement ===================//
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(
                 gameState.currentMatchToken,
                MatchLogType.Get_Card_From_Closedeck.ToString(),
                playerId,
                "0",
                gameState.currentDeal,
                GetPlayerState(playerId).playerData.isBot,
                JsonUtility.ToJson(gameState.GetCloseCard())
                );

            PlayerManager p = GetActivePlayerManager();
            if (p.playerID != "")
            {
                p.TakeCloseCardOpponentClient(gameState.GetCloseCard().rankCard, (int)gameState.GetCloseCard().suitCard, playerId);
            }
            gameState.TakeCloseCard();
            gameState.canPickJokerCard = false;
            UpdateGameStateToServer();
        }
        /// <summary>
        /// Allows one call per 2 seconds and stamps the time when a call passes. For example, with
        /// the last stamp at 10.0, a call at 11.5 fails and a call at 12.1 passes.
        /// </summary>
        bool IsDiscard()
        {
            if (lastDiscardTime == 0 || lastDiscardTime + 2 < NetworkTime.time)
            {
                lastDiscardTime = NetworkTime.time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A discard is sent only while isChall is false and the IsDiscard gate passes. Setting
        /// isChall afterwards blocks a second discard until the next pick clears it.
        /// </summary>
        public void SetAsDiscardCard(CardData discardCard, Action OnComplete, int delay = 0)
        {
            if (!isChall && IsDiscard())
            {
                if (!IsGoodNetwork())
                {
                    if (pingTryCount > 3)
                    {
                        SingletonMonoBehaviour<GameController>.Instance.confirmWindow.ShowMessageWithAction("Your internet connection is too poor.", () => { Exit(true); },
                        () =>
                        {
                            NetworkClient.Shutdown();
                        }, "ALERT", "", "Exit", "Reconnect", 0);
                    }
                    else
                    {
                        SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Check your internet connection. Your internet connection is too poor.", "ALERT", "#FFFFFF");
                    }
                    return;
                }
                // A discard later than 40 seconds past myTurnTime is dropped silently.
                if (myPlayerState.myTurnTime + 40 - GetCurrentTime() < 0)
                {
                    return;
                }
                GameHUD.instance.DisableTableNotification("");
                SingletonMonoBehaviour<HandCardManager>.Instance.lastTakenCard = null;
                if (OnComplete != null)
                {
                    OnComplete();
                }
                isChall = true;
                // The message carries the hand groups, the discarded card, and the player's
                // current points.
                string data = JsonUtility.ToJson(new DeclareData
                {
                    listdata = SingletonMonoBehaviour<HandCardManager>.Instance.handCardsGroupData,
                    takenCard = discardCard,
                    Point = SingletonMonoBehaviour<HandCardManager>.Instance.myPlayerPoint,
                });
                myPlayer.PutCard(discardCard.rankCard, (int)discardCard.suitCard, 0, GetCurrentPlayingPlayerID(), NetworkTime.time, delay, data);
            }
        }

        /// <summary>
        /// Applies a discard. Empty data skips the hand update, and a Point of -1 keeps the stored
        /// point.
        /// </summary>
        public void UpdateSetCardAsDiscardMaster(int mySuit, int rank, int delay, string data, string playerId)
        {
            CardData discardCard = GetCardDataFor(mySuit, rank);
            if (data != "")
            {
                //================ Added for database mangement ===================//
                SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(
                gameState.currentMatchToken,
                MatchLogType.DiscardCard.ToString(),
                GetCurrentPlayingPlayerID(),
                "0",
                gameState.currentDeal,
                GetPlayerState(GetCurrentPlayingPlayerID()).playerData.isBot,
                 data
                );

                DeclareData d = JsonUtility.FromJson<DeclareData>(data);
                GetPlayerState(playerId).declaredDeck = d.listdata.ToArray();
                GetPlayerState(playerId).declaredDeckTemp = d.listdata.ToArray();
                if (d.Point != -1)
                {
                    GetPlayerState(playerId).point = d.Point;
                }


                // Refills currentCards from the declared groups, skipping rank-0 cards and
                // stopping at cardCount. The extra slot is then cleared. For example, with
                // cardCount 13, the first 13 ranked cards fill slots 0 to 12 and slot 13 becomes
                // an empty card.
                int cardId = 0;
                //Extra Card update and organize when leave card is remove.
                foreach (GroupCardData card in GetPlayerState(playerId).declaredDeck)
                {
                    if (cardId == SingletonMonoBehaviour<GameController>.Instance.cardCount)
                    {
                        break;
                    }
                    foreach (CardData cardD in card.cardDataArray)
                    {
                        if (cardD.rankCard != 0)
                        {
                            GetPlayerState(playerId).currentCards[cardId] = cardD;
                            cardId++;
                            if (cardId == SingletonMonoBehaviour<GameController>.Instance.cardCount)
                            {
                                break;
                            }
                        }
                    }
                }
                GetPlayerState(playerId).currentCards[SingletonMonoBehaviour<GameController>.Instance.cardCount] = new CardData();
            }


            discardCard.playerid = playerId;

            // A JSON copy of the discard, tagged with the player, joins the open pile before the
            // turn passes on after the given delay.
            gameState.opencard.Add(JsonUtility.FromJson<CardData>(JsonUtility.ToJson(discardCard)));

            NextPlayerTurn(delay);
        }
    }
}
