/*
 * Drives the rummy turn flow on a networked game manager: discarding or finishing a card, checking
 * that the local hand holds the expected number of cards, choosing who starts after the toss,
 * animating the deal, and handling rejoin, split, bot-discard and activity checks. Card requests
 * enter through PutCardServer, which queues a server event; when that event runs,
 * UpdateSetCardAsDiscardMaster or UpdateFinishCardMaster changes gameState. Most master methods
 * then push the result with UpdateGameStateToServer. Timing rules compare stored stamps such as
 * myTurnTime, lastDealingTime and lastAutoPlayTime with Mirror's NetworkTime.time. Flags such as
 * CheckCard, isdealingCard and isBotDiscard keep a routine from running twice at once.
 */
using Mirror;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;

namespace TorriVik.JalmeLin
{
    public partial class GameManager : NetworkBehaviour
    {
        #region RUMMY_MECANIC_FUNCTIONS

        /// <summary>
        /// Discards the currently taken card on behalf of playerID, and commits that player's
        /// working groups as the declared groups sent with it.
        /// </summary>
        public void SetAsDiscardCard(string playerID, int delay = 0)
        {
            // Locking on the taken-card object makes the time check, the stamp update and the send
            // one step for any callers that arrive together on different threads.
            lock (gameState.TakenCard)
            {
                // Runs at most once every 5 seconds of network time. With a last run at 100.0, a
                // call at 104.0 does nothing and a call at 105.1 proceeds.
                if (lastAutoPlayTime + 5 < NetworkTime.time)
                {
                    lastAutoPlayTime = NetworkTime.time;
                    int _currentPlayerIndex = GetCurrentPlayingPlayerIndex();
                    PlayerState _currPlayer = GetPlayerState(playerID);
                    // Point -1 is the same value that every DeclareData built in this file
                    // carries.
                    DeclareData d = new();
                    d.Point = -1;
                    // The list sent with the discard and the stored declaredDeck both come from
                    // declaredDeckTemp, so the server receives the grouping the player was last
                    // working with.
                    d.listdata = _currPlayer.declaredDeckTemp.ToList();
                    _currPlayer.declaredDeck = _currPlayer.declaredDeckTemp;

                    // The taken card is stamped with its owner before it is sent, so the receiver
                    // can tell whose discard it is.
                    gameState.TakenCard.playerid = playerID;
                    var temp = GetActivePlayerManager();
                    // When an active player manager with a non-empty id exists, the request goes
                    // through its PutCard. Otherwise it is queued directly on this side as slot
                    // type 0, a discard.
                    if (temp.playerID != "")
                    {
                        temp.PutCard(gameState.TakenCard.rankCard, (int)gameState.TakenCard.suitCard, 0,
                            playerID, 0, 0, JsonUtility.ToJson(d));
                    }
                    else
                    {
                        // Server time 0 is passed here, so the queued event carries a request time
                        // of 0.
                        PutCardServer(gameState.TakenCard.rankCard, (int)gameState.TakenCard.suitCard, 0,
                        playerID, 0, 0, JsonUtility.ToJson(d));
                    }
                }
            }
        }

        /// <summary>
        /// Turns a card request into a queued SWEvent rather than acting at once. Slot type 0 means
        /// a discard, and any other value means a finish card. The lambda captures the arguments
        /// and runs when the server event queue processes it.
        /// </summary>
        public void PutCardServer(int rank, int suit, int slotType, string userId, double serverTime, int delay, string data)
        {
            if (slotType == 0)
            {
                //action to be done for discard card
                SWEvent _event = new SWEvent();
                _event.playerID = userId;
                _event.reqTime = serverTime;
                // Deferred: the discard is applied only when AddServerEvent's queue invokes this
                // action.
                _event.eventAction = () =>
                {
                    UpdateSetCardAsDiscardMaster(suit, rank, delay, data, userId);
                };
                AddServerEvent(_event);
            }
            else
            {
                //action to be done for finish game card
                SWEvent _event = new SWEvent();
                _event.playerID = userId;
                _event.reqTime = serverTime;
                _event.eventAction = () =>
                {
                    UpdateFinishCardMaster(userId, suit, rank, data);
                };
                AddServerEvent(_event);
            }
        }


        /// <summary>
        /// This method sets the finish card and calls the declare function with -1 as its Point
        /// 
        /// So that Player is forced to Decalre Card
        /// </summary>
        public void SetAsFinishCardAndDeclareCards(CardData finishCard, Action OnComplete)
        {
            // The whole finish-and-declare step runs only after the CheckInternetAndProceed
            // coroutine calls back.
            StartCoroutine(CheckInternetAndProceed(new Callback(() =>
            {
                // isChall is set to true further down, so after one successful finish a repeat
                // call does nothing while it stays true. IsDiscard must also hold.
                if (!isChall && IsDiscard())
                {
                    // On a poor network nothing is sent. Both branches below end by returning.
                    if (!IsGoodNetwork())
                    {
                        // After more than 3 ping tries the player gets a choice between exiting
                        // the match and shutting down the client connection to reconnect.
                        // Otherwise only an alert is shown.
                        if (pingTryCount > 3)
                        {
                            SingletonMonoBehaviour<GameController>.Instance.confirmWindow.
                                ShowMessageWithAction("Your internet connection is too poor.",
                                () =>
                                {
                                    Exit(true);
                                },
                                () =>
                                {
                                    NetworkClient.Shutdown();
                                },
                                "ALERT", "", "Exit", "Reconnect");
                            return;
                        }
                        else
                        {
                            SingletonMonoBehaviour<GameController>.Instance.alertWindow.
                            ShowMessage("Check your internet connection. Your internet connection is too poor."
                            , "ALERT");
                        }
                        return;
                    }

                    // The finish must arrive within 40 seconds of the turn start. With myTurnTime
                    // at 100 and a current time of 141, 100 + 40 - 141 = -1, so the call is
                    // dropped.
                    if (myPlayerState.myTurnTime + 40 - GetCurrentTime() < 0)
                    {
                        return;
                    }
                    // An empty notification clears the table message before the finish is shown.
                    GameHUD.instance.setTableNotification("", 3f);
                    OnComplete?.Invoke();
                    // Set before the card is sent, which blocks a second finish from this client.
                    isChall = true;
                    HandCardManager.Instance.ToggleFinishNDiscard(false);
                    HandCardManager.Instance.ToggleDeclareButton(true);
                    // Point -1 together with the current hand groups and the finish card sends a
                    // declaration that the player still has to confirm.
                    string dd = JsonUtility.ToJson(new DeclareData
                    {
                        Point = -1,
                        listdata = HandCardManager.Instance.handCardsGroupData,
                        takenCard = finishCard,
                    });
                    // Slot type 1 is the value PutCardServer treats as a finish rather than a
                    // discard.
                    myPlayer.PutCard(finishCard.rankCard, (int)(finishCard.suitCard), 1, GetCurrentPlayingPlayerID(), NetworkTime.time,
                        0, dd);
                }
            })));
        }

        /// <summary>
        /// Finds the CardData in _currentDeckTemp that matches the suit and rank. It returns the
        /// default value when no card matches.
        /// </summary>
        public CardData GetCardDataFor(int suit, int rank)
        {
            // When fewer than 5 cards remain in the working deck, a fresh deck is built first, so
            // any suit and rank can be found again.
            if (_currentDeckTemp.Count < 5)
            {
                NewDeck();
            }
            return _currentDeckTemp.Where(x => (int)x.suitCard == suit && x.rankCard == rank).FirstOrDefault();
        }

        /// <summary>
        /// Applies a finish on the server side: it records the finish card and moves both the game
        /// and the player into DECLARE.
        /// </summary>
        public void UpdateFinishCardMaster(string playerid, int mySuit, int rank, string data)
        {
            CardData _c = GetCardDataFor(mySuit, rank);

            // An empty data string skips both the match log and the update of the declared groups.
            // Only the state change below is applied.
            if (data != "")
            {
                SingletonMonoBehaviour<GameController>.Instance.
                SetMatchLogs(gameState.currentMatchToken,
                    MatchLogType.FinishCard.ToString(),
                    GetCurrentPlayingPlayerID(), "0", gameState.currentDeal,
                GetPlayerState(GetCurrentPlayingPlayerID()).playerData.isBot, data);

                DeclareData json = JsonUtility.FromJson<DeclareData>(data);
                // The parsed groups go to whoever holds the current turn, while the DECLARE state
                // and timer below go to playerid.
                GetPlayerState(GetCurrentPlayingPlayerID()).declaredDeck = json.listdata.ToArray();
                GetPlayerState(GetCurrentPlayingPlayerID()).declaredDeckTemp = json.listdata.ToArray();
            }

            // The game state is switched before the finish card is set, and the player's
            // myTurnTime is then reset. That new time is the start of the 32-second declare window
            // that CheckDeclardMaster measures.
            gameState.currentState = (int)GameState.STATE.DECLARE;
            gameState.FinishCard = _c;
            GetPlayerState(playerid).currentState = (int)GameState.STATE.DECLARE;
            GetPlayerState(playerid).myTurnTime = NetworkTime.time;
        }

        /// <summary>
        /// Checks that the local hand holds the expected number of cards. CheckCard works as a
        /// gate: it is cleared on entry, and each branch either sets it again at once or starts a
        /// coroutine that sets it again.
        /// </summary>
        public void CheckHandCards()
        {
            if (CheckCard)
            {
                // Clearing the gate keeps a second check from starting while a correcting
                // coroutine is still waiting.
                CheckCard = false;
                if (GetPlayerState(myPlayerID).isMyTurn)
                {
                    // After taking a card during your own turn the hand should hold cardCount + 1
                    // cards. With a cardCount of 13 that is 14. In every other case it should hold
                    // exactly cardCount.
                    if (gameState.isTakeCard)
                    {
                        if (HandCardManager.Instance.GetCardCountInHandCards() == SingletonMonoBehaviour<GameController>.Instance.cardCount + 1)
                        {
                            CheckCard = true;
                        }
                        else
                        {
                            StartCoroutine(CheckCardTaken());
                        }
                    }
                    else
                    {
                        if (HandCardManager.Instance.GetCardCountInHandCards() == SingletonMonoBehaviour<GameController>.Instance.cardCount)
                        {
                            CheckCard = true;
                        }
                        else
                        {
                            StartCoroutine(RemoveUnwantedCards());
                        }
                    }
                }
                else
                {
                    // When it is not your turn, any count other than cardCount is passed to
                    // RemoveUnwantedCards to correct.
                    if (HandCardManager.Instance.GetCardCountInHandCards() == SingletonMonoBehaviour<GameController>.Instance.cardCount)
                    {
                        CheckCard = true;
                    }
                    else
                    {
                        StartCoroutine(RemoveUnwantedCards());
                    }
                }
            }
        }

        /// <summary>
        /// Server-side watchdog for a declaration. If the declaring player has not finished within
        /// 32 seconds, the declaration is recorded as failed.
        /// </summary>
        IEnumerator CheckDeclardMaster()
        {
            // Uses the last player found in DECLARE. If no player is in DECLARE, it falls back to
            // the first player in the list.
            PlayerState declarstate = gameState.players[0];
            foreach (PlayerState ps in gameState.players)
            {
                if (ps.currentState == (int)GameState.STATE.DECLARE)
                {
                    declarstate = ps;
                }
            }

            bool stillDeclaring = true;
            // Polls once a second while all three conditions hold. With myTurnTime at 200 the loop
            // ends by 232 at the latest, or sooner if the player or the game leaves DECLARE.
            while (stillDeclaring)
            {
                bool inTime = declarstate.myTurnTime + 32 > NetworkTime.time;
                bool playerDeclaring = declarstate.currentState == (int)GameState.STATE.DECLARE;
                bool gameDeclaring = gameState.currentState == (int)GameState.STATE.DECLARE;
                stillDeclaring = inTime && playerDeclaring && gameDeclaring;
                if (stillDeclaring)
                {
                    yield return new WaitForSeconds(1f);
                }
            }

            // If the game is still in DECLARE after the loop, the player either timed out or left
            // DECLARE while the game did not. Either way the stored declared groups and the finish
            // card are sent as a failed declaration.
            if (gameState.currentState == (int)GameState.STATE.DECLARE)
            {
                DeclareData failed = new DeclareData();
                failed.Point = -1;
                failed.listdata = declarstate.declaredDeck.ToList();
                failed.takenCard = gameState.FinishCard;

                UpdateDeclareFailedMaster(declarstate.playerData.playerID, JsonUtility.ToJson(failed));
                UpdateGameStateToServer();
                yield return new WaitForSeconds(1f);
            }
            // Clearing the reference allows a new watchdog to be started for the next declaration.
            CheckForDeclareServer = null;
            yield return new WaitForEndOfFrame();
        }

        #endregion


        #region DEALING_CARDS

        /// <summary>
        /// The server-side shuffle only forwards to the client shuffle routine.
        /// </summary>
        public void SuffleCardsServer()
        {
            SuffleCardsClient();
        }

        /// <summary>
        /// Applies a player state, a game state and a drop flag sent by a declare check. When the
        /// game returns to GAME_START and nextturn is set, the turn is advanced. In every other
        /// case the new state is simply pushed.
        /// </summary>
        public void UpdateCheckDeclareMaster(string playerid, int pcurrentState, int gcurrentState, bool drop, bool nextturn)
        {

            GetPlayerState(playerid).currentState = pcurrentState;
            gameState.currentState = gcurrentState;
            GetPlayerState(playerid).hasDrop = drop;
            if (nextturn && gcurrentState == (int)GameState.STATE.GAME_START)
            {
                NextPlayerTurn(0, true);
            }
            else
            {
                UpdateGameStateToServer();
            }

        }

        /// <summary>
        /// Chooses the starting player, sets every non-spectator's points to 80, and after a fixed
        /// delay starts that player's turn and turn timer.
        /// </summary>
        IEnumerator TossProcess()
        {
            string[] playerid = new string[gameState.players.Count];
            string[] pname = new string[gameState.players.Count];

            int count = 0;

            foreach (PlayerState p in gameState.players)
            {
                playerid[count] = p.playerData.playerID;
                pname[count] = p.playerData.playerName;
                count++;
            }

            PlayerState tosswinner = new PlayerState();

            // In point rummy or on the first deal the start is decided by the toss cards. In later
            // deals it passes to the seat after the previous starter.
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POINTRUMMY
                || gameState.currentDeal == 1)
            {
                tosswinner = gameState.players[0];
                foreach (PlayerState p in gameState.players)
                {
                    if (!p.isSpectator && p.playerData.playerID != tosswinner.playerData.playerID)
                    {

                        // An ace (rank 1) counts as 14, so it beats a king (13). A higher card
                        // replaces the current winner.
                        if ((p.tossCard.rankCard == 1 ? 14 : p.tossCard.rankCard) > (tosswinner.tossCard.rankCard == 1 ? 14 : tosswinner.tossCard.rankCard))
                        {
                            tosswinner = p;
                        }

                        // On equal ranks the lower suit value wins. If two players both show a 7
                        // with suit values 0 and 2, the player with 0 starts. A player who has
                        // just won on rank is now the winner, so this check does nothing for them.
                        if (p.tossCard.rankCard == tosswinner.tossCard.rankCard)
                        {
                            if ((int)p.tossCard.suitCard < (int)tosswinner.tossCard.suitCard)
                            {
                                tosswinner = p;
                            }
                        }
                    }
                }

                // Holds the result until 6 seconds after gameStartTime, so the toss can be shown
                // before points are set.
                while (gameState.gameStartTime + 6 > NetworkTime.time)
                {
                    yield return new WaitForSeconds(1f);
                }

                // Every non-spectator starts the deal with 80 points. The toss path pushes this at
                // once, while the rotation path below does not push until the turn starts.
                foreach (PlayerState p in gameState.players)
                {
                    if (!p.isSpectator)
                    {
                        p.point = 80;
                    }
                }
                UpdateGameStateToServer();
                yield return new WaitForSeconds(4.5f);
            }
            else
            {
                foreach (PlayerState p in gameState.players)
                {
                    if (!p.isSpectator)
                    {
                        p.point = 80;
                    }
                }

                // Rotation wraps around: with 4 players, a previous starter at index 3 hands the
                // start to index 0, and index 1 hands it to index 2.
                if (gameState.gameStartPlayerIndex < (gameState.players.Count() - 1))
                {
                    tosswinner = gameState.players[gameState.gameStartPlayerIndex + 1];
                }
                else
                {
                    tosswinner = gameState.players[0];
                }
            }

            // Both paths wait another 10.5 seconds before play begins. On the toss path that comes
            // on top of the 4.5-second wait above.
            yield return new WaitForSeconds(10.5f);

            // The first open card is marked as belonging to the starting player, and the starting
            // index is stored for the next rotation.
            gameState.currentState = (int)GameState.STATE.GAME_START;
            gameState.opencard[0].playerid = tosswinner.playerData.playerID;
            gameState.gameStartPlayerIndex = GetPlayerIndex(tosswinner.playerData.playerID);
            GetPlayerState(tosswinner.playerData.playerID).SetMyTurn(true);
            // Any running turn timer is stopped first, so only one timer is counting down when the
            // new turn starts.
            if (playerTurnTimerRoutine != null)
            {
                StopCoroutine(playerTurnTimerRoutine);
            }
            playerTurnTimerRoutine = StartCoroutine(StartPlayerTimer(GetCurrentPlayingPlayerID()));
            UpdateGameStateToServer();
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Reaches the same starting player, the same 80 points and the same waits as TossProcess,
        /// with the rank and suit comparison written as a single if / else-if.
        /// </summary>
        IEnumerator TossProcessServer()
        {
            int total = gameState.players.Count;
            string[] ids = new string[total];
            string[] names = new string[total];

            for (int n = 0; n < total; n++)
            {
                ids[n] = gameState.players[n].playerData.playerID;
                names[n] = gameState.players[n].playerData.playerName;
            }

            PlayerState winner = new PlayerState();

            // The flag is computed once and reused both for the comparison and for the
            // push-and-wait step below.
            bool byToss = SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POINTRUMMY
                || gameState.currentDeal == 1;

            if (byToss)
            {
                winner = gameState.players[0];
                foreach (PlayerState candidate in gameState.players)
                {
                    if (candidate.isSpectator || candidate.playerData.playerID == winner.playerData.playerID)
                    {
                        continue;
                    }

                    int candidateRank = candidate.tossCard.rankCard == 1 ? 14 : candidate.tossCard.rankCard;
                    int winnerRank = winner.tossCard.rankCard == 1 ? 14 : winner.tossCard.rankCard;

                    if (candidateRank > winnerRank)
                    {
                        winner = candidate;
                    }
                    else if (candidate.tossCard.rankCard == winner.tossCard.rankCard
                        && (int)candidate.tossCard.suitCard < (int)winner.tossCard.suitCard)
                    {
                        winner = candidate;
                    }
                }

                while (gameState.gameStartTime + 6 > NetworkTime.time)
                {
                    yield return new WaitForSeconds(1f);
                }
            }

            // Points are set to 80 before the branch, so on both paths they are set before the
            // turn starts.
            foreach (PlayerState ps in gameState.players)
            {
                if (!ps.isSpectator)
                {
                    ps.point = 80;
                }
            }

            if (byToss)
            {
                UpdateGameStateToServer();
                yield return new WaitForSeconds(4.5f);
            }
            else
            {
                // nextIndex is used only when the previous starter is not the last seat. The last
                // seat wraps to seat 0.
                int nextIndex = gameState.gameStartPlayerIndex + 1;
                winner = gameState.gameStartPlayerIndex < gameState.players.Count() - 1
                    ? gameState.players[nextIndex]
                    : gameState.players[0];
            }

            yield return new WaitForSeconds(10.5f);

            string winnerID = winner.playerData.playerID;
            gameState.currentState = (int)GameState.STATE.GAME_START;
            gameState.opencard[0].playerid = winnerID;
            gameState.gameStartPlayerIndex = GetPlayerIndex(winnerID);
            GetPlayerState(winnerID).SetMyTurn(true);

            if (playerTurnTimerRoutine != null)
            {
                StopCoroutine(playerTurnTimerRoutine);
            }
            playerTurnTimerRoutine = StartCoroutine(StartPlayerTimer(GetCurrentPlayingPlayerID()));
            UpdateGameStateToServer();
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Restarts the deal animation even when an earlier run left isdealingCard set.
        /// </summary>
        public void ForceDealingCards()
        {
            Debug.Log("<color=red> ForceDealingCards </color>");
           // Clearing the flag is what lets the guard at the top of DealingCards pass.
           isdealingCard = false;
           DealingCardsCoroutine = StartCoroutine(DealingCards()); 
        }

        /// <summary>
        /// Client-side deal animation. It lays out the closed stack, the local hand, the open card
        /// and the cut joker, then sorts the hand into groups. The real-time waits run
        /// independently of Time.timeScale.
        /// </summary>
        private IEnumerator DealingCards()
        {
            // isdealingCard keeps two deals from animating at once. This routine sets it but never
            // clears it, so a new run depends on ForceDealingCards or CheckForDealingCards
            // clearing it.
            if (!isdealingCard)
            {
                GameHUD.instance.DisableTableNotification("");
                lastDealingTime = NetworkTime.time;
                isdealingCard = true;
                // Only cleared: the deal animation lays the hand out, and the rebuild comes at its end.
                ResetCards(false);
                // The half-second pause lets the cleared table settle before new pooled cards are
                // drawn.
                yield return new WaitForSecondsRealtime(0.5f);

                // Old closed-deck cards are disabled so that only the three new face-down cards
                // below form the visible stack.
                HandCardManager.Instance.GetClosedDeckSlot().GetCardsInThisGroup().ToList().ForEach(x => x.DisableThisCard());

                //Generrate Close cards
                for (int i = 0; i < 3; i++)
                {
                    // Three blank face-down cards are taken from the pool into the centre slot.
                    // They are only a visual stack, tracked in closedCardListCardGo so they can be
                    // moved with it.
                    var x = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign", HandCardManager.Instance.cardAnimParentGo);
                    x.transform.SetParent(HandCardManager.Instance.centerDeckSlotGo.transform);
                    x.transform.localPosition = HandCardManager.Instance.centerDeckSlotGo.transform.localPosition;
                    CardDesign _design = x.GetComponent<CardDesign>();
                    _design.SetCardModel(new CardData(), false);
                    GameHUD.instance.closedCardListCardGo.Add(_design);
                }

                yield return new WaitForSecondsRealtime(0.5f);

                // Group info labels stay hidden during the deal. The sort at the end of the deal
                // rebuilds the groups.
                HandCardManager.Instance.SetGroInfoAs(GrpInfoShowEnum.HIDE_ALL);

                //Animation for my card
                PlayerState _currentPlayer = gameState.players[GetMyPlayerIndex()];
                // Waits for the local hand's deal animation to finish before the open card is
                // flown out.
                yield return StartCoroutine(GameHUD.instance.GetPlayerUI(_currentPlayer.playerData.playerID).ShowCardDealAnimation1(_currentPlayer.currentCards));

                HandCardManager.Instance.ToggleCardSlots(true);
                var _openCardGo = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign", HandCardManager.Instance.cardAnimParentGo);
                _openCardGo.transform.position = HandCardManager.Instance.centerDeckSlotGo.transform.position;
                CardDesign _openCard = _openCardGo.GetComponent<CardDesign>();
                // The open card is set to the same 164 x 232 size used for the other deck cards in
                // this deal.
                _openCard.GetComponent<RectTransform>().sizeDelta = new Vector2(164, 232);

                //Moving cards as an Animation to open Card Deck
                _openCard.transform.DOMove(HandCardManager.Instance.GetOpenDeckSlot().transform.position, .5f, true)
                    .OnComplete  (()=> 
                {
                    // When the move ends the open pile is built from gameState. The second-to-last
                    // open card is added first, so the last one ends up on top. If there are no
                    // open cards, the flown card is returned to the pool.
                    if (gameState.opencard.Count > 0)
                    {
                        if (gameState.opencard.Count > 1)
                        {
                            var __openCardGo = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign", HandCardManager.Instance.cardAnimParentGo);
                            CardDesign __openCard = __openCardGo.GetComponent<CardDesign>();
                            __openCard.GetComponent<RectTransform>().sizeDelta = new Vector2(164, 232);
                            HandCardManager.Instance.GetOpenDeckSlot().AddCardToThisGroup(__openCard);
                            __openCard.SetCardModel(gameState.opencard[gameState.opencard.Count - 2], false);
                        }
                        HandCardManager.Instance.GetOpenDeckSlot().AddCardToThisGroup(_openCard);
                        _openCard.SetCardModel(gameState.opencard[gameState.opencard.Count - 1], true);
                        // The open pile is checked again for a few seconds afterwards, because
                        // gameState can change after this animation was built.
                        StartCoroutine(CheckOpencard());
                    }
                    else
                    {
                        _openCard.GetComponent<PoolObjects>().DisablePoolObject();
                    }
                });
                
                // Starts the closed-deck move 0.2 seconds after the open card leaves, so the two
                // tweens overlap.
                yield return new WaitForSecondsRealtime(0.2f);
                //Moving cards as an Animation to close Deck
                var _tempCenterPos = HandCardManager.Instance.centerDeckSlotGo.transform.position;
                // The centre slot itself is tweened onto the closed-deck slot. Its start position
                // is saved so it can be put back afterwards.
                HandCardManager.Instance.centerDeckSlotGo.transform.DOMove(HandCardManager.Instance.GetClosedDeckSlot().transform.position, .5f, true)
                    .OnComplete(() => 
                    {
                    GameHUD.instance.closedCardListCardGo.ForEach(x => x.SetCardModel(new CardData(), false));
                    GameHUD.instance.closedCardListCardGo.ForEach(x => x.transform.SetParent(HandCardManager.Instance.GetClosedDeckSlot().transform));
                    GameHUD.instance.closedCardListCardGo.ForEach(x => x.ResetCard());
                    // Restoring and hiding the centre slot leaves it at its original place, ready
                    // for the next deal.
                    HandCardManager.Instance.centerDeckSlotGo.transform.position = _tempCenterPos;
                    HandCardManager.Instance.centerDeckSlotGo.SetActive(false);

                    //Joker card Animation
                    var _jCardTrans = HandCardManager.Instance.cutJokerCardDesign.transform;
                    _jCardTrans.transform.position = HandCardManager.Instance.GetClosedDeckSlot().transform.position;
                    _jCardTrans.gameObject.SetActive(true);
                    HandCardManager.Instance.cutJokerCardDesign.GetComponent<RectTransform>().sizeDelta = new Vector2(164, 232);
                    GameHUD.instance.setTableNotification("Dealing Joker Wildcard", 3f);

                    // The joker slides 164 units left, is revealed with the jokers in the hand
                    // highlighted, pauses 0.5 seconds, slides 82 more units and tilts 11 degrees.
                    // That is 1.6 seconds of tweening.
                    mCutKJokerAnim = DOTween.Sequence().Append(_jCardTrans.DOMove(new Vector3(_jCardTrans.position.x - 164, _jCardTrans.position.y, _jCardTrans.position.z), .5f)
                    .OnComplete(() =>
                    {
                        HandCardManager.Instance.cutJokerCardDesign.SetCardModel(gameState.jockerCard, true);
                        HandCardManager.Instance.cutJokerCardDesign.ShowCutJoker(true);
                        HandCardManager.Instance.HighlightAllJokerCardsInHand();
                        _openCard.ShowCutJoker(true);
                        // The drop button shows 20 times the boot amount. A boot of 5 shows 100.
                        GameHUD.instance.SetDropValueOnBtnTxt(20 * SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount);
                    })).AppendInterval(.5f).Append(_jCardTrans.
                    DOMove(new Vector3(_jCardTrans.position.x - 82f, _jCardTrans.position.y, _jCardTrans.position.z), .5f)).
                    Append(_jCardTrans.DORotate(new Vector3(0,0,11),.1f));

                }); 
                // 3.5 seconds covers the 0.2-second gap, the 0.5-second closed-deck move and the
                // 1.6-second joker sequence (about 2.3 seconds in all), so the tweens finish
                // before grouping starts.
                yield return new WaitForSecondsRealtime(3.5f);
                GameHUD.instance.setTableNotification("", 3f);
                Debug.Log("<color=orange>Calling SortCardToGrpUIUpdate from Dealing Cards function</color>");
                // Grouping runs to completion before the deal is reported done.
                yield return StartCoroutine(HandCardManager.Instance.SortCardToGrpUIUpdate());
                yield return new WaitForSecondsRealtime(1f);
                Debug.Log("<color=red>Dealing Cards Called</color>");
                // Clearing the reference is what CheckForDealingCards reads as "no deal in
                // progress".
                DealingCardsCoroutine = null;
            }
        }
        /// <summary>
        /// Re-syncs the open pile with gameState once a second, four times. This catches open-card
        /// changes that arrive shortly after the deal animation.
        /// </summary>
        public System.Collections.IEnumerator CheckOpencard()
        {
            for (int i = 0; i < 4; i++)
            {
                yield return new WaitForSeconds(1f);
                ResetOpenCards();
            }
        }
        /// <summary>
        /// Makes the visible open pile match gameState. It repaints a wrong top card, or rebuilds
        /// the pile when the slot is empty.
        /// </summary>
        private void ResetOpenCards()
        {
            // With cards present, only the top card is compared, by rank and suit. Lower cards are
            // left as they are.
            if (HandCardManager.Instance.GetOpenDeckSlot().transform.childCount != 0)
            {
                var OpenDeckSlotCardDisaign = HandCardManager.Instance.GetOpenDeckSlot().GetTopCard();
                if (OpenDeckSlotCardDisaign.GetCardData().rankCard != gameState.GetOpenCard().rankCard
                    || OpenDeckSlotCardDisaign.GetCardData().suitCard != gameState.GetOpenCard().suitCard)
                {
                    OpenDeckSlotCardDisaign.SetCardModel(gameState.GetOpenCard(), false);
                }
            }
            else if (gameState.opencard.Count != 0)
            {
                // With two or more open cards the slot gets two cards, the next open card first
                // and the current open card last, so the current one is on top.
                if (gameState.opencard.Count > 1)
                {
                    // The lookups go through GetCardDataFor, which can rebuild the working deck
                    // when fewer than 5 cards remain in it.
                    var p = instance.GetCardDataFor((int)gameState.GetNextOpenCard().suitCard, gameState.GetNextOpenCard().rankCard);
                    var open0Go = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign", HandCardManager.Instance.cardAnimParentGo);
                    var open0card = open0Go.GetComponent<CardDesign>();
                    open0card.SetCardModel(p, false);
                    HandCardManager.Instance.GetOpenDeckSlot().AddCardToThisGroup(open0card);

                    var p1 = instance.GetCardDataFor((int)gameState.GetOpenCard().suitCard, gameState.GetOpenCard().rankCard);
                    var openGo = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign", HandCardManager.Instance.cardAnimParentGo);
                    var open = openGo.GetComponent<CardDesign>();
                    open.SetCardModel(p1, false);
                    HandCardManager.Instance.GetOpenDeckSlot().AddCardToThisGroup(open);
                }
                else
                {
                    var p1 = instance.GetCardDataFor((int)gameState.GetOpenCard().suitCard, gameState.GetOpenCard().rankCard);
                    var openGo = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign", HandCardManager.Instance.cardAnimParentGo);
                    var open = openGo.GetComponent<CardDesign>();
                    open.SetCardModel(p1, false);
                    HandCardManager.Instance.GetOpenDeckSlot().AddCardToThisGroup(open);
                }
            }
        }
        /// <summary>
        /// Recovery for a hand that was never dealt or was dealt badly. If the hand count is
        /// outside the 5 to 15 range, the cards are reset with ResetCards(true), unlike the deal,
        /// which passes false.
        /// </summary>
        public void CheckForDealingCards()
        {
            // Acts only if no deal has been stamped yet or the last one is more than 7 seconds
            // old. With a stamp at 50, calls before 57 do nothing.
            if (lastDealingTime == 0 || lastDealingTime + 7 < NetworkTime.time)
            {
                // Once network time is past 7 seconds, this returns whenever a DealingCards run is
                // still referenced.
                if (DealingCardsCoroutine != null &&
                    lastDealingTime + 7 < NetworkTime.time)
                {
                    return;
                }
                int _count = HandCardManager.Instance.GetCardCountInHandCards();

                // A count of 13 counts as a plausible hand and leaves it alone. A count of 0 or 20
                // triggers the reset.
                if (_count < 5 || _count > 15)
                {
                    isdealingCard = false;
                }
                else return;

                if (!isdealingCard)
                {
                    isdealingCard = true;
                    lastDealingTime = NetworkTime.time;
                    // The new stamp starts another 7-second quiet period, so repeated calls do not
                    // reset the cards again straight away.
                    ResetCards(true);
                }
            }
        }


        /// <summary>
        /// Corrects the hand count after a one-second delay. It asks for a missing taken card or
        /// removes the last taken card when there is one too many.
        /// </summary>
        public IEnumerator RemoveUnwantedCards()
        {
            yield return new WaitForSeconds(1f);

            // During your own turn after a take, the target is cardCount + 1.
            if (gameState.isTakeCard && GetPlayerState(myPlayerID).isMyTurn)
            {
                //take a card
                if (HandCardManager.Instance.GetCardCountInHandCards() < SingletonMonoBehaviour<GameController>.Instance.cardCount + 1)
                {
                    // Too few cards means the taken card never arrived locally, so the take is
                    // requested again at the current network time.
                    TakeCard(false, myPlayerID, NetworkTime.time);
                }
                else if (HandCardManager.Instance.GetCardCountInHandCards() > SingletonMonoBehaviour<GameController>.Instance.cardCount + 1)
                {
                    // Too many cards means extra ones were added, and the most recently taken card
                    // is the one removed.
                    HandCardManager.Instance.OnRemoveExtraCard(HandCardManager.Instance.lastTakenCard.GetComponent<RummyCardBehaviour>());
                }
            }
            else
            {
                // Outside the take phase it waits one more second, because the take state may turn
                // true in that time.
                yield return new WaitForSeconds(1f);
                if (gameState.isTakeCard && GetPlayerState(myPlayerID).isMyTurn)
                {
                    //already recieved the card
                    yield break;
                }
                else
                {
                    // Only an excess is corrected here. A hand with fewer than cardCount cards is
                    // left as it is.
                    if (HandCardManager.Instance.GetCardCountInHandCards() > SingletonMonoBehaviour<GameController>.Instance.cardCount)
                    {
                        HandCardManager.Instance.OnRemoveExtraCard(HandCardManager.Instance.lastTakenCard.GetComponent<RummyCardBehaviour>());
                    }
                }

            }
            CheckCard = true;
        }

        /// <summary>
        /// Checks one second later that a take during your own turn actually produced the extra
        /// card.
        /// </summary>
        IEnumerator CheckCardTaken()
        {
            yield return new WaitForSeconds(1f);

            if (gameState.isTakeCard && GetPlayerState(myPlayerID).isMyTurn)
            {
                //took a card successfully
                if (HandCardManager.Instance.GetCardCountInHandCards() == SingletonMonoBehaviour<GameController>.Instance.cardCount + 1)
                {
                    CheckCard = true;
                }
                else if (HandCardManager.Instance.GetCardCountInHandCards() == SingletonMonoBehaviour<GameController>.Instance.cardCount)
                {
                    // A hand still at exactly cardCount means the take did not land, so it is
                    // requested again. Any other count is left unchanged.
                    TakeCard(false, myPlayerID, NetworkTime.time);
                }
            }
            // The gate is reopened on every path, including when the turn or take state has
            // changed by now.
            CheckCard = true;
        }

        #endregion

        /// <summary>
        /// All timing in this class uses Mirror's synchronised network time, not local clocks.
        /// </summary>
        public double GetCurrentTime()
        {
            return NetworkTime.time;
        }

        /// <summary>
        /// Accepts the rejoin offer: the popup is hidden and the request is sent through the local
        /// player with the current network time.
        /// </summary>
        public void RejoinYes()
        {
            GameHUD.instance.rejoinPopup.HideRejoinPannel();
            myPlayer.Rejoin(myPlayerID, NetworkTime.time);
        }

        /// <summary>
        /// Server-side effect of an accepted rejoin. The player is counted again and given the
        /// rejoin score, and one boot is added to the pot before the state is pushed.
        /// </summary>
        public void UpdateRejoin(string id)
        {
            PlayerState _currPlayer = GetPlayerState(id);
            SingletonMonoBehaviour<GameController>.Instance.
                SetMatchLogs(gameState.currentMatchToken,
                MatchLogType.Accept_Rejoin.ToString(),
                _currPlayer.playerData.playerID, "0", gameState.currentDeal,
                _currPlayer.playerData.isBot, _currPlayer.playerData.playerName + " Accept Rejoin");
            _currPlayer.hasAccept = true;
            // The active player count goes up by one for each accepted rejoin, so a duplicate
            // accept for the same id counts twice.
            gameState.playerCount++;
            _currPlayer.totalPoints = gameState.rejoinPoint;

            // The pot grows by exactly one boot amount, and the same amount is passed to
            // GetRejoinAmount for this player.
            double boot = gameController._GameModeModel.BootAmount;
            gameState.totalPot = gameState.totalPot + boot;
            GetRejoinAmount(boot, _currPlayer.playerData.playerID);
            UpdateGameStateToServer();
        }

        /// <summary>
        /// Declining a rejoin removes the local player from the match.
        /// </summary>
        public void RejoinNo()
        {
            // The server is told about the denial before the local exit, so it can record the
            // decision first.
            Cmd_DenailRejoinServer(myPlayerID);
            GameHUD.instance.rejoinPopup.HideRejoinPannel();
            SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("You have been eliminated from the game.", "ALERT");
            Exit(true);
        }

        /// <summary>
        /// Accepts the split offer locally and sends the acceptance with the current network time.
        /// </summary>
        public void SplitPriceAccept()
        {
            GameHUD.instance.poolSplitScreen.HideButton();
            myPlayer.AcceptSplit(myPlayerID, NetworkTime.time);
        }
        /// <summary>
        /// Marks the player as accepting the split, logs the split amount and pushes the state.
        /// </summary>
        public void UpdateSplitPrice(string id)
        {
            PlayerState _currPlayer = GetPlayerState(id);
            _currPlayer.hasAccept = true;
            SingletonMonoBehaviour<GameController>.Instance.
                SetMatchLogs(gameState.currentMatchToken,
                MatchLogType.Accept_Split.ToString(),
                _currPlayer.playerData.playerID, "" + _currPlayer.splitAmount, gameState.currentDeal,
                _currPlayer.playerData.isBot, _currPlayer.playerData.playerName + " Accept Split for amount : " + _currPlayer.splitAmount);
            UpdateGameStateToServer();
        }


        /// <summary>
        /// Deducts a loss from the gold balance for cash games or the silver balance otherwise, and
        /// always from money. Nothing clamps the balances, so gold 50 minus a loss of 80 leaves
        /// -30.
        /// </summary>
        void SubtractLostAMount(double point, PlayerState ps)
        {
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH)
            {
                ps.playerData.gold = (ps.playerData.gold - point);
            }
            else
            {
                ps.playerData.silver = (ps.playerData.silver - point);
            }
            // amountLost is overwritten, not added to, so it holds only the most recent loss.
            ps.playerData.money = (ps.playerData.money - point);
            ps.amountLost = point;
        }

        /// <summary>
        /// Lets a bot discard only while it holds the current turn. Calls for any other player do
        /// nothing.
        /// </summary>
        public void VerifyAndBotDiscard(string playerId)
        {
            if (GetCurrentPlayingPlayerID() == playerId)
            {

                BotDiscard();
            }
        }

        /// <summary>
        /// Plays the bot's chosen discard: it logs the discard, adds the card to the open pile,
        /// shows it and passes the turn.
        /// </summary>
        public void BotDiscard()
        {
            // isBotDiscard is not cleared here, so a second call does nothing until other code
            // resets it.
            if (isBotDiscard)
            {
                return;
            }
            isBotDiscard = true;

            // Any pending scheduled bot-turn check is cancelled so it cannot act on a turn that is
            // ending.
            CancelInvoke("CheckBotTurn");

            // The JSON round trip creates a new CardData, so setting playerid on it below leaves
            // discardbot unchanged.
            CardData temp = JsonUtility.FromJson<CardData>(JsonUtility.ToJson(discardbot));

            PlayerState _thisTurnPlayer = GetPlayerState(GetCurrentPlayingPlayerID());
            DeclareData dd = new();
            dd.Point = -1;
            dd.listdata = _thisTurnPlayer.declaredDeck.ToList();
            dd.takenCard = temp;

            SingletonMonoBehaviour<GameController>.Instance.
        SetMatchLogs(gameState.currentMatchToken,
        MatchLogType.DiscardCard.ToString(),
        GetCurrentPlayingPlayerID(), "1", gameState.currentDeal,
            _thisTurnPlayer.playerData.isBot, JsonUtility.ToJson(dd));
            int _currentPlayerIndex = GetCurrentPlayingPlayerIndex();
            temp.playerid = GetCurrentPlayingPlayerID();
            // The card becomes the new top of the open pile. That is the last element, the one
            // ResetOpenCards and the deal read as the current open card.
            gameState.opencard.Add(temp);

            string s = "open card added ";
            for (int i = 0; i < gameState.opencard.Count; i++)
            {
                s += gameState.opencard[i].rankCard + " : " + gameState.opencard[i].suitCard + "   |  ";
            }
            // The visual discard uses the original discardbot values, with false as the last
            // argument.
            GetPlayerManager(GetCurrentPlayingPlayerID()).PutCardClient(discardbot.rankCard, (int)discardbot.suitCard, 0,
                         GetCurrentPlayingPlayerID(), false);
            // The turn is advanced only after the open pile and the visuals are updated.
            NextPlayerTurn(0, true);
        }

        /// <summary>
        /// Reports whether any human (non-bot) player is still involved in the match. Bots are
        /// never counted.
        /// </summary>
        public bool IsPlayerActiveInGame()
        {
            foreach (PlayerState _p in gameState.players)
            {
                if (!_p.playerData.isBot)
                {
                    Debug.Log("IsPlayerActiveInGame :::: 1 " + (!_p.hasDrop).ToString());
                    Debug.Log("IsPlayerActiveInGame :::: 1 " + (!gameState.removedPlayers.Contains(_p.playerData.playerID)).ToString());
                    // The || means a human counts as active if they are either not removed or not
                    // dropped. For example, a player who dropped but was not removed still returns
                    // true. The result is false only when every human is both removed and dropped,
                    // or when there are no humans.
                    if (!gameState.removedPlayers.Contains(_p.playerData.playerID) //is playing
                        || !_p.hasDrop)//not drop
                    {
                        Debug.Log("IsPlayerActiveInGame :::: output true");
                        return true;
                    }
                }
            }
            Debug.Log("IsPlayerActiveInGame :::: output false");
            return false;
        }
    }
}
