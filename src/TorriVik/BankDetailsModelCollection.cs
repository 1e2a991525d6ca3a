/*
 * Serializable wrapper holding bank detail models in an array pre-sized to one element.
 */
using System;

namespace TorriVik
{
    [Serializable]
    public class BankDetailsModelCollection
    {
        public BankDetailsModel[] Data = new BankDetailsModel[1];
    }
}
