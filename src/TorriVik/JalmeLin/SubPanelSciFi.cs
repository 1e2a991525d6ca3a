/*
 * Prompts the player to finish KYC and bank setup before withdrawing. The two buttons reset
 * BottomTabRummyportrait to Deposit, open UIController's KYC or bank panel and hide the parent
 * UIHandler. On enable, the panel hides itself once both KYC and the bank account are approved.
 * Otherwise it sets the status sprites and the button labels and interactable state from
 * CurrentPlayerData. OnWithDrawBtnClicked opens withdrawHandeler and chooses between the Holder
 * and AddBank objects.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.Events;

namespace TorriVik.JalmeLin
{
    public class SubPanelSciFi : UIHandler
    {
        public Image _kycImage;
        public Image _bankImage;
        /// <summary>
        /// Index 0 marks an approved state and index 1 anything else, so at least two sprites are
        /// needed.
        /// </summary>
        public Sprite[] _pic;
        [SerializeField]
        private Button kycBt, addBankBt;
        public GameObject AddBank,Holder;
        public static SubPanelSciFi Instance;
        public UIHandler withdrawHandeler;

        void Awake()
        {
            Instance = this;
            kycBt.onClick.AddListener(() => {
                BottomTabRummyportrait.Instance.ResetToggeleDepositforScifictionRummyKyc();
                UIController.Instance.KycPanel.ShowMe();
                // Requires the parent object to carry a UIHandler component.
                transform.parent.GetComponent<UIHandler>().HideMe();
            });
            addBankBt.onClick.AddListener(() => {
                BottomTabRummyportrait.Instance.ResetToggeleDepositforScifictionRummyBank();
                UIController.Instance.bankPanel.ShowMe();
                transform.parent.GetComponent<UIHandler>().HideMe();
            });
        }
        public override void HideMe()
        {
            UIController.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }

        public override void ShowMe()
        {
            UIController.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Back closes this panel through HideMe, which also removes it from the open-page list.
        /// </summary>
        public override void OnBack()
        {
            HideMe();
        }

        void OnEnable()
        {
            // Deactivating here does not stop the rest of OnEnable. The sprites are still set, but
            // the activeInHierarchy check then skips the label refresh.
            if (GameController.Instance.CurrentPlayerData.GetAccountStatus() && GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
            {
                gameObject.SetActive(false);
            }
            UpdatePicBank(GameController.Instance.CurrentPlayerData.GetAccountStatus());
            UpdatePicKyc(GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED);

            ForUpdateDetailofKYCButtonandAddBankButton();
        }
        public void ForUpdateDetailofKYCButtonandAddBankButton()
        {
            // Refreshes only when the bank details have a nonzero Length and the panel is active
            // in the hierarchy; otherwise the buttons keep their previous state.
            if(GameController.Instance.CurrentPlayerData.GetBankDetails().Length > 0 && gameObject.activeInHierarchy)
            {
                // The KYC button can be pressed only while KYC is neither pending nor approved.
                if(GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL || GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED) 
                {
                    kycBt.interactable = false;
                }
                else
                {
                    kycBt.interactable = true; 
                }
                // APPROVED gives "Approved", PENDING_FOR_APPROVAL gives "Pending", and any other
                // status gives "Go to KYC".
                kycBt.GetComponentInChildren<TMP_Text>().text = GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED ? "Approved" : GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL ?"Pending":"Go to KYC";
                // An account status of true gives "Approved". Otherwise a non-blank account name
                // gives "Pending", and a blank one gives "Add Bank".
                addBankBt.GetComponentInChildren<TMP_Text>().text =  GameController.Instance.CurrentPlayerData.GetAccountStatus() ? "Approved" : !string.IsNullOrWhiteSpace(GameController.Instance.CurrentPlayerData.GetAccountName()) ? "Pending" : "Add Bank";
                // The "Pending" check reads the label just written, so changing that string also
                // changes when the button is disabled.
                if(GameController.Instance.CurrentPlayerData.GetAccountStatus() || addBankBt.GetComponentInChildren<TMP_Text>().text == "Pending")
                {
                    addBankBt.interactable = false;
                }
                else
                {
                    addBankBt.interactable = true; 
                }
                Debug.Log("Called Button Refersh to Wallet Withdraw");
            }
        }
        /// <summary>
        /// Every branch opens withdrawHandeler. Holder is shown only when KYC is approved, the
        /// account number is non-blank and the account status is true; every other combination
        /// shows AddBank instead.
        /// </summary>
        public void OnWithDrawBtnClicked()
        {
            if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
            {
                if (!string.IsNullOrWhiteSpace(GameController.Instance.CurrentPlayerData.GetAccountNumber()))
                {
                    if (GameController.Instance.CurrentPlayerData.GetAccountStatus())
                    {
                        withdrawHandeler.ShowMe();
                        Holder.SetActive(true);
                        AddBank.SetActive(false);
                    }
                    else
                    {
                        withdrawHandeler.ShowMe();
                        Holder.SetActive(false);
                        AddBank.SetActive(true);
                    }
                }
                else
                {
                    withdrawHandeler.ShowMe();
                        Holder.SetActive(false);
                        AddBank.SetActive(true);
                }
            }
            else if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
            {
                withdrawHandeler.ShowMe();
                        Holder.SetActive(false);
                        AddBank.SetActive(true);
            }
            else
            {
                withdrawHandeler.ShowMe();
                        Holder.SetActive(false);
                        AddBank.SetActive(true);
            }
        }

        /// <summary>
        /// true selects _pic[0] and false selects _pic[1].
        /// </summary>
        public void UpdatePicBank(bool val)
        {
            _bankImage.sprite = _pic[val ? 0 : 1];
        }
        public void UpdatePicKyc(bool val)
        {
            _kycImage.sprite = _pic[val ? 0 : 1];
        }
    }
}
