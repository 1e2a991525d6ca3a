/*
 * Checks the deck and the wire format on their own, without starting the scene. A GameState is
 * given a seat count, builds its deck, and cards are then drawn from the closed pile and taken
 * from an open pile built by hand. A RummyGameData, followed by a null, is written with Mirror's
 * writer and read back in the same order.
 */
using System.Linq;
using Mirror;
using TorriVik;
using TorriVik.JalmeLin;
using Xunit;

namespace Game.Tests
{
    // The data the table rests on: the deck and the bytes that carry the table's settings to the client.
    public class GameDataTests
    {
        [Fact]
        public void A_new_deck_holds_every_card_once_per_deck_and_draws_come_off_the_piles()
        {
            GameState six = new GameState();
            six.gameController.CurrentGamePlayerCount = 6;
            // Six seats give two decks: 108 is 2 x 54, each of the 52 suit and rank pairs appears
            // exactly twice, and the 4 cards left over are jokers.
            six.NewDeck();
            Assert.Equal(108, six.currentDeck.Count);
            Assert.True(six.currentDeck.Where(c => c.suitCard != CardSuit.Joker)
                .GroupBy(c => ((int)c.suitCard, c.rankCard)).All(g => g.Count() == 2));
            Assert.Equal(52, six.currentDeck.Where(c => c.suitCard != CardSuit.Joker).Select(c => ((int)c.suitCard, c.rankCard)).Distinct().Count());
            Assert.Equal(20, six.tossDeck.Count);

            GameState two = new GameState();
            two.gameController.CurrentGamePlayerCount = 2;
            two.NewDeck();
            // Two seats give a single deck's 54 cards.
            Assert.Equal(54, two.currentDeck.Count);
            CardData joker = two.GetJockerCard();
            Assert.True(joker.IsJokerCard());
            // Drawing the cut joker takes its card out of the deck, so 54 becomes 53.
            Assert.Equal(53, two.currentDeck.Count);

            CardData top = two.GetCloseCard();
            two.TakeCloseCard();
            Assert.Equal(top.rankCard, two.TakenCard.rankCard);
            Assert.Equal(top.suitCard, two.TakenCard.suitCard);
            // The peek and the take together remove one card, 53 to 52, and the card taken is the
            // one that was peeked at.
            Assert.Equal(52, two.currentDeck.Count);

            two.opencard.Add(new CardData((int)CardSuit.Hearts, 5));
            two.opencard.Add(new CardData((int)CardSuit.Spade, 9));
            // The card added last is the top of the open pile, and the card added before it lies
            // beneath it.
            Assert.Equal(9, two.GetOpenCard().rankCard);
            Assert.Equal(5, two.GetNextOpenCard().rankCard);
            two.TakeOpenCard();
            Assert.Equal(9, two.TakenCard.rankCard);
            Assert.Single(two.opencard);
            // With one open card left there is nothing beneath it, so the next open card is null.
            Assert.Null(two.GetNextOpenCard());
        }

        [Fact]
        public void The_tables_settings_cross_the_wire_and_back()
        {
            RummyGameData sent = new RummyGameData
            {
                CurrentGamePlayerCount = 6,
                CurrentAmountType = CashType.SILVER,
                CurrentGameMode = GameMode.POOLRUMMY,
                poolPoint = 201,
                CurrentGameTable = GameTable.MIDDLE,
                _GameModeModel = new GameTableModel { Name = "Pool 201", Id = GameTable.MIDDLE, IsEnable = true, BootAmount = 80, PotAmount = 480 }
            };
            NetworkWriter writer = new NetworkWriter();
            Writer<RummyGameData>.write(writer, sent);
            // The second read must give null, so the bytes have to carry a marker for the null
            // written after the data.
            Writer<RummyGameData>.write(writer, null);
            NetworkReader reader = new NetworkReader(writer.ToArray());
            RummyGameData got = Reader<RummyGameData>.read(reader);
            Assert.Null(Reader<RummyGameData>.read(reader));
            Assert.Equal(6, got.CurrentGamePlayerCount);
            Assert.Equal(CashType.SILVER, got.CurrentAmountType);
            Assert.Equal(GameMode.POOLRUMMY, got.CurrentGameMode);
            Assert.Equal(201, got.poolPoint);
            Assert.Equal(GameTable.MIDDLE, got.CurrentGameTable);
            Assert.Equal("Pool 201", got._GameModeModel.Name);
            Assert.Equal(80, got._GameModeModel.BootAmount);
            Assert.Equal(480, got._GameModeModel.PotAmount);
        }
    }
}
