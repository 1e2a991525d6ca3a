/*
 * Serializable holder for the lists of seated players, waiting players and removed players, the
 * last stored as strings.
 */
using System.Collections.Generic;

namespace TorriVik.JalmeLin
{
    [System.Serializable]
    public class PlayerStateDetails
    {
        public List<PlayerState> players = new List<PlayerState>();
        public List<PlayerState> waitingPlayers = new List<PlayerState>();
        public List<string> removedPlayers = new List<string>();
    }
}
