/*
 * Switches the bottom tabs (Profile, Bank, Settings) and the Deposit, Withdraw and History toggles
 * inside the bank tab. Each tab method shows one UIHandler, hides the others and the UIController
 * bank and KYC panels, and swaps sprites from pics to highlight one bottom icon. The toggles route
 * to UIController's deposit, withdraw and history panels. Withdraw is checked against the player's
 * KYC and bank state, and each refusal shows an alert that returns to Deposit. TabOpen and
 * TabClose slide this RectTransform with DOTween. SwipeDetector reaches ResetToggle through the
 * static Instance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class SoftRummyTabsHandler : MonoBehaviour
    {
        public UIHandler Profile;
        public UIHandler settings;
        public UIHandler Bank;
        public Toggle Deposit, Withdraw, History;
        public ToggleGroup val;
        /// <summary>
        /// Icon i uses pics[i] when its tab is active and pics[i+3] otherwise. For example, the
        /// Profile tab sets 0, 4, 5, so pics needs at least six sprites and BottomIcons needs three
        /// images.
        /// </summary>
        public Sprite[] pics;
        public Image[] BottomIcons;
        /// <summary>
        /// Set in Awake, so the most recently awakened instance is the one other scripts reach.
        /// </summary>
        public static SoftRummyTabsHandler Instance;
        public void Awake()
        {
            Instance = this;
            // Runtime listeners are cleared before one is added, so each toggle ends up with
            // exactly one runtime handler.
            Deposit.onValueChanged.RemoveAllListeners();
            Deposit.onValueChanged.AddListener(OnclickDeposit);
            Withdraw.onValueChanged.RemoveAllListeners();
            Withdraw.onValueChanged.AddListener(OnclickWithdraw);
            History.onValueChanged.RemoveAllListeners();
            History.onValueChanged.AddListener(Onclickhistory);
        }

        /// <summary>
        /// Each enable returns to Deposit with the Bank icon highlighted (sprites 3, 1, 5).
        /// </summary>
        private void OnEnable()
        {
            ResetToggle();
            BottomIcons[0].sprite = pics[3];
            BottomIcons[1].sprite = pics[1];
            BottomIcons[2].sprite = pics[5];
        }
        public void EnableProfileTab()
        {
            BottomIcons[0].sprite = pics[0];
            BottomIcons[1].sprite = pics[4];
            BottomIcons[2].sprite = pics[5];

            Profile.ShowMe();
            UIController.Instance.bankPanel.HideMe();
            UIController.Instance.KycPanel.HideMe();

            Bank.HideMe();
            settings.HideMe();
        }
        public void EnablebankTab()
        {
            BottomIcons[0].sprite = pics[3];
            BottomIcons[1].sprite = pics[1];
            BottomIcons[2].sprite = pics[5];
            Profile.HideMe();
            UIController.Instance.bankPanel.HideMe();
            UIController.Instance.KycPanel.HideMe();
            Bank.ShowMe();
            settings.HideMe();
            // ResetToggle also reapplies sprites 3, 1, 5 and shows Deposit, so the bank tab always
            // opens on Deposit.
            ResetToggle();
        }
        public void EnablesettingsTab()
        {
            BottomIcons[0].sprite = pics[3];
            BottomIcons[1].sprite = pics[4];
            BottomIcons[2].sprite = pics[2];
            Profile.HideMe();
            UIController.Instance.bankPanel.HideMe();
            UIController.Instance.KycPanel.HideMe();
            Bank.HideMe();
            settings.ShowMe();
        }
       
        public void TabClose()
        {
            // The slide ends at y = 1050 over 0.3 s. ResetToggle runs right away, not when the
            // tween completes.
            gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 1050, 0), 0.3f).OnComplete(() =>
            {
            }
            );
            ResetToggle();

        }
        public void TabOpen()
        {
            // The open position depends on orientation: y = 2900 in portrait, 1950 in landscape.
            if (OrientationManager.Instance.isPortrait)
            {
                gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 2900, 0), 0.3f).OnComplete(() =>
                {
                }
                );
            }
            else
            {
                gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 1950, 0), 0.3f).OnComplete(() =>
                {
                }
                );
            }
        }
        /// <summary>
        /// onValueChanged fires for both on and off, so only the switch-on acts.
        /// </summary>
        public void OnclickDeposit(bool isActive)
        {
            if (isActive)
            {
                UIController.Instance.DepositPanel.ShowMe();
                UIController.Instance.WithdrawPanel.HideMe();
                UIController.Instance.TransactionHistory.HideMe();
            }
        }
        public void OnclickWithdraw(bool isActive)
        {
            if (isActive)
            {
                // The gates run in order: KYC approved, then a non-empty account number, then an
                // account status of true. Only when all three pass does the Withdraw panel open;
                // each failure has its own alert.
                if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
                {
                    if (!string.IsNullOrEmpty(GameController.Instance.CurrentPlayerData.GetAccountNumber()))
                    {
                        if (GameController.Instance.CurrentPlayerData.GetAccountStatus())
                        {
                            UIController.Instance.WithdrawPanel.ShowMe();
                            UIController.Instance.DepositPanel.HideMe();
                            UIController.Instance.TransactionHistory.HideMe();
                        }
                        else
                        {
                            GameController.Instance.alertWindow.ShowMessageWithAction("Bank details must get approved to proceed further", ResetToggleWithDraw, "ALERT", "Okay", "#FFFFFF");
                        }
                    }
                    else
                    {
                        GameController.Instance.alertWindow.ShowMessageWithAction("Bank details required to proceed further", ResetToggleWithDraw, "ALERT", "Okay", "#FFFFFF");
                    }
                }
                else if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
                {
                    GameController.Instance.alertWindow.ShowMessageWithAction("KYC details must get approved to proceed further", ResetToggleWithDraw, "ALERT", "Okay", "#FFFFFF");
                }
                else
                {
                    // Any KYC status other than APPROVED or PENDING_FOR_APPROVAL ends here.
                    GameController.Instance.alertWindow.ShowMessageWithAction("KYC details required to proceed further", () =>
                    {
                        val.allowSwitchOff = true;
                        ResetToggleWithDraw();
                    }, "ALERT", "Okay", "#FFFFFF");
                }
            }
        }
        public void Onclickhistory(bool isActive)
        {
            if (isActive)
            {
                UIController.Instance.TransactionHistory.ShowMe();
                UIController.Instance.WithdrawPanel.HideMe();
                UIController.Instance.DepositPanel.HideMe();
            }
        }
        /// <summary>
        /// When assigning isOn changes the value, it raises onValueChanged. Deposit turning on runs
        /// OnclickDeposit(true), while Withdraw and History turning off do nothing. The explicit
        /// DepositPanel.ShowMe covers the case where Deposit was already on and no event fires.
        /// </summary>
        public void ResetToggle()
        {
            Withdraw.isOn = false;
            Deposit.isOn = true;
            History.isOn = false;

            UIController.Instance.DepositPanel.ShowMe();

            BottomIcons[0].sprite = pics[3];
            BottomIcons[1].sprite = pics[1];
            BottomIcons[2].sprite = pics[5];
            UIController.Instance.bankPanel.HideMe();
            UIController.Instance.KycPanel.HideMe();
            UIController.Instance.TransactionHistory.HideMe();
        }
        public void ResetToggleWithDraw()
        {
            // allowSwitchOff is raised so the group does not hold Withdraw on while no other
            // toggle is on yet. It is lowered again once Deposit is on.
            val.allowSwitchOff = true;
            Withdraw.isOn = false;
            Deposit.isOn = true;
            History.isOn = false;

            UIController.Instance.DepositPanel.ShowMe();
            UIController.Instance.TransactionHistory.HideMe();

            val.allowSwitchOff = false;
            BottomIcons[0].sprite = pics[3];
            BottomIcons[1].sprite = pics[1];
            BottomIcons[2].sprite = pics[5];
        }
    }
}
