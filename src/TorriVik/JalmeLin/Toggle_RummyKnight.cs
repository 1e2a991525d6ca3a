/*
 * Drives a three-tab wallet screen: Deposit, Withdraw and TransactionHistory toggles in one group,
 * each switching its own panel and the balance label. Awake wires each toggle's value change to
 * its handler, so a handler runs both when its tab turns on and when it turns off. The withdraw
 * and deposit panels open through a check on the current player's KYC status, account number and
 * account status. That check picks either the full panel or an add-bank or overlay view. OnEnable
 * and ShowMe both make Deposit the selected tab again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TorriVik.JalmeLin
{
    public class Toggle_RummyKnight : UIHandler
    {
        public UIHandler withdrawHandeler, depositPanel, transactionHistory;

        /// <summary>
        /// Deposit, Withdraw & TransactionHistory
        /// </summary>
        public Toggle Deposit, Withdraw, TransactionHistory;

        public ToggleGroup toggroup;

        /// <summary>
        /// Withdraw Panel ELements
        /// </summary>
        public GameObject AddBank, Holder;
        public GameObject DepositOverlay, DepositPopup;
        /// <summary>
        /// Set in Awake, so it refers to the most recently awakened instance.
        /// </summary>
        public static Toggle_RummyKnight Instance;

        public TMP_Text balaceText;

        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }

        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
            // Forbidding switch-off stops the user from deselecting the current tab, so one of the
            // three stays selected.
            toggroup.allowSwitchOff = false;
            Deposit.isOn = true;
        }

        public override void OnBack()
        {
            HideMe();
        }

        private void Awake()
        {
            Instance = this;
            // The new value is ignored; each handler reads its own toggle's isOn instead.
            Deposit.onValueChanged.AddListener((a) => OnToggleDeposit());
            Withdraw.onValueChanged.AddListener((a) => OnToggleWithdraw());
            TransactionHistory.onValueChanged.AddListener((a) => OnToggleHistory());
        }

        public void OnToggleDeposit()
        {
            if (Deposit.isOn)
            {
                OnDepositBtnClick();
                // The bottom tab bar is shown for Deposit and hidden for Withdraw, and only when
                // that singleton exists.
                if (BottomTabRummyportrait.Instance != null)
                {
                    BottomTabRummyportrait.Instance.gameObject.SetActive(true);
                    BottomTabRummyportrait.Instance.OnClickToggle3();
                }
                if (balaceText != null)
                {
                    balaceText.text = "Available balance";
                }
                Debug.Log("Called Deposit ");
                transactionHistory.HideMe();
                withdrawHandeler.HideMe();
            }
            else
            {
                // Turning Deposit off hides its panel and switches the label to the winning
                // balance; the tab being turned on also runs its handler and may change the label
                // again.
                depositPanel.HideMe();
                if (balaceText != null)
                {
                    balaceText.text = "Available winning balance";
                }
                Debug.Log("Called Deposit off ");
            }
        }

        public void ResetToggle()
        {
            // Switch-off is allowed while the three values are set, so the group does not overrule
            // the explicit off assignments; it is then forbidden again. Setting Deposit on fires
            // OnToggleDeposit through the Awake listener.
            toggroup.allowSwitchOff = true;
            Deposit.isOn = true;
            Withdraw.isOn = false;
            TransactionHistory.isOn = false;
            toggroup.allowSwitchOff = false;
        }

        public void OnToggleWithdraw()
        {
            if (Withdraw.isOn)
            {
                OnWithDrawBtnClicked();
                if (BottomTabRummyportrait.Instance != null)
                {
                    BottomTabRummyportrait.Instance.gameObject.SetActive(false);
                }

                depositPanel.HideMe();
                transactionHistory.HideMe();
            }
            else
            {
                // Leaving Withdraw shows the deposit panel without going through the
                // OnDepositBtnClick check.
                withdrawHandeler.HideMe();

                depositPanel.ShowMe();

            }
        }

        public void OnToggleHistory()
        {
            if (TransactionHistory.isOn)
            {
                transactionHistory.ShowMe();
                if (balaceText != null)
                {
                    balaceText.text = "Available balance";
                }
                depositPanel.HideMe();
                withdrawHandeler.HideMe();
            }
            else
            {
                transactionHistory.HideMe();

                if (balaceText != null)
                {
                    balaceText.text = "Available winning balance";

                }

            }
        }

        private void OnEnable()
        {
            if (balaceText != null)
            {
                balaceText.text = "Available balance";
            }
            // Runs each time the screen is enabled, so it reopens on Deposit with the plain
            // balance label.
            ResetToggle();
        }

        public void OnWithDrawBtnClicked()
        {
            // Holder appears only when KYC is APPROVED, the account number is not blank and
            // GetAccountStatus returns true. Every other case shows AddBank, including
            // PENDING_FOR_APPROVAL and any other KYC state; an approved player with an account
            // number but a false account status also gets AddBank.
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
            {
                if (!string.IsNullOrWhiteSpace(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountNumber()))
                {
                    if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountStatus())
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
            else if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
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

        public void OnDepositBtnClick()
        {
            // When the deposit handler does not need verification, the panel is shown as it is,
            // and DepositPopup and DepositOverlay keep their last state.
            if (depositPanel.GetComponent<DepositHandeler>().NeedVerification)
            {
                // With verification on, the same three checks as for withdrawal decide: if all
                // pass, DepositPopup is shown, and any failure shows DepositOverlay instead.
                if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
                {
                    if (!string.IsNullOrWhiteSpace(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountNumber()))
                    {
                        if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountStatus())
                        {
                            depositPanel.ShowMe();
                            DepositPopup.SetActive(true);
                            DepositOverlay.SetActive(false);
                        }
                        else
                        {
                            depositPanel.ShowMe();
                            DepositPopup.SetActive(false);
                            DepositOverlay.SetActive(true);
                        }
                    }
                    else
                    {
                        depositPanel.ShowMe();
                        DepositPopup.SetActive(false);
                        DepositOverlay.SetActive(true);
                    }
                }
                else if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
                {
                    depositPanel.ShowMe();
                    DepositPopup.SetActive(false);
                    DepositOverlay.SetActive(true);
                }
                else
                {
                    depositPanel.ShowMe();
                    DepositPopup.SetActive(false);
                    DepositOverlay.SetActive(true);
                }
            }
            else
            {
                depositPanel.ShowMe();
            }
        }
    }
}
