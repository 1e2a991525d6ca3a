/*
 * Serializable KYC data models: a collection wraps an array of card records, each with its proof
 * type, number, status, message and a list of image entries.
 */
using System;

namespace TorriVik
{
    [Serializable]
    public class KYCDetailsModelCollection
    {
        public KYCDetailsModel[] Data;
    }

    [Serializable]
    public class KYCDetailsModel
    {
        public string CardNumber;
        public KYCProofType CardType;
        public KYCImageModel[] KYCImageModels;
        public string CardMessage;
        public KYCStatusState CardStatus;

        /// <summary>
        /// Sets only the card type; every other field keeps its default until assigned.
        /// </summary>
        public KYCDetailsModel(KYCProofType cardType)
        {
            CardType = cardType;
        }
    }

    [Serializable]
    public class KYCImageModel
    {
        public string CardDisplayText;
        public string PhotoPicUrl;
    }
}
