/*
 * Checks RummyRules on cards built by hand: the label each group gets, the penalty points of a
 * declared hand, and the sequence and set rules one at a time. C builds a card of any suit and
 * rank, Joker builds the printed joker with rank 14, and Group labels a group with
 * findGroupCombination before a hand is declared.
 */
using System.Collections.Generic;
using TorriVik;
using Xunit;

namespace Game.Tests
{
    // The rummy rules as HandCardManager calls them: findGroupCombination for each group, then
    // IsValidDeclaredGroup for the whole hand and its penalty points.
    public class RummyRulesTests
    {
        static CardData C(CardSuit suit, int rank) { return new CardData((int)suit, rank); }
        static CardData Joker() { return new CardData((int)CardSuit.Joker, 14); }

        static GroupCardData Group(int id, params CardData[] cards)
        {
            GroupCardData g = new GroupCardData();
            g.groupId = id;
            g.cardDataArray = cards;
            g.cardsCombination = new RummyRules().findGroupCombination(cards);
            return g;
        }

        [Fact]
        public void A_declared_hand_with_two_lives_scores_zero_and_loose_cards_count_as_penalty()
        {
            RummyRules rules = new RummyRules();
            GroupCardData[] hand =
            {
                Group(0, C(CardSuit.Hearts, 4), C(CardSuit.Hearts, 5), C(CardSuit.Hearts, 6)),
                Group(1, C(CardSuit.Spade, 9), Joker(), C(CardSuit.Spade, 11)),
                Group(2, C(CardSuit.Clubs, 7), C(CardSuit.Diamonds, 7), C(CardSuit.Spade, 7)),
                Group(3, C(CardSuit.Clubs, 1), C(CardSuit.Diamonds, 2), C(CardSuit.Clubs, 13), C(CardSuit.Hearts, 12)),
            };
            Assert.Equal(CardsCombination.PURE_SEQUENCE, hand[0].cardsCombination);
            Assert.Equal(CardsCombination.SEQUENCE, hand[1].cardsCombination);
            Assert.Equal(CardsCombination.SET, hand[2].cardsCombination);
            Assert.Equal(CardsCombination.INVALID, hand[3].cardsCombination);

            // With a pure sequence and a second life in the hand, only the invalid group counts:
            // ace 10, two 2, king 10 and queen 10, 32 in all.
            List<GroupCardData> result = rules.IsValidDeclaredGroup(hand, out int points);
            Assert.Equal(10 + 2 + 10 + 10, points);
            // A first life is reported, and the set keeps its label.
            Assert.Contains(result, g => g.cardsCombination == CardsCombination.FIRST_LIFE);
            Assert.Contains(result, g => g.cardsCombination == CardsCombination.SET);
        }

        [Fact]
        public void Sequences_need_one_suit_and_jokers_only_fill_gaps_they_can_cover()
        {
            RummyRules rules = new RummyRules();
            // The ace ranks above the king here, so the queen, king and ace of clubs make a pure
            // sequence.
            Assert.True(rules.IsPureSequence(new List<CardData> { C(CardSuit.Clubs, 12), C(CardSuit.Clubs, 13), C(CardSuit.Clubs, 1) }));
            // A joker keeps a sequence from being pure even where it fits.
            Assert.False(rules.IsPureSequence(new List<CardData> { C(CardSuit.Clubs, 4), Joker(), C(CardSuit.Clubs, 6) }));
            Assert.True(rules.IsValidSequence(new List<CardData> { C(CardSuit.Clubs, 4), Joker(), C(CardSuit.Clubs, 6) }));
            // From 3 to 7 three ranks are missing, and one joker covers only one of them.
            Assert.False(rules.IsValidSequence(new List<CardData> { C(CardSuit.Clubs, 3), Joker(), C(CardSuit.Clubs, 7) }));
            // A heart in the middle breaks the single suit; in the next check, with 8 as the cut
            // joker's rank, the eight of diamonds fills the 3 between the 2 and 4 of spades
            // despite its suit.
            Assert.False(rules.IsValidSequence(new List<CardData> { C(CardSuit.Clubs, 4), C(CardSuit.Hearts, 5), C(CardSuit.Clubs, 6) }));
            // The cut joker's rank stands in for a joker inside a sequence.
            Assert.True(rules.IsValidSequence(new List<CardData> { C(CardSuit.Spade, 2), C(CardSuit.Diamonds, 8), C(CardSuit.Spade, 4) }, 8));
        }

        [Fact]
        public void A_set_with_a_repeated_suit_or_mixed_ranks_is_invalid()
        {
            RummyRules rules = new RummyRules();
            // Two sevens of clubs repeat a suit, so the set fails, and the next set fails on its
            // mixed rank.
            Assert.False(rules.IsValidSet(new List<CardData> { C(CardSuit.Clubs, 7), C(CardSuit.Clubs, 7), C(CardSuit.Spade, 7) }));
            Assert.False(rules.IsValidSet(new List<CardData> { C(CardSuit.Clubs, 7), C(CardSuit.Hearts, 8), C(CardSuit.Spade, 7) }));
            // A joker may take the place of a third suit's seven.
            Assert.True(rules.IsValidSet(new List<CardData> { C(CardSuit.Clubs, 7), Joker(), C(CardSuit.Spade, 7) }));
        }

        [Fact]
        public void Without_a_pure_sequence_everything_is_penalty_capped_at_80()
        {
            RummyRules rules = new RummyRules();
            GroupCardData[] hand =
            {
                Group(0, C(CardSuit.Spade, 9), Joker(), C(CardSuit.Spade, 11)),
                Group(1, C(CardSuit.Clubs, 13), C(CardSuit.Diamonds, 13), C(CardSuit.Spade, 13)),
                Group(2, C(CardSuit.Clubs, 12), C(CardSuit.Diamonds, 11), C(CardSuit.Hearts, 1), C(CardSuit.Hearts, 10), C(CardSuit.Spade, 12)),
                Group(3, C(CardSuit.Hearts, 13)),
            };
            List<GroupCardData> result = rules.IsValidDeclaredGroup(hand, out int points);
            // Without a pure sequence the whole hand counts as penalty: the four kings alone make
            // 40, the total passes 80, and the points stop at 80.
            Assert.Equal(80, points);
            Assert.DoesNotContain(result, g => g.cardsCombination == CardsCombination.FIRST_LIFE);
            // Jokers add nothing to a rank count.
            Assert.Equal(0, rules.GetRankCount(new List<CardData> { Joker(), Joker() }));
        }
    }
}
