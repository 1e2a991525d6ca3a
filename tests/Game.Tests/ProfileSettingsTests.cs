using System;
using Host;
using PlayFab;
using TorriVik;
using TorriVik.JalmeLin;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The profile, settings and system jobs from the start, after a guest login; then the branches they rest on:
    // the 18+ check, the nickname's busy window, the settings kept across a restart.
    public class ProfileSettingsTests
    {
        static string Login()
        {
            TestHost.Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 8", "call AlertPopuphandler.AlertResponse");
            // Returns the backend ID of the guest who just logged in, which the tests use to read
            // the stored user data.
            return GameController.Instance.CurrentPlayerData.GetPlayfabID();
        }

        [Fact]
        public void A_new_nickname_and_avatar_are_kept_by_the_backend_and_the_profile_shows_them_after_a_new_login()
        {
            TestHost.Start();
            Login();
            TestHost.Run("call AvatharHandelar.ShowMe", "type AvatharHandelar.PlayerName Maharajadhiraj",
                "call AvatharHandelar.SelectPicture 3", "call AvatharHandelar.SetProfilePicture");
            TestHost.Start(freshData: false);
            Login();
            string shown = TestHost.Run("click MenuTab.profileToggle", "show");
            // The 14-letter name shows as its first 10 letters plus "..", a new guest's chips show
            // as 10K, and a date that was never set shows as dashes.
            Assert.Contains("profileName: Maharajadh..", shown);
            Assert.Contains("chipsBalance: 10K", shown);
            Assert.Contains("dob: --/--/----", shown);
            // The avatar is stored as the index of the picked picture, "3", and not as a link.
            Assert.Equal("3", GameController.Instance.CurrentPlayerData.GetAvatarUrl());
        }

        [Fact]
        public void A_second_submit_within_the_busy_window_is_refused_and_an_empty_nickname_leaves_the_name()
        {
            TestHost.Start();
            Login();
            string name = GameController.Instance.CurrentPlayerData.GetNickName();
            // Typing with no text leaves the name field empty.
            TestHost.Run("call AvatharHandelar.ShowMe", "type AvatharHandelar.PlayerName");
            float settle = Commands.SettleSeconds;
            // The settle time after each command is cut to 0.2 so that the second submit lands
            // inside the busy window opened by the first.
            Commands.SettleSeconds = 0.2f;
            try
            {
                TestHost.Run("call AvatharHandelar.SetProfilePicture");
                // Submitting an empty name keeps the old name but still opens the busy window, so
                // the next submit is refused.
                Assert.Equal(name, GameController.Instance.CurrentPlayerData.GetNickName());
                Assert.Contains("Server is busy", TestHost.Run("call AvatharHandelar.ShowMe", "type AvatharHandelar.PlayerName Second",
                    "call AvatharHandelar.SetProfilePicture", "show"));
                Assert.Equal(name, GameController.Instance.CurrentPlayerData.GetNickName());
            }
            finally { Commands.SettleSeconds = settle; }
            // Once the alert is answered and the window has run out, the same typed name goes
            // through.
            TestHost.Run("call AlertPopuphandler.AlertResponse", "wait 3", "call AvatharHandelar.SetProfilePicture");
            Assert.Equal("Second", GameController.Instance.CurrentPlayerData.GetNickName());
        }

        [Fact]
        public void The_date_of_birth_comes_from_the_date_picker_and_is_kept_by_the_backend()
        {
            TestHost.Start();
            string id = Login();
            string shown = TestHost.Run("call ProfileHandeler.ShowMe", "call ProfileHandeler.OnDOBBtnClicked", "wait 2", "show");
            Assert.Contains("dob: 15/05/1990", shown);
            Assert.Equal("15/05/1990", PlayFabBackend.GetUserDataValue(id, "DateOfBirth"));
        }

        [Fact]
        public void A_date_of_birth_under_18_is_refused()
        {
            TestHost.Start();
            string id = Login();
            DateTime adult = MobileNativeManager.PickedDate;
            // A date 17 years back fails the 18+ check; PickedDate is static, so it is restored
            // for the tests that follow.
            MobileNativeManager.PickedDate = DateTime.Now.AddYears(-17);
            try
            {
                string shown = TestHost.Run("call KycVerificationHandler.ShowMe", "call KYCInfoDisplayRMP9.OnDOBBtnClicked", "wait 2", "show");
                Assert.Contains("You must be 18 or above", shown);
                // A refused date leaves no DateOfBirth in the backend.
                Assert.Null(PlayFabBackend.GetUserDataValue(id, "DateOfBirth"));
            }
            finally { MobileNativeManager.PickedDate = adult; }
        }

        [Fact]
        public void The_profiles_date_button_refuses_a_date_under_18_given_to_the_picker()
        {
            TestHost.Start();
            string id = Login();
            DateTime adult = MobileNativeManager.PickedDate;
            try
            {
                // Here the date goes in through a command, written month first with the invariant
                // culture so that it reads the same on any machine's culture.
                string shown = TestHost.Run("call MobileNativeManager.set_PickedDate " + DateTime.Now.AddYears(-17).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                    "click MenuTab.profileToggle", "click ProfileHandeler.Dob", "wait 2", "show");
                Assert.Contains("You must be 18 or above to play this game", shown);
                Assert.Null(PlayFabBackend.GetUserDataValue(id, "DateOfBirth"));
            }
            finally { MobileNativeManager.PickedDate = adult; }
        }

        [Fact]
        public void Settings_turn_sound_and_vibration_off_keep_them_and_the_volume_across_a_restart_and_open_the_title_data_links()
        {
            TestHost.Start();
            Login();
            // While vibration is on, GameController.Vibrate leaves a Handheld.Vibrate call in the
            // output.
            Assert.Contains("Handheld.Vibrate", TestHost.Run("call GameController.Vibrate"));
            string run = TestHost.Run("call SettingsHandler.ShowMe", "call SettingsHandler.OnSliderValueChanged 0.4", "click SettingsHandler._toggleSound",
                "click SettingsHandler._toggleVibrate", "call SettingsHandler.OpenTermsLink", "call SettingsHandler.OpenReFundLink");
            // With sound toggled off, the listener's volume is 0 even though the slider was set to
            // 0.4.
            Assert.Equal(0f, AudioListener.volume);
            Assert.Contains("OpenURL: https://www.gameportal.example/terms", run);
            Assert.Contains("OpenURL: https://www.gameportal.example/refund-policy", run);
            TestHost.Start(freshData: false);
            run = TestHost.Run("call SettingsHandler.ShowMe", "call SettingsHandler._toggleSound.get_isOn",
                "call SettingsHandler._toggleVibrate.get_isOn", "call SettingsHandler._volumeSlider.get_value", "call GameController.Vibrate");
            // Carriage returns are stripped so that the match across the line break holds with any
            // line endings.
            Assert.Contains("_toggleSound.get_isOn\n= False", run.Replace("\r", ""));
            Assert.Contains("_toggleVibrate.get_isOn\n= False", run.Replace("\r", ""));
            Assert.Contains("= 0.4", run);
            // After the restart vibration stays off, so Vibrate no longer calls Handheld.Vibrate.
            Assert.DoesNotContain("Handheld.Vibrate", run);
            Assert.False(GameController.Instance.isSound);
        }

        [Fact]
        public void An_old_app_version_gets_the_update_popup_whose_update_downloads_and_installs()
        {
            TestHost.Start();
            // The title data is set before login, so the login that follows already sees it.
            PlayFabBackend.SetTitleData("MinimumAppVersion", "2.0");
            Login();
            Assert.Contains("Please update !!!", TestHost.Run("show"));
            Assert.Contains("_progressText: Downloading : ", TestHost.Run("call UpdateVersionPopup.OnUpdateAppBtnClicked", "show"));
            // The download finishes within the four waits, and the game then quits to install.
            Assert.Contains("(the game quit)", TestHost.Run("wait 4"));
        }

        [Fact]
        public void The_maintenance_flag_in_title_data_shows_the_maintenance_panel_whose_ok_quits()
        {
            TestHost.Start();
            PlayFabBackend.SetTitleData("IsServerUnderMaintenance", "true");
            Login();
            Assert.Contains("[ServerMaintenance] ServerMaintainanceHandler", TestHost.Run("show"));
            Assert.Contains("(the game quit)", TestHost.Run("click ServerMaintainanceHandler.okButton"));
        }

        [Fact]
        public void The_reconnection_panel_shows_while_the_internet_is_unreachable()
        {
            TestHost.Start();
            Login();
            try
            {
                // While the internet is unreachable, every request through WebServiceStandIn.Send
                // comes back as a connection error.
                Application.internetReachability = NetworkReachability.NotReachable;
                Assert.Contains("[reconnectionPanel] LodingHandiler", TestHost.Run("wait 1", "show"));
            }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
            Assert.DoesNotContain("[reconnectionPanel]", TestHost.Run("wait 1", "show"));
        }

        [Fact]
        public void The_confirm_window_and_the_notifications_show_and_go()
        {
            TestHost.Start();
            Login();
            Assert.Contains("alertMessageTxt: Are you sure you want to exit?", TestHost.Run("call MainMenuHandler.ExitGame", "show"));
            Assert.DoesNotContain("[AlertDialogPopupAction]", TestHost.Run("call AlertDialogPopupAction.OnNegativeBtnClicked", "show"));
            Assert.Contains("[NotifiactionPanel] Notificationpanel", TestHost.Run("call Notificationpanel.ShowMe", "show"));
            // The notification hides on its own within two waits.
            Assert.DoesNotContain("[NotifiactionPanel]", TestHost.Run("wait 2", "show"));
        }
    }
}
