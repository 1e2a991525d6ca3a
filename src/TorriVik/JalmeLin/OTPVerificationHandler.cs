/*
 * Verifies a mobile number by OTP for a caller. ValidateMobileNo stores the number and a
 * completion callback, shows the panel with the number masked, and then either starts a resend
 * countdown from a given time or requests a code at once. OnResendOtpBtnClicked asks
 * PlayFabManager for a code, and StartCountdown keeps the resend button disabled until an absolute
 * deadline on the CommonFunctions clock passes. DoGetValidateMobileOTP checks the typed code.
 * Success, force close and MaxLimitReached each report through onFinishValidation and then clear
 * it, and a validator added in Awake filters each typed character.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class OTPVerificationHandler : UIHandler
    {
        [Header("ForUIPurposeVariblesOTP")]
        [SerializeField] private TMP_InputField register_OtpValEnterField;
        [SerializeField] RectTransform text;
        [SerializeField] private Button resendOtpBtn;
        [SerializeField] private TMP_Text errorTxtOn;
        [SerializeField] private TMP_Text timerTxt;
        [SerializeField] private TMP_Text infoMobileNoTxt;
        /// <summary>
        /// Holds the countdown deadline as a CommonFunctions.GetTime value, not the remaining time;
        /// OnClickReEnterMobile compares the clock against it.
        /// </summary>
        private double currCountdownValue;
        private int resendAttempt = 0;
        private string mobileNo;
        /// <summary>
        /// Set by ValidateMobileNo and cleared after it is invoked, so a later outcome in the same
        /// session is not reported to the caller.
        /// </summary>
        private Action<bool, string> onFinishValidation;

        public override void HideMe()
        {
            this.gameObject.SetActive(false);
        }

        public override void OnBack()
        {
            HideMe();
        }

        public override void ShowMe()
        {
            // Resets the attempt counter, so the first request after ValidateMobileNo passes false
            // as the third GenerateOTPECS argument.
            resendAttempt = 0;
            timerTxt.text = "";
            register_OtpValEnterField.text = "";
            this.gameObject.SetActive(true);
            errorTxtOn.text = "";
        }

        public void ChangeTextPosition()
        {
            if (register_OtpValEnterField.text.Length > 3)
            {
                register_OtpValEnterField.stringPosition = 0;
            }
            if (register_OtpValEnterField.text.Length == 4)
            {
                register_OtpValEnterField.DeactivateInputField();
            }
        }


        void Awake()
        {
            resendOtpBtn.onClick.AddListener(() => { OnResendOtpBtnClicked(); });

            // Each typed character is tested on its own: digits are kept, and any other character
            // is replaced by what CommonFunctions.SetToUpper returns for the null character.
            register_OtpValEnterField.onValidateInput += delegate (string input, int charIndex, char addedChar)
            {
                if (!Regex.IsMatch(addedChar.ToString(), "[0-9]"))
                {
                    return SingletonMonoBehaviour<CommonFunctions>.Instance.SetToUpper('\0');
                }
                return addedChar;
            };


        }

        public void onSelectInputField()
        {
            text.anchoredPosition = new Vector2(245f, 0);
        }

        public void OnClickReEnterMobile()
        {
            // Forwards the deadline to LoginHandler only while the clock is still before it.
            if(SingletonMonoBehaviour<CommonFunctions>.Instance.GetTime() < currCountdownValue)
            {
                LoginHandler.instance.ReEnterMobile_otp(currCountdownValue);
            }
        }

        public void OnResendOtpBtnClicked()
        {
            resendAttempt++;
            Debug.Log(resendAttempt);
            resendOtpBtn.interactable = false;

            SingletonMonoBehaviour<UIController>.Instance.loading.ShowMe();
            
            PlayFabManager.Instance.GenerateOTPECS(mobileNo, true, resendAttempt > 1,
                (time) => // On success event
                {
                    SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                    // The countdown length is the time value the request reports.
                    StartCoroutine(StartCountdown(time));
                    LoggerUtils.LogError("Went to Register mobile Number 10 SUCCESS");
                },
                (error) => // On Fail event
                {
                    SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                    // On failure, an error code from 1 to 998 is used as a countdown length before
                    // resend is allowed again; any other code re-enables the button at once, and
                    // code 1000 shows no message.
                    if (error.errorCode > 0 && error.errorCode < 999)
                    {
                        StartCoroutine(StartCountdown(error.errorCode));
                    }
                    else
                    {
                        resendOtpBtn.interactable = true;
                    }
                    if (error.errorCode != 1000)
                    {
                        errorTxtOn.text = error.errorMessage;
                    }
                    
                    Debug.Log(string.Format("<color=red>Error code for the current error is {0}</color>", error.errorCode));
                    LoggerUtils.LogError("Went to Register mobile Number 11 Error");
                    StartCoroutine(DisableNotification());
                });
        }


        IEnumerator StartCountdown(float countdownValue = 10f)
        {
            LoggerUtils.LogError("OTP Value Tinmer Start");
            // Example: if GetTime returns 500 and countdownValue is 30, the deadline is 530; each
            // second the remaining 530 minus the clock is formatted as mm:ss, so 29 shows as
            // 00:29.
            currCountdownValue = SingletonMonoBehaviour<CommonFunctions>.Instance.GetTime() + countdownValue;
            while (SingletonMonoBehaviour<CommonFunctions>.Instance.GetTime() < currCountdownValue)
            {
                yield return new WaitForSeconds(1.0f);

                if (currCountdownValue > SingletonMonoBehaviour<CommonFunctions>.Instance.GetTime())
                {
                    double violationTime = currCountdownValue - SingletonMonoBehaviour<CommonFunctions>.Instance.GetTime();
                    LoggerUtils.LogError("OTP Value Tinmer Checking");
                    TimeSpan t = TimeSpan.FromSeconds(violationTime);
                    DateTime d = DateTime.Today.Add(t);
                    string s = d.ToString("mm:ss");
                    timerTxt.text = s;
                }
                else
                {
                    timerTxt.text = string.Empty;
                    resendOtpBtn.interactable = true;
                    LoggerUtils.LogError("OTP Value Tinmer STOP");
                }
                
            }
            // The stop state is repeated after the loop, so the label is cleared and the button
            // enabled even when the deadline passes between checks or the loop never runs.
            timerTxt.text = string.Empty;
            resendOtpBtn.interactable = true;
            LoggerUtils.LogError("OTP Value Tinmer STOP");
        }



        IEnumerator DisableNotification()
        {
            yield return new WaitForSeconds(2.5f);
            errorTxtOn.text = string.Empty;
        }

        public void ValidateMobileNo(string mobileNo, int time, Action<bool, string> onFinishValidation)
        {
            // The pattern replaces every digit that is not followed by at most three more digits
            // and the end, so 9876543210 becomes XXXXXX3210.
            infoMobileNoTxt.text = "Enter the OTP sent to " + Regex.Replace(mobileNo, @"\d(?!\d{0,3}$)", "X");
            this.mobileNo = mobileNo;
            this.onFinishValidation = onFinishValidation;
            this.ShowMe();

            // A positive time starts the countdown without requesting a new OTP; zero or less
            // requests one immediately.
            if (time > 0)
            {
                StartCoroutine(StartCountdown(time));
            }
            else
            {
                OnResendOtpBtnClicked();
            }
            LoggerUtils.LogError("Went to Register mobile Number 8 SUCCESS");
            SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
        }

        public void DoGetValidateMobileOTP()
        {
            // Whitespace-only input is rejected as empty.
            if (string.IsNullOrWhiteSpace(register_OtpValEnterField.text))
            {
                errorTxtOn.text = "OTP value cannot be empty.";
                StartCoroutine(DisableNotification());
                return;
            }

            SingletonMonoBehaviour<UIController>.Instance.loading.ShowMe();

            PlayFabManager.Instance.ValidateOTPECS(mobileNo, register_OtpValEnterField.text, true,
                () => // On Validation Success event
                {
                    LoggerUtils.Log("ValidateOTPCredentails:: success", LogLevel.Verbose);
                    SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                    // Clearing the callback after invoking it keeps later results from reaching
                    // the same caller; on failure the panel stays open and the callback is kept so
                    // the user can retry.
                    onFinishValidation?.Invoke(true, string.Empty);
                    onFinishValidation = null;
                    HideMe();
                },
                (error) => // On Validation Failed event
                {
                    SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                    errorTxtOn.text = error.errorMessage;
                    print("OTP error message " + error.errorMessage);
                    StartCoroutine(DisableNotification());
                }
           );
        }

        IEnumerator MaxLimitReached()
        {
            yield return new WaitForSeconds(1.5f);
            // Reports failure with a fixed message after 1.5 seconds, then clears the callback and
            // hides the panel.
            onFinishValidation?.Invoke(false, "Maximum attempt reached for OTP verification, Kindly retry after sometime.");
            onFinishValidation = null;
            HideMe();
        }

        public void OnForceCloseOtpBtnClicked()
        {
            // Reports a user-cancelled failure and hides; if no callback is stored, the
            // null-conditional call does nothing.
            onFinishValidation?.Invoke(false, "OTP verification stopped by user");
            onFinishValidation = null;
            HideMe();
        }
    }
}
