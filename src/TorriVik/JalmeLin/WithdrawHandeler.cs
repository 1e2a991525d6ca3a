/*
 * Drives the withdraw page. amountValue is the single requested amount, and the plus and minus
 * buttons, the typed input and the quick-amount toggles all read and write it. Typed values go
 * through OnEndEditInput, which normalises the text, enforces the min and max limits and
 * re-selects a matching quick toggle. The submit button validates against the limits and the
 * winning balance, then posts a form with the first bank record to the player's withdraw URL. The
 * submit button is disabled while a request or an error message is pending and re-enabled by
 * DoShowErrorMsg. Player-data changes refresh the balance and bank labels while the page is
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;
using SimpleJSON;
using PlayFab.ClientModels;


namespace TorriVik.JalmeLin
{
    public class WithdrawHandeler : UIHandler
    {

        /// <summary>
        /// These are inspector defaults. ShowMe always overwrites them with 100 and 10000. minValue
        /// also serves as the step for the plus and minus buttons.
        /// </summary>
        [SerializeField] private int minValue = 100;
        [SerializeField] private int maxValue = 1000;
        public TMP_Text BankName;
        public TextMeshProUGUI amount;
        /// <summary>
        /// The current requested amount, shared by every input path below. ShowMe resets it to 0.
        /// </summary>
        private float amountValue;
        public int spriteIndex;
        [SerializeField] private Toggle withdrawToggle;
        [SerializeField] private TMP_InputField amountInput;
        [SerializeField] private TMP_Text errorTxt;
        [SerializeField] private GameObject infoTxtGo;
        [SerializeField] private Button submitGo;

        /// <summary>
        /// The vertical distance ResetPanel pushes MovingPanel off screen.
        /// </summary>
        public float YOffPos = 2500f;

        #region Rummy Blue Variables

        [Header("Rummy Blue Variables")]
        public RectTransform MovingPanel;
        public Button AddBtn, SubBtn;
        Tween TopTween, BottomTween;
        public TMP_Text AccountNumberTxt;
        public TMP_Text PlayerNameTxt;

        #endregion

        #region Cool Cards Rummy Variables
        public GameObject OverlayPanel;
        [Space]
        public int[] defaultAmounts = new[] { 100, 250, 500, 1000, 5000, 10000 };


        [Header("Rummy Blue Area End")]
        [Space]
        [Header("Cool Cards Rummy Variables")]
        public List<QuickDepositData> QuickDepositToggles = new List<QuickDepositData>();
        public TextMeshProUGUI moneyText;
        [SerializeField] private GameObject Withdrawpopup;
        public VerificationOverlayPanelHandler OverlayPanelHandler;


        #endregion

        #region Rummy Color & Rummy Knight & R_Pink Variables

        public ToggleGroup ToggleManager;
        [Header("Cool Cards Rummy Area End")]
        [Space]
        [Header("Rummy Color & Rummy Knight & R_Pink Variables")]
        public Button KycBt, addBankBt;



        #endregion

        #region Rummy Scifi Variables

        [Header("Rummy Scifi Variables")]
        public GameObject SubPanelOverlay;
        /// <summary>
        /// When true, the balance label shows the raw winning value. When false, CommonFunctions
        /// abbreviates it.
        /// </summary>
        public bool isCurrencySymboolNeedl = true;

        #endregion


        #region Global


        #region Cool Cards Rummy

        /// <summary>
        /// Assigned in Awake, so it points to the most recently awakened withdraw page.
        /// </summary>
        public static WithdrawHandeler Instance;
        /// <summary>
        /// The submit button is disabled on hide, so a reopened page starts with it off.
        /// </summary>
        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
            SetSubmitBtn(false);
        }
        /// <summary>
        /// The portrait menu and MenuTab home page are each touched only if present. The page is
        /// hidden after that navigation.
        /// </summary>
        public override void OnBack()
        {
            if (SingletonMonoBehaviour<UIController>.Instance.rummyportraitmenu != null)
            {
                SingletonMonoBehaviour<UIController>.Instance.rummyportraitmenu.ResetToggele();
            }
            if (MenuTab.instance != null)
            {
                MenuTab.instance.OpenHomePage();
            }
            HideMe();
        }
        /// <summary>
        /// Closing returns to the wallet screen if UIController has one.
        /// </summary>
        public void Onclosebutton()
        {
            HideMe();
            SingletonMonoBehaviour<UIController>.Instance.WalletScreen?.ShowMe();
        }

        /// <summary>
        /// The amount only steps up while below the max, and the clamp caps it there. For example,
        /// 0 becomes 100 and 9950 becomes 10000.
        /// </summary>
        public void OnPlusBtnClick()
        {
            if (amountValue < maxValue)
            {
                amountValue = Mathf.Clamp(amountValue + minValue, minValue, maxValue);
                amountInput.text = amountValue.ToString();
                SetSubmitBtn((amountValue >= minValue));
            }

        }

        /// <summary>
        /// allowSwitchOff must be true while clearing, or the toggle group would keep one toggle
        /// on. The fixed indices 0 to 5 need at least six Amount toggles.
        /// </summary>
        public void OnStartEdit()
        {
            AmountToggle.allowSwitchOff = true;
            AmountToggle.SetAllTogglesOff();
            Amount[0].isOn = false;
            Amount[1].isOn = false;
            Amount[2].isOn = false;
            Amount[3].isOn = false;
            Amount[4].isOn = false;
            Amount[5].isOn = false;
            AmountToggle.allowSwitchOff = false;

        }
        /// <summary>
        /// Activation runs OnEnable, which enables submit and refreshes data. The steps after it
        /// then reset the amount and disable submit, so the page opens with nothing selected and
        /// nothing to submit. Keep that order.
        /// </summary>
        public override void ShowMe()
        {
            minValue = 100;
            maxValue = 10000;
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
            // UpdatePlayerData rewrites this label right away according to isCurrencySymboolNeedl.
            amount.text = (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldWinningVal()).ToString();
            UpdatePlayerData();
            // allowSwitchOff is turned on so every quick toggle can be cleared at the same time.
            ToggleManager.allowSwitchOff = true;
            foreach (var item in QuickDepositToggles)
            {
                item.QuickToggle.isOn = false;
            }
            amountValue = 0;
            amountInput.text = string.Empty;
            SetSubmitBtn(false);
        }

        /// <summary>
        /// Waits one frame, then shows the withdraw popup only while the overlay panel is inactive.
        /// </summary>
        IEnumerator CheckKYCStatus()
        {
            yield return null;
            if (Withdrawpopup != null && OverlayPanel != null)
            {
                Withdrawpopup.SetActive(!OverlayPanel.activeSelf);
            }
        }

        #endregion
        #region R_Color 

        #region R_Knight
        bool StoreBtnClicks = false;

        public Toggle[] Amount;
        public ToggleGroup AmountToggle;

        /// <summary>
        /// Selects the Amount toggle whose default equals amountValue. For example, 500 turns on
        /// Amount[2] and 300 leaves them all off. The group is unlocked while this runs and locked
        /// again afterwards.
        /// </summary>
        public void OnEndEditRummyColor()
        {
            StoreBtnClicks = true;
            AmountToggle.allowSwitchOff = true;
            AmountToggle.SetAllTogglesOff(true);
            for (int i = 0; i < defaultAmounts.Length; i++)
            {
                Amount[i].isOn = false;
                if (amountValue == defaultAmounts[i])
                {
                    Amount[i].isOn = true;
                }
            }

            AmountToggle.allowSwitchOff = false;
            StoreBtnClicks = false;
        }
        #endregion



        /// <summary>
        /// Both vertical offsets shift to -YOffPos, so the panel keeps its height and its
        /// horizontal offsets while it moves down by that amount.
        /// </summary>
        public void ResetPanel()
        {
            MovingPanel.offsetMax = new Vector2(MovingPanel.offsetMax.x, -YOffPos);
            MovingPanel.offsetMin = new Vector2(MovingPanel.offsetMin.x, -YOffPos);
        }


        private void Awake()
        {
            // Clearing first means the submit button runs only OnWithDrawBtnClick.
            submitGo.onClick.RemoveAllListeners();
            submitGo.onClick.AddListener(OnWithDrawBtnClick);

            if (QuickDepositToggles.Count > 0)
            {
                foreach (QuickDepositData item in QuickDepositToggles)
                {

                    item.QuickToggle.onValueChanged.RemoveAllListeners();
                    item.QuickToggle.onValueChanged.AddListener((toggleValue) =>
                    {
                        // The listener acts only when a toggle turns on with a value different
                        // from the current amount. When CheckToggleMatch switches on the toggle
                        // that already equals amountValue, this does nothing, which stops the two
                        // from calling each other in a loop.
                        if (toggleValue && item.ToggleValue != amountValue)
                        {
                            // The group is locked so one quick toggle stays selected. The value is
                            // then passed through OnEndEditInput, which applies the same checks as
                            // typed input. For example, picking 250 from 0 sets the text to "250"
                            // and enables submit.
                            ToggleManager.allowSwitchOff = false;
                            amountValue = item.ToggleValue;
                            amountInput.text = amountValue.ToString();
                            OnEndEditInput(amountInput.text);
                        }
                    });


                }
            }
            Instance = this;
        }
        /// <summary>
        /// Submit starts enabled and the error text is hidden. ShowMe disables submit again right
        /// after this runs.
        /// </summary>
        private void OnEnable()
        {
            SetSubmitBtn(true);
            errorTxt.text = string.Empty;
            errorTxt.gameObject.SetActive(false);

            SingletonMonoBehaviour<GameController>.Instance.onPlayerDataChanged += UpdatePlayerData;
            UpdatePlayerData();
        }

        public void ForUpdateDetailofKYCButtonandAddBankButton()
        {
        }
        /// <summary>
        /// Unsubscribes so the hidden page stops reacting to player data. Only the input text is
        /// cleared here; amountValue keeps its value until ShowMe resets it.
        /// </summary>
        private void OnDisable()
        {

            SingletonMonoBehaviour<GameController>.Instance.onPlayerDataChanged -= UpdatePlayerData;

            amountInput.text = string.Empty;
        }

        /// <summary>
        /// Refreshes the balance label and, when the bank data allows, the bank label.
        /// </summary>
        public void UpdatePlayerData()
        {

            if (isCurrencySymboolNeedl)
            {
                amount.text = (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldWinningVal()).ToString();
            }
            else
            {
                amount.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldWinningVal(), true);
            }

            Debug.Log("111111" + SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData?.ToString());
            Debug.Log("22222" + SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails()?.ToString());
            Debug.Log("33333" + BankName?.ToString());
            Debug.Log("44444" + SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails().Length.ToString());
            Debug.Log("55555" + (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails()[0].AccNumber?.Length ?? 0));

            // The label is written only when the first bank record has a bank name and an account
            // number and the BankName field is assigned. Otherwise the previous text stays.
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails()[0].BankName != "" && BankName != null && SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails().Length != 0 && SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails()[0].AccNumber != "")
            {
                // The label format is the bank name followed by the account number in brackets.
                BankName.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails()[0].BankName + " (" + SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails()[0].AccNumber + ")";
            }
        }

        /// <summary>
        /// Steps the amount down by minValue without going below minValue. For example, 100 stays
        /// 100 and 300 becomes 200. The minus button becomes uninteractable at the minimum.
        /// </summary>
        public void OnSubBtnClick()
        {
            LoggerUtils.Log("DECRESS", LogLevel.Verbose);
            amountValue = Mathf.Clamp(amountValue - minValue, minValue, maxValue);
            amountInput.text = amountValue.ToString();
            SetSubmitBtn((amountValue >= minValue));
            SubBtn.interactable = amountValue > minValue;
            ButtonsActivator();
        }

        /// <summary>
        /// Steps the amount up by minValue, clamped to the range. From 0 the first click gives 100.
        /// </summary>
        public void OnAddBtnClick()
        {
            LoggerUtils.Log("INCRESS", LogLevel.Verbose);
            amountValue = Mathf.Clamp(amountValue + minValue, minValue, maxValue);
            amountInput.text = amountValue.ToString();
            SubBtn.interactable = amountValue > minValue;
            SetSubmitBtn((amountValue >= minValue));
            ButtonsActivator();
        }
        /// <summary>
        /// Add is disabled at the max and minus at the min. For example, at 10000 only minus stays
        /// interactable.
        /// </summary>
        public void ButtonsActivator()
        {
            AddBtn.interactable = amountValue < maxValue;
            SubBtn.interactable = amountValue > minValue;
        }
        /// <summary>
        /// Text that fails to parse falls back to minValue, so "abc" or an empty field becomes 100.
        /// The text is rewritten from the float so that the float.Parse in OnEditValueInputFld
        /// always receives a parseable string.
        /// </summary>
        public void OnEndEditInput(string value)
        {
            if (!float.TryParse(value, out amountValue))
            {
                amountValue = minValue;
            }
            amountInput.text = amountValue.ToString();
            OnEditValueInputFld();
            CheckToggleMatch();



        }
        /// <summary>
        /// Submit is disabled first so repeated taps cannot start several requests. The input text
        /// is parsed again here, and a failed parse leaves 0, which fails the minimum check. Each
        /// error path re-enables submit about a second later through DoShowErrorMsg.
        /// </summary>
        public void OnWithDrawBtnClick()
        {
            SetSubmitBtn(false);
            LoggerUtils.LogError(amountValue.ToString() ?? "");
            float.TryParse(amountInput.text, out amountValue);
            if (amountValue < minValue)
            {
                StartCoroutine(DoShowErrorMsg("Withdraw amount can't be less than min amount"));
            }
            else if (amountValue > maxValue)
            {
                StartCoroutine(DoShowErrorMsg("Withdraw amount can't be greater than max amount"));
            }
            else if (amountValue > (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldWinningVal()))
            {
                StartCoroutine(DoShowErrorMsg("Low balance"));
            }
            else
            {
                StartCoroutine(OnClickWithdraw());
            }
        }

        /// <summary>
        /// Only the first bank record is sent. Its fields are packed into a JSON object that
        /// travels as one form field, BankDetails, alongside the amount, contact details, player id
        /// and a payment token from GameController.
        /// </summary>
        IEnumerator OnClickWithdraw()
        {
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            BankDetailsModel[] bnkDetailsPojo = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails();
            BankDetailsModel bnkdetails = bnkDetailsPojo[0];
            JSONNode accDetils = new JSONObject();
            accDetils.Add("account_name", bnkDetailsPojo[0].AccName);
            accDetils.Add("account_no", bnkDetailsPojo[0].AccNumber);
            accDetils.Add("bank_name", bnkDetailsPojo[0].BankName);
            accDetils.Add("ifsc_code", bnkDetailsPojo[0].IfscCode);

            List<KeyValuePojo> getCollectParams = new List<KeyValuePojo>();
            getCollectParams.Add(new KeyValuePojo("BankDetails", accDetils.ToString()));
            getCollectParams.Add(new KeyValuePojo("amount", amountValue.ToString()));
            getCollectParams.Add(new KeyValuePojo("email", SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetEmailID()));
            getCollectParams.Add(new KeyValuePojo("phone", SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetMobileNumber()));
            getCollectParams.Add(new KeyValuePojo("isGame", "1"));
            getCollectParams.Add(new KeyValuePojo("gameName", "Cool Cards 13"));
            getCollectParams.Add(new KeyValuePojo("uniqueId", SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID()));
            getCollectParams.Add(new KeyValuePojo("paymentToken", SingletonMonoBehaviour<GameController>.Instance.SetPaymentToken()));
            getCollectParams.Add(new KeyValuePojo("name*", SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNickName()));

            string url = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPaymentWithdrawUrl();
            LoggerUtils.Log(url, LogLevel.Verbose);
            // There is a one-second pause before the POST. The loading indicator stays visible
            // through it.
            yield return new WaitForSeconds(1);
            SingletonMonoBehaviour<WebApiManager>.Instance.GetNetWorkCall(NetworkCallType.POST_METHOD_USING_FORMDATA, url, getCollectParams, (isSuccess, error, body) =>
            {  
                SingletonMonoBehaviour<UIController>.Instance.HideLoading();

                    if (isSuccess)
                    {
                        LoggerUtils.Log(body, LogLevel.Verbose);
                        JSONNode response = JSONNode.Parse(body);
                        // A transport success without code 200 shows an error message and the
                        // submit button is re-enabled.
                        if (response["code"] == 200)
                        {
                            // On success the portrait menu is reset, the page hides and the home
                            // page opens. Player read-only data is then fetched again with an
                            // empty key list, with its result ignored, and a success alert is
                            // shown.
                            if (SingletonMonoBehaviour<UIController>.Instance.rummyportraitmenu != null)
                            {
                                SingletonMonoBehaviour<UIController>.Instance.rummyportraitmenu.ResetToggele();
                            }
                            HideMe();
                            MenuTab.instance.OpenHomePage();
                            SingletonMonoBehaviour<PlayFabManager>.Instance.FetchPlayerReadOnlyData(new List<string>(), delegate (PlayFabControllerError val)
                            {

                            });

                            SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Withdraw amount request sent successfully", "Payment Success!", "#33A46B", 0f);
                        }
                        else
                        {
                            StartCoroutine(DoShowErrorMsg("Something went wrong, please try again later!"));
                        }
                    }
                    else
                    {
                        // A transport failure shows both an alert and the inline error. The inline
                        // error re-enables submit.
                        LoggerUtils.LogError(error);
                        SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Something went wrong, please try again later!", "Payment failed!","#A43341",0f);
                        StartCoroutine(DoShowErrorMsg("Something went wrong, please try again later!"));
                    }
            },20);
        }

       

        /// <summary>
        /// Empty or negative text resets the amount to 0.
        /// </summary>
        public void OnEditValueInputFld()
        {
            // float.Parse throws on non-digits. Callers pass text that has already been
            // normalised through a float.
            if (string.IsNullOrWhiteSpace(amountInput.text) || float.Parse(amountInput.text) < 0)
            {
                amountValue = 0;
                amountInput.text = amountValue.ToString();
            }
            else
            {
                amountValue = float.Parse(amountInput.text);

            }
            // Values above the max are clamped, so 25000 becomes 10000. Values below the min are
            // kept as typed, such as 50, and only the submit state shows that they are invalid.
            if (amountValue > maxValue)
            {
                amountValue = maxValue;
                amountInput.text = amountValue.ToString();
            }
            else if (amountValue < minValue)
            {
                amountInput.text = amountValue.ToString();
            }

            SetSubmitBtn(amountValue >= minValue && amountValue <= maxValue);
        }

        /// <summary>
        /// The button's label is greyed to match its state. The button must have a TMP_Text child.
        /// </summary>
        private void SetSubmitBtn(bool state)
        {
            submitGo.interactable = state;
            submitGo.GetComponentInChildren<TMP_Text>().color = state ? Color.white : Color.gray;
        }

        /// <summary>
        /// The message shows for one second, then submit is re-enabled and the message hidden. It
        /// has to be started with StartCoroutine.
        /// </summary>
        public IEnumerator DoShowErrorMsg(string msg)
        {
            errorTxt.text = msg;
            errorTxt.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            SetSubmitBtn(true);
            errorTxt.text = string.Empty;
            errorTxt.gameObject.SetActive(false);
        }


        #region R_Knight
        /// <summary>
        /// Each quick toggle is switched on exactly when its value equals amountValue. If one
        /// matches, the group is locked so it stays selected. With no match, switch-off stays
        /// allowed and every toggle ends up off.
        /// </summary>
        private void CheckToggleMatch()
        {
            if (ToggleManager != null)
            {
                ToggleManager.allowSwitchOff = true;
            }
            if (QuickDepositToggles.Count > 0)
            {
                foreach (QuickDepositData item in QuickDepositToggles)
                {
                    item.QuickToggle.isOn = item.ToggleValue == amountValue;
                    if (item.QuickToggle.isOn)
                    {
                        ToggleManager.allowSwitchOff = false;
                    }
                }
            }
        }
        #endregion


        #endregion

        #endregion
    }
}
