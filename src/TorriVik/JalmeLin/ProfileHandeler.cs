/*
 * Shows the current player's profile and keeps it in sync by subscribing to GameController's
 * `onPlayerDataChanged` in `OnEnable` and unsubscribing in `OnDisable`; each event reruns
 * `RefreshData`. That method copies name, avatar, balances, stats, contact fields, bank status and
 * KYC status into the UI. Withdrawal opens only after KYC approval, a stored bank account and an
 * approved account status, in that order. Otherwise an alert is shown and the home toggle is
 * switched on. The date of birth is entered through the native picker: the picker callback stores
 * a string in `date`, and the `UpdateDate` coroutine polls it each second and accepts it only for
 * players over 18.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace TorriVik.JalmeLin {
    public class ProfileHandeler : UIHandler {
        
        public TextMeshProUGUI profileAmount;
        public TextMeshProUGUI gamePlayed;
        public TextMeshProUGUI gameWon;
        public TextMeshProUGUI netWinning;
        public TextMeshProUGUI profileName;
        public TextMeshProUGUI chipsBalance;
        public Image profilePicture;
        public Image kycIcon;
        public Sprite tick;
        public Sprite unTick;
        /// <summary>
        /// When true, the KYC icon is recoloured (green, red, yellow); when false, its sprite is
        /// swapped between `tick` and `unTick`.
        /// </summary>
        public bool isColourTint;
        public WithdrawHandeler withdrawHandeler;
        public Toggle homeScreen;
        public Toggle withdrawToggle;

        [SerializeField]
        TMP_Text dob;
        [SerializeField]
        TMP_Text kycStatus;

        [SerializeField]
        TMP_Text bankStatus;
       

        [SerializeField]
        TMP_Text emailText;

        [SerializeField]
        TMP_Text phoneNumberText;

       
        public InputField email;
        public InputField mobileNumber;
        /// <summary>
        /// The profile name shown is always the truncated nickname that `RefreshData` writes; this
        /// flag only decides whether an earlier assignment or a verbose log runs.
        /// </summary>
        public bool isDisplayFullName;
        public Button kyc;  
        public Button bankButton;
        public GameObject Slider;

        public TMP_Text kyctxt;

        public TMP_Text bankTxt;

        public UIHandler profileSelector;
        public GameObject bankBtn;
        public GameObject stats;
        [SerializeField] Button Dob;

        /// <summary>
        /// Not read by any method in this class.
        /// </summary>
        public float XOffPos = 1400f;


        [Header("Rummy Color Variables")]
        public RectTransform TopHolder;

        public RectTransform BG;


        [Header("Rummy Blue Variables")]
        public RectTransform PanelTransform;

        private Tween LeftOffsetTween;
        private Tween RightOffsetTween;


        public Image KYCImage;
        public Image KYCArrowImage;
        public Sprite KYCApprovedSprite;
        public Sprite KYCNonApprovedSprite;
        public Sprite NormalArrowSprite;
        public Sprite TickMarkSprite;

        public GameObject DOBArrow;

        [Header("Rummy Grass Variables")]

        [SerializeField] Image DOBAlterImg;
        [SerializeField] Sprite[] DOBAlter;

        [Header("Rummy Neon Variables")]
        public GameObject InfoTxt;

        /// <summary>
        /// Stops the DOB polling coroutine by name, which works because `OnDOBBtnClicked` started
        /// it by name.
        /// </summary>
        public override void HideMe ()
        {
            LoggerUtils.Log ("profile hide", LogLevel.Verbose);

            StopCoroutine("UpdateDate");

            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages (this);
            this.gameObject.SetActive(false);
          
        }

        /// <summary>
        /// Hides the profile and, when a `MenuTab` instance exists, opens the home page in its
        /// place.
        /// </summary>
        public override void OnBack ()
        {
            HideMe ( );
            if (MenuTab.instance!= null)
            {
                MenuTab.instance.OpenHomePage();
            }
           
        }

        /// <summary>
        /// Registers the page, activates it and refreshes its data, then hides the KYC panel.
        /// Activation also runs `OnEnable`, so data is refreshed twice here.
        /// </summary>
        public override void ShowMe ()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages (this);
            this.gameObject.SetActive(true);
            RefreshData ( ); 
            SingletonMonoBehaviour<UIController>.Instance.KycPanel.HideMe ( );
            if(stats!=null)
            stats.gameObject.SetActive(true);


            // With no account number on file the bank button is enabled and labelled "Add".
            // `RefreshData` handles the opposite case, so the button's first child must hold a
            // `TMP_Text`.
            if (String.IsNullOrWhiteSpace(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountNumber())) {
                bankBtn.GetComponent<Button>().interactable = true;
                bankBtn.transform.GetChild(0).GetComponent<TMP_Text>().text = "Add";
                
            }

        }

        /// <summary>
        /// Subscribes before the first refresh, so changes that arrive while the page is open
        /// update it. Unsubscribing in `OnDisable` keeps a hidden page from being refreshed.
        /// </summary>
        void OnEnable ()
        {
            SingletonMonoBehaviour<GameController>.Instance.onPlayerDataChanged += UpdatePlayerData;
            UpdatePlayerData ( );
           
            // A stored DOB locks the DOB button, so a date can be set only once; a blank one shows
            // the placeholder and leaves the button enabled.
            if (dob != null)
            {
                LoggerUtils.LogError(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetDateOfBirth());
                if (!String.IsNullOrWhiteSpace(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetDateOfBirth()))
                {
                    dob.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetDateOfBirth().ToString();
                    Dob.interactable = false;
                }
                else
                {
                    dob.text = "--/--/----";
                    Dob.interactable = true;
                }
                      

            }
        }

        private void OnDisable()
        {
            SingletonMonoBehaviour<GameController>.Instance.onPlayerDataChanged -= UpdatePlayerData;
        }

        public void UpdatePlayerData ()
        {
            RefreshData ( );
        }

        /// <summary>
        /// Reads everything again from `CurrentPlayerData` on each call and keeps no cached state,
        /// so it can run any number of times.
        /// </summary>
        public void RefreshData ()
        {
            if (isDisplayFullName) {
                profileName.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNickName ( );
            } else {
                LoggerUtils.Log (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNickName ( ), LogLevel.Verbose);
            }
            // Overwrites whatever the branch above set, leaving the nickname truncated with a
            // length argument of 10.
            profileName.text=SingletonMonoBehaviour<CommonFunctions>.Instance.GetTruncatedPlayerName(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNickName (),10);
            profilePicture.sprite = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAvatarSprite ( );
            // Shows the gold balance as the profile amount. Silver is shown in `chipsBalance`, and
            // both go through `GetAmountAbreviation`.
            profileAmount.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal(), true);

            if (dob != null) {
                if (!String.IsNullOrWhiteSpace (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetDateOfBirth ( ))) {
                    dob.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetDateOfBirth ( );
                  
                }
                else
                {
                    dob.text = "--/--/----";
                }

                   
            }

            if (email != null) {
                email.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetEmailID ( );
            }

            if (emailText != null) {
                emailText.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetEmailID ( );
            }

            if (phoneNumberText != null) {
                phoneNumberText.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetMobileNumber ( );
            }

            if (mobileNumber != null) {
                mobileNumber.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetMobileNumber ( );
            }

            if (gamePlayed != null) {
                gamePlayed.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGamesPlayed ( ).ToString ( );
            }
            gameWon.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGamesWon ( ).ToString ( );

            if (netWinning != null) {
                netWinning.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNetWinning ( ).ToString ( );
            }

            if (chipsBalance != null) {
                chipsBalance.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetSilverVal(), true);
            }

            // A non-blank account number disables the bank button and labels it "Uploaded".
            if (!String.IsNullOrWhiteSpace (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountNumber ( ))) {
                bankBtn.GetComponent<Button>().interactable = false;
                bankBtn.transform.GetChild (0).GetComponent<TMP_Text> ( ).text = "Uploaded";
            }

            // Uses only the first bank detail record. A null or empty array gives null, which
            // skips the bank status block below.
            var bankDetailModel = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.
                                    GetBankDetails ( ) != null &&
                                    SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails ( ).Length>0? SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails ( )[0]:null;

            if (bankDetailModel != null && bankStatus != null && bankButton != null) {
                // Decides the label in priority order: an approved record shows "Approved", a
                // record with only a bank name shows "Pending", and anything else shows "Add" and
                // re-enables the button.
                if (bankDetailModel.BankStatus ) {
                    bankStatus.text="Approved";
                    bankButton.interactable = false;
                }else if(!string.IsNullOrWhiteSpace(bankDetailModel.BankName))
                {
                    bankStatus.text = "Pending";
                    bankButton.interactable = false;
                }
                else{
                    bankStatus.text = "Add";
                    bankButton.interactable = true;
                }
            }

            // Sets the icon first. The `kycStatus` block below then overwrites the "Done" text
            // with "Approved" and turns the icon yellow for pending when tinting is on.
            if (kycIcon != null) {
                if(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus ( ) == KYCStatusState.APPROVED) {
                    kycStatus.text = "Done";
                    if (isColourTint ) {
                        kycIcon.color = Color.green;
                    } else {
                        kycIcon.sprite = tick;
                    }
                } else {
                    if (isColourTint ) {
                        kycIcon.color = Color.red;
                    } else {
                        kycIcon.sprite = unTick;
                    }
                }
            }

            // PENDING_FOR_APPROVAL and APPROVED lock the KYC button. REUPLOAD and every other
            // state unlock it, labelled "Reupload" or "Update KYC".
            if (kycStatus != null) {
                if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus ( ) == KYCStatusState.PENDING_FOR_APPROVAL) {
                    if (isColourTint ) {
                        kycIcon.color = Color.yellow;
                    }
                    kycStatus.text = "Pending";
                    if (kyc != null) {
                        kyc.interactable = false;
                    }
                } else if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus ( ) == KYCStatusState.APPROVED) {
                    kycStatus.text = "Approved";
                    if (kyc != null) {
                        kyc.interactable = false;
                    }


                } else if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus ( ) == KYCStatusState.REUPLOAD) {
                    kycStatus.text = "Reupload";
                    if (kyc != null) {
                        kyc.interactable = true;
                    }
                    if (kyctxt != null) {
                        kyctxt.text = "Reupload";
                    }
                }
                else {
                    kycStatus.text = "Add";
                    if (kyc != null)
                    {
                        kyc.interactable = true;
                    }
                    if (kyctxt != null)
                    {
                        kyctxt.text = "Update KYC";
                    }

                }
            }
        }

        /// <summary>
        /// Each failed gate shows its own alert and switches `homeScreen` on, which moves the
        /// player back to the home tab instead of leaving the withdraw tab selected.
        /// </summary>
        public void OnWithDrawBtnClicked ()
        {
            //Check for Approved Status of KYC
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus ( ) == KYCStatusState.APPROVED){
                if (!String.IsNullOrWhiteSpace(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountNumber()))
                {
                    // The account number alone is not enough: the account must also report an
                    // approved status before the withdraw page opens.
                    if (SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAccountStatus())
                    {
                        withdrawHandeler.ShowMe();
                    }
                    else
                    {
                        SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Bank details must get approved to proceed further", "ALERT", "#FFFFFF", 0.0f);

                        if (homeScreen != null)
                        {
                            homeScreen.isOn = true;
                        }
                    }
                }
                else
                {
                    SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Bank details required to proceed further", "ALERT", "#FFFFFF", 0.0f);

                    if (homeScreen != null)
                    {
                        homeScreen.isOn = true;
                    }
                }
            }
            else if(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
            {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("KYC details must get approved to proceed further", "ALERT", "#FFFFFF", 0.0f);

                if (homeScreen != null)
                {
                    homeScreen.isOn = true;
                }
            }
            else
            {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("KYC details required to proceed further", "ALERT", "#FFFFFF", 0.0f);

                if (homeScreen != null)
                {
                    homeScreen.isOn = true;
                }
            }


        }


        /// <summary>
        /// Subscribes to the picker result, opens the native picker seeded with today as
        /// MM/dd/yyyy, and starts polling. The coroutine is started by name so
        /// `StopCoroutine("UpdateDate")` can end it.
        /// </summary>
        public void OnDOBBtnClicked() 
        {
            MobileNativeManager.OnSelectedAction += OnSelectedAction;
            MobileNativeManager.iOSDateTimePicker(DateTime.Now.ToString("MM/dd/yyyy"));
            StartCoroutine("UpdateDate");
        }

        #region DOB Validation
        /// <summary>
        /// Converts the picked value, which may have one- or two-digit month and day, with
        /// `ChangeDateFormat`. It unsubscribes right away so each picker opening is handled only
        /// once.
        /// </summary>
        private void OnSelectedAction(string value)
        {
            LoggerUtils.Log(value +"___________", LogLevel.Verbose);
            date = SingletonMonoBehaviour<CommonFunctions>.Instance.ChangeDateFormat(value, new string[]
              {
                    "MM/d/yyyy",
                    "MM/dd/yyyy",
                    "M/d/yyyy",
                    "M/dd/yyyy"
            });
            LoggerUtils.Log(date + "___________",LogLevel.Verbose);
            MobileNativeManager.OnSelectedAction -= OnSelectedAction;
        }

        /// <summary>
        /// The latest picked date, compared against `dateTemp`, the last accepted one. Both start
        /// null, so polling does nothing until the picker returns.
        /// </summary>
        private string date;
        private string dateTemp;

        /// <summary>
        /// Checks the date once per second and acts only when `date` differs from the last accepted
        /// value. `ParseExact` throws unless `date` is exactly dd/MM/yyyy, so `ChangeDateFormat`
        /// must produce that format.
        /// </summary>
        IEnumerator UpdateDate() {
            while (true) {
                if (date != dateTemp) {

                    // 18 years as a flat 365 × 18 = 6570 days; leap days are not counted
                    // separately.
                    int minimumAge = 365 * 18;

                    DateTime dateConvert = DateTime.Now;

                    LoggerUtils.Log( ((dateConvert - DateTime.ParseExact(date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)).TotalDays > minimumAge).ToString() + "_____________________" ,LogLevel.Verbose);
                    // On acceptance, the date is stored in the player data and shown, and the
                    // button is locked. On rejection, `date` reverts to the last accepted value so
                    // the same bad date is not checked again, and the button stays usable for
                    // another attempt.
                    if ((dateConvert - DateTime.ParseExact(date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)).TotalDays > minimumAge)
                    {
                        dateTemp = date;
                        dob.text = date;
                        SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.SetDateofBirth(dateTemp);
                        StopCoroutine("UpdateDate");
                        Dob.interactable = false;
                    }
                    else
                    {
                        date = dateTemp;

                        SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage(
                            "Please enter a valid date \n You must be 18 or above to play this game",
                            "Error", "#FFFFFF", 0f);

                        StopCoroutine("UpdateDate");
                        Dob.interactable = true;
                    }
                }
                LoggerUtils.Log("data : " + date, LogLevel.Verbose);
                yield return new WaitForSeconds(1f);
            }

        }
        #endregion

    }
}
