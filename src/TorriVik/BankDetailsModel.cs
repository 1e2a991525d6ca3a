using System;

namespace TorriVik
{
    /// <summary>
    /// One bank account of the player, as kept in the read-only data "BankDetails". BankStatus is
    /// true once the account has been approved; a saved account with a bank name but no approval
    /// is pending.
    /// </summary>
    [Serializable]
    public class BankDetailsModel
    {
        public string AccName;
        public string AccNumber;
        public string IfscCode;
        public string BankName;
        /// <summary>
        /// 1 marks the account used for withdrawals.
        /// </summary>
        public int IsDefault;
        /// <summary>
        /// The reviewer's note, e.g. why an account was not approved.
        /// </summary>
        public string BankMessage;
        /// <summary>
        /// When the account was saved, in Unix seconds; 0 when unknown.
        /// </summary>
        public long UpdatedOn;
        public bool BankStatus;

        public BankDetailsModel(string accName, string accNumber, string ifscCode, string bankName, int isDefault, string bankMessage, long updatedOn, bool bankStatus)
        {
            AccName = accName;
            AccNumber = accNumber;
            IfscCode = ifscCode;
            BankName = bankName;
            IsDefault = isDefault;
            BankMessage = bankMessage;
            UpdatedOn = updatedOn;
            BankStatus = bankStatus;
        }
    }
}
