/*
 * Runs the client-side countdowns for the declare phase and the opening toss, timed against
 * NetworkTime. CheckDeclard finds the declaring player and either shows the local declare panel
 * with a seconds counter or posts a waiting message for everyone else. It then clears
 * CheckForDeclare. TossProcess clears hand and discard visuals and picks the toss winner. It then
 * waits on times relative to gameStartTime, shows or skips the toss cards, and finally starts
 * dealing unless a dealing coroutine already exists.
 */
using System;
using System.Numerics;
using System.Collections;
using Mirror;
using Mirror.Authenticators;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Diagnostics;
using System.Collections.Generic;
using DG.Tweening;


#region Import For PlayFab

using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using Debug = UnityEngine.Debug;
using Application = UnityEngine.Application;
using static GameStateDetails;
using Button = UnityEngine.UI.Button;
using Toggle = UnityEngine.UI.Toggle;
using UnityEngine.Events;
using Mirror.SimpleWeb;
using UnityEngine.EventSystems;
using PlayFab.Json;
using NaughtyAttributes;

#endregion

namespace TorriVik.JalmeLin
{
    public partial class GameManager : NetworkBehaviour
    {
        public delegate void Callback();

        [System.Serializable]
        public struct UIDETAILS
        {
            public int[] playerIndex;
        }

        /// <summary>
        /// Holds one declaration: the grouped cards, the card that was taken, and a point value.
        /// </summary>
        public struct DeclareData
        {
            public List<GroupCardData> listdata;
            public CardData takenCard;
            public int Point;
        }


        private IEnumerator CheckDeclard()
        {
            // Starts from player 0, and the loop keeps the last player found in the Declare state;
            // if nobody is declaring, player 0 is used.
            PlayerState currentPlayerState = gameState.players[0];

            foreach (var item in gameState.players)
            {
                if(item.currentState == (int)EPlayerGameState.Declare)
                {
                    currentPlayerState = item;
                }
            }

            // Only the declaring client gets the panel and button; every other client gets a table
            // notification.
            if (currentPlayerState.playerData.playerID == myPlayerState.playerData.playerID)
            {
                // Remaining seconds are myTurnTime + 30 minus the current network time, truncated.
                // For example, myTurnTime 100 at time 112.7 shows 17.
                GameHUD.instance.declareSecText.text = ((int)((currentPlayerState.myTurnTime + 30) - NetworkTime.time)).ToString();
                HandCardManager.Instance.ToggleDeclareButton(true);
                Debug.Log("<color=aqua>CheckDeclard Called....... Enable declare panel</color>");
                GameHUD.instance.declarePannel.SetActive(true);
                Debug.Log("<color=aqua>CheckDeclard Called....... declare panel state is </color>" + GameHUD.instance.declarePannel.activeSelf);
                int timer = 5;

                GameHUD.instance.declareMessageText.text = "Please arrange your cards into valid sequences or sets.";

                // Stops at the first of three events: the 30-second window ends, the declarer
                // leaves Declare, or the game leaves Declare. Because it polls once a second, an
                // exit can lag by up to a second.
                while ((currentPlayerState.myTurnTime + 30) > NetworkTime.time &&
                    currentPlayerState.currentState == (int)EPlayerGameState.Declare &&
                    gameState.currentState == (int)EGameState.Declare)
                {
                    GameHUD.instance.declareSecText.text = ((int)((currentPlayerState.myTurnTime + 30) - NetworkTime.time)).ToString();
                    yield return new WaitForSeconds(1);
                }

                timer = (int)((currentPlayerState.myTurnTime + 30) - NetworkTime.time);

                HandCardManager.Instance.ToggleDeclareButton(false);

                if (GameHUD.instance.declarePannel != null)
                    GameHUD.instance.declarePannel.SetActive(false);
            }
            else
            {
                GameHUD.instance.tableNoti.SetActive(true);
                int timer = 5;

                // Uses the same exit conditions as the declarer's loop, so all clients stop
                // counting on the same deadline.
                while ((currentPlayerState.myTurnTime + 30) > NetworkTime.time &&
                    currentPlayerState.currentState == (int)EPlayerGameState.Declare &&
                    gameState.currentState == (int)EGameState.Declare)
                {
                    timer = (int)((currentPlayerState.myTurnTime + 30) - NetworkTime.time);
                    GameHUD.instance.setTableNotification(currentPlayerState.playerData.playerName + " declare the card wait for " + timer + " sec.", 3);
                    yield return new WaitForSeconds(1);
                }

                // Sends an empty message so the waiting text does not stay on the table after the
                // countdown.
                GameHUD.instance.setTableNotification("", 3);
            }

            // Cleared after either branch so the field no longer refers to this finished
            // coroutine.
            CheckForDeclare = null;
            yield return new WaitForEndOfFrame();
        }

        private IEnumerator TossProcess(int cards)
        {
            yield return new WaitForSeconds(0.5f);
            Debug.Log(gameState.gameStartTime + " TossProcess Client Called 2 " + NetworkTime.time);
            HandCardManager.Instance.RemoveHandCards();
            RefreshDiscardCards();
            GameHUD.instance.DisableTableNotification("");
            PlayerState newState = new PlayerState();
            // Spectators are skipped. An ace (rank 1) counts as 14, so the highest rank wins. Ties
            // go to the lower suitCard. For example, an ace beats a king because 14 > 13.
            newState = gameState.players[0];
            foreach (var item in gameState.players)
            {
                if (item.isSpectator == false && item.playerData.playerID != newState.playerData.playerID)
                {
                    if ((item.tossCard.rankCard == 1 ? 14 : item.tossCard.rankCard) > (newState.tossCard.rankCard == 1 ? 14 : newState.tossCard.rankCard))
                    {
                        newState = item;
                    }
                    else if (item.tossCard.rankCard == (newState.tossCard.rankCard))
                    {
                        if (item.tossCard.suitCard < newState.tossCard.suitCard)
                        {
                            newState = item;
                        }
                    }
                }
            }
            Debug.Log(gameState.gameStartTime + 3 + " <color=red>Toss card dealing start </color> " + NetworkTime.time);
            Debug.Log(isRejoin);
            // Rejoining clients skip the wait until gameStartTime + 3 and go straight on.
            if (isRejoin == false)
            {
                while (gameState.gameStartTime + 3 > NetworkTime.time)
                {
                    yield return new WaitForSeconds(1);
                }
            }

            // Toss cards are shown only in point rummy mode or on the first deal. Otherwise the
            // code just waits until gameStartTime + 5.
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.POINTRUMMY || gameState.currentDeal == 1)
            {
                foreach (var player in gameState.players)
                {
                    if (!player.isSpectator)
                    {
                        Debug.Log("<color=red>Toss card dealing start </color> " + NetworkTime.time);
                        GameHUD.instance.GetPlayerUI(player.playerData.playerID).PutTossCard(player.tossCard.suitCard, player.tossCard.rankCard, player.playerData.playerID == newState.playerData.playerID);
                    }
                }

                Debug.Log(string.Format("<color=red>time data ::: {0}  ::::  {1}</color>", (gameState.gameStartTime + 3.5), NetworkTime.time));
                int timer = 5;
                while (gameState.gameStartTime + 5 > NetworkTime.time)
                {
                    // For example, gameStartTime 200 at time 202.4 gives 2 seconds left in the
                    // message.
                    timer = (int)((gameState.gameStartTime + 5) - NetworkTime.time);
                    GameHUD.instance.setTableNotification(newState.playerData.playerName + " Won the toss. Wait till " + timer + " sec.", 3);
                    yield return new WaitForSeconds(1);
                }


                GameHUD.instance.setTableNotification("DEALING CARDS", 3);
                foreach (var player in gameState.players)
                {
                    Debug.Log("<color=red>Toss card dealing end </color> " + NetworkTime.time);
                    GameHUD.instance.GetPlayerUI(player.playerData.playerID).HideTossCard();
                }

                // Requests all read-only data with an empty key list, and ignores any error.
                SingletonMonoBehaviour<PlayFabManager>.Instance.FetchPlayerReadOnlyData(new List<string>(), (error) => { });
            }
            else
            {
                while (gameState.gameStartTime + 5 > NetworkTime.time)
                {
                    yield return new WaitForSeconds(1);
                }
            }

            // Dealing is forced only when no dealing coroutine is stored, so a second deal is not
            // started.
            if (DealingCardsCoroutine == null)
            {
                ForceDealingCards();
            }
        }
    }
}
