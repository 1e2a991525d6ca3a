/*
 * Runs the start of each round for a card table, split between a client-side countdown and a
 * server-side deal. Both the countdown and the server's wait loop measure a 12-second window from
 * the shared gameState.gameStartTime against NetworkTime.time. Both also require the same minimum
 * player count: in DEALRUMMY more than CurrentGamePlayerCount - 1, in other modes more than one.
 * DealCards takes boot amounts into the pot and registers the match players, then builds the deck,
 * joker, open card and hands, and pushes the new state through UpdateGameStateToServer.
 * GameStatUpdate runs after a result, shows any rejoin or split window that lasts up to 19 seconds
 * after gameStartTime, and then resets the HUD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TorriVik.JalmeLin
{
    public partial class GameManager : NetworkBehaviour
    {
	    // Sent by StartGameTimerServer: every client shows the start countdown.
	    [ClientRpc]
	    public void RpcStartGameTimer()
	    {
		    // The countdown runs as a coroutine so it can wait a second between HUD updates
		    // without blocking the frame.
		    StartCoroutine(StartGameTimer());
	    }

	    IEnumerator StartGameTimer()
	    {
		    isWinnerDisplayed = true;
		    int remainingTime;
		    int tickCount = 0;
		    setGameInfoData();
		    DealingCardsCoroutine = null;
		    // isRejoin is cleared only while more than two seconds of the 12-second window remain.
		    // With start 100 and now 105, 110 > 105, so it is cleared. A client arriving in the
		    // last two seconds keeps its earlier value.
		    if (gameState.gameStartTime + 12 - 2 > NetworkTime.time)
		    {
			    isRejoin = false;
		    }

		    // The loop also ends early if too few players remain. With DEALRUMMY and a player
		    // count of 6, all 6 must be seated; other modes need at least two.
		    while (gameState.gameStartTime + 12 > NetworkTime.time && gameState.players.Count > (gameController.CurrentGameMode == GameMode.DEALRUMMY ? gameController.CurrentGamePlayerCount - 1 : 1))
		    {
			    isToss = false;
			    // The cast truncates. With start 100 and now 104.7, 112 - 104.7 = 7.3 becomes 7.
			    remainingTime = (int)((gameState.gameStartTime + 12) - NetworkTime.time);
			    // A remainingTime of 1 or 0 falls through to the branches that show a fixed "1",
			    // so the display never shows 0.
			    if (remainingTime > 1)
			    {
				    // POINTRUMMY and the first deal of the other modes are worded as a game; later
				    // deals are worded as a deal.
				    if (gameController.CurrentGameMode == GameMode.POINTRUMMY || gameState.currentDeal == 1)
				    {
					    GameHUD.instance.setTableNotification("Game starts in " + remainingTime, 0f);
					    GameHUD.instance.scoreTimer.text = "New game begins in " + remainingTime + " seconds";
				    }
				    else
				    {
					    GameHUD.instance.setTableNotification("New Deal starts in " + remainingTime, 0f);
					    GameHUD.instance.scoreTimer.text = "New deal begins in " + remainingTime + " seconds";
				    }
			    }
			    else if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POINTRUMMY || gameState.currentDeal == 1)
			    {
				    GameHUD.instance.setTableNotification("Game starts in 1", 0f);
				    GameHUD.instance.scoreTimer.text = "New game begins in 1 seconds";
			    }
			    else
			    {
				    GameHUD.instance.setTableNotification("New Deal starts in 1", 0f);
				    GameHUD.instance.scoreTimer.text = "New deal begins in 1 seconds";
			    }

			    // Leaving is blocked in the last three seconds, before the server starts taking
			    // boot amounts.
			    if (remainingTime <= 3)
			    {
				    GameHUD.instance.activateExitButton(false);
			    }

			    // play the timer sound every second tick
			    tickCount++;
			    // With the one-second wait below, the sound plays every two seconds.
			    if (tickCount == 2)
			    {
				    SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.GAMETIMER, 0);
				    tickCount = 0;
			    }

			    if (remainingTime < 1)
			    {
				    GameHUD.instance.activateExitButton(false);
			    }
			    yield return new WaitForSeconds(1f);
		    }

		    // These steps run whether the window expired or players left, so the table is cleared
		    // either way.
		    GameHUD.instance.activateExitButton(false);
		    GameHUD.instance.DisableTableNotification("");
		    ClearBotCards();
		    GameHUD.instance.scorePannel.SetActive(false);
		    setGameInfoData();
	    }

	    IEnumerator DealCards()
	    {
		    // Create all decks with random cards at the beggining of each game----

		    isWinnerDisplayedServer = true;
		    ArrayList PlayingPlayerArrayList = new ArrayList();
		    // Only POINTRUMMY rounds and the first deal of the other modes reopen the room and
		    // fetch a match token here. GetMatchToken is skipped once gameStart is set.
		    if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
		    {
			    gameState.NewDeck();
			    roomInfo.isVisible = true;
			    if (!gameStart)
			    {
				    GetMatchToken();
			    }
		    }
		    else if (gameState.currentDeal == 1)
		    {
			    gameState.NewDeck();
			    roomInfo.isVisible = true;
			    if (!gameStart)
			    {
				    GetMatchToken();
			    }
		    }

		    // wait for players until the start timer runs out
		    while (gameState.gameStartTime + 12 > NetworkTime.time && gameState.players.Count > (gameController.CurrentGameMode == GameMode.DEALRUMMY ? gameController.CurrentGamePlayerCount - 1 : 1))
		    {
			    isTossServer = false;
			    // The room is hidden from listing when under three seconds remain. For example,
			    // 2.4 seconds truncates to 2.
			    if ((int)((gameState.gameStartTime + 12) - NetworkTime.time) < 3)
			    {
				    roomInfo.isVisible = false;
			    }
			    yield return new WaitForSeconds(1f);
		    }

		    roomInfo.isVisible = false;
		    // The two-second pause comes after the room is hidden and before the player count is
		    // checked again.
		    yield return new WaitForSeconds(2f);

		    // If the threshold is no longer met after the pause, nothing is dealt and the state is
		    // set to 0 instead.
		    if (gameState.players.Count > (gameController.CurrentGameMode == GameMode.DEALRUMMY ? gameController.CurrentGamePlayerCount - 1 : 1))
		    {
			    //set playerCount and totalPot as per joined player
			    if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
			    {
				    gameState.playerCount = gameState.players.Count();
				    gameState.totalPot = 0;
				    foreach (var player in gameState.players)
				    {
					    PlayingPlayerArrayList.Add(player.playerData.playerID);

					    // In POINTRUMMY each player puts in BootAmount * 80. With a BootAmount of
					    // 0.5 that is 40 each, and four players make a pot of 160.
					    double adjustAmount = gameController._GameModeModel.BootAmount * 80;
					    PlayerManager localPlayer = GetActivePlayerManager();
					    // The bet animation runs only when the active player manager has a
					    // non-empty playerID.
					    if (localPlayer.playerID != "")
					    {
						    localPlayer.Betamountanim(adjustAmount, player.playerData.playerID);
					    }

					    gameState.totalPot += (adjustAmount);
					    GetBootAmount(adjustAmount, player.playerData.playerID);
					    // The 0.1-second wait spaces out each player's boot step.
					    yield return new WaitForSeconds(0.1f);
				    }

				    // The collected IDs go to AddMatchPlayersECS on a local server, otherwise to
				    // PlayFab SetMatchPlayer. Its callbacks are empty, so the outcome is not acted
				    // on.
				    if (SingletonMonoBehaviour<GameController>.Instance.isLocalServer)
				    {
					   SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.AddMatchPlayersECS(gameState.currentMatchToken, PlayingPlayerArrayList.ToArray(typeof(string)) as string[]);
				    }
				    else
				    {
					    SingletonMonoBehaviour<PlayFabManager>.Instance.SetMatchPlayer(gameState.currentMatchToken,PlayingPlayerArrayList.ToArray(typeof(string)) as string[], () => {}, (e) => {});	    
				    }
			    }
			    else if (gameController.CurrentGameMode != GameMode.POINTRUMMY && gameState.currentDeal == 1)
			    {
				    gameState.totalPot = 0;
				    gameState.playerCount = gameState.players.Count();
				    foreach (var player in gameState.players)
				    {
					    PlayingPlayerArrayList.Add(player.playerData.playerID);

					    if (gameController.CurrentGameMode == GameMode.DEALRUMMY)
					    {
						    // DEALRUMMY starts everyone at players.Count * 80 points, so three
						    // players get 240 each; the other modes start at 0.
						    player.totalPoints = gameState.players.Count * 80;
					    }
					    else
					    {
						    player.totalPoints = 0;
					    }

					    double bootAmount = gameController._GameModeModel.BootAmount;
					    PlayerManager localPlayer = GetActivePlayerManager();
					    if (localPlayer.playerID != "")
					    {
						    localPlayer.Betamountanim(bootAmount, player.playerData.playerID);
					    }

					    gameState.totalPot += (bootAmount);
					    GetBootAmount(bootAmount, player.playerData.playerID);
					    yield return new WaitForSeconds(0.1f);
				    }

				    if (SingletonMonoBehaviour<GameController>.Instance.isLocalServer)
				    {
					     SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.AddMatchPlayersECS(gameState.currentMatchToken, PlayingPlayerArrayList.ToArray(typeof(string)) as string[]);

				    }else{
					    SingletonMonoBehaviour<PlayFabManager>.Instance.SetMatchPlayer(gameState.currentMatchToken,PlayingPlayerArrayList.ToArray(typeof(string)) as string[], () => {}, (e) => {});	    
				    }
			    }

			    // start Game with joined player 
			    gameState.NewDeck();
			    roomInfo.isVisible = false;

			    // The shuffle loop below runs until currentDeck is empty, so each GetRandomCard
			    // call is expected to take its card out of the deck. The joker and the open card
			    // are therefore not dealt again.
			    CardData gameJocker = gameState.GetRandomCard();
			    gameState.jockerCard = gameJocker; // set Game Jocker
			    SetCurrentDeckJokerNClone();
			    CardData card = gameState.GetRandomCard();
			    // The open card is given an empty playerid, so no player owns it.
			    card.playerid = "";
			    gameState.opencard.Add(card); // set open card

			    foreach (var player in gameState.players)
			    {
				    // Only non-spectators get a fresh array of cardCount + 1 and a toss card.
				    // Spectators keep their previous currentCards, which are still wrapped below.
				    for (int i = 0; i < SingletonMonoBehaviour<GameController>.Instance.cardCount; i++)
				    {
					    if (!player.isSpectator)
					    {
						    if (i == 0)
						    {
							    player.currentCards = new CardData[SingletonMonoBehaviour<GameController>.Instance.cardCount+1];
							    // The empty slot holds an empty card, as after each discard (UpdateSetCardAsDiscardMaster).
							    player.currentCards[SingletonMonoBehaviour<GameController>.Instance.cardCount] = new CardData();
							    player.tossCard = gameState.GetRandomTossCard();
						    }

						    CardData randomCard = gameState.GetRandomCard();
						    player.currentCards[i] = randomCard;
					    }
				    }

				    GroupCardData declaredDeck = new GroupCardData();
				    declaredDeck.cardDataArray = player.currentCards;

				    player.declaredDeck = new GroupCardData[1] {declaredDeck};
				    // Array assignment copies the reference, so declaredDeckTemp and declaredDeck
				    // are the same array.
				    player.declaredDeckTemp = player.declaredDeck;
			    }


			    //----- get shuffled deck ---

			    List<CardData> shuffledDeck = new List<CardData>();
			    int x = 0;
			    // The rest of the deck is drawn at random into a new list. After every 11 draws
			    // the loop yields to the end of the frame.
			    while (gameState.currentDeck.Count != 0)
			    {
				    CardData card1 = gameState.GetRandomCard();
				    shuffledDeck.Add(card1);
				    x++;
				    if (x > 10)
				    {
					    x = 0;
					    yield return new WaitForEndOfFrame();
				    }
			    }

			    gameState.currentDeck = shuffledDeck;
			    gameState.currentState = 3; // server Game State change to Dealing Cards
			    // gameStartTime is reset to the moment of dealing, so later timers measure from
			    // here.
			    gameState.gameStartTime = NetworkTime.time;

			    foreach (PlayerState player in gameState.players)
			    {
				    if (!player.isSpectator)
				    {
					    // Non-spectators are marked 1 and spectators 0, so only dealt players take
					    // part.
					    player.currentState = 1;
				    }
				    else
				    {
					    player.currentState = 0;
				    }
			    }
			    LoggerUtils.Log("Game state chamge to 3", LogLevel.Verbose);
			    UpdateGameStateToServer(); // call game state upadate
		    }
		    else
		    {
			    // With too few players the server returns to state 0 and publishes it.
			    gameState.currentState = 0;
			    UpdateGameStateToServer(); // call game state upadate

		    }

		    yield return new WaitForSeconds(1);
	    }
				
	    IEnumerator GameStatUpdate()
	    {
		    LinkPlayerManagerToUI(true); // Link UI to Player's
		    SingletonMonoBehaviour<HandCardManager>.Instance.HideAllBtns();
		    // checks game state and initiates accordingly 
		    if (gameState.currentState == 4)
		    {
			    // After the four-second wait the state is checked again. If it has left 4, yield
			    // break skips the rest, including the HUD reset at the end.
			    yield return new WaitForSeconds(4); // give some time to update timer 

			    // check game state again
			    if (gameState.currentState != 4)
			    {
				    yield break;
			    }

			    if (gameState.hasRejoin) // Re-Join
			    {
				    // Only a player whose totalPoints reached poolPoint is offered a rejoin, and
				    // only if RemovePlayerForInSuffientBalance returns false. The offer lasts
				    // until gameStartTime + 19 or until the state leaves 4.
				    if (GetPlayerState(myPlayerID).totalPoints >= gameState.poolPoint)
				    {
					    if (!RemovePlayerForInSuffientBalance(GetPlayerState(myPlayerID)))
					    {
						    GameHUD.instance.rejoinPopup.ShowRejoinPannel(GetPlayerState(myPlayerID).playerData.money + " " + (SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH ? "Cash" : "Chips"),
							"Do you want to rejoin the game at xxx points and".Replace("xxx", gameState.rejoinPoint.ToString()),
							SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount + " " + (SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH ? "Cash" : "Chips"));
						    while (gameState.gameStartTime + 19.0f >= NetworkTime.time && gameState.currentState == 4)
						    {
							    int remainingTime = (int)((gameState.gameStartTime + 19) - NetworkTime.time);
							    // Before accepting, the player sees the countdown on the popup.
							    // After accepting, it moves to the score timer.
							    if (!GetPlayerState(myPlayerID).hasAccept)
							    {
								    GameHUD.instance.rejoinPopup.timerTxt.text = remainingTime.ToString();
							    }
							    else
							    {
								    GameHUD.instance.scoreTimer.text = "Waiting some player try to rejoin... xxx Second(s) remaining".Replace("xxx", remainingTime.ToString()); 
							    }
							    yield return new WaitForSeconds(1f);
						    }

						    GameHUD.instance.rejoinPopup.HideRejoinPannel();
					    }
				    }
				    else // Player is disqualified and remove from the game
				    {
					    // A player below the pool point only watches the wait message. The loop
					    // breaks as soon as the state leaves 4.
					    while (gameState.gameStartTime + 19.0f >= NetworkTime.time)
					    {
						    if (gameState.currentState == 4)
						    {
							    int remainingTime = (int)((gameState.gameStartTime + 19) - NetworkTime.time);
							    GameHUD.instance.scoreTimer.text = "Waiting some player try to rejoin... xxx Second(s) remaining".Replace("xxx", remainingTime.ToString());
							    yield return new WaitForSeconds(1f);
						    }
						    else
						    {
							    break;
						    }
					    }
				    }
			    }
			    else if (gameState.hasSplitAmount && GetPlayerState(myPlayerID).totalPoints < gameState.poolPoint)
			    {
				    // show new splitting screen
				    GameHUD.instance.poolSplitScreen.ShowSplitScreen();
				    foreach (PlayerState playerSatateData in gameState.players)
				    {
					    // A row is added only for players with a non-zero splitAmount, and each
					    // row is named by its playerID.
					    if (playerSatateData.splitAmount != 0)
					    {
						    GameObject go = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("SplitAmountRow", HandCardManager.Instance.cardAnimParentGo);
						    SplitPlayerAmount splitPlayerAmount = go.GetComponent<SplitPlayerAmount>();
						    go.name = playerSatateData.playerData.playerID;

						    go.transform.SetParent(GameHUD.instance.rejoinView);
						    go.transform.localScale = Vector3.one;

						    // With poolPoint 100 and totalPoints 40, extraPoints is 60 / 20 = 3.
						    var extraPoints = (gameState.poolPoint - playerSatateData.totalPoints) / 20;
						    splitPlayerAmount.SetPlayerDetails(playerSatateData.playerData.playerID, SingletonMonoBehaviour<CommonFunctions>.Instance.GetTruncatedPlayerName(playerSatateData.playerData.playerName, 10), playerSatateData.totalPoints, extraPoints, playerSatateData.splitAmount, "Waiting..");
					    }
				    }

				    GameHUD.instance.poolSplitScreen.ShowSplitScreen();
				    while (gameState.gameStartTime + 19.0f > NetworkTime.time && gameState.currentState == 4)
				    {
					    int remainingTime = (int)((gameState.gameStartTime + 19) - NetworkTime.time);

					    GameHUD.instance.poolSplitScreen.timerTxt.text = remainingTime.ToString();
					    if (!GetPlayerState(myPlayerID).hasAccept)
					    {
						    GameHUD.instance.poolSplitScreen.contentTxt.text =  "By clicking on 'Split' you agree to split the prize money."; 
					    }
					    else
					    {
						    GameHUD.instance.poolSplitScreen.contentTxt.text = "Waiting for all players to accept request...";
					    }

					    // Each second, every row's status is refreshed from that player's
					    // hasAccept.
					    foreach (SplitPlayerAmount item in GameHUD.instance.rejoinView.GetComponentsInChildren<SplitPlayerAmount>())
					    {
						    if (GetPlayerState(item.playerID).hasAccept)
						    {
							    item.SetStatus("Accept.");
						    }
						    else
						    {
							    item.SetStatus("Waiting..");
						    }
					    }
					    yield return new WaitForSeconds(1f);
				    }
				    GameHUD.instance.poolSplitScreen.HideSplitScreen();
			    }
			    GameHUD.instance.activateExitButton(false);
		    }

		    // Exit is allowed in POINTRUMMY or once the deals are used up. For example, with
		    // dealCount 2, currentDeal 3 qualifies.
		    if (gameController.CurrentGameMode == GameMode.POINTRUMMY || gameState.currentDeal == gameState.dealCount+1)
		    {
			    GameHUD.instance.activateExitButton(true);
			    if(GameHUD.instance.leaveButton_ScoreBoard != null)
				GameHUD.instance.leaveButton_ScoreBoard.gameObject.SetActive(true);
		    }
		    
		    SingletonMonoBehaviour<HandCardManager>.Instance.lastTakenCard = null;
		    isDeclare = false;
		    GameHUD.instance.HideHud();
		    GameHUD.instance.ResetHud();
		    isdealingCard = false;
		    GameHUD.instance.closedCardListCardGo.Clear();
		    // An empty key list is passed, and the error callback returns without acting.
		    SingletonMonoBehaviour<PlayFabManager>.Instance.FetchPlayerReadOnlyData(new List<string>(), error => { return; });
	    }

	    // Started after the result screen: the rejoin or split window, then the table is reset for the next deal.
	    IEnumerator ResetGameClient()
	    {
		    // Yielding the nested IEnumerator makes Unity run GameStatUpdate to completion before
		    // this coroutine ends.
		    yield return GameStatUpdate();
	    }
    }
}
