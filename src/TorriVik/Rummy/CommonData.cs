/*
 * Serializable data shapes for the TorriVik.Rummy and TorriVik.JalmeLin namespaces, plus global
 * enums and card design structs. The models nest: a GameModeModel carries GoldGames and
 * SilverGames arrays of GameTableModel, so a whole mode list serializes as one tree. The JalmeLin
 * structs whose names end in ECS or EC group fields such as player ids, amounts, match tokens and
 * bot flags. The global enums set the numeric scale that CardData and these models store.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
namespace TorriVik.Rummy
{
    /// <summary>
    /// Id uses the global GameMode; a default-constructed value has Id NONE (0) and null GoldGames
    /// and SilverGames, so readers must handle null arrays.
    /// </summary>
    [Serializable]
    public struct GameModeModel
    {
        public string Name;
        public GameMode Id;
        public bool IsEnable;
        public GameTableModel[] GoldGames;
        public GameTableModel[] SilverGames;
    }

    [Serializable]
    public struct GameTableModel
    {
        public string Name;
        public GameTable Id;
        public bool IsEnable;
        public int BootAmount;
        public int PotAmount;
    }

    [Serializable]
    public struct StoreChipValue
    {
        /// <summary>
        /// amountToPay is a whole int while silverToGet is a double, so the silver side can carry a
        /// fraction.
        /// </summary>
        public int amountToPay;
        public double silverToGet;
    }
}
namespace TorriVik.JalmeLin
{
    /// <summary>
    /// These share names with the types in TorriVik.Rummy but are separate types. Values must be
    /// copied field by field between the two namespaces.
    /// </summary>
    [Serializable]
    public struct GameModeModel
    {
        public string Name;
        public GameMode Id;
        public bool IsEnable;
        public GameTableModel[] GoldGames;
        public GameTableModel[] SilverGames;
    }

    [Serializable]
    public struct GameTableModel
    {
        public string Name;
        public GameTable Id;
        public bool IsEnable;
        public int BootAmount;
        public int PotAmount;
    }

    [Serializable]
    public struct StoreChipValue
    {
        public int amountToPay;
        public double silverToGet;
    }

    [Serializable]
    public struct AddWinningAmountToOpponentECSStruct
    {
        /// <summary>
        /// cashType is stored as an int rather than the CashType enum; under CashType's implicit
        /// numbering 0 is CASH and 1 is SILVER.
        /// </summary>
        public int cashType;
        public string playerID;
        public double winAmount;
        public double spentAmount;
        public string matchToken;
        public int isBot;
    }

    [Serializable]
    public struct SubtractAmountFromOpponentECSStruct
    {
        public int cashType;
        public string playerID;
        public double amount;
        public string matchToken;
        public int isBot;
    }
    public struct AddAmountToOpponentECSStruct
    {
        public int cashType;
        public string player_id;
        public double amount;
        public string matchToken;
        public int isBot;
    }

    [Serializable]
    public struct UpdateStaticsECSStruct
    {
        public string player_id;
        public int cashType;
        public double winAmount;
        public double spendAmount;
        public int isBot;
    }

    [Serializable]
    public struct MatchTerminateLog
    {
        public List<winnerDetails> winnerList;
        public double totalAmountSpend;
        public double totalEarning;
    }

    [Serializable]
    public struct MatchCreateECStruct
    {
        public string created_by;
        public string Lobbyname;
        public string match_type;
        /// <summary>
        /// The date and time is kept as a string, and nothing here parses or checks its format.
        /// </summary>
        public string match_date_time;
        public string game_type;
        public int cash_type;
        public int poolPoint;
        public int isBot;
        public int playerCount;
    }
    [Serializable]
    public struct MatchPlayersECStruct
    {
        public string created_by;
        public string token;
        public string[] players;
        public string date_time;
    }

    [Serializable]
    public struct GetABotECStruct
    {
        public string currentPlayer;
        public double potLimit;
        public string gameName;
        public List<string> botListInGame;
    }
    [Serializable]
    public struct RoomCreateECStruct
    {
        public string created_by;
        public string Lobbyname;
        public int playerCount;
        public string match;
    }
    [Serializable]
    public struct RoomRemoveECStruct
    {
        public string match;
    }
    [Serializable]
    public struct RoomPlayerECStruct
    {
        public string match;
        public string player_ID;
    }

    [Serializable]
    public struct TitleSpriteData
    {
        public string SpriteName;
        public Sprite TitleSprite;
    }
    

    [Serializable]
    public struct ToggleDatas
    {
        public Toggle MyToggle;
        public GameObject ToggleIcon;
        public Animator ToggleAnimator;
        public UIHandler Togglepanel;
        public string AnimationName;
    }
}
#region ENUMS

/// <summary>
/// These enums and structs sit in the global namespace, so code in both TorriVik.Rummy and
/// TorriVik.JalmeLin can use them without a using directive, as the GameMode and GameTable fields
/// above do.
/// </summary>
public enum Audio
{
    GAMETIMER,
    PLAYERTIMER,
    WINNER,
    LOOSER,
    NORMALCLICK,
    DEALINGCARD,
    THROWCARD,
    PICKCARD,
    CHPIMOVEMENT,
    NOTIFY,
    SELECT,
    DESELECT,
}

/// <summary>
/// Values match CardData.rankCard numbering, with ace 1, J, Q and K 11 to 13, and joker 14, so
/// casting rankCard gives a named value for those ranks; ranks 2 to 10 cast to unnamed values.
/// </summary>
public enum CardRankDesignEnum
{
    NONE,
    ACE = 1,        // fixed so ACE should be 1
    JACK = 11,


    QUEEN = 12,
    KINGS = 13,
    JOKER = 14
}

/// <summary>
/// CardData's int constructor casts its suit straight to this enum, so 1 to 4 are the four suits
/// and 5 is Joker, which IsJokerCard checks; 0 is None, the default.
/// </summary>
public enum CardSuit
{
    None,
    Clubs = 1,
    Diamonds = 2,
    Hearts = 3,
    Spade = 4,
    Joker = 5
}

public enum CardType
{
    Practice,
    Point,
    Pool,
    Deal,
}

public enum CashType
{
    CASH,
    SILVER,
}

public enum GameMode
{
    NONE = 0,
    POINTRUMMY,
    DEALRUMMY,
    POOLRUMMY
}
/// <summary>
/// Value 1 has no name, so casting 1 gives an unnamed GameName.
/// </summary>
public enum GameName
{
    JALMELIN = 0,
    RUMMY52 = 2
}
/// <summary>
/// NONE is 0, the value a default GameTableModel.Id holds.
/// </summary>
public enum GameTable
{
    NONE = 0,
    ROOKIE,
    PRIMARY,
    MIDDLE,
    HIGH
}
public enum GameType
{
    ONLINE,
    PRIVATE,
} 

/// <summary>
/// Values are implicit, counting from 0 in declaration order, so inserting a member shifts the
/// number of every member after it.
/// </summary>
public enum MatchLogType
{
    Transaction,
    First_Drop,
    Mid_Drop,

    Get_Card_From_Opendeck,
    Get_Card_From_Closedeck,
    
    DiscardCard,

    FinishCard,
    DeclareWin,
    DeclareLose,
	DeclareFailed,

    Elimination,
    Accept_Split,
    Winner,
    Accept_Rejoin,
    Denail_Rejoin,
	Alert,
	PlayerScore,
	GameEnd,
}
#endregion

/// <summary>
/// Maps a rank to the sprite drawn for it.
/// </summary>
[Serializable]
public struct SplitDesignRank
{
    public CardRankDesignEnum cardRankDesign;
    public Sprite cardImage;
}

/// <summary>
/// Maps a suit to its sprite and the color applied with it.
/// </summary>
[Serializable]
public struct SplitDesignSuit
{
    public CardSuit cardSuit;
    public Sprite cardImage;
    public Color cardColor;
}
