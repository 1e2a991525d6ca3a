/*
 * Holds the serializable rummy match model: the closed deck, the open pile, the toss deck,
 * per-player state and result-screen data. NewDeck fills the closed deck in order (one deck plus
 * two jokers for two players, two for any other count) and builds a toss deck from it. The draw
 * helpers either remove from the deck or copy from it, and random picks come from a shared
 * cryptographic generator. InitNewRoundState resets the round and calls PlayerState.ResetState on
 * each player. Its check flag chooses whether match-wide totals are also reset. PlayerState tracks
 * one seat's cards, points and turn timing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Mirror;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace TorriVik.JalmeLin {
    [Serializable]
    public class ResultScreenData {
        public GroupCardData[] declaredDeck;
        public double amountWon;
        public double amountLost;
        public string playerName;
        public string playerId;
        public bool isWinner;
        public int currentState;
        public string profilePicURL;
        public int avatarIndex;
        public bool hasDrop;
        public int playingPlayerCount;
        /// <summary>
        /// Both point fields start at -1 until a value is assigned.
        /// </summary>
        public int point = -1;
        public int totalPoints = -1;
    }

    [Serializable]
    public class ResultScreen {
        public List<ResultScreenData> playerResult;
        public CardData jockerCard;
    }

    [Serializable]
    public partial class GameState {
        public string GameCreatePlayerID = "";

        public List<JalmeLin.PlayerState> players = new List<JalmeLin.PlayerState>();
        public List<JalmeLin.PlayerState> waitingPlayers = new List<JalmeLin.PlayerState>();

        public int currentState;
        public byte shownState;

        public List<string> removedPlayers = new List<string>();
        
       
        [SerializeField] public RummyGameData gameController = new RummyGameData();
        public double gameStartTime = 0;
        public double gameEndTime = 2f;
        public int gameStartPlayerIndex;
        public float currentCallAmount;
        public const int deckCount = 52;

        public List<CardData> currentDeck = new List<CardData>();
        public List<CardData> tossDeck = new List<CardData>();
        public List<CardData> opencard = new List<CardData>();
        public double totalPot = 0;
        public CardData jockerCard;
        public int currentRound;
        public bool isTakeCard = false;
        public CardData TakenCard;
        public CardData FinishCard; // declared Card
        public int botCount;
        public bool hasBot;
        public string botPlayerId = "";
        public string currentMatchToken = "";
        public int gameId = 1;
        public string winnerPlayerID = null;
        public bool canPickJokerCard = true;
        public double lastActive;
        public int dealCount;
        public int currentDeal;
        public int poolPoint;
        public bool hasRejoin;
        public bool hasSplitAmount;
        public int rejoinPoint;

        [SerializeField] public ResultScreen resultScreen = new ResultScreen();
        public int updateCount;
        public int playerCount;
        public bool isResultUpdated;

        /// <summary>
        /// One static generator shared by every GameState, used only through NextCardIndex.
        /// </summary>
        private static readonly RandomNumberGenerator CardRng = RandomNumberGenerator.Create();

        /// <summary>
        /// Returns a uniform index in [0, count) by rejection sampling over 32-bit values. The
        /// limit is the largest multiple of count within 2^32; values at or above it are drawn
        /// again, so that the modulo does not favour low indices. For count 52, 2^32 mod 52 is 48,
        /// so the top 48 values are rejected. A count of 0 or less returns 0.
        /// </summary>
        private static int NextCardIndex(int count) {
            if (count <= 0) return 0;

            var bytes = new byte[4];
            ulong range = 1UL << 32;
            ulong limit = range - range % (ulong) count;
            ulong value;
            do {
                CardRng.GetBytes(bytes);
                value = BitConverter.ToUInt32(bytes, 0);
            } while (value >= limit);

            return (int) (value % (ulong) count);
        }

        /// <summary>
        /// Returns a copy of the top open card made by a JSON round trip, so clearing playerid on
        /// the copy leaves the pile entry unchanged.
        /// </summary>
        public CardData GetOpenCard() {
            var cardData = JsonUtility.FromJson<CardData>(JsonUtility.ToJson(opencard[opencard.Count - 1]));
            cardData.playerid = "";
            return cardData;
        }

        public void AddPlayerToRemoveList(string playerId) {
            // The Contains check keeps each ID in the list at most once.
            if (!removedPlayers.Contains(playerId)) {
                Debug.Log("AddPlayerToRemoveList ::::: " + playerId);
                removedPlayers.Add(playerId);
            }
        }

        public void RemovePlayerFromRemoveList(string playerId) {
            if (removedPlayers.Contains(playerId)) {
                // RemoveAll removes every copy of the ID, not just the first.
                removedPlayers.RemoveAll(x => x == playerId);
            }
        }

        /// <summary>
        /// Returns a copy of the card just under the top of the open pile, or null when the pile
        /// holds one card. The pile is not changed.
        /// </summary>
        public CardData GetNextOpenCard() {
            if (opencard.Count == 1) return null;

            return JsonUtility.FromJson<CardData>(
                JsonUtility.ToJson(opencard[opencard.Count - 2]));
        }

        /// <summary>
        /// Moves the top open card into TakenCard by reference and removes it from the pile.
        /// </summary>
        public void TakeOpenCard() {
            TakenCard = opencard[opencard.Count - 1];
            opencard.RemoveAt(opencard.Count - 1);
        }

        /// <summary>
        /// Draws from index 0 of the closed deck into TakenCard, so index 0 is the top of the
        /// closed deck.
        /// </summary>
        public void TakeCloseCard() {
            TakenCard = currentDeck[0];
            currentDeck.RemoveAt(0);
        }

        public CardData GetCloseCard() {
            return JsonUtility.FromJson<CardData>(
                JsonUtility.ToJson(currentDeck[0]));
        }

        /// <summary>
        /// Rebuilds the decks in order, suit by suit. When cardRank reaches 14, the suit advances
        /// and the rank restarts at 1, so each pass makes suits 1 to 4 with ranks 1 to 13, followed
        /// by two Joker cards. Two players get one pass (54 cards); any other count gets two (108).
        /// The toss deck receives suit 1's 13 cards from the first pass plus 7 random copies from
        /// the closed deck.
        /// </summary>
        public void NewDeck() {
            opencard.Clear();
            currentDeck.Clear();
            tossDeck.Clear();
            int cardSuit = 1;
            int cardRank = 1;
            int deckIndex = 0;
            int d = gameController.CurrentGamePlayerCount == 2 ? 1 : 2;
            while (deckIndex < d) {
                cardSuit = 1;
                cardRank = 1;
                for (int i = 0; i < deckCount; i++) {
                    if (cardRank % 14 == 0) {
                        cardSuit++;
                        cardRank = 1;
                    }

                    if (deckIndex == 0 && cardSuit == 1) {
                        tossDeck.Add(new CardData(cardSuit, cardRank, true));
                    }

                    currentDeck.Add(new CardData(cardSuit, cardRank, true));
                    cardRank++;
                }

                currentDeck.Add(new CardData((int) CardSuit.Joker, 14, true));
                currentDeck.Add(new CardData((int) CardSuit.Joker, 14, true));
                deckIndex++;
            }

            for (int i = 0; i < 7; i++) {
                tossDeck.Add(GetRandomCardforToss());
            }
        }

        /// <summary>
        /// without removing card from deck
        /// </summary>
        public CardData GetRandomCardforToss() {
            if (currentDeck == null) {
                NewDeck();
            }

            int index = NextCardIndex(currentDeck.Count);
            // Copies a random card without removing it, so the same card can be returned more than
            // once.
            var card = new CardData((int) currentDeck[index].suitCard, currentDeck[index].rankCard, true);
            return card;
        }

        public CardData GetRandomCard() {
            if (currentDeck == null) {
                NewDeck();
            }

            // Removes the chosen card from the deck and returns a new CardData with the same suit
            // and rank.
            int index = NextCardIndex(currentDeck.Count);
            CardData card = new CardData((int) currentDeck[index].suitCard,
                currentDeck[index].rankCard, true);
            currentDeck.RemoveAt(index);
            return card;
        }
        
        public CardData GetJockerCard() {
            if (currentDeck == null) {
                NewDeck();
            }

            // Takes the first card whose rank is CardRank.JOKERS out of the deck.
            int index = currentDeck.FindIndex(x => x.rankCard == CardRank.JOKERS);
            CardData card = new CardData((int) currentDeck[index].suitCard,
                currentDeck[index].rankCard, true);
            currentDeck.RemoveAt(index);
            return card;
        }

        public CardData GetRandomTossCard() {
            if (tossDeck == null) {
                NewDeck();
            }

            // Unlike the closed-deck pickers, this returns the stored toss card itself, not a
            // copy, and removes it from the toss deck.
            int index = NextCardIndex(tossDeck.Count);
            var card = tossDeck[index];
            tossDeck.RemoveAt(index);
            return card;
        }

        public CardData GetCard() {
            if (currentDeck == null) {
                NewDeck();
            }

            // Draws from index 0 in deck order, with no random pick.
            var card = currentDeck[0];
            currentDeck.RemoveAt(0);
            return card;
        }

        /// <summary>
        /// Resets the per-round fields, builds new decks and resets every player. When check is
        /// false, match-wide values (match token, pot, deal number, pool point, deal count and
        /// player count) and players' points history and total are kept. When check is true, they
        /// are reset. Modes that are not pool rummy get a poolPoint of -2, and modes that are not
        /// deal rummy get a dealCount of -2.
        /// </summary>
        public void InitNewRoundState(bool check = true) {
            currentState = 0;
            shownState = 0;
            isTakeCard = false;
            gameStartTime = 0;
            TakenCard = new CardData();
            winnerPlayerID = null;
            canPickJokerCard = true;
            NewDeck();
            isResultUpdated = false;

            foreach (var p in players) {
                p.ResetState(check);
            }

            // A player sitting alone with no one waiting is moved to the waiting list, which
            // leaves the active players list empty.
            if (players.Count == 1 && waitingPlayers.Count == 0) {
                waitingPlayers.Add(players[0]);
                players.Clear();
            }

            hasSplitAmount = false;
            hasRejoin = false;
            if (check) {
                currentMatchToken = string.Empty;
                totalPot = 0;
                currentDeal = 1;
                poolPoint = gameController.CurrentGameMode == GameMode.POOLRUMMY
                    ? gameController.poolPoint
                    : -2;
                dealCount = gameController.CurrentGameMode == GameMode.DEALRUMMY
                    ? gameController.CurrentGamePlayerCount
                    : -2;
                LoggerUtils.Log("##### player count " + gameController.CurrentGamePlayerCount, LogLevel.Verbose);
                playerCount = gameController.CurrentGamePlayerCount;
            }
        }

        public void CloseAllCards() {
        }
    }

    [Serializable]
    public partial class PlayerState {
        public int myIndex;
        public int lives = 2;
        public int cardStrength = -1;
        public PlayerData playerData;
        public bool isMyTurn;
        public bool hasDrop;
        public double myTurnTime = -1;
        public double CurrentGameSpend;
        public int currentState;
        public CardData tossCard;
        public int turnCount;
        public bool isSpectator;
        public double amountLost;
        public double amountWon;
        public double disconnectTime = -1;
        public CardData[] currentCards;
        public CardData[] currentCardsTemp;
        public int point;
        public int pointTemp;
        public int totalPoints;
        public int[] points;
        public GroupCardData[] declaredDeck = new GroupCardData[7];
        public GroupCardData[] declaredDeckTemp = new GroupCardData[7];
        public float splitAmount = 0;
        public bool hasAccept;
        public bool isActive;

        public void ResetState(bool check = true) {
            // Both card arrays hold one more slot than the controller's cardCount. The declared
            // groups are recreated with 7 slots.
            currentCards = new CardData[SingletonMonoBehaviour<GameController>.Instance.cardCount + 1];
            currentCardsTemp = new CardData[SingletonMonoBehaviour<GameController>.Instance.cardCount + 1];
            declaredDeck = new GroupCardData[7];
            declaredDeckTemp = new GroupCardData[7];
            point = 0;
            pointTemp = 0;
            lives = 2;
            isMyTurn = false;
            hasDrop = false;
            currentState = 0;
            cardStrength = -1;
            myTurnTime = -1;
            disconnectTime = -1;
            turnCount = 0;
            CurrentGameSpend = 0;
            amountLost = 0;
            amountWon = 0;
            splitAmount = 0;
            hasAccept = false;
            // The 15-entry points array and totalPoints are reset only when check is true, so they
            // carry over between rounds that pass false.
            if (check) {
                LoggerUtils.Log("reset point", LogLevel.Verbose);
                points = new int[15];
                totalPoints = 0;
            }
        }

        public CardData[] GetCurrentCards() {
            return currentCards;
        }

        /// <summary>
        /// Starting a turn increments turnCount, which SetDropValueOnBtnTxt reads, and records the
        /// start time from Mirror's NetworkTime. The device vibrates only when the turn belongs to
        /// the local player. Ending the turn sets myTurnTime to -1.
        /// </summary>
        public void SetMyTurn(bool val, int delay = 0) {
            isMyTurn = val;
            delay = 0;
            if (val) {
                turnCount++;
                if (playerData.playerID == SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID()) {
                    SingletonMonoBehaviour<GameController>.Instance.Vibrate();
                }

                myTurnTime = NetworkTime.time;
            }
            else {
                myTurnTime = -1;
            }
        }
    }
}
