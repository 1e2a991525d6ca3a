/*
 * Drives the wallet page. It shows the player's name, avatar, balances and KYC state, and routes
 * to the bank, withdraw, KYC, history and deposit panels held by UIController. Data is refreshed
 * on ShowMe and every time GameController raises onPlayerDataChanged while the page is enabled.
 * The withdraw button passes through a chain of checks first: KYC approval, then a saved account
 * number, then an approved account. Only after all three does it open the withdraw panel;
 * otherwise it shows an alert.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using UnityEngine.Networking;

namespace TorriVik.JalmeLin
{
    public class WalletHandeler : UIHandler
    {

        [SerializeField] public Image ProfileImage;
        public TextMeshProUGUI RealMoneyBalance;
        public TextMeshProUGUI ChipsBalance;
        public TextMeshProUGUI kycStatus;
        public TextMeshProUGUI PlayerAmount,PlayerName;
        public WithdrawHandeler withdrawHandeler;
        [SerializeField] public Image KYCIcon;
        public Button withDrawButton;
        public Sprite tick;
        public Sprite untick;
        /// <summary>
        /// When true, each navigation handler hides the wallet before opening the target panel.
        /// When false, the wallet stays open underneath.
        /// </summary>
        public bool isNeedHidePanner = false;
        /// <summary>
        /// Removing all listeners first means a click runs only OnWithDrawBtnClicked, even if other
        /// handlers were assigned in the inspector.
        /// </summary>
        void Awake()
        {
            if (withDrawButton)
            {
                withDrawButton.onClick.RemoveAllListeners();
                withDrawButton.onClick.AddListener(OnWithDrawBtnClicked);
            }
               
        }
        #region Global
        #region Cool Cards Rummy

        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);

        }
        public override void OnBack()
        {

            HideMe();
        }
        /// <summary>
        /// Each of these navigation handlers follows the same pattern: an optional self-hide
        /// controlled by isNeedHidePanner, then ShowMe on the matching UIController panel.
        /// </summary>
        public void OnBankDetailsClicked()
        {
            if (isNeedHidePanner)
            {
                this.HideMe();
            }
            SingletonMonoBehaviour<UIController>.Instance.bankPanel.ShowMe();
        }

        public void OnWithdrawPanelClicked()
        {
            if (isNeedHidePanner)
            {
                this.HideMe();
            }
            SingletonMonoBehaviour<UIController>.Instance.WithdrawPanel.ShowMe();
        }
        public void OnKycClicked()
        {
            if (isNeedHidePanner)
            {
                this.HideMe();
            }
            SingletonMonoBehaviour<UIController>.Instance.KycPanel.ShowMe();
        }
        public void OnHistoryClicked()
        {
            if (isNeedHidePanner)
            {
                this.HideMe();
            }
            SingletonMonoBehaviour<UIController>.Instance.HistoryPanel.ShowMe();
        }
        public void OnDepositClicked()
        {
            if (isNeedHidePanner)
            {
                this.HideMe();
            }
            SingletonMonoBehaviour<UIController>.Instance.DepositPanel.ShowMe();
        }

        /// <summary>
        /// Activating the object runs OnEnable, which subscribes and refreshes. The refresh is then
        /// repeated here, so the data is loaded twice when the page opens.
        /// </summary>
        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
            RefreshData();

        }

        /// <summary>
        /// The subscription is paired with OnDisable, so only an enabled wallet reacts to
        /// player-data changes. The immediate call fills the labels without waiting for the next
        /// change.
        /// </summary>
        private void OnEnable()
        {
            
            SingletonMonoBehaviour<GameController>.Instance.onPlayerDataChanged += UpdatePlayerData;
            UpdatePlayerData();
        }

        private void OnDisable()
        {
            SingletonMonoBehaviour<GameController>.Instance.onPlayerDataChanged -= UpdatePlayerData;

        }

        public void UpdatePlayerData()
        {

            RefreshData();
        }

        /// <summary>
        /// The nickname is truncated by CommonFunctions to 9 characters. The gold value feeds both
        /// PlayerAmount and the optional RealMoneyBalance, and the silver value feeds ChipsBalance.
        /// PlayerName, ProfileImage, PlayerAmount and kycStatus are used without null checks.
        /// </summary>
        public void RefreshData()
        {
            PlayerName.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetTruncatedPlayerName(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNickName(), 9);
            ProfileImage.sprite = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAvatarSprite();
            PlayerAmount.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal(), true);
            if (RealMoneyBalance)
            {
                RealMoneyBalance.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal(), true);
            }

            if (ChipsBalance)
            {
                ChipsBalance.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetSilverVal(), true);
            }

            // The KYC enum name has its underscores turned into spaces, so PENDING_FOR_APPROVAL
            // shows as "PENDING FOR APPROVAL".
            kycStatus.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus().ToString().Replace('_', ' ');
            if (KYCIcon != null)
            {
                // The tick sprite shows only for APPROVED. Every other status, pending included,
                // shows the untick sprite.
                if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
                {
                    KYCIcon.sprite = tick;
                }
                else
                {
                    KYCIcon.sprite = untick;
                }
            }

        }
        #endregion
        #endregion

        #region Cool Cards Rummy
        #endregion

        #region R_Color
        /// <summary>
        /// The checks run in this order: KYC status, then account number, then account status. A
        /// player with approved KYC but no account number therefore gets the "Bank details
        /// required" alert, even if the account status would fail too.
        /// </summary>
        public void OnWithDrawBtnClicked()
        {
                if(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
                {
                   
                    if (!String.IsNullOrEmpty(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountNumber()))
                    {
                        if(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountStatus() == true)
                        {
                            OnWithdrawPanelClicked();
                        }
                        else
                        {
                            SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Bank details must get approved to proceed further","ALERT","#FFFFFF",0);
                        }
                    }
                    else
                    {
                         SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Bank details required to proceed further","ALERT","#FFFFFF",0);

                    }
                    
                }
                else if(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
                {
                   SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("KYC details must get approved to proceed further","ALERT","#FFFFFF",0);
                }
                else
                {
                   SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("KYC details required to proceed further","ALERT","#FFFFFF",0);
                    
                }
        }
        #endregion
    }
}
