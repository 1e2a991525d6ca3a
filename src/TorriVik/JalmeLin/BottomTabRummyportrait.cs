/*
 * Drives a five-tab bottom bar: each entry of Buttons is a toggle whose value change runs the
 * matching OnClickToggle method, which plays an Animator clip and shows or hides a panel. The same
 * code serves two layouts. When AniamtionObj has entries, each tab lights its highlight object and
 * drives UIController panels. When it is empty, the tab tints its Bg image, shows its text label
 * and drives the local settings, profile and wallet handlers. The shared isDisable flag lets the
 * Show and Reset methods flip several toggles in code without the first four handlers reacting,
 * after which those methods apply the chosen tab's visuals themselves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class BottomTabRummyportrait : MonoBehaviour
    {
        public Toggle[] Buttons;
        public Animator[] ButtonClips;
        public GameObject[] text;
        public GameObject[] AniamtionObj;
        public SettingsHandler settings;
        public ProfileHandeler profile;
        public walletShieldRummy wallet;
        public DepositHandeler deposit;
        public Image[] Bg;
        public MenuPanelRummyRed menu;
        /// <summary>
        /// Set in Awake so other scripts can reach the bar; the last instance to wake replaces any
        /// earlier one.
        /// </summary>
        public static BottomTabRummyportrait Instance;
        public UIHandler transactionHistory;
        [Header("Rummy Neon Variables")]
        public GameObject GameMode;
        public UIHandler Withdraw;
        public UIHandler Deposit;
        public Button Settings;
        public Button Profile;
        public Button Cash;
        public Toggle GameTog;
        public Toggle DepositTog;
        public Toggle WithdrawTog;
        public Toggle HistoryTog;
        public ToggleGroup toggleGroup;
        
        [Header("RummyPink Variables")]
        public Toggle Wallet;
        public UIHandler WalletPanel;

        [Header("Scifi / DarkRummy Variables")]
        public UIHandler BankDeatils;
        public UIHandler Kyc;
        /// <summary>
        /// While true, OnClickToggle1 to OnClickToggle4 return at once, so isOn changes made in
        /// code don't replay their clips or panels.
        /// </summary>
        private bool isDisable = false;
        /// <summary>
        /// Buttons needs at least five entries; each listener ignores the new bool, and each
        /// handler re-reads isOn from its own toggle.
        /// </summary>
        public void Awake()
        {
            Instance = this;
            Buttons[0].onValueChanged.AddListener(delegate { OnClickToggle1(); });
            Buttons[1].onValueChanged.AddListener(delegate { OnClickToggle2(); });
            Buttons[2].onValueChanged.AddListener(delegate { OnClickToggle3(); });
            Buttons[3].onValueChanged.AddListener(delegate { OnClickToggle4(); });
            Buttons[4].onValueChanged.AddListener(delegate { OnClickToggle5(); });


        }
        void OnEnable()
        {
            // Runs on every enable, so each time the bar is enabled it restarts on tab 0.
            ResetToggele();
        }
        /// <summary>
        /// Tab 0 opens no panel; selecting it only updates visuals, with full alpha 1 when on, and
        /// alpha 0.6 with the label hidden when off.
        /// </summary>
        public void OnClickToggle1()
        {
            if (isDisable) return;

            if (Buttons[0].isOn)
            {
                if (AniamtionObj.Length != 0)
                {
                    AniamtionObj[0].SetActive(true);
                    ButtonClips[0].Play("mainmenu");
                }
                else
                {
                    ButtonClips[0].Play("Bank");
                    Bg[0].color = new Color(1, 1, 1, 1);
                    text[0].SetActive(true);
                }


            }
            else
            {

                if (AniamtionObj.Length != 0)
                {
                    AniamtionObj[0].SetActive(false);
                }
                else
                {
                    Bg[0].color = new Color(1, 1, 1, 0.6f);
                    text[0].SetActive(false);
                }
            }

        }
        /// <summary>
        /// Tab 1 opens UIController's bankPanel in the animated layout and DepositPanel in the
        /// tinted layout, and hides the same panel when switched off.
        /// </summary>
        public void OnClickToggle2()
        {
            if (isDisable) return;

            if (Buttons[1].isOn)
            {
                if (AniamtionObj.Length != 0)
                {
                    AniamtionObj[1].SetActive(true);
                    ButtonClips[1].Play("bank");
                    UIController.Instance.bankPanel.ShowMe();
                }
                else
                {
                    ButtonClips[1].Play("Shop");
                    Bg[1].color = new Color(1, 1, 1, 1);
                    UIController.Instance.DepositPanel.ShowMe();
                    text[1].SetActive(true);
                }
            }
            else
            {
                if (AniamtionObj.Length != 0)
                {
                    AniamtionObj[1].SetActive(false);

                    UIController.Instance.bankPanel.HideMe();
                }
                else
                {
                    Bg[1].color = new Color(1, 1, 1, 0.6f);
                    UIController.Instance.DepositPanel.HideMe();
                    text[1].SetActive(false);
                }
            }
        }
        /// <summary>
        /// Withdraw opens only when KYC is APPROVED, the account number is neither null nor
        /// whitespace, and GetAccountStatus is true. Each failing check shows an alert whose action
        /// is ResetToggele, which sends the bar back to tab 0. Example: approved KYC with account
        /// number "  " fails IsNullOrWhiteSpace and gives the bank-details-required alert.
        /// </summary>
        public void OnWithDrawBtnClicked()
        {
            if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
            {
                if (!string.IsNullOrWhiteSpace(GameController.Instance.CurrentPlayerData.GetAccountNumber()))
                {
                    if (GameController.Instance.CurrentPlayerData.GetAccountStatus() == true)
                        UIController.Instance.WithdrawPanel.ShowMe();
                    else
                        GameController.Instance.alertWindow.ShowMessageWithAction("Bank details must get approved to proceed further", ResetToggele , "ALERT", "Okay", "#FFFFFF");
                }
                else
                    GameController.Instance.alertWindow.ShowMessageWithAction("Bank details required to proceed further", ResetToggele, "ALERT", "Okay", "#FFFFFF");
            }
            else
            {
                // Any KYC state other than APPROVED or PENDING_FOR_APPROVAL falls through to the
                // details-required message.
                if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
                {
                    GameController.Instance.alertWindow.ShowMessageWithAction("KYC details must get approved to proceed further", ResetToggele, "ALERT", "Okay", "#FFFFFF");
                }
                else
                {
                    GameController.Instance.alertWindow.ShowMessageWithAction("KYC details required to proceed further", ResetToggele, "ALERT", "Okay", "#FFFFFF");
                }
            }
        }

        public void OnDepositBtnClick()
        {
        }

        /// <summary>
        /// In the animated layout, tab 2 runs the withdraw eligibility checks, so a failed check
        /// resets the bar right after this tab turns on. The tinted layout shows the wallet handler
        /// instead.
        /// </summary>
        public void OnClickToggle3()
        {
            if (isDisable) return;

            if (Buttons[2].isOn)
            {
                if (AniamtionObj.Length != 0)
                {
                    AniamtionObj[2].SetActive(true);
                    ButtonClips[2].Play("withdraw");
                    OnWithDrawBtnClicked();
                }
                else
                {
                    ButtonClips[2].Play("wallet");
                    Bg[2].color = new Color(1, 1, 1, 1);
                    wallet.ShowMe();
                    text[2].SetActive(true);
                }
            }

            else
            {
                if (AniamtionObj.Length != 0)
                {
                    AniamtionObj[2].SetActive(false);
                    UIController.Instance.WithdrawPanel.HideMe();
                }
                else
                {
                    Bg[2].color = new Color(1, 1, 1, 0.6f);
                    wallet.HideMe();
                    text[2].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Selects tab 3 from code: the guard keeps the first four handlers silent while the
        /// toggles change, then the deposit visuals and panel are applied by hand. OnClickToggle5
        /// has no guard, so switching Buttons[4] off here still runs its off branch.
        /// </summary>
        public void ShowDeposit()
        {
            // Clears every highlight first, so only the ones re-enabled below stay lit.
            foreach (var item in AniamtionObj)
            {
                item.SetActive(false);
            }
            isDisable = true;
            Buttons[0].isOn = false;
            Buttons[1].isOn = false;
            Buttons[2].isOn = false;
            Buttons[4].isOn = false;
            Buttons[3].isOn = true;
            UIController.Instance.DepositPanel.ShowMe();
            isDisable = false;
            // In the animated layout, tab 0's highlight is lit as well as tab 3's.
            if (AniamtionObj.Length != 0)
                AniamtionObj[0].SetActive(true);
            if (AniamtionObj.Length != 0)
            {
                AniamtionObj[3].SetActive(true);
                ButtonClips[3].Play("depositanimation");
                UIController.Instance.DepositPanel.ShowMe();
            }
            else
            {
                // In the tinted layout, tab 3 maps to the settings handler, matching
                // OnClickToggle4.
                ButtonClips[3].Play("settings");
                Bg[3].color = new Color(1, 1, 1, 1);
                settings.ShowMe();
            }
        }
        /// <summary>
        /// Selects tab 4 in code and shows UIController's profile panel. It then applies the tinted
        /// visuals directly: Bg[4] goes to full alpha with its label on, while tab 0 is dimmed to
        /// 0.6 and its label hidden.
        /// </summary>
        public void ShowProfile()
        {
            isDisable = true;
            Buttons[0].isOn = false;
            Buttons[1].isOn = false;
            Buttons[2].isOn = false;
            Buttons[4].isOn = true;
            Buttons[3].isOn = false;
            UIController.Instance.profile.ShowMe();
            isDisable = false;
            // OnClickToggle5 disables this Animator when its tab turns off, so it must be
            // re-enabled before Play.
            ButtonClips[4].enabled = true;
            ButtonClips[4].Play("profile");
            Bg[4].color = new Color(1, 1, 1, 1);
            text[4].SetActive(true);
            UIController.Instance.profile.ShowMe();
            Bg[0].color = new Color(1, 1, 1, 0.6f);
            text[0].SetActive(false);

        }
        /// <summary>
        /// Marks tab 1 as selected without running its handler, shows the profile panel, and leaves
        /// the bar's animation to ChangeBottomAnimation.
        /// </summary>
        public void ShowProfileHub()
        {
            isDisable = true;
            Buttons[0].isOn = false;
            Buttons[1].isOn = true;
            Buttons[2].isOn = false;
            Buttons[4].isOn = false;
            Buttons[3].isOn = false;
            UIController.Instance.profile.ShowMe();
            isDisable = false;
            ChangeBottomAnimation.Instance.OpenProfile();

        }
        /// <summary>
        /// Returns the bar to tab 0. Every highlight is cleared, and with the guard set the other
        /// four toggles go off and tab 0 goes on. Tab 0's visuals are then applied here because its
        /// handler was skipped. Also used as the alert action after a failed withdraw check.
        /// </summary>
        public void ResetToggele()
        {
            Debug.LogWarning("Reset Called");
            foreach (var item in AniamtionObj)
            {
                item.SetActive(false);
            }
            isDisable = true;
            Buttons[1].isOn = false;
            Buttons[2].isOn = false;
            Buttons[3].isOn = false;
            Buttons[4].isOn = false;
            Buttons[0].isOn = true;
            isDisable = false;
            if (AniamtionObj.Length != 0)
            {
                AniamtionObj[0].SetActive(true);
                ButtonClips[0].Play("mainmenu");
                
            }
            else
            {
                ButtonClips[0].Play("Bank");
                Bg[0].color = new Color(1, 1, 1, 1);
                text[0].SetActive(true);
                // Dims every other tab; for example, with five Bg images, indices 1 to 4 go to
                // alpha 0.6. text must have at least as many entries as Bg.
                for (int i = 1; i < Bg.Length; i++)
                {
                    Bg[i].color = new Color(1, 1, 1, 0.6f);
                    text[i].SetActive(false);
                }
            }
        }
        public void ResetToggeleDepositforScifictionRummy()
        {
        }
        public void ResetToggeleDepositforScifictionRummyBank()
        {
        }
        public void ResetToggeleDepositforScifictionRummyKyc()
        {
        }


        /// <summary>
        /// Tab 3 drives UIController's DepositPanel in the animated layout and the settings handler
        /// in the tinted one.
        /// </summary>
        public void OnClickToggle4()
        {
            if (isDisable) return;

            if (Buttons[3].isOn)
            {
                if (AniamtionObj.Length != 0)
                {
                    AniamtionObj[3].SetActive(true);
                    ButtonClips[3].Play("depositanimation");
                    UIController.Instance.DepositPanel.ShowMe();
                }
                else
                {
                    ButtonClips[3].Play("settings");
                    Bg[3].color = new Color(1, 1, 1, 1);
                    settings.ShowMe();
                    text[3].SetActive(true);
                }

            }
            else
            {
                if (AniamtionObj.Length != 0)
                {
                    AniamtionObj[3].SetActive(false);
                    UIController.Instance.DepositPanel.HideMe();

                }
                else
                {
                    Bg[3].color = new Color(1, 1, 1, 0.6f);
                    settings.HideMe();
                    text[3].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Tab 4 has no isDisable check, so it also reacts when code sets Buttons[4]. The animated
        /// layout opens TransactionHistory; the tinted layout opens the profile handler.
        /// </summary>
        public void OnClickToggle5()
        {
            if (Buttons[4].isOn)
            {
                if (AniamtionObj.Length != 0)
                {
                    AniamtionObj[4].SetActive(true);
                    ButtonClips[4].Play("KycAnimations");
                    UIController.Instance.TransactionHistory.ShowMe();
                }
                else
                {
                    ButtonClips[4].enabled = true;
                    ButtonClips[4].Play("profile");
                    Bg[4].color = new Color(1, 1, 1, 1);
                    profile.ShowMe();
                    text[4].SetActive(true);
                }
            }

            else
            {
                if (AniamtionObj.Length != 0)
                {
                    AniamtionObj[4].SetActive(false);
                    UIController.Instance.TransactionHistory.HideMe();
                }
                else
                {
                    Bg[4].color = new Color(1, 1, 1, 0.6f);
                    // Disabling the Animator halts its clip while the tab is inactive; the on
                    // branch and ShowProfile re-enable it before playing.
                    ButtonClips[4].enabled = false;
                    profile.HideMe();
                    text[4].SetActive(false);
                }
            }
        }
    }
}
