/*
 * Debug panel that, in a two-player game during TURN_CARD_DRAW, lays out both hands, the open deck
 * and the closed deck in four SetTestingCardData rows. It then checks that no card appears twice
 * among them. The check seeds the cards list with the joker card and walks the hands, then the
 * open deck, then the closed deck, adding each non-empty card and stopping at the first repeat of
 * rank and suit. The panel only turns itself on when such a repeat is found; the rows are
 * refreshed either way.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace TorriVik.JalmeLin
{
    public class TestingCardDetailsPannel : MonoBehaviour
    {
        public TextMeshProUGUI details;
        public List<SetTestingCardData> testingData = new List<SetTestingCardData>();

        public bool avoid_firstjocker = false;

        public void UpdateCardDetails()
        {
            // Any other player count or state leaves the panel and its text untouched.
            if (GameManager.instance.gameState.players.Count == 2 && GameManager.instance.gameState.currentState == GameState.State.TURN_CARD_DRAW)
            {
                // The lock object is the cards list itself, which is cleared and refilled inside
                // it.
                lock (cards)
                {
                    details.text = "";

                    testingData[0].SetCardDetails(GameManager.instance.gameState.players[0].playerData.playerName, GameManager.instance.gameState.players[0].currentCards);
                    testingData[1].SetCardDetails(GameManager.instance.gameState.players[1].playerData.playerName, GameManager.instance.gameState.players[1].currentCards);
                    testingData[2].SetCardDetails("Open Deck", GameManager.instance.gameState.opencard.ToArray());
                    testingData[3].SetCardDetails("Close Deck", GameManager.instance.gameState.currentDeck.ToArray());

                    cards.Clear( );

                    // The flag is reset once per call and shared by all four loops, so across both
                    // hands and both decks a single repeated joker is let through; any later
                    // repeated joker is reported.
                    avoid_firstjocker = false;

                    // The joker card is seeded first, so a card in a hand or deck with the same
                    // rank and suit counts as a repeat; if the joker card is the seven of spades,
                    // a seven of spades in player 0's hand is reported at once.
                    cards.Add(GameManager.instance.gameState.jockerCard);

                    foreach (CardData data in GameManager.instance.gameState.players[0].currentCards)
                    {
                        // Rank 0 or a None suit marks an empty slot and is skipped.
                        if (data.rankCard != 0 && data.suitCard != CardSuit.None)
                        {
                            // Cards match on rank and suit only, so two equal cards from different
                            // sources count as a repeat.
                            if (cards.Exists(x => x.rankCard == data.rankCard && x.suitCard == data.suitCard))
                            {
                                if (data.rankCard == CardRank.JOKERS && !avoid_firstjocker)
                                {
                                    avoid_firstjocker = true;
                                }
                                else
                                {
                                    // The message names the first repeat found; the return means
                                    // no later card or source is checked.
                                    details.text = "issue card : " + data.rankCard + " - " + data.suitCard.ToString();
                                    gameObject.SetActive(true);
                                    return;
                                }
                            }
                            else
                            {
                                cards.Add(data);
                            }
                        }
                    }
                    // Same check for player 1's hand, continuing with the cards already gathered
                    // from player 0.
                    foreach (CardData data in GameManager.instance.gameState.players[1].currentCards)
                    {
                        if (data.rankCard != 0 && data.suitCard != CardSuit.None)
                        {
                            if (cards.Exists(x => x.rankCard == data.rankCard && x.suitCard == data.suitCard))
                            {
                                if (data.rankCard == CardRank.JOKERS && !avoid_firstjocker)
                                {
                                    avoid_firstjocker = true;
                                }
                                else
                                {
                                    details.text = "issue card : " + data.rankCard + " - " + data.suitCard.ToString();
                                    gameObject.SetActive(true);
                                    return;
                                }
                            }
                            else
                            {
                                cards.Add(data);
                            }
                        }
                    }
                    // Same check for the open deck against both hands and the seed.
                    foreach (CardData data in GameManager.instance.gameState.opencard)
                    {
                        if (data.rankCard != 0 && data.suitCard != CardSuit.None)
                        {
                            if (cards.Exists(x => x.rankCard == data.rankCard && x.suitCard == data.suitCard))
                            {
                                if (data.rankCard == CardRank.JOKERS && !avoid_firstjocker)
                                {
                                    avoid_firstjocker = true;
                                }
                                else
                                {
                                    details.text = "issue card : " + data.rankCard + " - " + data.suitCard.ToString();
                                    gameObject.SetActive(true);
                                    return;
                                }
                            }
                            else
                            {
                                cards.Add(data);
                            }
                        }
                    }
                    // Same check for the closed deck against everything gathered so far.
                    foreach (CardData data in GameManager.instance.gameState.currentDeck)
                    {
                        if (data.rankCard != 0 && data.suitCard != CardSuit.None)
                        {
                            if (cards.Exists(x => x.rankCard == data.rankCard && x.suitCard == data.suitCard))
                            {
                                if (data.rankCard == CardRank.JOKERS && !avoid_firstjocker)
                                {
                                    avoid_firstjocker = true;
                                }
                                else
                                {
                                    details.text = "issue card : " + data.rankCard + " - " + data.suitCard.ToString();
                                    gameObject.SetActive(true);
                                    return;
                                }
                            }
                            else
                            {
                                cards.Add(data);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cards seen so far in the check, rebuilt on each qualifying call; after a report it holds
        /// only the cards gathered before the repeat.
        /// </summary>
        public List<CardData> cards = new List<CardData>();
    }
}
