/*
 * Hosts the wallet screen, whose header toggles in HeaderToggleData each pair with a sub-panel;
 * ToggleScreens and ChangePanel keep the panels' visibility in line with the toggles. ShowMe and
 * HideMe register the screen in UIController's open-page list, and ShowMe also opens the
 * transaction history when transactionHistoryPanel is set. Awake publishes the instance through
 * the static Instance field and wires the back button. While enabled, the screen is subscribed to
 * GameController.onPlayerDataChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using TorriVik.JalmeLin;


namespace TorriVik.JalmeLin
{
    public class walletShieldRummy : UIHandler
    {
        public TMP_Text profileAmount;
        public BankHandeler bank;
        public TransacHistoryPanelHandlerRG history;
        public static walletShieldRummy Instance;
        public Button back;
        public bool transactionHistoryPanel;


        [Header("Rummy Blue Variables")]

        public List<ToggleData> HeaderToggleData;

        public RectTransform PanelTransform;
        Tween LeftOffsetTween, RightOffsetTween;
        public float XOffPos = 1400;

        public GameObject AddBank;
        public GameObject BankDetailsDisplay;
        public Button AddBankclick;
        public TMP_Text BankName;
        public TMP_Text winningAmount;



        private void Awake()
        {
            Instance = this;
            back.onClick.AddListener(() => { onclickBack(); });

        }


        public void ToggleScreens()
        {
            // Only panels whose active state differs from their toggle get ShowMe or HideMe, so
            // repeated calls do not re-show an open panel.
            foreach (ToggleData item in HeaderToggleData)
            {
                if (item.headerToggle.isOn)
                {
                    if (!item.wallletPanel.gameObject.activeSelf)
                    {
                        item.wallletPanel.ShowMe();
                    }
                }
                else
                {
                    if (item.wallletPanel.gameObject.activeSelf)
                        item.wallletPanel.HideMe();
                }
            }
        }


        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            this.gameObject.SetActive(false);
        }


        public void ChangePanel(int index)
        {
            // Unlike ToggleScreens, this calls ShowMe or HideMe on every panel whatever its
            // current state; an index outside the list turns every toggle off.
            for (int i = 0; i < HeaderToggleData.Count; i++)
            {
                if (i == index)
                {
                    HeaderToggleData[i].headerToggle.isOn = true;
                    HeaderToggleData[i].wallletPanel.ShowMe();
                }
                else
                {
                    HeaderToggleData[i].headerToggle.isOn = false;
                    HeaderToggleData[i].wallletPanel.HideMe();
                }
            }
        }

        public void ResetPanels()
        {
            // Relies on list order: entries 0 to 3 must carry DepositHandeler, BankHandeler,
            // WithdrawHandeler and TransacHistoryPanelHandlerRG, and panels are deactivated
            // directly instead of through HideMe.
            for (int i = 0; i < HeaderToggleData.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        HeaderToggleData[i].wallletPanel.GetComponent<DepositHandeler>().ResetPanel();
                        HeaderToggleData[i].wallletPanel.gameObject.SetActive(false);
                        break;
                    case 1:
                        HeaderToggleData[i].wallletPanel.GetComponent<BankHandeler>().ResetPanel();
                        HeaderToggleData[i].wallletPanel.gameObject.SetActive(false);
                        break;
                    case 2:
                        HeaderToggleData[i].wallletPanel.GetComponent<WithdrawHandeler>().ResetPanel();
                        HeaderToggleData[i].wallletPanel.gameObject.SetActive(false);
                        break;
                    case 3:
                        HeaderToggleData[i].wallletPanel.GetComponent<TransacHistoryPanelHandlerRG>().ResetPanel();
                        HeaderToggleData[i].wallletPanel.gameObject.SetActive(false);
                        break;
                    default:
                        // Any entry past index 3 resets the first panel's DepositHandeler again
                        // and deactivates only its own panel.
                        HeaderToggleData[0].wallletPanel.GetComponent<DepositHandeler>().ResetPanel();
                        HeaderToggleData[i].wallletPanel.gameObject.SetActive(false);
                        break;
                }
            }
        }

        public void onclickBack()
        {
            HideMe();
        }

        public override void OnBack()
        {
            // While transactionHistoryPanel is set the back action is ignored, but the back button
            // still closes the screen through onclickBack.
            if (transactionHistoryPanel)
            {
                return;
            }
            HideMe();
        }

        public void ShowDepositIcon()
        {
            // Does nothing unless ChangeBottomAnimation has an instance; in that case the fifth
            // bottom tab button is also switched on.
            if (ChangeBottomAnimation.Instance)
            {
                ChangeBottomAnimation.Instance.OpenShop();
                BottomTabRummyportrait.Instance.Buttons[4].isOn = true;
            }
        }

        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            this.gameObject.SetActive(true);
            if (transactionHistoryPanel)
            {
                history.ShowMe();
            }
        }

        public void GetHistory()
        {
            history.ShowMe();
        }

        private void OnEnable()
        {
            // Subscribing here and removing the handler in OnDisable keeps one handler registered
            // per enable; UpdatePlayerData also runs once right away.
            SingletonMonoBehaviour<GameController>.Instance.onPlayerDataChanged += UpdatePlayerData;
            UpdatePlayerData();
            Debug.Log("Wallet Enable in R_Neon ");
        }

        private void OnDisable()
        {
            SingletonMonoBehaviour<GameController>.Instance.onPlayerDataChanged -= UpdatePlayerData;
        }

        public void UpdatePlayerData()
        {

        }

        public void onClickWithdrawWallet()
        {
            BottomTabRummyportrait.Instance.ShowDeposit();
        }


    }


    /// <summary>
    /// Serializable so the toggle and panel pairs can be set in the inspector list.
    /// </summary>
    [System.Serializable]
    public class ToggleData
    {
        public Toggle headerToggle;
        public UIHandler wallletPanel;
    }
}
