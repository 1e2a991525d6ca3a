/*
 * Reads the current player's KYC and bank-account states from the GameController singleton, then
 * sets each button's label and interactivity. Approved and pending states disable their button,
 * and only the remaining state leaves it clickable. The overlay stays visible until both are
 * approved.
 */
using System;
using TorriVik;
using UnityEngine;
using UnityEngine.UI;

public class VerificationOverlayPanelHandler : MonoBehaviour
{
    public TMPro.TMP_Text KYC_Btn_Txt;
    public Button KYC_Btn;
    public TMPro.TMP_Text BankDetails_Btn_Txt;
    public Button BankDetails_Btn;

    [Header("Rummy Grass Veriables")]
    public Image KYCIcon;
    public Image BankIcon;
    public System.Collections.Generic.List<IconData> Icons;

    public void KYCandBankStatusCheck()
    {
        bool kycStatus = false;
        bool bankStatus = false;

        // The KYC status is read once per comparison; anything other than approved or pending for
        // approval falls through to the clickable Go to KYC state.
        if (SingletonMonoBehaviour<TorriVik.JalmeLin.GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
        {
            kycStatus = true;
            KYC_Btn_Txt.text = "<color=green>Approved</color>";
            KYC_Btn.interactable = false;
        }
        else if (SingletonMonoBehaviour<TorriVik.JalmeLin.GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
        {
            KYC_Btn_Txt.text = "<color=yellow>Pending</color>";
            KYC_Btn.interactable = false;
        }
        else
        {
            KYC_Btn.interactable = true;
            KYC_Btn_Txt.text = "<color=#414141>Go to KYC</color>";
        }

        // Bank counts as pending when the account is not approved but the last entry returned by
        // GetBankDetails has a non-blank account number.
        if (SingletonMonoBehaviour<TorriVik.JalmeLin.GameController>.Instance.CurrentPlayerData.GetAccountStatus() == true)
        {
            bankStatus = true;
            BankDetails_Btn_Txt.text = "<color=green>Approved</color>";
            BankDetails_Btn.interactable = false;
        }
        else if (SingletonMonoBehaviour<TorriVik.JalmeLin.GameController>.Instance.CurrentPlayerData.GetAccountStatus() != true && 
        !string.IsNullOrWhiteSpace(SingletonMonoBehaviour<TorriVik.JalmeLin.GameController>.Instance.CurrentPlayerData.GetBankDetails()[SingletonMonoBehaviour<TorriVik.JalmeLin.GameController>.Instance.CurrentPlayerData.GetBankDetails().Length - 1].AccNumber))
        {
            BankDetails_Btn_Txt.text = "<color=yellow>Pending</color>";
            BankDetails_Btn.interactable = false;
        }
        else
        {
            BankDetails_Btn.interactable = true;
            BankDetails_Btn_Txt.text = "<color=#414141>Add Bank</color>";
        }

        // Deactivates the overlay only when both flags are true, e.g. approved KYC with a pending
        // bank keeps it shown.
        this.gameObject.SetActive(!kycStatus || !bankStatus);
    }

    /// <summary>
    /// Pairs an icon type with its sprite for lists set in the Inspector.
    /// </summary>
    [Serializable]
    public class IconData
    {
        public IconType Type;
        public Sprite Icon;
    }

    public enum IconType
    {
        Upload,
        Pending,
        Verified
    }
}
