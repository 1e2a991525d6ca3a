/*
 * A partial GameManager (a Mirror NetworkBehaviour) that carries a rummy hand through its declare
 * phase, for both human players and a bot. The local player's Declare packs the hand groups into
 * DeclareData JSON and sends a win, failed or loss declare through myPlayer. The Update*Master
 * methods apply such results to the shared gameState, write match logs and, in point rummy, adjust
 * the pot. Bot turns run on a self-rescheduling Invoke loop, and botDeclare mirrors the human flow
 * for the bot. The remaining Commands and ClientRpcs relay card takes, notifications, liveness
 * checks and rejoin denials between server and clients.
 */
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;
using NaughtyAttributes;

namespace TorriVik.JalmeLin
{
    public partial class GameManager : NetworkBehaviour
    {
        /// <summary>
        /// Shared table state. The declare methods change currentState, player states, opencard and
        /// the pot in place, and the bot and rejoin paths then push it with
        /// UpdateGameStateToServer.
        /// </summary>
        public GameState gameState = new GameState();

        /// <summary>
        /// Mirror SyncLists copy their contents from server to clients, so they must be changed on
        /// the server.
        /// </summary>
        public readonly SyncList<string> playerStateJson = new SyncList<string>();
        public readonly SyncList<string> WaitingplayerStateJson = new SyncList<string>();
        public readonly SyncList<string> completedRequests = new SyncList<string>();
        public List<PlayerManager> playerManagerList = new List<PlayerManager>();


        private string coinSpriteAsset = " <sprite index= 5> ";
        private string betcoinImage = "";

        public List<CardData> _currentDeckTemp = new List<CardData>();


        /// <summary>
        /// A SyncVar, so the server's value is copied to clients. Its CurrentGameMode and
        /// _GameModeModel.BootAmount decide whether declares move money.
        /// </summary>
        [SyncVar] public RummyGameData gameController=new RummyGameData();
        /// <summary>
        /// Reads and writes the gameController field directly.
        /// </summary>
        public RummyGameData NetworkgameController { get { return gameController; } set { gameController = value; } }
        public bool isFarePlay = true;


        private GameState oldGameState = new GameState();
        List<PlayerState> tempPS = new List<PlayerState>();
        public class CardDetailsClass
        {
            public List<CardData> Deck;
        }
        CardDetailsClass cardDetailsClass = new CardDetailsClass();
        private class DiscardCardDetail
        {
            public string handCards;
            public string discardCard;
        }
        /// <summary>
        /// SerializeField lets this private list show and save in the Unity inspector.
        /// </summary>
        [SerializeField]
      
        private List<SWEvent> requestList = new List<SWEvent>();


        public bool isBotWin = true;
        public bool isChall = true;
        private bool CheckCard = true;
        /// <summary>
        /// Runs only while the game is STARTED and the current seat is a bot whose turn it is. Any
        /// other case returns without rescheduling, which ends the loop.
        /// </summary>
        void CheckBotTurn()
        {
            if (gameState.currentState == GameState.STARTED)
            {
                int currentPlayingPlayerIndex = GetCurrentPlayingPlayerIndex();
                PlayerManager playerManager = GetPlayerManager(GetCurrentPlayingPlayerID());

                if (playerManager != null &&
                    gameState.players[currentPlayingPlayerIndex].isMyTurn)
                {
                    if (gameState.players[currentPlayingPlayerIndex].playerData.isBot)
                    {
                        // An inactive bot is dropped (-1) and the state is pushed. The return
                        // skips the reschedule, so the loop stops here.
                        if (IsPlayerActiveInGame() == false)
                        {
                            UpdateSetPlayerAsDropUpdate(GetCurrentPlayingPlayerID(), -1);
                            UpdateGameStateToServer();
                            return;
                        }

                        playerManager.GetComponent<BotBehaviour>().SetBotAction();
                        // CancelInvoke comes first so that repeated calls leave only one pending
                        // timer. The bot is then polled again after 6 seconds.
                        CancelInvoke(nameof(CheckBotTurn));
                        Invoke(nameof(CheckBotTurn), 6);
                    }
                }
            }
        }


        public bool CheckForAniminateCards()
        {
            if (HandCardManager.Instance == null)
                return false;
            else
            {
                // && binds tighter than ||, so the result is true when (count > cardCount - 3 and
                // no deal coroutine is running) or when the hand is empty. With cardCount 13 and
                // 11 cards held and no deal in progress, 11 > 10 gives true.
                return (HandCardManager.Instance.GetCardCountInHandCards() > GameController.Instance.cardCount - 3 &&
                   instance.DealingCardsCoroutine == null || HandCardManager.Instance.GetCardCountInHandCards() == 0);
            }
        }



        public void UpdatePlayerDeckCards(GroupCardData[] playerCards)
        {
        }

        /// <summary>
        /// Calls botDeclare straight away, with no internet check, unlike VerifyAndDeclard.
        /// </summary>
        public void VerifyAndBotDeclard(string playerId)
        {
            botDeclare(playerId);
        }

        /// <summary>
        /// Builds the bot's show panel from pooled "BotCards" and "CardDesign" objects under
        /// BotcardHolder. It reads the declared groups of the player state with id "botid", then
        /// adds the bot's taken card and discardbot.
        /// </summary>
        public void UpdateBotCard()
        {
            if (GameHUD.instance.BotcardHolder == null)
                return;

            GameObject currentdeclarepanel = PoolManager.Instance.GetNewFromPool("BotCards");
            currentdeclarepanel.transform.SetParent(GameHUD.instance.BotcardHolder);
            GameObject picturepanel1 = PoolManager.Instance.GetNewFromPool("BotCards");
            picturepanel1.transform.SetParent(currentdeclarepanel.transform);
            GameObject botCardsRow = PoolManager.Instance.GetNewFromPool("BotCards");
            CardData originalCards;

            foreach (GroupCardData group in GetPlayerState("botid").declaredDeck)
            {
                if (group.cardDataArray != null && group.cardDataArray.Length != 0)
                {
                    // One row object serves every group. Each non-empty group re-parents that same
                    // row, so all the cards land in one row, with a pooled spacer after each
                    // group.
                    botCardsRow.transform.SetParent(currentdeclarepanel.transform);
                    foreach (CardData cardData in group.cardDataArray)
                    {
                        // Cards with Rank.None are skipped as empty slots.
                        if (cardData.rankCard != Rank.None)
                        {

                            GameObject temp;
                            temp = PoolManager.Instance.GetNewFromPool("CardDesign");
                            temp.GetComponent<CardDesign>().SetCardModel(cardData);
                            temp.GetComponent<CardDesign>().SetCardShadow(false);
                            temp.GetComponent<CardDesign>().SetCardSize(80, 112);
                            temp.transform.SetParent(botCardsRow.transform);

                        }
                    }
                    GameObject picturepanel = PoolManager.Instance.GetNewFromPool("BotCards");
                    picturepanel.transform.SetParent(botCardsRow.transform);
                    if (botCardsRow.transform.childCount == 0)
                    {
                        botCardsRow.gameObject.SetActive(false);
                    }
                }
            }

            GameObject picturepanel3 = PoolManager.Instance.GetNewFromPool("BotCards");
            picturepanel3.transform.SetParent(currentdeclarepanel.transform);
            GameObject picturepanel4 = PoolManager.Instance.GetNewFromPool("BotCards");
            picturepanel4.transform.SetParent(currentdeclarepanel.transform);

            // The taken card and the discard below go into the same row as the group cards, at the
            // same 80x112 size.
            originalCards = BotBehaviour.instance.takenCard;

            GameObject temp1;
            temp1 = PoolManager.Instance.GetNewFromPool("CardDesign");
            temp1.GetComponent<CardDesign>().SetCardModel(originalCards);
            temp1.GetComponent<CardDesign>().SetCardShadow(false);
            temp1.GetComponent<CardDesign>().SetCardSize(80, 112);
            temp1.transform.SetParent(botCardsRow.transform);
            GameObject picturepanel5 = PoolManager.Instance.GetNewFromPool("BotCards");
            picturepanel5.transform.SetParent(currentdeclarepanel.transform);
            originalCards = discardbot;

            GameObject temp3;
            temp3 = PoolManager.Instance.GetNewFromPool("CardDesign");
            temp3.GetComponent<CardDesign>().SetCardModel(originalCards);
            temp3.GetComponent<CardDesign>().SetCardShadow(false);
            temp3.GetComponent<CardDesign>().SetCardSize(80, 112);
            temp3.transform.SetParent(botCardsRow.transform);
        }

        /// <summary>
        /// Whoever declares first while the state is not SHOW wins. That moves the game to SHOW
        /// with shownState 1, plays discardbot, logs DeclareWin with zero points and restarts
        /// gameStartTime for the show phase. A bot declaring after a SHOW has begun is logged as
        /// DeclareLose and marked DECLARE_LOSS.
        /// </summary>
        public void botDeclare(string playerID)
        {
            PlayerState ps = GetPlayerState(playerID);
           
            if (gameState.currentState != GameState.SHOW)
            {
                gameState.currentState = GameState.SHOW;
                gameState.shownState = 1;
                ps.currentState = PlayerState.SUCCESS;
                ps.point = 0;
              
                GetPlayerManager(playerID).PutCardClient(discardbot.rankCard, (int)discardbot.suitCard, 1, playerID, false);
                DeclareData data = new DeclareData();
                data.Point = -1;
                data.listdata = ps.declaredDeck.ToList();
                SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.DeclareWin.ToString(), playerID, "0", gameState.currentDeal, ps.playerData.isBot,JsonUtility.ToJson(data));
                gameState.gameStartTime = NetworkTime.time;

                UpdateGameStateToServer();
            }
            else
            {
                DeclareData data = new DeclareData();
                data.Point = -1;
                data.listdata = ps.declaredDeck.ToList();
                SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.DeclareLose.ToString(), playerID, "0", gameState.currentDeal, ps.playerData.isBot,JsonUtility.ToJson(data));
                GetPlayerState(playerID).currentState = PlayerState.DECLARE_LOSS;
                UpdateGameStateToServer();
            }
        }

        public void VerifyAndDeclard()
        {
            // Declare runs only as the callback of CheckInternetAndProceed.
            StartCoroutine(CheckInternetAndProceed(new Callback(Declare)));
        }
        public void Declare()
        {
            // The string overload stops only a coroutine started by name "CheckDeclard".
            StopCoroutine("CheckDeclard");
            GameHUD.instance.declarePannel.SetActive(false);
           
            if (gameState.currentState != GameState.SHOW)
            {
                GameHUD.instance.setTableNotification("", 3);

                HandCardManager.Instance.ToggleHandCardDisable(false);
                // Card groups are validated before myPlayerPoint is read below.
                HandCardManager.Instance.ValidateCardGroups();
                HandCardManager.Instance.lastTakenCard = null;

                #region Show Calculation
                //Check Point, if 0 == SHOW
                if (HandCardManager.Instance.myPlayerPoint == 0)
                {
                    string json = JsonUtility.ToJson(new DeclareData()
                    {
                        Point = -1,
                        listdata = HandCardManager.Instance.handCardsGroupData,
                        takenCard = gameState.FinishCard
                    });
                    myPlayer.DeclareWinner(json, myPlayerID, NetworkTime.time);
                    HandCardManager.Instance.ToggleDeclareButton(false);
                }
                else
                {
                    string json = JsonUtility.ToJson(new DeclareData()
                    {
                        Point = -1,
                        listdata = HandCardManager.Instance.handCardsGroupData,
                        takenCard = gameState.FinishCard
                    });
                    myPlayer.DeclareFailed(json, myPlayerID, NetworkTime.time);
                    HandCardManager.Instance.ToggleDeclareButton(false);
                }
                #endregion
            }
            else
            {
                // A SHOW is already in progress, so this player can only declare a loss with their
                // current points.
                isDeclare = true;
                // Nonzero points are kept, and zero or less becomes 2. A hand at 0 reports 2, and
                // one at 35 reports 35.
                HandCardManager.Instance.myPlayerPoint = HandCardManager.Instance.myPlayerPoint <= 0 ? 2 : HandCardManager.Instance.myPlayerPoint;
                HandCardManager.Instance.ToggleCardPicked(false);
                HandCardManager.Instance.ToggleHandCardDisable(false);
                string json = JsonUtility.ToJson(new DeclareData()
                {
                    Point = -1,
                    listdata = HandCardManager.Instance.handCardsGroupData,
                });

                //Declare Loss
                myPlayer.DeclareLoss(HandCardManager.Instance.myPlayerPoint, json, myPlayerID, NetworkTime.time);
                HandCardManager.Instance.ToggleDeclareButton(false);
            }
            GameHUD.instance.declarePannel.SetActive(false);
        }

        /// <summary>
        /// Applies a losing declare: stores points, state and declared groups, then logs. In point
        /// rummy the payout is (80 - point) * BootAmount. With 20 points and a boot of 10 that is
        /// 600, which is animated, taken from totalPot and passed to AddRemainingAMount.
        /// </summary>
        public void UpdateDeclareLossMaster(string userid, int point, string data)
        {
            PlayerState ps = GetPlayerState(userid);
            ps.point = point;
            ps.currentState = PlayerState.DECLARE_LOSS;

            DeclareData dc = JsonUtility.FromJson<DeclareData>(data);
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.DeclareLose.ToString(), userid, "0", gameState.currentDeal, ps.playerData.isBot, data);

            ps.declaredDeck = dc.listdata.ToArray();
            if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
            {
                double amount = ((80 - point) * gameController._GameModeModel.BootAmount);

                PlayerManager pm = GetActivePlayerManager();
                // The pot animation plays only when the active PlayerManager has a non-empty
                // playerID. The pot change happens either way.
                if (pm.playerID != "")
                {
                    pm.potAmountanim(amount,userid);
                }

                gameState.totalPot -= amount;
                AddRemainingAMount(amount,userid);
            }

        }

        /// <summary>
        /// A wrong declare counts as a drop at the full 80 points. In point rummy it loses
        /// BootAmount * 80, so a boot of 10 loses 800. The game returns to STARTED and the turn
        /// passes on.
        /// </summary>
        public void UpdateDeclareFailedMaster(string userid, string data)
        {

            PlayerState ps = GetPlayerState(userid);
            ps.currentState = PlayerState.DECLARE_FAILED;
            gameState.currentState = GameState.STARTED;

            ps.hasDrop = true;
            ps.point = 80;
            if (gameController.CurrentGameMode == GameMode.POINTRUMMY)
            {
                ps.amountLost = gameController._GameModeModel.BootAmount * 80;
            }
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.DeclareFailed.ToString(), userid, "0", gameState.currentDeal, ps.playerData.isBot, data);

            gameState.FinishCard.playerid = GetCurrentPlayingPlayerID();
            // The JSON round trip adds a fresh CardData to opencard, so later edits to FinishCard
            // leave the pile entry unchanged.
            gameState.opencard.Add(JsonUtility.FromJson<CardData>(JsonUtility.ToJson(gameState.FinishCard)));
            string log = "open card added ";
            for (int i = 0; i < gameState.opencard.Count; i++)
            {
                log = log + gameState.opencard[i].rankCard.ToString() + " : " + gameState.opencard[i].suitCard.ToString() + "   |  ";
            }

            DeclareData dc = JsonUtility.FromJson<DeclareData>(data);
            ps.declaredDeck = dc.listdata.ToArray();

            // The finish card is played to the table only when more than two players are still
            // active.
            if (GetActivePlayerCount() > 2)
                GetPlayerManager(userid).PutCardClient(gameState.FinishCard.rankCard, (int)gameState.FinishCard.suitCard, 0, userid, false);

            NextPlayerTurn(0, false);
        }
        /// <summary>
        /// Marks the declarer SUCCESS with zero points, switches to SHOW and restarts
        /// gameStartTime. Unlike botDeclare, it sets no shownState and pushes no state here.
        /// </summary>
        public void UpdateDeclareSuccessMaster(string userid, string data)
        {
            gameState.currentState = GameState.SHOW;
            PlayerState ps = GetPlayerState(userid);
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.DeclareWin.ToString(), userid, "0", gameState.currentDeal, ps.playerData.isBot, data);
            ps.currentState = PlayerState.SUCCESS;
            ps.point = 0;

            DeclareData dc = JsonUtility.FromJson<DeclareData>(data);
            ps.declaredDeck = dc.listdata.ToArray();

            gameState.gameStartTime = NetworkTime.time;
        }

        public void ChatSenderScroll(string Message)
        {
        }
        public void ChatReceiverScroll(string Message)
        {
        }
        public void InputFieldController()
        {
        }

        public void SendCustomMessage()
        {
        }
        void Input(InputField input)
        {
        }
        public void SendChatMessage(int index)
        {
        }
        public void SendChatMessage(string message)
        {
            // The seat's PlayerManager sends it to the server, which shows it on that seat for every client.
            if (myPlayer && !string.IsNullOrWhiteSpace(message))
            {
                myPlayer.CmdSendChatMessageMirror(message);
            }
        }
        public void destroyAllChats()
        {
        }
        /// <summary>
        /// Runs on the server. The take is queued with the player id and client time through
        /// AddServerEvent rather than applied at once. The closure captures taken for
        /// UpdateTakenCardMaster.
        /// </summary>
        [Command]
        public void TakeCard(bool taken, string userID, double serverTime)
        {

            SWEvent temp = new SWEvent();
            temp.playerID = userID;
            temp.reqTime = serverTime;
            temp.eventAction = delegate
            {
                UpdateTakenCardMaster(taken);
            };
            AddServerEvent(temp);
        }

        [ClientRpc]
        public void UpdateClientGameState()
        {
            // Calls that come in bursts collapse into one refresh. Three RPCs within 0.1 s give a
            // single UpdateGameState 0.2 s after the last one.
            CancelInvoke(nameof(UpdateGameState));
            Invoke(nameof(UpdateGameState), 0.2f);
        }

        [Command]
        public void GlobalMessageServer(string _globalInfo)
        {
            // The server forwards the text to every client, and each one shows it as a 3-second
            // table notification.
            GlobalMessageClient(_globalInfo);
        }

        [ClientRpc]
        public void GlobalMessageClient(string _globalInfo)
        {
            GameHUD.instance.setTableNotification(_globalInfo, 3);
        }

        [ClientRpc]
        public void CheckInactiveClient()
        {
            Debug.Log("client recived CheckInactiveClient RPC  :::: " + (myPlayer == null).ToString());
            if (myPlayer)
            {
                myPlayer.CMD_PlayerActive();
            }
        }

        [ClientRpc]
        public void SuffleCardsClient()
        {
            GameHUD.instance.SuffleCards();
        }

        /// <summary>
        /// Logs a Denail_Rejoin entry with the player's name for the given id, then pushes game
        /// state.
        /// </summary>
        [Command]
        public void Cmd_DenailRejoinServer(string id)
        {
            PlayerState ps = GetPlayerState(id);
            SingletonMonoBehaviour<GameController>.Instance.SetMatchLogs(gameState.currentMatchToken, MatchLogType.Denail_Rejoin.ToString(), ps.playerData.playerID, "0", gameState.currentDeal, ps.playerData.isBot, ps.playerData.playerName + " Denail Rejoin");
            UpdateGameStateToServer();
        }
    }
}
