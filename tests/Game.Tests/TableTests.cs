using System.Collections.Generic;
using System.Linq;
using PlayFab;
using TorriVik;
using TorriVik.JalmeLin;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The table from the program's start: choosing a table, joining it with a bot, the deal, and a hand played with the bot.
    public class TableTests
    {
        static GameManager Table => GameManager.instance;
        static HandCardManager Hand => HandCardManager.Instance;
        static string Id(CardData c) => c.suitCard + ":" + c.rankCard;
        static CardData Card(CardSuit suit, int rank) => new CardData((int)suit, rank, false);

        // A guest at a dealt two-player practice table (UIController.DefaultGame), waiting until it is the guest's turn
        // to draw in the first deal, and 2 s into it (a draw from the open pile is refused earlier).
        static string DealtTable()
        {
            string output = TestHost.SitUntilFirstTurn(() => TestHost.Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 5", "call UIController.DefaultGame 0"),
                () => Table.gameState.currentState == 2 && Table.myPlayerState.isMyTurn && !Table.gameState.isTakeCard && Hand.GetCardCountInHandCards() == 13, 150);
            return output + TestHost.Run("wait 2.5");
        }

        // The hand as shown, group by group, and the typed path of a shown card.
        static List<List<CardData>> Groups() => Hand.groupLayoutParentTrans.GetComponentsInChildren<RummyGroupLayout>()
            .Select(g => g.GetCardsInThisGroup().Select(c => c.GetCardData()).ToList()).Where(g => g.Count > 0).ToList();

        static string PathOf(CardData card)
        {
            foreach (RummyGroupLayout g in Hand.groupLayoutParentTrans.GetComponentsInChildren<RummyGroupLayout>())
                for (int i = 0; i < g.transform.childCount; i++)
                    if (g.transform.GetChild(i).GetComponent<RummyCardBehaviour>() is RummyCardBehaviour c && Id(c.GetCardData()) == Id(card))
                        return "HandCardManager.groupLayoutParentTrans." + g.name + "[" + i + "]";
            return null;
        }

        static string Tap(CardData card) => TestHost.Run("click " + PathOf(card));

        [Fact]
        public void A_table_is_chosen_by_mode_and_stake_and_a_short_balance_is_refused()
        {
            TestHost.Start();
            TestHost.Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 5");
            string id = GameController.Instance.CurrentPlayerData.PlayfabID;
            foreach (string key in new[] { "GoldDepositVal", "GoldWinningVal", "GoldBonusVal" }) PlayFabBackend.SetUserData(id, key, "20", true);
            Assert.Contains("You need a minimum of 80 cash to play this game.",
                TestHost.Run("call GameController.FetchPlayerData", "wait 3", "call UIController.JoinDefaultGame 1", "show"));

            string shown = TestHost.Run("call PointRummySelectionHandler.ShowMe", "call PointRummySelectionHandler.scrollSnapping.ArrowScroll 1",
                "call PointRummySelectionHandler.OnClickPlayButton", "wait 15", "show");
            Assert.Equal("POINTRUMMY_PRIMARY_SILVER_2_2_Point Rummy", GameController.Instance.currentLobbyName);
            Assert.Contains("[RummyInGame] RummyGameUIHandler", shown);
        }

        [Fact]
        public void A_ping_over_the_title_datas_MaxPing_refuses_the_table()
        {
            TestHost.Start();
            PlayFabBackend.SetTitleData("MaxPing", "20");   // below the 33 ms (two frames) measured on connect
            string shown = TestHost.Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 5", "call UIController.DefaultGame 0", "wait 10", "show");
            Assert.Contains("alertMessage: Your internet is highly unstable.", shown);
            Assert.Contains("[mainmenu] MainMenuHandler", shown);
        }

        [Fact]
        public void A_quick_join_seats_a_bot_passes_the_ping_check_takes_the_boot_and_deals_13_cards()
        {
            string output = DealtTable();
            Assert.Contains("Connected to server Ping :: 33", output);
            Assert.True(Table.isServer);
            Assert.Equal(new[] { false, true }, Table.gameState.players.Select(p => p.playerData.isBot));
            // The boot: 80 times the point value of 50, from the guest's 10000 practice coins.
            Assert.Equal("6000", PlayFabBackend.GetUserDataValue(GameController.Instance.CurrentPlayerData.PlayfabID, "SilverVal", true));

            CardData[] dealt = Table.myPlayerState.currentCards.Where(c => c.rankCard != 0).ToArray();
            Assert.Equal(13, dealt.Length);
            Assert.Equal(dealt.Select(Id).OrderBy(x => x), Groups().SelectMany(g => g).Select(Id).OrderBy(x => x));
            Assert.Equal(Id(Table.gameState.jockerCard), Id(Hand.cutJokerCardDesign.GetCardData()));
            Assert.Equal(Id(Table.gameState.GetOpenCard()), Id(Hand.GetOpenDeckSlot().GetCardsInThisGroup().Last().GetCardData()));
            Assert.Contains("Your turn to pick a card", TestHost.Run("show"));
        }

        [Fact]
        public void A_hand_with_a_bot_groups_moves_sorts_draws_discards_passes_the_turn_and_an_invalid_declare_takes_80()
        {
            DealtTable();

            // Group: two cards of different groups make a group of their own.
            List<CardData> firsts = Groups().Select(g => g[0]).Where(c => c.suitCard != CardSuit.Joker).ToList();
            CardData a = firsts[0], b = firsts.First(c => c.suitCard != a.suitCard);
            Tap(a); Tap(b);
            TestHost.Run("click HandCardManager.groupBtn");
            Assert.Contains(Groups(), g => g.Count == 2 && g.Select(Id).OrderBy(x => x).SequenceEqual(new[] { Id(a), Id(b) }.OrderBy(x => x)));
            // Move: a selected card joins that group through its "add here" button (taken from a group other than the last,
            // which the code merges into the one before it when all five groups are in use).
            List<List<CardData>> groups = Groups();
            CardData c = groups.Take(groups.Count - 1).First(g => g.Count > 1 && !g.Select(Id).Contains(Id(a)))[0];
            string info = PathOf(a).Split('.', '[')[2].Replace("groupLayout", "groupInfoLayout");
            Tap(c);
            TestHost.Run("click HandCardManager.groupInfoParentTrans." + info + ".addHereBtn");
            Assert.Contains(Groups(), g => g.Count == 3 && g.Select(Id).Contains(Id(c)) && g.Select(Id).Contains(Id(a)));

            // Sort: the dealt hand is laid out again by suit (printed jokers apart), which undoes that group.
            TestHost.Run("click HandCardManager.sortBtn", "wait 2");
            Assert.All(Groups(), g => Assert.True(g.Where(c => c.suitCard != CardSuit.Joker).Select(c => c.suitCard).Distinct().Count() <= 1));
            Assert.Equal(13, Hand.GetCardCountInHandCards());

            // Draw from the closed deck: its top card joins the hand.
            CardData closedTop = Table.gameState.GetCloseCard();
            Assert.Contains("Please discard a card", TestHost.Run("click HandCardManager.closedDeck", "show"));
            Assert.Contains(Id(closedTop), Groups().SelectMany(g => g).Select(Id));

            // Discard: the card goes to the open pile and the turn passes to the bot, which draws and discards in turn.
            CardData discard = Groups()[0][0];
            TestHost.Run("click " + PathOf(discard), "click HandCardManager.discardBtn");
            Assert.Equal(Id(discard), Id(Table.gameState.GetOpenCard()));
            Assert.False(Table.myPlayerState.isMyTurn);
            Assert.True(Table.gameState.players[1].isMyTurn);
            Assert.True(Engine.RunUntil(() => Table.myPlayerState.isMyTurn, 60));
            CardData botDiscard = Table.gameState.GetOpenCard();
            Assert.NotEqual(Id(discard), Id(botDiscard));

            // Draw from the open pile: the bot's discard joins the hand.
            TestHost.Run("wait 2.5", "click HandCardManager.openDeckSlot");
            Assert.Contains(Id(botDiscard), Groups().SelectMany(g => g).Select(Id));

            // Finish with a card, then declare the rest as it stands: not a valid hand, so 80 points.
            Tap(Groups()[0][0]);
            Assert.Contains("Please arrange your cards into valid sequences or sets.", TestHost.Run("click HandCardManager.finishBtn", "show"));
            TestHost.Run("click HandCardManager.declareBtn", "wait 3");
            Assert.Equal(TorriVik.JalmeLin.PlayerState.DECLARE_FAILED, Table.myPlayerState.currentState);
            Assert.Equal(80, Table.myPlayerState.point);
        }

        [Fact]
        public void A_valid_hand_declared_wins_with_no_points()
        {
            DealtTable();
            // The guest's hand becomes four pure sequences once the closed deck's top card (Clubs 6) is drawn and finished with.
            CardData[] hand = { Card(CardSuit.Spade, 1), Card(CardSuit.Spade, 2), Card(CardSuit.Spade, 3), Card(CardSuit.Hearts, 5),
                Card(CardSuit.Hearts, 6), Card(CardSuit.Hearts, 7), Card(CardSuit.Diamonds, 9), Card(CardSuit.Diamonds, 10),
                Card(CardSuit.Diamonds, 11), Card(CardSuit.Clubs, 2), Card(CardSuit.Clubs, 3), Card(CardSuit.Clubs, 4), Card(CardSuit.Clubs, 5) };
            TorriVik.JalmeLin.PlayerState me = Table.myPlayerState;
            me.currentCards = hand.Concat(new[] { new CardData() }).ToArray();
            me.declaredDeck = new[] { new GroupCardData { cardDataArray = me.currentCards } };
            me.declaredDeckTemp = me.declaredDeck;
            Table.gameState.jockerCard = Card(CardSuit.Spade, 13);
            Table.gameState.currentDeck[0] = Card(CardSuit.Clubs, 6);
            Table.ResetCards(true);
            TestHost.Run("wait 2", "click HandCardManager.closedDeck");

            Tap(Card(CardSuit.Clubs, 6));
            TestHost.Run("click HandCardManager.finishBtn");
            Assert.Equal(0, Hand.myPlayerPoint);
            TestHost.Run("click HandCardManager.declareBtn", "wait 3");
            Assert.Equal(TorriVik.JalmeLin.PlayerState.SUCCESS, Table.myPlayerState.currentState);
            Assert.Equal(0, Table.myPlayerState.point);
        }

        [Fact]
        public void A_joker_on_the_open_pile_is_taken_only_while_the_table_allows_it()
        {
            DealtTable();
            Table.gameState.opencard.Add(Card(CardSuit.Joker, 14));
            Table.gameState.canPickJokerCard = false;
            TestHost.Run("click HandCardManager.openDeckSlot");
            Assert.False(Table.gameState.isTakeCard);
            Assert.Equal(13, Hand.GetCardCountInHandCards());

            Table.gameState.canPickJokerCard = true;
            TestHost.Run("click HandCardManager.openDeckSlot");
            Assert.True(Table.gameState.isTakeCard);
            Assert.Equal(14, Hand.GetCardCountInHandCards());
        }

        [Fact]
        public void The_bot_discards_its_highest_card_that_is_not_a_joker()
        {
            DealtTable();
            BotBehaviour bot = Table.getBotObject("bot 1").GetComponent<BotBehaviour>();
            Table.gameState.jockerCard = Card(CardSuit.Hearts, 12);
            // The printed joker first, then loose cards with a card of the joker's rank (Q) after a 4.
            bot.group[0].group = new List<CardData> { Card(CardSuit.Joker, 14), Card(CardSuit.Clubs, 2), Card(CardSuit.Diamonds, 4), Card(CardSuit.Clubs, 12) };
            Assert.Equal("Diamonds:4", Id(bot.GetMaxCardData()));
        }

        [Fact]
        public void The_hand_holds_13_cards_through_the_deal_and_after_a_discard_the_sort_groups_them_by_suit_and_keeps_them()
        {
            TestHost.Start();
            TestHost.Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 5", "call UIController.DefaultGame 0");
            int most = 0;
            Assert.True(Engine.RunUntil(() => (most = System.Math.Max(most, Hand ? Hand.GetCardCountInHandCards() : 0)) >= 0
                && Table && Table.gameState.currentState == 2 && Table.myPlayerState.isMyTurn && !Table.gameState.isTakeCard
                && Table.DealingCardsCoroutine == null && Hand.GetCardCountInHandCards() == 13, 150));
            Assert.Equal(13, most);

            // Two cards of different suits grouped, a draw and a discard: the groups sent with the discard hold mixed suits.
            List<CardData> firsts = Groups().Select(g => g[0]).Where(c => c.suitCard != CardSuit.Joker).ToList();
            CardData a = firsts[0], b = firsts.First(c => c.suitCard != a.suitCard);
            Tap(a); Tap(b);
            TestHost.Run("click HandCardManager.groupBtn", "wait 2.5", "click HandCardManager.closedDeck");
            CardData discard = Groups().SelectMany(g => g).First(c => Id(c) != Id(a) && Id(c) != Id(b));
            TestHost.Run("click " + PathOf(discard), "click HandCardManager.discardBtn", "click HandCardManager.sortBtn");
            List<int> counts = new List<int>();
            Engine.RunUntil(() => { counts.Add(Hand.GetCardCountInHandCards()); return false; }, 3);
            Assert.All(counts, n => Assert.Equal(13, n));
            Assert.All(Groups(), g => Assert.Single(g.Select(c => c.suitCard).Distinct()));
        }
    }
}
