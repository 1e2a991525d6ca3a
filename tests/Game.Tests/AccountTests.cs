using System.Linq;
using System.Text.RegularExpressions;
using PlayFab;
using TorriVik;
using TorriVik.JalmeLin;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The account jobs from the start: registration, login by email, mobile OTP and device, auto-login, forgot
    // password, the checks after login, the location gate, the device and ban poll, the legacy REST panels, logout
    // and exit; then the branches they rest on (field checks, OTP mismatch and limits, ban, denied location).
    public class AccountTests
    {
        // Types the registration form and presses register (the first press also fetches the location).
        static string Register(string name, string email, string mobile, string password = "secret123", string again = null)
        {
            // The box is clicked only while unticked, because a click toggles it. A second
            // Register in the same run would otherwise untick the terms box and fail on that
            // instead.
            if (!LoginHandler.instance.agreeTermsToggle.isOn) TestHost.Run("click LoginHandler.agreeTermsToggle");
            // Unless a test passes again, the re-entered password equals the password. The
            // trailing "show" is what makes the returned text hold the screen that callers search.
            return TestHost.Run("type LoginHandler.usernameFieldRegister " + name, "type LoginHandler.emailFieldRegister " + email,
                "type LoginHandler.mobileFieldRegister " + mobile, "type LoginHandler.passwordFieldRegister " + password,
                "type LoginHandler.passwordReEnterFieldRegister " + (again ?? password), "call LoginHandler.RegisterUser", "show");
        }

        // A player registered through the game on a fresh start, back on the login panel.
        static string NewPlayer()
        {
            TestHost.Start();
            // "wait 8" gives registration and the login that follows it time to finish. The screen
            // is captured before LogOut, so callers can still check the welcome text and main
            // menu.
            string shown = Register("player01", "player01@example.com", "9876543210") + TestHost.Run("wait 8", "show");
            TestHost.Run("call GameController.LogOut");
            return shown;
        }

        static string Login(string email, string password)
        {
            return TestHost.Run("type LoginHandler.emailField " + email, "type LoginHandler.passwordField " + password,
                "call LoginHandler.OnLoginBtnClick", "wait 4", "show");
        }

        /// <summary>
        /// Otp takes the last code in the output, so after resends it uses the newest one. For
        /// example, "...your OTP is 482913" yields "482913". If no code was texted, Last() throws
        /// and the test fails.
        /// </summary>
        static string Otp(string output) { return Regex.Matches(output, @"your OTP is (\d+)").Last().Groups[1].Value; }

        /// <summary>
        /// Id looks up NewPlayer's account by email, so it only works after NewPlayer or an equal
        /// registration has run.
        /// </summary>
        static string Id() { return PlayFabBackend.FindAccount("player01@example.com").PlayFabId; }

        [Fact]
        public void Registration_welcomes_the_player_with_the_title_data_text_and_opens_the_main_menu()
        {
            string shown = NewPlayer();
            Assert.Contains("Welcome! Your sign-up bonus is in your wallet.", shown);
            Assert.Contains("ProfileName: player01", shown);
            // The account is found by the mobile number and its Username is that number. The name
            // "player01" shows up as the profile name instead.
            Assert.Equal("9876543210", PlayFabBackend.FindAccount("9876543210").Username);
        }

        [Fact]
        public void Registration_with_OTP_on_refuses_a_taken_number_and_registers_after_the_texted_code()
        {
            NewPlayer();
            // NewPlayer registered with OTP skipped. Clearing this flag makes the next
            // registrations ask for a texted code.
            LoginHandler.instance.isOtpNotNeed = false;
            Assert.Contains("Mobile number already registered", Register("player02", "player02@example.com", "9876543210"));
            string sent = Register("player02", "player02@example.com", "9876543211");
            Assert.Contains("SMS to 9876543211", sent);
            Assert.Matches("timerTxt: 01:[0-2][0-9]", TestHost.Run("wait 1", "show"));   // resend locked for the 90 s the server gives
            string shown = TestHost.Run("type OTPVerificationHandler.register_OtpValEnterField " + Otp(sent),
                "call OTPVerificationHandler.DoGetValidateMobileOTP", "wait 8", "show");
            Assert.Contains("ProfileName: player02", shown);

            // With no connection the master login fails again: after its retry the form says so.
            TestHost.Start();
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                LoginHandler.instance.isOtpNotNeed = false;
                string said = Register("player03", "player03@example.com", "9876543212") + Register("player03", "player03@example.com", "9876543212");
                // The engine is stepped every 5 ms and the output collected until the message
                // appears or 20 seconds pass. This way a slow retry does not fail the test early.
                for (var clock = System.Diagnostics.Stopwatch.StartNew(); !said.Contains("Couldn't connect") && clock.Elapsed.TotalSeconds < 20; System.Threading.Thread.Sleep(5))
                {
                    Engine.Step();
                    said += TestHost.Run();
                }
                Assert.Contains("Couldn't connect to server, Please try again later.", said);
            }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        [Fact]
        public void Login_and_registration_refuse_bad_fields_and_taken_accounts_with_the_codes_messages()
        {
            NewPlayer();
            // After LogOut the login fields are empty, so pressing login gives the field check
            // rather than a backend call.
            Assert.Contains("Must enter email and password.", TestHost.Run("call LoginHandler.OnLoginBtnClick", "show"));
            Assert.Contains("Invalid email address or password", Login("player01@example.com", "wrongpass"));
            Assert.Contains("Input field cannot be empty.", Register("player02", "player02@example.com", ""));
            Assert.Contains("Mobile Number must be 10 Digits", Register("player02", "player02@example.com", "98765"));
            // "pl02" is 4 characters. The game's check wants at least 6, even though CreateUser on
            // the backend would accept 3.
            Assert.Contains("Username must be in minimum 6 character", Register("pl02", "player02@example.com", "9876543211"));
            Assert.Contains("Re-entered password does not match", Register("player02", "player02@example.com", "9876543211", again: "secret124"));
            Assert.Contains("Invalid Email ID", Register("player02", "player02example.com", "9876543211"));
            Assert.Contains("Email Id not available", Register("player02", "player01@example.com", "9876543211"));
            Assert.Contains("Mobile Number Not Available", Register("player02", "player02@example.com", "9876543210"));
        }

        [Fact]
        public void Email_login_opens_the_main_menu_with_the_players_name_and_balances_from_the_backend()
        {
            NewPlayer();
            string shown = Login("player01@example.com", "secret123");
            Assert.Contains("ProfileName: player01", shown);
            Assert.Contains("ProfileAmount: 100", shown);
            Assert.Contains("PraticeAmount: 10K", shown);
            // The logged-in player data must carry the same PlayFab ID that the backend holds for
            // the email.
            Assert.Equal(Id(), GameController.Instance.CurrentPlayerData.GetPlayfabID());
        }

        [Fact]
        public void Mobile_login_texts_an_OTP_to_a_registered_number_and_the_right_code_opens_the_main_menu()
        {
            NewPlayer();
            string sent = TestHost.Run("type OTPPanel.register_MobileField 9876543210", "call OTPPanel.OnClickGetOTp");
            Assert.Contains("SMS to 9876543210", sent);
            string shown = TestHost.Run("type OTPPanel.register_OtpValEnterField " + Otp(sent), "call OTPPanel.DoGetValidateMobileOTP", "wait 4", "show");
            Assert.Contains("ProfileName: player01", shown);
        }

        [Fact]
        public void Mobile_login_refuses_an_unknown_number_and_a_wrong_code_and_holds_the_resend_lock_and_limit()
        {
            NewPlayer();
            Assert.Contains("Mobile number not registered.", TestHost.Run("type OTPPanel.register_MobileField 9876543219", "call OTPPanel.OnClickGetOTp", "show"));
            TestHost.Run("type OTPPanel.register_MobileField 9876543210", "call OTPPanel.OnClickGetOTp");
            Assert.Contains("OTP invalid", TestHost.Run("type OTPPanel.register_OtpValEnterField 000000", "call OTPPanel.DoGetValidateMobileOTP", "show"));
            // The panel is fetched to read its resend button directly. The button stays disabled
            // right after the first send until "wait 90" passes the lock.
            OTPPanel panel = Object.FindObjectOfType<OTPPanel>();
            Assert.False(panel.resendOtpBtn.interactable);
            TestHost.Run("wait 90");
            Assert.True(panel.resendOtpBtn.interactable);
            // Four presses in a row give only three SMS, so one of them sends nothing because of
            // the send limit.
            string sends = TestHost.Run("call OTPPanel.OnResendOtpBtnClicked", "call OTPPanel.OnResendOtpBtnClicked",
                "call OTPPanel.OnResendOtpBtnClicked", "call OTPPanel.OnResendOtpBtnClicked");
            Assert.Equal(3, Regex.Matches(sends, "SMS to 9876543210").Count);
            // Past the limit, Get OTP sends nothing and takes its loading screen down again.
            Assert.DoesNotContain("[loading]", TestHost.Run("call OTPPanel.OnClickGetOTp", "show"));
        }

        [Fact]
        public void Guest_login_makes_a_Custom_account_and_the_legacy_guest_gets_money_as_well_as_gold()
        {
            TestHost.Start();
            string shown = TestHost.Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 3", "show");
            // A guest account gets "Custom_" followed by its own PlayFab ID as its profile name.
            Assert.Contains("ProfileName: Custom_" + GameController.Instance.CurrentPlayerData.GetPlayfabID(), shown);

            TestHost.Start();
            // The legacy panel's login with empty fields makes a guest. The test then expects a
            // name starting with "guestUser" and money and gold drawn between 5000 and 9999.
            Assert.Contains("[mainmenu] MainMenuHandler", TestHost.Run("call LoginPannel.LoginClick", "wait 1", "show"));
            PlayerData guest = GameController.Instance.myPlayerData;
            Assert.StartsWith("guestUser", guest.playerName);
            Assert.InRange(guest.money, 5000, 9999);
            Assert.InRange(guest.gold, 5000, 9999);
        }

        [Fact]
        public void A_second_start_logs_in_again_with_the_saved_email_and_then_with_the_saved_mobile_number()
        {
            TestHost.Start();
            Register("player01", "player01@example.com", "9876543210");
            TestHost.Run("wait 8");
            // The saved email login is kept, so this start logs in without any input.
            TestHost.Start(freshData: false);
            Assert.Contains("ProfileName: player01", TestHost.Run("wait 4", "show"));

            TestHost.Run("call GameController.LogOut");
            string sent = TestHost.Run("type OTPPanel.register_MobileField 9876543210", "call OTPPanel.OnClickGetOTp");
            TestHost.Run("type OTPPanel.register_OtpValEnterField " + Otp(sent), "call OTPPanel.DoGetValidateMobileOTP", "wait 4");
            // After the mobile OTP login, the next start logs in with the saved number, and the
            // saved login type becomes MobileNo.
            TestHost.Start(freshData: false);
            Assert.Contains("ProfileName: player01", TestHost.Run("wait 4", "show"));
            Assert.Equal(LoginType.MobileNo, CommonFunctions.Instance.GetSavedLoginType());
        }

        [Fact]
        public void Forgot_password_mails_a_known_email_and_names_an_unknown_one_not_found()
        {
            NewPlayer();
            Assert.Contains("Reset password mail sent successfully", TestHost.Run("type LoginHandler.emailField player01@example.com",
                "call LoginHandler.OnForgotPasswordBtnClicked", "show"));
            Assert.Contains("User not found", TestHost.Run("type LoginHandler.emailField nobody@example.com",
                "call LoginHandler.OnForgotPasswordBtnClicked", "show"));
        }

        [Fact]
        public void The_check_after_login_refuses_a_banned_account_and_asks_an_old_app_to_update()
        {
            NewPlayer();
            // The ban is set directly on the backend. The login that follows then shows the game's
            // ban message.
            PlayFabBackend.SetBanned(Id(), true);
            Assert.Contains("You have been banned.", Login("player01@example.com", "secret123"));
            // Dismissing the ban alert asks the engine to quit.
            TestHost.Run("call AlertPopuphandler.AlertResponse");
            Assert.True(Engine.QuitRequested);

            TestHost.Start(freshData: false);
            PlayFabBackend.SetBanned(Id(), false);
            // The test relies on "2.0" being above the running app's version. The automatic login
            // on this start then opens the update popup.
            PlayFabBackend.SetTitleData("MinimumAppVersion", "2.0");
            Assert.Contains("[UpdateVersionPopup] UpdateVersionPopup", TestHost.Run("wait 4", "show"));
        }

        [Fact]
        public void With_the_location_denied_login_registration_and_OTP_stop_at_the_codes_message()
        {
            NewPlayer();
            // The switch is static. It is reset in finally so other tests are not left with a
            // denied location.
            UserDeviceInfo.LocationDenied = true;
            try
            {
                TestHost.Start(freshData: false);
                // All three paths run while the location is denied, each stopping at the
                // permission message. No login succeeds, no SMS is sent and no player02 account is
                // created.
                string all = Login("player01@example.com", "secret123") + Register("player02", "player02@example.com", "9876543211")
                    + TestHost.Run("type OTPPanel.register_MobileField 9876543210", "call OTPPanel.OnClickGetOTp", "wait 4", "show");
                Assert.Contains("Location permission needs to be authorized", all);
                Assert.DoesNotContain("Login Success", all);
                Assert.DoesNotContain("SMS to", all);
                Assert.Null(PlayFabBackend.FindAccount("player02@example.com"));
            }
            finally { UserDeviceInfo.LocationDenied = false; }
        }

        [Fact]
        public void The_15_second_poll_bans_a_player_banned_meanwhile_and_quits_when_another_device_logs_in()
        {
            NewPlayer();
            Login("player01@example.com", "secret123");
            PlayFabBackend.SetBanned(Id(), true);
            // 16 seconds covers one 15-second poll, which sees the ban set after login.
            Assert.Contains("alertMessage: You have been banned.", TestHost.Run("wait 16", "show"));

            TestHost.Start(freshData: false);
            PlayFabBackend.SetBanned(Id(), false);
            TestHost.Run("wait 4");
            // Changing the stored DeviceID makes the next poll see another device. "wait 20"
            // covers a poll, after which the game asks to quit.
            PlayFabBackend.SetUserData(Id(), "DeviceID", "another-phone");
            TestHost.Run("wait 20");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void The_legacy_REST_panels_register_and_log_in_against_the_web_service()
        {
            TestHost.Start();
            // The legacy panel registers through the REST path. It must both create the backend
            // account and fill CurrentPlayerDetails with the typed name.
            TestHost.Run("type RegisterPannel.userName player03", "type RegisterPannel.email player03@example.com",
                "type RegisterPannel.phoneNumber 9876543212", "type RegisterPannel.password secret123", "call RegisterPannel.RegisterClick");
            Assert.NotNull(PlayFabBackend.FindAccount("player03@example.com"));
            Assert.Equal("player03", GameController.Instance.CurrentPlayerDetails.name);

            TestHost.Start(freshData: false);
            // Calling the get_text accessor prints its return value after "= ", which is the text
            // the assertion reads from the notification.
            Assert.Contains("= Invalid username or password", TestHost.Run("type LoginPannel.email player03@example.com",
                "type LoginPannel.password wrongpass", "call LoginPannel.LoginClick", "call UIController.notiText.get_text"));
            Application.internetReachability = NetworkReachability.NotReachable;   // a failed request shows its error
            try
            {
                Assert.Contains("= Cannot resolve destination host", TestHost.Run("wait 3", "call LoginPannel.LoginClick", "call UIController.notiText.get_text"));
                Assert.Contains("= Cannot resolve destination host", TestHost.Run("wait 3", "type RegisterPannel.userName player04", "type RegisterPannel.email player04@example.com",
                    "type RegisterPannel.phoneNumber 9876543213", "type RegisterPannel.password secret123", "call RegisterPannel.RegisterClick", "call UIController.notiText.get_text"));
            }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
            // Back online, the email typed earlier is still in the field, so only the password is
            // retyped.
            Assert.Contains("[mainmenu] MainMenuHandler", TestHost.Run("type LoginPannel.password secret123", "call LoginPannel.LoginClick", "wait 2", "show"));
        }

        [Fact]
        public void Logout_returns_to_the_login_panel_for_good_and_exit_ends_the_program()
        {
            TestHost.Start();
            Register("player01", "player01@example.com", "9876543210");
            // Logging out through the main menu and confirming must print no line beginning with
            // "! ". After it the saved credentials are gone, so the next start stays on the login
            // panel.
            Assert.DoesNotContain("\n! ", TestHost.Run("wait 8", "call MainMenuHandler.LogoutGame", "call AlertDialogPopupAction.OnPositiveBtnClicked"));
            Assert.False(CommonFunctions.Instance.GetSavedCredentailLogin(out _, out _));
            TestHost.Start(freshData: false);
            string shown = TestHost.Run("wait 4", "show");
            Assert.Contains("[login] LoginHandler", shown);
            Assert.DoesNotContain("[mainmenu]", shown);

            // On the login panel, back asks to exit. Confirming then asks the engine to quit.
            string asked = TestHost.Run("call LoginHandler.OnBack", "show");
            Assert.Contains("Are you sure you want to exit?", asked);
            Assert.DoesNotContain("\n! ", asked);
            TestHost.Run("call AlertDialogPopupAction.OnPositiveBtnClicked");
            Assert.True(Engine.QuitRequested);
        }
    }
}
