using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using PlayFab;
using TorriVik;
using TorriVik.JalmeLin;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The end of a hand: first the rules on a table the server hosts (drop penalties, settlement with the title
    // data's commission, the pool split), then the jobs from the start at a quick-joined table with bots.
    public class TableEndTests
    {
        // A table the server hosts with its seats placed in the turns (state 2): the logged-in guest
        // (a real backend account) first, then bots; the match token comes from the backend.
        static GameManager Table(GameMode mode, int boot, int seats, out string guest)
        {
            TestHost.Start();
            TestHost.Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 5");
            guest = GameController.Instance.CurrentPlayerData.PlayfabID;
            RummyGameData data = new RummyGameData();
            data.CurrentGameMode = mode;
            data.CurrentAmountType = CashType.CASH;
            data.CurrentGamePlayerCount = 6;
            data.poolPoint = 101;
            data._GameModeModel = new GameTableModel { BootAmount = boot, Name = mode.ToString() };
            MirrorManager.instance.HostGame("Room_test", guest, (int)mode, "lobby", 6, MirrorManager.instance.gameObject,
                JsonUtility.ToJson(data), out NetworkIdentity id);
            GameManager gm = id.GetComponent<GameManager>();
            gm.gameController = data;
            gm.gameState.gameController = data;
            gm.gameState.poolPoint = 101;
            gm.gameState.currentState = 2;
            for (int i = 0; i < seats; i++)
            {
                PlayerState ps = new PlayerState();
                ps.ResetState();
                ps.currentState = 1;
                ps.playerData = new PlayerData { playerID = i == 0 ? guest : "bot " + i, playerName = i == 0 ? "You" : "bot " + i, isBot = i > 0, gold = 10000, money = 10000 };
                gm.gameState.players.Add(ps);
            }
            gm.gameState.players[0].isMyTurn = true;
            GameManager table = gm;
            PlayFabManager.Instance.GetMatchToken(mode, 6, boot, CashType.CASH, 101, (token, win) => table.gameState.currentMatchToken = token, e => { });
            Engine.Run(1);
            return gm;
        }

        static double Cash(string id) => new[] { "GoldDepositVal", "GoldWinningVal", "GoldBonusVal" }
            .Sum(k => double.TryParse(PlayFabBackend.GetUserDataValue(id, k, true), out double v) ? v : 0);

        static List<string> Logs(string action) => PlayFabBackend.Matches.Last().Logs
            .Where(l => (string)l["Action"] == action).Select(l => (string)Newtonsoft.Json.Linq.JObject.Parse((string)l["ActionDetails"])["details"]).ToList();

        [Fact]
        public void A_drop_costs_20_points_on_the_first_turn_and_40_later_and_point_rummy_refunds_the_rest()
        {
            GameManager gm = Table(GameMode.POINTRUMMY, 10, 3, out string guest);
            double before = Cash(guest);
            gm.gameState.totalPot = 3 * 800;
            gm.gameState.players[0].turnCount = 1;
            gm.gameState.players[1].turnCount = 2;
            gm.gameState.players[2].turnCount = 3;
            gm.UpdateSetPlayerAsDropUpdate(guest, 0);
            gm.UpdateSetPlayerAsDropUpdate("bot 1", 0);
            gm.gameController.CurrentGameMode = GameMode.POOLRUMMY;   // pool rummy: points only, no refund
            gm.UpdateSetPlayerAsDropUpdate("bot 2", 0);
            Engine.Run(1);

            List<PlayerState> p = gm.gameState.players;
            Assert.Equal(new[] { 20, 40, 40 }, p.Select(x => x.point));
            Assert.Equal(new[] { 8, 9, 9 }, p.Select(x => x.currentState));
            Assert.True(p.All(x => x.hasDrop));
            Assert.Equal(new double[] { 200, 400, 0 }, p.Select(x => x.amountLost));
            Assert.Equal(2400 - 600 - 400, gm.gameState.totalPot);
            Assert.Equal(before + 600, Cash(guest));
            Assert.Contains("You Perform First Drop", Assert.Single(Logs("First_Drop")));
            Assert.Equal(2, Logs("Mid_Drop").Count);
        }

        [Fact]
        public void The_point_rummy_winner_gets_the_stake_back_and_the_others_losses_less_the_title_datas_commission()
        {
            GameManager gm = Table(GameMode.POINTRUMMY, 10, 3, out string guest);
            double before = Cash(guest);
            gm.gameState.totalPot = 3 * 800;
            string hand = JsonUtility.ToJson(new GameManager.DeclareData { Point = -1, listdata = new List<GroupCardData>() });
            gm.gameState.players[2].turnCount = 1;
            gm.UpdateSetPlayerAsDropUpdate("bot 2", 0);        // loses 20 x 10
            gm.UpdateDeclareSuccessMaster(guest, hand);
            gm.UpdateDeclareLossMaster("bot 1", 30, hand);      // loses 30 x 10
            gm.UpdateGameStateToServer();
            Assert.True(Engine.RunUntil(() => gm.gameState.isResultUpdated, 20));
            Engine.Run(1);

            Dictionary<string, ResultScreenData> rows = gm.gameState.resultScreen.playerResult.ToDictionary(r => r.playerId);
            Assert.True(rows[guest].isWinner);
            Assert.Equal(500 * 0.9, rows[guest].amountWon, 3);  // WinCommissionPercentage 10
            Assert.Equal(new double[] { 300, 200 }, new[] { rows["bot 1"].amountLost, rows["bot 2"].amountLost });
            Assert.Contains("\"totalEarning\":50", Assert.Single(Logs("GameEnd")));
            // The backend gets the stake back and the pot the game sends (gross), and takes the commission itself.
            Assert.Equal(before + 800 + 450, Cash(guest));
        }

        [Fact]
        public void The_pool_prize_splits_by_the_survivors_totals()
        {
            GameManager gm = Table(GameMode.POOLRUMMY, 80, 3, out string guest);
            gm.gameState.totalPot = 1000;
            float[] Split(params int[] totals)
            {
                List<PlayerState> list = gm.gameState.players.Take(totals.Length).ToList();
                for (int i = 0; i < totals.Length; i++) list[i].totalPoints = totals[i];
                gm.SplitPoolPrice(list);
                Assert.True(gm.gameState.hasSplitAmount);
                return gm.gameState.players.Select(x => x.splitAmount).ToArray();
            }
            Assert.Equal(new float[] { 500, 500, 0 }, Split(10, 39));        // within 30 points: halves
            Assert.Equal(new float[] { 700, 300, 0 }, Split(10, 40));        // else 70/30
            Assert.Equal(new float[] { 333, 333, 333 }, Split(10, 39, 40));  // all within 30: thirds
            Assert.Equal(new float[] { 400, 350, 250 }, Split(10, 50, 81));  // the last far behind: 40/35/25
            Assert.Equal(new float[] { 400, 300, 300 }, Split(10, 50, 80));  // else 40/30/30
        }

        // From the start: a guest logs in, quick-joins a table (UIController.JoinDefaultGame n, or DefaultGame with "2p")
        // and plays until their turn (bots: a room template that seats fewer bots than the scene's).
        static string Seat(string table, int cash = 0, int bots = 0)
        {
            TestHost.SitUntilFirstTurn(() =>
            {
                if (bots > 0) ((GameObject)Host.Commands.Resolve("MirrorManager.gameManagerPrefab")).GetComponent<GameManager>().botLimit = bots;
                TestHost.Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 5");
                if (cash > 0)
                {
                    PlayFabBackend.SetUserData(GameController.Instance.CurrentPlayerData.PlayfabID, "GoldDepositVal", cash.ToString(), true);
                    TestHost.Run("call GameController.FetchPlayerData", "wait 3");
                }
                return TestHost.Run(table == "2p" ? "call UIController.DefaultGame 1" : "call UIController.JoinDefaultGame " + table);
            }, () => GameManager.instance.GetPlayerState().isMyTurn && GameHUD.instance.tableNotiText.text == "Your turn to pick a card", 180);
            return GameController.Instance.CurrentPlayerData.PlayfabID;
        }

        // The bots' own end game can run very long (their hands stall short of a show), so the bot on turn drops and
        // the last one left wins the deal, as the server settles it.
        static void EndDeal()
        {
            GameManager gm = GameManager.instance;
            Assert.True(Engine.RunUntil(() => gm.GetPlayerState(gm.GetCurrentPlayingPlayerID()).playerData.isBot, 60));
            gm.UpdateSetPlayerAsDropUpdate(gm.GetCurrentPlayingPlayerID(), -1);
            gm.UpdateGameStateToServer();
        }

        static PlayFabBackend.Match MatchOf(string guest) => PlayFabBackend.Matches.Last(m => m.Players.Contains(guest));

        static IEnumerable<string> Actions(string guest) => MatchOf(guest).Logs.Select(l => (string)l["Action"]);

        [Fact]
        public void At_the_table_chat_shows_on_the_senders_seat_the_info_and_report_answer_and_leave_and_switch_are_refused()
        {
            string guest = Seat("1", bots: 2);   // three seats: the open card lies on one of the first three
            string shown = TestHost.Run("call GameManager.SendChatMessage \"hello table\"", "call GameHUD.DiscardButtonClick",
                "call GameHUD.GameInfoHandler.ShowMe", "call GameManager.ReportProblem", "show");
            Assert.Contains("GameHUD/playerUIDetails0/_chat: hello table", shown);
            Assert.Contains("[DiscardCardList] DiscardCardList", shown);
            Assert.Contains("playerName1: bot 1", shown);
            int listed = 0;   // each open card on its seat's list (a printed joker has no rank to show)
            for (int seat = 0; seat < 3; seat++)
            {
                TestHost.Run("call DiscardCardList.onPlayerChange " + seat);
                listed += GameHUD.instance.discarddata.Activecount;
            }
            Assert.Equal(GameManager.instance.gameState.opencard.Count, listed);
            Assert.Contains("GameTitle: Point Rummy", shown);
            Newtonsoft.Json.Linq.JObject report = Newtonsoft.Json.Linq.JObject.Parse(Assert.Single(Logs("Alert")));   // the report: the screen and the table
            Assert.Equal(CommonFunctions.Instance.screenBase64, (string)report["screenshot"]);
            Assert.NotEmpty((string)report["screenshot"]);
            Assert.Contains(MatchOf(guest).Token, (string)report["gameState"]);
            Assert.Contains(report["players"], p => ((string)p).Contains(guest));
            Assert.Contains("buy-in amount has been locked", TestHost.Run("call RummyGameUIHandler.ExitGame", "show"));
            Assert.Contains("alertMessage: Previous game not found", TestHost.Run("call AlertPopuphandler.CloseAlert", "call GameHUD.SwithTable", "wait 2", "show"));
        }

        [Fact]
        public void A_drop_ends_in_the_result_screen_the_backend_settles_and_the_player_can_leave()
        {
            string guest = Seat("2p", 5000);   // two-player cash point rummy, boot 50: 80 x 50 taken
            TestHost.Run("click HandCardManager.dropBtn", "call AlertDialogPopupAction.OnPositiveBtnClicked");
            Assert.True(Engine.RunUntil(() => GameHUD.instance.scorePannel.activeInHierarchy, 60));
            string shown = TestHost.Run("show");
            Assert.Contains("playerUIDetails0/_playerLosserTxt: Lost at 20", shown);
            Assert.Contains("ScoreCardRow(Clone)/playerStatusTxt: Dropped", shown);
            Assert.Contains("ScoreCardRow(Clone)/playerAmountLost: -1K", shown);
            Assert.Contains("ScoreCardRow(Clone)/playerAmountLost: 4.9K", shown);   // the bot: its stake and 1000 less 10%
            Assert.Equal(5000 - 4000 + 3000, Cash(guest));
            Assert.Equal(new[] { guest, "bot 1" }, MatchOf(guest).Players.OrderBy(p => p != guest));
            Assert.Subset(new HashSet<string>(Actions(guest)), new HashSet<string> { "Transaction", "First_Drop", "Winner", "GameEnd" });
            shown = TestHost.Run("call RummyGameUIHandler.ExitGame", "call AlertDialogPopupAction.OnPositiveBtnClicked", "wait 5", "show");
            Assert.Contains("[mainmenu] MainMenuHandler", shown);
            Assert.Contains("ProfileAmount: 4K", shown);
        }

        [Fact]
        public void Pool_rummy_offers_the_split_and_pays_each_share_less_the_commission()
        {
            string guest = Seat("3", bots: 2);   // 101 pool, boot 80: three players left after the first deal
            TestHost.Run("click HandCardManager.dropBtn", "call AlertDialogPopupAction.OnPositiveBtnClicked");
            EndDeal();
            Assert.True(Engine.RunUntil(() => GameHUD.instance.poolSplitScreen.gameObject.activeInHierarchy, 60));
            Assert.Contains("By clicking on 'Split' you agree to split the prize money.", TestHost.Run("show"));
            float share = GameManager.instance.GetPlayerState(guest).splitAmount;
            Assert.True(share > 0);
            TestHost.Run("call GameHUD.OnClickSplitPrize");
            Assert.True(Engine.RunUntil(() => GameController.Instance.alertWindow.gameObject.activeInHierarchy, 60));
            Assert.Contains("credited with " + CommonFunctions.Instance.GetAmountAbreviation(share * 0.9) + " cash", TestHost.Run("show"));
            Assert.Equal(20 + share * 0.9, Cash(guest), 2);   // the backend is sent the share (gross) and takes the commission
            Assert.Equal(3, Actions(guest).Count(a => a == "Accept_Split"));
        }

        // The seat's total is set as after earlier deals, so that this deal's first drop (20) puts the player out.
        static void DropToElimination(string guest)
        {
            GameManager.instance.GetPlayerState(guest).totalPoints = 100;
            TestHost.Run("click HandCardManager.dropBtn", "call AlertDialogPopupAction.OnPositiveBtnClicked");
            EndDeal();
            Assert.True(Engine.RunUntil(() => GameHUD.instance.rejoinPopup.gameObject.activeInHierarchy, 60));
            Assert.Contains("Do you want to rejoin the game at", TestHost.Run("show"));
        }

        [Fact]
        public void Pool_rummy_offers_an_eliminated_player_the_rejoin_for_the_boot_again_and_eliminates_one_who_cannot_pay()
        {
            string guest = Seat("3", 500, 2);
            DropToElimination(guest);
            int rejoinPoint = GameManager.instance.gameState.rejoinPoint;
            TestHost.Run("call GameHUD.OnClickRejoinYes", "wait 2");
            Assert.Equal(500 - 80 - 80, Cash(guest));
            Assert.Equal(rejoinPoint, GameManager.instance.GetPlayerState(guest).totalPoints);
            Assert.Contains("Accept_Rejoin", Actions(guest));
            Assert.True(Engine.RunUntil(() => GameManager.instance.gameState.currentState == 2, 120));   // the next deal, with the player in it
            Assert.Contains(GameManager.instance.gameState.players, p => p.playerData.playerID == guest && !p.hasDrop);

            guest = Seat("3", bots: 2);   // 20 left after the boot: less than the rejoin boot
            DropToElimination(guest);
            // put out as the rejoin window opens, not when it closes
            Assert.True(Engine.RunUntil(() => GameController.Instance.alertWindow.gameObject.activeInHierarchy, 5));
            Assert.Contains("alertMessage: You have been eliminated from the game.", TestHost.Run("wait 1", "show"));
            Assert.Contains("Elimination", Actions(guest));
        }

        [Fact]
        public void A_cash_winners_wallet_gets_the_win_less_the_title_datas_commission_as_the_result_shows_it()
        {
            string guest = Seat("2p", 5000);   // two-player cash point rummy, boot 50: 80 x 50 taken
            TestHost.Run("click HandCardManager.closedDeck", "click HandCardManager.groupLayoutParentTrans.groupLayout_0[0]", "click HandCardManager.discardBtn");
            EndDeal();                          // the bot drops: 20 or 40 x 50, less 10% (worked out in float: 899.99997...)
            Assert.True(Engine.RunUntil(() => GameHUD.instance.scorePannel.activeInHierarchy, 60));
            double won = GameManager.instance.GetPlayerState(guest).amountWon;
            Assert.True(won > 0);
            Assert.Contains("ScoreCardRow(Clone)/playerAmountLost: " + CommonFunctions.Instance.GetAmountAbreviation(won + 4000), TestHost.Run("show"));
            Assert.Equal(Math.Round(5000 + won, 2), Cash(guest));   // the stake back and the win as shown, to the cent
        }
    }
}
