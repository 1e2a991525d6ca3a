/*
 * Serializable data holders for game state: a wrapper array of game modes, and the current game's
 * player count, type, cash type, mode and tables. It also holds a winner's details and a
 * per-player match log entry.
 */
using UnityEngine;

namespace TorriVik.JalmeLin
{
    [System.Serializable]
    public class GameModelModelCollection
    {
        public GameModeModel[] Data;
    }

    [System.Serializable]
    public class RummyGameData
    {
        public int CurrentGamePlayerCount;
        public GameType CurrentGameType;
        public CashType CurrentAmountType;

        public GameMode CurrentGameMode;

        public int poolPoint;

        [SerializeField]
        GameTable _GameTable;

        [SerializeField]
        public GameTableModel _GameModeModel;


        public GameTable CurrentGameTable;
    }
    
    [System.Serializable]
    
    public class winnerDetails {
        public string playerName;
        public string playerId;
        public double winAmount;
    }

    internal class MatchLog {
        public string playerId, amount,details;
        public bool isBot;
        /// <summary>
        /// fullLog is stored in details and hasBot in isBot. The amount is kept as a string, not a
        /// number.
        /// </summary>
        public MatchLog(string playerId,string amount, string fullLog,bool hasBot) {
            this.playerId = playerId;
            this.amount = amount;
            this.details = fullLog;
            this.isBot= hasBot;
        }
    }
}
