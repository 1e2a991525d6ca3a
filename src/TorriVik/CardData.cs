using System;
using UnityEngine;

namespace TorriVik
{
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
