/*
 * Runs a deposit panel: the player picks an amount with plus/minus steps, typed input or
 * quick-pick toggles, then submits it to open an external payment page. The result is read back
 * from PlayFab when the app regains focus. The input handlers write amountValue and call
 * SetSubmitBtn, so submit is enabled only at minValue (25) or more. ButtonsActivator disables
 * minus at minValue and plus at maxValue (10000). DepositMoney sets isPaymentAttemp and opens the
 * browser; OnApplicationFocus then starts validatePayment, which branches to OnPaymentSuccess or
 * OnPaymentError before UpdatePaymentStatus resets the stored status.
 */
using DG.Tweening;
using NaughtyAttributes;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    /// <summary>
    /// Lives as a page in UIController's open-page list: ShowMe adds it and resets the form, HideMe
    /// removes it, and OnBack hides it only when no payment is pending.
    /// </summary>
    public class DepositHandeler : UIHandler
    {
        public TMP_Text BankName;
        public TextMeshProUGUI errorCode;


        public TMP_InputField amountInput;
        /// <summary>
        /// The amount currently entered, read by the deposit request and matched against the quick
        /// toggles' values; 0 means nothing entered, which keeps submit disabled.
        /// </summary>
        private int amountValue;

        /// <summary>
        /// Lower bound and step size: plus and minus move amountValue by minValue, and submit needs
        /// at least this much. ShowMe restores both limits, undoing the test setting DepositMoney
        /// can apply.
        /// </summary>
        private int minValue = 25;
        private int maxValue = 10000;

        [SerializeField] private Button minusButton;
        [SerializeField] private Button plusButton;
        [SerializeField] private Button closebutton;
        [SerializeField] private TextMeshProUGUI goldAmount;
        [SerializeField] private Button submitGo;

        public GameObject bonusImage;

        /// <summary>
        /// True from the moment the payment page is opened until OnPaymentSuccess or OnPaymentError
        /// runs; while set, OnBack does nothing and regaining focus starts validation.
        /// </summary>
        private bool isPaymentAttemp = false;

        /// <summary>
        /// When set, DepositMoney replaces both the amount and minValue with 1 before sending.
        /// </summary>
        [SerializeField] private bool TestDepositRupee1;

        //QuickToggle Amount 
        public List<Toggle> quickToggle;
        /// <summary>
        /// Indexed together with defaultAmounts, so it needs at least as many entries as
        /// defaultAmounts has.
        /// </summary>
        public Toggle[] Amount;

        public ToggleGroup AmountToggle;

        [Space]
        public int[] defaultAmounts = new int[] { 25, 100, 500, 1000, 5000, 10000 };

        public bool NeedVerification;
        public GameObject VerificationPanel;
        public GameObject DepositHolder;
        public bool isNeedCashAmountsymbool = true;

        [Header("Rummy Blue Variabls")]
        //Others 
        public RectTransform MovingPanel;
        Tween TopTween;
        Tween BottomTween;
        public ToggleGroup ToggleManager;
        /// <summary>
        /// Each entry pairs a toggle with its amount; the listeners bound in Awake and
        /// CheckToggleMatch keep the highlighted toggle in step with amountValue.
        /// </summary>
        public List<QuickDepositData> QuickDepositToggles = new();
        public GameObject Transaction;
        public VerificationOverlayPanelHandler OverlayPanelHandler;
        /// <summary>
        /// Distance ResetPanel pushes MovingPanel below its anchors.
        /// </summary>
        public float YOffPos = 2500;
        [Header("Rummy Blue Area End")]

        #region Rummy Knight Stuff
        [Space]
        [Header("Rummy Knight Variables")]
        public UnityEngine.UI.Button KYCBtn;
        public UnityEngine.UI.Button AddBankBtn;
        public TMPro.TextMeshProUGUI moneyText;
        #endregion

        #region Rummy Scifi Vars

        [Header("Rummy Scifi Variables")]

        public GameObject SubPanelOverlay;
        public GameObject BackButtonArrow;
        public GameObject BackButtonMainMenu;

        #endregion

        private void Awake()
        {
            // Earlier runtime listeners are removed first, so each control gets only the one
            // handler added here.
            if (minusButton)
            {
                minusButton.onClick.RemoveAllListeners();
                minusButton.onClick.AddListener(OnMinusBtnClick);
            }

            if (plusButton)
            {
                plusButton.onClick.RemoveAllListeners();
                plusButton.onClick.AddListener(OnPlusBtnClick);
            }

            if (submitGo)
            {
                submitGo.onClick.RemoveAllListeners();
                submitGo.onClick.AddListener(OnDepositBtnClick);
            }

            if (amountInput)
            {
                amountInput.onEndEdit.RemoveAllListeners();
                amountInput.onEndEdit.AddListener(OnEndEditInput);
            }
            if (closebutton)
            {
                closebutton.onClick.RemoveAllListeners();
                closebutton.onClick.AddListener(Onclosebutton);
            }

            if(QuickDepositToggles.Count > 0)
            {
                foreach(QuickDepositData data in QuickDepositToggles)
                {
                    data.QuickToggle.onValueChanged.RemoveAllListeners();
                    // The lambda captures this iteration's data, so each toggle applies its own
                    // amount. The value check skips the case where CheckToggleMatch turns on the
                    // toggle that already matches amountValue, so that sync does not write the
                    // amount back. Setting allowSwitchOff to false keeps one quick toggle selected
                    // once the player picks one.
                    data.QuickToggle.onValueChanged.AddListener((bool toggleValue) =>
                    {
                        if (toggleValue && data.ToggleValue != amountValue)
                        {
                            ToggleManager.allowSwitchOff = false;
                            data.QuickToggle.GetComponentInChildren<TMP_Text>().color = new Color32(223, 243, 255, 255);
                            OnSetDefaultValueInputFld(data.ToggleValue);
                            ButtonsActivator();
                        }
                        else if(!toggleValue)
                        {
                            data.QuickToggle.GetComponentInChildren<TMP_Text>().color = Color.gray;
                        }
                    });
                }
            }
        }



        public override void HideMe()
        {

            // Reloads the wallet history, when that tab exists, each time the panel closes.
            if (BottomTabRummyportrait.Instance != null)
            {
                BottomTabRummyportrait.Instance.wallet.GetHistory();
            }
            UIController.Instance.RemoveFromOpenPages(this);
            // Deactivating triggers OnDisable, which unsubscribes from player-data changes.
            gameObject.SetActive(false);
            SetSubmitBtn(false);

            // Unticks the menu's add-cash toggle as the page closes.
            MenuTab.instance.addCashToggle.isOn = false;

            if(quickToggle != null)
            {
                foreach(Toggle toggle in quickToggle)
                {
                    toggle.isOn = false;
                }
            }
        }

        public void ResetQuickToggles()
        {
            // allowSwitchOff must be true first; with it false, Unity's ToggleGroup keeps the last
            // toggle on and the loop could not clear it.
            ToggleManager.allowSwitchOff = true;
            foreach (QuickDepositData data in QuickDepositToggles)
            {
                data.QuickToggle.isOn = false;
            }
        }
        public void OnEndEditRummyColoR()
        {
            // While storebuttonCheck is true, a StoreButttonClicks call raised by these toggle
            // changes returns without touching amountValue. Example: amountValue 500 turns on
            // Amount[2] (defaultAmounts[2] is 500) and leaves the rest off; 125 leaves all off.
            storebuttonCheck = true;
            AmountToggle.allowSwitchOff = true;
            AmountToggle.SetAllTogglesOff(true);
            for (int index = 0; index < defaultAmounts.Length; index++)
            {
                Amount[index].isOn = false;
                if (amountValue == defaultAmounts[index])
                {
                    Amount[index].isOn = true;
                }
            }
            AmountToggle.allowSwitchOff = false;
            storebuttonCheck = false;
        }
        public override void ShowMe()
        {
            gameObject.SetActive(true);
            UIController.Instance.AddToOpenPages(this);

            // Restores the limits that DepositMoney lowers to 1 in test mode.
            minValue = 25;
            maxValue = 10000;

            amountValue = 0;
            plusButton.interactable = true;
            minusButton.interactable = false;
            amountInput.text = amountValue.ToString();

            // Switch-off is allowed first so every quick toggle can be cleared.
            ToggleManager.allowSwitchOff = true;
            for (int index = 0; index < QuickDepositToggles.Count; index++)
            {
                QuickDepositToggles[index].QuickToggle.isOn = false;
            }
            // The box ends empty while amountValue is 0, so submit stays disabled until an amount
            // is entered.
            amountValue = 0;
            amountInput.text = string.Empty;



            if (bonusImage)
            {
                // The bonus badge shows only while the player's initial deposit is 0, the same
                // case in which OnPaymentSuccess adds the first-deposit bonus.
                bonusImage.SetActive(GameController.Instance.CurrentPlayerData.GetInitialDeposit() == 0);
            }
            SetSubmitBtn(false);
        }

        IEnumerator CheckKYCStatus()
        {
            // Waits one frame, then shows DepositHolder only when VerificationPanel is not active
            // itself.
            yield return null;
            if (DepositHolder != null && VerificationPanel != null)
            {
                DepositHolder.SetActive(!VerificationPanel.activeSelf);

            }
        }
        public void OnStartEdit()
        {
            // Clears the first four Amount toggles when typing starts; Amount needs at least four
            // entries.
            AmountToggle.allowSwitchOff = true;
            AmountToggle.SetAllTogglesOff(true);
            Amount[0].isOn = false;
            Amount[1].isOn = false;
            Amount[2].isOn = false;
            Amount[3].isOn = false;
            AmountToggle.allowSwitchOff = false;



        }
        public void ResetPanel()
        {

            // Both vertical offsets become -YOffPos, so the panel's height comes from its anchors
            // alone and it sits YOffPos (2500 by default) below them.
            MovingPanel.offsetMax = new Vector2(MovingPanel.offsetMax.x, -YOffPos);
            MovingPanel.offsetMin = new Vector2(MovingPanel.offsetMin.x, -YOffPos);

        }

        public override void OnBack()
        {
            // Back is ignored while a payment is pending, so the panel stays open until
            // validatePayment reports the result.
            if (isPaymentAttemp == false)
            {
                if (UIController.Instance.rummyportraitmenu != null)
                {
                    UIController.Instance.rummyportraitmenu.ResetToggele();
                }
                if (MenuTab.instance != null)
                {
                    MenuTab.instance.OpenHomePage();
                }
                HideMe();
            }
        }

        public void Onclosebutton()
        {
            HideMe();
        }
        #region Events
        private void OnEnable()
        {
            // Paired with the removal in OnDisable; UpdatePlayerData runs at once so the gold text
            // is current on opening.
            GameController.Instance.onPlayerDataChanged += UpdatePlayerData;
            UpdatePlayerData();

            // With NeedVerification the verification panel is shown and DepositHolder is left as
            // it was; otherwise the deposit form is shown, but only when VerificationPanel is
            // assigned.
            if (NeedVerification)
            {
                if (VerificationPanel != null)
                {
                    VerificationPanel.SetActive(true);
                    return;
                }
            }
            else
            {
                if (VerificationPanel != null)
                {
                    VerificationPanel.SetActive(false);

                    if (DepositHolder != null)
                    {
                        DepositHolder.SetActive(true);
                    }
                }
            }

        }
        private void OnDisable()
        {
            GameController.Instance.onPlayerDataChanged -= UpdatePlayerData;
        }

        // Back from the payment page in the browser: read the payment's result.
        private void OnApplicationFocus(bool focus)
        {
            // Each regain of focus while the flag is set starts another validatePayment; the flag
            // is cleared only by OnPaymentSuccess or OnPaymentError.
            if (focus && isPaymentAttemp) StartCoroutine(validatePayment());
        }

        public void UpdatePlayerData()
        {
            // <sprite=2> is a TextMeshPro inline sprite tag placed before the gold value.
            if (isNeedCashAmountsymbool)
                goldAmount.text = "<sprite=2>" + GameController.Instance.CurrentPlayerData.GetGoldVal().ToString();
            else
                goldAmount.text = GameController.Instance.CurrentPlayerData.GetGoldVal().ToString();

        }

        #endregion

        #region CmnFunctions
        public void StoreButttonClicks(int coin)
        {
            // Returns at once while OnEndEditRummyColoR is syncing toggles.
            if(storebuttonCheck == true)
            {
                return;
            }

            // If quickToggle is assigned and isOn is still false after the scan, the amount is
            // forced to 0, which disables submit.
            if (quickToggle != null)
            {
                foreach (Toggle toggle in quickToggle)
                {
                    if (toggle.isOn)
                    {
                        isOn = true;
                        break;
                    }
                }
                if (!isOn)
                {
                    coin = 0;
                }
            }

            amountValue = coin;
            amountInput.text = coin.ToString();

            // ButtonsActivator below overrides minus: it is enabled only when amountValue is above
            // minValue, not equal to it.
            SetSubmitBtn(amountValue >= minValue);
            minusButton.interactable = amountValue >= minValue;
            ButtonsActivator();
            AmountToggle.allowSwitchOff = false;
        }

        void CheckToggleMatch()
        {
            // Switch-off is allowed first so all quick toggles can go off when none matches; it is
            // locked again only if one matches. Example: amountValue 100 with quick values 25,
            // 100, 500 turns on and highlights only the 100 toggle; 125 leaves all off and gray.
            if (ToggleManager != null)
                ToggleManager.allowSwitchOff = true;
            if(QuickDepositToggles != null)
            {
                foreach (QuickDepositData data in QuickDepositToggles)
                {
                    data.QuickToggle.isOn = data.ToggleValue == amountValue;
                    data.QuickToggle.GetComponentInChildren<TMP_Text>().color = data.ToggleValue == amountValue ? new Color32(223, 243, 255, 255) : Color.gray;

                    if(data.QuickToggle.isOn)
                    {
                        ToggleManager.allowSwitchOff =false;
                    }
                }
            }
        }

        /// <summary>
        /// Set by StoreButttonClicks when any quickToggle entry is on; nothing in this class sets
        /// it back to false.
        /// </summary>
        bool isOn = false;

        /// <summary>
        /// Set only during OnEndEditRummyColoR, so StoreButttonClicks ignores the toggle changes
        /// that method makes.
        /// </summary>
        bool storebuttonCheck = false;

        #region ButtonClickCheck
        public void OnMinusBtnClick()
        {
            // Steps down only when the result stays at or above minValue. Example with minValue
            // 25: 75 becomes 50, while 40 stays 40.
            if (amountValue >= minValue * 2)
            {
                LoggerUtils.Log("DECRESS", LogLevel.Verbose);
                amountValue = Mathf.Clamp(amountValue - minValue, minValue, maxValue);
                amountInput.text = amountValue.ToString();
                SetSubmitBtn(amountValue >= minValue);
                minusButton.interactable = amountValue >= minValue;

                CheckToggleMatch();

            }

            ButtonsActivator();

        }

        public void OnPlusBtnClick()
        {
            // Steps up by minValue and clamps: 0 becomes 25, and 9990 would become 10015, clamped
            // to 10000.
            if (amountValue < maxValue)
            {

                LoggerUtils.Log("INCRESS", LogLevel.Verbose);
                amountValue = Mathf.Clamp(amountValue + minValue, minValue, maxValue);
                amountInput.text = amountValue.ToString();
                SetSubmitBtn(amountValue >= minValue);
                minusButton.interactable = amountValue >= minValue;
                CheckToggleMatch();


            }

            ButtonsActivator();

        }
        /// <summary>
        /// Run last by the handlers, so its rule wins: minus off at exactly minValue, plus off at
        /// maxValue.
        /// </summary>
        public void ButtonsActivator()
        {
            plusButton.interactable = amountValue < maxValue;
            minusButton.interactable = amountValue > minValue;
        }

        #endregion
        #region InputFldCheck
        public void OnEndEditInput(string value)
        {
            // TryParse writes amountValue directly and sets it to 0 when parsing fails. Parsed
            // values are clamped into range: "5" and "0" become 25, and "20000" becomes 10000.
            // Empty or non-numeric text stays 0 and clears the quick toggles.
            if (int.TryParse(value, out amountValue))
            {
                if (amountValue < minValue || amountValue > maxValue)
                {
                    amountValue = Mathf.Clamp(amountValue, minValue, maxValue);
                }
            }
            else
            {
                amountValue = 0;
                if(quickToggle != null)
                {
                    foreach(Toggle toggle in quickToggle)
                    {
                        toggle.isOn = false;
                    }
                }
            }
            SetSubmitBtn(amountValue >= minValue);
            minusButton.interactable = amountValue > minValue;
            // The fixed 10000 here is recomputed from maxValue by ButtonsActivator below.
            plusButton.interactable = amountValue >= 10000 ? false : true;
            // Rewrites the box with the clamped number.
            amountInput.text = amountValue.ToString() ?? "";

            CheckToggleMatch();
            ButtonsActivator();


        }
        public void OnEndEditValueInputFld()
        {
            // Minus is disabled when the box shows 25 or 0; the box is then rewritten from
            // amountValue, undoing any edit not yet parsed.
            minusButton.interactable = !(amountInput.text == "25" || amountInput.text == "0");
            amountInput.text = amountValue.ToString();

        }
        public void OnEditValueInputFld()
        {
            // Blank text clears the quick toggles and the amount.
            if (string.IsNullOrWhiteSpace(amountInput.text))
            {
                if (quickToggle != null)
                {
                    foreach (Toggle toggle in quickToggle)
                    {
                        toggle.isOn = false;
                    }
                }
                amountValue = 0;
            }
            else
            {
                // int.Parse throws FormatException on text that isn't a whole number, such as a
                // lone '-', and OverflowException beyond int's range.
                amountValue = int.Parse(amountInput.text);
            }
            SetSubmitBtn(amountValue >= minValue);
            // Capped after SetSubmitBtn; a value above 10000 has enabled submit either way.
            if (amountValue > 10000)
            {
                amountValue = 10000;
                amountInput.text = "10000";
            }
        }
        public void OnSetDefaultValueInputFld(int amount)
        {
            // The amount round-trips through the text box, so amountValue matches what is shown.
            amountInput.text = amount.ToString();
            amountValue = int.Parse(amountInput.text);
            SetSubmitBtn(amountValue >= minValue);
            if (amountValue > 10000)
            {
                amountValue = 10000;
                amountInput.text = "10000";
                amountValue = int.Parse(amountInput.text);
            }
        }
        #endregion

        private void SetSubmitBtn(bool state)
        {
            submitGo.interactable = state;
            // The label color follows the state: white when enabled, gray when not.
            submitGo.GetComponentInChildren<TMP_Text>().color = state ? Color.white : Color.gray;
        }

        #endregion

        #region DepositProcess
        IEnumerator DepositMoney()
        {

            // Test mode forces a deposit of 1; ShowMe restores minValue to 25 the next time the
            // panel opens.
            if(TestDepositRupee1)
            {
                amountValue = 1;
                minValue = 1;
            }


            // Below minValue nothing is sent.
            if (amountValue >= minValue)
            {
                UIController.Instance.ShowLoading();

                // Local status is set to "0" before the request; validatePayment treats any status
                // other than "1" or "2" as an error.
                GameController.Instance.CurrentPlayerData.SetLatestPaymentStatus("0");
                // Saved for OnPaymentSuccess, which builds its message from it after amountValue
                // may have changed.
                depositAmount = amountValue;
                // The same parameter list is sent with the request and, on success, encoded onto
                // the URL opened in the browser.
                List<KeyValuePojo> getCollectParams = new List<KeyValuePojo>();
                getCollectParams.Add(new KeyValuePojo("amount", amountValue.ToString()));
                getCollectParams.Add(new KeyValuePojo("email", GameController.Instance.CurrentPlayerData.GetEmailID()));
                getCollectParams.Add(new KeyValuePojo("phone", GameController.Instance.CurrentPlayerData.GetMobileNumber()));
                getCollectParams.Add(new KeyValuePojo("cash_type", "0"));
                getCollectParams.Add(new KeyValuePojo("gameName", "Cool Cards 13"));
                getCollectParams.Add(new KeyValuePojo("uniqueId", GameController.Instance.CurrentPlayerData.GetPlayfabID()));
                getCollectParams.Add(new KeyValuePojo("paymentToken", GameController.Instance.SetPaymentToken()));
                getCollectParams.Add(new KeyValuePojo("name", GameController.Instance.CurrentPlayerData.GetNickName()));

                yield return new WaitForSeconds(1);
                LoggerUtils.Log(GameController.Instance.CurrentPlayerData.GetPaymentCollectUrl(), LogLevel.Verbose);
                WebApiManager.Instance.GetNetWorkCall(NetworkCallType.GET_METHOD, GameController.Instance.CurrentPlayerData.GetPaymentCollectUrl(), getCollectParams, (isSuccess, error, body) =>
                {
                    if (isSuccess)
                    {
                        // Set before opening the browser so the focus return starts
                        // validatePayment and OnBack is blocked. The loading overlay stays up;
                        // validatePayment's callback hides it.
                        isPaymentAttemp = true;
                        string paymentUrl = GameController.Instance.CurrentPlayerData.GetPaymentCollectUrl() + WebApiManager.Instance.getEncodedParams(getCollectParams);
                        LoggerUtils.Log("url::" + GameController.Instance.CurrentPlayerData.GetPaymentCollectUrl(), LogLevel.Verbose);
                        Application.OpenURL(paymentUrl);
                    }
                    else
                    {
                        UIController.Instance.HideLoading();
                        LoggerUtils.Log("error::" + error, LogLevel.Verbose);
                        // After the alert, UpdatePaymentStatus resets the local status to "-" and
                        // reloads it from PlayFab.
                        getCollectParams.Clear();
                        GameController.Instance.alertWindow.ShowMessage("Payment page is down, Please try again later.", "Payment failed!", "#FFFFFF", 0);
                        StartCoroutine(UpdatePaymentStatus());
                    }
                }, 20);
            }
        }

        public void OnDepositBtnClick()
        {
            // Loading shows before the coroutine starts, which waits one more second before the
            // request.
            UIController.Instance.ShowLoading();
            StartCoroutine(DepositMoney());
        }



        IEnumerator validatePayment()
        {
            Debug.Log("validate payment called " + isPaymentAttemp);
            if (isPaymentAttemp)
            {
                // Waits a second before reading LatestPaymentStatus from PlayFab.
                yield return new WaitForSeconds(1);
                PlayFabManager.Instance.FetchPlayerData(GameController.Instance.CurrentPlayerData.GetPlayfabID(), new List<string> { "LatestPaymentStatus" }, delegate (GetUserDataResult result)
                {
                    UIController.Instance.HideLoading();
                    JSONNode jSONNode = GameController.Instance.CleanPlayFabFromJson(result.ToJson());
                    LoggerUtils.Log(jSONNode, LogLevel.Verbose);
                    Debug.Log(jSONNode + "     ################");
                    Debug.Log(result.ToJson() + "    %%%%%%%%%%%%%%%%%%%%");
                    // The status is read only after SetPlayerDetailsData stores the fetched data.
                    // "1" means success, "2" a failed payment, and anything else, such as the "0"
                    // set before the request, a generic error.
                    GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(jSONNode.ToString(), delegate
                    {
                        string paymentStatus10 = GameController.Instance.CurrentPlayerData.GetLatestPaymentStatus();
                        Debug.Log(paymentStatus10 + "    %%%%%%%%%%%%%%%%%%%%");
                        if (paymentStatus10.Equals("1"))
                        {
                            // StartCoroutine runs OnPaymentSuccess up to its first yield right
                            // away, so its first-deposit check reads GetInitialDeposit before
                            // SetAmountDeposited is called.
                            StartCoroutine(OnPaymentSuccess("", ""));
                            GameController.Instance.CurrentPlayerData.SetAmountDeposited();
                        }
                        else if (paymentStatus10.Equals("2"))
                        {
                            OnPaymentError("Payment failed");
                        }
                        else
                        {
                            OnPaymentError("Something went wrong, try again later.");
                        }

                        if (BottomTabRummyportrait.Instance != null)
                        {
                            BottomTabRummyportrait.Instance.wallet.GetHistory();
                        }
                        // Runs after every outcome, resetting the status to "-" and reloading
                        // player data.
                        StartCoroutine(UpdatePaymentStatus());
                    });
                }, delegate (PlayFabControllerError error)
                {
                    // A fetch failure clears the pending flag through OnPaymentError; the overlay
                    // is hidden by UpdatePaymentStatus.
                    LoggerUtils.Log("SetPlayerDetailsData:error:" + error.errorMessage, LogLevel.Verbose);
                    OnPaymentError("Something went wrong, try again later.");
                    StartCoroutine(UpdatePaymentStatus());
                });
            }
        }

        /// <summary>
        /// Amount of the latest request, kept apart from amountValue for the success message.
        /// </summary>
        double depositAmount;

        /// <summary>
        /// Adds tip_amount to the typed amount and clamps it, with a message. Example: "9990" plus
        /// 25 gives 10015, capped to 10000; an empty box starts from 0, so any tip below 25 ends at
        /// 25. int.Parse throws on non-numeric text.
        /// </summary>
        public void AddDepositAmount(int tip_amount)
        {
            int amount = 0;

            if (!string.IsNullOrWhiteSpace(amountInput.text))
            {
                amount = int.Parse(amountInput.text);
                amount += tip_amount;
            }

            if (amount > maxValue)
            {
                amount = maxValue;
                ShowErrorMessage("maximum amount limit is reached.");
            }

            if(amount < minValue)
            {
                amount = minValue;
                ShowErrorMessage("minimum amount limit is reached.");
            }

            amountValue = amount;

            SetSubmitBtn(amountValue >= minValue);
            amountInput.text = amountValue.ToString() ?? "";
        }

        void ShowErrorMessage(string msg)
        {
            errorCode.text = msg;
            // HideMessage is invoked by name two seconds later to clear the text.
            Invoke("HideMessage", 2);
        }

        void HideMessage()
        {
            errorCode.text = "";
        }

        IEnumerator UpdatePaymentStatus()
        {
            yield return new WaitForSeconds(1);
            // The local status becomes "-" after a second, then PlayFab's stored status replaces
            // it when the fetch returns.
            GameController.Instance.CurrentPlayerData.SetLatestPaymentStatus("-");
            PlayFabManager.Instance.FetchPlayerData(GameController.Instance.CurrentPlayerData.GetPlayfabID(), new List<string> { "LatestPaymentStatus" }, delegate (GetUserDataResult result)
            {
                JSONNode jSONNode = GameController.Instance.CleanPlayFabFromJson(result.ToJson());
                GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(jSONNode.ToString(), delegate
                {
                });
            }, null);
            // Read-only data is requested with an empty key list and an empty error handler.
            SingletonMonoBehaviour<PlayFabManager>.Instance.FetchPlayerReadOnlyData(new System.Collections.Generic.List<string>
            {
            }, delegate (PlayFabControllerError error)
            {
            });

            // Runs right after the requests start, without waiting for their replies.
            UIController.Instance.HideLoading();
        }

        void OnPaymentError(string desc)
        {
            // Clearing the flag lets OnBack close the panel again and stops focus returns from
            // revalidating.
            isPaymentAttemp = false;
            GameController.Instance.alertWindow.ShowMessage(desc, "Payment failed!", "#FFFFFF", 0);
        }

        IEnumerator OnPaymentSuccess(string orderId, string payId)
        {
            string depositedAmount = "";

            // A first deposit adds the bonus percentage: 50 percent on depositAmount 100 gives 0.5
            // * 100 + 100 = 150, shown as "Rs.150 deposited successfully". Dividing by 100d keeps
            // the fraction even when the percentage is a whole number.
            if (GameController.Instance.CurrentPlayerData.GetInitialDeposit() == 0)
            {
                depositedAmount = ((GameController.Instance.CurrentPlayerData.GetFirstGoldDepositBonusPercentage() / 100d) * depositAmount + depositAmount).ToString();
            }
            else
            {
                depositedAmount = depositAmount.ToString();
            }

            yield return new WaitForSeconds(0.2f);

            // Cleared only after the short wait; until then another focus return could start
            // validatePayment again.
            isPaymentAttemp = false;

            
            SingletonMonoBehaviour<PlayFabManager>.Instance.FetchPlayerReadOnlyData(new System.Collections.Generic.List<string>
            {
            }, delegate (PlayFabControllerError error)
            {
            });
            GameController.Instance.alertWindow.ShowMessage("Rs.XXX deposited successfully".Replace("XXX", depositedAmount), "Payment Success!", "#33A46B", 0);
            // The amount is reset and the panel hidden, which also refreshes wallet history
            // through HideMe.
            amountValue = 0;
            amountInput.text = amountValue.ToString();
            if (UIController.Instance.rummyportraitmenu != null)
            {
                UIController.Instance.rummyportraitmenu.ResetToggele();
            }
            HideMe();
        }

        #endregion
        public void ForUpdateDetailofKYCButtonandAddBankButton()
        {
        }
    }
}
