/*
 * Wraps the PlayFab client and CloudScript APIs in callback-based methods for sign-up, the
 * different logins, OTP and mobile/email checks, wallet and match bookkeeping, friends, KYC and
 * bank uploads, and title and player data reads. Each method first checks its inputs locally and
 * reports any problem through a PlayFabControllerError given to the failure callback, so callers
 * get the same error shape from local checks, a server function's own code field, or the SDK. Some
 * checks go instead to a separate web API through WebApiManager form posts, whose JSON bodies are
 * read with SimpleJSON. Every server function call takes its entity id, type and token from
 * PlayFabSettings.staticPlayer, so a login or MasterLogin has to finish first. Many results are
 * written into GameController.Instance.CurrentPlayerData, and the player-id cache is cleared by
 * the login entry points and filled once by ConnectPlayfabToPhoton.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.CloudScriptModels;
using System.Threading.Tasks;
using SimpleJSON;
using Random = System.Random;
using UnityEngine.Networking;
using UnityEngine.Scripting;

namespace TorriVik.JalmeLin
{
    /// <summary>
    /// Single scene-wide service reached through
    /// SingletonMonoBehaviour&lt;PlayFabManager&gt;.Instance, the same way the code itself calls
    /// into WebApiManager, UIController and UserDeviceInfo. It holds no per-request state beyond
    /// the player-id cache, so results come back only through the success and failure callbacks
    /// each method takes.
    /// </summary>
    public class PlayFabManager : SingletonMonoBehaviour<PlayFabManager>
    {
        //Set it true if you want to Generate PlayStreamEvents
        public bool ToGeneratePlayStreamEvent;
        //The title's account recovery email template; left empty, the backend sends its own recovery mail
        public string AccountRecoveryEmailTemplateId;
        /// <summary>
        /// Holds the PlayFab id of the account whose login has been completed through
        /// ConnectPlayfabToPhoton. Once it is non-empty, later ConnectPlayfabToPhoton calls return
        /// at once without calling their success callback, so every login entry point and
        /// ForgetAllCredentials resets it to empty before a new login starts.
        /// </summary>
        public string _playFabPlayerIdCache;
        private void Awake()
        {
            // Unity calls only this Awake on the derived type, so the base class Awake has to be
            // called here or the singleton base never runs its own setup.
            base.Awake();
            LoggerUtils.Log("PlayFabManager Awake");
        }
        private void OnEnable()
        {
            LoggerUtils.Log("PlayFabManager enable");
        }
        private void OnDisable() {
            LoggerUtils.Log("PlayFabManager disenable");
        }
        private void OnDestroy()
        {
            // As with Awake, the base OnDestroy runs only because it is called here explicitly.
            base.OnDestroy();
            LoggerUtils.Log("PlayFabManager destroy");
        }
    

        
        /// <summary>
        /// Registers a new account after a fixed series of local checks that stop at the first
        /// failure, in this order: email present, email pattern, password present and at least 6
        /// characters, mobile present and at least 10 characters, user name present and at least 6,
        /// optional referral code at least 6, matching passwords, then the age and terms toggles.
        /// The referral code is only checked for length here, it is not sent with the request.
        /// </summary>
        public void RegisterWithCredentails(RegisterDetailsRequest registerDetails, Action successAction, Action<PlayFabControllerError> failureAction) {
            // Registration does not fill the cache, but clearing it keeps an earlier session's id
            // from blocking the next ConnectPlayfabToPhoton call.
            _playFabPlayerIdCache = string.Empty;
            PlayFabControllerError pfErrro = default;
            if (string.IsNullOrWhiteSpace(registerDetails.emailId)) {
                pfErrro.errorCode = (int)Constants.PlayFabError.EmailEmpty;
                pfErrro.errorMessage = ("Email Id cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
            // The same email pattern is used by every email check in this class, so an address
            // accepted at sign-up is also accepted by login, OTP and recovery.
            if (!Regex.IsMatch(registerDetails.emailId, "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&\'\\*\\+/=\\?\\^`{}|~\\w])*)(?<=[0-9a-z])@))(?([)([(\\d{1,3}.){3}\\d{1,3}])|(([0-9a-z][-0-9a-z]*[0-9a-z]*.)+[a-z0-9][-a-z0-9]{0,22}[a-z0-9]))$")) {
                pfErrro.errorCode = (int)Constants.PlayFabError.EmailInvalid;
                pfErrro.errorMessage = ("Email ID is not valid");
                failureAction?.Invoke(pfErrro);
                return;
            }
            if (string.IsNullOrWhiteSpace(registerDetails.passWord)) {
                pfErrro.errorCode = (int)Constants.PlayFabError.PasswordEmpty;
                pfErrro.errorMessage = ("Password cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
            // Only the minimum length is enforced; for example a 5-character password fails here
            // while a 20-character one passes on to the next check.
            if (registerDetails.passWord.Length < 6) {
                pfErrro.errorCode = (int)Constants.PlayFabError.PasswordInvalidLength;
                pfErrro.errorMessage = ("Password must be between 6 - 12 characters".Replace("XXXX", 6.ToString()));
                failureAction?.Invoke(pfErrro);
                return;
            }
            if (string.IsNullOrWhiteSpace(registerDetails.mobileNo)) {
                pfErrro.errorCode = (int)Constants.PlayFabError.PhoneNumberInvalid;
                pfErrro.errorMessage = ("Mobile Number cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
            // The mobile number is checked by length only, with no digit check, so "98765" (5
            // characters) fails but any string of 10 or more characters passes.
            if (registerDetails.mobileNo.Length < 10) {
                pfErrro.errorCode = (int)Constants.PlayFabError.MobileNumberInvalid;
                pfErrro.errorMessage = ("Mobile Number must be 10 digits".Replace("XXXX", 10.ToString()));
                failureAction?.Invoke(pfErrro);
                return;
            }
            if (string.IsNullOrWhiteSpace(registerDetails.userName)) {
                pfErrro.errorCode = (int)Constants.PlayFabError.UserNameEmpty;
                pfErrro.errorMessage = ("UserName cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
            if (registerDetails.userName.Length < 6) {
                pfErrro.errorCode = (int)Constants.PlayFabError.UserNameInvalidLength;
                pfErrro.errorMessage = ("Username should be between 6-12 characters".Replace("XXXX", 6.ToString()));
                failureAction?.Invoke(pfErrro);
                return;
            }

            // The referral code is optional: a blank or null code skips this check entirely, and a
            // code of 1 to 5 characters fails with error code 99010.
            if (!string.IsNullOrWhiteSpace(registerDetails.referralCode) && registerDetails.referralCode.Length < 6) {
                pfErrro.errorCode = 99010;
                pfErrro.errorMessage = ("Referral code must be min XXXX character".Replace("XXXX", 6.ToString()));
                failureAction?.Invoke(pfErrro);
                return;
            }

            // passWord is known to be non-blank at this point, so Equals cannot throw; a null or
            // different rePassWord returns false and fails with 99003.
            if (!registerDetails.passWord.Equals(registerDetails.rePassWord)) {
                pfErrro.errorCode = 99003;
                pfErrro.errorMessage = ("Password does not match");
                failureAction?.Invoke(pfErrro);
                return;
            }
            // The two toggle checks run last, so a form with both a bad email and an unticked
            // toggle reports the email error; the codes -3 and -2 are what the caller receives.
            if (!registerDetails.ageLimitToggle) {
                pfErrro.errorCode = -3;
                pfErrro.errorMessage = ("To use the app, you must be at least 18 years old");
                failureAction?.Invoke(pfErrro);
                return;
            }
            if (!registerDetails.termsToggle) {
                pfErrro.errorCode = -2;
                pfErrro.errorMessage = ("Need to accept age");
                failureAction?.Invoke(pfErrro);
                return;
            }
        
            // The PlayFab Username is the mobile number and the DisplayName is the typed user
            // name; RequireBothUsernameAndEmail makes the server reject the call unless both are
            // present.
            RegisterPlayFabUserRequest request = new RegisterPlayFabUserRequest() {
                DisplayName = registerDetails.userName,
                Username = registerDetails.mobileNo,
                Email = registerDetails.emailId,
                Password = registerDetails.passWord,
                RequireBothUsernameAndEmail = true
            };
            LoggerUtils.Log("DisplayName:::" + request.DisplayName);
            LoggerUtils.Log("Username:::" + request.Username);
            LoggerUtils.Log("Email:::" + request.Email);
            // Success is reported to the caller as soon as registration succeeds; the custom-ID
            // link and the contact email update below run afterwards and their own outcomes are
            // not reported to the caller.
            PlayFabClientAPI.RegisterPlayFabUser(request, result => {
                // Links the mobile number as a custom ID so LoginWithMobileNo can later sign in
                // with it; ForceLink false means an id already linked to another account makes
                // this step fail quietly.
                PlayFabClientAPI.LinkCustomID(new LinkCustomIDRequest { CustomId = registerDetails.mobileNo, ForceLink = false }, (response) => {
                    // Adding the email as a contact address is what GetContactEmailVerifyStatus
                    // later reads; it only runs when the custom-ID link above succeeds.
                    PlayFabClientAPI.AddOrUpdateContactEmail(new AddOrUpdateContactEmailRequest { EmailAddress = registerDetails.emailId }, (_) => { }, _ => { }); ;
                }, failure => {  });
                // Called right after the link request is sent, so the caller can go on before the
                // link and contact-email steps have finished.
                successAction?.Invoke();
            }, error => {
                // The SDK's error enum is cast to int so PlayFab error codes and the local numeric
                // codes share the one errorCode field.
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }

        public void Update() {
            Input.GetKeyDown(KeyCode.Space);
        }

        /// <summary>
        ///     Provide login information.
        /// </summary>
        public void LoginWithFacebook(FacebookDetailsRequest facebookDetails, bool createAccount, Action successAction, Action<PlayFabControllerError> failureAction) {
            // Resets the cache so the device-id login below can fill it through
            // ConnectPlayfabToPhoton.
            _playFabPlayerIdCache = string.Empty;
            PlayFabControllerError pfErrro = default;
            // Only the presence of the access token is checked; whether it is still valid is left
            // to PlayFab, and an empty token fails with 99012.
            if (string.IsNullOrEmpty(facebookDetails.accessToken)) {
                pfErrro.errorCode = 99012;
                pfErrro.errorMessage = "Login with facebook again";
                failureAction?.Invoke(pfErrro);
                return;
            }
        
            // First tries to sign in with this device's id without creating an account; if the
            // device already has an account, Facebook is linked to it, otherwise the flow falls
            // back to a Facebook login.
            LoginWithDeviceId(false,
                () => {
                    // Runs only after a successful device login, so the Facebook account is
                    // attached to the account that owns this device.
                    LinkFBToLogin(facebookDetails,
                        (linkSuccess) => {
                            // With Facebook linked, the device id is removed from the account;
                            // both branches report success, so a failed unlink does not fail the
                            // login.
                            UnLinkDeviceId((removeResult) => {
                                successAction?.Invoke();
                            },
                                (error) => {
                                    successAction?.Invoke();
                                });
                        },
                        (linkError) => {
                            // The link error is copied field by field into this method's own error
                            // value before it is handed to the caller.
                            pfErrro.errorCode = linkError.errorCode;
                            pfErrro.errorMessage = linkError.errorMessage;
                            failureAction?.Invoke(pfErrro);
                        });
                },
                (error) => {
                    // Any device-login failure, for example no account for this device, leads to a
                    // direct Facebook login, which creates an account only when createAccount is
                    // true.
                    SilentFBLogin(facebookDetails, createAccount, successAction, failureAction);
                });
        }
        /// <summary>
        /// Links a Facebook access token to the currently signed-in account; ForceLink true lets
        /// the link go through even if the token is already linked elsewhere. The link result goes
        /// to the caller through OnFBLoginCreateNew.
        /// </summary>
        public void LinkFBToLogin(FacebookDetailsRequest facebookDetails,Action<LinkFacebookAccountResult> successAction, Action<PlayFabControllerError> failureAction) {
            PlayFabControllerError pfErrro = default;
            PlayFabClientAPI.LinkFacebookAccount(new LinkFacebookAccountRequest() {
                AccessToken = facebookDetails.accessToken,
                ForceLink = true
            }, result => {
                // Routed through OnFBLoginCreateNew so linking and a new Facebook login share the
                // same post-step; it currently just calls the callback.
                OnFBLoginCreateNew(facebookDetails, () => {
                    successAction(result);
                });
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        /// Signs in with the Facebook token alone, without the device step; it does not call
        /// ConnectPlayfabToPhoton, so the player-id cache stays empty after this path.
        /// </summary>
        private void SilentFBLogin(FacebookDetailsRequest facebookDetails, bool createAccount, Action successAction, Action<PlayFabControllerError> failureAction) {
            PlayFabControllerError pfErrro = default;
            PlayFabClientAPI.LoginWithFacebook(new LoginWithFacebookRequest {
                CreateAccount = createAccount,
                AccessToken = facebookDetails.accessToken,
            }, result => {
                // NewlyCreated is true only when this call made a new account, which is the case
                // that passes through OnFBLoginCreateNew.
                if (result.NewlyCreated) {
                    OnFBLoginCreateNew(facebookDetails,()=>{
                        successAction();
                    });
                } else {
                    successAction?.Invoke();
                }
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        /// Shared hook for accounts that have just been created or linked through Facebook; it only
        /// calls successAction, which may be null here.
        /// </summary>
        private void OnFBLoginCreateNew(FacebookDetailsRequest facebookDetails,Action successAction)
        {
            successAction?.Invoke();
        }
    
        /// <summary>
        ///     Provide login information.
        /// </summary>
        public void LoginWithCredentails(string emailId, string password, Action successAction, Action<PlayFabControllerError> failureAction) {
            // Clears the cache so a successful login here can store the new PlayFab id.
            _playFabPlayerIdCache = string.Empty;
            PlayFabControllerError pfErrro = default;
            if (string.IsNullOrWhiteSpace(emailId)) {
                pfErrro.errorCode = (int)Constants.PlayFabError.EmailEmpty;
                pfErrro.errorMessage = ("Email Id cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
            if (!Regex.IsMatch(emailId, "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&\'\\*\\+/=\\?\\^`{}|~\\w])*)(?<=[0-9a-z])@))(?([)([(\\d{1,3}.){3}\\d{1,3}])|(([0-9a-z][-0-9a-z]*[0-9a-z]*.)+[a-z0-9][-a-z0-9]{0,22}[a-z0-9]))$")) {
                pfErrro.errorCode = (int)Constants.PlayFabError.EmailInvalid;
                pfErrro.errorMessage = ("Email ID is not valid");
                failureAction?.Invoke(pfErrro);
                return;
            }
            if (string.IsNullOrWhiteSpace(password)) {
                pfErrro.errorCode = (int)Constants.PlayFabError.PasswordEmpty;
                pfErrro.errorMessage = ("Password cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
            // Same minimum-length rule as registration, so a password accepted at sign-up passes
            // this check too.
            if (password.Length < 6) {
                pfErrro.errorCode = (int)Constants.PlayFabError.PasswordInvalidLength;
                pfErrro.errorMessage = ("Password must be between 6 - 12 characters".Replace("XXXX", 6.ToString()));
                failureAction?.Invoke(pfErrro);
                return;
            }

            // Email and password are sent as given; the email is not lower-cased or trimmed, so
            // the server decides whether case matters.
            PlayFabClientAPI.LoginWithEmailAddress(new LoginWithEmailAddressRequest {
                Email = emailId,
                Password = password
            }, result => {
                // A successful login hands the returned PlayFab id to ConnectPlayfabToPhoton,
                // which stores it and only then calls successAction.
                ConnectPlayfabToPhoton(result.PlayFabId,successAction,failureAction);
            }, error => {
                // Hides the loading UI before telling the caller about the failure.
                SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        ///     Provide login information.
        /// </summary>
        public void LoginWithMobileNo(string mobileNo, Action successAction, Action<PlayFabControllerError> failureAction) {
            // Clears the cache, though this path never calls ConnectPlayfabToPhoton, so the cache
            // stays empty after a mobile login.
            _playFabPlayerIdCache = string.Empty;
            PlayFabControllerError pfErrro = default;
            // Uses IsNullOrEmpty rather than IsNullOrWhiteSpace, so a number made only of spaces
            // passes this check and reaches the length test.
            if (string.IsNullOrEmpty(mobileNo)) {
                pfErrro.errorCode = (int)Constants.PlayFabError.PhoneNumberInvalid;
                pfErrro.errorMessage = ("Mobile Number cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
            if (mobileNo.Length < 10) {
                pfErrro.errorCode = (int)Constants.PlayFabError.MobileNumberInvalid;
                pfErrro.errorMessage = ("Mobile Number must be 10 digits".Replace("XXXX", 10.ToString()));
                failureAction?.Invoke(pfErrro);
                return;
            }
        
            // Signs in with the mobile number as a custom ID, which only works for accounts where
            // RegisterWithCredentails linked that number; CreateAccount false means an unknown
            // number fails instead of creating an account.
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest () {
                CreateAccount = false,
                CustomId = mobileNo
            }, result => {
                successAction?.Invoke();
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        ///     Provide login information.
        /// </summary>
        public void LoginWithDeviceId(bool createAccount, Action successAction, Action<PlayFabControllerError> failureAction) {
            // Clears the cache so the ConnectPlayfabToPhoton call at the end of this login can
            // fill it.
            _playFabPlayerIdCache = string.Empty;
            // The same identifier is used by UnLinkDeviceId, so the unlink removes exactly the id
            // this login used.
            var deviceId = SystemInfo.deviceUniqueIdentifier;
            PlayFabControllerError pfErrro = default;
        
            // The Android device-id login call is used on every platform, with Unity's device
            // identifier as its id.
            PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest {
                CreateAccount = createAccount,
                AndroidDeviceId = deviceId
            }, result => {
                // A new device account gets the display name "Custom_" plus its PlayFab id, for
                // example "Custom_ABC123" for id ABC123.
                if (result.NewlyCreated) {
                    PlayFabClientAPI.UpdateUserTitleDisplayName(new  UpdateUserTitleDisplayNameRequest{DisplayName = "Custom_" + result.PlayFabId},
                        (response) => {
                            // The login goes ahead whether or not the rename succeeded, so both
                            // branches call ConnectPlayfabToPhoton with the same id.
                            ConnectPlayfabToPhoton(result.PlayFabId,successAction,failureAction);
                        },
                        (error) => {
                            ConnectPlayfabToPhoton(result.PlayFabId,successAction,failureAction);
                        }
                    );
                }
                else {
                    // Existing accounts skip the rename and go straight to storing the id.
                    ConnectPlayfabToPhoton(result.PlayFabId,successAction,failureAction);
                }
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }
    
        /// <summary>
        /// Removes this device's id from the signed-in account; LoginWithFacebook calls it after
        /// linking Facebook.
        /// </summary>
        public void UnLinkDeviceId(Action<UnlinkAndroidDeviceIDResult> successAction, Action<PlayFabControllerError> failureAction) {
            PlayFabClientAPI.UnlinkAndroidDeviceID(new UnlinkAndroidDeviceIDRequest {
                AndroidDeviceId = SystemInfo.deviceUniqueIdentifier
            }, result => {
                successAction?.Invoke(result);
            }, error => {
                PlayFabControllerError pfErrro = default;
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }
    

        /// <summary>
        /// Asks the external web API whether a mobile number is known, through a form POST with a
        /// single "phone" field. Success gives the caller a bool; transport failures and non-200
        /// body codes go to the failure callback.
        /// </summary>
        public void VALIDATE_MOBILE_URL(string mobileNo, Action<bool> successAction, Action<PlayFabControllerError> failureAction)
        {
            PlayFabControllerError pfErrro = default;
            if (string.IsNullOrWhiteSpace(mobileNo)) {
                pfErrro.errorCode = (int)Constants.PlayFabError.PhoneNumberInvalid;
                pfErrro.errorMessage = ("Mobile Number cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }

            // KeyValuePojo pairs become the form fields of the POST.
            List<KeyValuePojo> paramList = new List<KeyValuePojo>();
            paramList.Add(new KeyValuePojo("phone", mobileNo));

            // The final 20 is passed through to WebApiManager with the call.
            SingletonMonoBehaviour<WebApiManager>.Instance.GetNetWorkCall(NetworkCallType.POST_METHOD_USING_FORMDATA,
                "https://api.gameserver.example/api/validateMobile", paramList,
                (isSuccess, error, body) => {
                    LoggerUtils.LogError(body);
                    if (!isSuccess) {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = error;
                        failureAction?.Invoke(pfErrro);
                        LoggerUtils.LogError(error);
                    } else {
                        // The body is parsed as JSON only after a transport success; a failed
                        // request never reaches this parse.
                        JSONNode data = JSON.Parse(body);
                        // The body's own code field decides success, separately from the HTTP
                        // result.
                        if (data["code"] == 200) {
                            // The caller gets true only when the body's success field equals 0.
                            successAction?.Invoke(data["success"] == 0);
                        } else {
                            // A non-200 body passes the server's numeric code and status text
                            // straight into the error.
                            pfErrro.errorCode = data["code"];
                            pfErrro.errorMessage = data["status"];
                            failureAction?.Invoke(pfErrro);
                            LoggerUtils.LogError(error);
                        }
                    }
                }, 20);
        }
    
        /// <summary>
        /// Asks the ValidateMobileECS server function about a mobile number, first making sure an
        /// entity token exists. Being async void, it returns to the caller at the first await, and
        /// results come back only through onSuccess or onFailed.
        /// </summary>
        public async void ValidateMobileECS(string mobileNo, Action<bool> onSuccess, Action<PlayFabControllerError> onFailed) {
            PlayFabControllerError pfErrro = default;
            if (string.IsNullOrWhiteSpace(mobileNo)) {
                pfErrro.errorCode = (int)Constants.PlayFabError.PhoneNumberInvalid;
                pfErrro.errorMessage = ("Mobile Number cannot be empty");
                onFailed?.Invoke(pfErrro);
                return;
            }

            LoggerUtils.LogError("Player EntityToken :"+ PlayFabSettings.staticPlayer.EntityToken );
            // With no entity token yet, starts the fixed-account MasterLogin so the server
            // function below can be called before any player has signed in.
            if (string.IsNullOrWhiteSpace(PlayFabSettings.staticPlayer.EntityToken)){
                LoggerUtils.Log("try for master login");
                PlayFabManager.Instance.MasterLogin();
                LoggerUtils.Log("exit master login");
            }
            // count counts one-second waits in the current round; masterLogins counts the extra
            // logins started inside the loop.
            int count = 0, masterLogins = 0;
            // MasterLogin returns at once, so the token shows up on PlayFabSettings.staticPlayer
            // only later; this loop polls for it once a second.
            while (string.IsNullOrWhiteSpace(PlayFabSettings.staticPlayer.EntityToken)) {
                await Task.Delay(1000);
                count++;
                // Trace: a round ends when count reaches 6, about six seconds; the first round
                // starts a second MasterLogin, and if the second round also ends without a token
                // the failure is sent, about twelve seconds in.
                if (count > 5) {
                    // The master login is tried once more; if it fails again, the caller is told.
                    if (++masterLogins > 1) {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Couldn't connect to server, Please try again later.");
                        onFailed?.Invoke(pfErrro);
                        return;
                    }
                    // Resets the wait counter so the second login gets its own full six seconds.
                    count = 0;
                    PlayFabManager.Instance.MasterLogin();
                    LoggerUtils.LogError("Callled MAster Login");
                }
            }
            
            // Built only after the token exists, so the entity fields read below are the ones the
            // finished login set.
            ExecuteFunctionRequest request = new ExecuteFunctionRequest() {
                Entity=new EntityKey() {
                    Id = PlayFabSettings.staticPlayer.EntityId,
                    Type = PlayFabSettings.staticPlayer.EntityType,
                },
                AuthenticationContext = new PlayFabAuthenticationContext() {
                    EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                },

                FunctionName = "ValidateMobileECS",
                FunctionParameter = new {mobileNo = mobileNo},
                GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                
            };
            // result.Error reports a failure inside the server function, while the second lambda
            // handles SDK or network failures.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                if (result.Error == null) {
                    // Refreshes the player's read-only wallet data into CurrentPlayerData as a
                    // side effect; its result is not waited for and its errors are ignored.
                    FetchPlayerReadOnlyData(new List<string>(), error => {
                        
                    });
                    // FunctionResult is an object, so it is turned into text and parsed again with
                    // SimpleJSON to read the code and success fields.
                    JSONNode data = JSONNode.Parse(result.FunctionResult.ToString());
                    
                    LoggerUtils.LogWarning("sssss"+result.FunctionResult.ToString());
                    LoggerUtils.LogWarning("sssss" + data);
                    LoggerUtils.LogWarning($"ssss{result.ToString()}");
                    
                    // As with the web API version, the caller gets true only when success equals
                    // 0.
                    if (data["code"] == 200) {
                        onSuccess?.Invoke(data["success"] == 0);
                        LoggerUtils.LogError("Case1");
                    }
                    else {
                        
                        // A non-200 code reports -1 with the server function's message text.
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = data["message"];
                        onFailed?.Invoke(pfErrro);
                        LoggerUtils.LogError("Case3 Error ");
                    }
                }
                else {
                    // A failure inside the server function gets a generic message; the details are
                    // not passed on.
                    pfErrro.errorCode = -1;
                        
                    pfErrro.errorMessage = ("Something went wrong, please try again later!");
                    onFailed?.Invoke(pfErrro);
                    LoggerUtils.LogError("Case4 Error ");

                }
            }, error => {
                    // SDK-level failures pass the PlayFab error code and message unchanged.
                    pfErrro.errorCode = (int)error.Error;
                    pfErrro.errorMessage = (error.ErrorMessage);
                    onFailed?.Invoke(pfErrro);
                    LoggerUtils.Log("ERROR validate 1" + error.ErrorDetails + " // &&&&&&&&&&&&&&&&& //" + error.ErrorMessage);

            });
        }
        /// <summary>
        /// Checks a mobile number and an email together through the ValidateMobileAndEmailECS
        /// server function, using the same token wait and retry as ValidateMobileECS. onSuccess
        /// takes no value: it is called only when both are free.
        /// </summary>
        public async void ValidateMobileAndEmailECS(string mobileNo, string email, Action onSuccess, Action<PlayFabControllerError> onFailed) {
            PlayFabControllerError pfErrro = default;
            if (string.IsNullOrWhiteSpace(mobileNo)) {
                pfErrro.errorCode = (int)Constants.PlayFabError.PhoneNumberInvalid;
                pfErrro.errorMessage = ("Mobile Number cannot be empty");
                onFailed?.Invoke(pfErrro);
                return;
            }
            // A blank email fails with 99007; the email pattern is not checked here.
            if (string.IsNullOrWhiteSpace(email)) {
                pfErrro.errorCode = 99007;
                pfErrro.errorMessage = ("Email cannot be empty");
                onFailed?.Invoke(pfErrro);
                return;
            }

            LoggerUtils.LogError("Player EntityToken :"+ PlayFabSettings.staticPlayer.EntityToken );
            if (string.IsNullOrWhiteSpace(PlayFabSettings.staticPlayer.EntityToken)){
                LoggerUtils.Log("try for master login");
                PlayFabManager.Instance.MasterLogin();
                LoggerUtils.Log("exit master login");
            }
            // Same schedule as ValidateMobileECS: up to two MasterLogin calls and about twelve
            // seconds before giving up.
            int count = 0, masterLogins = 0;
            while (string.IsNullOrWhiteSpace(PlayFabSettings.staticPlayer.EntityToken)) {
                await Task.Delay(1000);
                count++;
                if (count > 5) {
                    // The master login is tried once more; if it fails again, the caller is told.
                    if (++masterLogins > 1) {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Couldn't connect to server, Please try again later.");
                        onFailed?.Invoke(pfErrro);
                        return;
                    }
                    count = 0;
                    PlayFabManager.Instance.MasterLogin();
                    LoggerUtils.LogError("Callled MAster Login");
                }
            }
            
            // Sends both values as named fields of one FunctionParameter object.
            ExecuteFunctionRequest request = new ExecuteFunctionRequest() {
                Entity=new EntityKey() {
                    Id = PlayFabSettings.staticPlayer.EntityId,
                    Type = PlayFabSettings.staticPlayer.EntityType,
                },
                AuthenticationContext = new PlayFabAuthenticationContext() {
                    EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                },

                FunctionName = "ValidateMobileAndEmailECS",
                FunctionParameter = new {mobileNo = mobileNo,email = email},
                GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                
            };
            // Same result handling as ValidateMobileECS apart from the success test below.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                    if (result.Error == null) {
                        FetchPlayerReadOnlyData(new List<string>(), error => {
                        
                        });
                        JSONNode data = JSONNode.Parse(result.FunctionResult.ToString());
                    
                        LoggerUtils.LogWarning("sssss"+result.FunctionResult.ToString());
                        LoggerUtils.LogWarning("sssss" + data);
                        LoggerUtils.LogWarning($"ssss{result.ToString()}");
                    
                        // Success needs all three: code 200, mobile_exists 0 and email_exists 0; a
                        // 200 with either flag non-zero is reported as a failure carrying the
                        // server's message.
                        if (data["code"] == 200
                            && data["mobile_exists"] == 0 && data["email_exists"] == 0) {
                            onSuccess?.Invoke();
                            LoggerUtils.LogError("Case1");
                        }
                        else {
                        
                            // The failure message comes from the server, so the caller can show
                            // why the mobile or email was refused.
                            pfErrro.errorCode = -1;
                            pfErrro.errorMessage = data["message"];
                            onFailed?.Invoke(pfErrro);
                            LoggerUtils.LogError("Case3 Error ");
                        }
                    }
                    else {
                        pfErrro.errorCode = -1;
                        
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        onFailed?.Invoke(pfErrro);
                        LoggerUtils.LogError("Case4 Error ");

                    }
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                onFailed?.Invoke(pfErrro);
                LoggerUtils.Log("ERROR validate 1" + error.ErrorDetails + " // &&&&&&&&&&&&&&&&& //" + error.ErrorMessage);

            });
        }

        /// <summary>
        /// Asks the external web API to send an OTP to either a mobile number or an email;
        /// isMobileOtp picks which checks run and which error messages are used. isResendOtp is
        /// only passed to the server as a flag.
        /// </summary>
        public void GenerateOTPCredentails(string emailMobile, bool isMobileOtp, bool isResendOtp, Action successAction, Action<PlayFabControllerError> failureAction)
        {
            PlayFabControllerError pfErrro = default;
            if (string.IsNullOrWhiteSpace(emailMobile)) {
                if (isMobileOtp) {
                    pfErrro.errorCode = (int)Constants.PlayFabError.PhoneNumberInvalid;
                    pfErrro.errorMessage = ("Mobile Number cannot be empty");
                } else {
                    pfErrro.errorCode = (int)Constants.PlayFabError.EmailEmpty;
                    pfErrro.errorMessage = ("Email Id cannot be empty");
                }
                failureAction?.Invoke(pfErrro);
                return;
            }
            
            // Only mobile OTPs get the 10-character check, and only email OTPs get the pattern
            // check below, so each value is checked once for its own kind.
            if (isMobileOtp && emailMobile.Length < 10) {
                pfErrro.errorCode = (int)Constants.PlayFabError.MobileNumberInvalid;
                pfErrro.errorMessage = ("Mobile Number must be 10 digits".Replace("XXXX", 10.ToString()));
                failureAction?.Invoke(pfErrro);
                return;
            }
            
            if (!isMobileOtp &&!Regex.IsMatch(emailMobile, "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&\'\\*\\+/=\\?\\^`{}|~\\w])*)(?<=[0-9a-z])@))(?([)([(\\d{1,3}.){3}\\d{1,3}])|(([0-9a-z][-0-9a-z]*[0-9a-z]*.)+[a-z0-9][-a-z0-9]{0,22}[a-z0-9]))$")) {
                pfErrro.errorCode = (int)Constants.PlayFabError.EmailInvalid;
                pfErrro.errorMessage = ("Email ID is not valid");
                failureAction?.Invoke(pfErrro);
                return;
            }

            // The web API takes its flags as the strings "1" and "0", not as booleans.
            List<KeyValuePojo> paramList = new List<KeyValuePojo>();
            paramList.Add(new KeyValuePojo("EmailMobile", emailMobile));
            paramList.Add(new KeyValuePojo("IsMobileOtp", isMobileOtp ? "1" : "0"));
            paramList.Add(new KeyValuePojo("IsResend", isResendOtp ? "1" : "0"));

            // The last argument, 20, is passed through to WebApiManager as in the other form
            // posts.
            SingletonMonoBehaviour<WebApiManager>.Instance.GetNetWorkCall(NetworkCallType.POST_METHOD_USING_FORMDATA, "https://api.gameserver.example/api/generateOtp", paramList,
                (isSuccess, error, body) => {
                    if (!isSuccess) {
                       pfErrro.errorCode = -1;
                        pfErrro.errorMessage = error;
                        failureAction?.Invoke(pfErrro);
                    } else {
                        JSONNode data = JSON.Parse(body);
                        if (data["code"] == 200) {
                            successAction?.Invoke();
                        } else {
                            // Non-200 bodies report the server's code and status text.
                            pfErrro.errorCode = data["code"];
                            pfErrro.errorMessage = data["status"];
                            failureAction?.Invoke(pfErrro);
                        }
                    }
                }, 20);
        }
        
        /// <summary>
        /// Sends an OTP through the GenerateOTPECS server function. On success the caller gets the
        /// truncated otp_next_allow_at number; on failure that same number can come back as the
        /// error code.
        /// </summary>
        public void GenerateOTPECS(string emailMobile, bool isMobileOtp, bool isResendOtp, Action<int> successAction, Action<PlayFabControllerError> failureAction)
        {
            PlayFabControllerError pfErrro = default;
            LoggerUtils.LogError(PlayFabSettings.staticPlayer.EntityToken);
            if (string.IsNullOrWhiteSpace(emailMobile)) {
                if (isMobileOtp) {
                    pfErrro.errorCode = (int)Constants.PlayFabError.PhoneNumberInvalid;
                    pfErrro.errorMessage = ("Mobile Number cannot be empty");
                } else {
                    pfErrro.errorCode = (int)Constants.PlayFabError.EmailEmpty;
                    pfErrro.errorMessage = ("Email Id cannot be empty");
                }
                failureAction?.Invoke(pfErrro);
                return;
            }
            
            if (isMobileOtp && emailMobile.Length < 10) {
                pfErrro.errorCode = (int)Constants.PlayFabError.MobileNumberInvalid;
                pfErrro.errorMessage = ("Mobile Number must be 10 digits".Replace("XXXX", 10.ToString()));
                failureAction?.Invoke(pfErrro);
                return;
            }
            
            if (!isMobileOtp &&!Regex.IsMatch(emailMobile, "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&\'\\*\\+/=\\?\\^`{}|~\\w])*)(?<=[0-9a-z])@))(?([)([(\\d{1,3}.){3}\\d{1,3}])|(([0-9a-z][-0-9a-z]*[0-9a-z]*.)+[a-z0-9][-a-z0-9]{0,22}[a-z0-9]))$")) {
                pfErrro.errorCode = (int)Constants.PlayFabError.EmailInvalid;
                pfErrro.errorMessage = ("Email ID is not valid");
                failureAction?.Invoke(pfErrro);
                return;
            }
                
            LoggerUtils.LogError(emailMobile+ "EmailMobile Value *****************");

            // Unlike the two validate ECS methods, this one does not wait for a token, so it
            // relies on an existing login.
            ExecuteFunctionRequest request = new ExecuteFunctionRequest() {
                Entity=new EntityKey() {
                    Id = PlayFabSettings.staticPlayer.EntityId,
                    Type = PlayFabSettings.staticPlayer.EntityType,
                },
                AuthenticationContext = new PlayFabAuthenticationContext() {
                    EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                },

                FunctionName = "GenerateOTPECS",
                FunctionParameter = new {EmailMobile = emailMobile, IsResend = isResendOtp ? "1" : "0", IsMobileOtp = isMobileOtp ? "1" : "0"} ,
                GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                
            };
            // A failure inside the server function and a non-200 code both reach failureAction,
            // with different details.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                if (result.Error == null) {
                    LoggerUtils.LogError(result.FunctionName);
                    FetchPlayerReadOnlyData(new List<string>(), error => {
                        
                    });
                    // The function result is parsed as JSON to read code, message and
                    // otp_next_allow_at.
                    JSONNode data = JSONNode.Parse(result.FunctionResult.ToString());
                    LoggerUtils.LogWarning("GenerateOTPECS json "+data, LogLevel.Normal);
                    LoggerUtils.LogWarning("GenerateOTPECS result "+result, LogLevel.Normal);
                    if (data["code"] == 200) {
                        // The number is cast to int, which drops any fraction; for example 45.7
                        // becomes 45.
                        double otpAllowAt = data["otp_next_allow_at"];
                        successAction?.Invoke((int)otpAllowAt);
                        LoggerUtils.LogError(" Case1 : "+ otpAllowAt.ToString());
                    }
                    else
                    {
                        // Starts from the generic error and replaces it below only when the server
                        // sent a usable message.
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        // When a non-blank message is present, the error code is replaced by the
                        // truncated otp_next_allow_at and the message by the server's text;
                        // otherwise the generic -1 error is sent.
                        if (data["message"] && !string.IsNullOrWhiteSpace(data["message"]))
                        {
                            double otpAllowAt = data["otp_next_allow_at"];
                            pfErrro.errorCode = (int)otpAllowAt;
                            pfErrro.errorMessage = data["message"];
                        }
                        failureAction?.Invoke(pfErrro);
                        LoggerUtils.LogError("Case3 Error ");

                    }
                }
                else {
                    pfErrro.errorCode = -1;
                    pfErrro.errorMessage = ("Something went wrong, please try again later!");
                    failureAction?.Invoke(pfErrro);
                    LoggerUtils.LogError("Case4 Error ");
                }
            }, error => {
                LoggerUtils.Log(error.ToString());
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
                LoggerUtils.Log("ERROR validate 1" + error.ErrorDetails + " // &&&&&&&&&&&&&&&&& //" + error.ErrorMessage);
            });
        }

        /// <summary>
        /// Checks an OTP through the external web API with the same mobile or email checks as
        /// GenerateOTPCredentails, plus a non-blank OTP check that fails with 99014.
        /// </summary>
        public void ValidateOTPCredentails(string emailMobile, string otpVal, bool isMobileOtp , Action successAction, Action<PlayFabControllerError> failureAction)
        {
            PlayFabControllerError pfErrro = default;
            if (string.IsNullOrWhiteSpace(emailMobile)) {
                if (isMobileOtp) {
                    pfErrro.errorCode = (int)Constants.PlayFabError.PhoneNumberInvalid;
                    pfErrro.errorMessage = ("Mobile Number cannot be empty");
                } else {
                    pfErrro.errorCode = (int)Constants.PlayFabError.EmailEmpty;
                    pfErrro.errorMessage = ("Email Id cannot be empty");
                }
                failureAction?.Invoke(pfErrro);
                return;
            }
            
            if (isMobileOtp && emailMobile.Length < 10) {
                pfErrro.errorCode = (int)Constants.PlayFabError.MobileNumberInvalid;
                pfErrro.errorMessage = ("Mobile Number must be 10 digits".Replace("XXXX", 10.ToString()));
                failureAction?.Invoke(pfErrro);
                return;
            }
            
            if (!isMobileOtp &&!Regex.IsMatch(emailMobile, "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&\'\\*\\+/=\\?\\^`{}|~\\w])*)(?<=[0-9a-z])@))(?([)([(\\d{1,3}.){3}\\d{1,3}])|(([0-9a-z][-0-9a-z]*[0-9a-z]*.)+[a-z0-9][-a-z0-9]{0,22}[a-z0-9]))$")) {
                pfErrro.errorCode = (int)Constants.PlayFabError.EmailInvalid;
                pfErrro.errorMessage = ("Email ID is not valid");
                failureAction?.Invoke(pfErrro);
                return;
            }

            // The OTP is checked only for being non-blank; its length and characters are left to
            // the server.
            if (string.IsNullOrWhiteSpace(otpVal)) {
                pfErrro.errorCode = 99014;
                pfErrro.errorMessage = ("OTP cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
            
            // isMobileOtp is used only for the local checks; the form sends only the value and the
            // OTP.
            List<KeyValuePojo> paramList = new List<KeyValuePojo>();
            paramList.Add(new KeyValuePojo("EmailMobile", emailMobile));
            paramList.Add(new KeyValuePojo("OtpVal", otpVal));

            // Same response handling as the other form posts: code 200 is success, anything else
            // reports the server's code and status.
            SingletonMonoBehaviour<WebApiManager>.Instance.GetNetWorkCall(NetworkCallType.POST_METHOD_USING_FORMDATA, "https://api.gameserver.example/api/validateOtp", paramList,
                (isSuccess, error, body) => {
                    if (!isSuccess) {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = error;
                        failureAction?.Invoke(pfErrro);
                    } else {
                        JSONNode data = JSON.Parse(body);
                        if (data["code"] == 200) {
                            successAction?.Invoke();
                        } else {
                            pfErrro.errorCode = data["code"];
                            pfErrro.errorMessage = data["status"];
                            failureAction?.Invoke(pfErrro);
                        }
                    }
                }, 20);
        }
        
        /// <summary>
        /// Checks an OTP through the ValidateOTPECS server function after the same local checks as
        /// ValidateOTPCredentails; only a code-200 reply counts as success.
        /// </summary>
        public void ValidateOTPECS(string emailMobile, string otpVal, bool isMobileOtp , Action successAction, Action<PlayFabControllerError> failureAction)
        {
            PlayFabControllerError pfErrro = default;
            LoggerUtils.LogError(PlayFabSettings.staticPlayer.EntityToken);
            
            if (string.IsNullOrWhiteSpace(emailMobile)) {
                if (isMobileOtp) {
                    pfErrro.errorCode = (int)Constants.PlayFabError.PhoneNumberInvalid;
                    pfErrro.errorMessage = ("Mobile Number cannot be empty");
                } else {
                    pfErrro.errorCode = (int)Constants.PlayFabError.EmailEmpty;
                    pfErrro.errorMessage = ("Email Id cannot be empty");
                }
                failureAction?.Invoke(pfErrro);
                return;
            }
            
            if (isMobileOtp && emailMobile.Length < 10) {
                pfErrro.errorCode = (int)Constants.PlayFabError.MobileNumberInvalid;
                pfErrro.errorMessage = ("Mobile Number must be 10 digits".Replace("XXXX", 10.ToString()));
                failureAction?.Invoke(pfErrro);
                return;
            }
            
            if (!isMobileOtp &&!Regex.IsMatch(emailMobile, "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&\'\\*\\+/=\\?\\^`{}|~\\w])*)(?<=[0-9a-z])@))(?([)([(\\d{1,3}.){3}\\d{1,3}])|(([0-9a-z][-0-9a-z]*[0-9a-z]*.)+[a-z0-9][-a-z0-9]{0,22}[a-z0-9]))$")) {
                pfErrro.errorCode = (int)Constants.PlayFabError.EmailInvalid;
                pfErrro.errorMessage = ("Email ID is not valid");
                failureAction?.Invoke(pfErrro);
                return;
            }

            if (string.IsNullOrWhiteSpace(otpVal)) {
                pfErrro.errorCode = 99014;
                pfErrro.errorMessage = ("OTP cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
            

            // Sends EmailMobile and OtpVal only; as in ValidateOTPCredentails, the mobile or email
            // flag is not sent.
            ExecuteFunctionRequest request = new ExecuteFunctionRequest() {
                Entity=new EntityKey() {
                    Id = PlayFabSettings.staticPlayer.EntityId,
                    Type = PlayFabSettings.staticPlayer.EntityType,
                },
                AuthenticationContext = new PlayFabAuthenticationContext() {
                    EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                },

                FunctionName = "ValidateOTPECS",
                FunctionParameter = new {EmailMobile = emailMobile, OtpVal = otpVal},
                GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                
            };
            // The read-only refresh below runs for any reply that has no server function error,
            // before the code is checked.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                if (result.Error == null) {
                    FetchPlayerReadOnlyData(new List<string>(), error => {
                        
                    });
                    JSONNode data = JSONNode.Parse(result.FunctionResult.ToString());
                    LoggerUtils.LogWarning(data);
                    LoggerUtils.LogWarning(result.ToString());
                    // Three outcomes: code 200 is success, a status of exactly "OTP invalid"
                    // passes the server's code and status on, and anything else becomes the
                    // generic -1 error.
                    if (data["code"] == 200) {
                        successAction?.Invoke();
                        LoggerUtils.LogError("Case1");
                    }else if (data["status"] == "OTP invalid")
                    {
                        // The status string has to match exactly, including case, for the server's
                        // own code to reach the caller.
                        pfErrro.errorCode = data["code"];
                        pfErrro.errorMessage = data["status"];
                        failureAction?.Invoke(pfErrro);
                    }
                    else
                    {
                        // Replies such as an expired OTP that don't match the exact status above
                        // get the generic message.
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                        LoggerUtils.LogError("Case3 Error ");

                    }
                }
                else {
                    pfErrro.errorCode = -1;
                    pfErrro.errorMessage = ("Something went wrong, please try again later!");
                    failureAction?.Invoke(pfErrro);
                    LoggerUtils.LogError("Case4 Error ");

                }
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
                LoggerUtils.Log("ERROR validate 1" + error.ErrorDetails + " // &&&&&&&&&&&&&&&&& //" + error.ErrorMessage);

            });
        }

        /// <summary>
        /// Stores the PlayFab id of a completed login and then calls Success. It acts only once per
        /// cleared cache.
        /// </summary>
        public void ConnectPlayfabToPhoton(string playFabId,Action Success,Action<PlayFabControllerError> failureAction) {
            // A second call after the cache is set returns without calling Success or
            // failureAction, so a caller in that state gets no callback.
            if (!string.IsNullOrEmpty(_playFabPlayerIdCache)) {
                return;
            }
            // The id is stored before Success runs, so code inside the callback can already read
            // the cache.
            _playFabPlayerIdCache = playFabId;
            LoggerUtils.Log("ConnectPlayfabToPhoton:: called");
            Success?.Invoke();
        }

        /// <summary>
        ///     Send Account RecoveryMail Template Id.
        /// </summary>
        public void SendEmailForAccountRecovery(string emailId, Action successAction, Action<PlayFabControllerError> failureAction) {
            // Sends PlayFab's account recovery mail for the title set in PlayFabSettings, after
            // the local email checks.
            PlayFabControllerError pfErrro = default;
        
            // Uses IsNullOrEmpty here, so an address made only of spaces goes on to the pattern
            // check and fails there.
            if (string.IsNullOrEmpty(emailId)) {
                pfErrro.errorCode = (int)Constants.PlayFabError.EmailEmpty;
                pfErrro.errorMessage = ("Email Id cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
        
            if (!Regex.IsMatch(emailId, "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&\'\\*\\+/=\\?\\^`{}|~\\w])*)(?<=[0-9a-z])@))(?([)([(\\d{1,3}.){3}\\d{1,3}])|(([0-9a-z][-0-9a-z]*[0-9a-z]*.)+[a-z0-9][-a-z0-9]{0,22}[a-z0-9]))$")) {
                pfErrro.errorCode = (int)Constants.PlayFabError.EmailInvalid;
                pfErrro.errorMessage = ("Email ID is not valid");
                failureAction?.Invoke(pfErrro);
                return;
            }
            // The title id comes from the SDK settings, so this call needs no prior login.
            PlayFabClientAPI.SendAccountRecoveryEmail(new SendAccountRecoveryEmailRequest() {
                TitleId= PlayFabSettings.TitleId,
                Email = emailId,
                EmailTemplateId = string.IsNullOrEmpty(AccountRecoveryEmailTemplateId) ? null : AccountRecoveryEmailTemplateId
            }, result => {
                successAction?.Invoke();
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }
        
        /// <summary>
        ///     Update players profile picture.
        /// </summary>
        public void UpdatePlayerProfilePic(string ImageUrl, Action successAction, Action<PlayFabControllerError> failureAction) {
            // Sets the player's avatar URL; only an empty or null URL is rejected locally, with
            // 99000.
            PlayFabControllerError pfErrro = default;
            if (string.IsNullOrEmpty(ImageUrl)) {
                pfErrro.errorCode = 99000;
                pfErrro.errorMessage = ("Image Url cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
            // The URL is stored as given; its format is not checked here.
            PlayFabClientAPI.UpdateAvatarUrl(new UpdateAvatarUrlRequest {
                ImageUrl = ImageUrl
            }, result => {
                successAction?.Invoke();
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        ///     Get the players name, level, xp and stats.
        /// </summary>
        public void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> successAction, Action<PlayFabError> failureAction) {
        
            // Direct pass-through: the caller's request and SDK callbacks go to PlayFab unchanged,
            // so failures come back as a raw PlayFabError rather than PlayFabControllerError.
            PlayFabClientAPI.GetPlayerCombinedInfo(request, successAction, failureAction);
        }

        /// <summary>
        ///     Set user data permissions.
        /// </summary>
        public void UpdatePlayerData(UserDataPermission permission, Dictionary<string, string> playerData, Action successAction, Action<PlayFabControllerError> failureAction) {
            // Writes every key of playerData with the one permission given, so keys needing
            // different permissions need separate calls.
            PlayFabClientAPI.UpdateUserData(
                new UpdateUserDataRequest() {
                    Data = playerData,
                    Permission = permission
                }, result => {
                    successAction?.Invoke();
                }, error => {
                    PlayFabControllerError pfErrro = default;
                    pfErrro.errorCode = (int)error.Error;
                    pfErrro.errorMessage = (error.ErrorMessage);
                    failureAction?.Invoke(pfErrro);
                });
        }

        /// <summary>
        /// Get Data Saved in Game Manager.
        /// </summary>
        public void FetchTitleData(List<string> keys, Action<GetTitleDataResult> successAction, Action<PlayFabControllerError> failureAction)
        {
            // Reads title-wide data for the given keys and gives the caller the whole SDK result.
            PlayFabControllerError pfErrro = default;
            PlayFabClientAPI.GetTitleData(
                new GetTitleDataRequest() {
                    Keys = keys},
                result => {
                    successAction?.Invoke(result);
                }, error => {
                    pfErrro.errorCode = (int)error.Error;
                    pfErrro.errorMessage = (error.ErrorMessage);
                    failureAction?.Invoke(pfErrro);
                });
        }

        /// <summary>
        ///     Fetch the users data.
        /// </summary>
        public void FetchPlayerData(string playFabId, List<string> keys, Action<GetUserDataResult> successAction, Action<PlayFabControllerError> failureAction) {
            // Reads user data for playFabId, limited to keys, and passes the whole SDK result to
            // the caller.
            PlayFabControllerError pfErrro = default;
            PlayFabClientAPI.GetUserData(new GetUserDataRequest() {
                    Keys = keys,
                    PlayFabId = playFabId
                }, result => {
                    successAction?.Invoke(result);
                }, error => {
                    pfErrro.errorCode = (int)error.Error;
                    pfErrro.errorMessage = (error.ErrorMessage);
                    failureAction?.Invoke(pfErrro);
                });
        }
    
        /// <summary>
        /// Refreshes the signed-in player's read-only balances straight into CurrentPlayerData.
        /// Only failures are reported; success gives no callback, which is why many methods here
        /// call it and move on without waiting.
        /// </summary>
        public void FetchPlayerReadOnlyData(List<string> keys, Action<PlayFabControllerError> failureAction)
        {
            PlayFabControllerError pfErrro = default;
            // Five balance keys are always requested, so an empty keys list, as every caller in
            // this class passes, still reads all five.
            List<string> defaultKey = new List<string> {
                "SilverVal",
                "GoldDepositVal",
                "GoldWinningVal",
                "GoldBonusVal",
                "NetWinning"
            };
            // Caller keys are appended after the defaults; a key repeated in keys is sent twice.
            defaultKey.AddRange(keys);
            PlayFabClientAPI.GetUserReadOnlyData(
                new GetUserDataRequest() {
                    Keys = defaultKey
                }, result => {
                    // The SDK result is turned into JSON and cleaned by GameController before
                    // being stored.
                    JSONNode PFinput = GameController.Instance.CleanPlayFabFromJson(result.ToJson());
                    // The completion callback is empty, so nothing here waits for the store to
                    // finish.
                    GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(PFinput.ToString(), () => {
     
                    });
                }, error => {
                    pfErrro.errorCode = (int)error.Error;
                    pfErrro.errorMessage = (error.ErrorMessage);
                    failureAction?.Invoke(pfErrro);
                });
        }

        /// <summary>
        /// Same read as the overload above, but the cleaned JSON is handed to onSuccess instead of
        /// being stored, so the caller decides what to do with it.
        /// </summary>
        public void FetchPlayerReadOnlyData(List<string> keys, Action<string> onSuccess, Action<PlayFabControllerError> failureAction)
        {
            PlayFabControllerError pfErrro = default;
            List<string> defaultKey = new List<string> {
                "SilverVal",
                "GoldDepositVal",
                "GoldWinningVal",
                "GoldBonusVal",
                "NetWinning"
                
            };
            // As in the other overload, the five defaults always come first, followed by the
            // caller's keys.
            defaultKey.AddRange(keys);
            PlayFabClientAPI.GetUserReadOnlyData(
                new GetUserDataRequest() {
                    Keys = defaultKey
                }, result => {
                    JSONNode PFinput = GameController.Instance.CleanPlayFabFromJson(result.ToJson());
                    // Gives the cleaned JSON as text, the form SetPlayerDetailsData also takes.
                    onSuccess?.Invoke(PFinput.ToString());
                }, error => {
                    pfErrro.errorCode = (int)error.Error;
                    pfErrro.errorMessage = (error.ErrorMessage);
                    failureAction?.Invoke(pfErrro);
                });
        }

        /// <summary>
        ///     Add amount to opponent.
        /// </summary>
        public void AddAmountToOpponentECS( double amount,string playerID,string matchToken,int isBotInGame, Action successAction,Action<PlayFabControllerError> failureAction, CashType cash) {
            LoggerUtils.LogWarning($"Amount Flow::AddAmount::ToOpponentECS:: {amount}::playerID::"+playerID+"::CashType::" + cash, LogLevel.Normal);
            PlayFabControllerError pfErrro = default;
            // Credits an opponent through the AddAmountToOpponentECS server function. cashType is
            // sent as the enum's int value and botInGame as given; nothing here checks the
            // amount's sign or the player id.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },

                    FunctionName = "AddAmountToOpponentECS",
                    FunctionParameter = new {
                        cashType=(int)cash,
                        addAmount = amount,
                        botInGame=isBotInGame,
                        playerID = playerID,
                        matchToken = matchToken
                            },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            // Success only means the server function ran without an error; unlike
            // AddAmountToUserECS, the local player data is not refreshed here.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                    if (result.Error == null) {
                        successAction?.Invoke();
                    } else {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                    }
                },
                error =>{
                    failureAction?.Invoke(pfErrro);
                });
        }
        /// <summary>
        ///     Add amount to user.
        /// </summary>
        public void AddAmountToUserECS( double amount,string matchToken, Action successAction,Action<PlayFabControllerError> failureAction, CashType cash) {
            LoggerUtils.LogWarning($"Amount Flow::AddAmount::ToUserECS:: {amount}::CashType::" + cash , LogLevel.Normal);
            PlayFabControllerError pfErrro = default;
            // Credits the signed-in player through the AddAmountToUserECS server function; the
            // reply is treated as the updated player data.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },

                    FunctionName = "AddAmountToUserECS",
                    FunctionParameter = new {
                        cashType=(int)cash,
                        addAmount = amount,
                        matchToken = matchToken
                    },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            // The full request, including the entity token, is written to the log before sending.
            LoggerUtils.Log(request.ToJson());
                PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                    if (result.Error == null) {
                        // The function result is cleaned and stored as player data, and
                        // successAction runs only after that store finishes.
                        GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(GameController.Instance.CleanPlayFabFromJson(result.FunctionResult.ToString()).ToString(), () => {
                            successAction?.Invoke();
                        });
                    }
                    else {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                    }
                },
                    error => {
                    failureAction?.Invoke(pfErrro);
                });
        }
        /// <summary>
        ///     Subtract amount from user.
        /// </summary>
        public void SubtractAmountFromUserECS(double amount,string matchToken, Action successAction,Action<PlayFabControllerError> failureAction,CashType cash) {
            LoggerUtils.LogWarning($"Amount Flow::SubtractAmount::FromUserECS:: {amount}::CashType::" + cash, LogLevel.Normal);
            PlayFabControllerError pfErrro = default;
            // Debits the signed-in player through the SubtractAmountFromUserECS server function.
            // The amount is sent under the name addAmount, and the shorthand member below sends
            // matchToken under its own name.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },

                    FunctionName = "SubtractAmountFromUserECS",
                    FunctionParameter = new {
                        cashType=(int)cash,
                        addAmount = amount,
                        matchToken
                    },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            // Same reply handling as AddAmountToUserECS: the result becomes the stored player data
            // before success is reported.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                if (result.Error == null) {
                    GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(GameController.Instance.CleanPlayFabFromJson(result.FunctionResult.ToString()).ToString(), () => {
                            successAction?.Invoke();
                    });
                }
                else {
                    pfErrro.errorCode = -1;
                    pfErrro.errorMessage = ("Something went wrong, please try again later!");
                    failureAction?.Invoke(pfErrro);
                }
            },
                error => {
                    failureAction?.Invoke(pfErrro);
                });
        }
        
        /// <summary>
        ///     Subtract amount from opponent.
        /// </summary>
        public void SubtractAmountFromOpponentECS(double amount,string playerID,string matchToken ,int botInGame, Action successAction, Action<PlayFabControllerError> failureAction, CashType cash) {
            LoggerUtils.LogWarning($"Amount Flow::SubtractAmount::FromOpponentECS:: {amount}::playerID::"+playerID+"::CashType::" + cash, LogLevel.Normal);
            PlayFabControllerError pfErrro = default;
            // Debits an opponent through the SubtractAmountFromOpponentECS server function; here
            // the amount is sent as subAmount.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },

                    FunctionName = "SubtractAmountFromOpponentECS",
                    FunctionParameter = new {
                        cashType=(int)cash,
                        subAmount = amount,
                        playerID = playerID,
                        botInGame = botInGame,
                        matchToken=matchToken
                    },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            // The full function reply is logged before result.Error is checked.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                    LoggerUtils.Log(result.ToJson());
                    if (result.Error == null) {
                        successAction?.Invoke();
                    }
                    else {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                    }
                },
                error => {
                    failureAction?.Invoke(pfErrro);
                });
        }

        /// <summary>
        ///     Add Winning Amount To Opponent.
        /// </summary>
        public void AddWinningAmountOpponentECS(double winAmount,double spendAmount,string playerID,string matchToken, int botInGame,Action successAction, Action<PlayFabControllerError> failureAction,CashType cash) {
            LoggerUtils.LogWarning($"Amount Flow::AddWinningAmount::FromOpponentECS:: {winAmount}::spendAmount::{spendAmount}::CashType::" + cash +"::playerID::"+playerID, LogLevel.Normal);
            PlayFabControllerError pfErrro = default;
            // Credits an opponent's winnings through the AddWinningAmountOpponentECS server
            // function, sending both the won and the spent amounts; the spent amount goes under
            // the name spentAmount.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },

                    FunctionName = "AddWinningAmountOpponentECS",
                    FunctionParameter = new {
                        cashType=(int)cash,
                        winAmount = winAmount,
                        spentAmount = spendAmount,
                        botInGame = botInGame,
                        playerID = playerID,
                        matchToken=matchToken
                            },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            // As with the other opponent calls, no local player data changes on success.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                    if (result.Error == null) {
                        successAction?.Invoke();
                    }
                    else {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                    }
                },
                error => {
                    failureAction?.Invoke(pfErrro);
                });
        }
        
        /// <summary>
        ///     Add Winning Amount To User.
        /// </summary>
        public void AddWinningAmountECS(double winAmount, double spendAmount,string matchToken, Action successAction,Action<PlayFabControllerError> failureAction, CashType cash) {
            LoggerUtils.LogWarning($"Amount Flow::AddWinningAmount::FromUserECS:: {winAmount}::spendAmount::{spendAmount}::CashType::" + cash, LogLevel.Normal);
            PlayFabControllerError pfErrro = default;
            // Credits the signed-in player's winnings through the AddWinningAmountECS server
            // function, with the won and spent amounts and the match token.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },

                    FunctionName = "AddWinningAmountECS",
                    FunctionParameter = new {
                        cashType=(int)cash,
                        winAmount = winAmount,
                        spentAmount = spendAmount,
                        matchToken = matchToken
                            },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                    if (result.Error == null) {
                        // The reply is stored as the new player data before successAction runs, so
                        // the caller sees the updated balances.
                        GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(GameController.Instance.CleanPlayFabFromJson(result.FunctionResult.ToString()).ToString(), () => {
                                successAction?.Invoke();
                        });
                    }
                    else {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                    }
                },
                error => {
                    failureAction?.Invoke(pfErrro);
                });
        }
        
        /// <summary>
        ///     Add spin wheel bonus to user.
        /// </summary>
        public void AddSpinWheelBonus(double bonusAmount, Action successAction,Action<PlayFabControllerError> failureAction) {
            PlayFabControllerError pfErrro = default;
            // Adds a spin-wheel bonus through the AddSpinamountECS server function; only
            // bonusAmount is sent, with no match token or cash type.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },

                    FunctionName = "AddSpinamountECS",
                    FunctionParameter = new {
                        bonusAmount = bonusAmount
                    },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            LoggerUtils.Log(request.ToJson());
                // Same pattern as the other wallet calls for the signed-in player: the cleaned
                // function result is stored before success is reported.
                PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                    if (result.Error == null) {
                        GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(GameController.Instance.CleanPlayFabFromJson(result.FunctionResult.ToString()).ToString(), () => {
                                successAction?.Invoke();
                        });
                        
                    }
                    else {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                    }
                },
                    error => {
                    failureAction?.Invoke(pfErrro);
                });
        }

        /// <summary>
        /// Records which players are in a match through the MatchPlayersECS server function;
        /// success needs a code-200 reply.
        /// </summary>
        public void SetMatchPlayer(string MatchToken, string[] PlayersInMatch, Action successAction, Action<PlayFabControllerError> failureAction) {

            PlayFabControllerError pfErrro = default;
            // Preset so both local checks below report -1 without setting it again.
            pfErrro.errorCode = -1;

            if (string.IsNullOrEmpty(MatchToken))
            {
                pfErrro.errorMessage = ("Match token cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }

            // A null array and an empty array are both refused before any request is made.
            if (PlayersInMatch == null || PlayersInMatch.Length == 0)
            {
                pfErrro.errorMessage = ("Players in match cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }


            // timeStamp is the local clock as 17 digits, year through milliseconds, so it follows
            // the device's time zone and clock.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },
                    FunctionName = "MatchPlayersECS",
                    FunctionParameter = new { matchToken = MatchToken, PlayersInMatch = PlayersInMatch, timeStamp=DateTime.Now.ToString("yyyyMMddHHmmssfff") },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                if (result.Error == null) {
                    // The parse sits in a try so a malformed reply turns into the generic error
                    // instead of an exception thrown from the SDK callback.
                    try
                    {
                        LoggerUtils.Log(result.FunctionResult.ToString());
                        JSONNode data = JSONNode.Parse(result.FunctionResult.ToString());
                        if (data["code"] == 200) {
                            successAction?.Invoke();
                        } else {
                            // A non-200 reply passes the server's code and message to the caller.
                            pfErrro.errorCode = data["code"];
                            pfErrro.errorMessage = data["message"];
                            failureAction?.Invoke(pfErrro);
                        }
                    }
                    catch(Exception e)
                    {
                        // The exception is only logged; the caller gets the generic -1 error.
                        LoggerUtils.Log(e.ToString());
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                    }
                }
                else {
                    pfErrro.errorCode = -1;
                    pfErrro.errorMessage = ("Something went wrong, please try again later!");
                    failureAction?.Invoke(pfErrro);
                }
            }, error => {
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        /// Creates a match through the MatchCreateECS server function and gives the caller the new
        /// match token and a flag read from the reply. This overload sends subMatchType; bootAmount
        /// and poolPoint are accepted but not sent.
        /// </summary>
        public void GetMatchToken(GameMode MatchType, int subMatchType,int bootAmount, CashType cashType,int poolPoint,Action<string, bool> successAction, Action<PlayFabControllerError> failureAction, bool isBot = false) {

            PlayFabControllerError pfErrro = default;
            // Preset to -1 for the local GameMode check and the generic failures below.
            pfErrro.errorCode = -1;

            // GameMode.NONE is the only value refused locally; every other mode is sent by its
            // enum name.
            if (MatchType == GameMode.NONE)
            {
                pfErrro.errorMessage = ("Match Type cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }


            // betType is the GameMode name and matchType the number as text; isBot becomes 1 or 0.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },
                    FunctionName = "MatchCreateECS",
                    FunctionParameter = new { betType = MatchType.ToString(), matchType = subMatchType.ToString(), CashType=(int)cashType,timeStamp=DateTime.Now.ToString("yyyyMMddHHmmssfff"),isBot=isBot?1:0 },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                if (result.Error == null) {
                    LoggerUtils.Log("TOKEN___" + result.FunctionResult.ToString());
                    try
                    {
                        LoggerUtils.Log(result.FunctionResult.ToString());
                        JSONNode data = JSONNode.Parse(result.FunctionResult.ToString());
                        if (data["code"] == 200) {
                            // The flag is true only when success.makeWin equals 1; any other
                            // value, or a missing field, gives false.
                            successAction?.Invoke(data["success"]["token"], data["success"]["makeWin"] == 1);
                        } else {
                            // Server codes other than 200 reach the caller with the server's
                            // message.
                            pfErrro.errorCode = data["code"];
                            pfErrro.errorMessage = data["message"];
                            failureAction?.Invoke(pfErrro);
                        }
                    }
                    catch(Exception e)
                    {
                        LoggerUtils.Log(e.ToString());
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                    }
                }
                else {
                    pfErrro.errorCode = -1;
                    pfErrro.errorMessage = ("Something went wrong, please try again later!");
                    LoggerUtils.Log("___" + pfErrro.errorMessage);
                    failureAction?.Invoke(pfErrro);
                }
            }, error => {
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        /// Appends a log entry for a match through the MatchLogsECS server function, after refusing
        /// an empty token, action or details.
        /// </summary>
        public void SetMatchLogs(string MatchToken, string Action,string ActionDetails, int round, Action successAction, Action<PlayFabControllerError> failureAction) {

            PlayFabControllerError pfErrro = default;
            // Set once so that all three local checks and the server function failure below report
            // -1.
            pfErrro.errorCode = -1;

            if (string.IsNullOrEmpty(MatchToken))
            {
                pfErrro.errorMessage = ("Match token cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }

            if (string.IsNullOrEmpty(Action))
            {
                pfErrro.errorMessage = ("Action cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }

            if (string.IsNullOrEmpty(ActionDetails))
            {
                pfErrro.errorMessage = ("ActionDetails cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }


            // Sends the round number and a 17-digit local timestamp with each entry.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },
                    FunctionName = "MatchLogsECS",
                    FunctionParameter = new { matchToken = MatchToken, Action= Action, ActionDetails= ActionDetails, round=round, timeStamp=DateTime.Now.ToString("yyyyMMddHHmmssfff") },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                    // Exits early on a server function failure; errorCode keeps the -1 preset
                    // here.
                    if (result.Error != null) {
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                        return;
                    }
                    // This parse has no try, so a malformed reply throws inside the SDK callback
                    // and neither callback runs.
                    JSONNode data = JSONNode.Parse(result.FunctionResult.ToString());
                    if (data["code"] == 200) {
                        successAction?.Invoke();
                    } else {
                        pfErrro.errorCode = data["code"];
                        pfErrro.errorMessage = data["message"];
                        failureAction?.Invoke(pfErrro);
                    }
                }, error => {
                    failureAction?.Invoke(pfErrro);
                });
        }
        
        /// <summary>
        ///     Update PlayerStatic using ECS.
        /// </summary>
        public void UpdateStaticsECS(double winAmount, double spentAmount, int botInGame,Action successAction, Action<PlayFabControllerError> failureAction,CashType cash) {
            
            PlayFabControllerError pfErrro = default;
            // Updates play statistics through the UpdateStaticsECS server function and then
            // reloads the player's combined info into CurrentPlayerData.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },

                    FunctionName = "UpdateStaticsECS",
                    FunctionParameter = new { cashType=(int)cash,botInGame = botInGame,WinAmount=winAmount,SpentAmount=spentAmount },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            // Logs "Statics updated" for every reply, before result.Error is checked.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result =>
            {
                LoggerUtils.Log("Statics updated");
                if (result.Error == null)
                {
                    // Asks for title data, user data, read-only data and the PlayerXP statistic in
                    // one call so all of them can be merged into one player data update.
                    GetPlayerCombinedInfo(new GetPlayerCombinedInfoRequest()
                    {
                        InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
                        {
                            GetTitleData = true,
                            GetUserData = true,
                            GetUserReadOnlyData = true,
                            GetPlayerStatistics = true,
                            PlayerStatisticNames = new List<string>
                            {
                                "PlayerXP"
                            }
                        }
                    },
                    (infoResult) => {
                        // The info payload is turned into JSON and parsed again so the pieces
                        // below can be copied out of it.
                        JSONNode PFinput = JSONNode.Parse(infoResult.InfoResultPayload.ToJson());
                    LoggerUtils.Log("GetPlayerCombinedInfo::" + PFinput.ToString(), LogLevel.Verbose);
                    // Builds an object of the form {"Data": {...}} whose inner object starts from
                    // the player's UserData.
                    JSONNode Finaldata = new JSONObject();
                    Finaldata.Add("Data", PFinput["UserData"]);
                    JSONNode readonlyData = PFinput["UserReadOnlyData"];
                    // Four of the five balance keys that FetchPlayerReadOnlyData requests are
                    // copied from the read-only data; NetWinning is not copied here.
                    Finaldata["Data"].Add("SilverVal", readonlyData["SilverVal"]);
                    Finaldata["Data"].Add("GoldDepositVal", readonlyData["GoldDepositVal"]);
                    Finaldata["Data"].Add("GoldWinningVal", readonlyData["GoldWinningVal"]);
                    Finaldata["Data"].Add("GoldBonusVal", readonlyData["GoldBonusVal"]);
                    JSONNode stats = PFinput["PlayerStatistics"];
                    // Takes the first statistic in the list, which with only PlayerXP requested is
                    // the PlayerXP entry.
                    Finaldata["Data"].Add("PlayerXP", stats[0]);
                        // Cleaned by GameController into the form SetPlayerDetailsData takes.
                        JSONNode data = GameController.Instance.CleanPlayFabFromJson(Finaldata.ToString());

                        //Handle the Maintainance record Status Here
                        if (data.HasKey("IsServerUnderMaintenance")) {
                            // A maintenance value found in the data is sent to SetServerStatus and
                            // removed, so it is not stored as a normal player field.
                            string maintainanceVal = data["IsServerUnderMaintenance"];
                            GameController.Instance.CurrentPlayerData.SetServerStatus(maintainanceVal);
                            data.Remove("IsServerUnderMaintenance");
                        }
                        // successAction runs only after the merged data has been stored.
                        GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(data.ToString(), () => {
                            successAction?.Invoke();
                        });
                    }, error => {
                        // A failed combined-info read still counts as success, since the
                        // statistics update on the server already went through.
                        successAction?.Invoke();
                    });
                }
                else {
                    pfErrro.errorCode = -1;
                    pfErrro.errorMessage = ("Something went wrong, please try again later!");
                    failureAction?.Invoke(pfErrro);
                }
                },
                error => {
                    failureAction?.Invoke(pfErrro);
                });
        }
                
        /// <summary>
        ///     Update RewardVideo PlayerStatic using ECS.
        /// </summary>
        public void UpdateRewardStaticsECS(Action successAction, Action<PlayFabControllerError> failureAction) {
            
            PlayFabControllerError pfErrro = default;
            // Records a watched reward video through the UpdateRewardStaticsECS server function,
            // then stores the reply and the current RewardedVideoCount statistic.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },

                    FunctionName = "UpdateRewardStaticsECS",
                    FunctionParameter = new {},
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            // The callback is async so it can wait without blocking; the caller is told of failure
            // only for server function errors and SDK errors.
            PlayFabCloudScriptAPI.ExecuteFunction(request, async (result) =>
            {
                if (result.Error != null) {
                    pfErrro.errorCode = -1;
                    pfErrro.errorMessage = ("Something went wrong, please try again later!");
                    failureAction?.Invoke(pfErrro);
                    return;
                }
                // Waits one second before storing the reply and reading the statistic.
                await Task.Delay(1000);
                // The function result is cleaned and stored at once, with an empty completion
                // callback.
                JSONNode data = GameController.Instance.CleanPlayFabFromJson(result.FunctionResult.ToString());
                
                // Success is told once, after the statistics below.
                GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(data.ToString(), () => { });
                // Reads only RewardedVideoCount, so the first and only entry in the result is that
                // statistic.
                PlayFabClientAPI.GetPlayerStatistics(new GetPlayerStatisticsRequest() {
                    StatisticNames = new List<string>
                    {
                        "RewardedVideoCount"
                    }
                }, statisticsResult => {
                    LoggerUtils.Log(statisticsResult.ToJson());
                    // A fresh object whose Data child is filled with the count and then stored on
                    // its own.
                    JSONNode Finaldata = new JSONObject();
                    
                    Finaldata["Data"].Add("RewardedVideoCount", statisticsResult.Statistics[0].Value);
                    // Only the Data child is stored, not the outer object.
                    GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(Finaldata["Data"].ToString(), () => {
                        successAction?.Invoke();
                    });
                }, error => {
                    LoggerUtils.LogError(error.GenerateErrorReport());
                    // A failed statistics read is logged but still reported as success, since the
                    // server function itself succeeded.
                    successAction?.Invoke();
                });
                },
                error => {
                    pfErrro.errorCode = (int)error.Error;
                    pfErrro.errorMessage = (error.ErrorMessage);
                    failureAction?.Invoke(pfErrro);
                });
        }
        
        /// <summary>
        /// Reads a global leaderboard from the top, position 0, with display names and avatars; the
        /// callbacks go straight to the SDK, so failures come back as a raw PlayFabError.
        /// </summary>
        public void GetLeaderboardData(string statisticName, int maxResultsCount, Action<GetLeaderboardResult> successAction, Action<PlayFabError> failureAction)
        {
    
            // Only display name and avatar are asked for, which keeps each leaderboard entry
            // small.
            PlayerProfileViewConstraints playerProfileViewConstraints = new PlayerProfileViewConstraints();
            playerProfileViewConstraints.ShowDisplayName = true;
            playerProfileViewConstraints.ShowAvatarUrl = true;
            
            PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest() {
                StartPosition = 0,
                StatisticName = statisticName,
                MaxResultsCount = maxResultsCount,
                ProfileConstraints = playerProfileViewConstraints
            }, successAction, failureAction);
        }
    
        /// <summary>
        /// Reads the leaderboard limited to the player's friends, with Facebook friends included,
        /// starting at position 0.
        /// </summary>
        public void GetFriendLeaderboardData(string statisticName, int maxResultsCount, Action<List<PlayerLeaderboardEntry>> successAction, Action<PlayFabControllerError> failureAction,bool showLocations = false)
        {
            PlayFabControllerError pfErrro = default;
            
            // The profile asks for last login and statistics as well; locations only when
            // showLocations is true.
            PlayFabClientAPI.GetFriendLeaderboard(new GetFriendLeaderboardRequest() {
                IncludeFacebookFriends = true,
                MaxResultsCount = maxResultsCount,
                StartPosition = 0,
                StatisticName = statisticName,
                ProfileConstraints = new PlayerProfileViewConstraints
                {
                    ShowDisplayName = true,
                    ShowAvatarUrl = true,
                    ShowLastLogin = true,
                    ShowStatistics = true,
                    ShowLocations = showLocations
                }
            }, result => {
                // Only the entry list reaches the caller, not the rest of the SDK result.
                successAction?.Invoke(result.Leaderboard);
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        /// Submits a referral code through the ValidateReferralCodeECS server function and, when it
        /// is accepted, reloads the player's ReferralCount before reporting success.
        /// </summary>
        public void ValidateReferralCode(string referralCode,Action successAction, Action<PlayFabControllerError> failureAction) {
            PlayFabControllerError pfErrro = default;

            // Only an empty or null code is refused here, with 99009; length is not checked,
            // unlike in RegisterWithCredentails.
            if (string.IsNullOrEmpty(referralCode)) {
                pfErrro.errorCode = 99009;
                pfErrro.errorMessage = ("Referral Code cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }
            
            // The code is sent as given, with no trimming or case change.
            ExecuteFunctionRequest request = new ExecuteFunctionRequest() {
                Entity=new EntityKey(){
                    Id = PlayFabSettings.staticPlayer.EntityId,
                    Type = PlayFabSettings.staticPlayer.EntityType,
                },
                AuthenticationContext = new PlayFabAuthenticationContext() {
                    EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                },
                
                FunctionName = "ValidateReferralCodeECS",
                FunctionParameter = new{referralCode = referralCode},
                GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
            };
            
            // The whole reply is logged before result.Error is checked.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => { 
                LoggerUtils.Log($"ValidateReferralCode result::{result.ToJson()}");
                if (result.Error == null) {
                    JSONNode data = JSONNode.Parse(result.FunctionResult.ToString());
                    // Only a code-200 reply starts the two refreshes below; any other code is
                    // passed back with the server's message.
                    if (data["code"] == 200) {
                        // The balance refresh is started without waiting, so the ReferralCount
                        // read below runs next to it.
                        FetchPlayerReadOnlyData(new List<string>(), error => {
                        
                        });
                        // The PlayFab id comes from the stored player data, so that data has to be
                        // loaded before this call.
                        string playFabID = GameController.Instance.CurrentPlayerData.GetPlayfabID();
                        List<string> defaultKey = new List<string> {
                            "ReferralCount"
                        };
                        // Reads ReferralCount for that id, stores the cleaned result, and only
                        // then reports success.
                        FetchPlayerData(playFabID,  defaultKey, userDataResult => {
                            JSONNode PFinput = GameController.Instance.CleanPlayFabFromJson(userDataResult.ToJson());
                            GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(PFinput.ToString(), () => {
                                successAction?.Invoke();
                            });
                        }, error => {
                            pfErrro.errorCode = -1;
                            pfErrro.errorMessage = ("Something went wrong, please try again later!");
                            failureAction?.Invoke(pfErrro);
                        });
                    }
                    else {
                        pfErrro.errorCode = data["code"];
                        pfErrro.errorMessage = data["message"];
                        failureAction?.Invoke(pfErrro);
                    }
                }
                else {
                    pfErrro.errorCode = -1;
                    pfErrro.errorMessage = ("Something went wrong, please try again later!");
                    failureAction?.Invoke(pfErrro);
                }
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        /// Sends a friend request through the SendFriendRequest server function as fire-and-forget:
        /// there are no callbacks, and both outcomes are only logged.
        /// </summary>
        public void SendFriendRequestECS(string playFabId) {
            if (string.IsNullOrEmpty(playFabId)) {
                return;
            }
            
            // The other player's PlayFab id goes in as playerPlayfabId.
            ExecuteFunctionRequest request = new ExecuteFunctionRequest() {
                Entity=new EntityKey(){
                    Id = PlayFabSettings.staticPlayer.EntityId,
                    Type = PlayFabSettings.staticPlayer.EntityType,
                },
                AuthenticationContext = new PlayFabAuthenticationContext() {
                    EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                },
                
                FunctionName = "SendFriendRequest",
                FunctionParameter = new{playerPlayfabId = playFabId},
                GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
            };
            
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => { 
                LoggerUtils.Log($"SendFriendRequestECS:result:{result.ToJson()}");
            }, error => {
                LoggerUtils.Log($"SendFriendRequestECS:error:{error}");
            });
        }
        
        /// <summary>
        /// Runs the InitPlayerData server function for the signed-in player. onSuccess fires for
        /// any completed call, even one whose result carries a server function error; onFailed gets
        /// the raw PlayFabError.
        /// </summary>
        public void InitPlayerData(Action onSuccess, Action<PlayFabError> onFailed) {
            
            ExecuteFunctionRequest request = new ExecuteFunctionRequest() {
                Entity=new EntityKey(){
                    Id = PlayFabSettings.staticPlayer.EntityId,
                    Type = PlayFabSettings.staticPlayer.EntityType,
                },
                AuthenticationContext = new PlayFabAuthenticationContext() {
                    EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                },
                
                FunctionName = "InitPlayerData",
                FunctionParameter = new{},
                GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
            };
            
            // The log line is written after onSuccess returns.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => { 
                onSuccess?.Invoke();
                LoggerUtils.Log($"Initialised Player Data :result:{result.ToJson()}");
            }, error => {
                onFailed?.Invoke(error);
                LoggerUtils.Log($"SendFriendRequestECS:error:{error}");
            });
        }
        
        /// <summary>
        /// Accepts or denies a friend request from playFabId; isAccepted picks which server
        /// function runs. Like SendFriendRequestECS it gives no callbacks and only logs.
        /// </summary>
        public void ResponseOnFriendRequestECS(string playFabId, bool isAccepted) {
            
            if (string.IsNullOrEmpty(playFabId)) {
                return;
            }
            
            // Both server functions take the same parameter, so only the function name differs
            // between accept and deny.
            ExecuteFunctionRequest request = new ExecuteFunctionRequest() {
                Entity=new EntityKey(){
                    Id = PlayFabSettings.staticPlayer.EntityId,
                    Type = PlayFabSettings.staticPlayer.EntityType,
                },
                AuthenticationContext = new PlayFabAuthenticationContext() {
                    EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                },
                
                FunctionName = isAccepted ? "AcceptFriendRequest" : "DenyFriendRequest",
                FunctionParameter = new{playerPlayfabId = playFabId},
                GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
            };
            
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                LoggerUtils.Log($"ResponseOnFriendRequestECS:result:{result.ToJson()}");
            }, error => {
                LoggerUtils.Log($"ResponseOnFriendRequestECS:error:{error}");
            });
        }

        /// <summary>
        /// Reads the signed-in player's friends, with Facebook friends when includeFBFriends is
        /// set, and gives the caller the list.
        /// </summary>
        public void GetFriendsList(bool includeFBFriends, Action<List<FriendInfo>> successAction, Action<PlayFabControllerError> failureAction,bool showLocations = false) {
            PlayFabControllerError pfErrro = default;
            // Asks for display name, last login, statistics and avatar for each friend, and
            // locations only when showLocations is true.
            PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest() {
                IncludeFacebookFriends = includeFBFriends,
                ProfileConstraints = new PlayerProfileViewConstraints
                {
                    ShowDisplayName = true,
                    ShowLastLogin = true,
                    ShowStatistics = true,
                    ShowAvatarUrl = true,
                    ShowLocations = showLocations
                }
            }, result => {
                LoggerUtils.Log(result.ToJson());
                successAction?.Invoke(result.Friends);
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }
        
        /// <summary>
        /// Adds a friend, with idType choosing which field of the request carries the given text.
        /// </summary>
        public void AddPlayerToFriendsList(string playerPlayFabId, Action<bool> successAction, Action<PlayFabControllerError> failureAction, PFFriendIdType idType = PFFriendIdType.PlayFabId) {
            PlayFabControllerError pfErrro = default;

            // Starts empty so exactly one identifier field is set by the switch below.
            AddFriendRequest addFriendRequest = new AddFriendRequest();
            // An idType value not listed here leaves every field empty, and PlayFab then refuses
            // the request.
            switch (idType) {
                case PFFriendIdType.PlayFabId: 
                    addFriendRequest.FriendPlayFabId = playerPlayFabId;
                    break;
                case PFFriendIdType.Username: 
                    addFriendRequest.FriendUsername = playerPlayFabId;
                    break;
                case PFFriendIdType.Email: 
                    addFriendRequest.FriendEmail = playerPlayFabId;
                    break;
                case PFFriendIdType.DisplayName: 
                    addFriendRequest.FriendTitleDisplayName = playerPlayFabId;
                    break;
            }
            
            PlayFabClientAPI.AddFriend(addFriendRequest, result => {
                // Created tells the caller whether a new friend link was made by this call.
                successAction?.Invoke(result.Created);
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }
        
        /// <summary>
        /// Removes a friend by PlayFab id only, with no other id types.
        /// </summary>
        public void RemovePlayerFromFriendsList(string playerPlayFabId, Action successAction, Action<PlayFabControllerError> failureAction) {
            PlayFabControllerError pfErrro = default;
            
            PlayFabClientAPI.RemoveFriend(new RemoveFriendRequest() {
                FriendPlayFabId = playerPlayFabId,
            }, result => {
                successAction?.Invoke();
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        /// Claims the daily bonus through the PlayersDailyClaimECS server function; isMultipled is
        /// sent as IsMultiplied.
        /// </summary>
        public void ValidateDailyBonusRewardsECS(bool isMultipled, Action successAction, Action<PlayFabControllerError> failureAction) {
            PlayFabControllerError pfErrro = default;
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },
                    FunctionName = "PlayersDailyClaimECS",
                    FunctionParameter = new { 
                            IsMultiplied = isMultipled
                        },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            // Every completed call is treated as success; result.Error is not checked here.
            PlayFabCloudScriptAPI.ExecuteFunction(request, async (result) => {
                    // Waits one second before reading balances again.
                    await Task.Delay(1000);
                    // Starts the balance refresh without waiting for it, so successAction may run
                    // before CurrentPlayerData shows the new balance.
                    FetchPlayerReadOnlyData(new List<string>(), error => { });
                    successAction?.Invoke();
                }, error => {
                    pfErrro.errorCode = (int)error.Error;
                    pfErrro.errorMessage = (error.ErrorMessage);
                    failureAction?.Invoke(pfErrro);
                });
        }

        /// <summary>
        /// Uploads KYC entries through the UploadKYCDetailsECS server function. The array needs at
        /// least two entries, because entries 0 and 1 are read directly.
        /// </summary>
        public void UploadKYCDetails(KYCDetailsModel[] kycDetails, Action successAction, Action<PlayFabControllerError> failureAction) {
            PlayFabControllerError pfErrro = default;
                        
            // && binds tighter than ||, so the check fails when entry 0 is an AADHAAR_CARD with no
            // number or entry 1 is a VOTER_ID with no number; an empty number on another card type
            // passes.
            if (string.IsNullOrEmpty(kycDetails[0].CardNumber) && kycDetails[0].CardType == KYCProofType.AADHAAR_CARD || 
                string.IsNullOrEmpty(kycDetails[1].CardNumber) && kycDetails[1].CardType == KYCProofType.VOTER_ID) {
                pfErrro.errorCode = 99000;
                pfErrro.errorMessage = ("ID card No cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }

            // Every entry not already APPROVED is set to PENDING_FOR_APPROVAL; the caller's array
            // objects are changed in place.
            foreach (KYCDetailsModel d in kycDetails) {
                if (d.CardStatus != KYCStatusState.APPROVED) {
                    d.CardStatus = KYCStatusState.PENDING_FOR_APPROVAL;
                }
            }
            
            // JsonUtility needs a wrapper object to serialise an array, so the entries go into a
            // collection first.
            KYCDetailsModelCollection data = new KYCDetailsModelCollection();
            data.Data = kycDetails;
            
            // The entries are sent as a single JSON string field named Data.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },
                    FunctionName = "UploadKYCDetailsECS",
                    FunctionParameter = new { 
                        Data = JsonUtility.ToJson(data)
                    },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
                LoggerUtils.Log($"request::{request.ToJson()}");
                // Both the request and the reply are logged.
                PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                    LoggerUtils.Log(result.ToJson());
                    if (result.Error == null) {
                        successAction?.Invoke();
                    }
                    else {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                    }
                }, error => {
                    pfErrro.errorCode = (int)error.Error;
                    pfErrro.errorMessage = (error.ErrorMessage);
                    failureAction?.Invoke(pfErrro);
                });
        }
        
        /// <summary>
        /// Uploads the full list of bank entries and, optionally, one new entry through the
        /// UploadBankDetailsECS server function. On success the caller gets back the same array it
        /// passed in.
        /// </summary>
        public void UploadAccountDetails(BankDetailsModel[] accountDetails, BankDetailsModel newBankData,bool validIfscCode, Action<BankDetailsModel[]> successAction, Action<PlayFabControllerError> failureAction) {
            PlayFabControllerError pfErrro = default;

            // Wrapped for JsonUtility the same way as the KYC upload.
            BankDetailsModelCollection data = new BankDetailsModelCollection();
            data.Data = accountDetails;

            // Filled only when a new entry is given; otherwise it stays unused.
            BankDetailsModelCollection newBankCollectionData = new BankDetailsModelCollection();
            if (newBankData != null) {
                newBankCollectionData.Data = new BankDetailsModel[] {
                    newBankData
                };
            }
            
            
            // NewBankData is null when there is no new entry, and otherwise a JSON string holding
            // a one-element collection.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },
                    FunctionName = "UploadBankDetailsECS",
                    FunctionParameter = new {
                        Data = JsonUtility.ToJson(data),
                        NewBankData = newBankData==null?null:JsonUtility.ToJson(newBankCollectionData),
                    },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            LoggerUtils.Log($"request::{request.ToJson()}");
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                LoggerUtils.Log(result.ToJson());
                if (result.Error == null) {
                    // The array given back is the caller's own, not data read from the reply.
                    successAction?.Invoke(accountDetails);
                }
                else {
                    pfErrro.errorCode = -1;
                    pfErrro.errorMessage = ("Something went wrong, please try again later!");
                    failureAction?.Invoke(pfErrro);
                }
            }, error => {
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        /// Shorter match-creation overload: it sends the fixed matchType "none" and gives the
        /// caller only the token, with no makeWin flag.
        /// </summary>
        public void GetMatchToken(GameMode MatchType, CashType cashType , Action<string> successAction, Action<PlayFabControllerError> failureAction, bool isBot = false) {

            PlayFabControllerError pfErrro = default;
            // Preset to -1 for the local check and the generic failures.
            pfErrro.errorCode = -1;

            if (MatchType == GameMode.NONE)
            {
                pfErrro.errorMessage = ("Match Type cannot be empty");
                failureAction?.Invoke(pfErrro);
                return;
            }


            // Same parameters as the other overload except matchType, with the same 17-digit local
            // timestamp and 1/0 isBot.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },
                    FunctionName = "MatchCreateECS",
                    FunctionParameter = new { betType = MatchType.ToString(), matchType = "none", CashType=(int)cashType,timeStamp=DateTime.Now.ToString("yyyyMMddHHmmssfff"),isBot=isBot?1:0 },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                    if (result.Error == null) {
                        
                        LoggerUtils.Log("TOKEN___" + result.FunctionResult.ToString());
                        try
                        {
                            LoggerUtils.Log(result.FunctionResult.ToString());
                            JSONNode data = JSONNode.Parse(result.FunctionResult.ToString());
                            if (data["code"] == 200) {
                                // Only success.token is read from the reply.
                                successAction?.Invoke(data["success"]["token"]);
                            } else {
                                pfErrro.errorCode = data["code"];
                                pfErrro.errorMessage = data["message"];
                                failureAction?.Invoke(pfErrro);
                            }
                        }
                        catch(Exception e)
                        {
                            LoggerUtils.Log(e.ToString());
                            pfErrro.errorCode = -1;
                            pfErrro.errorMessage = ("Something went wrong, please try again later!");
                            failureAction?.Invoke(pfErrro);
                        }
                    }
                    else {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        LoggerUtils.Log("___" + pfErrro.errorMessage);
                        failureAction?.Invoke(pfErrro);
                    }
                }, error => {
                    failureAction?.Invoke(pfErrro);
                });
        }

        /// <summary>
        /// Reads the server's current time so timing can rely on the server clock instead of the
        /// device clock.
        /// </summary>
        public void GetCurrentTime(Action<DateTime> successAction, Action<PlayFabError> failureAction) {
            PlayFabClientAPI.GetTime(new GetTimeRequest(), result => {
                successAction?.Invoke(result.Time);
            }, failureAction);
        }

        /// <summary>
        /// Checks the signed-in player's device through the ValidaPlayerOnLoginECS server function
        /// after first reading the current IP from the web API. Being async void, it returns to the
        /// caller at its first await, and results arrive only through the callbacks.
        /// </summary>
        public async void ValidateAccountDetails(Action<bool, bool> successAction, Action<PlayFabControllerError> failureAction) {
            PlayFabControllerError pfErrro = default;
            LoggerUtils.Log("ERROR validate 1.1");
            var url = "https://api.gameserver.example/currentIp";
            LoggerUtils.Log("ERROR validate 1.1 : "+url);
            // Stays null until a successful response fills it; a failed request leaves it null.
            string resultBody = null;
            // A GET with no parameters; only a successful body is kept.
            SingletonMonoBehaviour<WebApiManager>.Instance.GetNetWorkCall(NetworkCallType.GET_METHOD, url, new List<KeyValuePojo>(),
                (isSuccess, error, body) => {
                    if (isSuccess) {
                        resultBody = body;
                    }
                }, 20);
            // Polls once a second for the body and gives up when count reaches 6, about six
            // seconds.
            int count = 0;
            // If the request fails or is slow the loop ends by the count, and the code goes on
            // with a null body.
            while (resultBody == null) {
                await Task.Delay(1000);
                count++;
                if (count > 5) {
                    break;
                }
            }
            LoggerUtils.Log("ERROR validate 1.1 : "+resultBody);
            string ip_address = "";
            // A missing body is parsed as an empty object, whose code is not 200, so the IP stays
            // empty.
            JSONNode ipData = JSONNode.Parse(resultBody ?? "{}");
            // Only a code-200 reply gives an IP; the success node's JSON text is used as it
            // stands.
            if (ipData["code"] == 200) {
                ip_address = ipData["success"].ToString();
            }

            LoggerUtils.Log("ERROR validate 0");
            LoggerUtils.Log("DeviceName : " + SystemInfo.deviceModel +
                            " DeviceId : " + SingletonMonoBehaviour<UserDeviceInfo>.Instance.DeviceUniqueIdentifier +
                            " IP " + ip_address + " Location " +
                            SingletonMonoBehaviour<UserDeviceInfo>.Instance.DeviceLocationJson +
                            " VersionNo : " + Application.version);

            // Sends the device model, device id, IP as AreaCode, location JSON and app version,
            // with the parameter names spelled as the server function expects them.
            ExecuteFunctionRequest request =
                new ExecuteFunctionRequest() {
                    Entity = new EntityKey() {
                        Id = PlayFabSettings.staticPlayer.EntityId,
                        Type = PlayFabSettings.staticPlayer.EntityType,
                    },
                    AuthenticationContext = new PlayFabAuthenticationContext() {
                        EntityToken = PlayFabSettings.staticPlayer.EntityToken,
                    },
                    FunctionName = "ValidaPlayerOnLoginECS",
                    FunctionParameter = new {
                            DeviveModel = SystemInfo.deviceModel,
                            DeviceId = SingletonMonoBehaviour<UserDeviceInfo>.Instance.DeviceUniqueIdentifier,
                            AreaCode = ip_address,
                            Location = SingletonMonoBehaviour<UserDeviceInfo>.Instance.DeviceLocationJson,
                            AppVersion = Application.version
                        },
                    GeneratePlayStreamEvent = ToGeneratePlayStreamEvent
                };
            // The reply's code decides which of the two bools go to the caller.
            PlayFabCloudScriptAPI.ExecuteFunction(request, result => {
                LoggerUtils.Log("ValidateAccountDetails result::" + result.ToJson());
                if (result.Error == null) {
                    // Balances are refreshed in the background for every reply without a server
                    // function error.
                    FetchPlayerReadOnlyData(new List<string>(), error => {
                        
                    });
                    JSONNode data = JSONNode.Parse(result.FunctionResult.ToString());
                        
                    LoggerUtils.LogWarning(data.ToString());
                    LoggerUtils.LogWarning(result.ToString());
                    // Code 200 gives (success field equals 0, false).
                    if (data["code"] == 200) {
                        successAction?.Invoke(data["success"] == 0,false);
                    } else if (data["code"] == 201) {
                        // Code 201 gives (false, true); other codes end in the generic failure.
                        successAction?.Invoke(false,true);
                    } else {
                        pfErrro.errorCode = -1;
                        pfErrro.errorMessage = ("Something went wrong, please try again later!");
                        failureAction?.Invoke(pfErrro);
                    }
                }
                else {
                    pfErrro.errorCode = -1;
                    pfErrro.errorMessage = ("Something went wrong, please try again later!");
                    LoggerUtils.LogWarning(result.ToString());
                    failureAction?.Invoke(pfErrro);
                }
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                LoggerUtils.Log("ERROR validate  1 "+error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        /// Reports whether the player's first contact email is verified.
        /// </summary>
        public void GetContactEmailVerifyStatus(Action<bool> successAction, Action<PlayFabControllerError> failureAction) {
            PlayFabControllerError pfErrro = default;
            // Contact emails are only in the profile when ShowContactEmailAddresses is set.
            PlayFabClientAPI.GetPlayerProfile(new GetPlayerProfileRequest() { ProfileConstraints = new PlayerProfileViewConstraints() { ShowContactEmailAddresses = true} }, result => {
                // A player with no contact email has none verified.
                var emails = result.PlayerProfile.ContactEmailAddresses;
                // Only the first address is checked, and it must be Confirmed for true.
                successAction?.Invoke(emails != null && emails.Count > 0 && emails[0].VerificationStatus == EmailVerificationStatus.Confirmed);
            }, error => {
                pfErrro.errorCode = (int)error.Error;
                pfErrro.errorMessage = (error.ErrorMessage);
                failureAction?.Invoke(pfErrro);
            });
        }

        /// <summary>
        /// Signs out locally: clears the id cache and the SDK's stored credentials, so the next
        /// login starts with no session.
        /// </summary>
        public void ForgetAllCredentials() {
            // Clearing the cache here lets the next login's ConnectPlayfabToPhoton call store the
            // new id and call its success callback.
            _playFabPlayerIdCache = string.Empty;
            PlayFabClientAPI.ForgetAllCredentials();
        }

        /// <summary>
        /// Signs in with a fixed shared custom ID, without creating an account, to read PaymentUrls
        /// before the player has an account of their own.
        /// </summary>
        public void FetchTitleDataWithCustomIDForSignUp(Action<bool,string> onResultAction) {
            // This is the same account MasterLogin uses, so this login replaces any player session
            // the SDK holds.
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest () {
                CreateAccount = false,
                CustomId = "CUSTOMIDFORSIGNUP"
            }, result => {
                // Only PaymentUrls is requested from title data.
                FetchTitleData(new List<string>{"PaymentUrls",},
                    titleResult => {
                        // Only when the key is present are the URLs stored and onResultAction
                        // called with true.
                        if (titleResult.Data.ContainsKey("PaymentUrls")) {
                            JSONNode PFinput = new JSONObject();
                            // GameController writes the URLs into the new JSON object, which is
                            // then stored as player data.
                            GameController.Instance.GetPaymentURLsFromTitleData(PFinput,titleResult.Data["PaymentUrls"]);
                            GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(PFinput.ToString(), () => {
                                onResultAction?.Invoke(true,"");
                            });
                        }
                    }, error => {
                        // A failed title data read gives false and a retry message.
                        onResultAction?.Invoke(false,"Something went wrong, Please try again later.");
                    });
            }, error => {
                // A failed shared-account login gives false with a different message.
                onResultAction?.Invoke(false,"Couldn't connect to server, Please try again later.");
            });
        }

        /// <summary>
        /// Reads the IsServerUnderMaintenance title data key into GameController; nothing is
        /// reported back, and errors are ignored.
        /// </summary>
        public void IsServerUnderMaintainence() {
            // The callbacks only update GameController, so callers read the flag from there
            // afterwards.
            FetchTitleData(new List<string>{"IsServerUnderMaintenance"},
                result => {
                    if (result.Data.ContainsKey("IsServerUnderMaintenance")) {
                        // bool.Parse accepts "true" or "false" in any case and throws on any other
                        // text.
                        GameController.Instance.isServerUnderMaintainence =
                            bool.Parse(result.Data["IsServerUnderMaintenance"]);
                    }
                }, error => {
                   
                });
       
        }

        /// <summary>
        /// Signs in with the fixed shared custom ID and does not create an account;
        /// ValidateMobileECS and ValidateMobileAndEmailECS call it to get an entity token before
        /// any player login.
        /// </summary>
        public void MasterLogin() {
            // It returns before the login finishes; callers that need the token poll
            // PlayFabSettings.staticPlayer for it, as the two validate methods do.
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest () {
                CreateAccount = false,
                CustomId = "CUSTOMIDFORSIGNUP"
            }, result => {
                // Both outcomes are only logged, so callers learn of success only by the entity
                // token showing up.
                Debug.Log("Mirror Server Login success");
            }, error => {
                Debug.Log("Mirror Server Login fail"+ error);
            });
        }
    }
}
