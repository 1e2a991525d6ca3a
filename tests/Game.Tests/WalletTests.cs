/*
 * Drives the wallet screens through typed actions on a started scene, then checks both the printed
 * output and what the backend stored. Each test starts a fresh scene and logs in as a guest
 * through Login; where a gate needs approved KYC and bank details, ApproveAndLoginAgain adds
 * winnings and restarts the scene on the same data folder. Quick, WaitFor and LastShow decide
 * which output an assertion sees. Quick shortens the settle so short-lived messages are still
 * printed, WaitFor polls until a text appears, and LastShow keeps only the last screen dump. The
 * first tests walk each wallet job end to end, and the later ones check amount ranges, gates,
 * field patterns and paging.
 */
using System.Linq;
using Host;
using PlayFab;
using TorriVik;
using TorriVik.JalmeLin;
using Xunit;

namespace Game.Tests
{
    // The wallet jobs from the start: deposit, withdraw, bank details, KYC and the transaction history, then the
    // rules they rest on (amount ranges and steps, the gates, the IFSC and card number patterns, paging).
    public class WalletTests
    {

        static string Login()
        {
            // Answers the alert popup after the 5 s wait so that later actions start from the main
            // screen with nothing open.
            TestHost.Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 5", "call AlertPopuphandler.AlertResponse");
            // The returned PlayFab ID is the key that the backend checks below use for user data
            // and transactions.
            return GameController.Instance.CurrentPlayerData.GetPlayfabID();
        }

        // The player has winnings, and the backend's operator approves KYC and bank; the player logs in again.
        static void ApproveAndLoginAgain(string id)
        {
            // Winnings of 500 give the withdraw tests a balance, so 100 sign-up plus 500, less a
            // 200 withdraw, leaves the 400 checked in the withdraw test.
            PlayFabBackend.SetUserData(id, "GoldWinningVal", "500", true);
            // Writes the KYC and bank records, approves both, restarts without clearing data and
            // logs in again, so the new session reads the approved state.
            TestHost.ApproveAndLoginAgain(id);
            // Dismisses the alert after this second login, as Login does after the first.
            TestHost.Run("call AlertPopuphandler.AlertResponse");
        }

        // Actions with a short settle, for messages that the code clears again after a second or so.
        static string Quick(params string[] lines)
        {
            // The old value is saved here and restored in finally even if an action throws, so
            // later Run calls settle for the normal length again.
            float settle = Commands.SettleSeconds;
            // At 0.1 s, messages that the code clears after about a second are still on screen
            // when the following show prints.
            Commands.SettleSeconds = 0.1f;
            try { return TestHost.Run(lines); }
            finally { Commands.SettleSeconds = settle; }
        }

        static string WaitFor(string text, float seconds = 8)
        {
            // Collects every 0.25 s step's output, each with a show, until the text appears or the
            // time runs out. The default of 8 s allows at most 32 steps.
            string all = "";
            // Returns everything gathered rather than failing, so the caller's Contains assertion
            // decides.
            for (float t = 0; t < seconds && !all.Contains(text); t += 0.25f) all += TestHost.Run("wait 0.25", "show");
            return all;
        }

        /// <summary>
        /// Cuts at the last echoed show, so earlier messages in the same output cannot satisfy an
        /// assertion. Output without any show makes LastIndexOf return -1, and Substring then
        /// throws.
        /// </summary>
        static string LastShow(string output) { return output.Substring(output.LastIndexOf("> show")); }

        [Fact]
        public void Deposit_opens_the_collect_page_keeps_the_token_and_reports_the_payments_result()
        {
            TestHost.Start();
            string id = Login();
            ApproveAndLoginAgain(id);
            // The add-cash tab opens the deposit panel here because KYC and bank details were
            // approved just before.
            Assert.Contains("[DepositPanel] DepositHandeler", TestHost.Run("click MenuTab.addCashToggle", "show"));

            // One plus from an empty field gives 25, the amount seen in the collect URL below.
            string unpaid = TestHost.Run("click DepositHandeler.plusButton", "click DepositHandeler.submitGo");
            // The token is read straight after submit, before the 3 s wait whose output is
            // appended next.
            string token = PlayFabBackend.GetUserDataValue(id, "DepositPlayerToken");
            unpaid += TestHost.Run("wait 3", "show");
            Assert.Equal(50, token.Length);
            Assert.Contains("OpenURL: https://api.gameserver.example/api/payment/collect?amount=25&", unpaid);
            Assert.Contains("paymentToken=" + token, unpaid);
            Assert.Equal(25, PlayFabBackend.FindPayment(token).Amount);
            // While the payment stays unpaid, the final screen carries the failure message and no
            // loading overlay.
            Assert.Contains("Something went wrong, try again later.", LastShow(unpaid));
            Assert.DoesNotContain("[loading]", LastShow(unpaid));

            // The field still holds 25, so one more plus makes 50 for the second payment.
            TestHost.Run("call AlertPopuphandler.AlertResponse", "click DepositHandeler.plusButton");
            TestHost.Run("click DepositHandeler.submitGo");
            // The second submit writes a new token, so this waits up to 5 s for a payment under
            // it; marking an unknown token paid would return false.
            UnityEngine.Engine.RunUntil(() => PlayFabBackend.FindPayment(PlayFabBackend.GetUserDataValue(id, "DepositPlayerToken")) != null, 5);
            Assert.True(PlayFabBackend.MarkPaymentPaid(PlayFabBackend.GetUserDataValue(id, "DepositPlayerToken")));
            string paid = WaitFor("deposited successfully");
            Assert.Contains("Rs.55 deposited successfully", paid);          // 50 and the 10% first-deposit bonus
            Assert.Contains("ProfileAmount: 655", TestHost.Run("wait 2", "show"));   // 100 sign-up + 55 + 500 winnings
        }

        [Fact]
        public void Withdraw_passes_the_gates_and_sends_the_request_with_the_bank_details()
        {
            TestHost.Start();
            string id = Login();
            // With no KYC at all, withdraw stops at the first gate.
            Assert.Contains("KYC details required to proceed further", TestHost.Run("call WalletHandeler.OnWithDrawBtnClicked", "show"));
            ApproveAndLoginAgain(id);
            Assert.Contains("Bank Details has been approved", TestHost.Run("call WalletHandeler.OnBankDetailsClicked", "show"));

            // The bank panel is closed before withdraw opens, and 200 lies inside both the 100 to
            // 10000 range and the 500 winnings.
            TestHost.Run("call BankHandeler.Onclosebutton", "call WalletHandeler.OnWithDrawBtnClicked",
                "type WithdrawHandeler.amountInput 200");
            string done = TestHost.Run("click WithdrawHandeler.submitGo", "wait 2", "show");
            Assert.Contains("Withdraw amount request sent successfully", done);
            // Single also proves that exactly one transaction was recorded for the player.
            PlayFabBackend.Transaction request = PlayFabBackend.TransactionsOf(id).Single();
            Assert.Equal("Withdraw", request.Type);
            Assert.Equal(200, request.Amount);
            // The request carries the account number that ApproveAndLoginAgain stored.
            Assert.Contains("\"account_no\":\"123456789012\"", request.BankDetails);
            Assert.Contains("ProfileAmount: 400", done);                     // 100 sign-up + 500 - 200 winnings
        }

        [Fact]
        public void Bank_details_are_looked_up_saved_and_shown_pending_after_a_fresh_login()
        {
            TestHost.Start();
            string id = Login();
            // A lowercase IFSC code is still looked up, and the branch field fills from the
            // answer.
            Assert.Contains("branch: [Example Bank]", TestHost.Run("call WalletHandeler.OnBankDetailsClicked", "type BankHandeler.IFSC exbk0000001", "show"));
            TestHost.Run("type BankHandeler.name Ravi Kumar", "type BankHandeler.account 123456789012");
            // Quick keeps the short-lived success message in view.
            Assert.Contains("Successfully Updated", Quick("click BankHandeler.submitGo", "show"));
            Assert.Contains("\"AccNumber\":\"123456789012\"", PlayFabBackend.GetUserDataValue(id, "BankDetails", true));

            // Restarting on the same data makes the panel read the details back from the backend;
            // without approval they show as pending.
            TestHost.Start(freshData: false);
            Login();
            string shown = TestHost.Run("call WalletHandeler.OnBankDetailsClicked", "show");
            Assert.Contains("account: [123456789012]", shown);
            Assert.Contains("Bank Details is pending for approval", shown);
        }

        [Fact]
        public void Kyc_uploads_both_cards_and_stays_pending_for_approval()
        {
            TestHost.Start();
            string id = Login();
            TestHost.Run("call WalletHandeler.OnKycClicked", "type KycVerificationHandler.aadhaarCardTxt 234567890123",
                "click KycVerificationHandler.aadhaarBtn", "type KycVerificationHandler.panIdTxt abcde1234f", "click KycVerificationHandler.panBtn");
            // The message may print during the short settle or later, so both outputs are joined
            // before the check.
            Assert.Contains("KYC uploaded successfully", Quick("click KycVerificationHandler.submitBtn") + WaitFor("KYC uploaded successfully"));

            string saved = PlayFabBackend.GetUserDataValue(id, "KYCDetails", true);
            Assert.Contains("\"CardNumber\":\"ABCDE1234F\"", saved);
            // Takes the first PhotoPicUrl value from the saved JSON, which must name a file that
            // was uploaded.
            string url = saved.Split("\"PhotoPicUrl\":\"")[1].Split('"')[0];
            Assert.NotNull(WebServiceStandIn.GetUploadedFile(url));
            Assert.Contains("kycStatus: PENDING FOR APPROVAL", TestHost.Run("wait 2", "call WalletHandeler.ShowMe", "show"));

            // The operator approves the PAN card and asks for the Aadhaar card again; this scene has no image to tick the PAN card.
            PlayFabBackend.SetUserData(id, "KYCDetails", "{\"Data\":[{\"CardNumber\":\"ABCDE1234F\",\"CardType\":0,\"CardStatus\":2},"
                + "{\"CardNumber\":\"234567890123\",\"CardType\":1,\"CardStatus\":3}]}", true);
            TestHost.Start(freshData: false);
            Login();
            // Reflection clears the private panCardCam field on the scene's
            // KycVerificationHandler, as the comment above explains, before only the Aadhaar card
            // is submitted again.
            typeof(KycVerificationHandler).GetField("panCardCam", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(Scene.Get(typeof(KycVerificationHandler)), null);
            TestHost.Run("call WalletHandeler.OnKycClicked", "type KycVerificationHandler.aadhaarCardTxt 234567890123", "click KycVerificationHandler.aadhaarBtn");
            Assert.Contains("KYC uploaded successfully", Quick("click KycVerificationHandler.submitBtn") + WaitFor("KYC uploaded successfully"));
            var cards = Newtonsoft.Json.Linq.JObject.Parse(PlayFabBackend.GetUserDataValue(id, "KYCDetails", true))["Data"];
            // Checked in order of card type: the PAN record keeps status 2, and the Aadhaar record
            // moves from 3 to 1.
            Assert.Equal(new[] { "ABCDE1234F 0 2", "234567890123 1 1" }, cards.Select(c => c["CardNumber"] + " " + c["CardType"] + " " + c["CardStatus"]));
        }

        [Fact]
        public void History_lists_the_newest_first_and_pages_by_more()
        {
            TestHost.Start();
            string id = Login();
            // Twelve deposits of 25, 50 and so on up to 300, recorded in that order, so the newest
            // is 300.
            for (int i = 1; i <= 12; i++) PlayFabBackend.RecordPayment("Deposit", id, "token" + i, i * 25, null, null, null, null);
            string first = TestHost.Run("click BottomTabRummyportrait.Buttons[4]", "wait 3", "show");     // the history tab
            // Splitting on the label and subtracting one counts its occurrences: ten on the first
            // page.
            Assert.Equal(10, first.Split("/amountTxt:").Length - 1);
            Assert.Contains("/amountTxt: 300", first.Split('\n').First(l => l.Contains("/amountTxt:")));
            string all = TestHost.Run("click TransacHistoryPanelHandler.moreBtn", "wait 2", "show");
            // After more, the last dump lists all twelve, and the button turns off because nothing
            // remains.
            Assert.Equal(12, LastShow(all).Split("/amountTxt:").Length - 1);
            Assert.False(((UnityEngine.UI.Button)Commands.Resolve("TransacHistoryPanelHandler.moreBtn")).interactable);
            // The same tab clicked again leaves the history panel out of the dump.
            Assert.DoesNotContain("[TransactionHistory]", TestHost.Run("click BottomTabRummyportrait.Buttons[4]", "show"));
        }

        // ---- the rules ----

        [Fact]
        public void Deposit_amounts_keep_to_25_to_10000_in_steps_of_25()
        {
            TestHost.Start();
            Login();
            TestHost.Run("call WalletHandeler.OnDepositClicked");
            Assert.DoesNotContain("payment/collect", TestHost.Run("click DepositHandeler.submitGo"));   // nothing chosen yet
            // Plus gives 25 and minus stays at the 25 floor.
            Assert.Contains("amountInput: [25]", TestHost.Run("click DepositHandeler.plusButton", "click DepositHandeler.minusButton", "show"));
            // Two more plus clicks give 25 + 25 + 25 = 75.
            Assert.Contains("amountInput: [75]", TestHost.Run("click DepositHandeler.plusButton", "click DepositHandeler.plusButton", "show"));
            // A typed 7 is raised to the 25 minimum.
            Assert.Contains("amountInput: [25]", TestHost.Run("type DepositHandeler.amountInput 7", "show"));
            // A typed 20000 is cut to 10000, and plus cannot go past it.
            Assert.Contains("amountInput: [10000]", TestHost.Run("type DepositHandeler.amountInput 20000", "click DepositHandeler.plusButton", "show"));
            // Minus from the ceiling steps down by 25 to 9975.
            Assert.Contains("amountInput: [9975]", TestHost.Run("click DepositHandeler.minusButton", "show"));
        }

        [Fact]
        public void Withdraw_amounts_keep_to_100_to_10000_and_the_winnings()
        {
            TestHost.Start();
            string id = Login();
            ApproveAndLoginAgain(id);
            // 50 is under the 100 minimum, so no withdraw request goes out.
            TestHost.Run("call WalletHandeler.OnWithDrawBtnClicked", "type WithdrawHandeler.amountInput 50");
            Assert.DoesNotContain("payment/withdraw", TestHost.Run("click WithdrawHandeler.submitGo"));
            // A typed 20000 is cut to the 10000 maximum.
            Assert.Contains("amountInput: [10000]", TestHost.Run("type WithdrawHandeler.amountInput 20000", "show"));
            // 10000 is more than the 500 winnings, hence the low-balance message.
            Assert.Contains("Low balance", Quick("click WithdrawHandeler.submitGo", "show"));
            // A typed amount under the minimum turns submit off; the submit's own check stands behind it.
            Assert.Contains("Withdraw amount can't be less than min amount",
                Quick("wait 1", "type WithdrawHandeler.amountInput 60", "call WithdrawHandeler.OnWithDrawBtnClick", "show"));
            // None of the refused attempts above recorded a transaction.
            Assert.Empty(PlayFabBackend.TransactionsOf(id));
            // An amount with paise turns submit on again and is sent as typed.
            TestHost.Run("wait 1", "type WithdrawHandeler.amountInput 60", "type WithdrawHandeler.amountInput 150.5", "click WithdrawHandeler.submitGo", "wait 2");
            Assert.Equal(150.5, PlayFabBackend.TransactionsOf(id).Single().Amount);
        }

        [Fact]
        public void The_wallet_gates_ask_for_kyc_then_bank_details_then_their_approval()
        {
            TestHost.Start();
            Login();
            PlayfabPlayerData player = GameController.Instance.CurrentPlayerData;
            // These builders set the gate state straight on the player data, with no backend round
            // trip.
            System.Func<KYCStatusState, KYCDetailsModel[]> kyc = s => new[] {
                new KYCDetailsModel(KYCProofType.PAN_CARD) { CardStatus = s }, new KYCDetailsModel(KYCProofType.AADHAAR_CARD) { CardStatus = s } };
            System.Func<string, bool, BankDetailsModel[]> bank = (account, approved) => new[] {
                new BankDetailsModel("RAVI KUMAR", account, "EXBK0000001", "Example Bank", 1, "", 0, approved) };

            // KYC is still pending here even though bank details are present.
            player.SetKYCDetails(kyc(KYCStatusState.PENDING_FOR_APPROVAL));
            player.SetBankDetails(bank("123456789012", false));
            Assert.Contains("KYC details must get approved to proceed further", TestHost.Run("call WalletHandeler.OnWithDrawBtnClicked", "show"));
            player.SetBankDetails(bank("", false));
            // The add-cash path, with KYC still pending, reports the empty account number as the
            // missing bank details.
            Assert.Contains("Bank details required to proceed further", TestHost.Run("call MenuTab.OnClickAddCashToggle true", "show"));
            player.SetKYCDetails(kyc(KYCStatusState.APPROVED));
            // Once KYC is approved, the withdraw path moves on to the empty bank account.
            Assert.Contains("Bank details required to proceed further", TestHost.Run("call WalletHandeler.OnWithDrawBtnClicked", "show"));
            player.SetBankDetails(bank("123456789012", false));
            // The bottom tab's withdraw reaches the same gate: the bank details are present but
            // not approved.
            Assert.Contains("Bank details must get approved to proceed further", TestHost.Run("call BottomTabRummyportrait.OnWithDrawBtnClicked", "show"));
            player.SetBankDetails(bank("123456789012", true));
            // With all gates passed, the menu's withdraw toggle opens the withdraw panel.
            Assert.Contains("[WithdrawPanel] WithdrawHandeler", TestHost.Run("call AlertPopuphandler.AlertResponse", "call MenuTab.OnClickWithdrawToggle true", "show"));
        }

        [Fact]
        public void Bank_fields_and_the_ifsc_code_are_checked_before_saving()
        {
            TestHost.Start();
            string id = Login();
            TestHost.Run("call WalletHandeler.OnBankDetailsClicked");
            // Nine characters fail the length check before any lookup.
            Assert.Contains("IFSC code must be have 11 characters", Quick("type BankHandeler.IFSC EXBK00001", "show"));
            // Eleven characters that the field's pattern rejects; the 2 s wait lets the earlier
            // message clear.
            Assert.Contains("_notification: Invalid IFSC code", Quick("wait 2", "type BankHandeler.IFSC EXBK1000001", "show"));
            // This code passes the pattern, and the 0.2 s wait lets the lookup's request and its
            // invalid answer both print.
            string unknown = Quick("wait 2", "type BankHandeler.IFSC ZZZZ0000001", "wait 0.2", "show");
            Assert.Contains("ifsc.razorpay.com/ZZZZ0000001", unknown);
            Assert.Contains("_notification: Invalid IFSC code", unknown);
            // A code the lookup accepts, so that the name and account checks below are reached.
            TestHost.Run("wait 2", "type BankHandeler.IFSC EXBK0000002", "type BankHandeler.account 123456789012");
            // A two-character name is refused at submit.
            Assert.Contains("Min of 3 character needed for acccount holder name", Quick("type BankHandeler.name ab", "click BankHandeler.submitGo", "show"));
            // An eight-digit account number is refused.
            Assert.Contains("Invalid account number", Quick("wait 2", "type BankHandeler.name Ravi", "type BankHandeler.account 12345678", "click BankHandeler.submitGo", "show"));
            // None of these submits stored any bank details.
            Assert.Null(PlayFabBackend.GetUserDataValue(id, "BankDetails", true));
        }

        [Fact]
        public void Kyc_checks_the_card_numbers_and_a_failed_upload_shows_its_message()
        {
            TestHost.Start();
            // Points the upload URL in title data at an unreachable host, so the upload fails.
            PlayFabBackend.SetTitleData("PaymentUrls", PlayFabBackend.GetTitleDataValue("PaymentUrls").Replace("https://api.gameserver.example/api/fileUpload", "https://offline.example/upload"));
            Login();
            TestHost.Run("call WalletHandeler.OnKycClicked", "click KycVerificationHandler.aadhaarBtn", "click KycVerificationHandler.panBtn");
            // A number starting with 1 is refused, and so is the eleven-digit number after it.
            Assert.Contains("Enter valid aadhaar number", Quick("type KycVerificationHandler.aadhaarCardTxt 134567890123", "click KycVerificationHandler.submitBtn", "show"));
            Assert.Contains("Enter valid aadhaar number", Quick("wait 2", "type KycVerificationHandler.aadhaarCardTxt 23456789012", "click KycVerificationHandler.submitBtn", "show"));
            // A PAN ending in a digit instead of a letter is refused.
            Assert.Contains("Enter valid Pan number", Quick("wait 2", "type KycVerificationHandler.aadhaarCardTxt 234567890123",
                "type KycVerificationHandler.panIdTxt ABCDE12345", "click KycVerificationHandler.submitBtn", "show"));

            string failed = Quick("wait 2", "type KycVerificationHandler.panIdTxt ABCDE1234F", "click KycVerificationHandler.submitBtn") + WaitFor("Cannot resolve destination host");
            // The failed upload's error text is shown in red.
            Assert.Contains("_notfication: <color=red>Cannot resolve destination host", failed);
            // The last screen no longer shows the loading overlay after the failure.
            Assert.DoesNotContain("[loading]", LastShow(failed));
            // A second submit requests the upload URL again.
            Assert.Contains("offline.example/upload", Quick("wait 2", "click KycVerificationHandler.submitBtn", "wait 2"));   // a new try uploads again
        }

        [Fact]
        public void History_shows_the_codes_message_on_an_error_answer()
        {
            TestHost.Start();
            Login();
            PlayFabBackend.Reset();                            // the payment service no longer knows the player: code 201
            // The history panel shows the message when opened directly.
            Assert.Contains("Error Fetching Transaction History", TestHost.Run("call TransacHistoryPanelHandler.ShowMe", "wait 3", "show"));
            // GetHistory run again after the alert is answered shows the same message.
            Assert.Contains("Error Fetching Transaction History", TestHost.Run("call AlertPopuphandler.AlertResponse", "call walletShieldRummy.GetHistory", "wait 3", "show"));
        }
    }
}
