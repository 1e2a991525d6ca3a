/*
 * Drives the login, registration and password-recovery screen, and signs the player in
 * automatically when a saved login type is present. Start reads the saved login type and starts a
 * location fetch; the GameController then raises onLocationGranted, which calls AutoLogin while
 * this component is enabled. AutoLogin either resumes a registration that was waiting for
 * location, logs in with saved credentials, or submits the typed login form. The typed email and
 * password are copied into fields before each server call, so the success callbacks can save them
 * after the inputs have been cleared. Error messages go through two setters and are cleared by the
 * DisableNotification coroutine about 2.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System;
using PlayFab;
namespace TorriVik.JalmeLin
{
    /// <summary>
    /// Handles login screen
    /// </summary>
    public class LoginHandler : UIHandler
    {
        /// <summary>
        /// When true, Registeruser skips the server-side mobile and email check and the OTP step
        /// and registers straight away.
        /// </summary>
        public bool isOtpNotNeed = true;

        /// <summary>
        /// Assigned in Awake, so it refers to whichever LoginHandler ran Awake most recently.
        /// </summary>
        public static LoginHandler instance;
        public Button submitBtnEmail;

        /// <summary>
        /// Sub-panels of the screen. OnEnable, ShowMe, OnBack and the success callbacks switch them
        /// on and off together with landing and OTP.
        /// </summary>
        public GameObject Register,login;

        public TMP_InputField emailField, passwordField;
        public Toggle agreeTermsToggle, rememberMeToggle;
        /// <summary>
        /// Optional entry panel. When it is assigned it is shown first and login stays hidden. When
        /// it is null, login is shown directly.
        /// </summary>
        public GameObject landing;


        /// <summary>
        /// Registration inputs. RegisterUser checks all five, and Registeruser copies them into a
        /// RegisterDetailsRequest.
        /// </summary>
        public TMP_InputField emailFieldRegister, mobileFieldRegister,
            usernameFieldRegister, passwordFieldRegister,passwordReEnterFieldRegister;
        public Button registerBtn, loginBtn;
        public TMP_Text errorTxtOnRegister, errorTxtOnLogin;

        private LoginType loginType = LoginType.EmailId;

        [Header("Login")]
        public Image eyeButton;
        public Sprite visibleEye,eyeHide;
        bool showPassword;


        [Header("Register")]

        public Image eyeButtonRegister;
        public Sprite visibleEyeRegister, eyeHideRegister;
        bool showPasswordRegister;

        public GameObject LoginErrorBg;
        public GameObject RegisterErrorBg;

        [Header("Referance")]
        public ServerMaintainanceHandler serverMaintain;
        public GameObject OTP;
        /// <summary>
        /// Set true only after the OTP step succeeds. It is cleared when the mobile field finishes
        /// editing, when validation fails, and when the server reports UsernameNotAvailable. While
        /// it is true, Registeruser registers again without a new OTP.
        /// </summary>
        bool isMobileNoVerified;

        [Header("Cool Cards Rummy Variables")]
        public Button ForgotPasswordBtn;
        /// <summary>
        /// Set when RegisterUser has to wait for location. AutoLogin checks it before anything else
        /// and resumes through Registeruser.
        /// </summary>
        bool registerUser;
        /// <summary>
        /// Unity calls OnEnable before Start. OnEnable resets this flag, and Start can then set it
        /// true again on the first enable when a saved login type of 1 or 2 exists.
        /// </summary>
        public bool autoLogin;
        /// <summary>
        /// True from the end of Start until OnDisable. OnApplicationFocus only restarts the
        /// location fetch while it is true.
        /// </summary>
        bool CanCheckAutoLogin;
        /// <summary>
        /// Set by OnLoginBtnClick. OnLoginSuccess saves credentials for remember-me only when it is
        /// true, so guest and automatic logins do not overwrite the stored credentials.
        /// </summary>
        bool isLogin;
        /// <summary>
        /// Copies taken when a login or registration is submitted. The success callbacks read these
        /// rather than the input fields, because HideMe and ClearInputFields may already have
        /// emptied the fields.
        /// </summary>
        string email;
        string password;
        /// <summary>
        /// Handle for the DisableNotification run that was started by reference, so a new message
        /// can stop and replace it. The error setters start and stop their own run by string name,
        /// which Unity tracks separately from this handle.
        /// </summary>
        Coroutine NotificationCoroutine;



        private void Awake()
        {
            instance = this;

            // IsNewBuild is true when the "NewBuild" key is missing or holds 0. Any other stored
            // value, for example 1, makes it false.
            if (PlayerPrefs.HasKey("NewBuild")) {
                IsNewBuild = PlayerPrefs.GetInt("NewBuild", 0) == 0;
            }
            else
                IsNewBuild = true;
            // Returning '\0' from onValidateInput drops the typed character. The username accepts
            // only ASCII letters and digits, so typing "_" into "player" leaves it unchanged.
            usernameFieldRegister.onValidateInput += delegate (string input, int charIndex, char addedChar)
            {
                if (!Regex.IsMatch(addedChar.ToString(), "[a-zA-Z0-9]"))
                    return '\0';
                return addedChar;
            };
            // The login email accepts only lower-case letters, digits, '.' and '@'. A second '@'
            // is dropped, so typing "@" into "a@b" keeps "a@b", and an upper-case "A" is rejected
            // outright.
            emailField.onValidateInput += delegate (string input, int charIndex, char addedChar)
            {
                if (!Regex.IsMatch(addedChar.ToString(), "[a-z0-9.@]"))
                    return '\0';
                if (addedChar == '@' && input.Contains("@"))
                    return '\0';
                return addedChar;
            };
            emailFieldRegister.onValidateInput += delegate (string input, int charIndex, char addedChar)
            {
                if (!Regex.IsMatch(addedChar.ToString(), "[a-z0-9.@]"))
                    return '\0';
                if (addedChar == '@' && input.Contains("@"))
                    return '\0';
                return addedChar;
            };
            // Passwords accept letters, digits and the listed punctuation. Space and any character
            // outside that class are dropped.
            passwordFieldRegister.onValidateInput += delegate (string input, int charIndex, char addedChar)
            {
                if (!Regex.IsMatch(addedChar.ToString(), "[a-zA-Z0-9!@#$%^&*()_+\\-=\\[\\]{};':\\\\|,.<>\\/?]"))
                    return '\0';
                return addedChar;
            };
            passwordReEnterFieldRegister.onValidateInput += delegate (string input, int charIndex, char addedChar)
            {
                if (!Regex.IsMatch(addedChar.ToString(), "[a-zA-Z0-9!@#$%^&*()_+\\-=\\[\\]{};':\\\\|,.<>\\/?]"))
                    return '\0';
                return addedChar;
            };

            // Any finished edit of the mobile number clears the verified flag, so a changed number
            // must pass OTP again before registering.
            mobileFieldRegister.onEndEdit.AddListener((string value) =>
            {
                isMobileNoVerified = false;

            });

            // Both toggles colour their label white when on and grey (87,87,92) when off.
            rememberMeToggle.onValueChanged.AddListener((bool state) =>
            {
                rememberMeToggle.GetComponentInChildren<TMP_Text>().color = state ? Color.white : new Color32(87, 87, 92, 255);
            });

            agreeTermsToggle.onValueChanged.AddListener((bool state) =>
            {
                agreeTermsToggle.GetComponentInChildren<TMP_Text>().color = state ? Color.white : new Color32(87, 87, 92, 255);
            });
        }

        /// <summary>
        /// Converts a single character to upper case using the current culture rules of
        /// char.ToUpper.
        /// </summary>
        public char SetToUpper(char c)
        {
            return char.ToUpper(c);
        }
        /// <summary>
        /// Subscribes AutoLogin to location results only while enabled; OnDisable removes it.
        /// Remember-me is switched on each time, and the forgot-password button stays disabled
        /// until CheckForgotPasswordBtnState enables it.
        /// </summary>
        private void OnEnable()
        {
            autoLogin = false;
            registerUser = false;
            LoggerUtils.Log("checking location on enable login handler");
            GameController.Instance.onLocationGranted += AutoLogin;
            rememberMeToggle.isOn = true;

            if (ForgotPasswordBtn != null)
                ForgotPasswordBtn.interactable = false;

            if (landing != null)
            {
                landing.SetActive(true);
            }
            Register.SetActive(false);
            // The login panel is shown directly only when there is no landing panel.
            login.SetActive(landing == null ? true : false);
        }

        private void OnDisable()
        {
            GameController.Instance.onLocationGranted -= AutoLogin;
            CanCheckAutoLogin = false;
        }

        /// <summary>
        /// gets current user location
        /// </summary>
        void FetchLocation()
        {
            // Only acts while location is not yet FETCHED: it shows a wait message, hides the
            // loader and asks the GameController to start fetching.
            if (UserDeviceInfo.Instance.LocationStatus != LocationStatusEnum.FETCHED)
            {
                SetRegisterrrorText("Fetching location, Please wait!");
                UIController.Instance.HideLoading();
                GameController.Instance.StartLocationFetch();
            }
        }
        void Start()
        {
            LoginType savedLogin;
            // The saved type and credentials read here are only logged; AutoLogin reads them again
            // itself when location arrives.
            savedLogin = CommonFunctions.Instance.GetSavedLoginType();
            string savedUsername = string.Empty;
            string savedpassword = string.Empty;
            savedUsername = PlayerPrefs.GetString("SavedUserName",savedUsername);
            savedpassword = PlayerPrefs.GetString("SavedPassword", savedpassword);
            LoggerUtils.LogError("GetSavedLoginType::" + savedLogin.ToString() +" --- "+ savedUsername);
            if (PlayerPrefs.HasKey("LoginType"))
            {
                LoggerUtils.LogError("Went in 1");
                // Stored LoginType values 1 and 2 arm the automatic login. The loader stays up
                // until AutoLogin runs after the location fetch.
                if (PlayerPrefs.GetInt("LoginType") == 1 || PlayerPrefs.GetInt("LoginType") == 2)
                {
                    LoggerUtils.LogError("Went in 2");
                    autoLogin = true;
                    UIController.Instance.ShowLoading();
                    GameController.Instance.StartLocationFetch();
                }
            }
            // Enables the focus-triggered refetch only after the saved-login check has run once.
            CanCheckAutoLogin = true;
        }

        /// <summary>
        /// invoked by game controller after location is fetched
        /// </summary>
        public void AutoLogin()
        {
            // Called through onLocationGranted, and also repeats any login or registration that
            // was blocked on location. The order of checks is fixed: pending registration first,
            // then saved-login auto sign-in, then the typed form.
            Debug.Log($"<color=orange>IsNewBuild {IsNewBuild}</color>");
            var savedLogin = CommonFunctions.Instance.GetSavedLoginType();
            LoggerUtils.LogError("Called Autologin");
            UIController.Instance.ShowLoading();
            // For a new build the loader is hidden immediately after being shown, although the
            // branches below may show it again.
            if (IsNewBuild) {
                UIController.Instance.HideLoading();
            }
            // A registration that was waiting for location takes priority and ends this call.
            if (registerUser) {
                Registeruser();
                LoggerUtils.LogError("Called  Register");
                return;
            }
            LoggerUtils.LogError("Called Autologin 1");

            if (autoLogin)
            {
                LoggerUtils.LogError("Called Autologin 2");
                // Only email and mobile saved logins sign in here. A saved DeviceId or any other
                // type just hides the loader and leaves the screen for the user.
                if (savedLogin != LoginType.DeviceId)
                {
                    LoggerUtils.LogError("Called Autologin 3 " + savedLogin.ToString());
                    if (savedLogin == LoginType.EmailId)
                    {
                        LoggerUtils.LogError("Called Autologin 4");
                        string savedUsername = string.Empty;
                        string savedPassword = string.Empty;
                        // When no saved credentials are returned, control passes to
                        // GameController.AutoLoginInvokeForClient instead of the PlayFab email
                        // login.
                        if (CommonFunctions.Instance.GetSavedCredentailLogin(out savedUsername, out savedPassword))
                        {
                            UIController.Instance.loading.ShowMe();
                            LoggerUtils.LogError("Called Autologin 5 " +
                                "email "+savedUsername);
                            GameController.Instance.ForceQuitMasterLogin();
                            // On failure the loader is hidden and any running message timer is
                            // restarted; no error text is set on this path.
                            PlayFabManager.Instance.LoginWithCredentails(savedUsername, savedPassword, () => OnLoginSuccess(LoginType.EmailId),
                                (PlayFabControllerError error) =>
                                {
                                    LoggerUtils.Log(error.errorMessage);
                                    UIController.Instance.loading.HideMe();
                                    if (NotificationCoroutine != null)
                                        StopCoroutine(NotificationCoroutine);
                                    NotificationCoroutine = StartCoroutine(DisableNotification());
                                });
                        }
                        else
                        {
                            GameController.Instance.AutoLoginInvokeForClient();
                            UIController.Instance.loading.HideMe();
                            LoggerUtils.Log("GetSavedLoginType::" + savedLogin.ToString());
                        }

                    }
                    else if (savedLogin == LoginType.MobileNo)
                    {
                        string savedPassword = string.Empty;
                        if (CommonFunctions.Instance.GetSavedMobileLogin(out savedPassword))
                        {
                            UIController.Instance.loading.ShowMe();
                            // The single saved value is handed to LoginWithMobileNo. Success and
                            // failure are handled the same way as in the email branch.
                            PlayFabManager.Instance.LoginWithMobileNo(savedPassword, () => OnLoginSuccess(LoginType.MobileNo), (PlayFabControllerError error) =>
                            {
                                LoggerUtils.Log(error.errorMessage);
                                UIController.Instance.loading.HideMe();
                                if (NotificationCoroutine != null)
                                    StopCoroutine(NotificationCoroutine);
                                NotificationCoroutine = StartCoroutine(DisableNotification());
                            });
                        }
                        else
                        {
                            UIController.Instance.loading.HideMe();
                            LoggerUtils.Log("GetSavedLoginType::" + savedLogin.ToString());
                        }
                    }
                    else
                    {
                        UIController.Instance.loading.HideMe();
                        LoggerUtils.Log("GetSavedLoginType::" + savedLogin.ToString());
                    }
                }
                else
                {
                    UIController.Instance.loading.HideMe();
                    LoggerUtils.Log("GetSavedLoginType::" + savedLogin.ToString());
                }
            }
            else
            {
                // Without the auto-login flag, a location result only resubmits the typed form
                // when both fields are filled. This is how a login blocked in OnLoginBtnClick
                // resumes.
                if (string.IsNullOrWhiteSpace(emailField.text) ||
                    string.IsNullOrWhiteSpace(passwordField.text))
                {

                    UIController.Instance.HideLoading();
                    return;
                }

                OnLoginBtnClick();
            }
        }

        public override void HideMe()
        {
            // Clearing this flag means a later OTP attempt no longer reuses the stored resend
            // time.
            isReenterMobile = false;
            UIController.Instance.RemoveFromOpenPages(this);
            LoggerUtils.Log("hide login");
            ClearInputFields();
            gameObject.SetActive(false);
            // Any exception in this block, such as a missing HighlightCheck component, is
            // swallowed, and the remaining resets in the block are skipped.
            try
            {
                emailField.text = "";
                passwordField.text = "";
                if (agreeTermsToggle != null)
                { 
                    agreeTermsToggle.isOn = false;
                }

                emailFieldRegister.text = "";
                mobileFieldRegister.text = "";
                usernameFieldRegister.text = "";
                passwordFieldRegister.text = "";
                passwordReEnterFieldRegister.text = "";
                // OnEnable switches remember-me back on the next time the screen is enabled.
                rememberMeToggle.isOn = false;

                emailField.GetComponent<HighlightCheck>().CheckHighlightsStatus();
                passwordField.GetComponent<HighlightCheck>().CheckHighlightsStatus();

                emailFieldRegister.GetComponent<HighlightCheck>().CheckHighlightsStatus();
                mobileFieldRegister.GetComponent<HighlightCheck>().CheckHighlightsStatus();
                usernameFieldRegister.GetComponent<HighlightCheck>().CheckHighlightsStatus();
                passwordFieldRegister.GetComponent<HighlightCheck>().CheckHighlightsStatus();
                ForgotPasswordBtn.interactable = false;
            }
            catch
            {

            }
        }

        #region OVERRIDES
        public override void OnBack()
        {

            // When a landing panel exists but is hidden, the user is on a sub-panel, so Back
            // returns to landing. When landing is already visible or absent, Back asks to exit the
            // game.
            if (landing != null && !landing.activeSelf)
            {
                if (Register != null)
                {
                    Register.SetActive(false);
                }
                if (login != null)
                {
                    login.SetActive(false);
                }
                if (OTP != null)
                {
                    OTP.SetActive(false);
                }
                landing.SetActive(true);
            }
            else
            {
                LoggerUtils.Log("Application Quit in Game ********");
                GameController.Instance.confirmWindow.ShowMessageWithAction("Are you sure you want to exit?", GameController.Instance.QuitGame, null, "EXIT GAME", "", "Yes", "No");
            }
        }
        #endregion

        /// <summary>
        /// Registers the page with UIController, shows landing when it exists or login otherwise,
        /// and clears both error messages.
        /// </summary>
        public override void ShowMe()
        {
            UIController.Instance.AddToOpenPages(this);
            if (landing != null)
            {
                landing.SetActive(true);
            }
            LoggerUtils.Log("show login");
            gameObject.SetActive(true);
            // Only the eye sprites are reset here; the showPassword flags and the field content
            // types keep their current state.
            eyeButton.sprite = visibleEye;
            eyeButtonRegister.sprite = visibleEyeRegister;
            eyeButtonRegister.SetNativeSize();
            if (landing != null)
            {
                if (login != null)
                {
                    login.SetActive(false);
                }
                if (Register != null)
                {
                    Register.SetActive(false);
                }
                landing.SetActive(true);
            }
            else
            {
                if (login != null)
                {
                    login.SetActive(true);
                }
                if (Register != null)
                {
                    Register.SetActive(false);
                }
            }
            SetLoginErrorText("");
            SetRegisterrrorText("");
        }

        public void ShowPasswordLogin()
        {
            // Toggles between plain and masked display. Reassigning the same text after changing
            // contentType makes the field redraw its current value in the new mode.
            if (showPassword == false)
            {
                eyeButton.sprite = eyeHide;
                eyeButton.SetNativeSize();
                showPassword = true;
                passwordField.contentType = TMP_InputField.ContentType.Standard;
                string tempPassword = passwordField.text;
                passwordField.text = "";
                passwordField.text = tempPassword;
               
            }
            else
            {
                eyeButton.sprite = visibleEye;
                eyeButton.SetNativeSize();
                showPassword = false;
                passwordField.contentType = TMP_InputField.ContentType.Password;
                string tempPassword = passwordField.text;
                passwordField.text = "";
                passwordField.text = tempPassword;
            }
        }

        /// <summary>
        /// Same toggle for both registration password fields, so they always switch together under
        /// one flag.
        /// </summary>
        public void ShowPasswordRegister()
        {
            if (showPasswordRegister == false)
            {
                eyeButtonRegister.sprite = eyeHideRegister;
                eyeButtonRegister.SetNativeSize();
                showPasswordRegister = true;
                passwordFieldRegister.contentType = TMP_InputField.ContentType.Standard;
                passwordReEnterFieldRegister.contentType = TMP_InputField.ContentType.Standard;
                string tempPassword = passwordFieldRegister.text;
                string tempRePasswordPassword = passwordReEnterFieldRegister.text;
                passwordFieldRegister.text = "";
                passwordReEnterFieldRegister.text = "";
                passwordFieldRegister.text = tempPassword;
                passwordReEnterFieldRegister.text = tempRePasswordPassword;
            }
            else
            {
                eyeButtonRegister.sprite = visibleEyeRegister;
                eyeButtonRegister.SetNativeSize();
                showPasswordRegister = false;
                passwordFieldRegister.contentType = TMP_InputField.ContentType.Password;
                passwordReEnterFieldRegister.contentType = TMP_InputField.ContentType.Password;
                string tempPassword = passwordFieldRegister.text;
                string tempRePasswordPassword = passwordReEnterFieldRegister.text;
                passwordFieldRegister.text = "";
                passwordReEnterFieldRegister.text = "";
                passwordFieldRegister.text = tempPassword;
                passwordReEnterFieldRegister.text = tempRePasswordPassword;
            }
        }




        /// <summary>
        /// Enables forgot-password only when the passed value is non-blank and the login email
        /// field text matches Constants.EmailGmailRegexValidation. Both conditions must hold.
        /// </summary>
        public void CheckForgotPasswordBtnState(string value)
        {
            ForgotPasswordBtn.interactable = !string.IsNullOrWhiteSpace(value) && Regex.IsMatch(emailField.text, Constants.EmailGmailRegexValidation);
        }

        /// <summary>
        /// Clears any pending registration so that a later location result does not start
        /// registering.
        /// </summary>
        public void OnLoginBtnClick()
        {
            registerUser = false;
            UIController.Instance.ShowLoading();

            isLogin = true;
            LoggerUtils.Log(emailField.text);
            SetLoginErrorText("");
            // Both fields must be non-blank; otherwise an error is shown and the loader hidden.
            if (!string.IsNullOrWhiteSpace(emailField.text) && !string.IsNullOrWhiteSpace(passwordField.text))
            {
                LoggerUtils.Log("Login 1");
                // Without a location fix it shows a wait message and starts the fetch, leaving the
                // loader up. When onLocationGranted fires, AutoLogin calls this method again
                // because both fields are filled.
                if (UserDeviceInfo.Instance.LocationStatus != LocationStatusEnum.FETCHED)
                {
                    LoggerUtils.Log("Login 2");
                    SetLoginErrorText("Fetching location, Please wait!");
                    GameController.Instance.StartLocationFetch();
                    return;
                }
                LoggerUtils.Log("Login 3");
                UIController.Instance.ShowLoading();
                email = emailField.text;
                password = passwordField.text;
                LoggerUtils.Log("Login 4");
                // On failure the server message is shown; error code 1123 replaces it with the
                // internet-connection text.
                PlayFabManager.Instance.LoginWithCredentails(emailField.text, passwordField.text, () => OnLoginSuccess(LoginType.EmailId), (PlayFabControllerError error) =>
                   {
                       LoggerUtils.Log("Login 5");
                      LoggerUtils.Log(error.errorCode+ "");
                       UIController.Instance.HideLoading();
                       errorTxtOnLogin.gameObject.SetActive(true);
                       SetLoginErrorText(error.errorMessage);
                       UIController.Instance.HideLoading();
                       switch (error.errorCode)
                       {
                           case 1123:
                               SetLoginErrorText("Please Check your Internet Connection");
                               break;
                       }
                   }
                   );
            }
            else 
            {
                LoggerUtils.Log("Show");
                errorTxtOnLogin.gameObject.SetActive(true);

                SetLoginErrorText("Must enter email and password.");

                UIController.Instance.HideLoading();
            }
        }

        public void OnGuestLoginBtnClicked()
        {
            UIController.Instance.ShowLoading();
            // Logs in with the device id. A failure only hides the loader and shows no message.
            PlayFabManager.Instance.LoginWithDeviceId(true,() => OnLoginSuccess(LoginType.DeviceId), (PlayFabControllerError error) =>
            {
                UIController.Instance.HideLoading();
            }
            );
        }

        /// <summary>
        /// called after login details are succesfully fetched from server
        /// </summary>
        private void OnLoginSuccess(LoginType loginType)
        {
            LoggerUtils.Log("Login Success");
            // GameController.OnLoginSuccess receives a success action, an error action and false.
            // OnRegisterSuccess passes true in the same position.
            GameController.Instance.OnLoginSuccess(() =>
               {
                   LoggerUtils.Log("room p" + GameController.Instance.CurrentPlayerData.GetPlayfabID());
                   if (isLogin)
                   {
                       if (rememberMeToggle.isOn)
                       {
                           LoggerUtils.Log(emailField.text);
                           CommonFunctions.Instance.SaveCredentailLogin(email, password);
                           if (PlayerPrefs.GetString("PlayerId") != email)
                           {
                               CommonFunctions.Instance.ClearSavedSettings();
                           }

                           PlayerPrefs.SetString("PlayerId", email);
                           PlayerPrefs.Save();
                       }
                   }

                   UIController.Instance.login.HideMe();
                   UIController.Instance.HideLoading();
                   UIController.Instance.login.HideMe();
                   UIController.Instance.mainmenu.ShowMe();

                   if (login != null)
                   {
                       login.gameObject.SetActive(false);
                   }
                   if (Register != null)
                   {
                                     Register.gameObject.SetActive(false);
                   }
               }, (PlayFabError error) =>
               {
                   LoggerUtils.Log(error.ErrorMessage);
                   if (UIController.Instance.NotifiactionPanel != null)
                   {
                       UIController.Instance.NotifiactionPanel.ShowMe();
                   }
                   
                   SetLoginErrorText(error.ErrorMessage);
                   UIController.Instance.HideLoading();



               }, false);
        }
        /// <summary>
        /// An empty string hides the error background and does not restart the timer. Because of
        /// that, DisableNotification can call this to clear the message without starting itself
        /// again.
        /// </summary>
        void SetLoginErrorText(string data)
        {
            errorTxtOnLogin.text = data;
            if (LoginErrorBg != null)
            {
                if (data == "")
                {
                    LoginErrorBg.SetActive(false);
                }
                else
                {
                    LoginErrorBg.SetActive(true);
                }
            }

            if (data!="")
            {  
                StopCoroutine("DisableNotification");
                StartCoroutine("DisableNotification");
            }
        }
        /// <summary>
        /// The text is stored with a trailing space, so "Invalid Email ID" is shown as "Invalid
        /// Email ID ". An empty string clears it and does not restart the timer.
        /// </summary>
        void SetRegisterrrorText(string data)
        {
            errorTxtOnRegister.text = data;
            errorTxtOnRegister.text = data + " ";
            if (RegisterErrorBg != null)
            {
                if (data == "")
                {
                    RegisterErrorBg.SetActive(false);
                }
                else
                {
                    RegisterErrorBg.SetActive(true);
                }
            }
            if (data != "")
            {
                StopCoroutine("DisableNotification");
                StartCoroutine("DisableNotification");
            }
        }
        public void OnForgotPasswordBtnClicked()
        {
            // Requires a non-empty email that matches the inline pattern before any server call is
            // made.
            if (string.IsNullOrWhiteSpace(emailField.text))
            {
                SetLoginErrorText("Email ID cannot be empty");
                return;
            }

            if (!Regex.IsMatch(emailField.text, "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`{}|~\\w])*)(?<=[0-9a-z])@))(?([)([(\\d{1,3}.){3}\\d{1,3}])|(([0-9a-z][-0-9a-z]*[0-9a-z]*.)+[a-z0-9][-a-z0-9]{0,22}[a-z0-9]))$"))
            {
                SetLoginErrorText("Email ID is not valid");
                return;
            }
             UIController.Instance.ShowLoading();
            // Attempts a login with the lower-cased email and a fixed password literal, and
            // decides from the error code. The success callback is empty.
            PlayFabManager.Instance.LoginWithCredentails(emailField.text.ToLower(), "...........", () =>
             {

             }, (PlayFabControllerError error) =>
             {
                 Debug.Log($"<color=aqua>Error Message is {error.errorMessage}\nError Code is {error.errorCode}</color>");
                 // Any error other than AccountNotFound is taken to mean the account exists, so a
                 // recovery mail is sent to the email as typed, without lower-casing.
                 if (error.errorCode != (int)PlayFabErrorCode.AccountNotFound)
                 {
                     PlayFabManager.Instance.SendEmailForAccountRecovery(emailField.text, () =>
                     {

                         UIController.Instance.HideLoading();
                         SetLoginErrorText("<color=green>Reset password mail sent successfully</color>");

                     }, (PlayFabControllerError recoveryError) =>
                     {
                         Debug.Log($"<color=orange>Recovery error message is {recoveryError.errorMessage}\nRecovery error code is {recoveryError.errorCode}</color>");
                         UIController.Instance.HideLoading();
                         LoggerUtils.LogError(recoveryError.errorMessage);
                         SetLoginErrorText(recoveryError.errorMessage);
                     });
                 }
                 else
                 {
                   
                        UIController.Instance.HideLoading();

                    
                  
                    LoggerUtils.LogError(error.errorMessage);
                    SetLoginErrorText(error.errorMessage);
                 }
             });

        }
        #region REGISTER USER
        /// <summary>
        /// Checks run in this order and stop at the first failure: all five fields filled, mobile
        /// at least 10 characters, username and password at least 6, passwords equal, email
        /// matching the pattern. An 11-digit mobile number passes, and a 5-letter username such as
        /// "abc12" fails.
        /// </summary>
        public void RegisterUser()
        {
            if (usernameFieldRegister.text == "" || emailFieldRegister.text == "" || passwordFieldRegister.text == "" || passwordReEnterFieldRegister.text == "" || mobileFieldRegister.text == "")
            {
                SetRegisterrrorText("Input field cannot be empty.");
                UIController.Instance.HideLoading();
                return;
            }

           
            if (mobileFieldRegister.text.Length < 10)
            {
                SetRegisterrrorText("Mobile Number must be 10 Digits");
                UIController.Instance.HideLoading();
                return;
            }
            if (usernameFieldRegister.text.Length < 6)
            {
                SetRegisterrrorText("Username must be in minimum 6 character");
                UIController.Instance.HideLoading();
                return;
            }
            if (passwordFieldRegister.text.Length < 6)
            {
                SetRegisterrrorText("Password must be in minimum 6 character");
                UIController.Instance.HideLoading();
                return;
            }
            if (passwordReEnterFieldRegister.text != passwordFieldRegister.text)
            {
                SetRegisterrrorText("Re-entered password does not match");
                UIController.Instance.HideLoading();
                return;
            }
            if (!Regex.IsMatch(emailFieldRegister.text, Constants.EmailGmailRegexValidation))
            {
                SetRegisterrrorText("Invalid Email ID");
                UIController.Instance.HideLoading();
                return;

            }
            UIController.Instance.ShowLoading();

            // Without a location fix, the request is parked in registerUser and AutoLogin calls
            // Registeruser once location is granted.
            if (UserDeviceInfo.Instance.LocationStatus != LocationStatusEnum.FETCHED)
            {
                SetRegisterrrorText("Fetching location, Please wait!");
                UIController.Instance.HideLoading();
                registerUser = true;
                GameController.Instance.StartLocationFetch();
            }
            else
                Registeruser();
        }

        /// <summary>
        /// Builds the request from the current field values. It is called directly or resumed from
        /// AutoLogin, and it is also reached again after OTP succeeds.
        /// </summary>
        public void Registeruser()
        {
            UIController.Instance.ShowLoading();
            email = emailFieldRegister.text;
            password = passwordFieldRegister.text;

            RegisterDetailsRequest request = new RegisterDetailsRequest();
            request.userName = usernameFieldRegister.text;
            request.emailId = emailFieldRegister.text;
            request.passWord = passwordFieldRegister.text;
            // The re-entered password is not read from its field here; RegisterUser has already
            // required both to match.
            request.rePassWord = request.passWord;
            request.mobileNo = mobileFieldRegister.text;
            if (agreeTermsToggle != null)
            {
                request.termsToggle = agreeTermsToggle.isOn;
            }
            else
            {
                // When there is no terms toggle, terms are treated as accepted. The age-limit flag
                // is always sent as true.
                request.termsToggle = true;
            }
            request.ageLimitToggle = true;



            // Registration skips all verification when OTP is not needed, or when this number
            // already passed OTP.
            if (isOtpNotNeed)
            {
                OnRegisterUser(request);

                return;
            }


            if (isMobileNoVerified)
            {
                OnRegisterUser(request);

                return;
            }
            UIController.Instance.loading.ShowMe();

            LoggerUtils.Log("ValidateMobileAndEmailECS  ::  " + (PlayFabManager.Instance == null).ToString());
            // Asks the server to validate the mobile number and email. Only on success does the
            // OTP panel open.
            PlayFabManager.Instance.ValidateMobileAndEmailECS(mobileFieldRegister.text, emailFieldRegister.text,
            () =>
            {
                LoggerUtils.LogError("Went to Register mobile Number 4 SUCCESS");



                // These checks repeat on the validation result. Their messages are written to the
                // text directly, without the trailing space or a timer restart.
                if (string.IsNullOrWhiteSpace(mobileFieldRegister.text))
                {
                    errorTxtOnRegister.text = "Mobile Number cannot be empty";

                    UIController.Instance.loading.HideMe();

                    return;
                }

                if (mobileFieldRegister.text.Length < 10)
                {
                    errorTxtOnRegister.text = "Mobile Number must be 10 digits".Replace("XXXX", 10.ToString());

                    UIController.Instance.loading.HideMe();

                    return;
                }
                if (agreeTermsToggle != null && !agreeTermsToggle.isOn)
                {
                    errorTxtOnRegister.text = "Need to accept age";
                    if (NotificationCoroutine != null)
                        StopCoroutine(NotificationCoroutine);
                    NotificationCoroutine = StartCoroutine(DisableNotification());
                    UIController.Instance.HideLoading();
                    return;
                }


                GameObject otpVerifyGO = OTP;

                Register.SetActive(false);

                otpVerifyGO.SetActive(true);

                otpVerifyGO.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

                OTPVerificationHandler ovh = otpVerifyGO.GetComponent<OTPVerificationHandler>();

                // A resend wait applies only when ReEnterMobile_otp ran for this same number. For
                // example, a stored time of 1000.7 minus a current time of 990 gives 10.7, which
                // the int cast truncates to 10.
                double time = 0;
                if (isReenterMobile && lastEnterMobileNumber == mobileFieldRegister.text)
                {

                    time = lastOtpValidateTime - CommonFunctions.Instance.GetTime();
                }

                // The callback closes the OTP panel either way. On success it marks the number
                // verified and registers; on failure it shows the error and restarts the message
                // timer.
                ovh.ValidateMobileNo(mobileFieldRegister.text, (int)time, (bool success, string error) =>
                 {
                     otpVerifyGO.SetActive(false);

                     if (success)
                     {
                         isMobileNoVerified = true;

                         OnRegisterUser(request);
                         LoggerUtils.LogError("Went to Register mobile Number 6 SUCCESS");
                     }
                     else
                     {
                         UIController.Instance.loading.HideMe();

                         errorTxtOnRegister.text = error;
                         LoggerUtils.LogError("Went to Register mobile Number 7 SUCCESS");

                         if (NotificationCoroutine != null)
                             StopCoroutine(NotificationCoroutine);
                         NotificationCoroutine = StartCoroutine(DisableNotification());
                     }
                 }
                 );

            },
            (PlayFabControllerError error) =>
            {
                UIController.Instance.loading.HideMe();
                Debug.Log($"<color=aqua>{error.errorMessage}</color>");
                LoggerUtils.LogError("Went to Register mobile Number 5 Failue ");

                // An empty server message falls back to a generic text, and the verified flag is
                // cleared.
                if (!string.IsNullOrWhiteSpace(error.errorMessage))
                    errorTxtOnRegister.text = error.errorMessage;
                else
                    errorTxtOnRegister.text = "Cannot validate mobile or email";

                isMobileNoVerified = false;

                if (NotificationCoroutine != null)
                    StopCoroutine(NotificationCoroutine);
                NotificationCoroutine = StartCoroutine(DisableNotification());
            }
            );
        }

        /// <summary>
        /// Sends the registration. On failure the Register panel is shown again with the server
        /// message, then a known error code swaps in a specific text.
        /// </summary>
        public void OnRegisterUser(RegisterDetailsRequest request)
        {
            UIController.Instance.loading.ShowMe();
            LoggerUtils.LogError("Went to Register mobile Number 1");
            PlayFabManager.Instance.RegisterWithCredentails(request, OnRegisterSuccess, (PlayFabControllerError error) =>
            {
                UIController.Instance.loading.HideMe();
                PlayFabControllerError e = error;
                LoggerUtils.Log(e.errorMessage + "------------" + e.errorCode);
                Register.SetActive(true);
                errorTxtOnRegister.text = error.errorMessage;

                Register.gameObject.SetActive(true);
                LoggerUtils.LogError("Went to Register mobile Number 2 Eoror");


                switch (e.errorCode)
                {
                    case (int)PlayFabErrorCode.NameNotAvailable:
                        errorTxtOnRegister.text = "UserName Not Available";
                        break;
                    // This code is reported as the mobile number being taken. The verified flag is
                    // cleared so the next attempt goes through OTP again.
                    case (int)PlayFabErrorCode.UsernameNotAvailable:
                        isMobileNoVerified = false;
                        errorTxtOnRegister.text = "Mobile Number Not Available";

                        break;
                    case (int)Constants.PlayFabError.PhoneNumberInvalid:
                        errorTxtOnRegister.text = "Enter valid mobile";
                        break;
                    case (int)Constants.PlayFabError.EmailEmpty:
                        SetRegisterrrorText("Email cannot be empty");
                        break;
                    case (int)Constants.PlayFabError.EmailInvalid:
                        SetRegisterrrorText("Email ID is not valid");
                        break;
                    case (int)Constants.PlayFabError.PasswordEmpty:
                        SetRegisterrrorText("Password cannot be empty");
                        break;
                    case (int)Constants.PlayFabError.PasswordInvalidLength:
                        SetRegisterrrorText("Password must be between 6 - 12 characters");
                        break;
                    case (int)Constants.PlayFabError.UserNameEmpty:
                        SetRegisterrrorText("Username should be between 6-12 characters");
                        break;
                    case (int)Constants.PlayFabError.UserNameInvalidLength:
                        SetRegisterrrorText("Username should be between 6-12 characters");
                        break;
                    case (int)Constants.PlayFabError.MobileNumberInvalid:
                        SetRegisterrrorText("Mobile Number must be 10 digits");
                        break;
                    case (int)PlayFabErrorCode.EmailAddressNotAvailable:
                        SetRegisterrrorText("Email Id not available");
                        break;
                    case (int)PlayFabErrorCode.InvalidEmailAddress:
                        SetRegisterrrorText("Invalid Email ID");
                        break;
                    case (int)PlayFabErrorCode.InvalidPassword:
                        SetRegisterrrorText("Password Invalid");
                        break;
                    case (int)PlayFabErrorCode.InvalidUsername:
                        SetRegisterrrorText("Enter valid mobile");
                        break;

                }
            }
            );
            // The timer restarts right after the request is sent, not when the response arrives.
            if (NotificationCoroutine != null)
                StopCoroutine(NotificationCoroutine);
            NotificationCoroutine = StartCoroutine(DisableNotification());
        }

        /// <summary>
        /// Runs after a successful registration. It signs in through GameController with true as
        /// the final flag and then opens the main menu.
        /// </summary>
        public void OnRegisterSuccess()
        {

            LoggerUtils.LogError("Went to Register mobile Number 3 SUCCESS");
            GameController.Instance.OnLoginSuccess(() =>
            {
                if (login != null)
                {
                    login.gameObject.SetActive(false);
                }
                if (Register != null)
                {
                    Register.gameObject.SetActive(false);
                }
                LoggerUtils.Log("room p" + GameController.Instance.CurrentPlayerData.GetPlayfabID());
                // HideMe clears the input fields, which is why credentials are saved from the
                // email and password copies below.
                HideMe();

                UIController.Instance.HideLoading();
                UIController.Instance.mainmenu.ShowMe();
                LoggerUtils.LogError("Went to Register mobile Number 15 SUCCESS");
                LoggerUtils.Log("Save Data for auto login " + email);

                // After registration, credentials are saved whether or not remember-me is on. The
                // same PlayerId check as in login clears settings for a different account.
                CommonFunctions.Instance.SaveCredentailLogin(email, password);

                if (PlayerPrefs.GetString("PlayerId") != email)
                {
                    CommonFunctions.Instance.ClearSavedSettings();
                }
                PlayerPrefs.SetString("PlayerId", email);
                PlayerPrefs.Save();

                GameController.Instance.CurrentPlayerData.SetAvatarIndex(0);

                ClearInputFields();

                GameController.Instance.alertWindow.ShowMessageWithAction(GameController.Instance.CurrentPlayerData.GetWelcomeText(), () =>
                {
                    UIController.Instance.HideLoading();
                }, "Welcome", "Okay", "#FFFFFF");
            }, (PlayFabError error) =>
            {
                // If signing in after registration fails, the login page is hidden, the
                // notification panel shown, and the session logged out.
                UIController.Instance.HideLoading();
                UIController.Instance.login.HideMe();
                UIController.Instance.HideLoading();
                UIController.Instance.login.HideMe();
                UIController.Instance.NotifiactionPanel.ShowMe();
                SetRegisterrrorText(error.ErrorMessage);
                LoggerUtils.Log(error.ErrorMessage);
                GameController.Instance.LogOut();
            }, true);
        }
        /// <summary>
        /// Waits one frame and appends a space to both message texts, then waits 2.5 seconds. It
        /// then clears both messages through the setters, which hide their backgrounds, and shows
        /// the register button again.
        /// </summary>
        IEnumerator DisableNotification()
        {

            yield return new WaitForEndOfFrame();
            errorTxtOnLogin.text = errorTxtOnLogin.text + " ";
            errorTxtOnRegister.text = errorTxtOnRegister.text + " ";
            Debug.Log(errorTxtOnRegister.text+" run " + errorTxtOnLogin.text);
            yield return new WaitForSeconds(2.5f);
            LoggerUtils.Log("run1");
            SetRegisterrrorText("");
            LoggerUtils.Log("run2");
            SetLoginErrorText("");
            LoggerUtils.Log("run3");
            registerBtn.gameObject.SetActive(true);
            LoggerUtils.Log("run4");
        }

        /// <summary>
        /// Sets every login and registration input to null, leaving the toggles unchanged.
        /// </summary>
        public void ClearInputFields()
        {
            LoggerUtils.Log("clear data");
            emailField.text = null;
            passwordField.text = null;
            emailFieldRegister.text = null;
            mobileFieldRegister.text = null;
            usernameFieldRegister.text = null;
            passwordFieldRegister.text = null;
            passwordReEnterFieldRegister.text = null;
        }
        #endregion


        /// <summary>
        /// Hides the loader, and shows an internet alert only when the message is exactly "Cannot
        /// resolve destination host".
        /// </summary>
        private void OnLoginError(PlayFabControllerError error)
        {
            UIController.Instance.loading.HideMe();
            LoggerUtils.Log(error.errorMessage);
            if (error.errorMessage == "Cannot resolve destination host")
            {
                GameController.Instance.alertWindow.ShowMessage("Check Your Internet Connection", "ALERT", "#FFFFFF");
            }
        }


        /// <summary>
        /// Resend state for OTP. ReEnterMobile_otp fills it, Registeruser reads it, and HideMe
        /// clears the flag.
        /// </summary>
        public bool isReenterMobile = false;
        public double lastOtpValidateTime;
        public string lastEnterMobileNumber;

        /// <summary>
        /// Records the current mobile text and the supplied time value. A later Registeruser
        /// subtracts the current time from this value to get the wait passed to the OTP handler.
        /// </summary>
        public void ReEnterMobile_otp(double val)
        {
            isReenterMobile = true;
            lastEnterMobileNumber = mobileFieldRegister.text;
            lastOtpValidateTime = val;
        }
        public bool IsNewBuild = true;
        /// <summary>
        /// On regaining focus, the location fetch is restarted only when all of these hold: not a
        /// new build, onLocationGranted has subscribers, Start has run and the handler is enabled,
        /// and no location coroutine is already running. The result re-enters AutoLogin.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {

            if (!IsNewBuild && focus && GameController.Instance.onLocationGranted != null
                && CanCheckAutoLogin && GameController.Instance.LocationCoroutine == null)
                GameController.Instance.StartLocationFetch();
        }
    }
}
