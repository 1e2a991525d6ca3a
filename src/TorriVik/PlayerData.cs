using System;

namespace TorriVik
{
    /// <summary>
    /// A seat's player as the table knows it: identity, picture and balances. money is the
    /// balance of the currency the table is played in (gold for cash tables, silver otherwise).
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        public string playerID;
        public string playerName;
        public string profilePicURL;
        public int avatarIndex;
        public bool isBot;
        public double gold;
        public double silver;
        public double money;
    }
}
