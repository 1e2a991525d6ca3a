/*
 * Exercises the alternate skins' panels and the helper components through the test host: a guest
 * logs in, host commands ("call", "click", "type", "wait", "show") drive the UI, and the asserts
 * read both the "show" text dump and component fields. Login hands back the dump taken after
 * login, and One fetches a scene component by type for direct checks. Some tests also set Input
 * and Screen state themselves and step frames with Engine.Step; orientation is put back to
 * portrait in finally blocks so later tests start from it.
 */
using System.Linq;
using Host;
using PlayFab;
using TorriVik.JalmeLin;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The other skins' panels and the helpers, from the start: the main menu's mode carousel, the knight, shield,
    // sci-fi and soft skins' wallet tabs, the home panel's slide-to-open modes, and the helpers on the frame loop;
    // then the gates and rules these rest on.
    public class SkinTests
    {

        static string Login()
        {
            TestHost.Start();
            // The returned text is the "show" dump of the screen after the guest login settles.
            return TestHost.Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 5", "show");
        }

        /// <summary>
        /// Looks the component up by type through Scene.Get and casts it to T.
        /// </summary>
        static T One<T>() where T : Component { return (T)Scene.Get(typeof(T)); }

        [Fact]
        public void The_main_menus_mode_carousel_shows_its_stakes_brings_a_tapped_card_into_focus_and_its_arrow_moves_the_strip()
        {
            string menu = Login();
            // The carousel itself is not in the dump, but its point price of 80 is.
            Assert.DoesNotContain("ScrollSnapping", menu);
            Assert.Contains("PointValues/PointPrice: 80", menu);

            ScrollSnapping carousel = One<GameTypeSelectionClubRummy>().GetComponent<ScrollSnapping>();
            TestHost.Run("click ScrollSnapping.SelectionCardsData[2].Card");
            // Tapping card 2 moves the scrollbar to 2/3 and scales that card to 1, both compared
            // to three decimals; its pool options come into view.
            Assert.Equal(2f / 3, carousel.SelectionScrollBar.value, 3);
            Assert.Equal(1f, carousel.SelectionCardsData[2].Card.localScale.x, 3);
            Assert.True(carousel.PoolOptions.gameObject.activeSelf);

            carousel.LeftArrow();
            carousel.LeftArrow();
            // Two left-arrow steps leave the strip at x −500.
            Assert.Equal(-500f, carousel.Obj.localPosition.x);
        }

        [Fact]
        public void The_knight_wallets_withdraw_tab_asks_for_a_bank_until_KYC_and_bank_are_approved()
        {
            Login();
            var wallet = One<Toggle_RummyKnight>();
            // Without approved KYC and bank, the Withdraw tab shows the add-bank prompt instead of
            // the holder and clears the Deposit toggle.
            Assert.Contains("[WithdrawPanel] WithdrawHandeler", TestHost.Run("call Toggle_RummyKnight.ShowMe", "click Toggle_RummyKnight.Withdraw", "show"));
            Assert.False(wallet.Deposit.isOn);
            Assert.True(wallet.AddBank.activeSelf);
            Assert.False(wallet.Holder.activeSelf);

            TestHost.ApproveAndLoginAgain(GameController.Instance.CurrentPlayerData.GetPlayfabID());
            // Fetched again because logging in anew builds the panels afresh; the earlier
            // reference would point at the old one.
            wallet = One<Toggle_RummyKnight>();
            TestHost.Run("call Toggle_RummyKnight.ShowMe", "click Toggle_RummyKnight.Withdraw");
            Assert.True(wallet.Holder.activeSelf);
            Assert.False(wallet.AddBank.activeSelf);
        }

        [Fact]
        public void The_shield_wallets_header_tabs_show_one_panel_and_mark_its_tab()
        {
            Login();
            string shown = TestHost.Run("call walletShieldRummy.ShowMe", "call walletShieldRummy.ChangePanel 1", "show");
            Assert.Contains("[bankPanel] BankHandeler", shown);
            Assert.DoesNotContain("[DepositPanel]", shown);
            var tabs = One<walletShieldRummy>().HeaderToggleData;
            // Only the second of the four header toggles is on after ChangePanel 1.
            Assert.Equal(new[] { false, true, false, false }, tabs.Select(t => t.headerToggle.isOn).ToArray());
            // The selected tab's image is fully transparent.
            Assert.Equal(0f, tabs[1].headerToggle.GetComponent<UnityEngine.UI.Image>().color.a);
            Assert.Contains("walletShieldRummy", TestHost.Run("click walletShieldRummy.back"));
            Assert.False(One<walletShieldRummy>().gameObject.activeSelf);
        }

        [Fact]
        public void The_sci_fi_wallet_strip_names_the_missing_steps_leaves_for_KYC_and_hides_once_both_are_approved()
        {
            Login();
            string strip = TestHost.Run("call WalletHandeler.ShowMe", "call SubPanelSciFi.ShowMe", "show");
            Assert.Contains("kycBt/Text: Go to KYC", strip);
            Assert.Contains("addBankBt/Text: Add Bank", strip);
            // The KYC button leaves the wallet screen entirely for the KYC handler.
            string kyc = TestHost.Run("click SubPanelSciFi.kycBt", "show");
            Assert.Contains("KycVerificationHandler", kyc);
            Assert.DoesNotContain("[WalletScreen]", kyc);

            TestHost.ApproveAndLoginAgain(GameController.Instance.CurrentPlayerData.GetPlayfabID());
            // Once both KYC and bank are approved, the strip is absent from the dump.
            Assert.DoesNotContain("[SubPanelSciFi]", TestHost.Run("call WalletHandeler.ShowMe", "call SubPanelSciFi.ShowMe", "show"));
        }

        [Fact]
        public void The_soft_sheet_refuses_withdraw_without_KYC_opens_by_orientation_and_a_swipe_down_closes_it()
        {
            Login();
            Assert.Contains("[DepositPanel] DepositHandeler", TestHost.Run("call SoftRummyTabsHandler.gameObject.SetActive true", "show"));
            var sheet = One<SoftRummyTabsHandler>();
            // Withdraw is refused with an alert while KYC is missing.
            Assert.Contains("KYC details required to proceed further", TestHost.Run("click SoftRummyTabsHandler.Withdraw", "show"));
            TestHost.Run("call AlertPopuphandler.AlertResponse");
            // After the alert is answered, the toggles stay on Deposit.
            Assert.True(sheet.Deposit.isOn);
            Assert.False(sheet.Withdraw.isOn);

            var rect = (RectTransform)sheet.transform;
            try
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                // The one-second wait lets the layout react to landscape before the sheet opens,
                // where it opens at y 1950.
                TestHost.Run("wait 1", "call SoftRummyTabsHandler.TabOpen");
                Assert.Equal(1950f, rect.anchoredPosition.y);
            }
            finally { Screen.orientation = ScreenOrientation.Portrait; }

            // A touch beginning at y 1000 and ending at y 600 on the next frame is a 400-pixel
            // downward swipe.
            Input.touches = new[] { new Touch { position = new Vector2(500, 1000), phase = TouchPhase.Began } };
            Engine.Step();
            Input.touches = new[] { new Touch { position = new Vector2(500, 600), phase = TouchPhase.Ended } };
            Engine.Step();
            // Cleared so the ended touch is not seen again on later frames.
            Input.touches = new Touch[0];
            TestHost.Run("wait 1");
            // After the swipe's animation the sheet rests at y 1050.
            Assert.Equal(1050f, rect.anchoredPosition.y);
        }

        [Fact]
        public void The_home_panels_mode_slider_opens_its_selection_only_past_half_way()
        {
            Login();
            // At 0.4 the slider is under half way, so ShowPointMode opens nothing.
            string half = TestHost.Run("call HomePanel.ShowMe", "call HomePanel.PointRummy.set_value 0.4", "call HomePanel.ShowPointMode", "show");
            Assert.DoesNotContain("[PointRummySelectionHandler]", half);
            Assert.Contains("[PointRummySelectionHandler]", TestHost.Run("call HomePanel.PointRummy.set_value 0.8", "call HomePanel.ShowPointMode", "show"));
            // After opening the selection at 0.8, the slider is back at 0.
            Assert.Contains("= 0", TestHost.Run("call HomePanel.PointRummy.get_value"));
        }

        [Fact]
        public void The_registration_fields_helpers_mark_a_non_gmail_address_a_short_number_and_space_the_OTP()
        {
            TestHost.Start();
            TestHost.Run("type LoginHandler.emailFieldRegister someone@example.com");
            // An address outside gmail.com shows the error mark, and a gmail address clears it.
            Assert.True(One<InputFieldHandler>().ErrorMark.activeSelf);
            TestHost.Run("type LoginHandler.emailFieldRegister someone@gmail.com");
            Assert.False(One<InputFieldHandler>().ErrorMark.activeSelf);

            var mobile = One<InputFieldSpriteManager>();
            TestHost.Run("type LoginHandler.mobileFieldRegister 98765");
            // Assert.Same compares sprite references: a five-digit number gets the error sprite,
            // ten digits the green one.
            Assert.Same(mobile.ErrorSprite, mobile.InputFieldImage.sprite);
            TestHost.Run("type LoginHandler.mobileFieldRegister 9876543210");
            Assert.Same(mobile.GreenSprite, mobile.InputFieldImage.sprite);

            TestHost.Run("type OTPPanel.register_OtpValEnterField 1234");
            // The entered OTP is wrapped in a monospace tag that spaces its digits.
            Assert.Equal("<mspace=235>1234</mspace>", One<OTPLengthManager>().text.text);
        }

        [Fact]
        public void The_inverted_mask_keeps_one_inverted_material_until_its_base_changes()
        {
            TestHost.Start();
            var mask = One<InvertedMaskUI>();
            Material first = mask.materialForRendering;
            // Asking twice without a change hands back the same cached material.
            Assert.Same(first, mask.materialForRendering);
            mask.material = new Material(Shader.Find("UI/Masked"));
            Assert.NotSame(first, mask.materialForRendering);
            TestHost.Run("wait 0.05");
            // Unity's == reports a destroyed object as null, which is how the destroyed copy is
            // detected after the short wait.
            Assert.True(first == null);   // the old copy is destroyed
        }

        [Fact]
        public void A_tap_shows_the_touch_effect_for_half_a_second_and_the_layout_follows_the_orientation()
        {
            TestHost.Start();
            Input.mousePosition = new Vector3(300, 400, 0);
            Input.mouseButtonsDown[0] = true;
            // One frame with the left button pressed at (300, 400) is enough to spawn the effect
            // under the canvas.
            Engine.Step();
            Transform canvas = One<TouchDetection>().canvas.transform;
            Assert.Single(canvas.Cast<Transform>(), t => t.name.Contains("particleEffect"));
            TestHost.Run("wait 1");
            // After a second the effect has been removed again.
            Assert.DoesNotContain(canvas.Cast<Transform>(), t => t.name.Contains("particleEffect"));

            try
            {
                // Relies on the previous orientation resets leaving the screen in portrait.
                Assert.True(OrientationManager.Instance.isPortrait);
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                TestHost.Run("wait 1");
                Assert.False(OrientationManager.Instance.isPortrait);
            }
            finally { Screen.orientation = ScreenOrientation.Portrait; }
        }
    }
}
