/*
 * Drives a two-step mobile-number login form. OnClickGetOTp checks the number field and that
 * device location has been fetched, then asks PlayFabManager whether the number is registered. It
 * then requests an OTP through OnResendOtpBtnClicked, which switches to the OTP-entry sub-panel
 * and starts a 90-second resend countdown. DoGetValidateMobileOTP validates the typed code, logs
 * in with the mobile number and, on success, hands over to GameController before switching from
 * login to the main menu. Failure paths write to register_ErrorTxtOn and start DisableNotification
 * to clear it, and OnEnable calls ClearInputFields, so each activation restarts the form and the
 * resend count.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using System;

namespace TorriVik.JalmeLin
{
    public class OTPPanel : MonoBehaviour
    {
        public GameObject otpEnterPanel, OtpNumberEnterPanel;
        public Button resendOtpBtn;
        public TMP_InputField register_MobileField, register_OtpValEnterField;
        public TMP_Text register_ErrorTxtOn, register_SubmitTxt, register_TimerTxt;

        /// <summary>
        /// isOtpGenerated and isMobileNoVerified are set by the request and validation callbacks
        /// and reset in ClearInputFields.
        /// </summary>
        private bool isPuginCalled, isOtpGenerated, isMobileNoVerified;
        private float currCountdownValue;
        /// <summary>
        /// Counts OTP requests since the last ClearInputFields; the first request made through
        /// OnClickGetOTp already counts as attempt 1.
        /// </summary>
        private int resendAttempt = 0;

        private void Awake()
        {

        }

        private void OnEnable()
        {
            ClearInputFields();
        }

        private void OnDisable()
        {

        }

        /// <summary>
        /// Triggered when the Resend OTP Button is clicked
        /// </summary>
        public void OnResendOtpBtnClicked()

        {
            resendAttempt++;
            // The button stays non-interactable until StartCountdown reaches zero, and that
            // coroutine is started only from the success callback.
            resendOtpBtn.interactable = false;
            LoggerUtils.Log("Mobile number " + register_MobileField.text
                + " Total Attempts " + resendAttempt.ToString(), LogLevel.Verbose);

            // From the fifth request on (resendAttempt 5 or more) no request is sent; the loading
            // overlay is hidden and the method returns.
            if (resendAttempt > 4)
            {
                SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                return;
            }

            SingletonMonoBehaviour<UIController>.Instance.loading.ShowMe();
            // The third argument is false for the first request after a reset and true for every
            // later one.
            PlayFabManager.Instance.GenerateOTPECS(register_MobileField.text, true, resendAttempt > 1,
                (time) => // On success event
                {
                    SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                    // The callback's time value is not used here; the countdown length is always
                    // 90.
                    isOtpGenerated = true;
                    otpEnterPanel.SetActive(true);
                    OtpNumberEnterPanel.SetActive(false);
                    StartCoroutine(StartCountdown(90f));
                    register_SubmitTxt.text = "Verify & Proceed";
                },
                
                (error) => // On Fail event
                {
                    SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                    register_ErrorTxtOn.text= error.errorMessage;
                    StartCoroutine(DisableNotification());
                });
        }

        /// <summary>
        /// Displays a countdown before the Resend OTP button can be pressed again
        /// </summary>
        private IEnumerator StartCountdown(float countdownValue = 10f)
        {
            // The value is decremented after each one-second wait, so the label first changes one
            // second after the start and the loop ends on the tick that reaches zero.
            currCountdownValue = countdownValue;
            while (currCountdownValue > 0)
            {
                yield return new WaitForSeconds(1.0f);
                currCountdownValue--;

                if (currCountdownValue > 0)
                {
                    // Example with 90: after the first second the value is 89, and adding it to
                    // today's date and formatting with mm:ss shows 01:29; at 0 the label is
                    // cleared and the resend button re-enabled.
                    TimeSpan t = TimeSpan.FromSeconds(currCountdownValue);
                    DateTime d = DateTime.Today.Add(t);
                    string s = d.ToString("mm:ss");
                    register_TimerTxt.text = s;
                }
                else
                {
                    register_TimerTxt.text = string.Empty;
                    resendOtpBtn.interactable = true;
                }
            }
        }

        private void HideMe()
        {
        }

        /// <summary>
        /// Validate the OTP Entered with the one provided to the User
        /// </summary>
        public void DoGetValidateMobileOTP()
        {
            // Only an empty field is rejected here; whitespace or any other content goes to the
            // server check.
            if (string.IsNullOrEmpty(register_OtpValEnterField.text))
            {
                register_ErrorTxtOn.text = "OTP value cannot be empty.";
                StartCoroutine(DisableNotification());
                return;
            }

            SingletonMonoBehaviour<UIController>.Instance.loading.ShowMe();

            // Success is chained: validation passes, then LoginWithMobileNo, then OnLoginSuccess;
            // the loading overlay stays up across the chain and is hidden by whichever step fails
            // or by the final success handler.
            PlayFabManager.Instance.ValidateOTPECS(register_MobileField.text, register_OtpValEnterField.text, true,
                () => // On Validation Success event
                {
                    LoggerUtils.Log("ValidateOTPCredentails:: success", LogLevel.Verbose);
                    isMobileNoVerified = true;
                    PlayFabManager.Instance.LoginWithMobileNo(register_MobileField.text,
                        () =>
                        {
                            OnLoginSuccess(LoginType.MobileNo);
                        },
                        (error) =>
                        {
                            LoggerUtils.Log(error.errorMessage, LogLevel.Verbose);
                            SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                            register_ErrorTxtOn.text = error.errorMessage;
                            StartCoroutine(DisableNotification());

                        });
                },

                (error) => // On Validation Failed event
                {
                    SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                    register_ErrorTxtOn.text = error.errorMessage;
                    StartCoroutine(DisableNotification());
                }
           );
        }

        /// <summary>
        /// Proceed with Login if OTP verification succeeds
        /// </summary>
        private void OnLoginSuccess(LoginType loginType)
        {
            // The success callback saves the mobile number, hides login and loading and shows the
            // main menu; the error callback only logs and hides loading.
            SingletonMonoBehaviour<GameController>.Instance.OnLoginSuccess(() => {
                LoggerUtils.Log("room p" + SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID() ,LogLevel.Verbose);
                SingletonMonoBehaviour<CommonFunctions>.Instance.SaveMobileLogin(register_MobileField.text);
                SingletonMonoBehaviour<UIController>.Instance.login.HideMe();
                SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                SingletonMonoBehaviour<UIController>.Instance.mainmenu.ShowMe();

            }, (PlayFabError error) => {

                LoggerUtils.Log(error.ErrorMessage ,LogLevel.Verbose);

                SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();

            },false, "");
        }
        /// <summary>
        /// Clears the error message after a short delay
        /// </summary>
        private IEnumerator DisableNotification()
        {
            // Each call waits 2.5 seconds independently, so an earlier timer can clear a message
            // written by a later failure.
            yield return new WaitForSeconds(2.5f);
            register_ErrorTxtOn.text= string.Empty;
        }

        /// <summary>
        /// Clear all input fields before showscreen
        /// </summary>
        public void ClearInputFields()
        {
            LoggerUtils.Log("clear data", LogLevel.Verbose);
            // Returns the form to its starting state: attempt counter at zero, number-entry
            // sub-panel shown, OTP sub-panel hidden, submit label back at "Get OTP".
            resendAttempt = 0;
            register_MobileField.text = string.Empty;
            register_OtpValEnterField.text= string.Empty;
            register_ErrorTxtOn.text= string.Empty;
            register_SubmitTxt.text = "Get OTP";
            register_TimerTxt.text = string.Empty;

            isOtpGenerated = false;
            isMobileNoVerified= false;
            OtpNumberEnterPanel.SetActive(true);
            otpEnterPanel.SetActive(false);
        }

        public void OnClickGetOTp()
        {
            if (string.IsNullOrEmpty(register_MobileField.text))
            {
                register_ErrorTxtOn.text = "Mobile number cannot be empty.";
                StartCoroutine(DisableNotification());
                return;
            }
            // If location is not yet fetched, a location fetch is started and no OTP is requested
            // on this press, so the user must press again.
            if (SingletonMonoBehaviour<UserDeviceInfo>.Instance.LocationStatus != LocationStatusEnum.FETCHED)
            {
                register_ErrorTxtOn.text = "Fetching location, Please wait!";
                SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                StartCoroutine(DisableNotification());
                SingletonMonoBehaviour<GameController>.Instance.StartLocationFetch();
                return;
            }

            SingletonMonoBehaviour<UIController>.Instance.loading.ShowMe();
            PlayFabManager.Instance.ValidateMobileECS(register_MobileField.text,

                (isUnique) =>
                {
                    // A true isUnique is treated as an unregistered number, so an OTP is requested
                    // only when the check reports the number as not unique.
                    if (isUnique)
                    {
                        SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                        register_ErrorTxtOn.text = "Mobile number not registered.";
                        LoggerUtils.LogError("Called");
                        StartCoroutine(DisableNotification());
                        return;
                    }
                    // Goes through the resend path, so this first request also counts toward the
                    // resend limit.
                    OnResendOtpBtnClicked();
                },
                (error) =>
                {
                    SingletonMonoBehaviour<UIController>.Instance.loading.HideMe();
                    LoggerUtils.LogError("Mobile validation failed");
                    register_ErrorTxtOn.text = "Couldn't validate Mobile number, Please try again later!";
                    StartCoroutine(DisableNotification());
                });
        }

        public void OnclickGoBack()
        {
            gameObject.SetActive(false);
        }

        public void ChangeTextPosition()
        {
            // Once the field holds more than three characters the string position is reset to 0,
            // and at exactly four characters input is deactivated.
            if (register_OtpValEnterField.text.Length > 3)
            {
                register_OtpValEnterField.stringPosition = 0;
            }
            if (register_OtpValEnterField.text.Length == 4)
            {
                register_OtpValEnterField.DeactivateInputField();
            }
        }
    }
}
