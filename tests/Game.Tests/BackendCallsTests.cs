/*
 * Drives PlayFabManager calls that no screen reaches, on a freshly logged-in guest, against the
 * in-process PlayFabBackend, and also opens the demo objects and the payment web view through the
 * host. Each test starts the host, logs a guest in by host command, then calls PlayFabManager
 * directly with callbacks that only record what they are handed. Until pumps engine frames until
 * those records are set, and the asserts then read both the backend account (FindAccount,
 * GetUserDataValue) and the client's CurrentPlayerData. Rival adds a second registered account
 * where a call needs another player.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Host;
using PlayFab;
using PlayFab.ClientModels;
using TorriVik;
using TorriVik.JalmeLin;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // PlayFabManager's calls that no screen reaches, run on a guest's session against the backend stand-in;
    // the demos and the payment web view as the host shows them.
    public class BackendCallsTests
    {
        /// <summary>
        /// Expression-bodied, so the singleton is read anew on each use and follows whatever
        /// instance the latest TestHost.Start left.
        /// </summary>
        static PlayFabManager PF => PlayFabManager.Instance;

        static string Guest()
        {
            // Restarts the host so each test begins from a fresh scene and backend state.
            TestHost.Start();
            // The five-second wait lets the guest login round trip finish before the player data
            // is read below.
            TestHost.Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 5");
            return GameController.Instance.CurrentPlayerData.GetPlayfabID();
        }

        /// <summary>
        /// The out value is discarded, so callers rely on this registration succeeding; the fixed
        /// username and email mean it is meant to run once per test.
        /// </summary>
        static PlayFabBackend.Account Rival() => PlayFabBackend.RegisterAccount("Rival", "rival01", "rival@example.com", "secret1", out _);

        /// <summary>
        /// Passes readOnly straight through; it defaults to true, so callers read the read-only
        /// data unless they ask otherwise.
        /// </summary>
        static string Value(string id, string key, bool readOnly = true) => PlayFabBackend.GetUserDataValue(id, key, readOnly);

        // Runs frames until done, bounded in real time too: some calls await Task.Delay before they answer.
        static void Until(Func<bool> done)
        {
            // done() is checked before each frame, and the 2 ms sleep lets real time pass for
            // delayed answers; the loop also ends after 5000 ms even if the call never answers.
            for (var clock = Stopwatch.StartNew(); !done() && clock.ElapsedMilliseconds < 5000; Thread.Sleep(2)) Engine.Step();
            // Checked again after the loop, so a timeout fails the test instead of letting the
            // asserts run on missing results.
            Assert.True(done());
        }

        [Fact]
        public void Facebook_login_links_the_token_to_the_guest_account_and_unlinks_the_device()
        {
            string me = Guest();
            var fb = new FacebookDetailsRequest { accessToken = "fb-token-1" };
            string got = null;
            // With true the token is linked to the account already logged in, which is why the
            // backend account found by the guest's ID holds it afterwards.
            PF.LoginWithFacebook(fb, true, () => got = "ok", e => got = e.errorMessage);
            Until(() => got != null);
            Assert.Equal("ok", got);
            Assert.Equal("fb-token-1", PlayFabBackend.FindAccount(me).FacebookToken);
            Assert.Empty(PlayFabBackend.FindAccount(me).DeviceIds);
            // The device no longer logs in, so the next Facebook login finds the same account by its token.
            got = null;
            // With false this is a fresh Facebook login, and it must resolve to the guest's ID
            // because the token is now the account's only link.
            PF.LoginWithFacebook(fb, false, () => got = "ok", e => got = e.errorMessage);
            Until(() => got != null);
            Assert.Equal("ok", got);
            Assert.Equal(me, PlayFabSettings.staticPlayer.PlayFabId);
        }

        [Fact]
        public void Leaderboards_hand_the_entries_with_the_players_statistic_to_the_callbacks()
        {
            string me = Guest();
            // Set on the backend account before either request, so both leaderboards must report
            // the value 2.
            PlayFabBackend.FindAccount(me).Statistics["PlayerXP"] = 2;
            GetLeaderboardResult all = null;
            List<PlayerLeaderboardEntry> friends = null;
            PF.GetLeaderboardData("PlayerXP", 10, r => all = r, e => { });
            PF.GetFriendLeaderboardData("PlayerXP", 10, l => friends = l, e => { });
            Until(() => all != null && friends != null);
            // Assert.Single with a predicate both finds the player's row and fails if the board
            // lists them twice.
            Assert.Equal(2, Assert.Single(all.Leaderboard, x => x.PlayFabId == me).StatValue);
            // The friend board holds exactly one row, the player's own, because no friends exist
            // yet.
            Assert.Equal(2, Assert.Single(friends).StatValue);
        }

        [Fact]
        public void Friends_come_from_an_accepted_request_are_listed_by_name_removed_and_added_by_username()
        {
            string me = Guest();
            var rival = Rival();
            List<FriendInfo> list = null;
            // The request is put on the backend directly so that the accept below has something to
            // act on.
            PlayFabBackend.FindAccount(me).FriendRequests.Add(rival.PlayFabId);   // the rival's request to this player
            PF.ResponseOnFriendRequestECS(rival.PlayFabId, true);
            PF.GetFriendsList(false, l => list = l, e => { });
            Until(() => list != null);
            Assert.Equal("Rival", Assert.Single(list).TitleDisplayName);
            list = null;
            // The list is refreshed only from the removal's success callback, and was reset to
            // null first, so Until waits for the post-removal answer.
            PF.RemovePlayerFromFriendsList(rival.PlayFabId, () => PF.GetFriendsList(false, l => list = l, e => { }), e => { });
            Until(() => list != null);
            Assert.Empty(list);
            bool? created = null;
            // The failure callback sets false so Until ends either way, leaving Assert.True to
            // tell success from failure.
            PF.AddPlayerToFriendsList("rival01", c => created = c, e => created = false, PFFriendIdType.Username);
            Until(() => created != null);
            Assert.True(created);
        }

        [Fact]
        public void Referral_daily_reward_spin_and_rewarded_video_bring_the_new_balances_into_the_players_data()
        {
            Guest();
            var rival = Rival();
            bool referred = false, claimed = false, spun = false;
            int watched = 0;
            PF.ValidateReferralCode(rival.PlayFabId, () => referred = true, e => { });
            PF.ValidateDailyBonusRewardsECS(true, () => claimed = true, e => { });
            PF.AddSpinWheelBonus(50, () => spun = true, e => { });
            PF.UpdateRewardStaticsECS(() => watched++, e => { });
            Until(() => referred && claimed && spun && watched > 0 && GameController.Instance.CurrentPlayerData.GetSilverVal() == 11000);   // 10000 and twice the daily 500
            // Two more seconds give a second reward callback time to arrive before the count is
            // checked.
            TestHost.Run("wait 2");
            Assert.Equal(1, watched);   // told once
            Assert.Equal(150, GameController.Instance.CurrentPlayerData.GetGoldVal());   // sign-up 100 and the spin's 50
        }

        [Fact]
        public void Profile_calls_answer_the_server_time_and_whether_the_contact_email_is_verified()
        {
            string me = Guest();
            bool? verified = null;
            PF.GetContactEmailVerifyStatus(v => verified = v, e => { });   // no contact email yet
            Until(() => verified != null);
            Assert.False(verified);
            bool init = false, mailed = false;
            DateTime? now = null;
            PF.InitPlayerData(() => init = true, e => { });
            PF.GetCurrentTime(t => now = t, e => { });
            // Goes through PlayFabClientAPI itself because no PlayFabManager call adds a contact
            // email.
            PlayFabClientAPI.AddOrUpdateContactEmail(new AddOrUpdateContactEmailRequest { EmailAddress = "guest@example.com" }, _ => mailed = true, _ => { });   // as registration does
            Until(() => init && mailed && now != null);
            // Both bounds use the local UTC clock, so the server time must fall within the minute
            // before the check.
            Assert.InRange(now.Value, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
            verified = null;
            // Adding the address leaves it unconfirmed, so the status still answers false.
            PF.GetContactEmailVerifyStatus(v => verified = v, e => { });
            Until(() => verified != null);
            Assert.False(verified);
            PlayFabBackend.FindAccount(me).ContactEmailStatus = EmailVerificationStatus.Confirmed;   // the player followed the mail's link
            verified = null;
            PF.GetContactEmailVerifyStatus(v => verified = v, e => { });
            Until(() => verified != null);
            Assert.True(verified);
        }

        [Fact]
        public void Wallet_functions_answer_and_the_players_own_bring_the_new_balances_into_the_players_data()
        {
            Guest();
            var rival = Rival();
            int done = 0;
            // All six calls are issued without waiting, and each success bumps done, so Until
            // waits for the last of them in any order.
            PF.AddAmountToUserECS(200, "MT1", () => done++, e => { }, CashType.CASH);
            PF.SubtractAmountFromUserECS(50, "MT1", () => done++, e => { }, CashType.CASH);
            PF.AddWinningAmountECS(80, 20, "MT1", () => done++, e => { }, CashType.CASH);
            PF.AddAmountToOpponentECS(40, rival.PlayFabId, "MT1", 0, () => done++, e => { }, CashType.CASH);
            PF.SubtractAmountFromOpponentECS(10, rival.PlayFabId, "MT1", 0, () => done++, e => { }, CashType.CASH);
            // The three opponent calls change only the rival's balances; the player's gold comes
            // from the first three calls: 100 + 200 = 300, − 50 = 250, + 72 = 322.
            PF.AddWinningAmountOpponentECS(30, 5, rival.PlayFabId, "MT1", 0, () => done++, e => { }, CashType.CASH);
            Until(() => done == 6);
            Assert.Equal(322, GameController.Instance.CurrentPlayerData.GetGoldVal());   // sign-up 100 + 200 - 50 + 80 less 10%
            // Only the win, 80 less 10% (8), lands in the winning balance.
            Assert.Equal(72, GameController.Instance.CurrentPlayerData.GetGoldWinningVal());
        }

        [Fact]
        public void Checks_before_a_call_and_the_backends_refusals_reach_the_failure_callback()
        {
            string me = Guest();
            var errors = new List<string>();
            Action<PlayFabControllerError> fail = e => errors.Add(e.errorCode + " " + e.errorMessage);
            PF.LoginWithFacebook(new FacebookDetailsRequest(), true, () => { }, fail);
            PF.ValidateReferralCode("", () => { }, fail);
            PF.UpdatePlayerProfilePic("", () => { }, fail);
            // These three are refused before any request is made, so the errors are already there
            // without running a frame.
            Assert.Equal(new[] { "99012 Login with facebook again", "99009 Referral Code cannot be empty", "99000 Image Url cannot be empty" }, errors);
            errors.Clear();
            PF.ValidateReferralCode("NOSUCHCODE", () => { }, fail);
            PF.SubtractAmountFromUserECS(5000, "MT1", () => { }, fail, CashType.CASH);
            // Backend refusals arrive only through frames, and in either order, hence Contains
            // rather than a fixed order.
            Until(() => errors.Count == 2);
            Assert.Contains("201 Invalid referral code", errors);
            Assert.Contains("-1 Something went wrong, please try again later!", errors);
            // The refused 5000 withdrawal leaves the deposit at the sign-up 100.
            Assert.Equal("100", Value(me, "GoldDepositVal"));
        }

        [Fact]
        public void The_demos_run_when_the_host_shows_them()
        {
            TestHost.Start();
            string shown = TestHost.Run("call TorriVik.Demo.Demo.gameObject.SetActive true", "call TorriVik.Demo.PaymentDemo.gameObject.SetActive true",
                "click TorriVik.Demo.PaymentDemo.paymentBtn", "call TorriVik.Demo.PaymentDemo.resultTxt.get_text",
                "call UniWebViewSafeBrowingComponent.gameObject.SetActive true", "call TorriVik.PoolManager_Demo.BulletSpawner.gameObject.SetActive true", "wait 2");
            Assert.Contains("WARNING: FirstLog", shown);
            Assert.Contains("= Payment failed\nInvalid payment request", shown);   // the checkout answers unpaid
            Assert.Contains("OpenURL: https://www.gameportal.example/", shown);
            // A Space press in the key-down set, picked up on the next frames of the short wait,
            // gives the demo's first tap.
            Input.keysDown.Add(KeyCode.Space);
            Assert.Contains("Tap Count ::1", TestHost.Run("wait 0.05"));
            Assert.InRange(UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "BulletSpawner.bulletPrefab(Clone)"), 5, 8);   // one each 0.5 s
        }

        [Fact]
        public void The_payment_view_hands_on_unpaid_paid_and_closed()
        {
            string me = Guest();
            // Activating the payment demo is what puts a PaymentUniWebView into the scene for the
            // lookup below.
            TestHost.Run("call TorriVik.Demo.PaymentDemo.gameObject.SetActive true");
            var view = (PaymentUniWebView)Scene.Get(typeof(PaymentUniWebView));
            string url = "https://payments.example/razorpay/collect?amount=250&paymentToken=PT1&uniqueId=" + me, got = null;
            // Joins the four values with "|", so a missing order or payment ID shows as an empty
            // field.
            Action<bool, string, string, string> done = (ok, oId, pId, desc) => got = ok + "|" + oId + "|" + pId + "|" + desc;
            view.OpenPaymentGateWay(url, done);
            Until(() => got != null);
            Assert.Equal("False|||Payment not completed", got);
            // Returns true here, confirming PT1 exists on the backend before the second open is
            // expected to succeed.
            Assert.True(PlayFabBackend.MarkPaymentPaid("PT1"));
            got = null;
            view.OpenPaymentGateWay(url, done);
            Until(() => got != null);
            // The order ID is the payment token, and the payment ID is the one the backend
            // recorded for it.
            Assert.Equal("True|PT1|" + PlayFabBackend.FindPayment("PT1").Id + "|", got);
            got = null;
            // The third argument is the description handed on when the view closes without paying.
            view.OpenPaymentGateWay(url, done, "Closed by user");
            // Pressing back closes the view; the one-second wait lets the close callback run.
            view.GetComponentInChildren<UniWebView>().PressBack();
            TestHost.Run("wait 1");
            Assert.Equal("False|||Closed by user", got);
        }
    }
}
