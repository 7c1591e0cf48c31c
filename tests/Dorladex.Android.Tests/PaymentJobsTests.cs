/*
 * Drives the app's payment, autopay, receipt and tip flows by tapping and typing on screens,
 * waiting for a screen name or text, and then checking the client's state, the server's request
 * log and the phone's crash list. Each test starts its own session and calls ReadyToPay first.
 * ReadyToPay signs up on the Start screen and then uses the client directly to register,
 * optionally set the profile name, link and sync a biller, and add a card. OpenBill,
 * PayFromReview, OpenRecentPayment and Options are the shared navigation steps the tests build on.
 * Fingerprint tests set a process-wide environment variable before starting the session and clear
 * it in a finally block.
 */
using System;
using System.Linq;
using Android.Views;
using Dorladex.Models;
using Dorladex.Resources;
using Xunit;

namespace Dorladex.Android.Tests
{
    /// <summary>
    /// Payments and autopay (jobs.md E and F) on the device stand-in: a signed-in registered user with a profile name, a
    /// biller synced with its bills, and a card to pay from.
    /// </summary>
    public class PaymentJobsTests
    {
        [Fact]
        public void PayBill_ChoosesTheDateReviewsAndPays_TheBillShowsThePaymentScheduled()
        {
            // The using block disposes the session when the test ends, including when an assert
            // throws.
            using (var app = AppSession.Start())
            {
                // Only the biller and its first unpaid bill are needed here; the card is discarded
                // because the bill screen picks the payment method itself.
                var (biller, bill, _) = ReadyToPay(app);
                OpenBill(app, biller, bill);
                // Waiting for the card's label first makes sure the bill screen has its payment
                // rows before anything on it is tapped.
                app.WaitFor("Visa");
                app.Tap("Today");
                app.WaitFor(() => app.ScreenName == "PayBillChooseDateController", "the date picker");
                app.Tap("Tomorrow");
                // Both conditions are needed: the screen name alone is already true before the
                // date picker closes and the new date is shown.
                app.WaitFor(() => app.ScreenName == "PayBillController" && app.Shows("Tomorrow"), "tomorrow chosen");
                // Options returns the gear button's view, so this Tap targets a view rather than a
                // text.
                app.Tap(Options(app));
                // The literal amounts here and in the PayBill calls with 84.17m assume the synced
                // bill's amount; if the biller's test data changes, they must change together.
                app.Tap("Pay $84.17");
                app.WaitFor("Review payment");
                // app.Dump is passed as the assert's failure message.
                Assert.True(app.Shows("Visa 1111") && app.Shows("$84.17"), app.Dump);
                app.Tap("Pay $84.17 tomorrow");
                // The first card payment asks for the exclusive payment options terms; accepting them pays.
                app.WaitFor(Strings.ExclusivePaymentTermsDescription);
                app.Tap(Strings.CommandAccept);

                // The first payment leads to sharing the app, then home, where the bill opens with its payment.
                app.WaitFor(() => app.ScreenName == "ShareController", "the share upsell");
                app.Tap("Done");
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Riverside Power"), "home");
                app.Tap("Riverside Power");
                // Formatting the scheduled notice with an empty string and trimming it leaves only
                // its fixed words, so the check matches whatever date the notice would normally
                // carry.
                app.WaitFor(() => app.ScreenName == "PayBillController" && app.Shows(string.Format(Strings.ViewBillNoticeScheduledFormat, string.Empty).Trim()), "the scheduled bill");
                Assert.True(app.Shows("Paid with Visa") && app.Shows(Strings.CommandCancelPayment), app.Dump);
                // Every test ends by asserting that the phone recorded no crashes during the whole
                // flow.
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void PayBill_TheFirstPaymentWithoutAName_AsksForTheNameSavesItAndPays()
        {
            using (var app = AppSession.Start())
            {
                var (biller, bill, _) = ReadyToPay(app, named: false);
                // Call returns the value handed to done, so a null means the terms were accepted.
                // Accepting them up front keeps the terms dialog from coming between the review
                // and the name request.
                Assert.Null(app.Call<ServiceError>(done => app.Client.AcceptExclusivePaymentOptionsTerms(done)));
                PayFromReview(app, biller, bill);

                // The server needs a name on the profile: the payment asks for it, saves it and is sent again; Save
                // takes no empty name, so no profile is sent.
                app.WaitFor(Strings.PayBillProfileDescription);
                // Server log lines are collected from this point on only, so the check below sees
                // just the requests made after the name form appears.
                var sent = new System.Collections.Concurrent.ConcurrentQueue<string>();
                app.Server.Log = sent.Enqueue;
                app.Tap(Strings.CommandSave);
                // RunUntil returns false when its condition never held within three seconds;
                // asserting false shows that no profile request went out while the name was empty.
                Assert.False(app.Phone.RunUntil(() => sent.Any(line => line.Contains("settings/profile")), TimeSpan.FromSeconds(3)), app.Dump);
                app.Type(Strings.ProfileName, "Alex Rivera");
                // With a name typed, the same Save sends the profile and then retries the payment.
                app.Tap(Strings.CommandSave);
                app.WaitFor(() => app.ScreenName == "ShareController", "the share upsell after the payment");
                Assert.Equal("Alex Rivera", app.Client.Settings.Profile.Name);
                // The biller is fetched again by id, and exactly one payment must carry this
                // bill's id, so the retry did not pay twice.
                Assert.Single(app.Client.Billers.GetById(biller.Id).Payments, p => p.BillId == bill.Id);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void PayBill_WithTheWelcomeCoupon_TheReviewShowsItAndPays()
        {
            using (var app = AppSession.Start())
            {
                var (biller, bill, _) = ReadyToPay(app);
                // The coupon's terms are accepted through the client, so the review shows the
                // coupon without a terms step.
                Assert.Null(app.Call<ServiceError>(done => app.Client.AcceptCouponPaymentTerms(done)));
                // "Welcome credit" is the coupon's label in the account picker; PayFromReview
                // picks it before going to the review.
                PayFromReview(app, biller, bill, "Welcome credit");
                app.WaitFor(() => app.ScreenName == "ShareController", "the share upsell after the payment");
                Assert.Single(app.Client.Billers.GetById(biller.Id).Payments, p => p.BillId == bill.Id);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void PayBill_AnAccountAddedFromTheAccountPicker_IsTheBillsAccount()
        {
            using (var app = AppSession.Start())
            {
                var (biller, bill, _) = ReadyToPay(app);
                OpenBill(app, biller, bill);
                app.WaitFor("Visa");
                // Tapping the card row opens the account picker, which offers adding a bank
                // account.
                app.Tap("Visa");
                app.WaitFor(() => app.ScreenName == "PayBillChooseAccountController" && app.Shows("Add a checking account"), "the account picker");
                app.Tap("Add a checking account");
                app.WaitFor(() => app.ScreenName == "AddAccountPopupController", "the bank account form");
                app.Tap("Account type");
                // The account type is picked from a list, so the check below waits for the form to
                // show the chosen type.
                app.Tap("Personal Checking");
                app.WaitFor(() => app.ScreenName == "AddAccountPopupController" && app.Shows("Personal Checking"), "the account type");
                app.Type("Account holder's name", "Alex Rivera");
                app.Type("Routing number", "011000015");
                app.Type("Account number", "1234567");
                app.Type("Confirm account number", "1234567");
                app.Type("Street address", "1 Market St");
                app.Phone.Back();
                app.Tap("Add bank account");

                // Back on the bill, the new account is the one it is paid with.
                app.WaitFor(() => app.ScreenName == "PayBillController" && app.Shows("4567"), "the new account on the bill");
                // The card no longer shows, so the new account replaced it rather than being added
                // beside it.
                Assert.False(app.Shows("Visa"), app.Dump);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void SkipBill_FromTheOptions_TheBillIsSkipped()
        {
            using (var app = AppSession.Start())
            {
                var (biller, bill, _) = ReadyToPay(app);
                OpenBill(app, biller, bill);
                app.WaitFor("Visa");
                app.Tap(Options(app));
                app.Tap(Strings.CommandSkipBill);
                app.WaitFor(Strings.SkipTitle);
                // Skipping needs the confirmation; the skipped notice follows.
                app.Tap(Strings.SkipConfirm);
                app.WaitFor(Strings.BillSkippedDescription);

                // The bill loads again, skipped, with the way to pay it anyway.
                app.WaitFor(() => app.Shows(Strings.PayBillMakePaymentSkipped) && !app.Shows(Strings.PayBillPullToPay), "the skipped bill");
                Assert.True(app.Shows(Strings.ViewBillSkipped) && app.Shows(Strings.CommandMakeAPayment), app.Dump);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void CancelPayment_OfAScheduledBill_TheBillCanBePaidAgain()
        {
            using (var app = AppSession.Start())
            {
                var (biller, bill, card) = ReadyToPay(app);
                // The payment to cancel, scheduled for tomorrow through the client (the pay job above does it on screen).
                Assert.Null(app.Call<ServiceError>(done => app.Client.PayBill(biller, bill, 84.17m, card, DateTime.Today.AddDays(1), done)));
                OpenBill(app, biller, bill);
                // The payment is scheduled for tomorrow, so the bill opens with the scheduled
                // notice and its cancel command.
                app.WaitFor(string.Format(Strings.ViewBillNoticeScheduledFormat, string.Empty).Trim());
                app.Tap(Strings.CommandCancelPayment);
                app.WaitFor(Strings.CancelBillTitle);
                app.Tap(Strings.CancelBillConfirm);
                app.WaitFor(Strings.BillCanceledDescription);

                // The bill loads again, to be paid: its pickers and the pull to pay are back.
                app.WaitFor(() => app.Shows(Strings.PayBillPullToPay) && !app.Shows(Strings.CommandCancelPayment), "the bill to pay again");
                // The card and the bill's amount are shown again, as they were before any payment.
                Assert.True(app.Shows("Visa") && app.Shows("$84.17"), app.Dump);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void AutoPay_SetUpFromTheAutoPayList_ThenTurnedOff()
        {
            using (var app = AppSession.Start())
            {
                // The returned tuple is unused; only the signed-in user, synced biller and card
                // are needed.
                ReadyToPay(app);
                app.Phone.Open("dorladex://open/autopay");
                app.WaitFor(() => app.ScreenName == "AutoPayController", "the autopay list");
                app.Tap(Strings.CommandSetUp);
                app.WaitFor(() => app.ScreenName == "AutoPayAddSubServiceController", "the bills to choose from");
                // "Home electric" is the bill's row on the list of the biller's bills to choose
                // from.
                app.Tap("Home electric");
                app.WaitFor(() => app.ScreenName == "AutoPaySettingsController", "the autopay settings");
                app.Tap("Choose amount");
                app.Tap("Minimum due");
                // The placeholder going away shows the choice took before the date row is tapped.
                app.WaitFor(() => !app.Shows("Choose amount"), "the amount chosen");
                app.Tap("Choose date");
                app.Tap("1 day before due date");
                app.WaitFor(() => !app.Shows("Choose date"), "the date chosen");
                app.Tap("Turn on");
                app.WaitFor(Strings.AutoPayConfirmTitle);
                // "Turn on" is tapped twice, once on the settings screen and once in the
                // confirmation dialog, and then the terms are agreed to.
                app.Tap("Turn on");
                app.Tap(Strings.CommandAgree);

                // Back on the list, the bill is on autopay with its amount and date.
                app.WaitFor(() => app.ScreenName == "AutoPayController" && app.Shows("Minimum due") && app.Shows("1 day before the due date"), "the bill on autopay");
                app.Tap("Home electric");
                app.WaitFor(() => app.ScreenName == "AutoPaySettingsController" && app.Shows(Strings.AutoPayPrismEnabled), "the autopay settings");

                // Turned off from the options, the list is empty again.
                app.Tap(Options(app));
                app.Tap(Strings.AutoPayTurnOff);
                app.WaitFor(Strings.AreYouSure);
                app.Tap(Strings.CommandYes);
                // After turning off, the list's empty-state title shows that no bill remains on
                // autopay.
                app.WaitFor(() => app.ScreenName == "AutoPayController" && app.Shows(Strings.AutoPayPrismEmptyTitle), "the empty autopay list");
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Receipt_FromRecentPayments_ShowsItsStatusAndCancelsThePayment()
        {
            using (var app = AppSession.Start())
            {
                var (biller, bill, card) = ReadyToPay(app);
                // Scheduling for tomorrow keeps the payment cancelable, and its receipt shows the
                // scheduled notice.
                Assert.Null(app.Call<ServiceError>(done => app.Client.PayBill(biller, bill, 84.17m, card, DateTime.Today.AddDays(1), done)));
                OpenRecentPayment(app, "Riverside Power");
                app.WaitFor(() => app.ScreenName == "ViewPaymentController" && app.Shows(string.Format(Strings.ViewBillNoticeScheduledFormat, string.Empty).Trim()), "the scheduled receipt");
                Assert.True(app.Shows("$84.17") && app.Shows("Paid with Visa"), app.Dump);

                app.Tap(Strings.CommandCancelPayment);
                app.WaitFor(Strings.CancelBillTitle);
                app.Tap(Strings.CancelBillConfirm);
                app.WaitFor(Strings.BillCanceledDescription);
                // The receipt itself switches to its canceled label once the cancellation is
                // confirmed.
                app.WaitFor(Strings.ViewPaymentCanceled);

                // The server's copy, fetched again, is canceled.
                Assert.Null(app.Call<ServiceError>(done => app.Client.RefreshReceipts(true, done)));
                // Single also asserts that the refresh returned exactly one receipt.
                Assert.Equal(BillReceiptStatus.Canceled, app.Client.Receipts.Single().Status);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void ReceiptFollowUp_AskedOnTheHeldReceipt_AnsweredAndTheHoldLifts_ThenTheDetailedReceipt()
        {
            using (var app = AppSession.Start())
            {
                var (_, _, card) = ReadyToPay(app);
                // Bluewave holds each payment until it knows the account's zip code.
                var biller = app.Call<Tuple<Biller, ServiceError>>(done => app.Client.AddService("rnet", new[] { "alex", "fiber7" }, null, (b, e) => done(Tuple.Create(b, e)))).Item1;
                // The returned status is ignored; the call only waits until the new service's sync
                // has finished.
                app.Call<object>(done => app.Client.MonitorServiceUntilCompleted(biller, status => done(status)));
                // The biller is read again from the client's list so its synced unpaid bills are
                // there to pay.
                biller = app.Client.Billers.First(b => b.Id == biller.Id);
                // Paid today, the payment's receipt is the one that is held.
                Assert.Null(app.Call<ServiceError>(done => app.Client.PayBill(biller, biller.UnpaidBills.First(), 59.99m, card, DateTime.Today, done)));
                OpenRecentPayment(app, "Bluewave Internet");

                // The held receipt asks its question at once, over the receipt.
                app.WaitFor(() => app.Shows(Strings.ViewPaymentHold) && app.Shows("asks for the zip code"), "the follow-up question");
                // The zip code answers the follow-up question, after which the hold should lift.
                app.Type("Account zip code", "94105");
                app.Tap("Send");
                // All three conditions must hold, so the test waits until both the question and
                // the hold are gone and the payment row is back.
                app.WaitFor(() => !app.Shows("asks for the zip code") && !app.Shows(Strings.ViewPaymentHold) && app.Shows("Paid with Visa"), "the receipt no longer held");

                Assert.Null(app.Call<ServiceError>(done => app.Client.RefreshReceipts(true, done)));
                var receipt = app.Client.Receipts.Single();
                // The refreshed receipt from the server agrees with the screen: no hold and no
                // open follow-ups.
                Assert.False(receipt.Hold);
                Assert.Empty(receipt.FollowUps);

                // Bluewave takes payments on its website only: the card's payment reached it by virtual card, whose
                // detailed receipt has the payment's figures.
                app.WaitFor(() => app.Shows("virtual Visa card") && app.Shows(Strings.CommandViewDetailedReceipt), "the virtual card's row");
                app.Tap(Strings.CommandViewDetailedReceipt);
                // The detailed receipt's total is the amount paid above.
                app.WaitFor(() => app.Shows(Strings.DetailedReceiptTitle) && app.Shows("Total: $59.99"), "the detailed receipt");
                Assert.True(app.Shows("Paid from: Visa") && app.Shows(receipt.ConfirmationNumber), app.Dump);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Tip_FromTheTipLink_ChoosesTheCardAndSendsTheTip()
        {
            using (var app = AppSession.Start())
            {
                ReadyToPay(app);
                var sent = new System.Collections.Concurrent.ConcurrentQueue<string>();
                // The log is attached before the tip link is opened, so the tip request is
                // recorded.
                app.Server.Log = sent.Enqueue;
                app.Phone.Open("dorladex://open/tip");
                app.WaitFor(() => app.ScreenName == "TippingController" && app.Shows(Strings.TippingSelectAccount), "the tip screen");
                // With no account yet, sending asks for one first.
                app.Tap(Strings.CommandSendTip);
                // Tapping the card in the account picker chooses it and returns to the tip screen.
                app.Tap("Visa");
                app.WaitFor(() => app.ScreenName == "TippingController" && app.Shows("Visa"), "the card chosen");
                app.Tap(Strings.CommandSendTip);
                app.WaitFor(Strings.TippingTipped);

                // The log line holds the request path and its status, so this asserts that a tip
                // send succeeded with 200.
                Assert.Contains(sent, line => line.Contains("usertips/send -> 200"));
                Assert.Null(app.Call<ServiceError>(done => app.Client.RefreshReceipts(true, done)));
                // No amount was tapped in this test, so the tip sent and recorded on the receipt
                // is 5; the other tip test taps "$2".
                Assert.Equal(5m, app.Client.Receipts.Single().AmountPaid);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Tip_FromThePaidBill_SendsTheTip_AndTheBillShowsAgain()
        {
            using (var app = AppSession.Start())
            {
                var (biller, bill, card) = ReadyToPay(app);
                // Paid today, the bill shows as paid and offers sending a tip.
                Assert.Null(app.Call<ServiceError>(done => app.Client.PayBill(biller, bill, 84.17m, card, DateTime.Today, done)));
                var sent = new System.Collections.Concurrent.ConcurrentQueue<string>();
                app.Server.Log = sent.Enqueue;
                OpenBill(app, biller, bill);
                app.WaitFor(Strings.CommandSendTipLong);
                app.Tap(Strings.CommandSendTipLong);
                // Opened from the paid bill, the tip screen already has the bill's card chosen,
                // unlike the tip link above.
                app.WaitFor(() => app.ScreenName == "TippingController" && app.Shows("Visa"), "the tip screen with the bill's card");
                app.Tap("$2");
                app.Tap(Strings.CommandSendTip);
                app.WaitFor(Strings.TippingTipped);

                // Back on the bill, its screen is built again.
                app.WaitFor(() => app.ScreenName == "PayBillController" && app.Shows("Paid with Visa"), "the paid bill");
                Assert.Contains(sent, line => line.Contains("usertips/send -> 200"));
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void BillerPayment_FromItsLink_ShowsTheAmountAccountAndStatus()
        {
            using (var app = AppSession.Start())
            {
                var (biller, bill, card) = ReadyToPay(app);
                Assert.Null(app.Call<ServiceError>(done => app.Client.PayBill(biller, bill, 84.17m, card, DateTime.Today, done)));
                // Single also asserts that exactly one payment exists for the bill.
                var payment = app.Client.Billers.GetById(biller.Id).Payments.Single(p => p.BillId == bill.Id);
                // The link is built from the ids, as services/{biller id}/payments/{payment id}.
                app.Phone.Open("dorladex://open/services/" + biller.Id + "/payments/" + payment.Id);
                app.WaitFor(() => app.ScreenName == "ViewPaymentController" && app.Shows("Home electric"), "the payment");
                // A payment made today shows the processing notice, not the scheduled one of
                // tomorrow's payments.
                Assert.True(app.Shows("$84.17") && app.Shows("Paid with Visa") && app.Shows(payment.ConfirmationNumber) && app.Shows(Strings.ViewBillNoticeProcessing), app.Dump);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void PayBill_WithFingerprintsRequiredForPayments_PaysOnceTheFingerTouchesTheSensor()
        {
            // The variable is process-wide, so it is set before the session starts and cleared in
            // finally even when the test fails.
            Environment.SetEnvironmentVariable("ANDROID_FINGERPRINTS", "1");
            try
            {
                using (var app = AppSession.Start())
                {
                    var (biller, bill, _) = ReadyToPay(app);
                    // A local PIN with biometrics on, plus the server setting that requires
                    // biometrics for payments, makes the pay step wait for the sensor.
                    app.Client.UpdateLocalSettings(pin: "2580", biometricsEnabled: true);
                    Assert.Null(app.Call<ServiceError>(done => app.Client.UpdateSettings(paymentBiometricsRequired: true, callback: done)));
                    Assert.Null(app.Call<ServiceError>(done => app.Client.AcceptExclusivePaymentOptionsTerms(done)));
                    // The payment count before paying is the baseline for the checks below.
                    var paid = biller.Payments.Count(p => p.BillId == bill.Id);
                    PayFromReview(app, biller, bill);

                    // The prompt wraps over two lines.
                    var prompt = string.Format(Strings.BiometricsPayBillMessage, Strings.BiometricsNameYourFingerprints);
                    // TextOf yields the view's text pieces; joining them with a space rebuilds the
                    // formatted message for the comparison.
                    app.WaitFor(() => Device.Screen.Views(app.Phone.TopActivity).Any(v => string.Join(" ", Device.Screen.TextOf(v.View)) == prompt), "the fingerprint prompt");
                    // No payment has been made while the prompt waits for a finger.
                    Assert.Equal(paid, app.Client.Billers.GetById(biller.Id).Payments.Count(p => p.BillId == bill.Id));
                    // Touch returns whether a scan took the touch; true shows the prompt was
                    // listening, and the true argument lets the payment go on.
                    Assert.True(global::Android.Support.V4.Hardware.Fingerprint.FingerprintManagerCompat.Touch(true));
                    app.WaitFor(() => app.ScreenName == "ShareController", "the share upsell after the payment");
                    // Exactly one payment was added after the touch.
                    Assert.Equal(paid + 1, app.Client.Billers.GetById(biller.Id).Payments.Count(p => p.BillId == bill.Id));
                    Assert.Empty(app.Phone.Crashes);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("ANDROID_FINGERPRINTS", null);
            }
        }

        [Fact]
        public void PayBill_AnUnknownFingerOffersThePin_AndTheRightPinPays()
        {
            Environment.SetEnvironmentVariable("ANDROID_FINGERPRINTS", "1");
            try
            {
                using (var app = AppSession.Start())
                {
                    var (biller, bill, _) = ReadyToPay(app);
                    app.Client.UpdateLocalSettings(pin: "2580", biometricsEnabled: true);
                    Assert.Null(app.Call<ServiceError>(done => app.Client.UpdateSettings(paymentBiometricsRequired: true, callback: done)));
                    Assert.Null(app.Call<ServiceError>(done => app.Client.AcceptExclusivePaymentOptionsTerms(done)));
                    var paid = biller.Payments.Count(p => p.BillId == bill.Id);
                    PayFromReview(app, biller, bill);
                    // WaitFor keeps calling Touch(false) until a scan is listening and takes the
                    // unknown finger, which leads to the PIN offer.
                    app.WaitFor(() => global::Android.Support.V4.Hardware.Fingerprint.FingerprintManagerCompat.Touch(false), "the fingerprint check");

                    app.Tap(Strings.EnterPin);
                    // A view whose whole text is "2" shows that the PIN pad is drawn.
                    app.WaitFor(() => Device.Screen.Views(app.Phone.TopActivity).Any(v => Device.Screen.TextOf(v.View).SequenceEqual(new[] { "2" })), "the PIN pad");
                    foreach (var digit in new[] { "2", "5", "8", "0" })
                        app.Tap(Device.Screen.Views(app.Phone.TopActivity).Last(v => Device.Screen.TextOf(v.View).SequenceEqual(new[] { digit })).View);
                    app.WaitFor(() => app.ScreenName == "ShareController", "the share upsell after the payment");
                    Assert.Equal(paid + 1, app.Client.Billers.GetById(biller.Id).Payments.Count(p => p.BillId == bill.Id));
                    // The PIN ended the fingerprint scan: a later touch of the sensor finds none, and the screen stays.
                    var scanning = global::Android.Support.V4.Hardware.Fingerprint.FingerprintManagerCompat.Touch(true);
                    // This gives the app time to react to the sensor touch before the screen name
                    // is checked.
                    app.Phone.Settle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(3));
                    Assert.Equal("ShareController", app.ScreenName);
                    Assert.False(scanning);
                    Assert.Empty(app.Phone.Crashes);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("ANDROID_FINGERPRINTS", null);
            }
        }

        /// <summary>Home ▸ Account tab ▸ Recent payments ▸ the payment to the biller.</summary>
        private static void OpenRecentPayment(AppSession app, string biller)
        {
            // The home link is opened first so the helper starts from the same screen whatever was
            // showing before.
            app.Phone.Open("dorladex://open/home");
            app.WaitFor(() => app.ScreenName == "HomeScreenController", "home");
            // A bill still unpaid is highlighted over Home until "OK, got it".
            if (app.Phone.RunUntil(() => app.Shows(Strings.CommandOKGotIt), TimeSpan.FromSeconds(3)))
                app.Tap(Strings.CommandOKGotIt);
            app.Tap("Account");
            app.Tap(Strings.CommandViewRecentPaymentsShort);
            // The list must show the biller's name before it is tapped, since the name is what the
            // row is found by.
            app.WaitFor(() => app.ScreenName == "ViewRecentPaymentsController" && app.Shows(biller), "the recent payments");
            app.Tap(biller);
        }

        private static void OpenBill(AppSession app, Biller biller, Bill bill)
        {
            // The pay link is built from the ids, as services/{biller id}/bills/{bill id}/pay.
            app.Phone.Open("dorladex://open/services/" + biller.Id + "/bills/" + bill.Id + "/pay");
            app.WaitFor(() => app.ScreenName == "PayBillController", "the bill's screen");
        }

        /// <summary>
        /// The bill (with the coupon, if named, picked in its account picker) ▸ its options ▸ "Pay $84.17" ▸ the review's
        /// "Pay $84.17 …" button.
        /// </summary>
        private static void PayFromReview(AppSession app, Biller biller, Bill bill, string coupon = null)
        {
            OpenBill(app, biller, bill);
            app.WaitFor("Visa");
            if (coupon != null)
            {
                // Tapping the card row opens the account picker, where the coupon is chosen by its
                // label.
                app.Tap("Visa");
                app.Tap(coupon);
                app.WaitFor(() => app.ScreenName == "PayBillController" && app.Shows(coupon), "the coupon on the bill");
            }
            app.Tap(Options(app));
            app.Tap("Pay $84.17");
            // With a coupon, the review's title is the coupon format filled with the coupon's name
            // instead of "Review payment".
            app.WaitFor(coupon == null ? "Review payment" : string.Format(Strings.PayBillReviewCouponFormat, coupon));
            // The button is found by the prefix "Pay $84.17 " because its ending varies with the
            // date chosen. The trailing space leaves out the options' "Pay $84.17" item, and Last
            // takes the final match.
            app.Tap(Device.Screen.Views(app.Phone.TopActivity).Last(v => Device.Screen.TextOf(v.View).Any(t => t.StartsWith("Pay $84.17 "))).View);
        }

        /// <summary>The options (gear) button: the rightmost button of the navigation bar.</summary>
        private static View Options(AppSession app)
        {
            // Navigation bar buttons are found by runtime type name and ordered by at[0], the
            // horizontal position in the window. Last takes the rightmost one and throws if the
            // bar has none.
            return Device.Screen.Views(app.Phone.TopActivity).Select(v => v.View).Where(v => v.GetType().Name == "MBNavigationBarButton")
                .OrderBy(v => { var at = new int[2]; v.GetLocationInWindow(at); return at[0]; }).Last();
        }

        /// <summary>
        /// A user signed up from a ZIP code on the Start screen, then (through the app's client: the sign-up, profile,
        /// biller and account screens are other jobs' areas) registered, named (unless named is false), with rpower linked and synced and a card.
        /// </summary>
        private static (Biller Biller, Bill Bill, Account Card) ReadyToPay(AppSession app, bool named = true)
        {
            app.Tap(Strings.CommandGetStarted);
            // The zip code field's container is kept as a ViewGroup so its children can be
            // searched after typing.
            var zipCode = (ViewGroup)app.ViewWithText(Strings.SignUpZipCode);
            app.Type(Strings.SignUpZipCode, "94105");
            // The last visible child of that container is tapped to submit the zip code.
            app.Tap(Enumerable.Range(0, zipCode.ChildCount).Select(zipCode.GetChildAt).Last(v => v.Visibility == ViewStates.Visible));
            // Both conditions are needed: signed in and off the Start screen, so the next screen
            // has opened.
            app.WaitFor(() => app.Client.Status == DorladexClientStatus.SignedIn && app.ScreenName != "StartController", "the sign-up");
            app.NoInsurance();

            var client = app.Client;
            // Registration is done through the client; a null error means it succeeded.
            Assert.Null(app.Call<ServiceError>(done => client.RegisterUser("alex@example.com", "secret12", "alex@example.com", null, false, done)));
            // With named false, the profile stays without a name, which the name-request test
            // needs.
            if (named)
                Assert.Null(app.Call<ServiceError>(done => client.UpdateProfile(name: "Alex Rivera", address1: "1 Market St", city: "San Francisco", state: "CA", zipCode: "94105", callback: done)));
            // The callback's biller and error are wrapped into one tuple so Call can return both.
            var biller = app.Call<Tuple<Biller, ServiceError>>(done => client.AddService("rpower", new[] { "alex", "volts123" }, null, (b, e) => done(Tuple.Create(b, e))));
            Assert.Null(biller.Item2);
            // The status is ignored; the call only waits until the biller's sync has completed.
            app.Call<object>(done => client.MonitorServiceUntilCompleted(biller.Item1, status => done(status)));
            var card = app.Call<Tuple<Account, ServiceError>>(done => client.AddCardAccount(AccountOwnerType.Personal, "4111111111111111", "Alex Rivera", DateTime.Today.AddYears(2), "123", "1 Market St", null, "San Francisco", "CA", "94105", (a, e) => done(Tuple.Create(a, e))));
            Assert.Null(card.Item2);
            // The biller is read again from the client's list so the returned copy has the synced
            // bills; First throws if it is missing.
            var synced = client.Billers.First(b => b.Id == biller.Item1.Id);
            // The first unpaid bill is the one every test pays, skips or sets up.
            return (synced, synced.UnpaidBills.First(), card.Item1);
        }
    }
}
