/*
 * Connects a tab toggle to the panel it shows. It turns the panel on or off with the toggle, tints
 * the label and restores the checkmark. The withdraw path shows the panel only if the game's
 * withdraw check passes and, for a panel named for withdrawal, the player's KYC status is
 * approved. Otherwise it switches to OtherToggle and shows that toggle's panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TorriVik;
using TorriVik.JalmeLin;

public class ToggleBehaviour : MonoBehaviour
{
    [SerializeField] private Toggle BankToggle;
    public Toggle OtherToggle;
    public GameObject TargetPanel;
    public Image Checkmark;
    public Color EnabledColor = Color.white;
    public Color DisabledColor;

    private void Awake()
    {
        // Always uses the Toggle on this same object, replacing whatever was set in the inspector.
        BankToggle = GetComponent<Toggle>();
    }

    /// <summary>
    /// When the toggle is on, it shows TargetPanel and hides defaultPanel. When the toggle is off,
    /// it does the reverse.
    /// </summary>
    public void ToggleState(GameObject defaultPanel)
    {
        if (gameObject.activeSelf)
        {
            TargetPanel.SetActive(BankToggle.isOn);
            defaultPanel.SetActive(!BankToggle.isOn);
            GetComponentInChildren<TMP_Text>().color = (BankToggle.isOn) ? EnabledColor : DisabledColor;

            if (!Checkmark.enabled)
                EnableCheckMark();
        }
    }

    public void WithDrawButtonClicked(GameObject defaultPanel)
    {
        // Panel names are matched without regard to case. A name containing "deposit" passes once
        // OnWithDrawValidate returns true. A name containing "withdraw" also needs approved KYC.
        if (GameController.Instance.OnWithDrawValidate() &&
            (TargetPanel.name.ToLower().Contains("deposit") ||
            (TargetPanel.name.ToLower().Contains("withdraw") && GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)))
        {
            TargetPanel.SetActive(BankToggle.isOn);
            GetComponentInChildren<TMP_Text>().color = (BankToggle.isOn) ? EnabledColor : DisabledColor;

            if (!Checkmark.enabled)
                EnableCheckMark();
        }
        else
        {
            // OtherToggle is turned on before this toggle is turned off. Its panel is shown 0.1 s
            // later, and OtherToggle must carry a ToggleBehaviour for that step.
            OtherToggle.isOn = true;
            Invoke(nameof(EnableDeposit), 0.1f);
            BankToggle.isOn = false;
        }
    }

    private void EnableDeposit()
    {
        OtherToggle.GetComponent<ToggleBehaviour>().TargetPanel.SetActive(true);
    }

    public void DisableCheckMark()
    {
        Checkmark.enabled = false;
        GetComponentInChildren<TMP_Text>().color = DisabledColor;
    }

    public void EnableCheckMark()
    {
        Checkmark.enabled = true;
    }
}
