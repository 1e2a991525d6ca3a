/*
 * Runs a computer player's rummy turn. When it is this player's turn, it splits the hand into
 * melds, scores the loose cards, picks the open or the closed pile, and on a later run discards or
 * declares. SetBotAction starts the BotActivities coroutine. That coroutine calls
 * SortCard(CardData) with the open card and then with the closed card added to the hand. Each run
 * rebuilds the seven-slot group array, puts melds in slots 1 to 6, leaves loose cards in group[0]
 * and stores its chosen discard in gameManager.discardbot; GetPoint then turns the groups into
 * point or point1, and the lower total decides the pile. After the draw, isTurnCompleted lets the
 * next SetBotAction call run BotActivities again for the discard. All helpers share group,
 * groupcount and the counters, so they depend on the order SortCard calls them in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Random = UnityEngine.Random;


namespace TorriVik.JalmeLin
{
	/// <summary>
	/// BotBehaviour provides behaviour to bot's automatic gameplay
	/// </summary>
	public class BotBehaviour : MonoBehaviour
	{
		// Singleton Instance Variable

		public static BotBehaviour instance = null;

		#region My Change

		/// <summary>
		/// Looked up with GetComponent on the first SetBotAction call when left unassigned. The
		/// other methods read the game state through it.
		/// </summary>
		public PlayerManager myPlayerManager;

        /// <summary>
        /// The card the bot draws this turn. Before each draw it receives the top card of the open
        /// or closed pile, and the discard phase of BotActivities compares it with
        /// gameManager.discardbot.
        /// </summary>
        public CardData takenCard;

        /// <summary>
        /// Set once a draw is done, so the next SetBotAction call restarts BotActivities at once
        /// instead of polling.
        /// </summary>
        public bool isTurnCompleted;

        /// <summary>
        /// Game time when BotActivities was last started. SetBotAction also restarts the bot when
        /// more than 5 has passed since then by GetCurrentTime, even if the turn was never marked
        /// complete.
        /// </summary>
        public double cardTakenTime;

        /// <summary>
        /// Number of pure-sequence groups the current sort has built. Each SortCard call resets it,
        /// together with sequeancecount and setcount, to zero.
        /// </summary>
        public int purecount;

		/// <summary>
		/// Raised by checkSequence and twoJockerSequance for each sequence group they build; the
		/// joker placement loop in SortCard overwrites it with GetSequeanceCount.
		/// </summary>
		public int sequeancecount;

		/// <summary>
		/// Raised by CheckSet and CheckSetWithJocker; SortCard stops asking for more sets once it
		/// reaches 2.
		/// </summary>
		public int setcount;

		#endregion My Change

		#region Classes

		/// <summary>
		/// One meld slot: the combination it was formed as, its point total and its cards. Slot 0
		/// of the group array holds the cards that have not been placed in any meld.
		/// </summary>
		[Serializable]
		public class PlayerCardData
		{
			/// <summary>
			/// GetPoint checks this against RummyRules again; a group that fails becomes INVALID
			/// and is scored.
			/// </summary>
			public CardsCombination cardCombination;
			/// <summary>
			/// Sum from GeneratePointForGroup, or 0 once the group counts as a finished meld.
			/// GetMaxPointGroup only picks groups whose point is above 0.
			/// </summary>
			public int point;
			public List<CardData> group = new List<CardData>();
		}

		[Serializable]
		public struct CardDetails
		{
			public CardData[] CardList;
		}

		#endregion Classes

		#region Variables

		/// <summary>
		/// Rules to evaluate player's cardslike pure sequance, sequance, set etc.
		/// </summary>
		private RummyRules rules = null;

		/// <summary>
		/// Bot will be finish his turn if it is true
		/// </summary>
		public bool isFinish = false;

		/// <summary>
		/// Delay time apllicable while calculate player's card
		/// </summary>
		private int delayTime = 3;

		/// <summary>
		/// Retry count of bot to wait for it's turn
		/// </summary>
		private int retryCount = 0;

		/// <summary>
		/// This variable stores bot's hand point
		/// </summary>
		public int point = 0;

		/// <summary>
		/// This variable stores bot's hand point
		/// </summary>
		public int point1 = 0;

		/// <summary>
		/// Bot cards pure sequance count stored in this variable
		/// </summary>
		public int count1 = 0;

		/// <summary>
		/// Bot cards pure sequance count stored in this variable
		/// </summary>
		public int count2 = 0;

		/// <summary>
		/// This variable stores bot's hand point
		/// </summary>
		public int pointFinal = 0;


		/// <summary>
		/// Card list stores cards of bot
		/// </summary>
		public List<CardData> cardList = new List<CardData>();



		/// <summary>
		/// This is array of cards group to separate out bot cards into groups 
		/// </summary>
		public PlayerCardData[] group = new PlayerCardData[7];
		/// <summary>
		/// Receives the open-card group references in BotActivities before the closed-card
		/// evaluation replaces group with a new array. The seven entries of group are null until
		/// SortCard(CardData) creates them, so the counting helpers need that call first.
		/// </summary>
		public PlayerCardData[] tempgroup = new PlayerCardData[7];

		/// <summary>
		/// Bot cards group count has been stored in this variable
		/// </summary>
		public int groupcount = 1;

		/// <summary>
		/// Bot cards Joker Card count has been stored in this variable
		/// </summary>
		public int jockerCardCount = 0;

		#endregion Variables

		#region C# Methods

		#region Unity Methods

		#region Initialization

		private void Awake()
		{
			// Each bot that wakes overwrites instance, so with several bots it refers to whichever
			// woke last.
			instance = this;
			rules = new RummyRules();
			// The scan coroutines compare their pass counters with delayTime and yield a frame
			// when a counter reaches it. With 3, they yield on every fourth pass.
			delayTime = 3;
        }

        #endregion Initialization

        #region Player Action

        /// <summary>
        /// This method controls bot action as per player turn
        /// </summary>
        public void SetBotAction()
        {
            // Binds the PlayerManager on the same GameObject on first use.
            if (myPlayerManager == null)
            {
                myPlayerManager = GetComponent<PlayerManager>();
            }

            // Does nothing outside this player's turn or outside the GamePlay state.
            if (!myPlayerManager.myPlayerState.isMyTurn)
                return;

            if (myPlayerManager.gameManager.gameState.currentState != GameState.GamePlay)
                return;

            // Starts a fresh BotActivities run when the previous draw has finished, or when more
            // than 5 has passed on GetCurrentTime since the last start. StopAllCoroutines first
            // ends any run still in progress, including a nested SortCard scan, so two runs do not
            // edit the group array at once.
            if (isTurnCompleted || myPlayerManager.gameManager.GetCurrentTime() - cardTakenTime > 5f)
            {
                cardTakenTime = myPlayerManager.gameManager.GetCurrentTime();
                isTurnCompleted = false;
                retryCount = 0;
                StopAllCoroutines();

                StartCoroutine(BotActivities());
            }
            else
            {
                // Otherwise it polls again after 2 seconds. retryCount goes from 0 to 6 here, so
                // at most six further calls are scheduled. Invoke finds the method by its name
                // string, so renaming SetBotAction silently breaks the retry.
                if (retryCount <= 5 && myPlayerManager.myPlayerState.isMyTurn)
                {
                    retryCount++;
                    Invoke("SetBotAction", 2f);
                }

            }
        }

		#endregion Player Action



		#region Cards Calculations

		/// <summary>
		/// This method gets bot cards Joker count and return it to the called object
		/// </summary>
		/// <returns>integer value representing bot's cards joker count</returns>
		public int GetJockerCardCount()
		{
			// Counts cards in group[0] whose rank is the game's wild joker rank or the printed
			// JOKERS rank.
			int Jockercount = 0;
			for (int i = 0; i < group[0].group.Count; i++)
			{
				if (group[0].group[i].rankCard == myPlayerManager.gameManager.gameState.jockerCard.rankCard || group[0].group[i].rankCard == CardRank.JOKERS)
				{
					Jockercount++;
				}
			}
			return Jockercount;
		}

		/// <summary>
		/// This method gets Maximum card point value card of bot
		/// </summary>
		/// <returns>CardData value in return</returns>
		public CardData GetMaxCardData()
		{
			CardData tempMaxCard = new CardData();
			// The first count cards are skipped because the sequence sorts move jokers to the
			// front of group[0]. Ranks compare as plain integers, so an ace (rank 1) never
			// outranks another card here.
			int count = GetJockerCardCount();
			tempMaxCard = group[0].group[count];
			for (int i = count + 1; i < group[0].group.Count; i++)
			{
				// The joker test is on the candidate, so a joker never becomes the card to discard.
				if (tempMaxCard.rankCard < group[0].group[i].rankCard && group[0].group[i].rankCard != CardRank.JOKERS && group[0].group[i].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard)
				{
					tempMaxCard = group[0].group[i];
				}
			}
			return tempMaxCard;
		}

		/// <summary>
		/// This method updates pure sequance by swaping one joker card
		/// </summary>
		public void GetPureUnusedJoker()
		{
			// Only pure sequences longer than three give up a card, so each keeps at least three.
			// A wild-rank or printed joker at either end moves back to group[0], where SortCard's
			// joker placement can use it; at most one card leaves each group.
			for (int i = 0; i < 7; i++)
			{
				if (group[i].group.Count > 3 && group[i].cardCombination == CardsCombination.PURE_SEQUENCE)
				{
					if (group[i].group[0].rankCard == myPlayerManager.gameManager.gameState.jockerCard.rankCard || group[i].group[0].rankCard == CardRank.JOKERS)
					{
						group[0].group.Add(group[i].group[0]);
						group[i].group.RemoveAt(0);
					}
					else if (group[i].group[group[i].group.Count - 1].rankCard == myPlayerManager.gameManager.gameState.jockerCard.rankCard || group[i].group[group[i].group.Count - 1].rankCard == CardRank.JOKERS)
					{
						group[0].group.Add(group[i].group[group[i].group.Count - 1]);
						group[i].group.RemoveAt(group[i].group.Count - 1);
					}
				}
			}
		}

		/// <summary>
		/// This method gets bot's pure sequance count and return it to calling object
		/// </summary>
		/// <returns>integer value representing count of bot's pure sequance group</returns>
		public int GetPureCount()
		{
			// Counts non-empty slots, group[0] included, whose combination is PURE_SEQUENCE.
			int tempPurecount = 0;
			for (int i = 0; i < 7; i++)
			{
				if (group[i].group.Count != 0)
				{
					if (group[i].cardCombination == CardsCombination.PURE_SEQUENCE)
					{
						tempPurecount++;
					}
				}
			}
			return tempPurecount;

		}

		/// <summary>
		/// This methods clears bot's set group, if bot's pure sequance group exist
		/// </summary>
		public void UpdateSet()
		{
			// Leaves the cards in place and only zeroes the point of SET groups with three or more
			// cards. They then add nothing in GetPoint, and GetMaxPointGroup no longer offers them
			// a joker.
			for (int i = 0; i < 7; i++)
			{
				if (group[i].group.Count >= 3 && group[i].cardCombination == CardsCombination.SET)
				{
					group[i].point = 0;
				}
			}
		}

		/// <summary>
		/// This method gets integer value representing count of bot's sequance group
		/// </summary>
		/// <param name="isCheckPure">This is used for check for pure sequance</param>
		/// <returns>returns integer value representing count of bot's sequance group</returns>
		public int GetSequeanceCount(bool isCheckPure = false)
		{
			int sequancecount = 0;
			for (int i = 0; i < 7; i++)
			{
				if (group[i].group.Count != 0)
				{
					// By C# precedence this reads SEQUENCE && (point == 0 | isCheckPure). By
					// default only zero-point sequences count, such as those that received a
					// joker. With isCheckPure true, every non-empty SEQUENCE group counts.
					if (group[i].cardCombination == CardsCombination.SEQUENCE && group[i].point == 0 | isCheckPure)
					{
						sequancecount++;
					}
				}
			}
			return sequancecount;
		}





		/// <summary>
		/// This method gets bot's point from cards
		/// </summary>
		/// <param name="control">this is used for slecting discard card </param>
		/// <param name="count">this is used for checking sequance count</param>
		public void GetPoint(int control, int count)
		{
			// Checks every group against RummyRules again and rebuilds its point. Pure and plain
			// sequences keep 0 only while the rules accept them. A set keeps 0 only with three or
			// more cards and when count, the number of sequences passed in, is at least 2. Any
			// failure marks the group INVALID and scores its cards.
			int temppoint = 0;
			int purecountS = 0;
			for (int i = 0; i < 7; i++)
			{
				if (group[i].group.Count != 0)
				{
					if (group[i].cardCombination == CardsCombination.PURE_SEQUENCE)
					{
						if (!rules.IsPureSequence(group[i].group.ToList()))
						{
							group[i].cardCombination = CardsCombination.INVALID;
							group[i].point = GeneratePointForGroup(group[i]);
						}
						else
						{
							group[i].point = 0;
						}
					}
					else if (group[i].cardCombination == CardsCombination.SEQUENCE)
					{
						if (!rules.IsValidSequence(group[i].group.ToList(), myPlayerManager.gameManager.gameState.jockerCard.rankCard))
						{
							group[i].cardCombination = CardsCombination.INVALID;
							group[i].point = GeneratePointForGroup(group[i]);
						}
						else
						{
							group[i].point = 0;
						}

					}
					else if (group[i].cardCombination == CardsCombination.SET)
					{
						if (group[i].group.Count <= 2 || count <= 1)
						{
							group[i].cardCombination = CardsCombination.INVALID;
							// Example: a SET of two 8s has only two cards, so it becomes INVALID
							// and adds 8 + 8 = 16 to the total.
							group[i].point = GeneratePointForGroup(group[i]);
						}
						else
						{
							group[i].point = 0;
						}
					}

					// Every slot except a pure sequence adds its point to the total. Slots whose
					// combination matches none of the branches above keep the point they already
					// had. Pure sequences are counted instead.
					if (group[i].cardCombination != CardsCombination.PURE_SEQUENCE)
					{
						temppoint += group[i].point;
					}
					else
					{
						purecountS++;
					}

				}
			}
			// control 1 stores the closed-card evaluation in point1 and count2; any other value
			// stores the open-card one in point and count1.
			if (control == 1)
			{
				point1 = temppoint;
				count2 = purecountS;
			}
			else
			{
				point = temppoint;
				count1 = purecountS;
			}
		}



		#endregion Cards Calculations

		#region Card Actions

		/// <summary>
		/// This method pick and drop cards automaticaly through bot to complete it's turn
		/// </summary>
		public void PickandDropCloseCard()
		{
			// Fallback move. It cancels running scans, then discards if a card was already taken;
			// otherwise it draws the closed pile's top card and names that same card as the
			// discard.
			StopAllCoroutines();
			if (myPlayerManager.gameManager.gameState.isTakeCard)
			{
				myPlayerManager.gameManager.VerifyAndBotDiscard(myPlayerManager.playerID);
			}
			else
			{
				// The top closed card is read before gameState.TakeCloseCard, so takenCard, the
				// match log and the client call all describe the card being drawn.
				takenCard.suitCard = myPlayerManager.gameManager.gameState.GetCloseCard().suitCard;
				takenCard.rankCard = myPlayerManager.gameManager.gameState.GetCloseCard().rankCard;

				myPlayerManager.gameManager.discardbot = takenCard;

				GameController.Instance.SetMatchLogs(myPlayerManager.gameManager.gameState.currentMatchToken,
						   MatchLogType.Get_Card_From_Closedeck.ToString(), myPlayerManager.playerID, "0", myPlayerManager.gameManager.gameState.currentDeal, true
						   , JsonUtility.ToJson(takenCard));

				myPlayerManager.TakeCloseCardClient(takenCard.rankCard,
												    (int)takenCard.suitCard,
												    myPlayerManager.playerID);

				myPlayerManager.gameManager.gameState.TakeCloseCard();
				var cardCount = myPlayerManager.gameManager.gameState.currentDeck.Count;

				// isTakeCard and isTurnCompleted are set before the state is pushed, so the next
				// BotActivities run takes the discard branch.
				myPlayerManager.gameManager.gameState.isTakeCard = true;

				isTurnCompleted = true;
				myPlayerManager.gameManager.UpdateGameStateToServer();
			}
		}

		/// <summary>
		/// This method creates bot cards sequance set etc 
		/// and controls bot turns
		/// </summary>
		/// <returns>In return let player turn start normaly</returns>
		IEnumerator BotActivities()
		{
			// Pause of 1 to 3 seconds before acting.
			yield return new WaitForSeconds(Random.Range(1f, 3f));

			// If more than 15 has passed on GetCurrentTime since this player's turn began, the bot
			// skips evaluation and uses PickandDropCloseCard.
			if (myPlayerManager.gameManager.GetCurrentTime() - myPlayerManager.GetPlayerState().myTurnTime > 15f)
			{
				PickandDropCloseCard();
				yield break;
			}

			// Draw phase: the hand is scored once with the open pile's top card and once with the
			// closed pile's, and the lower score picks the pile.
			if (myPlayerManager.gameManager.gameState.isTakeCard == false)
			{
				isFinish = false;
				// SortCard adds the open card to the hand's cards in group and leaves its chosen
				// discard in gameManager.discardbot.
				yield return StartCoroutine(SortCard(myPlayerManager.gameManager.gameState.GetOpenCard())); //SortCard

				int temppurecount = 0;
				// Sequences only feed the set rule in GetPoint once a pure sequence exists; with
				// none, 0 is passed and every set is scored as invalid.
				if (GetPureCount() != 0)
				{
					temppurecount = GetPureCount() + GetSequeanceCount();
				}

				GetPoint(0, temppurecount);

				for (int i = 0; i < 7; i++)
				{
					// Keeps the open-card groups, because the next SortCard call replaces group
					// with new objects.
					tempgroup[i] = group[i];
				}

				// Saves the open-card discard before the closed-card evaluation overwrites
				// discardbot.
				myPlayerManager.gameManager.tempdiscardbot = myPlayerManager.gameManager.discardbot;

				// The discard leaves the hand, so its value comes off the total: an ace or a rank
				// of 10 or more counts 10, any other card its rank. Example: point 25 with a 7 to
				// discard gives 18.
				if ((myPlayerManager.gameManager.discardbot.rankCard == 1 || myPlayerManager.gameManager.discardbot.rankCard >= 10))
				{
					point = point - 10;
				}
				else
				{
					point = point - myPlayerManager.gameManager.discardbot.rankCard;
				}
				pointFinal = point;

				yield return new WaitForEndOfFrame();
				// Same evaluation with the closed pile's top card; SortCard overwrites discardbot
				// with that hand's discard.
				yield return StartCoroutine(SortCard(myPlayerManager.gameManager.gameState.GetCloseCard())); //SortCard


				temppurecount = 0;
				if (GetPureCount() != 0)
				{
					temppurecount = GetPureCount() + GetSequeanceCount();
				}

				GetPoint(1, temppurecount);

				
				if ((myPlayerManager.gameManager.discardbot.rankCard == 1 || myPlayerManager.gameManager.discardbot.rankCard >= 10))
				{
					point1 = point1 - 10;
				}
				else
				{
					point1 = point1 - myPlayerManager.gameManager.discardbot.rankCard;
				}
				pointFinal = point1;

				yield return new WaitForEndOfFrame();

				// Lower is better. When the open card wins and may be taken (it is not a joker, or
				// canPickJokerCard is set), the open-card hand is sorted again, so group and
				// discardbot match the hand the bot will hold. A joker chosen as discard is not
				// subtracted.
				if (point < point1)
				{
					if (!(myPlayerManager.gameManager.gameState.GetOpenCard().IsJokerCard(0)) || myPlayerManager.gameManager.gameState.canPickJokerCard)
					{
						yield return StartCoroutine(SortCard(myPlayerManager.gameManager.gameState.GetOpenCard()));
						GetPoint(0, temppurecount);

						if (myPlayerManager.gameManager.discardbot.rankCard != CardRank.JOKERS && myPlayerManager.gameManager.discardbot.rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard)
						{
							if ((myPlayerManager.gameManager.discardbot.rankCard == 1 || myPlayerManager.gameManager.discardbot.rankCard >= 10))
							{
								point = point - 10;
							}
							else
							{
								point = point - myPlayerManager.gameManager.discardbot.rankCard;
							}
						}
						pointFinal = point;
					}
				}
				group[0].group.Remove(myPlayerManager.gameManager.discardbot);
			}
			else
			{
				// Discard phase. When the planned discard is not the card just drawn, the current
				// groups are written to the player's state. Non-empty slots become declared groups
				// without gaps, and currentCards is rewritten in group order.
				if (myPlayerManager.gameManager.discardbot != takenCard)
				{
					int toalcard = 0;
					int tempindex = 0;
					int tempGroupindex = 0;
					string carddetail = "";

					var PD = myPlayerManager.GetPlayerState();
					PD.declaredDeck = new GroupCardData[7];

					for (int i = 0; i < 7; i++)
					{
						if (group[i].group.Count != 0)
						{
							PD.declaredDeck[tempGroupindex].cardsCombination = group[i].cardCombination;
							PD.declaredDeck[tempGroupindex].groupId = tempGroupindex;
							// Each non-empty slot becomes declared group 0, 1, 2 and so on in
							// order, while toalcard walks currentCards across all groups.
							PD.declaredDeck[tempGroupindex].cardDataArray = new CardData[group[i].group.Count];
							tempindex = 0;
							for (int j = 0; j < group[i].group.Count; j++)
							{
								PD.currentCards[toalcard] = group[i].group[j];
								PD.declaredDeck[tempGroupindex].cardDataArray[tempindex] = group[i].group[j];
								carddetail = carddetail + "--  " + ((int)group[i].group[j].suitCard).ToString() + " / " + group[i].group[j].rankCard.ToString();
								toalcard++;
								tempindex++;
							}
							tempGroupindex++;
						}
					}

					// The stored penalty is capped at 80. Example: pointFinal 95 is stored as 80,
					// while 42 stays 42.
					if (pointFinal > 80)
					{
						PD.point = 80;
					}
					else
					{
						PD.point = pointFinal;
					}
				}
			}

			// When the discard card has rank 0, the bot does not act on it and falls back to
			// PickandDropCloseCard.
			if (myPlayerManager.gameManager.discardbot.rankCard != 0)
			{
				if (myPlayerManager.gameManager.gameState.isTakeCard)
				{
					// Random.Range with int arguments excludes the upper bound, so this pause is
					// always one second.
					yield return new WaitForSeconds(Random.Range(1, 2));
					// isFinish was set in the draw phase when the hand scored 0 or less. The bot
					// then declares with point 0; otherwise it discards.
					if (isFinish)
					{
						myPlayerManager.gameManager.GetPlayerState(myPlayerManager.playerID).point = 0;

						myPlayerManager.gameManager.VerifyAndBotDeclard(myPlayerManager.playerID);
					}
					else
					{
						myPlayerManager.gameManager.VerifyAndBotDiscard(myPlayerManager.playerID);
					}
				}
				else
				{
					// Assigns the player's declaredDeck and currentCards to their Temp fields
					// before the draw.
					myPlayerManager.gameManager.GetPlayerState(myPlayerManager.playerID).declaredDeckTemp = myPlayerManager.gameManager.GetPlayerState(myPlayerManager.playerID).declaredDeck;
					myPlayerManager.gameManager.GetPlayerState(myPlayerManager.playerID).currentCardsTemp = myPlayerManager.gameManager.GetPlayerState(myPlayerManager.playerID).currentCards;

					if (point < point1)
					{
						if (!(myPlayerManager.gameManager.gameState.GetOpenCard().IsJokerCard(0)) || myPlayerManager.gameManager.gameState.canPickJokerCard)
						{
							// A hand that scores 0 or less with the open card is marked finished,
							// so the discard phase declares instead of discarding.
							if (point <= 0 && pointFinal <= 0)
							{
								myPlayerManager.gameManager.GetPlayerState(myPlayerManager.playerID).point = 0;
								isFinish = true;
							}

							takenCard.suitCard = myPlayerManager.gameManager.gameState.GetOpenCard().suitCard;
							takenCard.rankCard = myPlayerManager.gameManager.gameState.GetOpenCard().rankCard;

							// The card under the open top is read before TakeOpenCard, so the
							// client call can show it; when there is none, -1 is sent for its rank
							// and suit.
							var newCard = myPlayerManager.gameManager.gameState.GetNextOpenCard();

							myPlayerManager.gameManager.gameState.TakeOpenCard();
							myPlayerManager.gameManager.gameState.isTakeCard = true;
							myPlayerManager.gameManager.UpdateGameStateToServer();
							GameController.Instance.SetMatchLogs(myPlayerManager.gameManager.gameState.currentMatchToken,
						   MatchLogType.Get_Card_From_Opendeck.ToString(), myPlayerManager.playerID, "0", myPlayerManager.gameManager.gameState.currentDeal, true, JsonUtility.ToJson(takenCard));
							if (newCard == null)
							{
								myPlayerManager.TakeOpenCardClient(takenCard.rankCard,
													   (int)takenCard.suitCard, -1, -1,
													   myPlayerManager.playerID);
							}
							else
							{
								myPlayerManager.TakeOpenCardClient(takenCard.rankCard,
																   (int)takenCard.suitCard, newCard.rankCard,
																   (int)newCard.suitCard,
																   myPlayerManager.playerID);
							}

							isTurnCompleted = true;

							// Ends the run here; the discard happens on the next SetBotAction
							// call.
							yield break;
						}
					}

					// Closed pile path, taken when the open card was not better or may not be
					// picked. The same finish test uses the closed-card score point1.
					if (point1 <= 0 && pointFinal <= 0)
					{
						myPlayerManager.gameManager.GetPlayerState(myPlayerManager.playerID).point = 0;
						isFinish = true;
					}



					GameController.Instance.SetMatchLogs(myPlayerManager.gameManager.gameState.currentMatchToken,
					MatchLogType.Get_Card_From_Closedeck.ToString(), myPlayerManager.playerID, "0", myPlayerManager.gameManager.gameState.currentDeal, true
					, JsonUtility.ToJson(takenCard));

					takenCard.suitCard = myPlayerManager.gameManager.gameState.GetCloseCard().suitCard;
					takenCard.rankCard = myPlayerManager.gameManager.gameState.GetCloseCard().rankCard;

					myPlayerManager.TakeCloseCardClient(takenCard.rankCard,
													    (int)takenCard.suitCard,
													    myPlayerManager.playerID);

					myPlayerManager.gameManager.gameState.TakeCloseCard();
					var cardCount = myPlayerManager.gameManager.gameState.currentDeck.Count;

					myPlayerManager.gameManager.gameState.isTakeCard = true;
					myPlayerManager.gameManager.UpdateGameStateToServer();

					isTurnCompleted = true;


				}
			}
			else
			{
				PickandDropCloseCard();
			}
		}

		#endregion Card Actions


		#endregion Unity Methods

		#region Other Methods


		/// <summary>
		/// Builds debug text: the total card count over all seven slots, then each slot's cards as
		/// rank / suit, one block per slot. Every slot must be non-null.
		/// </summary>
		public string GetCardCountInGroup()
		{
			int totalcount = 0;
			string cardLog = "";
			foreach (var gr in group)
			{
				foreach (var card in gr.group)
				{
					cardLog += "\n" + card.rankCard.ToString() + "  /  " + card.suitCard.ToString() + "   :   ";
				}
				cardLog += "\n";
				totalcount += gr.group.Count;
			}
			return totalcount + "  :::  " + cardLog;
		}

		/// <summary>
		/// This method checks pure sequance in cards lopp of bot
		/// </summary>
		/// <returns>it will add pure sequance groups</returns>
		IEnumerator checkPureSequence()
		{
			// Scans group[0], ordered by suit then rank, for runs that RummyRules accepts as pure.
			// For each start index i it tries 3 cards, and while the run passes it tries one more,
			// so checkcount ends one past the longest passing length. A found run moves to slot
			// groupcount and the scan stays at the same i, because removal shifts the next cards
			// into place.
			CardData[] temp;
			bool check = true;
			int i = 0;
			int returncount2 = 0;

			while (check)
			{


				temp = new CardData[3];

				int count = 0;
				bool checktemp = true;
				int l = 0;
				int checkcount = 3;

				checktemp = true;
				l = 0;

				int[] cards = new int[14];

				int returncount1 = 0;

				// Rebuilds the candidate from i each time checkcount grows; l counts the cards
				// skipped inside the window.
				while (checktemp)
				{
					count = 0;

					temp = new CardData[checkcount];

					if ((i + checkcount <= group[0].group.Count))
					{
						bool tempcheck = true;

						while (tempcheck)
						{
							int delaytemp = 0;

							if (i + count + l < group[0].group.Count)
							{
								if (delaytemp == delayTime)
								{
									delaytemp = 0;
									yield return new WaitForEndOfFrame();
								}
								else
								{
									delaytemp++;
								}

								if (count == 0)
								{
									cards[count] = i + count + l;
									temp[count] = new CardData();

									temp[count].rankCard = group[0].group[i + count + l].rankCard;
									temp[count].suitCard = group[0].group[i + count + l].suitCard;
									count++;
								}
								else
								{
									// A card of the same rank as the one just taken is skipped (l
									// grows), so a duplicate such as a second 7 of the same suit
									// cannot break a run. cards[] keeps each taken card's true
									// index in group[0].
									if (temp[count - 1].rankCard == group[0].group[i + count + l].rankCard)
									{
										l++;
									}
									else
									{
										cards[count] = i + count + l;
										temp[count] = new CardData();
										temp[count].rankCard = group[0].group[i + count + l].rankCard;
										temp[count].suitCard = group[0].group[i + count + l].suitCard;
										count++;
									}
								}

								if (count == checkcount)
								{
									tempcheck = false;
								}
							}

							else
							{
								tempcheck = false;
							}
						}


						// Trims the candidate when group[0] ran out before checkcount cards were
						// collected.
						if (count != temp.Length)
						{
							CardData[] AA = new CardData[count];
							for (int k = 0; k < count; k++)
							{
								AA[k] = temp[k];
							}
							temp = AA;
						}


						// SortCardData hands RummyRules the candidate in ascending rank order
						// without touching group[0].
						if (rules.IsPureSequence(SortCardData(temp).ToList()))
						{
							l = 0;
							checkcount++;
						}
						else
						{
							temp = SortCardData(temp);
							string aa = "cardselect pure failed";
							for (int k = 0; k < temp.Length; k++)
							{
								aa = aa + "  --" + temp[k].suitCard.ToString() + "/" + temp[k].rankCard.ToString();
							}

							checktemp = false;
						}
					}
					else
					{
						checktemp = false;
					}

					// Counter-based frame yield: with delayTime 3, every fourth pass waits for the
					// end of the frame, so long scans spread over several frames.
					if (returncount1 == delayTime)
					{
						returncount1 = 0;
						yield return new WaitForEndOfFrame();
					}
					else
					{
						returncount1++;
					}
				}




				// A checkcount still at 3 means not even three cards passed; otherwise the passing
				// run has checkcount - 1 cards.
				if (checkcount != 3)
				{
					// Runs of six or more are split into two pure groups: the first three cards
					// and the next checkcount - 4. Example: checkcount 8 means a 7-card run,
					// stored as 3 + 4. Both groups are filled from cards[] before any removal,
					// because removing first would shift the stored indices.
					if (checkcount >= 7)
					{
						group[groupcount].cardCombination = CardsCombination.PURE_SEQUENCE;
						group[groupcount].point = 0;
						purecount++;

						group[groupcount].group.Clear();
						for (int j = 0; j < 3; j++)
						{
							group[groupcount].group.Add(group[0].group[cards[j]]);

						}
						groupcount++;

						group[groupcount].point = 0;
						group[groupcount].cardCombination = CardsCombination.PURE_SEQUENCE;
						group[groupcount].group.Clear();
						purecount++;

						for (int j = 3; j < checkcount - 1; j++)
						{
							group[groupcount].group.Add(group[0].group[cards[j]]);
						}

						for (int k = 0; k < group[groupcount].group.Count; k++)
						{
							group[0].group.Remove(group[groupcount].group[k]);
						}

						for (int k = 0; k < group[groupcount - 1].group.Count; k++)
						{
							group[0].group.Remove(group[groupcount - 1].group[k]);

						}
						group[groupcount].point = 0;
						groupcount++;
					}
					else
					{
						// Runs of three to five cards become one group of checkcount - 1 cards.
						group[groupcount].group.Clear();
						for (int j = 0; j < checkcount - 1; j++)
						{
							group[groupcount].group.Add(group[0].group[cards[j]]);

						}

						for (int k = 0; k < group[groupcount].group.Count; k++)
						{
							group[0].group.Remove(group[groupcount].group[k]);
						}

						group[groupcount].cardCombination = CardsCombination.PURE_SEQUENCE;
						group[groupcount].point = 0;
						groupcount++;
					}
				}
				else
				{
					i++;
				}

				// Stops when at most one card remains from i onward.
				if (i > group[0].group.Count - 2)
				{
					check = false;
				}


				if (returncount2 == delayTime)
				{
					returncount2 = 0;
					yield return new WaitForEndOfFrame();
				}
				else
				{
					returncount2++;
				}
			}
		}

		/// <summary>
		/// This method checks cards sequance of bot
		/// </summary>
		/// <returns>it will add sequance group of bot</returns>
		IEnumerator checkSequence()
		{
			// Looks for runs that need one joker. Slot 0 of each candidate is a placeholder
			// printed joker, and checkcount - 1 real cards follow it. i starts at
			// GetJockerCardCount() - 1 because the sequence sorts put jokers first and count
			// starts at 1. With two jokers, i is 1 and the first card read is index 1 + 1 + 0 = 2.
			CardData[] temp;
			bool check = true;
			int i = GetJockerCardCount() - 1;
			int returncount = 0;

			while (check)
			{


				int count = 0;
				bool checktemp = true;
				int l = 0;
				int checkcount = 3;

				checktemp = true;
				l = 0;
				int[] cards = new int[12];

				int returncount2 = 0;

				while (checktemp)
				{
					count = 0;

					temp = new CardData[checkcount];

					temp[count] = new CardData();
					cards[count] = 0;
					temp[count].rankCard = CardRank.JOKERS;
					temp[count].suitCard = CardSuit.Joker;
					count++;

					if ((i + checkcount <= group[0].group.Count))
					{
						bool tempcheck = true;
						int returncount1 = 0;

						while (tempcheck)
						{
							if (returncount1 == delayTime)
							{
								returncount1 = 0;
								yield return new WaitForEndOfFrame();
							}
							else
							{
								returncount1++;
							}

							if (i + count + l < group[0].group.Count)
							{
								// Jokers and wild-rank cards in group[0] are passed over; the
								// placeholder stands in for one of them.
								if (group[0].group[i + count + l].rankCard == CardRank.JOKERS || group[0].group[i + count + l].rankCard == myPlayerManager.gameManager.gameState.jockerCard.rankCard)
								{
									l++;
								}
								else
								{
									if (count == 0)
									{
										cards[count] = i + count + l;
										temp[count] = new CardData();

										temp[count].rankCard = group[0].group[i + count + l].rankCard;
										temp[count].suitCard = group[0].group[i + count + l].suitCard;
										count++;
									}
									else
									{
										if (temp[count - 1].rankCard == group[0].group[i + count + l].rankCard)
										{
											l++;
										}
										else
										{
											temp[count] = new CardData();
											cards[count] = i + count + l;
											temp[count].rankCard = group[0].group[i + count + l].rankCard;
											temp[count].suitCard = group[0].group[i + count + l].suitCard;
											count++;
										}
									}

									if (count == checkcount)
									{
										tempcheck = false;
									}
								}
							}

							else
							{
								tempcheck = false;
							}
						}


						if (count != temp.Length)
						{
							CardData[] AA = new CardData[count];
							for (int k = 0; k < count; k++)
							{
								AA[k] = temp[k];
							}
							temp = AA;
						}


						// A passing candidate grows by one card; the first failure ends the
						// window.
						if (rules.IsValidSequence(SortCardData(temp).ToList(), myPlayerManager.gameManager.gameState.jockerCard.rankCard))
						{
							l = 0;
							CardDetails temp1;
							temp1.CardList = temp;
							checkcount++;

						}
						else
						{
							CardDetails temp1;
							temp1.CardList = temp;
							checktemp = false;
						}
					}
					else
					{
						checktemp = false;
					}

					// Both loops end when jockerCardCount is 0.
					if (jockerCardCount == 0)
					{
						checktemp = false;
					}

					if (returncount2 == delayTime)
					{
						returncount2 = 0;
						yield return new WaitForEndOfFrame();
					}
					else
					{
						returncount2++;
					}

				}

				// The new group receives only the real cards, cards[1] to cards[checkcount - 2],
				// and keeps their nonzero point. That point lets SortCard's joker loop find the
				// group through GetMaxPointGroup, add a real joker and zero it.
				if (checkcount != 3)
				{
					group[groupcount].cardCombination = CardsCombination.SEQUENCE;
					sequeancecount++;
					for (int k = 1; k < checkcount - 1; k++)
					{
						group[groupcount].group.Add(group[0].group[cards[k]]);
					}
					for (int k = 0; k < group[groupcount].group.Count; k++)
					{
						group[0].group.Remove(group[groupcount].group[k]);
					}
					group[groupcount].point = GeneratePointForGroup(group[groupcount]);
					groupcount++;
				}
				else
				{
					i++;
				}

				if (i > group[0].group.Count - 2)
				{
					check = false;
				}

				if (jockerCardCount == 0)
				{
					check = false;
				}


				if (returncount == delayTime)
				{
					returncount = 0;
					yield return new WaitForEndOfFrame();
				}
				else
				{
					returncount++;

				}
			}

		}

		/// <summary>
		/// This method sorts bot's cards to create sequance
		/// </summary>
		/// <param name="cards">Card list to sort and make sequance</param>
		/// <returns></returns>
		public CardData[] SortCardData(CardData[] cards)
		{
			// Returns a new array sorted by ascending rank with an exchange sort, leaving the
			// argument's order as it was. Suits are ignored, and an ace (rank 1) sorts first.
			CardData[] temp = new CardData[cards.Length];
			string carddetail = "cardselect pure test";


			for (int i = 0; i < cards.Length; i++)
			{
				temp[i] = cards[i];
				carddetail = carddetail + "  --" + cards[i].suitCard.ToString() + "/" + cards[i].rankCard.ToString();
			}
			for (int i = 0; i < cards.Length - 1; i++)
			{
				for (int j = i; j < cards.Length; j++)
				{
					if (temp[i].rankCard > temp[j].rankCard)
					{
						CardData t = temp[i];
						temp[i] = temp[j];
						temp[j] = t;
					}
				}
			}
			return temp;
		}

		/// <summary>
		/// This method checks bot's cards set without joker
		/// </summary>
		/// <param name="rank">Rank value of card to check</param>
		/// <returns>It creates set group of bot's cards</returns>
		IEnumerator CheckSet(int rank)
		{
            // Collects loose cards of the given rank with distinct suits; the first card of each
            // suit is kept and later duplicates are passed over. Three or four such cards form a
            // SET in slot groupcount, scored with GeneratePointForGroup.
            int index = 0;
			int[] cards = new int[4] { -1, -1, -1, -1 };

			CardData[] tempcard = new CardData[4];

			List<int> index1 = new List<int>();
			List<int> index2 = new List<int>();
			if (index1.Count > 0)
			{
				for (int i = 0; i < index1.Count; i++)
				{
					group[0].group.Add(group[index1[i]].group[index2[i]]);
				}
			}


			for (int i = 0; i < group[0].group.Count; i++)
			{
				if (group[0].group[i].rankCard == rank)
				{
					if (index == 0)
					{
						cards[index] = i;
						tempcard[index] = new CardData();
						tempcard[index].rankCard = group[0].group[i].rankCard;
						tempcard[index].suitCard = group[0].group[i].suitCard;
						index++;
					}
					else
					{
                        int check = 0;
						for (int j = 0; j < index; j++)
						{
							if (tempcard[j].suitCard == group[0].group[i].suitCard)
							{
								check = 1;
							}
						}
						if (check == 0)
						{
							cards[index] = i;
							tempcard[index] = new CardData();
							tempcard[index].rankCard = group[0].group[i].rankCard;
							tempcard[index].suitCard = group[0].group[i].suitCard;
							index++;
						}
					}
				}
			}
			if (index >= 3)
			{
				group[groupcount].cardCombination = CardsCombination.SET;
				group[groupcount].group.Clear();
				setcount++;

				if (index1.Count != 0)
				{
					for (int j = 0; j < cards.Length; j++)
					{
						int newindex = cards[j] - (group[0].group.Count - index1.Count) - 1;
						if (newindex >= 0)
						{
							if (group[index1[newindex]].group.Count == 4)
							{
								group[index1[newindex]].group.RemoveAt(index2[newindex]);
							}
							else if (group[index1[newindex]].group.Count == 2)
							{
								group[index1[newindex]].group.RemoveAt(index2[newindex]);



								group[0].group.Add(group[index1[newindex]].group[0]);

								group[index1[newindex]] = new PlayerCardData();
							}
							else if (index2[newindex] == 1)
							{
								if (j >= 3)
								{
									group[0].group.RemoveAt(group[0].group.Count - 1);
									index--;
								}
								else
								{
									group[0].group.Add(group[index1[newindex]].group[0]);
									group[index1[newindex]].group.RemoveAt(0);
									group[index1[newindex]].group.RemoveAt(0);
								}
							}
							else if (index2[newindex] == 3)
							{
								if (j >= 3)
								{
									group[0].group.RemoveAt(group[0].group.Count - 1);
									index--;
								}
								else
								{
									group[0].group.Add(group[index1[newindex]].group[2]);
									group[index1[newindex]].group.RemoveAt(2);
									group[index1[newindex]].group.RemoveAt(2);
								}
							}
							else
							{
								group[index1[newindex]].group.RemoveAt(index2[newindex]);
							}

						}
					}

				}

				// Cards are copied in by the indices in cards[] before any are removed, because
				// each removal shifts later indices.
				for (int i = 0; i < index; i++)
				{
					group[groupcount].group.Add(group[0].group[cards[i]]);
				}

				for (int i = 0; i < index; i++)
				{
					group[0].group.Remove(group[groupcount].group[i]);
				}
				group[groupcount].point = GeneratePointForGroup(group[groupcount]);
				groupcount++;
			}
			else
			{
				for (int i = 0; i < index1.Count; i++)
				{
					group[0].group.RemoveAt(group[0].group.Count - 1);

				}
			}

			// Yields one frame for each rank checked.
			yield return new WaitForEndOfFrame();
		}

		/// <summary>
		/// This method checks bot's set cards with joker
		/// </summary>
		/// <param name="rank">Rank value of card to check</param>
		/// <returns>It creates set group of bot's cards</returns>
		IEnumerator CheckSetWithJocker(int rank)
		{
            // Like CheckSet, but it acts only when exactly two distinct suits of the rank are
            // loose. The pair becomes a SET with a nonzero point, which SortCard's joker loop can
            // complete through GetMaxPointGroup(0) once two sequences exist.
            int index = 0;
			int[] cards = new int[3];

			CardData[] tempcard = new CardData[3];

			
			for (int i = 0; i < group[0].group.Count; i++)
			{
				if (group[0].group[i].rankCard == rank)
				{
					if (index == 0)
					{
						cards[index] = i;
						tempcard[index] = new CardData();
						tempcard[index].rankCard = group[0].group[i].rankCard;
						tempcard[index].suitCard = group[0].group[i].suitCard;
						index++;
					}
					else
					{
                        int check = 0;
						for (int j = 0; j < index; j++)
						{
							if (tempcard[j].suitCard == group[0].group[i].suitCard)
							{
								check = 1;
							}
						}
						if (check == 0)
						{
							cards[index] = i;
							tempcard[index] = new CardData();
							tempcard[index].rankCard = group[0].group[i].rankCard;
							tempcard[index].suitCard = group[0].group[i].suitCard;
							index++;
						}
					}
				}
			}
			if (index == 2)
			{
				group[groupcount].cardCombination = CardsCombination.SET;
				group[groupcount].group.Clear();
				setcount++;

				group[groupcount].group.Clear();

				for (int i = 0; i < 2; i++)
				{
					group[groupcount].group.Add(group[0].group[cards[i]]);
				}

				for (int i = 0; i < 2; i++)
				{
					group[0].group.Remove(group[groupcount].group[i]);
				}
				group[groupcount].point = GeneratePointForGroup(group[groupcount]);
				groupcount++;
			}

			yield return new WaitForEndOfFrame();
		}

		/// <summary>
		/// This method generates cards point as per cards value of group
		/// </summary>
		/// <param name="groupcard">Card group for which points should be generate</param>
		/// <returns></returns>
		public int GeneratePointForGroup(PlayerCardData groupcard)
		{
			// Jokers and wild-rank cards score nothing, aces and ranks above 10 score 10, and any
			// other card scores its rank. The sum is written into groupcard.point and also
			// returned. Example: K, 7 and a wild card give 10 + 7 = 17.
			groupcard.point = 0;
			foreach (var t in groupcard.group)
			{
				if (t.rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard && t.rankCard != CardRank.JOKERS)
				{
					if ((t.rankCard == 1 || t.rankCard > 10))
					{
						groupcard.point = groupcard.point + 10;
					}
					else
					{
						groupcard.point = groupcard.point + t.rankCard;
					}
				}
			}

			return groupcard.point;
		}

		/// <summary>
		/// This method creates sequance with two same joker in different cards
		/// </summary>
		public void twoJockerSequance()
		{
			// Called when three or more jokers sit in group[0]. If group[0] holds only jokers,
			// three of them become a zero-point SEQUENCE.
			if (GetJockerCardCount() == group[0].group.Count)
			{
				if (GetJockerCardCount() >= 3)
				{
					sequeancecount++;
					group[groupcount].group.Add(group[0].group[0]);
					group[groupcount].group.Add(group[0].group[1]);
					group[groupcount].group.Add(group[0].group[2]);

					group[0].group.RemoveAt(0);
					group[0].group.RemoveAt(0);
					group[0].group.RemoveAt(0);

					group[groupcount].point = 0;
					group[groupcount].cardCombination = CardsCombination.SEQUENCE;
					groupcount++;
				}
				else
				{
					// With all loose cards jokers but fewer than three of them, two jokers from
					// the front of group[0] replace the first card of the highest-point SEQUENCE,
					// and that card returns to group[0]. Nothing changes when no SEQUENCE has a
					// positive point.
					int index = GetMaxPointGroup(1);
					if (index != 0)
					{
						group[0].group.Add(group[index].group[0]);
						group[index].group.RemoveAt(0);
						group[index].group.Add(group[0].group[0]);
						group[0].group.RemoveAt(0);
						group[index].group.Add(group[0].group[0]);
						group[0].group.RemoveAt(0);
						group[index].point = 0;
						group[index].cardCombination = CardsCombination.SEQUENCE;
					}
				}
			}
			else
			{
				// Otherwise the first two loose cards (jokers, after the sequence sorts) and the
				// highest non-joker form a zero-point SEQUENCE. The high card is removed first; it
				// sits after the jokers, so indices 0 and 1 stay unchanged.
				CardData temp = GetMaxCardData();
				sequeancecount++;
				group[groupcount].group.Add(group[0].group[0]);
				group[groupcount].group.Add(group[0].group[1]);
				group[groupcount].group.Add(temp);
				group[0].group.Remove(temp);

				group[0].group.RemoveAt(0);
				group[0].group.RemoveAt(0);
				group[groupcount].point = 0;
				group[groupcount].cardCombination = CardsCombination.SEQUENCE;
				groupcount++;
			}

		}

		/// <summary>
		/// This method gets any extra cards to make group in bot's cards
		/// </summary>
		/// <param name="rank">Rank value of card to check</param>
		public void GetExtraCardsFromGroup(int rank, out List<int> groupindex, out List<int> index)
		{
			// Finds cards of the given rank in other groups whose suit is absent from group[0].
			// From a four-card run it checks only the end cards; from longer runs it checks
			// positions 0, 4, 1 and 3, never jokers. Each group gives at most one card. End cards
			// are inserted at the front of both lists, inner ones appended, so groupindex and
			// index stay paired.
			groupindex = new List<int>();
			index = new List<int>();

			for (int i = 1; i < 7; i++)
			{
				if (group[i].group.Count > 3 && (group[i].cardCombination == CardsCombination.SEQUENCE || group[i].cardCombination == CardsCombination.PURE_SEQUENCE))
				{
					if (group[i].group.Count == 4)
					{
						if (group[i].group[0].rankCard != CardRank.JOKERS && group[i].group[0].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard)
						{
							if (group[i].group[0].rankCard == rank)
							{
								if (!group[0].group.Exists(x => x.suitCard == group[i].group[0].suitCard))
								{
									groupindex.Insert(0, i);
									index.Insert(0, 0);
									continue;
								}
							}
						}

						if (group[i].group[3].rankCard != CardRank.JOKERS && group[i].group[3].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard)
						{
							if (group[i].group[3].rankCard == rank)
							{
								if (!group[0].group.Exists(x => x.suitCard == group[i].group[3].suitCard))
								{
									groupindex.Insert(0, i);
									index.Insert(0, 3);
									continue;
								}
							}
						}
					}
					else
					{
						if (group[i].group[0].rankCard != CardRank.JOKERS && group[i].group[0].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard)
						{
							if (group[i].group[0].rankCard == rank)
							{
								if (!group[0].group.Exists(x => x.suitCard == group[i].group[0].suitCard))
								{
									groupindex.Insert(0, i);
									index.Insert(0, 0);
									continue;
								}
							}
						}

						if (group[i].group[4].rankCard != CardRank.JOKERS && group[i].group[4].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard)
						{
							if (group[i].group[4].rankCard == rank)
							{
								if (!group[0].group.Exists(x => x.suitCard == group[i].group[4].suitCard))
								{
									groupindex.Insert(0, i);
									index.Insert(0, 4);
									continue;
								}
							}
						}

						if (group[i].group[1].rankCard != CardRank.JOKERS && group[i].group[1].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard)
						{
							if (group[i].group[1].rankCard == rank)
							{
								if (!group[0].group.Exists(x => x.suitCard == group[i].group[1].suitCard))
								{
									groupindex.Add(i);
									index.Add(1);
									continue;
								}
							}
						}

						if (group[i].group[3].rankCard != CardRank.JOKERS && group[i].group[3].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard)
						{
							if (group[i].group[3].rankCard == rank)
							{
								if (!group[0].group.Exists(x => x.suitCard == group[i].group[3].suitCard))
								{
									groupindex.Add(i);
									index.Add(1);
									continue;
								}
							}
						}
					}
				}
				else
				{
					// Groups of three or fewer cards are searched only when exactly two sequences
					// exist, checking their first two cards.
					if (GetSequeanceCount() + GetPureCount() == 2)
					{
						if (group[i].group[0].rankCard == rank)
						{
							if (!group[0].group.Exists(x => x.suitCard == group[i].group[0].suitCard))
							{
								groupindex.Add(i);
								index.Add(0);
								continue;
							}
						}

						if (group[i].group[1].rankCard == rank)
						{
							if (!group[0].group.Exists(x => x.suitCard == group[i].group[1].suitCard))
							{
								groupindex.Add(i);
								index.Add(0);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Editor hook: runs RummyRules.IsValidSequence on cardList with the current joker rank
		/// from the component's context menu.
		/// </summary>
		[ContextMenu("check validate sequeance")]
		public void checkIsValideSequeance()
		{
			rules.IsValidSequence(cardList, myPlayerManager.gameManager.gameState.jockerCard.rankCard);
		}

		/// <summary>
		/// Editor hook: runs the grouping pass SortCard() again on the groups already built.
		/// </summary>
		[ContextMenu("check card validate")]
		public void TestCardArangements()
		{
			StartCoroutine(SortCard());
		}

		/// <summary>
		/// This method sorts the cardlist for bot as per game rule to create sequance, set etc.
		/// </summary>
		/// <returns></returns>
		IEnumerator SortCard()
		{
			// Same grouping pipeline as SortCard(CardData), but it works on the cards already in
			// group. It always tries sets, waits five seconds before choosing the discard, and
			// recomputes point and point1 at the end. group must first be filled by a
			// SortCard(CardData) call.
			setcount = sequeancecount = purecount = 0;


			groupcount = 1;
			SortGroupForPureSequeance2();
			yield return new WaitForEndOfFrame();


			//check for pure sequance
			yield return StartCoroutine(checkPureSequence());
			yield return new WaitForEndOfFrame();



			SortGroupForPureSequeance1();
			yield return new WaitForEndOfFrame();


			//check for pure sequance
			yield return StartCoroutine(checkPureSequence());
			yield return new WaitForEndOfFrame();


			GetPureUnusedJoker();

			bool isPureSequance;
			if (groupcount >= 2)
			{
				isPureSequance = true;
			}
			else
			{
				isPureSequance = false;
			}

			// A nonzero marker that lets the sequence scans run; it is recounted from group[0]
			// after them.
			jockerCardCount = 3;


			//check set
			if (groupcount >= 3)
			{
				for (int i = 1; i < 14; i++)
				{
					if (i != myPlayerManager.gameManager.gameState.jockerCard.rankCard && i != CardRank.JOKERS)
					{
						yield return StartCoroutine(CheckSet(i));
					}
				}
			}

			
			SortGroupForSequeance1();
			if (jockerCardCount != 0)
			{
				yield return StartCoroutine(checkSequence());
			}

			
			SortGroupForSequeance();
			if (jockerCardCount != 0)
			{
				yield return StartCoroutine(checkSequence());
			}
			SortGroupForSequeance();
			if (GetJockerCardCount() > 2 && GetSequeanceCount(true) + GetPureCount() == 1)
			{
				twoJockerSequance();
			}

			//check set
			for (int i = 1; i < 14; i++)
			{
				if (setcount >= 2)
				{
					break;
				}

				if (i != myPlayerManager.gameManager.gameState.jockerCard.rankCard && i != CardRank.JOKERS)
				{
					yield return StartCoroutine(CheckSet(i));
				}
			}


			if ((groupcount >= 3) && (jockerCardCount != 0) && isPureSequance)
			{
				for (int i = 1; i < 14; i++)
				{
					if (jockerCardCount == 0 || setcount >= 2)
					{
						break;
					}

					if (i != myPlayerManager.gameManager.gameState.jockerCard.rankCard && i != CardRank.JOKERS)
					{
						yield return StartCoroutine(CheckSetWithJocker(i));
					}
				}
			}

			
			jockerCardCount = GetJockerCardCount();
			purecount = GetPureCount();
			if (purecount >= 2)
			{
				UpdateSet();
			}
			if (jockerCardCount != 0 && purecount != 0)
			{
				while (jockerCardCount != 0)
				{
					sequeancecount = GetSequeanceCount();

					if (purecount + sequeancecount >= 2)
					{
						UpdateSet();
					}

					CardData temp;
					if (purecount + sequeancecount >= 2)
					{
						temp = group[0].group[GetJockerIndex()];
						int index = GetMaxPointGroup(0);
						if (index == 0) break;
						group[index].group.Add(temp);
						group[0].group.Remove(temp);
						group[index].point = 0;
					}
					else
					{
						temp = group[0].group[GetJockerIndex()];
						int index = GetMaxPointGroup(1);
						if (index == 0) break;
						group[index].group.Add(temp);
						group[index].point = 0;
						group[0].group.Remove(temp);
					}

					jockerCardCount--;
				}
			}



			if (purecount + sequeancecount >= 2)
			{
				UpdateSet();
			}


			// When every card is in a meld, one is pulled back so Selectdiscard has a loose card
			// to choose.
			if (group[0].group.Count == 0)
			{
				int pointtemp = 0, index = 0, bestIndex = 0;

				for (int k = 1; k < 7; k++)
				{
					if (group[k].group.Count >= 4)
					{
						bestIndex = k;
					}
					if (group[k].point > pointtemp)
					{
						pointtemp = group[k].point;
						index = k;
					}
				}

				if (index != 0)
				{
					for (int i = 0; i < group[index].group.Count; i++)
					{
						group[0].group.Add(group[index].group[i]);
					}
					group[index].group.Clear();
					group[index].point = 0;
				}
				else
				{
					if (group[bestIndex].cardCombination == CardsCombination.PURE_SEQUENCE || group[bestIndex].cardCombination == CardsCombination.SEQUENCE)
					{
						for (int x = 0; x < group[bestIndex].group.Count - 1; x++)
						{
							for (int y = x; y < group[bestIndex].group.Count; y++)
							{
								if (group[bestIndex].group[x].rankCard > group[bestIndex].group[y].rankCard)
								{
									CardData temp = group[bestIndex].group[x];
									group[bestIndex].group[x] = group[bestIndex].group[y];
									group[bestIndex].group[y] = temp;
								}
							}
						}
						if (group[bestIndex].group[0].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard && group[bestIndex].group[0].rankCard != CardRank.JOKERS)
						{
							group[0].group.Add(group[bestIndex].group[0]);
							group[bestIndex].group.RemoveAt(0);
						}
						else
						{
							group[0].group.Add(group[bestIndex].group[group[bestIndex].group.Count - 1]);
							group[bestIndex].group.RemoveAt(group[bestIndex].group.Count - 1);
						}
					}
					else
					{
						group[0].group.Add(group[bestIndex].group[0]);
						group[bestIndex].group.RemoveAt(0);
					}
				}
			}


			group[0].point = GeneratePointForGroup(group[0]);


			SortGroupForPureSequeance2();




			if (GetJockerCardCount() > 2 && GetPureCount() != 0)
			{
				twoJockerSequance();
			}

            yield return new WaitForSeconds(5);


            myPlayerManager.gameManager.discardbot = Selectdiscard();

			group[0].point = GeneratePointForGroup(group[0]);

			// Both calls read the same groups, so point and point1 come out equal here.
			GetPoint(0, GetSequeanceCount() + GetPureCount());
			GetPoint(1, GetSequeanceCount() + GetPureCount());

			yield return new WaitForEndOfFrame();
		}


		/// <summary>
		/// This method sorts the cardlist for bot as per game rule to create sequance, set etc.
		/// </summary>
		/// <param name="mycard">take card of bot as well to generate its extra cards and make sequance set</param>
		/// <returns>Control will return to calling object after data sorting to create group</returns>
		IEnumerator SortCard(CardData mycard)
		{
			string carddetails = "check data";
			// Starts fresh with seven new empty slots, which drops the groups of the previous
			// evaluation. BotActivities keeps those in tempgroup when it needs them.
			group = new PlayerCardData[7];

			setcount = sequeancecount = purecount = 0;
			for (int k = 0; k < 7; k++)
			{
				group[k] = new PlayerCardData();
			}


			// group[0] gets the first cardCount cards of the player's hand plus mycard. Wild-rank
			// cards get isClose true and cardIndex 1, and the rest are cleared, directly on the
			// player's own card array.
			for (int j = 0; j < SingletonMonoBehaviour<GameController>.Instance.cardCount; j++)
			{
				if (myPlayerManager.GetPlayerState().currentCards[j].rankCard == myPlayerManager.gameManager.gameState.jockerCard.rankCard)
				{
					myPlayerManager.GetPlayerState().currentCards[j].isClose = true;
					myPlayerManager.GetPlayerState().currentCards[j].cardIndex = 1;
				}
				else
				{
					myPlayerManager.GetPlayerState().currentCards[j].isClose = false;
					myPlayerManager.GetPlayerState().currentCards[j].cardIndex = 0;
				}

				group[0].group.Add(myPlayerManager.GetPlayerState().currentCards[j]);

				carddetails = carddetails + "--" + ((int)myPlayerManager.GetPlayerState().currentCards[j].suitCard).ToString()
					+ "/" + myPlayerManager.GetPlayerState().currentCards[j].rankCard.ToString() + "--";
			}

			// The extra card is flagged the same way; it is added only to group[0], not to the
			// player's hand.
			if (mycard.rankCard == myPlayerManager.gameManager.gameState.jockerCard.rankCard)
			{
				mycard.isClose = true;
			}
			else
			{
				mycard.isClose = false;
			}
			group[0].group.Add(mycard);




			groupcount = 1;
			// Pure runs are searched twice under two orderings of group[0]; the second pass works
			// on the cards the first left loose.
			SortGroupForPureSequeance2();
			yield return new WaitForEndOfFrame();


			//check for pure sequance
			yield return StartCoroutine(checkPureSequence());
			yield return new WaitForEndOfFrame();



			SortGroupForPureSequeance1();
			yield return new WaitForEndOfFrame();

			//check for pure sequance
			yield return StartCoroutine(checkPureSequence());
			yield return new WaitForEndOfFrame();

			// Frees spare wild cards from long pure runs before the joker steps below.
			GetPureUnusedJoker();

			bool isPureSequance;
			// groupcount of at least 2 means a pure group was built; the joker-set step below
			// requires that.
			if (groupcount >= 2)
			{
				isPureSequance = true;
			}
			else
			{
				isPureSequance = false;
			}

			jockerCardCount = 3;


			// Plain sets are formed only when gameManager.isBotWin is set or no real players are
			// active, and only after two pure groups exist (groupcount 3).
			if (myPlayerManager.gameManager.isBotWin || myPlayerManager.gameManager.GetActiveRealPlayerCount() == 0)
			{
				
				//check set
				if (groupcount >= 3)
				{
					for (int i = 1; i < 14; i++)
					{
						if (i != myPlayerManager.gameManager.gameState.jockerCard.rankCard && i != CardRank.JOKERS)
						{
							yield return StartCoroutine(CheckSet(i));
						}
					}
				}
			}

			// Joker sequences use orderings that move jokers to the front of group[0], as
			// checkSequence and twoJockerSequance expect.
			SortGroupForSequeance1();
			if (jockerCardCount != 0)
			{
				yield return StartCoroutine(checkSequence());
			}


			SortGroupForSequeance();
			if (jockerCardCount != 0)
			{
				yield return StartCoroutine(checkSequence());
			}
			SortGroupForSequeance();
			// With three or more jokers and exactly one sequence of any kind, the jokers
			// themselves form another one.
			if (GetJockerCardCount() > 2 && GetSequeanceCount(true) + GetPureCount() == 1)
			{
				twoJockerSequance();
			}

			//check set
			if (myPlayerManager.gameManager.isBotWin || myPlayerManager.gameManager.GetActiveRealPlayerCount() == 0)
			{
				// Further sets stop at two. Joker pairs are tried only when a pure group existed
				// before the set steps.
				for (int i = 1; i < 14; i++)
				{
					if (setcount >= 2)
					{
						break;
					}

					if (i != myPlayerManager.gameManager.gameState.jockerCard.rankCard && i != CardRank.JOKERS)
					{
						yield return StartCoroutine(CheckSet(i));
					}
				}


				if ((groupcount >= 3) && (jockerCardCount != 0) && isPureSequance)
				{
					for (int i = 1; i < 14; i++)
					{
						if (jockerCardCount == 0 || setcount >= 2)
						{
							break;
						}

						if (i != myPlayerManager.gameManager.gameState.jockerCard.rankCard && i != CardRank.JOKERS)
						{
							yield return StartCoroutine(CheckSetWithJocker(i));
						}
					}
				}

			}
			
			// Joker placement: while loose jokers remain and a pure sequence exists, each joker
			// goes to the group with the highest positive point. With two or more sequences, sets
			// are zeroed first, and sets or sequences may receive it; with fewer, only sequences
			// may. The receiver's point becomes 0, so it is not picked again, and the loop ends
			// early when no group qualifies.
			jockerCardCount = GetJockerCardCount();
			purecount = GetPureCount();
			if (purecount >= 2)
			{
				UpdateSet();
			}
			if (jockerCardCount != 0 && purecount != 0)
			{
				while (jockerCardCount != 0)
				{
					sequeancecount = GetSequeanceCount();

					if (purecount + sequeancecount >= 2)
					{
						UpdateSet();
					}

					CardData temp;
					if (purecount + sequeancecount >= 2)
					{
						temp = group[0].group[GetJockerIndex()];
						int index = GetMaxPointGroup(0);
						if (index == 0) break;
						group[index].group.Add(temp);
						group[0].group.Remove(temp);
						group[index].point = 0;
					}
					else
					{
						temp = group[0].group[GetJockerIndex()];
						int index = GetMaxPointGroup(1);
						if (index == 0) break;
						group[index].group.Add(temp);
						group[index].point = 0;
						group[0].group.Remove(temp);
					}

					jockerCardCount--;
				}
			}



			// Final set zeroing once two sequences are counted. sequeancecount is the value from
			// the loop, or from the scans when the loop did not run.
			if (purecount + sequeancecount >= 2)
			{
				UpdateSet();
			}


			// A whole group with a positive point returns to group[0] if one exists. Otherwise a
			// card comes from the last group with four or more cards: for a sequence, its lowest
			// rank, or its highest when the lowest is a joker; for any other kind, its first card.
			if (group[0].group.Count == 0)
			{
				int pointtemp = 0, index = 0, bestIndex = 0;

				for (int k = 1; k < 7; k++)
				{
					if (group[k].group.Count >= 4)
					{
						bestIndex = k;
					}
					if (group[k].point > pointtemp)
					{
						pointtemp = group[k].point;
						index = k;
					}
				}

				if (index != 0)
				{
					for (int i = 0; i < group[index].group.Count; i++)
					{
						group[0].group.Add(group[index].group[i]);
					}
					group[index].group.Clear();
					group[index].point = 0;
				}
				else
				{
					if (group[bestIndex].cardCombination == CardsCombination.PURE_SEQUENCE || group[bestIndex].cardCombination == CardsCombination.SEQUENCE)
					{
						for (int x = 0; x < group[bestIndex].group.Count - 1; x++)
						{
							for (int y = x; y < group[bestIndex].group.Count; y++)
							{
								if (group[bestIndex].group[x].rankCard > group[bestIndex].group[y].rankCard)
								{
									CardData temp = group[bestIndex].group[x];
									group[bestIndex].group[x] = group[bestIndex].group[y];
									group[bestIndex].group[y] = temp;
								}
							}
						}
						if (group[bestIndex].group[0].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard && group[bestIndex].group[0].rankCard != CardRank.JOKERS)
						{
							group[0].group.Add(group[bestIndex].group[0]);
							group[bestIndex].group.RemoveAt(0);
						}
						else
						{
							group[0].group.Add(group[bestIndex].group[group[bestIndex].group.Count - 1]);
							group[bestIndex].group.RemoveAt(group[bestIndex].group.Count - 1);
						}
					}
					else
					{
						group[0].group.Add(group[bestIndex].group[0]);
						group[bestIndex].group.RemoveAt(0);
					}
				}
			}


			group[0].point = GeneratePointForGroup(group[0]);


			// Reorders group[0] by suit and rank before the final joker check and the discard
			// choice.
			SortGroupForPureSequeance2();




			if (GetJockerCardCount() > 2 && GetPureCount() != 0)
			{
				twoJockerSequance();
			}




			// The discard is published through gameManager.discardbot, which BotActivities reads
			// after this coroutine ends.
			myPlayerManager.gameManager.discardbot = Selectdiscard();

			group[0].point = GeneratePointForGroup(group[0]);


			yield return new WaitForEndOfFrame();
		}

		/// <summary>
		/// This method gets maximum point group for current cards of bot
		/// </summary>
		/// <param name="control">sets cards combination type for group and returns it</param>
		/// <returns>It returns selected group index</returns>
		public int GetMaxPointGroup(int control)
		{
			// Searches slots 1 to 6 for the highest positive point. control 0 accepts SET or
			// SEQUENCE, 2 only SET, and any other value only SEQUENCE. Ties keep the earliest
			// slot, and 0 means nothing qualified. Example: SEQUENCE points 0, 12, 12, 5 in slots
			// 1 to 4 with control 1 give 2.
			int index = 0;
			int point = 0;

			if (control == 0)
			{
				for (int i = 1; i < 7; i++)
				{
					if (group[i].point > point)
					{
						if (group[i].cardCombination == CardsCombination.SET || group[i].cardCombination == CardsCombination.SEQUENCE)
						{
							index = i;
							point = group[i].point;
						}
					}
				}

			}
			else if (control == 2)
			{
				for (int i = 1; i < 7; i++)
				{
					if (group[i].point > point && group[i].cardCombination == CardsCombination.SET)
					{
						index = i;
						point = group[i].point;

					}
				}
			}
			else
			{
				for (int i = 1; i < 7; i++)
				{
					if (group[i].point > point && group[i].cardCombination == CardsCombination.SEQUENCE)
					{
						index = i;
						point = group[i].point;
					}
				}
			}
			return index;
		}

		/// <summary>
		/// This method searching index of joker cards in bot's cards list and send it to calling method
		/// </summary>
		/// <returns>It returns integer value representing index of first joker card in group</returns>
		public int GetJockerIndex()
		{
			// Returns the index of the first joker or wild-rank card in group[0], or 0 when there
			// is none, so callers check the joker count first.
			int index = 0;
			for (int i = 0; i < group[0].group.Count; i++)
			{
				if (group[0].group[i].rankCard == myPlayerManager.gameManager.gameState.jockerCard.rankCard || group[0].group[i].rankCard == CardRank.JOKERS)
				{
					return i;
				}
			}
			return index;
		}

		/// <summary>
		/// This method gets maximum count index of group of bot's cards and returns it to the called
		/// </summary>
		/// <returns></returns>
		public int GetMaxCardIndex()
		{
			// Returns the first slot from 1 to 6 that holds more than three cards, else the slot
			// with the most cards (earliest on ties), or 0 when all are empty.
			int in1 = 0;
			int cardcount = 0;
			for (int i = 1; i < 7; i++)
			{
				if (group[i].group.Count > cardcount)
				{
					in1 = i;
					cardcount = group[i].group.Count;

					if (cardcount > 3)
					{
						return in1;
					}
				}
			}
			return in1;
		}


		public int GetMinCardIndex()
		{
			// Finds the smallest slot among 1 to 6, earliest on ties. Starting at 15 lets any real
			// size win, and an empty slot wins with 0.
			int in1 = 0;
			int cardcount = 15;

			for (int i = 1; i < 7; i++)
			{
				if (group[i].group.Count < cardcount)
				{
					in1 = i;
					cardcount = group[i].group.Count;
				}
			}

			return in1;
		}

		/// <summary>
		/// This method selects card for discarding
		/// </summary>
		/// <returns>returns card after tested</returns>
		public CardData Selectdiscard()
		{
			// When group[0] is empty or holds only jokers, the discard must come from a meld:
			// first the highest-point SET is tried, then any SET or SEQUENCE.
			if (group[0].group.Count == 0 || group[0].group.Count == GetJockerCardCount())
			{
				int index = GetMaxPointGroup(2);
				// An index of 0 means no match, and group[0].point is read instead.
				if (group[index].point == 0)
				{
					index = GetMaxPointGroup(0);
				}
				if (group[index].point == 0)
				{
					// If both searches found only zero points, a loose joker is discarded. With no
					// loose card, an end card leaves the largest group when it holds more than
					// three cards, or the first card leaves a group of fewer than three.
					if (group[0].group.Count != 0)
					{
						return group[0].group[0];
					}

					int maxIndex = GetMaxCardIndex();
					if (group[maxIndex].group.Count > 3)
					{
						if (group[maxIndex].group[0].rankCard != CardRank.JOKERS && group[maxIndex].group[0].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard)
						{
							group[0].group.Add(group[maxIndex].group[0]);
							group[maxIndex].group.RemoveAt(0);
							return group[0].group[group[0].group.Count - 1];
						}
						else
						{
							group[0].group.Add(group[maxIndex].group[group[maxIndex].group.Count - 1]);
							group[maxIndex].group.RemoveAt(group[maxIndex].group.Count - 1);
							return group[0].group[group[0].group.Count - 1];
						}
					}
					else
					{
						int minIndex = GetMinCardIndex();
						if (group[minIndex].group.Count < 3)
						{
							group[0].group.Add(group[minIndex].group[0]);
							group[minIndex].group.RemoveAt(0);
							group[minIndex].cardCombination = CardsCombination.NONE;
							group[minIndex].point = GeneratePointForGroup(group[minIndex]);
							return group[0].group[group[0].group.Count - 1];
						}
					}
				}
				else
				{
					// A group with a positive point is broken up: all its cards move to group[0],
					// and the discard is chosen among them below.
					if (index != 0)
					{
						for (int i = group[index].group.Count, k = 0; k < i; k++)
						{
							group[0].group.Add(group[index].group[0]);
							group[index].group.RemoveAt(0);
						}
					}
					group[index].point = 0;
				}
			}


			// Picks among loose non-jokers. The start value is the last non-joker in group[0];
			// then, scanning from the front, a card replaces the pick when its rank is higher or
			// it is an ace. If every loose card is a joker, the first one stays selected.
			CardData maxCard = group[0].group[0];
			for (int i = 0; i < group[0].group.Count; i++)
			{
				if (group[0].group[i].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard && group[0].group[i].rankCard != CardRank.JOKERS)
				{
					maxCard = group[0].group[i];
				}
			}

			for (int i = 0; i < group[0].group.Count; i++)
			{
				if (group[0].group[i].rankCard > maxCard.rankCard || group[0].group[i].rankCard == 1)
				{
					if (group[0].group[i].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard && group[0].group[i].rankCard != CardRank.JOKERS)
					{
						maxCard = group[0].group[i];
					}
				}
			}


			string carddetails = "bot play details " + group[0].group.Count.ToString() + " discard card ";
			if ((int)maxCard.suitCard == 0)
			{
				carddetails = "bot play details " + group[0].group.Count.ToString() + " emety discard card ";
			}
			for (int k = 0; k < group[0].group.Count; k++)
			{
				carddetails = carddetails + "  " + group[0].group[k].suitCard.ToString() + " / " + group[0].group[k].rankCard.ToString();
			}


			return maxCard;
		}

		/// <summary>
		/// Sorts cards for pure sequance for bot
		/// </summary>
		public void SortGroupForPureSequeance2()
		{
			// Exchange sort of group[0] by descending suit value, then descending rank within a
			// suit, so same-suit cards sit together in rank order for checkPureSequence. Example:
			// with suit values 2 and 1, the cards 9/1, 10/2 and 3/2 become 10/2, 3/2, 9/1.
			for (int i = 0; i < group[0].group.Count - 1; i++)
			{
				for (int j = i + 1; j < group[0].group.Count; j++)
				{
					if ((int)group[0].group[i].suitCard < (int)group[0].group[j].suitCard)
					{
						CardData tem = group[0].group[i];
						CardData tem1 = group[0].group[j];
						group[0].group[i] = tem1;
						group[0].group[j] = tem;
					}
					else if (group[0].group[i].suitCard == group[0].group[j].suitCard)
					{
						if (group[0].group[i].rankCard < group[0].group[j].rankCard || (group[0].group[i].rankCard > group[0].group[j].rankCard && group[0].group[i].rankCard == 1))
						{
							CardData tem = group[0].group[i];
							CardData tem1 = group[0].group[j];
							group[0].group[i] = tem1;
							group[0].group[j] = tem;
						}
					}
				}
			}
		}

		/// <summary>
		/// sorts cards for pure sequance
		/// </summary>
		public void SortGroupForPureSequeance1()
		{
			// Uses the same ordering as SortGroupForPureSequeance2 but without its extra rank-1
			// swap clause. SortCard runs both, so the second pure scan sees the leftover cards in
			// this order.
			for (int i = 0; i < group[0].group.Count - 1; i++)
			{
				for (int j = i + 1; j < group[0].group.Count; j++)
				{
					if ((int)group[0].group[i].suitCard < (int)group[0].group[j].suitCard)
					{
						CardData tem = group[0].group[i];
						CardData tem1 = group[0].group[j];
						group[0].group[i] = tem1;
						group[0].group[j] = tem;
					}
					else if (group[0].group[i].suitCard == group[0].group[j].suitCard)
					{
						if (group[0].group[i].rankCard < group[0].group[j].rankCard)
						{
							CardData tem = group[0].group[i];
							CardData tem1 = group[0].group[j];
							group[0].group[i] = tem1;
							group[0].group[j] = tem;
						}
					}
				}
			}
		}

		/// <summary>
		/// sorts cards for sequance
		/// </summary>
		public void SortGroupForSequeance()
		{
			// Swaps whenever the card at j is a joker or wild-rank card, which pulls jokers to the
			// front of group[0]; other pairs follow the suit-then-descending-rank order.
			// checkSequence, GetMaxCardData and twoJockerSequance rely on jokers coming first.
			for (int i = 0; i < group[0].group.Count - 1; i++)
			{
				for (int j = i + 1; j < group[0].group.Count; j++)
				{
					if ((group[0].group[i].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard || group[0].group[i].rankCard != CardRank.JOKERS) && (int)group[0].group[i].suitCard < (int)group[0].group[j].suitCard || (group[0].group[j].rankCard == myPlayerManager.gameManager.gameState.jockerCard.rankCard || group[0].group[j].rankCard == CardRank.JOKERS))
					{
						CardData tem = group[0].group[i];
						CardData tem1 = group[0].group[j];
						group[0].group[i] = tem1;
						group[0].group[j] = tem;
					}
					else if ((group[0].group[i].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard || group[0].group[i].rankCard != CardRank.JOKERS))
					{
						if (group[0].group[i].suitCard == group[0].group[j].suitCard)
						{
							if (group[0].group[i].rankCard < group[0].group[j].rankCard || (group[0].group[i].rankCard > group[0].group[j].rankCard && group[0].group[i].rankCard == 1))
							{
								CardData tem = group[0].group[i];
								CardData tem1 = group[0].group[j];
								group[0].group[i] = tem1;
								group[0].group[j] = tem;
							}
						}
					}

				}
			}
		}

		/// <summary>
		/// This method sorts cards for sequance
		/// </summary>
		public void SortGroupForSequeance1()
		{
			// The same joker-first ordering as SortGroupForSequeance, but within a suit ranks are
			// simply descending, without the rank-1 clause.
			for (int i = 0; i < group[0].group.Count - 1; i++)
			{
				for (int j = i + 1; j < group[0].group.Count; j++)
				{
					if ((group[0].group[i].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard || group[0].group[i].rankCard != CardRank.JOKERS) && (int)group[0].group[i].suitCard < (int)group[0].group[j].suitCard || (group[0].group[j].rankCard == myPlayerManager.gameManager.gameState.jockerCard.rankCard || group[0].group[j].rankCard == CardRank.JOKERS))
					{
						CardData tem = group[0].group[i];
						CardData tem1 = group[0].group[j];
						group[0].group[i] = tem1;
						group[0].group[j] = tem;
					}
					else if ((group[0].group[i].rankCard != myPlayerManager.gameManager.gameState.jockerCard.rankCard || group[0].group[i].rankCard != CardRank.JOKERS))
					{
						if (group[0].group[i].suitCard == group[0].group[j].suitCard)
						{
							if (group[0].group[i].rankCard < group[0].group[j].rankCard)
							{
								CardData tem = group[0].group[i];
								CardData tem1 = group[0].group[j];
								group[0].group[i] = tem1;
								group[0].group[j] = tem;
							}
						}
					}

				}
			}
		}

		#endregion Other Methods

		#endregion C# Methods
	}
}
