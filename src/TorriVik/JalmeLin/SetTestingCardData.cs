/*
 * Shows one player's name and cards in a fixed row of card views: the cards fill the views in
 * order, and every view past the last card gets a new, empty CardData, so the cards may not
 * outnumber the views.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace TorriVik.JalmeLin
{
    public class SetTestingCardData : MonoBehaviour
    {
        public List<CardDesign> cardList = new List<CardDesign>();
        public TextMeshProUGUI playerName;

        public void SetCardDetails(string name, CardData[] cards)
        {
            playerName.text = name;
            int count = 0;
            foreach (CardData data in cards)
            {
                cardList[count].SetCardModel(data);
                count++;
            }
            for (int i = count; i < cardList.Count; i++)
            {
                cardList[i].SetCardModel(new CardData());
            }
        }
    }
}
