/*
 * Connects the bottom menu toggles to their panels and gates the cash tabs behind account checks.
 * Awake replaces the runtime listeners on four toggles and adds one listener to the add cash
 * button. Turning on add cash or withdraw runs the same chain of checks on the current player's
 * data: approved KYC, then a non-blank account number, then an approved account, and only then
 * shows the deposit or withdraw panel. A failed check shows an alert whose action returns to the
 * home tab, in some cases opening the KYC or bank panel first. Turning a tab off hides its panel.
 */
using TorriVik;
using TorriVik.JalmeLin;
using UnityEngine;
using UnityEngine.UI;
public class MenuTab : MonoBehaviour
{
    public Toggle homeToggle;
    public Toggle addCashToggle;
    public Toggle withdrawToggle;
    public Toggle profileToggle;
    
    public GameObject homePage;
    public static MenuTab instance;

    public Button addCashBtn;
    void Awake()
    {
        instance = this;
        // RemoveAllListeners clears only listeners added at runtime, so handlers wired in the
        // inspector stay attached.
        homeToggle.onValueChanged.RemoveAllListeners();
        homeToggle.onValueChanged.AddListener(OnClickHomeToggle);
        addCashToggle.onValueChanged.RemoveAllListeners();
        addCashToggle.onValueChanged.AddListener(OnClickAddCashToggle);
        withdrawToggle.onValueChanged.RemoveAllListeners();
        withdrawToggle.onValueChanged.AddListener(OnClickWithdrawToggle);
        profileToggle.onValueChanged.RemoveAllListeners();
        profileToggle.onValueChanged.AddListener(OnClickProfileToggle);
        // This listener is added without clearing the button's existing runtime listeners first.
        addCashBtn.onClick.AddListener(OnClickAddCashBtn);
    }

    public void ResetToggle()
    {
    }
    
    public void OnClickHomeToggle(bool isActive)
    {
        
    }

    public void OnClickAddCashToggle(bool isActive)
    {
        if (isActive)
        {
            // With approved KYC, the account number must be filled in and the account approved.
            // Example: approved KYC, an account number present and an account status of false
            // leads to the bank approval alert.
            if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
            {
                if (!string.IsNullOrWhiteSpace(GameController.Instance.CurrentPlayerData.GetAccountNumber()))
                {
                    if (GameController.Instance.CurrentPlayerData.GetAccountStatus())
                    {
                        UIController.Instance.DepositPanel.ShowMe();
                    }
                    else
                    {
                        // The Okay action returns to the home tab. That turns addCashToggle off,
                        // which runs this handler again with false and hides the deposit panel.
                        GameController.Instance.alertWindow.ShowMessageWithAction("Bank details must get approved to proceed further", OpenHomePage,
                                 "ALERT", "Okay");
                    }
                }
                else
                {
                    // The bank panel opens before the switch back to home, so the tab is closed
                    // while the user enters bank details.
                    GameController.Instance.alertWindow.ShowMessageWithAction("Bank details required to proceed further", () => { UIController.Instance.bankPanel.ShowMe(); OpenHomePage(); },
                              "ALERT", "Open Bank Details");
                }
            }
            else
            {


                // While KYC is awaiting approval, a missing account number is asked for first. If
                // an account number is present, the user is told to wait for KYC approval.
                if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
                {
                    if (string.IsNullOrWhiteSpace(GameController.Instance.CurrentPlayerData.GetAccountNumber()))
                    {
                        GameController.Instance.alertWindow.ShowMessageWithAction("Bank details required to proceed further", () => { UIController.Instance.bankPanel.ShowMe(); OpenHomePage(); },
                               "ALERT", "Open Bank Details");
                    }
                    else
                    {
                        GameController.Instance.alertWindow.ShowMessageWithAction("KYC details must get approved to proceed further", OpenHomePage,
                                 "ALERT", "Okay");
                    }
                }
                else
                {
                    // Any other KYC status sends the user to the KYC panel.
                    GameController.Instance.alertWindow.ShowMessageWithAction("KYC details required to proceed further", () => { UIController.Instance.KycPanel.ShowMe(); OpenHomePage(); },
                              "ALERT", "Open KYC");
                }

            }
        }
        else
        {

            UIController.Instance.DepositPanel.HideMe();
        }
    }

    public void OpenHomePage()
    {
        // Setting isOn fires a toggle's onValueChanged only when the value actually changes, so
        // only tabs that were on run their handler with false and hide their panels.
        homeToggle.isOn = true;
        withdrawToggle.isOn = false;
        addCashToggle.isOn = false;
        profileToggle.isOn = false;
    }

    /// <summary>
    /// Sets the toggle, or reruns its handler when it is already on, so the KYC and bank checks
    /// always run before the deposit panel is shown.
    /// </summary>
    public void OnClickAddCashBtn()
    {
        if (addCashToggle.isOn)
            OnClickAddCashToggle(true);
        else
            addCashToggle.isOn = true;
    }

    /// <summary>
    /// Uses the same checks and alerts as the add cash handler, but shows or hides the withdraw
    /// panel.
    /// </summary>
    public void OnClickWithdrawToggle(bool isActive)
   
    {
        if (isActive)
        {
            if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
            {
                if (!string.IsNullOrWhiteSpace(GameController.Instance.CurrentPlayerData.GetAccountNumber()))
                {
                    if (GameController.Instance.CurrentPlayerData.GetAccountStatus())
                    {
                        UIController.Instance.WithdrawPanel.ShowMe();
                    }
                    else
                    {
                        GameController.Instance.alertWindow.ShowMessageWithAction("Bank details must get approved to proceed further", OpenHomePage,
                                 "ALERT", "Okay");
                    }
                }
                else
                {
                    GameController.Instance.alertWindow.ShowMessageWithAction("Bank details required to proceed further", () => { UIController.Instance.bankPanel.ShowMe(); OpenHomePage(); },
                              "ALERT", "Open Bank Details");
                }
            }
            else
            {


                if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
                {
                    if (string.IsNullOrWhiteSpace(GameController.Instance.CurrentPlayerData.GetAccountNumber()))
                    {
                        GameController.Instance.alertWindow.ShowMessageWithAction("Bank details required to proceed further", () => { UIController.Instance.bankPanel.ShowMe(); OpenHomePage(); },
                               "ALERT", "Open Bank Details");
                    }
                    else
                    {
                        GameController.Instance.alertWindow.ShowMessageWithAction("KYC details must get approved to proceed further", OpenHomePage,
                                 "ALERT", "Okay");
                    }
                }
                else
                {
                    GameController.Instance.alertWindow.ShowMessageWithAction("KYC details required to proceed further", () => { UIController.Instance.KycPanel.ShowMe(); OpenHomePage(); },
                              "ALERT", "Open KYC");
                }

            }
        }
        else
        {

            UIController.Instance.WithdrawPanel.HideMe();
        }
    }

    public void OnClickProfileToggle(bool isActive)
    {
        // Profile has no checks; its panel simply follows the toggle.
        if (isActive)
        {
            UIController.Instance.profile.ShowMe();
        }
        else
        {

            UIController.Instance.profile.HideMe();
        }
    }
}
