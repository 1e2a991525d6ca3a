// The names the table code compares the two state ints with. They all follow one numbering, the one
// the literal numbers in the code use (PlayerScore: 4 winner, 8/9 dropped, 10 wrong declare;
// GameManager.RoundStart: 4 is the result and rejoin window; HandCardManager and GameManager.TurnActions: 2 is the turns).
//
// Table, GameState.currentState:
//   0 waiting for players, 1 start countdown, 2 turns running, 3 toss and deal,
//   4 someone showed or one player is left: the others declare, then the results (and the pool
//     rejoin or split window), 5 declare window after a finish card, 6 closed deck refilled from
//     the discards (the shuffle, then the turns go on).
// Seat, PlayerState.currentState:
//   0 not dealt in, 1 playing, 4 winner (showed, or last one left), 5 declaring after the finish
//   card, 6 declared and lost, 8 first drop, 9 middle drop, 10 wrong declare (dropped as well).
namespace TorriVik.JalmeLin
{
    public partial class GameState
    {
        public const int GAME_START = 1;
        public const int STARTED = 2;
        public const int GAME_ROUND_RUN = 2;
        public const int GamePlay = 2;
        public const int PlayerTurnStarted = 2;
        public const int SHOW = 4;
        public const int GAME_END_REASON = 4;
        public const int GAME_ROUND_RESULT = 5;
        public const int GAME_ROUND_CARD_FINISHED = 6;

        // Seconds of the start window as the clients count it: the server's 12 s countdown plus 3.
        public int gameStartTimeLimit = 15;

        public enum STATE
        {
            GAME_START = 2,
            DECLARE = 5
        }

        public static class State
        {
            public const int TURN_CARD_DRAW = 2;
        }

        public static class GameSceneState
        {
            public const int NOTSTARTED = 0;
            public const int WINNER_DECLARED = 4;
        }

        // Seat states, named as the settlement code names them.
        public static class PlayerState
        {
            public const int WINNER = 4;
            public const int LOST = 6;
            public const int DROPPED = 8;
            public const int SKIPED = 9;
            public const int CONNECTION_LOST = 10;
        }
    }

    public partial class PlayerState
    {
        public const int STATE_PLAYING = 1;
        public const int SUCCESS = 4;
        public const int STATE_DECLARE_RESULT = 4;
        public const int DECLARE_LOSS = 6;
        public const int DECLARE_FAILED = 10;
    }

    // Table states as the server loop and the client tick switch on them.
    public enum GameFlowStates
    {
        WaitingForPlayers = 0,
        GameStart = 1,
        Shuffling = 2,      // turns running
        Joker = 3,          // toss and deal
        DisplayWinner = 4,
        Attendence = 5,     // declare window
        WinnerReward = 6    // closed deck refilled from the discards
    }

    // Seat states.
    public enum GameplayState
    {
        Waiting = 1,
        Ready = 1,
        Dropped = 8,
        BeingDropped = 9,
        Completed = 10
    }

    // Seat states in the result sequences; GAME_END is also the table state of the results.
    public static class GameStates
    {
        public const int GAME_END = 4;
        public const int DECLARE = 6;
    }

    public static class PlayerController
    {
        public const int STATE_DROP = 8;
    }
}

namespace TorriVik
{
    // Card ranks compared with CardData.rankCard: 0 is an empty slot, 14 a printed joker.
    public static class Rank
    {
        public const int None = 0;
    }

    public static class CardRank
    {
        public const int JOKERS = 14;
    }
}

// Imported with `using static` by GameManager.Countdowns.cs, so it sits in the global namespace.
public static class GameStateDetails
{
    public enum EGameState
    {
        Declare = 5
    }

    public enum EPlayerGameState
    {
        Declare = 5
    }
}
