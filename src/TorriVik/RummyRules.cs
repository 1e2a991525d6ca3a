/*
 * Classifies lists of rummy cards and scores declared hands. It checks pure and joker-assisted
 * sequences, sets and same-card pairs, sums card points, and labels each declared group. Each
 * check first copies its input through GetCloneCardDataList, which sorts the copy with
 * CardDataListComparer, so the checks never reorder the caller's list and the rank tests see cards
 * in that sorted order. findGroupCombination tries the checks in a fixed order, and
 * IsValidDeclaredGroup runs every group through it, hands out life labels in turn and adds points
 * for groups that do not count. The optional rank argument is passed on to CardData.IsJokerCard
 * when deciding which cards are jokers; findGroupCombination uses the default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


namespace TorriVik
{
    public class RummyRules
    {

        public List<CardData> cardDatas;

        #region CARD-VARIETY

        /// <summary>
        /// Only the list is new; sorting happens on it, so the passed list keeps its order.
        /// </summary>
        public List<CardData> GetCloneCardDataList(List<CardData> cardDataList)
        {
            List<CardData> tempArrayList = new List<CardData>();
            tempArrayList.AddRange(cardDataList);
            SortCardModelList(tempArrayList);
            return tempArrayList;
        }
        /// <summary>
        /// Always returns five sorted lists, some possibly empty: index 0 spades, 1 hearts, 2
        /// diamonds, 3 clubs, and 4 every card of any other suit, which the code treats as jokers.
        /// </summary>
        public List<List<CardData>> SortCardDataForGrps(List<CardData> cardDataList)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            List<List<CardData>> groupList = new List<List<CardData>>();
            groupList.Add(new List<CardData>());
            groupList.Add(new List<CardData>());
            groupList.Add(new List<CardData>());
            groupList.Add(new List<CardData>());
            groupList.Add(new List<CardData>());
            for (int i = 0; i < tempArrayList.Count; i++)
            {
                CardSuit suit = tempArrayList[i].suitCard;
                if (suit == CardSuit.Spade)
                {
                    groupList[0].Add(tempArrayList[i]);
                }
                else if (suit == CardSuit.Hearts)
                {
                    groupList[1].Add(tempArrayList[i]);
                }
                else if (suit == CardSuit.Diamonds)
                {
                    groupList[2].Add(tempArrayList[i]);
                }
                else if (suit == CardSuit.Clubs)
                {
                    groupList[3].Add(tempArrayList[i]);
                }
                else // joker
                {
                    groupList[4].Add(tempArrayList[i]);
                }
            }
            for (int i = 0; i < groupList.Count; i++)
            {
                SortCardModelList(groupList[i]);
            }
            return groupList;
        }

        /// <summary>
        /// Sums the points of the non-joker cards: ranks up to 10 count their value, aces and
        /// anything above 10 count 10, and the total is capped at 80. For example K, 5, A gives 10
        /// + 5 + 10 = 25, while an empty list or one of only jokers gives 0.
        /// </summary>
        public int GetRankCount(List<CardData> cardDataList)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            int val = 0;
            if (tempArrayList.Count > 0)
            {
                for (int i = 0; i < tempArrayList.Count; i++)
                {
                    CardData card = tempArrayList[i];
                    if (!card.IsJokerCard())
                    {
                        int rankVal = card.rankCard;
                        if(rankVal > 10 || rankVal == 1)
                        {
                            rankVal = 10;
                        }
                        val = val + rankVal;
                    }
                }
            }
            if (val > 80)
            {
                val = 80;
            }
            return val;
        }

        /// <summary>
        /// A set needs three or more cards whose non-jokers share one rank and all have different
        /// suits, with jokers filling the rest. For example 7 of spades, 7 of hearts and a joker
        /// passes, 7, 7, 7 with two spades fails the suit check, and a list of only jokers fails
        /// because no rank remains.
        /// </summary>
        public bool IsValidSet(List<CardData> cardDataList, int rank = 0)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            bool status = false;
            if (tempArrayList.Count > 2)
            {
                status = haveSameRank(tempArrayList,rank) && haveUniqueSuit(tempArrayList, rank);
            }
            return status;
        }

        /// <summary>
        /// A pure sequence is three or more cards of one suit, with jokers counted as ordinary
        /// cards, whose ranks rise by exactly one in sorted order. If that fails, each ace is
        /// rebuilt as rank 14 and the list re-sorted, so Q, K, A of hearts fails with the ace at 1
        /// but passes once its ranks read 12, 13, 14.
        /// </summary>
        public bool IsPureSequence(List<CardData> cardDataList)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            if (tempArrayList.Count>2)
            {
                if (haveSameSuitNoJokerConsider(tempArrayList))
                {
                    if (haveCountiousRankNoJokerConsider(tempArrayList))
                    {
                        return true;
                    } else
                    {
                        //If Ace is in Start card changing the value to A to 14
                        List<CardData> tempTwo = new List<CardData>(tempArrayList);
                        List<CardData> aceConvertedList = new List<CardData>();
                        foreach (var card in tempTwo)
                        {
                            CardData newCard = card;
                            if (card.rankCard == 1)
                            {
                                newCard = new CardData((int)card.suitCard, 14, false);
                            }
                            aceConvertedList.Add(newCard);
                        }
                        SortCardModelList(aceConvertedList);
                        return haveCountiousRankNoJokerConsider(aceConvertedList);
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Jokers are allowed here: haveCountiousRank must be able to fill every gap with jokers,
        /// and the non-jokers must share one suit. Fewer than three cards fail before either check
        /// runs.
        /// </summary>
        public bool IsValidSequence(List<CardData> cardDataList, int rank = 0)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            bool status = false;
            if (tempArrayList.Count > 2)
            {
                status = haveCountiousRank(tempArrayList, rank) && haveSameSuit(tempArrayList, rank);
            }
            return status;
        }

        /// <summary>
        /// Needs at least two cards that all match the first card in both rank and suit; jokers get
        /// no special treatment.
        /// </summary>
        public bool IsValidDubleeOrTunnela(List<CardData> cardDataList)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            bool status = false;
            if (tempArrayList.Count > 1)
            {
                status = haveSameRank_For_Tunnela_Or_Dublee(tempArrayList) && haveSameSuit_For_Tunnela_Or_Dublee(tempArrayList);
            }
            return status;
        }

        #region PRIVATE-METHODS
        /// <summary>
        /// True when no two non-jokers share a suit; a list with no non-jokers passes because zero
        /// distinct suits equals zero cards.
        /// </summary>
        private bool haveUniqueSuit(List<CardData> cardDataList, int rank = 0)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList); ;
            bool status = false;
            if (tempArrayList.Count > 0)
            {
                var sList = RemoveAllJoker(tempArrayList, rank);
                status = sList.Select(x => x.suitCard ).Distinct().Count() == sList.Count();
            }
            return status;
        }

        /// <summary>
        /// Exactly one distinct rank must remain once jokers are removed, so a list of only jokers
        /// fails.
        /// </summary>
        private bool haveSameRank(List<CardData> cardDataList, int rank = 0)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            bool status = false;
            if (tempArrayList.Count > 0)
            {
                // RemoveAllJoker is called with rank here, as haveUniqueSuit does.
                // The two agree on which cards count as jokers.
                status = RemoveAllJoker(tempArrayList, rank).Select(x => x.rankCard).Distinct().Count() == 1;
            }
            return status;
        }

        /// <summary>
        /// Walks the sorted non-jokers pair by pair: a gap of d ranks uses d - 1 jokers and a
        /// repeated rank fails at once. For example 3 and 6 with two jokers pass by spending both
        /// on 4 and 5, while 3 and 7 with two jokers fail because the gap needs three.
        /// </summary>
        private bool haveCountiousRank(List<CardData> cardDataList, int rank = 0)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            bool status = true;
            if (tempArrayList.Count > 0)
            {
                List<CardData> jokerCountList = GetAllJoker(tempArrayList, rank);
                List<CardData> modifiedlist = RemoveAllJoker(tempArrayList, rank);
                int jokerCount = jokerCountList.Count;
                for (int i = 0; i < modifiedlist.Count; i++)
                {
                    CardData firstCard = modifiedlist[i];
                    CardData secondCard = new CardData();
                    int count = i + 1;
                    if (count < modifiedlist.Count)
                    {
                        secondCard = modifiedlist[count];
                    }
                    // The last card has no partner, and its placeholder's rank of 0 makes this
                    // test skip it.
                    if (secondCard.rankCard != 0)
                    {
                        int difference = (secondCard.rankCard - firstCard.rankCard);
                        if (difference > 1)
                        {
                            int countDiff = difference - 1;
                            if (jokerCount >= countDiff)
                            {
                                jokerCount -= countDiff;
                            }
                            else
                            {
                                status = false;
                                break;
                            }
                        } else if(difference == 0)
                        {
                            status = false;
                            break;
                        }
                    }
                }
                // After a failure the walk is repeated with each ace as 14 and the joker budget
                // restored, so a run such as Q, K, A can pass; in this pass differences are taken
                // as absolute values.
                if (!status)
                {
                    // TAKE CASE like A K Q J like this(A-2)
                    status = true;
                    jokerCount = jokerCountList.Count;
                    List<CardData> modifiedListTwo = new List<CardData>();
                    foreach (var card in modifiedlist)
                    {
                        CardData newCard = card;
                        if (card.rankCard == 1)
                        {
                            newCard = new CardData((int)card.suitCard, 14, false);
                        }
                        modifiedListTwo.Add(newCard);
                    }
                    SortCardModelList(modifiedListTwo);
                    for (int i = 0; i < modifiedListTwo.Count; i++)
                    {
                        CardData firstCard = modifiedListTwo[i];
                        CardData secondCard = new CardData();
                        int count = i + 1;
                        if (count < modifiedListTwo.Count)
                        {
                            secondCard = modifiedListTwo[count];
                        }
                        if (secondCard.rankCard != 0)
                        {
                            int difference = (secondCard.rankCard - firstCard.rankCard);
                            if (difference < 0)
                            {
                                difference = -difference;
                            }
                            if (difference > 1)
                            {
                                int countDiff = difference - 1;
                                if (jokerCount >= countDiff)
                                {
                                    jokerCount -= countDiff;
                                }
                                else
                                {
                                    status = false;
                                    break;
                                }
                            }
                            else if (difference == 0)
                            {
                                status = false;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Each adjacent pair from Zip must rise by exactly one; a single card yields no pairs and
        /// passes, while an empty list returns false.
        /// </summary>
        private bool haveCountiousRankNoJokerConsider(List<CardData> cardDataList)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            if (tempArrayList.Count > 0)
            {
                return tempArrayList.Zip(tempArrayList.Skip(1),
                (a, b) => a.rankCard + 1 == b.rankCard)
                .All(x => x);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Jokers are not removed, so their suit counts like any other card's.
        /// </summary>
        private bool haveSameSuitNoJokerConsider(List<CardData> cardDataList)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList); ;
            if (tempArrayList.Count > 0)
            {
                return tempArrayList.Select(x => x.suitCard).Distinct().Count() == 1;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only non-jokers must share a suit; if only jokers are present, zero distinct suits is
        /// not one and the check fails.
        /// </summary>
        private bool haveSameSuit(List<CardData> cardDataList, int rank = 0)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList); ;
            if (tempArrayList.Count > 0)
            {
                return RemoveAllJoker(tempArrayList, rank).Select(x => x.suitCard).Distinct().Count() == 1;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every card must match the first card's rank; empty input returns false.
        /// </summary>
        private bool haveSameRank_For_Tunnela_Or_Dublee(List<CardData> cardDataList)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            if (tempArrayList.Count > 0)
            {
                CardData card = tempArrayList[0];
                foreach (var objCard in tempArrayList)
                {
                    if (objCard.rankCard != card.rankCard)
                    {
                        return false;
                    }
                }
            } else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every card must match the first card's suit; empty input returns false.
        /// </summary>
        private bool haveSameSuit_For_Tunnela_Or_Dublee(List<CardData> cardDataList)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            if (tempArrayList.Count > 0)
            {
                CardData card = tempArrayList[0];
                foreach (var objCard in tempArrayList)
                {
                    if (objCard.suitCard != card.suitCard)
                    {
                        return false;
                    }
                }
            } else
            {
                return false;
            }
            return true;                   
        }
        /// <summary>
        /// This and GetAllJoker call IsJokerCard with the same rank, so between them they split a
        /// list into two disjoint parts.
        /// </summary>
        private List<CardData> RemoveAllJoker(List<CardData> cardDataList, int rank = 0)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            return tempArrayList.Where(x => !x.IsJokerCard(rank)).ToList();
        }
        private List<CardData> GetAllJoker(List<CardData> cardDataList, int rank = 0)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            return tempArrayList.Where(x => x.IsJokerCard(rank)).ToList();
        }

        /// <summary>
        /// Uses the default joker rule; an empty list counts as all jokers and returns true.
        /// </summary>
        public bool IsAllJoker(List<CardData> cardDataList)
        {
            List<CardData> tempArrayList = GetCloneCardDataList(cardDataList);
            if(tempArrayList.Count > 0)
            {
                return tempArrayList.All(x => x.IsJokerCard());
            }
            return true;
        }

        #endregion PRIVATE-METHODS

        #endregion CARD-VARIETY

        #region CARD-SORT

        /// <summary>
        /// Sorts the passed list in place, unlike the checks, which sort copies.
        /// </summary>
        public void SortCardModelList(List<CardData> tempArrayList)
        {
            tempArrayList.Sort(new CardDataListComparer()); // sort using IComparer
        }

        /// <summary>
        /// Maps four fixed keys, to be used exactly as spelled here, to each suit's ranks in
        /// ascending order; cards of any other suit are left out, and a suit with no cards gets an
        /// empty list.
        /// </summary>
        public Dictionary<string, List<int>> GetSuitGroupedCardList(List<CardData> opencard)
        {
            Dictionary<string, List<int>> suitGroupCard = new Dictionary<string, List<int>>();
            List<CardData> i_CardModelReplica = GetCloneCardDataList(opencard);
            suitGroupCard.Add("HEARTS", i_CardModelReplica.Where(x => x.suitCard == CardSuit.Hearts).Select(x => x.rankCard).OrderBy(x => x).ToList());
            suitGroupCard.Add("CLUBS", i_CardModelReplica.Where(x => x.suitCard == CardSuit.Clubs).Select(x => x.rankCard).OrderBy(x => x).ToList());
            suitGroupCard.Add("SPAIDS", i_CardModelReplica.Where(x => x.suitCard == CardSuit.Spade).Select(x => x.rankCard).OrderBy(x => x).ToList());
            suitGroupCard.Add("DIAMONDS", i_CardModelReplica.Where(x => x.suitCard == CardSuit.Diamonds).Select(x => x.rankCard).OrderBy(x => x).ToList());
            return suitGroupCard;
        }

        /// <summary>
        /// Returns one relabelled entry per non-empty group and puts the penalty total, clamped to
        /// 0 to 80, in pointVal.
        /// </summary>
        public List<GroupCardData> IsValidDeclaredGroup(GroupCardData[] groupCards, out int pointVal)
        {
            pointVal = 0;
            bool hasFirstLife = false;
            bool hasSecondLife = false;
            bool hasPlayerSequence1 = false;
            bool hasPlayerSequence2 = false;
            List<GroupCardData> validSets = new List<GroupCardData>();
            // Visiting order comes from the incoming cardsCombination values, not the checked
            // type, and it decides which group claims each life: a non-pure sequence visited
            // before any pure sequence is charged points even if a pure one follows.
            foreach (var cardGrp in groupCards.OrderBy(x => x.cardsCombination))
            {
                GroupCardData resultGrp = new GroupCardData();
                CardsCombination grpType = this.findGroupCombination(cardGrp.cardDataArray);
                // The first pure sequence becomes the first life, the second fills the second
                // life, and further ones take the two spare sequence slots.
                if (grpType == CardsCombination.PURE_SEQUENCE)
                {
                    if (!hasFirstLife)
                    {
                        hasFirstLife = true;
                        resultGrp.cardsCombination = CardsCombination.FIRST_LIFE;
                    } else if (!hasSecondLife)
                    {
                        hasSecondLife = true;
                        resultGrp.cardsCombination = CardsCombination.PURE_SEQUENCE;
                    } else if (!hasPlayerSequence1)
                    {
                        hasPlayerSequence1 = true;
                        resultGrp.cardsCombination = CardsCombination.SEQUENCE;
                    } else if (!hasPlayerSequence2)
                    {
                        hasPlayerSequence2 = true;
                        resultGrp.cardsCombination = CardsCombination.SEQUENCE;
                    }
                } else if (grpType == CardsCombination.SEQUENCE)
                {
                    // Before a first life exists, a joker-assisted sequence cannot count, so its
                    // points are added; after that it fills the second life or a spare slot.
                    if (!hasFirstLife)
                    {
                        pointVal +=GetRankCount(new List<CardData>(cardGrp.cardDataArray));
                        resultGrp.cardsCombination = CardsCombination.FIRST_LIFE_REQUIRED;
                    }
                    else if (!hasSecondLife)
                    {
                        hasSecondLife = true;
                        resultGrp.cardsCombination = CardsCombination.SEQUENCE;
                    } else if (!hasPlayerSequence1)
                    {
                        hasPlayerSequence1 = true;
                        resultGrp.cardsCombination = CardsCombination.SEQUENCE;
                    }
                    else if (!hasPlayerSequence2)
                    {
                        hasPlayerSequence2 = true;
                        resultGrp.cardsCombination = CardsCombination.SEQUENCE;
                    }
                }
                else if (grpType == CardsCombination.SET)
                {
                    // A set counts only once both lives exist; before that its points are added
                    // under the matching REQUIRED label, so three kings met before the first life
                    // add 30.
                    if (!hasFirstLife)
                    {
                        pointVal += GetRankCount(new List<CardData>(cardGrp.cardDataArray));
                        resultGrp.cardsCombination = CardsCombination.FIRST_LIFE_REQUIRED;
                    }
                    else if (!hasSecondLife)
                    {
                        pointVal += GetRankCount(new List<CardData>(cardGrp.cardDataArray));
                        resultGrp.cardsCombination = CardsCombination.SECOND_LIFE_REQUIRED;
                    }
                    else if (!hasPlayerSequence1)
                    {
                        hasPlayerSequence1 = true;
                        resultGrp.cardsCombination = CardsCombination.SET;
                    }
                    else if (!hasPlayerSequence2)
                    {
                        hasPlayerSequence2 = true;
                        resultGrp.cardsCombination = CardsCombination.SET;
                    }
                }
                else if (grpType == CardsCombination.JOKER_ONLY)
                {
                    // Joker-only groups are kept in the result with no points.
                    resultGrp.cardsCombination = CardsCombination.JOKER_ONLY;
                }
                else if (grpType == CardsCombination.NONE)
                {
                    // Empty groups are left out of the returned list entirely.
                    continue;
                } else if (grpType == CardsCombination.INVALID)
                {
                    // Invalid groups add their non-joker points, so 4, 9, Q adds 4 + 9 + 10 = 23.
                    pointVal = pointVal + GetRankCount(new List<CardData>(cardGrp.cardDataArray));
                    resultGrp.cardsCombination = CardsCombination.INVALID;
                    LoggerUtils.Log(GetRankCount(new List<CardData>(cardGrp.cardDataArray)).ToString() + " points added " + grpType.ToString(),LogLevel.Verbose);
                }
                resultGrp.cardDataArray = cardGrp.cardDataArray;
                resultGrp.groupId = cardGrp.groupId;
                validSets.Add(resultGrp);
            }
            // GetRankCount caps each group separately, but the running total can pass 80 across
            // groups, so it is clamped again here.
            pointVal = Mathf.Clamp(pointVal, 0, 80);
            return validSets;
        }

        /// <summary>
        /// The checks run in order, so a group that fits several types gets the first match: pure
        /// sequence, sequence, set, joker-only, otherwise INVALID. A null or empty array gives
        /// NONE.
        /// </summary>
        public CardsCombination findGroupCombination(CardData[] cardDataArray)
        {
            if (cardDataArray == null || cardDataArray.Length == 0)
            {
                return CardsCombination.NONE;
            }
            List<CardData> cardDataList = new List<CardData>(cardDataArray);
            if (IsPureSequence(cardDataList))
            {
                return CardsCombination.PURE_SEQUENCE;
            }
            else if (IsValidSequence(cardDataList))
            {
                return CardsCombination.SEQUENCE;
            }
            else if (IsValidSet(cardDataList))
            {
                return CardsCombination.SET;
            }
            else if (IsAllJoker(cardDataList))
            {
                return CardsCombination.JOKER_ONLY;
            }
            else
            {
                return CardsCombination.INVALID;
            }
        }
        #endregion CARD-SORT
    }
}
