/*
 * Serializable bundle of a PlayFab leaderboard entry with the player's profile sprite and its
 * leaderboard type.
 */
using System;
using UnityEngine;
using PlayFab.ClientModels;
using Mirror;


namespace TorriVik
{
    [Serializable]
    public class LeaderboardPlayer
    {
        public PlayerLeaderboardEntry playerEntry;
        public Sprite profilePic;
        public LeaderboardType leaderboardType;
    }    
}
