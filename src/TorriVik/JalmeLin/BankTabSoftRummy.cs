/*
 * Shows the player's balance on a bank panel with three tab toggles, plus whether a bank account
 * has been added. Tabs 0 and 2 show the available gold value and tab 1 shows the winning value.
 * The amount is refreshed on every enable and every tab change. Back slides the panel away before
 * hiding it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

namespace TorriVik.JalmeLin
{
    public class BankTabSoftRummy : UIHandler
    {
        public GameObject Slider;
        public TMP_Text amount;
        public TMP_Text bankStatus;
        public TMP_Text notificationText;

        public static BankTabSoftRummy Instance;

        public Toggle[] togs;

        private void Awake()
        {
            // The handlers ignore the toggle's new state, so they run when a tab turns off as well
            // as when it turns on.
            togs[0].onValueChanged.AddListener(a => { OnValueChangeDepositHistory(); });
            togs[1].onValueChanged.AddListener(a => { OnValueChangeWithdraw(); });
            togs[2].onValueChanged.AddListener(a => { OnValueChangeDepositHistory(); });

            // The static Instance points to whichever panel ran Awake last.
            Instance = this;
        }
        public override void HideMe()
        {
            UIController.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }

        public override void OnBack()
        {
            if (Slider != null)
            {
                // Slides the panel to y 1050 over 0.3 s and hides it once the tween ends. With no
                // Slider set, back does nothing.
                Slider.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 1050), 0.3f)
                    .OnComplete(() => HideMe());
            }
        }

        public override void ShowMe()
        {
            UIController.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
        }
        private void OnEnable()
        {
            // When tab 1 is off, only the amount is refreshed and notificationText keeps its
            // previous label.
            if (togs[1].isOn) OnValueChangeWithdraw();
            else amount.text = CommonFunctions.Instance.GetAmountAbreviation(GameController.Instance.CurrentPlayerData.GetGoldVal());
            // The bank status is read from the first bank-details entry, so that list must not be
            // empty.
            bankStatus.text = GameController.Instance.CurrentPlayerData.GetBankDetails()[0].BankStatus ? "Bank Added Successfully" : "Add Bank";
        }
        public void OnValueChangeDepositHistory()
        {
            notificationText.text = "Available Amount";
            amount.text = CommonFunctions.Instance.GetAmountAbreviation(GameController.Instance.CurrentPlayerData.GetGoldVal());
        }
        public void OnValueChangeWithdraw()
        {
            notificationText.text = "Winning Amount";
            amount.text = CommonFunctions.Instance.GetAmountAbreviation(GameController.Instance.CurrentPlayerData.GetGoldWinningVal());
        }
    }
}
