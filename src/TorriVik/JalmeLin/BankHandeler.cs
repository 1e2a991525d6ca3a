/*
 * Collects a bank account holder name, account number, IFSC code and bank name, checks them, and
 * uploads them through PlayFabManager. Awake filters typed characters and upper-cases them, wires
 * the submit button, and hooks an IFSC check that runs when editing ends. That check tests the
 * code's format, then queries an external lookup that fills the bank name and sets validIFSCcode,
 * which is sent with the upload. ShowMe picks the stored entry in Init, blanks the form and
 * refills it in RefereshData, locking the fields when an account exists and showing its approval
 * status. After a successful upload it waits one second, refetches the BankDetails read-only data
 * and may close the page.
 */
using PlayFab;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using NaughtyAttributes;
using PlayFab.ClientModels;
using PlayFab.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class BankHandeler : UIHandler
    {
        public TMP_InputField name;
        public TMP_InputField account;
        public TMP_InputField IFSC;
        public TMP_InputField branch;
        [SerializeField] private TMP_Text _notification;
        private bool bankDetailsUpdated = false;
        /// <summary>
        /// True only after the IFSC lookup returned a bank name, or when stored details carry a
        /// non-blank bank name. The upload receives it as the IFSC validity flag.
        /// </summary>
        private bool validIFSCcode;
        public ToggleBehaviour depositToggle;
        public ToggleBehaviour withDrawToggle;
        /// <summary>
        /// Assigned in Awake, so it refers to the most recently awakened BankHandeler.
        /// </summary>
        public static BankHandeler Instance;
        [SerializeField] private Button submitGo;
        /// <summary>
        /// Entry chosen by Init. When it is null or has a blank account number, RefereshData treats
        /// the form as new and editable.
        /// </summary>
        [NonSerialized] public BankDetailsModel newBankDetails;

        /// <summary>
        /// When true, ShowMe skips adding the page to the UI controller's open-page list.
        /// </summary>
        public bool disableOnback;

        #region Rummy Blue Variables

        [Header("Rummy Blue Variabls")]
        public RectTransform MovingPanel;

        private Tween TopTween;
        private Tween BottomTween;
        public float YOffPos = 2500f;
        /// <summary>
        /// When false, the page stays open after a successful upload.
        /// </summary>
        public bool hideOnSuccess = true;

        #endregion

        #region Rummy Color Variabls
        [Header("Rummy Color Variabls")] 
        public Toggle[] resetToggle;
        public ToggleGroup togGroup;
        #endregion
        
        private void Awake()
        {
            Instance = this;
            // Returning '\0' from onValidateInput drops the character. The name field therefore
            // accepts only letters and spaces, shown in upper case: 'a' becomes 'A' and '5' is
            // dropped.
            this.name.onValidateInput += delegate (string input, int charIndex, char addedChar)
            {
                return Regex.IsMatch(addedChar.ToString(), "[a-zA-Z ]") ? SetToUpper(addedChar) : SetToUpper('\0');
            };
            // The IFSC field takes only letters and digits, upper-cased, which matches the
            // upper-case pattern that ValidateIFSCCode requires.
            this.IFSC.onValidateInput += delegate (string input, int charIndex, char addedChar)
            {
                return Regex.IsMatch(addedChar.ToString(), "[a-zA-Z0-9]") ? SetToUpper(addedChar) : SetToUpper('\0');
            };
            // The bank name field accepts any character, upper-cased.
            this.branch.onValidateInput += delegate (string input, int charIndex, char addedChar)
            {
                return SetToUpper(addedChar);
            };
            if (submitGo)
            {
                submitGo.onClick.RemoveAllListeners();
                submitGo.onClick.AddListener(OnClickUpdateButton);
            }

            // The IFSC check and its network lookup run once, when editing ends, not on every
            // keystroke.
            IFSC.onEndEdit.RemoveAllListeners();
            IFSC.onEndEdit.AddListener(ValidateIFSCCode);

        }
        public char SetToUpper(char c)
        {
            return Char.ToUpper(c);
        }
        
        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
            // Clearing the status line stops an old message from showing when the page reopens.
            _notification.text = "";
        }

        public void ResetToggle()
        {
            // allowSwitchOff is left true afterwards, so the group keeps allowing every toggle to
            // be off. The loop also clears the toggles listed in resetToggle.
            togGroup.allowSwitchOff = true;
            togGroup.SetAllTogglesOff();
            for (int i = 0; i < resetToggle.Length; i++)
            {
                resetToggle[i].isOn = false;
            }
        }
        
        public void ResetPanel()
        {
            // Both vertical offsets are set to -YOffPos (2500 by default), which moves the panel
            // down relative to its anchors.
            MovingPanel.offsetMax = new Vector2(MovingPanel.offsetMax.x, -YOffPos);

            MovingPanel.offsetMin = new Vector2(MovingPanel.offsetMin.x, -YOffPos);
        }
        /// <summary>
        /// Resets the portrait menu toggles when that menu exists, then closes this page and shows
        /// the wallet screen.
        /// </summary>
        public override void OnBack()
        {
            if(SingletonMonoBehaviour<UIController>.Instance.rummyportraitmenu != null)
            {
                SingletonMonoBehaviour<UIController>.Instance.rummyportraitmenu.ResetToggele();
            }
            Onclosebutton();
        }

        

        /// <summary>
        /// Order matters: Init picks the stored entry, ClearInputFields blanks the form, and
        /// RefereshData refills it. Activating an inactive object also fires OnEnable, so
        /// RefereshData runs twice on open.
        /// </summary>
        public override void ShowMe()
        {
            Init();
            ClearInputFields();
            if (!disableOnback)
            {
                SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            }

            gameObject.SetActive(true);
            RefereshData();
        }
        private void OnEnable()
        {
            RefereshData();
        }
        public void Onclosebutton()
        {
            HideMe();
            SingletonMonoBehaviour<UIController>.Instance.WalletScreen?.ShowMe();
        }
        private void OnDisable()
        {  
        }
        /// <summary>
        /// Fills the form in three layers. First it uses newBankDetails: blank and editable when
        /// there is no account number, filled and locked otherwise. Any stored player-data entry
        /// then overwrites the text. Finally a pending or approved note shows when the player data
        /// has an account number.
        /// </summary>
        public void RefereshData()
        {
            if (newBankDetails == null || string.IsNullOrWhiteSpace(newBankDetails.AccNumber))
            {
                submitGo.interactable = true;
                name.interactable = true;
                account.interactable = true;
                IFSC.interactable = true;


                name.text = String.Empty;
                account.text = String.Empty;
                IFSC.text = String.Empty;
                branch.text = String.Empty;
                // A new form starts with the IFSC code unverified, so a code must pass the lookup
                // to set the flag.
                validIFSCcode = false;
            
            }
            else
            {
                submitGo.interactable = false;
                name.interactable = false;
                account.interactable = false;
                IFSC.interactable = false;
                name.text = newBankDetails.AccName;
                account.text = newBankDetails.AccNumber;
                IFSC.text = newBankDetails.IfscCode;
                branch.text = newBankDetails.BankName;
                // A stored bank name counts as a previously verified IFSC code.
                validIFSCcode = !string.IsNullOrWhiteSpace(newBankDetails.BankName);
            }

            // Player-data values replace what the first layer wrote, while the fields keep the
            // interactable state set above.
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails().Length != 0)
            {
                name.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountName();
                account.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountNumber();
                IFSC.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetIFSCCode();
                branch.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankBranch();
                validIFSCcode = !string.IsNullOrWhiteSpace(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankBranch());
                Debug.LogError( !string.IsNullOrWhiteSpace(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountNumber()));
            }

            if (!string.IsNullOrWhiteSpace(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountNumber()))
            {
                if (!SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountStatus())
                    _notification.text = "<color=#F7E730>Bank Details is pending for approval</color>";
                else if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountStatus())
                    _notification.text = "<color=#00FA04>Bank Details has been approved</color>";
            }
            else
            {
                _notification.text = "";
            }

        
        
        }

        /// <summary>
        /// With no stored entries, newBankDetails keeps its previous value. A single entry without
        /// an account number becomes an empty model, so RefereshData shows an editable form.
        /// </summary>
        private void Init()
        {
            BankDetailsModel[] bankDetails = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails();
            if (bankDetails.Length != 0)
            {
                if (bankDetails.Length == 1 && string.IsNullOrWhiteSpace(bankDetails[0].AccNumber))
                {
                    newBankDetails = new BankDetailsModel("", "", "", "", 0, "", 0L, false);
                }
                else
                {
                    newBankDetails = bankDetails[0];
                }
            }
        }

        /// <summary>
        /// Fields are checked in order, and the first failure shows its message for 1.5 seconds and
        /// stops. The rules are: a non-blank name of at least 3 characters, an account number of at
        /// least 9, an IFSC code of exactly 11, and a non-blank bank name. For example, the name
        /// "AB" fails before the account number is looked at.
        /// </summary>
        public void OnClickUpdateButton()
        {
            if (string.IsNullOrWhiteSpace(name.text))
            {
                _notification.text = $"Name field can't be empty";
                Invoke("diableErrorMsg", 1.5f);
                return;
            }

            if (name.text.Length <= 2)
            {
                _notification.text = $"Min of 3 character needed for acccount holder name";
                Invoke("diableErrorMsg", 1.5f);
                return;
            }

            if (string.IsNullOrWhiteSpace(account.text))
            {
                _notification.text = $"Account Number field can't be empty";
                Invoke("diableErrorMsg", 1.5f);
                return;
            }

            if (account.text.Length <= 8)
            {
                _notification.text = $"Invalid account number";
                Invoke("diableErrorMsg", 1.5f);
                return;
            }

            if (string.IsNullOrWhiteSpace(IFSC.text))
            {
                _notification.text = $"IFSC code field can't be empty";
                Invoke("diableErrorMsg", 1.5f);
                return;
            }

            if (IFSC.text.Length != 11)
            {
                _notification.text = $"Invalid IFSC code";
                Invoke("diableErrorMsg", 1.5f);
                return;
            }

            if (string.IsNullOrWhiteSpace(branch.text))
            {
                _notification.text = $"BankName field can't be empty";
                Invoke("diableErrorMsg", 1.5f);
                return;
            }

            // Submit stays disabled while the upload runs; only OnBankFailure turns it back on.
            submitGo.interactable = false;
            _notification.text = "";
            bankDetailsUpdated = true;
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            
            // The first stored entry is edited in place and marked as default, so at least one
            // entry must exist. This local variable hides the field of the same name, so the field
            // keeps its earlier value.
            BankDetailsModel[] bankDetails = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails();
            BankDetailsModel newBankDetails = bankDetails[0];
            newBankDetails.AccName = name.text;
            newBankDetails.AccNumber = account.text;
            newBankDetails.IfscCode = IFSC.text;
            newBankDetails.BankName = branch.text;
            newBankDetails.IsDefault = 1;
            bankDetails[0] = newBankDetails;

            // validIFSCcode is passed as it stands; the result arrives through OnBankSuccess or
            // OnBankFailure.
            SingletonMonoBehaviour<PlayFabManager>.Instance.UploadAccountDetails(
                bankDetails, newBankDetails, validIFSCcode, OnBankSuccess, OnBankFailure);


        }

        /// <summary>
        /// Submit stays disabled after success, and the follow-up work continues in
        /// HideLoadingpanel.
        /// </summary>
        private void OnBankSuccess(BankDetailsModel[] accountDetails)
        {
            _notification.text = "<color=green>Successfully Updated</color>";
            submitGo.interactable = false;
            SingletonMonoBehaviour<UIController>.Instance.HideLoading();
            StartCoroutine(HideLoadingpanel());
        }

        /// <summary>
        /// Shows the error message from the failed upload for 1.5 seconds and re-enables submit for
        /// a retry.
        /// </summary>
        private void OnBankFailure(PlayFabControllerError obj)
        {
            submitGo.interactable = true;
            _notification.text = obj.errorMessage;
            SingletonMonoBehaviour<UIController>.Instance.HideLoading();
            Invoke("diableErrorMsg", 1.5f);
        }

        /// <summary>
        /// Every delayed clear calls this by name through Invoke, so renaming it would leave
        /// messages on screen.
        /// </summary>
        private void diableErrorMsg()
        {
            _notification.text = "";
        }
       
        /// <summary>
        /// The success message stays visible during the one-second wait. Then the coroutine
        /// refetches BankDetails with an error callback that ignores failures, resets the portrait
        /// menu toggles, and hides the page when hideOnSuccess is set.
        /// </summary>
        IEnumerator HideLoadingpanel()
        {
            yield return new WaitForSeconds(1f);
            SingletonMonoBehaviour<PlayFabManager>.Instance.FetchPlayerReadOnlyData(
                new List<string> { "BankDetails" }, error => { });
            SingletonMonoBehaviour<UIController>.Instance.HideLoading();
            if(SingletonMonoBehaviour<UIController>.Instance.rummyportraitmenu != null)
            {
                SingletonMonoBehaviour<UIController>.Instance.rummyportraitmenu.ResetToggele();
            }
            if (hideOnSuccess)
            {
                HideMe();
            }
        }

        public void ClearInputFields()
        {
            // Blanks all four fields, which RefereshData then refills.
            name.text = null;
            account.text = null;
            IFSC.text = null;
            branch.text = null;
        }

        public void OnMenuButtonClicked()
        {
            SingletonMonoBehaviour<UIController>.Instance.TransactionHistory.ShowMe();
            SingletonMonoBehaviour<UIController>.Instance.WithdrawPanel.HideMe();
            SingletonMonoBehaviour<UIController>.Instance.DepositPanel.HideMe();
        }

        /// <summary>
        /// The expected format is four letters, a literal 0, then six letters or digits:
        /// ABCD0123456 passes and ABCD1123456 fails. Blank input is ignored. A shorter code, or any
        /// other mismatch, clears the IFSC and bank name fields and shows a message for 1.5
        /// seconds.
        /// </summary>
        public void ValidateIFSCCode(string value)
        {
            if (!Regex.IsMatch(value, @"^[A-Z]{4}0[A-Z0-9]{6}$"))
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                if (value.Length < 11)
                {
                    branch.text = "";
                    IFSC.text = String.Empty;
                    _notification.text = $"IFSC code must be have 11 characters";
                    Invoke("diableErrorMsg", 1.5f);
                    validIFSCcode = false;
                    return;
                }

                branch.text = "";
                IFSC.text = String.Empty;
                _notification.text = $"Invalid IFSC code";
                Invoke("diableErrorMsg", 1.5f);
                validIFSCcode = false;
                return;
            }

            var apiEndPoint = "";
            NetworkCallType methodType = NetworkCallType.GET_METHOD;
            var param = new List<KeyValuePojo>();
            methodType = NetworkCallType.GET_METHOD;
            // The lookup is a GET with no parameters; the code that passed the format check is
            // appended to the path. The final argument passed is 20.
            apiEndPoint = $"https://ifsc.razorpay.com/{value}";

            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            SingletonMonoBehaviour<WebApiManager>.Instance.GetNetWorkCall(methodType,
                apiEndPoint,
                param,
                (bool isSuccess, string error, string body) =>
                {
                    Debug.Log($"{body + "  status  " + isSuccess}");
                    // The overlay is hidden before the result is examined, so every branch leaves
                    // it closed.
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                    if (isSuccess)
                    {
                        // A successful call whose body is exactly "Not Found" is treated as an
                        // unknown code.
                        if (String.Equals(body, "Not Found"))
                        {
                            branch.text = "";
                            IFSC.text = String.Empty;
                            _notification.text = $"Invalid IFSC code";
                            Invoke("diableErrorMsg", 1.5f);
                            validIFSCcode = false;
                            return;
                        }

                        // The body is parsed with PlayFab's serializer plugin, and its BANK key
                        // supplies the bank name. If that key is missing, the code is treated as
                        // invalid.
                        var decode = (JsonObject)PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer)
                            .DeserializeObject(body);
                        if (decode.TryGetValue("BANK", out var bankName))
                        {
                            branch.text = (String) bankName;
                            validIFSCcode = true;
                        }
                        else
                        {
                            branch.text = "";
                            IFSC.text = String.Empty;
                            _notification.text = $"Invalid IFSC code";
                            Invoke("diableErrorMsg", 1.5f);
                            validIFSCcode = false;
                        }
                    }
                    else
                    {
                        // A failed call is handled like an invalid code: both fields are cleared
                        // and the code must be typed again.
                        branch.text = "";
                        IFSC.text = String.Empty;
                        _notification.text = $"Unable to validate IFSC code now, try again";
                        Invoke("diableErrorMsg", 1.5f);
                        validIFSCcode = false;
                    }
                }, 20);
        }
    }
}
