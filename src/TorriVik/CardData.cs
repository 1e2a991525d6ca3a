using System;
using UnityEngine;

namespace TorriVik
{
    /// <summary>
    /// One playing card. rankCard 0 is a face-down or empty card, 1 is the ace, 11-13 are J, Q
    /// and K, and 14 is the printed joker, whose suit is Joker.
    /// </summary>
    [System.Serializable]
    public class CardData
    {
        public CardSuit suitCard;
        public int rankCard;
        /// <summary>
        /// The player who discarded this card onto the open pile; empty when it belongs to none.
        /// </summary>
        public string playerid = "";
        public bool isClose;
        public int cardIndex;

        public CardData()
        {
        }

        public CardData(int suit, int rank, bool isClose = false)
        {
            suitCard = (CardSuit)suit;
            rankCard = rank;
            this.isClose = isClose;
        }

        public CardData(int suit, int rank, bool isClose, int cardIndex) : this(suit, rank, isClose)
        {
            this.cardIndex = cardIndex;
        }

        /// <summary>
        /// True for a printed joker only.
        /// </summary>
        public bool IsJokerCard()
        {
            return suitCard == CardSuit.Joker || rankCard == CardRank.JOKERS;
        }

        /// <summary>
        /// Also true for a card of the cut joker's rank. When the cut joker is itself a printed
        /// joker (rank 14), the aces are the jokers, as CardDesign.ShowCutJoker marks them. A rank
        /// of 0 or less means no cut joker, so only printed jokers count.
        /// </summary>
        public bool IsJokerCard(int jokerRank)
        {
            if (IsJokerCard())
                return true;
            if (jokerRank <= 0 || rankCard == 0)
                return false;
            return rankCard == jokerRank || (rankCard == 1 && jokerRank == 14);
        }
    }

    [System.Serializable]
    public struct DeckInfo
    {
        public CardData[] DeckData;
    }

    [System.Serializable]
    public struct FacebookDetailsRequest
    {
        public string accessToken;
        public string profileUserId;
        public string profileName;
        public string profileFirstName;
        public string profilePicUrl;
    }

    [System.Serializable]
    public struct GameData
    {
        public string gameAmountTxt;
        public string gameAmountVal;
        public string gameModeTxt;
        public string gameModeVal;
        public string gameWinTxt;
        public string gameWinVal;
        public string gameRoundTxt;
        public string gameRoundVal;
    }

    public struct PlayFabControllerError
    {
        public int errorCode;
        public string errorMessage;
    }

	[System.Serializable]
	public struct GroupCardData
	{
		public int groupId;
		/// <summary>
		/// Holds the validation result for cardDataArray as a group.
		/// </summary>
		public CardsCombination cardsCombination;
		public CardData[] cardDataArray;
	}

    [System.Serializable]
    public struct RewardsModel
    {
        public string Name;
        public int Day;
        public int Rewards;
        /// <summary>
        /// Left unset, this is 0, which is UNCLAIMED_AVAILABLE, not CLAIMED.
        /// </summary>
        public DailyRewardState State;
    }
}
