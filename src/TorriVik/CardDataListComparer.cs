/*
 * Orders CardData by rankCard ascending for sorting; cards of equal rank compare as 0 whatever
 * their suit, so two sevens tie.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorriVik
{
    public class CardDataListComparer : IComparer<CardData>
    {
        public int Compare(CardData l, CardData r)
        {
            int result = 0;

            if (l.rankCard > r.rankCard)
            {
                result = 1;
            }
            else if (l.rankCard < r.rankCard)
            {
                result = -1;
            }

            return result;
        }
    }
}
