/*
 * Fills a bank-details view from the current player's first bank entry, and switches between a
 * details card and an add-bank prompt. SetBankValue runs on every enable and picks one of three
 * looks: the details when BankStatus is set, saved details without that flag, or dimmed
 * placeholder labels. UpdateBankCardplayerDeatils shows the gold amount and then calls
 * ShowAddBank, which decides which of the two objects is active.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace TorriVik.JalmeLin
{
    public class BankDetailsDisplayRMP9 : MonoBehaviour
    {
        /// <summary>
        /// These four labels hold either stored values at full opacity or placeholder captions at
        /// half opacity.
        /// </summary>
        [SerializeField] private TMP_Text _accontName;
        [SerializeField] private TMP_Text _ifscCode;
        [SerializeField] private TMP_Text _accontNo;
        [SerializeField] private TMP_Text _bankName;
        /// <summary>
        /// Raised only when the first bank entry has BankStatus set, not when saved details are
        /// shown without it.
        /// </summary>
        public UnityEvent onValueChanged;
        [Header("Rummy Grass Variables")]
        [SerializeField] TMP_Text profileAmount;
        [SerializeField] TMP_Text winningAmount;
        [SerializeField] GameObject BankDetailsDisplay;
        [SerializeField] GameObject AddBank;

        /// <summary>
        /// Assigned in Awake, so it refers to the instance that ran Awake most recently.
        /// </summary>
        public static BankDetailsDisplayRMP9 Instance;

        private void Awake()
        {
            Instance = this;
        }
        /// <summary>
        /// Refreshes the labels each time the object is enabled, so reopening the view shows
        /// current player data.
        /// </summary>
        private void OnEnable()
        {
            SetBankValue();
        }
        private void OnDisable()
        {
        }
         

        /// <summary>
        /// Every branch reads entry 0 of GetBankDetails, so the player data must hold at least one
        /// bank entry.
        /// </summary>
        public void SetBankValue()
        {
            if (GameController.Instance.CurrentPlayerData.GetBankDetails()[0].BankStatus)
            {
                var bankDetails = GameController.Instance.CurrentPlayerData.GetBankDetails()[0];
                _accontName.text = bankDetails.AccName;
                _accontName.alpha = 1f;
                _ifscCode.text = bankDetails.IfscCode;
                _ifscCode.alpha = 1f;
                _accontNo.text = bankDetails.AccNumber;
                _accontNo.alpha = 1f;
                _bankName.text = bankDetails.BankName;
                _bankName.alpha = 1f;
                onValueChanged?.Invoke();
                 
            }
            else
            {

                // Compared with "" only, so a null BankName also takes this branch.
                if (GameController.Instance.CurrentPlayerData.GetBankDetails()[0].BankName != "")
                {
                    var savedDetails = GameController.Instance.CurrentPlayerData.GetBankDetails()[0];

                    _accontName.text = savedDetails.AccName;
                    _accontName.alpha = 1f;
                    _ifscCode.text = savedDetails.IfscCode;
                    _ifscCode.alpha = 1f;
                    _accontNo.text = savedDetails.AccNumber;
                    _accontNo.alpha = 1f;
                    _bankName.text = savedDetails.BankName;
                    _bankName.alpha = 1f;
                    // Returns before the placeholder block, and unlike the BankStatus branch it
                    // does not raise onValueChanged.
                    return;
                }
                // Placeholder captions at alpha 0.5 make the empty fields look dimmed next to real
                // values.
                _accontName.text = "Account Name";
                _accontName.alpha = 0.5f;
                _ifscCode.text = "IFSC Code";
                _ifscCode.alpha = 0.5f;
                _accontNo.text = "Account Number";
                _accontNo.alpha = 0.5f;
                _bankName.text = "Bank Name";
                _bankName.alpha = 0.5f;
            }

        }
        public void UpdateBankCardplayerDeatils()
        {
            // Updates the gold text first, then lets ShowAddBank pick which card is visible.
            profileAmount.text = CommonFunctions.Instance.GetAmountAbreviation(GameController.Instance.CurrentPlayerData.GetGoldVal(), true);
            ShowAddBank();
        }
        public void ShowAddBank()
        {
            // Exactly one of BankDetailsDisplay and AddBank ends up active: the card when
            // BankStatus is set, the add prompt otherwise.
            if (GameController.Instance.CurrentPlayerData.GetBankDetails()[0].BankStatus)
            {
                BankDetailsDisplay.SetActive(true);
                // This also overwrites the _bankName label that SetBankValue fills, and the
                // winnings text is refreshed only in this branch.
                _bankName.text = GameController.Instance.CurrentPlayerData.GetBankDetails()[0].BankName;
                winningAmount.text = CommonFunctions.Instance.GetAmountAbreviation(GameController.Instance.CurrentPlayerData.GetGoldWinningVal(), true);

                AddBank.SetActive(false);
                return;
            }
            BankDetailsDisplay.SetActive(false);
            AddBank.SetActive(true);
        }
    }
}
