/*
 * Describes one networked room: its name, lobby, flags, player limit and game mode, plus a cached
 * GameState. SetGameState stores that state and flattens its active and waiting players into a
 * serializable list. GenerateMiniGameData later reads the same stored state to build a JSON
 * summary. GetPlayerCount also depends on that state, so the room reports zero players until a
 * state is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace TorriVik.JalmeLin
{
    [System.Serializable]
    public class MirrorRoomInfo
    {
        public string roomName;
        public string lobbyName;
        public bool isClosed;
        public bool isRoomFull;
        public bool isVisible = true;
		public List<MirrorPlayer> players = new List<MirrorPlayer>();
        public int maxPlayerCount = 5;
        public int currentState;
        public GameMode gameType;
		public Mirror.NetworkIdentity gameManagerID;

		/// <summary>
		/// Rebuilt on every SetGameState call, with active players first, then waiting ones.
		/// </summary>
		public List<MirrorPlayerStateData> playerstate = new List<MirrorPlayerStateData>();

		/// <summary>
		/// Counts from the stored GameState, not from the players list. With 3 active and 2 waiting
		/// players it returns 5, and it returns 0 before any state is set.
		/// </summary>
		public int GetPlayerCount()
        {
            int count = 0;
            if (gameState != null)
            {
                count = gameState.players.Count + gameState.waitingPlayers.Count;
            }
            return count;
        }

        private GameState gameState;
        public GameState GetGameState() {
            return gameState;
        }
        /// <summary>
        /// The state must not be null, since its currentState and player lists are read at once.
        /// </summary>
        public void SetGameState(GameState state) {
            gameState = state;
            currentState = gameState.currentState;

			// Clearing first stops entries from an earlier state from piling up alongside the new
			// ones.
			playerstate.Clear();

			//	active players
			foreach ( PlayerState ps in gameState.players ) {

				MirrorPlayerStateData newdata = new MirrorPlayerStateData ();
					newdata.currentstate = ps.currentState;
					newdata.playerId = ps.playerData.playerID;
				newdata.playerName = ps.playerData.playerName;
				playerstate.Add ( newdata );
			}

			//	waiting players
			foreach ( PlayerState ps in gameState.waitingPlayers ) {

				MirrorPlayerStateData newdata = new MirrorPlayerStateData ();
				newdata.currentstate = ps.currentState;
				newdata.playerId = ps.playerData.playerID;
				newdata.playerName = ps.playerData.playerName;
				playerstate.Add ( newdata );
			}
        }

        /// <summary>
        /// Needs SetGameState to have run first, because gameState is read without a null check.
        /// Waiting players follow active ones in the output list.
        /// </summary>
        public string GenerateMiniGameData() {
            MirrorRoomGameData mrgd = new MirrorRoomGameData();
            mrgd.roomName = roomName;
            mrgd.lobbyName = lobbyName;
            mrgd.isClosed = isClosed;
            mrgd.isRoomFull = isRoomFull;
            mrgd.isVisible = isVisible;
            mrgd.gameType = gameType;
            mrgd.maxPlayer = maxPlayerCount;
            mrgd.CurrentState = gameState.currentState;
            //active players
            foreach ( PlayerState ps in gameState.players ) {
                MirrorRoomPlayerData prmd = new MirrorRoomPlayerData();
                prmd.CurrentState = ps.currentState;
                prmd.playerId = ps.playerData.playerID;
                prmd.playerName = ps.playerData.playerName;
                prmd.isMyTurn = ps.isMyTurn;
                mrgd.players.Add( prmd);
            }
            //	waiting players
            foreach ( PlayerState ps in gameState.waitingPlayers ) {
                MirrorRoomPlayerData prmd = new MirrorRoomPlayerData();
                prmd.CurrentState = ps.currentState;
                prmd.playerId = ps.playerData.playerID;
                prmd.playerName = ps.playerData.playerName;
                prmd.isMyTurn = ps.isMyTurn;
                mrgd.players.Add(prmd);
            }
            string roomInfo = JsonUtility.ToJson( mrgd );

            return roomInfo;
        }

    }

	[System.Serializable]
	public class MirrorPlayer
	{
		public string playerID;
		/// <summary>
		/// Not public, so Unity's serializer leaves it out; it is reached only through the
		/// accessors below.
		/// </summary>
		PlayerManager playerManager;
		public PlayerManager GetPlayerManager() { return playerManager; }
		public void SetPlayerManager(PlayerManager pm) { playerManager = pm; ; }

	}
    [System.Serializable]
    public class MirrorPlayerStateData
    {
        public string playerName;
        public string playerId;
        public int currentstate;
    }
}
