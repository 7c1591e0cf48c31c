/*
 * Routes the app between its screens for a platform navigator. Each public method builds a
 * string-to-string parameter dictionary and passes it either to NavigateFull, which the subclass
 * runs on its own controller stack, or to NavigatePopup, which shows a popup over the current
 * controller. EntryPoint picks the start screen from the client's sign-in status, split-test group
 * and settings, together with a set of one-shot session flags. CompletePin, ViewDeepLinkUrl and
 * ViewDeviceNotification store blocked links and replay them through EntryPoint, and
 * ViewNavigationUri turns in-app paths into the same calls by trying an ordered list of regular
 * expressions. Result delegates are registered under an id written into the parameters, and popups
 * later reach them through the OnInvoke callback methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Dorladex.Analytics;
using Dorladex.Controllers;
using Dorladex.Controllers.Accounts;
using Dorladex.Controllers.Articles;
using Dorladex.Controllers.Billers;
using Dorladex.Controllers.Devices;
using Dorladex.Controllers.Help;
using Dorladex.Controllers.Interstitials;
using Dorladex.Controllers.Main;
using Dorladex.Controllers.Notifications;
using Dorladex.Controllers.Passwords;
using Dorladex.Controllers.Paydays;
using Dorladex.Controllers.Payments;
using Dorladex.Controllers.Pin;
using Dorladex.Controllers.Reminders;
using Dorladex.Controllers.Services;
using Dorladex.Controllers.Services.Bills;
using Dorladex.Controllers.Services.Payments;
using Dorladex.Controllers.Services.Statements;
using Dorladex.Controllers.Services.SubServices;
using Dorladex.Controllers.Settings;
using Dorladex.Controllers.Start;
using Dorladex.Controllers.StartNew;
using Dorladex.Controllers.Popups;
using Dorladex.Controllers.Support;
using Dorladex.Controllers.Support.Popups;
using Dorladex.Controllers.Tipping;
using Dorladex.Controllers.Usernames;
using Dorladex.Logging;
using Dorladex.Models;

namespace Dorladex.Navigation {
    /// <summary>
    /// Central screen router shared by the platform navigators. It decides the start screen, opens
    /// screens and popups by packing their inputs into string parameter dictionaries, maps in-app
    /// link paths to screens, and holds the delegates that popups call back with their results.
    /// Subclasses own the actual controller stack through the abstract members at the bottom.
    /// </summary>
    internal abstract class NavigatorBase : INavigator {
        /// <summary>
        /// Held for the whole life of the navigator and exposed to subclasses through Application.
        /// EntryPoint, CanShowNavigationUrl and ShowEnterPinController read its PinRequired flag,
        /// and CompletePin clears it. Its Controller member decides whether a link may open a
        /// popup, and its Marketing member feeds the marketing check.
        /// </summary>
        private readonly DorladexApplication application;
        private readonly DorladexLogger logger;
        /// <summary>
        /// Source of most decisions in this class: sign-in status, Settings and LocalSettings, the
        /// biller list, update info and the client-side PIN requirement. The router also writes
        /// through it when first run ends, and loads data through it before opening the next due
        /// bill or the next biller to link.
        /// </summary>
        private readonly DorladexClient client;
        /// <summary>
        /// Used only for sign-up events, from CompleteFirstRun's completion callback and from
        /// ViewDeviceNotification when first run is closed for the new start-screens test.
        /// </summary>
        private readonly IAnalyticsService analytics;

        /// <summary>
        /// One-shot session flags. Most Show*Controller helpers set their flag when they return
        /// true, so asking them is itself what uses up the chance to show that screen. Reset clears
        /// most of these flags on sign-out and account deletion.
        /// </summary>
        private bool hasSeenSignInFlow;
        /// <summary>
        /// Set by the EntryPoint branches that open home or a prompt in its place, and by
        /// CompletePin and ViewFirstRunStep. Besides hiding the cold-start prompts, it is one of
        /// the two flags that let CanShowNavigationUrl and CanShowDeepLinkUrl accept links at all.
        /// </summary>
        private bool hasSeenHomeScreen;
        /// <summary>
        /// Besides gating the update and updated notices, this flag is read by
        /// ShowMarketingNotificationController, so once it is set the marketing screen stays away
        /// for the rest of the navigator's life.
        /// </summary>
        private bool showedUpdateController;
        private bool showedEnvironmentController;
        /// <summary>
        /// Set by ShowNavigationUrl whenever a notification link is waiting, before the link is
        /// opened. ShowFirstRunController and ShowMarketingNotificationController both refuse once
        /// this is true.
        /// </summary>
        private bool showedNavigationUrl;
        /// <summary>
        /// The deep-link counterpart of showedNavigationUrl, set by ShowDeepLinkUrl and read by the
        /// same two helpers.
        /// </summary>
        private bool showedDeepLinkUrl;
        /// <summary>
        /// Set by CompleteFirstRun, not by ShowFirstRunController. EntryPoint passes it to the home
        /// screen as firstRun, and it keeps first run and the marketing screen from opening again
        /// until Reset.
        /// </summary>
        private bool showedFirstRunController;
        private bool showedMarketingNotificationController;
        /// <summary>
        /// Each phone prompt flag is set only by its own Show* helper at the moment that helper
        /// returns true. When EntryPoint skips the call because a popup is queued, the prompt keeps
        /// its chance for a later EntryPoint.
        /// </summary>
        private bool showedRegisterPhoneNumberController;
        private bool showedVerifyPhoneNumberController;
        /// <summary>
        /// Read only by ShowMarketingNotificationController, so a terms screen shown in this
        /// session keeps the marketing screen away until Reset.
        /// </summary>
        private bool showedTermsUpdatedController;

        /// <summary>
        /// Pending targets. navigationUrl and deepLinkUrl hold a link that arrived before it could
        /// be shown (signed out, PIN pending, no screen seen yet). popupUrl holds a link whose
        /// target is a popup that could not be shown yet; it is handed to the home screen as
        /// ShowNavigationUrl.
        /// </summary>
        private string navigationUrl;
        /// <summary>
        /// Written by ViewDeepLinkUrl when CanShowDeepLinkUrl refuses, replayed by CompletePin or
        /// EntryPoint, and dropped without being shown when EntryPoint starts first run.
        /// </summary>
        private string deepLinkUrl;
        /// <summary>
        /// Written only by the popup branches of ViewNavigationUri. EntryPoint's final branch hands
        /// it to the home screen as ShowNavigationUrl and clears it, while the update and first-run
        /// branches set it to null without showing it.
        /// </summary>
        private string popupUrl;

        /// <summary>
        /// Delegates for open popups and pickers, keyed by the GUID stored under "_CallbackID" in
        /// that screen's parameters.
        /// </summary>
        private Dictionary<string, NavigatorCallbacks> callbacks;

        /// <summary>
        /// Asks the subclass's stack each time it is read, so the answer reflects the stack at the
        /// moment CanShowNavigationUrl or CanShowDeepLinkUrl runs, not when the PIN screen was
        /// opened.
        /// </summary>
        public bool IsViewingPinEntry => StackContains<EnterPinController>();
        /// <summary>
        /// False when there is no current controller as well as when the controller says no, so
        /// popup links are queued in popupUrl instead of being shown.
        /// </summary>
        protected bool CanShowDeepLinkOrNotificationPopup => application.Controller?.CanShowDeepLinkOrNotificationPopup == true;
        protected DorladexApplication Application => application;
        protected DorladexLogger Logger => logger;

        /// <summary>
        /// Only the callback dictionary is created here. Every one-shot flag starts false and every
        /// pending link starts null, so the first EntryPoint runs the full start sequence.
        /// </summary>
        protected NavigatorBase(DorladexApplication application, IAnalyticsService analytics, DorladexClient client, DorladexLogger logger) {
            this.analytics = analytics;
            this.application = application;
            callbacks = new Dictionary<string, NavigatorCallbacks>();
            this.client = client;
            this.logger = logger;
        }

        /// <summary>
        /// Returns the navigator to a fresh-session state so the next EntryPoint runs the full
        /// start sequence again. Called from SignOut and DeleteAccountCompleted.
        /// </summary>
        public void Reset() {
            // The callbacks dictionary is left alone, so delegates registered for popups that are
            // still open keep their entries across a reset.
            hasSeenSignInFlow = false;
            hasSeenHomeScreen = false;
            showedDeepLinkUrl = false;
            showedNavigationUrl = false;
            showedEnvironmentController = false;
            showedFirstRunController = false;
            showedMarketingNotificationController = false;
            showedRegisterPhoneNumberController = false;
            showedTermsUpdatedController = false;
            showedVerifyPhoneNumberController = false;
            // Pending links are dropped as well, so a notification or deep link that arrived
            // before sign-out is not replayed by the next EntryPoint.
            deepLinkUrl = null;
            navigationUrl = null;
            popupUrl = null;
        }

        public void ViewSplashScreen() {
            Navigate<SplashController>();
        }

        /// <summary>
        /// The call is positional. The single true near the start and FirstRunProgress.Complete are
        /// the values being set, and every null leaves its setting unchanged. Sign-up analytics
        /// fire only in the completion callback.
        /// </summary>
        public void CompleteFirstRun() {
            client.UpdateSettings(null, null, null, null, null, null, null, null, null, null, true,
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null,
                FirstRunProgress.Complete, true, true, null, null, null,
                e => analytics.OnSignUpCompleted());
            // Must be set before EntryPoint, or ShowFirstRunController would still see
            // FirstRunViewed unset and open first run again.
            showedFirstRunController = true;
            // EntryPoint now chooses the next screen. Because showedFirstRunController is set,
            // first run and the marketing screen are skipped, and the home branch sends
            // FirstRun=True to the home screen.
            EntryPoint();
        }

        /// <summary>
        /// Runs after a correct PIN. A link that was held back by the PIN takes priority, then a
        /// fresh launch continues the start sequence, and otherwise the PIN screen is simply
        /// popped.
        /// </summary>
        public void CompletePin(bool fromLaunch) {
            // Cleared before anything else, so Application.PinRequired no longer forces
            // EntryPoint's PIN branch and no longer makes CanShowNavigationUrl refuse the links
            // replayed below.
            Application.PinRequired = false;
            // ShowNavigationUrl and ShowDeepLinkUrl also mark the link as shown, which later
            // blocks the first-run and marketing screens for this session.
            if (ShowNavigationUrl()) {
                // The stack is cleared before the link's screen opens, in the same order
                // EntryPoint and ViewDeepLinkUrl use for stored links.
                ClearStack();
                // Marking home as seen keeps the EntryPoint call below, and any later one, from
                // putting the terms, update, phone or marketing prompts over the link.
                hasSeenHomeScreen = true;
                // Opened with refresh off. The pending field is cleared once the link is opened.
                ViewNavigationUri(navigationUrl, false, true);
                navigationUrl = null;
                // The link pointed at a popup that could not open yet. EntryPoint reaches the home
                // screen, which receives popupUrl.
                if (popupUrl != null) {
                    EntryPoint();
                }
            } else if (ShowDeepLinkUrl()) {
                // Reached only when no notification link was waiting, so at most one stored link
                // is opened per CompletePin; a deep link left behind waits for a later EntryPoint.
                ClearStack();
                hasSeenHomeScreen = true;
                ViewNavigationUri(deepLinkUrl, false, true);
                deepLinkUrl = null;
                if (popupUrl != null) {
                    EntryPoint();
                }
            } else if (fromLaunch) {
                // With no stored link, a PIN entered at launch hands control back to EntryPoint so
                // the start sequence can choose the next screen.
                EntryPoint();
            } else {
                // A PIN asked for outside launch is closed with Back, returning to whatever screen
                // the subclass has beneath it.
                Back();
            }
        }

        /// <summary>
        /// Registers only a completion delegate. A cancel from this popup removes the entry and
        /// just logs, because no cancel delegate was given.
        /// </summary>
        public void ViewConnectivityPopup(Action callback) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, null);
            NavigatePopup<ConnectivityPopup>(parameters);
        }

        /// <summary>
        /// Picks the start screen. The order is fixed: password-reset code, sign-in, PIN, changed
        /// terms, pending notification link, app update notice, phone verification, first run,
        /// pending deep link, phone registration, marketing, and finally home. Each branch that
        /// returns first sets hasSeenHomeScreen so later calls skip the one-time prompts.
        /// </summary>
        public void EntryPoint() {
            logger.LogInfo("Navigator", "Navigating to EntryPoint.");

            // A reset that was started but not finished resumes at the code screen. This happens
            // only before home has been seen in this session.
            if (!hasSeenHomeScreen && client.LocalSettings.PasswordResetInitiated) {
                // While PasswordResetInitiated stays set and home has not been seen, every
                // EntryPoint lands here, whether or not the user is signed in, and none of the
                // later branches run.
                Navigate<PasswordResetCodeController>();
            } else if (client.Status != DorladexClientStatus.SignedIn) {
                // Users in the new-start-screens split test get the new start flow. The same test
                // picks the first-run flow below.
                if (client.LocalSettings.HasSplitTestGroup(SplitTestGroups4.SplitTestNewStartScreensMask)) {
                    // The new start flow. The same split-test group later makes EntryPoint use
                    // ViewNewFirstRunStep instead of the legacy first-run router.
                    ViewStartNew();
                } else {
                    // FromSignOut=False is sent because this start comes from EntryPoint rather
                    // than from the sign-out path.
                    ViewStart(false);
                }
            } else {
                // A PIN is forced when one is required, and also on the very first pass of a
                // session (no sign-in flow, no home) if the client needs one. Returning here
                // resumes the sequence from CompletePin.
                if (Application.PinRequired || (!hasSeenSignInFlow && !hasSeenHomeScreen)) {
                    // ShowEnterPinController also checks the client's own PIN flag. When neither
                    // flag is set, this block falls through and the start sequence carries on
                    // without a PIN screen.
                    if (ShowEnterPinController()) {
                        // ViewPinEntry defers the push until any running transition has finished,
                        // but EntryPoint returns at once; CompletePin(true) later picks the
                        // sequence up again.
                        ViewPinEntry(true);
                        return;
                    }
                }

                // Never combined with the pending links. Changed terms win, and those links stay
                // stored for a later EntryPoint.
                if (!hasSeenHomeScreen && ShowTermsUpdatedController()) {
                    // hasSeenHomeScreen is set even though home is not shown, so the terms check
                    // cannot fire again in this session until Reset clears the flag.
                    hasSeenHomeScreen = true;
                    Navigate<TermsUpdatedController>();
                    return;
                }

                if (ShowNavigationUrl()) {
                    hasSeenHomeScreen = true;
                    ClearStack();
                    // refresh is true, and the link counts as coming from a notification, so a
                    // popup target gets queued into popupUrl instead of opening over the cleared
                    // stack.
                    // Cleared first: a link that matches nothing falls back to EntryPoint.
                    string pending = navigationUrl;
                    navigationUrl = null;
                    ViewNavigationUri(pending, true, true);
                    // Stop only if the link opened a full screen. If a popup was queued, carry on
                    // so the home screen is built under it.
                    if (string.IsNullOrEmpty(popupUrl)) {
                        // With a popup queued, showedNavigationUrl and hasSeenHomeScreen now hold
                        // back first run and every cold-start prompt, so control reaches the home
                        // branch that receives popupUrl, unless a deep link is also waiting and
                        // opens first.
                        return;
                    }
                }

                // Update screens only appear on a cold start, not right after an explicit sign-in.
                if (!hasSeenHomeScreen && !hasSeenSignInFlow) {
                    if (ShowUpdateController()) {
                        // With a popup link waiting, the optional update notice gives way, and
                        // only a required update still takes over. Opening the update screen drops
                        // the queued popup.
                        if (string.IsNullOrEmpty(popupUrl) || ShowUpdateControllerRequired()) {
                            hasSeenHomeScreen = true;
                            Navigate<UpdateController>();
                            popupUrl = null;
                            return;
                        }
                    } else if (string.IsNullOrEmpty(popupUrl) && ShowUpdatedController()) {
                        // Reached when no newer version is offered or the shared update flag is
                        // already set. A waiting popup link also keeps this notice back, so the
                        // link is not pushed aside by it.
                        hasSeenHomeScreen = true;
                        Navigate<UpdatedController>();
                        return;
                    }
                }

                // popupUrl is tested before ShowVerifyPhoneNumberController for the same reason:
                // the helper uses up its one chance only when it is actually going to be shown.
                if (!hasSeenSignInFlow && !hasSeenHomeScreen && string.IsNullOrEmpty(popupUrl) && ShowVerifyPhoneNumberController()) {
                    hasSeenHomeScreen = true;
                    // The verification prompt has no screen of its own here; the home screen
                    // receives ShowVerify=True instead.
                    ViewHomeScreen(showVerify: true);
                    return;
                }

                // First run is skipped once any notification or deep link was shown this session,
                // so a pending deep link is dropped rather than shown after first run.
                if (ShowFirstRunController()) {
                    deepLinkUrl = null;
                    var s = client.Settings;
                    if (s.HasSplitTestGroup(SplitTestGroups4.SplitTestNewStartScreensMask)) {
                        // The new flow resumes from client.Settings.FirstRunProgress, so the
                        // biller counts used by the legacy branch below play no part in it.
                        ViewNewFirstRunStep();
                    } else {
                        // Suggestion and MyProviders entries do not count as billers the user has,
                        // and a local-bank Base biller is tracked separately for step selection.
                        var anyBiller = client.Billers.Any(b => b.Type != BillerType.Suggestion && b.Type != BillerType.MyProviders);
                        var anyBase = client.Billers.Any(b => b.Type == BillerType.Base && b.Category == BillerCategory.LocalBank);
                        var inLinkBillers = client.LocalSettings.IsInFirstRunLinkBillers;
                        // GetNextFirstRunStep turns these three facts into a legacy FirstRunStep,
                        // and ViewFirstRunStep maps that step to a screen or ends first run.
                        var step = s.GetNextFirstRunStep(anyBiller, anyBase, inLinkBillers);
                        ViewFirstRunStep(step);
                    }
                    // The first-run screens do not take the popup link, so it is dropped.
                    popupUrl = null;
                    return;
                }

                if (ShowDeepLinkUrl()) {
                    logger.LogInfo("NavigatorBase", "Should show deep link URL. URL={0}", deepLinkUrl);
                    hasSeenHomeScreen = true;
                    ClearStack();
                    // Same as the notification link: refresh on, and a popup target is queued into
                    // popupUrl instead of opening.
                    string pending = deepLinkUrl;
                    deepLinkUrl = null;
                    ViewNavigationUri(pending, true, true);
                    if (string.IsNullOrEmpty(popupUrl)) {
                        return;
                    }
                    logger.LogInfo("NavigatorBase", "Queueing deep link URL. URL={0}", popupUrl);
                }

                // Registration is only suggested on a cold start without a pending popup.
                // ShowRegisterPhoneNumberController also requires the account to be more than
                // seven days old.
                if (!hasSeenSignInFlow && !hasSeenHomeScreen && string.IsNullOrEmpty(popupUrl) && ShowRegisterPhoneNumberController()) {
                    // Like the verify prompt, registration rides on the home screen, here as
                    // ShowRegister=True.
                    hasSeenHomeScreen = true;
                    ViewHomeScreen(showRegister: true);
                    return;
                }

                // Marketing comes last among the one-time prompts, and its helper refuses once any
                // other one-shot screen has been shown.
                if (!hasSeenSignInFlow && !hasSeenHomeScreen && string.IsNullOrEmpty(popupUrl) && ShowMarketingNotificationController()) {
                    hasSeenHomeScreen = true;
                    Navigate<MarketingNotificationController>();
                    return;
                }

                // Reached when nothing else claimed the launch. The upsell shows only on the first
                // home screen of the session and only when no popup link is being handed over.
                // popupUrl is cleared because the home screen now owns it.
                var showPopup = popupUrl;
                var showUpsell = string.IsNullOrEmpty(showPopup) && !hasSeenHomeScreen;
                popupUrl = null;
                hasSeenHomeScreen = true;
                // firstRun is true only once CompleteFirstRun has run in this session. It is sent
                // together with any upsell or popup link, not in place of them.
                ViewHomeScreen(showUpsell: showUpsell, showNavigationUrl: showPopup, firstRun: showedFirstRunController);
            }
        }

        /// <summary>
        /// Maps the saved FirstRunProgress (new start-screens test) to its screen. Complete and
        /// unknown values navigate nowhere, so the caller sees no change.
        /// </summary>
        public void ViewNewFirstRunStep() {
            var s = client.Settings;
            // Each known progress value opens exactly one full screen with the default forward
            // animation; the saved value is read once before the switch.
            switch (s.FirstRunProgress) {
                case FirstRunProgress.Start:
                    FirstRunGetOrganized();
                    break;
                case FirstRunProgress.PickBillers:
                    FirstRunPickBillers();
                    break;
                case FirstRunProgress.PickBillersLocal:
                    FirstRunPickBillersLocal();
                    break;
                case FirstRunProgress.PickBillersAll:
                    FirstRunPickBillersAll();
                    break;
                case FirstRunProgress.AddPayday:
                    FirstRunAddPayday();
                    break;
                case FirstRunProgress.AddAccount:
                    // AddAccount opens the track screen with no payday days, so it gets no
                    // PaydayDays parameter.
                    FirstRunTrack(null);
                    break;
                case FirstRunProgress.Notifications:
                    FirstRunNotifications();
                    break;
                case FirstRunProgress.LinkBillers:
                    FirstRunLinkBillers();
                    break;
                case FirstRunProgress.ConfigureNotifications:
                    FirstRunConfigureNotifications();
                    break;
                case FirstRunProgress.SignUp:
                    FirstRunSignUp();
                    break;
                case FirstRunProgress.AddReminder:
                    // AddReminder progress opens the configure-billers screen rather than an
                    // add-reminder screen, again passing no payday days.
                    FirstRunConfigureBills(null);
                    break;
                case FirstRunProgress.ConfigureNotificationChannels:
                    FirstRunConfigureNotificationChannels();
                    break;
                case FirstRunProgress.Complete:
                default:
                    break;
            }
        }

        /// <summary>
        /// Legacy first-run step router. Every destination gets FirstRun=True.
        /// ConfigureNotifications and any unknown step end first run through CompleteFirstRun.
        /// </summary>
        public void ViewFirstRunStep(FirstRunStep step) {
            // Set first so that an EntryPoint later in this flow skips the cold-start prompts.
            hasSeenHomeScreen = true;
            // All cases share this one dictionary, so the LinkBillers case ends up sending both
            // FirstRun=True and SyncBillers=True.
            var parameters = new Dictionary<string, string> {{"FirstRun", "True"}};
            switch (step) {
                case FirstRunStep.Notifications:
                    Navigate<AskIntentController>(parameters);
                    break;
                case FirstRunStep.AddPayday:
                    Navigate<AddPaydayController>(parameters);
                    break;
                case FirstRunStep.AddAccount:
                    Navigate<AddAccountController>(parameters);
                    break;
                case FirstRunStep.PickBillers:
                    Navigate<PickBillersController>(parameters);
                    break;
                case FirstRunStep.SyncInfo:
                    // SyncInfo opens the sync-choice screen with only FirstRun, without the
                    // AccountID that the AddAccountSyncChoice methods send.
                    Navigate<AddAccountSyncChoiceController>(parameters);
                    break;
                case FirstRunStep.LinkBillers:
                    // First-run linking also asks the screen to sync the billers.
                    parameters["SyncBillers"] = "True";
                    Navigate<LinkBillersController>(parameters);
                    break;
                case FirstRunStep.ConfigureNotifications:
                default:
                    // No screen is opened here directly. CompleteFirstRun calls EntryPoint, and
                    // because hasSeenHomeScreen was set above, that run skips the cold-start
                    // prompts.
                    CompleteFirstRun();
                    break;
            }
        }

        public void ViewEnvironment() {
            // Opened without animation, as both start screens are, because in debug builds it
            // appears where a start screen would otherwise be.
            Navigate<EnvironmentController>(null, DorladexControllerAnimation.None);
        }

        /// <summary>
        /// In debug builds the environment picker comes first, once per session. Otherwise the
        /// sign-in flow is marked seen, which later blocks the cold-start prompts and lets pending
        /// links open.
        /// </summary>
        public void ViewStart(bool fromSignOut) {
            // When the environment screen is shown, hasSeenSignInFlow stays false. A later call
            // finds showedEnvironmentController set and goes on to the start screen.
            if (ShowEnvironmentController()) {
                ViewEnvironment();
                return;
            }

            // bool.ToString gives "True" or "False".
            var parameters = new Dictionary<string, string> {{"FromSignOut", fromSignOut.ToString()}};
            // Marking the sign-in flow as seen lets CanShowNavigationUrl and CanShowDeepLinkUrl
            // accept links and stops EntryPoint's first-pass PIN check from firing, since that
            // check needs both seen flags false.
            hasSeenSignInFlow = true;
            // Namespace-qualified to pick the Start controller, since a StartController also
            // exists under StartNew.
            Navigate<Controllers.Start.StartController>(parameters, DorladexControllerAnimation.None);
        }

        /// <summary>
        /// Same environment gate and sign-in flag as ViewStart, but the new start screen gets no
        /// parameters at all.
        /// </summary>
        public void ViewStartNew() {
            if (ShowEnvironmentController()) {
                ViewEnvironment();
                return;
            }

            hasSeenSignInFlow = true;
            Navigate<Controllers.StartNew.StartController>(null, DorladexControllerAnimation.None);
        }

        /// <summary>
        /// These first-run helpers open their screens with no parameters; ViewNewFirstRunStep calls
        /// them according to the saved progress value.
        /// </summary>
        public void FirstRunGetOrganized() {
            Navigate<FirstRunGetOrganizedController>();
        }

        public void FirstRunPickBillers() {
            Navigate<FirstRunPickBillersController>();
        }

        public void FirstRunPickBillersLocal() {
            Navigate<FirstRunPickBillersLocalController>();
        }

        public void FirstRunPickBillersAll() {
            Navigate<FirstRunPickBillersAllController>();
        }

        public abstract void ReviewSystemPrompt();

        /// <summary>
        /// The picked record comes back through the popup's callback. The category is sent in its
        /// serialized form.
        /// </summary>
        public void FirstRunPickBillersSearch(BillerCategory category, Action<Record> callback) {
            var parameters = new Dictionary<string, string>();
            parameters["Category"] = category.ToSerializedString();
            AddCallbacks(parameters, callback, null);
            NavigatePopup<FirstRunPickBillersSearchPopup>(parameters);
        }

        public void FirstRunAddPayday() {
            Navigate<FirstRunAddPaydayController>();
        }

        /// <summary>
        /// Days are sent comma-joined; for example 1 and 15 become "1,15". Null or empty arrays
        /// leave the key out.
        /// </summary>
        public void FirstRunTrack(int[] paydayDays) {
            var parameters = new Dictionary<string, string>();
            if (paydayDays != null && paydayDays.Length > 0) {
                parameters["PaydayDays"] = string.Join(",", paydayDays);
            }
            Navigate<FirstRunTrackController>(parameters);
        }

        /// <summary>
        /// Packs payday days exactly as FirstRunTrack does, but opens the configure-billers screen;
        /// ViewNewFirstRunStep calls it with null.
        /// </summary>
        public void FirstRunConfigureBills(int[] paydayDays) {
            var parameters = new Dictionary<string, string>();
            if (paydayDays != null && paydayDays.Length > 0) {
                parameters["PaydayDays"] = string.Join(",", paydayDays);
            }
            Navigate<FirstRunConfigureBillersController>(parameters);
        }

        public void FirstRunLinkBillers() {
            Navigate<FirstRunLinkBillersController>();
        }

        /// <summary>
        /// Registers a confirm and a cancel delegate under one id. Whichever the popup reports
        /// first removes the entry, so a cancel arriving after completion finds nothing.
        /// </summary>
        public void FirstRunLinkBillersSkipPrompt(Action callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<FirstRunLinkBillersSkipPopup>(parameters);
        }

        public void FirstRunNotifications() {
            Navigate<FirstRunNotificationsController>();
        }

        public void FirstRunConfigureNotifications() {
            Navigate<FirstRunConfigureNotificationsController>();
        }

        public void FirstRunConfigureNotificationChannels() {
            Navigate<FirstRunConfigureNotificationChannelsController>();
        }

        public void FirstRunSignUp() {
            Navigate<FirstRunSignUpController>();
        }

        /// <summary>
        /// Every option is written only when set, so a plain call opens home with an empty
        /// dictionary; for example showVerify alone sends just ShowVerify=True.
        /// </summary>
        public void ViewHomeScreen(bool showRegister = false, bool showVerify = false, bool showUpsell = false, string showNavigationUrl = null, bool firstRun = false, HomeScreenView? view = null) {
            var parameters = new Dictionary<string, string>();
            if (showRegister) {
                parameters["ShowRegister"] = "True";
            }
            if (showVerify) {
                parameters["ShowVerify"] = "True";
            }
            if (showUpsell) {
                parameters["ShowUpsell"] = "True";
            }
            if (showNavigationUrl != null) {
                // The link string is passed on whenever it is not null, while the boolean options
                // are written only when true.
                parameters["ShowNavigationUrl"] = showNavigationUrl;
            }
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            if (view != null) {
                // Sent as the enum's name, for example "Bills" for HomeScreenView.Bills, not as
                // its number.
                parameters["View"] = view.Value.ToString();
            }
            Navigate<HomeScreenController>(parameters);
        }

        public void ViewWelcomePopup() {
            // Shown without parameters, without callbacks and without animation.
            NavigatePopup<WelcomePopup>(null, false);
        }

        public void ConnectBillers() {
            Navigate<ConnectBillersController>();
        }

        /// <summary>
        /// The stack is unwound to the nearest entry-point screen, or the subclass falls back to
        /// the entry point when none is on the stack.
        /// </summary>
        public void BackToEntryPoint() {
            logger.LogInfo("Navigator", "Navigating back until entry point.");
            BackToControllerOrEntryPoint<IEntryPointController>();
        }

        public void BackToAccountsOrEntryPoint() {
            logger.LogInfo("Navigator", "Navigating back until accounts or entry point.");
            BackToControllerOrEntryPoint<AccountsController>();
        }

        /// <summary>
        /// The first matching screen wins, in this order: connect billers, link billers, pick
        /// billers.
        /// </summary>
        public void BackToFirstRunOrEntryPoint() {
            logger.LogInfo("Navigator", "Navigating back until first run or entry point.");
            // StackContains is asked first so the subclass unwinds to a screen that is actually
            // present; only the pick-billers case can end up at the entry point fallback.
            if (StackContains<ConnectBillersController>()) {
                BackToControllerOrEntryPoint<ConnectBillersController>();
            } else if (StackContains<LinkBillersController>()) {
                BackToControllerOrEntryPoint<LinkBillersController>();
            } else {
                BackToControllerOrEntryPoint<PickBillersController>();
            }
        }

        /// <summary>
        /// Each BackTo*OrEntryPoint helper logs its target and names one controller type; how far
        /// to unwind is left to the subclass.
        /// </summary>
        public void BackToInvitesOrEntryPoint() {
            logger.LogInfo("Navigator", "Navigating back until invites or entry point.");
            BackToControllerOrEntryPoint<ShareController>();
        }

        public void BackToBillersOrEntryPoint() {
            logger.LogInfo("Navigator", "Navigating back until billers or entry point.");
            BackToControllerOrEntryPoint<BillersController>();
        }

        public void BackToSettingsAccountOrEntryPoint() {
            logger.LogInfo("Navigator", "Navigating back until Account (Settings) or entry point.");
            BackToControllerOrEntryPoint<Controllers.Settings.AccountController>();
        }

        public void BackToHelpOrEntryPoint() {
            logger.LogInfo("Navigator", "Navigating back until Help or entry point.");
            BackToControllerOrEntryPoint<HelpController>();
        }

        public void BackToAutoPayOrEntryPoint() {
            logger.LogInfo("Navigator", "Navigating back until autopay or entry point.");
            BackToControllerOrEntryPoint<AutoPayController>();
        }

        /// <summary>
        /// Passes false for navigateToEntryPointIfExternal; the subclass carries out the launch.
        /// </summary>
        public void Launch(string url) {
            Launch(url, false);
        }

        public abstract void Launch(Contact contact, string displayName, string accountNumber);

        /// <summary>
        /// Title defaults to an empty string, so the key is always present.
        /// </summary>
        public void LaunchInBrowserOverlay(string url, bool navBarVisible = true, string title = "") {
            var parameters = new Dictionary<string, string>();
            parameters["Url"] = url;
            parameters["NavBar"] = navBarVisible ? "True" : "False";
            parameters["Title"] = title;
            NavigatePopup<BrowserPopup>(parameters);
        }

        public abstract void Launch(string url, bool navigateToEntryPointIfExternal);

        /// <summary>
        /// Platforms that can lock the screen override this. The base class throws.
        /// </summary>
        public virtual void LockScreen() {
            throw new NotSupportedException();
        }

        public void UpdateProfile() {
            Navigate<UpdateProfileController>();
        }

        public void UpdateProfileForPayBill() {
            // Same update-profile screen as UpdateProfile, with PayBill=True added.
            var parameters = new Dictionary<string, string>();
            parameters["PayBill"] = "True";
            Navigate<UpdateProfileController>(parameters);
        }

        public void ViewNotificationsSettingsHelp() {
            NavigatePopup<NotificationSettingsHelpPopup>();
        }

        public void AddAccount() {
            Navigate<AddAccountController>();
        }

        /// <summary>
        /// AccountType uses the serialized string form here, whereas the Choose* pickers further
        /// down send their enums as integers.
        /// </summary>
        public void AddAccount(AccountType type) {
            var parameters = new Dictionary<string, string>();
            parameters["AccountType"] = type.ToSerializedString();
            Navigate<AddAccountController>(parameters);
        }

        /// <summary>
        /// Goes through Navigate rather than NavigatePopup, so the subclass pushes it on its stack.
        /// The created Account returns through callback, and a cancel reaches callbackCancel.
        /// </summary>
        public void AddAccountForSubscription(AccountType type, Action<Account> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            parameters["AccountType"] = type.ToSerializedString();
            parameters["Subscription"] = "True";
            AddCallbacks(parameters, callback, callbackCancel);
            Navigate<AddAccountPopupController>(parameters);
        }

        /// <summary>
        /// BillID is sent only for a real bill, since an empty payable has no bill. The amount uses
        /// the invariant culture, so 12.5 is always sent as "12.5" and never "12,5".
        /// </summary>
        public void AddAccountForPayBill(Payable payable, decimal? amount, Action<PayableAccount> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            // BillerID and SubServiceID are always written, even when the payable holds null for
            // them.
            parameters["BillerID"] = payable.BillerId;
            parameters["SubServiceID"] = payable.SubServiceId;
            if (!payable.Empty) {
                parameters["BillID"] = payable.Id;
            }
            if (amount != null) {
                parameters["Amount"] = amount.Value.ToString(CultureInfo.InvariantCulture);
            }
            AddCallbacks(parameters, callback, callbackCancel);
            Navigate<PayBillChooseNewAccountController>(parameters);
        }

        /// <summary>
        /// Both subtype and the account type derived from it are sent.
        /// </summary>
        public void AddAccountForPayBill(AccountSubtype subtype, Payable payable, Action<Account> callback, Action callbackCancel) {
            var accountType = subtype.GetAccountType();
            var parameters = new Dictionary<string, string>();
            parameters["AccountSubtype"] = subtype.ToSerializedString();
            parameters["AccountType"] = accountType.ToSerializedString();
            // This overload sends the biller id under ServiceID rather than BillerID, and writes
            // BillID even for an empty payable.
            parameters["ServiceID"] = payable.BillerId;
            parameters["BillID"] = payable.Id;
            AddCallbacks(parameters, callback, callbackCancel);
            Navigate<AddAccountPopupController>(parameters);
        }

        public void AddAccountSync(Account account, Record record, bool newAccount, bool firstRun) {
            var parameters = new Dictionary<string, string>();
            parameters["AccountSync"] = "true";
            parameters["RecordID"] = record.Id;
            if (newAccount) {
                parameters["AccountNew"] = "true";
            }
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            Navigate<AddBillerController>(parameters);
        }

        public void AddAccountSyncChoice(Account account, bool newAccount) {
            var parameters = new Dictionary<string, string>();
            parameters["AccountID"] = account.Id;
            if (newAccount) {
                parameters["New"] = "true";
            }
            Navigate<AddAccountSyncChoiceController>(parameters);
        }

        public void AddAccountSyncChoiceAfterPayBill(Payable payable, PayableAccount account, PayableDate date, bool firstBill) {
            var parameters = new Dictionary<string, string>();
            parameters["AccountID"] = account.AccountId;
            parameters["FromPayBill"] = "True";
            parameters["PayBillId"] = payable.Id;
            // Uses the "o" round-trip format (ISO 8601 with offset). date.Date must have a value
            // or this throws.
            parameters["PayBillDate"] = date.Date.Value.ToString("o");
            // Always written, as True or False, unlike most flags in this class, which are left
            // out when false.
            parameters["PayBillFirst"] = firstBill ? "True" : "False";
            Navigate<AddAccountSyncChoiceController>(parameters);
        }

        public void AddAccountSyncHelp(Account account) {
            var parameters = new Dictionary<string, string>();
            parameters["AccountID"] = account.Id;
            Navigate<AddAccountSyncHelpController>(parameters);
        }

        public void AddPayday() {
            Navigate<AddPaydayController>();
        }

        public void AddPin() {
            Navigate<AddPinController>();
        }

        /// <summary>
        /// A null record sends no RecordID; firstRun adds FirstRun=True.
        /// </summary>
        public void AddReminder(Record record, bool firstRun) {
            var parameters = new Dictionary<string, string>();
            if (record != null) {
                parameters["RecordID"] = record.Id;
            }
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            Navigate<AddReminderController>(parameters);
        }

        /// <summary>
        /// Sends RecordID when the biller has one, otherwise its website URL if any. SuggestionID
        /// is added for suggestion billers, and the nickname only when it is set.
        /// </summary>
        public void AddReminder(Biller biller, bool firstRun) {
            var parameters = new Dictionary<string, string>();
            if (biller != null) {
                if (!string.IsNullOrEmpty(biller.RecordId)) {
                    parameters["RecordID"] = biller.RecordId;
                } else if (!string.IsNullOrEmpty(biller.GetWebsiteUrl())) {
                    parameters["WebsiteUrl"] = biller.GetWebsiteUrl();
                }
                if (biller.Type.IsSuggestion()) {
                    parameters["SuggestionID"] = biller.Id;
                }
                if (!string.IsNullOrEmpty(biller.Nickname)) {
                    parameters["Nickname"] = biller.Nickname;
                }
                // The category is written for every non-null biller, even when neither a record id
                // nor a website URL was found.
                parameters["BillerCategory"] = biller.Category.ToSerializedString();
            }
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            Navigate<AddReminderController>(parameters);
        }

        public void ViewShard(Shard shard) {
            // Follows the shard's link with refresh on. It is not marked as coming from a link, so
            // popup targets open at once instead of being queued.
            ViewNavigationUri(shard.Uri, true);
        }

        /// <summary>
        /// A balance tile that names both a service and a sub-service opens that sub-service
        /// directly. Otherwise it follows its link.
        /// </summary>
        public void ViewBalanceShard(BalanceShard shard) {
            if (!string.IsNullOrEmpty(shard.ServiceId) && !string.IsNullOrEmpty(shard.SubServiceId)) {
                // Only the ids are set on these new objects, which is all ViewSubService writes
                // into its parameters.
                ViewSubService(new Biller {Id = shard.ServiceId}, new SubService {Id = shard.SubServiceId});
                return;
            }

            ViewNavigationUri(shard.Uri, true);
        }

        /// <summary>
        /// Each SuggestionUpsellPopup opener sends a single key: the suggestion id from a shard or
        /// a biller, ToLinkBillers, or ToChooseService.
        /// </summary>
        public void ViewSuggestionUpsell(Shard shard) {
            var parameters = new Dictionary<string, string>();
            parameters["SuggestionID"] = shard.SuggestionId;
            NavigatePopup<SuggestionUpsellPopup>(parameters);
        }

        public void ViewSuggestionUpsell(Biller biller) {
            var parameters = new Dictionary<string, string>();
            parameters["SuggestionID"] = biller.Id;
            NavigatePopup<SuggestionUpsellPopup>(parameters);
        }

        public void ViewSuggestionUpsellToLinkBillers() {
            var parameters = new Dictionary<string, string>();
            parameters["ToLinkBillers"] = "True";
            NavigatePopup<SuggestionUpsellPopup>(parameters);
        }

        public void ViewSuggestionUpsellToChooseService() {
            var parameters = new Dictionary<string, string>();
            parameters["ToChooseService"] = "True";
            NavigatePopup<SuggestionUpsellPopup>(parameters);
        }

        public void ViewStatement(string billerId, string documentId) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerId"] = billerId;
            parameters["DocumentId"] = documentId;
            // A full controller shown with the popup animation through Navigate, rather than a
            // popup through NavigatePopup.
            Navigate<ViewStatementPopup>(parameters, DorladexControllerAnimation.Popup);
        }

        public void ViewStatementEnrollment() {
            Navigate<StatementEnrollController>();
        }

        /// <summary>
        /// These overloads always go to the branded popup flow.
        /// </summary>
        public void AddService(Record record, BillerCategory category, RecordType type, bool firstRun) {
            AddServiceBranded(record, category, type, firstRun);
        }

        public void AddService(Biller biller, RecordType type, bool firstRun) {
            AddServiceBranded(biller, type, firstRun);
        }

        public void AddService(SuggestedRecord record, BillerCategory category, RecordType type, bool firstRun) {
            AddServiceBranded(record, category, type, firstRun);
        }

        /// <summary>
        /// Every branded add writes Fast=True. This record overload also sends the category, the
        /// record id and the serialized record type.
        /// </summary>
        public void AddServiceBranded(Record record, BillerCategory category, RecordType type, bool firstRun) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerCategory"] = category.ToSerializedString();
            parameters["Fast"] = "True";
            parameters["RecordID"] = record.Id;
            parameters["RecordType"] = type.ToSerializedString();
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            NavigatePopup<AddBillerPopup>(parameters);
        }

        /// <summary>
        /// Same as the Record overload except that the id goes under SuggestedRecordID.
        /// </summary>
        public void AddServiceBranded(SuggestedRecord record, BillerCategory category, RecordType type, bool firstRun) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerCategory"] = category.ToSerializedString();
            parameters["Fast"] = "True";
            parameters["RecordType"] = type.ToSerializedString();
            parameters["SuggestedRecordID"] = record.Id;
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            NavigatePopup<AddBillerPopup>(parameters);
        }

        /// <summary>
        /// Exactly one id key is sent: ReminderID for reminders, SuggestionID for suggestions,
        /// ServiceID for every other type.
        /// </summary>
        public void AddServiceBranded(Biller biller, RecordType type, bool firstRun) {
            var parameters = new Dictionary<string, string>();
            parameters["Fast"] = "True";
            parameters["RecordType"] = type.ToSerializedString();
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            if (biller.Type == BillerType.Reminder) {
                parameters["ReminderID"] = biller.Id;
            } else if (biller.Type.IsSuggestion()) {
                parameters["SuggestionID"] = biller.Id;
            } else {
                parameters["ServiceID"] = biller.Id;
            }
            NavigatePopup<AddBillerPopup>(parameters);
        }

        /// <summary>
        /// Input-only mode returns the entered values through callback instead of saving.
        /// InputOnlyLast is only sent together with InputOnly.
        /// </summary>
        public void AddServiceBranded(Biller biller, RecordType type, bool firstRun, bool inputOnly, bool inputOnlyLast, Action<string[]> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            parameters["Fast"] = "True";
            parameters["RecordType"] = type.ToSerializedString();
            AddCallbacks(parameters, callback, callbackCancel);
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            if (inputOnly) {
                parameters["InputOnly"] = "True";
                if (inputOnlyLast) {
                    parameters["InputOnlyLast"] = "True";
                }
            }
            if (biller.Type == BillerType.Reminder) {
                parameters["ReminderID"] = biller.Id;
            } else if (biller.Type.IsSuggestion()) {
                parameters["SuggestionID"] = biller.Id;
            } else {
                parameters["ServiceID"] = biller.Id;
            }
            NavigatePopup<AddBillerPopup>(parameters);
        }

        public void ViewServiceSummary(Biller biller, bool firstRun) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            Navigate<ServiceSummaryController>(parameters);
        }

        /// <summary>
        /// Writes the same keys as ViewServiceSummary, but shows them in a popup over the current
        /// controller.
        /// </summary>
        public void ViewServiceSummaryPopup(Biller biller, bool firstRun) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            NavigatePopup<ServiceSummaryPopup>(parameters);
        }

        /// <summary>
        /// Forwards with null help text and topic, so the help keys are never sent from this
        /// overload.
        /// </summary>
        public void ChooseAmount(string description, decimal? initialAmount, decimal? softMinAmount, decimal? softMaxAmount, decimal? hardMinAmount, decimal? hardMaxAmount, bool lessThanMinimumAllowed, bool moreThanMaximumAllowed, Action<decimal> callback, Action callbackCancel) {
            ChooseAmount(description, initialAmount, softMinAmount, softMaxAmount, hardMinAmount, hardMaxAmount, lessThanMinimumAllowed, moreThanMaximumAllowed, null, null, callback, callbackCancel);
        }

        /// <summary>
        /// Limits are only sent when given, in invariant culture. Help is sent only when both the
        /// text and the topic id are present.
        /// </summary>
        public void ChooseAmount(string description, decimal? initialAmount, decimal? softMinAmount, decimal? softMaxAmount, decimal? hardMinAmount, decimal? hardMaxAmount, bool lessThanMinimumAllowed, bool moreThanMaximumAllowed, string helpText, string helpTopicId, Action<decimal> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (!string.IsNullOrEmpty(description)) {
                parameters["Description"] = description;
            }
            if (initialAmount != null) {
                parameters["InitialAmount"] = initialAmount.Value.ToString(CultureInfo.InvariantCulture);
            }
            if (softMinAmount != null) {
                parameters["SoftMinAmount"] = softMinAmount.Value.ToString(CultureInfo.InvariantCulture);
            }
            if (softMaxAmount != null) {
                parameters["SoftMaxAmount"] = softMaxAmount.Value.ToString(CultureInfo.InvariantCulture);
            }
            if (hardMinAmount != null) {
                parameters["HardMinAmount"] = hardMinAmount.Value.ToString(CultureInfo.InvariantCulture);
            }
            if (hardMaxAmount != null) {
                parameters["HardMaxAmount"] = hardMaxAmount.Value.ToString(CultureInfo.InvariantCulture);
            }
            // Both allowance flags are written only when true, so a missing key stands for false.
            if (lessThanMinimumAllowed) {
                parameters["LessThanMinAllowed"] = "True";
            }
            if (moreThanMaximumAllowed) {
                parameters["MoreThanMaxAllowed"] = "True";
            }
            if (!string.IsNullOrEmpty(helpText) && !string.IsNullOrEmpty(helpTopicId)) {
                parameters["HelpText"] = helpText;
                parameters["HelpTopicID"] = helpTopicId;
            }
            Navigate<ChooseAmountController>(parameters);
        }

        public void ChooseDate(string headerText, DateTime? minDate, DateTime? maxDate, DateTime? jumpDate1, string jumpDate1Text, DateTime? jumpDate2, string jumpDate2Text, DateTime? initialValue, Action<DateTime> callback, Action callbackCancel) {
            // Forwards with null help text and topic, like the shorter ChooseAmount.
            ChooseDate(headerText, minDate, maxDate, jumpDate1, jumpDate1Text, jumpDate2, jumpDate2Text, initialValue, null, null, callback, callbackCancel);
        }

        /// <summary>
        /// IsEmpty is used for the limit and jump dates, and a plain null check for the initial
        /// value. Jump labels are sent even when empty, as long as they are not null.
        /// </summary>
        public void ChooseDate(string headerText, DateTime? minDate, DateTime? maxDate, DateTime? jumpDate1, string jumpDate1Text, DateTime? jumpDate2, string jumpDate2Text, DateTime? initialValue, string helpText, string helpTopicId, Action<DateTime> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (!string.IsNullOrEmpty(headerText)) {
                parameters["HeaderText"] = headerText;
            }
            if (!minDate.IsEmpty()) {
                // The "o" format keeps fractional seconds and writes Z or an offset according to
                // the DateTime's Kind, so the string does not depend on the device culture.
                parameters["MinDate"] = minDate.Value.ToString("o");
            }
            if (!maxDate.IsEmpty()) {
                parameters["MaxDate"] = maxDate.Value.ToString("o");
            }
            if (!jumpDate1.IsEmpty()) {
                parameters["JumpDate1"] = jumpDate1.Value.ToString("o");
            }
            if (jumpDate1Text != null) {
                parameters["JumpDate1Text"] = jumpDate1Text;
            }
            if (!jumpDate2.IsEmpty()) {
                parameters["JumpDate2"] = jumpDate2.Value.ToString("o");
            }
            if (jumpDate2Text != null) {
                parameters["JumpDate2Text"] = jumpDate2Text;
            }
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Value.ToString("o");
            }
            if (!string.IsNullOrEmpty(helpText) && !string.IsNullOrEmpty(helpTopicId)) {
                parameters["HelpText"] = helpText;
                parameters["HelpTopicID"] = helpTopicId;
            }
            Navigate<ChooseDateCalendarController>(parameters);
        }

        /// <summary>
        /// Day numbers are sent as plain text, so day 15 becomes "15"; the disabled day goes under
        /// the key Disabled.
        /// </summary>
        public void ChooseDayOfMonth(string headerText, int? initialValue, int? disabledDay, Action<int> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (!string.IsNullOrEmpty(headerText)) {
                parameters["HeaderText"] = headerText;
            }
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Value.ToString();
            }
            if (disabledDay != null) {
                parameters["Disabled"] = disabledDay.Value.ToString();
            }
            Navigate<ChooseDayOfMonthController>(parameters);
        }

        public void ChooseState(State initialValue, Action<State> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            // A state is identified by its abbreviation; a null state sends no InitialValue.
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Abbreviation;
            }
            Navigate<ChooseStateController>(parameters);
        }

        /// <summary>
        /// Enums travel as their underlying integer, for example an enum value of 2 is sent as "2".
        /// The receiving screen must cast it back the same way.
        /// </summary>
        public void ChooseBankAccountOwnerType(AccountOwnerType? initialOwnerType, AccountSubtype? initialSubtype, AccountOwnerType? filterOwnerType, AccountSubtype? filterSubtype, Action<AccountOwnerType, AccountSubtype> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialOwnerType != null) {
                parameters["InitialOwnerType"] = ((int)initialOwnerType.Value).ToString();
            }
            if (initialSubtype != null) {
                parameters["InitialSubtype"] = ((int)initialSubtype.Value).ToString();
            }
            if (filterOwnerType != null) {
                parameters["FilterOwnerType"] = ((int)filterOwnerType.Value).ToString();
            }
            if (filterSubtype != null) {
                parameters["FilterSubtype"] = ((int)filterSubtype.Value).ToString();
            }
            Navigate<ChooseBankAccountOwnerTypeController>(parameters);
        }

        /// <summary>
        /// Same integer encoding as the bank owner-type picker, under the single key InitialValue.
        /// </summary>
        public void ChooseCardAccountOwnerType(AccountOwnerType? initialValue, Action<AccountOwnerType> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = ((int)initialValue.Value).ToString();
            }
            Navigate<ChooseCardAccountOwnerTypeController>(parameters);
        }

        /// <summary>
        /// The category is sent as its integer here, while other screens receive BillerCategory in
        /// its serialized string form.
        /// </summary>
        public void ChooseReminderCategory(BillerCategory? initialValue, Action<BillerCategory> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = ((int)initialValue.Value).ToString();
            }
            Navigate<ChooseReminderCategoryController>(parameters);
        }

        public void ChooseReminderFrequency(ReminderFrequency? initialValue, Action<ReminderFrequency> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = ((int)initialValue.Value).ToString();
            }
            Navigate<ChooseReminderFrequencyController>(parameters);
        }

        public void ChooseReminderInterval(ReminderInterval? initialValue, Action<ReminderInterval> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = ((int)initialValue.Value).ToString();
            }
            Navigate<ChooseReminderIntervalController>(parameters);
        }

        /// <summary>
        /// The frequency, day-of-month and day-of-week payday pickers share one shape: callbacks
        /// first, then an optional integer InitialValue, then a full-screen navigation.
        /// </summary>
        public void ChoosePaydayFrequency(PaydayFrequency? initialValue, Action<PaydayFrequency> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = ((int)initialValue.Value).ToString();
            }
            Navigate<ChoosePaydayFrequencyController>(parameters);
        }

        public void ChoosePaydayDayOfMonth(PaydayDayOfMonth? initialValue, Action<PaydayDayOfMonth> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = ((int)initialValue.Value).ToString();
            }
            Navigate<ChoosePaydayDayOfMonthController>(parameters);
        }

        public void ChoosePaydayDayOfWeek(PaydayDayOfWeek? initialValue, Action<PaydayDayOfWeek> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = ((int)initialValue.Value).ToString();
            }
            Navigate<ChoosePaydayDayOfWeekController>(parameters);
        }

        public void ChoosePaydayNextOccurence(DateTime? initialValue, PaydayDayOfWeek day, Action<DateTime> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            // DayOfWeek is always sent as its integer; the starting date is written only when
            // given.
            parameters["DayOfWeek"] = ((int)day).ToString();
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Value.ToString("o");
            }
            AddCallbacks(parameters, callback, callbackCancel);
            Navigate<ChoosePaydayNextOccurenceController>(parameters);
        }

        public void ChooseProofDate(string description, DateTime? initialValue, Action<DateTime> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            // Description is written even when null; InitialValue only when a date is given.
            parameters["Description"] = description;
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Value.ToString("o");
            }
            AddCallbacks(parameters, callback, callbackCancel);
            Navigate<ChooseProofDateController>(parameters);
        }

        public void ChooseProofChoice(string description, string[] choices, string initialValue, Action<string> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            // All choices travel in one parameter, packed by SimpleSerializeList; the initial
            // choice is written only when non-empty.
            parameters["Choices"] = choices.SimpleSerializeList();
            parameters["Description"] = description;
            if (!string.IsNullOrEmpty(initialValue)) {
                parameters["InitialValue"] = initialValue;
            }
            AddCallbacks(parameters, callback, callbackCancel);
            Navigate<ChooseProofChoiceController>(parameters);
        }

        public void ChoosePayBillAccount(Payable payable, PayableAmount amount, bool updatePartialInline, Action<PayableAccount> callback, Action callbackCancel) {
            // Forwards with no payment-option filter, so no Filter key is written.
            ChoosePayBillAccount(payable, null, amount, updatePartialInline, callback, callbackCancel);
        }

        /// <summary>
        /// A zero or missing amount is left out, so the screen uses its own default.
        /// </summary>
        public void ChoosePayBillAccount(Payable payable, PaymentOptionType? filter, PayableAmount amount, bool updatePartialInline, Action<PayableAccount> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerID"] = payable.BillerId;
            parameters["SubServiceID"] = payable.SubServiceId;
            AddCallbacks(parameters, callback, callbackCancel);
            if (!payable.Empty) {
                parameters["BillID"] = payable.Id;
            }
            if (amount?.Amount != null && amount?.Amount != 0) {
                parameters["Amount"] = amount.Amount.ToString(CultureInfo.InvariantCulture);
            }
            // The filter uses its serialized string form, not an integer.
            if (filter != null) {
                parameters["Filter"] = filter.Value.ToSerializedString();
            }
            if (updatePartialInline) {
                parameters["UpdatePartialInline"] = "True";
            }
            Navigate<PayBillChooseAccountController>(parameters);
        }

        /// <summary>
        /// Same keys as the filter overload, but narrows by an account id sent as FilteredAccount
        /// instead of a payment-option filter.
        /// </summary>
        public void ChoosePayBillAccount(Payable payable, PayableAmount amount, string filteredAccount, bool updatePartialInline, Action<PayableAccount> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerID"] = payable.BillerId;
            parameters["SubServiceID"] = payable.SubServiceId;
            AddCallbacks(parameters, callback, callbackCancel);
            if (!payable.Empty) {
                parameters["BillID"] = payable.Id;
            }
            if (amount?.Amount != null && amount?.Amount != 0) {
                parameters["Amount"] = amount.Amount.ToString(CultureInfo.InvariantCulture);
            }
            if (filteredAccount != null) {
                parameters["FilteredAccount"] = filteredAccount;
            }
            if (updatePartialInline) {
                parameters["UpdatePartialInline"] = "True";
            }
            Navigate<PayBillChooseAccountController>(parameters);
        }

        /// <summary>
        /// Uses the same biller, sub-service and bill keys as the other pay-bill pickers, without
        /// an amount.
        /// </summary>
        public void ChoosePayBillDate(Payable payable, Action<PayableDate> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerID"] = payable.BillerId;
            parameters["SubServiceID"] = payable.SubServiceId;
            if (!payable.Empty) {
                parameters["BillID"] = payable.Id;
            }
            AddCallbacks(parameters, callback, callbackCancel);
            Navigate<PayBillChooseDateController>(parameters);
        }

        /// <summary>
        /// MinAmount is always present, and it is an empty string when no minimum is given.
        /// </summary>
        public void ChoosePayBillAmount(Payable payable, Action<PayableAmount> callback, Action callbackCancel, decimal? minAmount = null) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerID"] = payable.BillerId;
            parameters["SubServiceID"] = payable.SubServiceId;
            parameters["MinAmount"] = minAmount?.ToString() ?? string.Empty;
            if (!payable.Empty) {
                parameters["BillID"] = payable.Id;
            }
            AddCallbacks(parameters, callback, callbackCancel);
            Navigate<PayBillChooseAmountController>(parameters);
        }

        /// <summary>
        /// The timeout travels as its integer value, like the other enum pickers.
        /// </summary>
        public void ChoosePinTimeout(PinTimeout? initialValue, Action<PinTimeout> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = ((int)initialValue.Value).ToString();
            }
            Navigate<ChoosePinTimeoutController>(parameters);
        }

        /// <summary>
        /// The current account is identified only by its Id.
        /// </summary>
        public void ChooseSubscriptionAccount(Account initialValue, Action<Account> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Id;
            }
            Navigate<ChooseSubscriptionAccountController>(parameters);
        }

        /// <summary>
        /// The record type goes under Filter in its serialized form; firstRun adds FirstRun=True.
        /// </summary>
        public void ChooseService(RecordType filter, bool firstRun) {
            var parameters = new Dictionary<string, string>();
            parameters["Filter"] = filter.ToSerializedString();
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            Navigate<ChooseBillerController>(parameters);
        }

        /// <summary>
        /// Waits until any navigation in progress has finished so the PIN screen is not pushed
        /// mid-transition. Outside launch, it skips a second PIN screen. On launch, a new one is
        /// always pushed with Launch=True.
        /// </summary>
        public void ViewPinEntry(bool fromLaunch) {
            OnNavigationCompleted(() => {
                // This check runs inside the deferred callback, so it sees the stack after the
                // running transition has finished rather than before it.
                if (StackContains<EnterPinController>() && !fromLaunch) {
                    logger.LogInfo("Navigator", "Already on the PIN entry screen.");
                    return;
                }
                var parameters = new Dictionary<string, string>();
                if (fromLaunch) {
                    parameters["Launch"] = "True";
                }
                Navigate<EnterPinController>(parameters);
            });
        }

        /// <summary>
        /// Same keys as ChooseService, plus the serialized category.
        /// </summary>
        public void ChooseServiceFromCategory(BillerCategory billerCategory, RecordType filter, bool firstRun) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerCategory"] = billerCategory.ToSerializedString();
            parameters["Filter"] = filter.ToSerializedString();
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            Navigate<ChooseBillerFromCategoryController>(parameters);
        }

        /// <summary>
        /// This overload opens the popup variant with Fast=true and a completion delegate; the
        /// overload below opens the full-screen suggestion screen with neither.
        /// </summary>
        public void SuggestService(BillerCategory billerCategory, string suggestionId, bool firstRun, Action callback) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerCategory"] = billerCategory.ToSerializedString();
            parameters["SuggestionID"] = suggestionId;
            parameters["Fast"] = "true";
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            AddCallbacks(parameters, callback, null);
            Navigate<SuggestBillerPopup>(parameters);
        }

        public void SuggestService(BillerCategory billerCategory, string suggestionId, bool firstRun) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerCategory"] = billerCategory.ToSerializedString();
            parameters["SuggestionID"] = suggestionId;
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            Navigate<SuggestBillerController>(parameters);
        }

        /// <summary>
        /// Opens the native app when it is installed, otherwise the web page.
        /// </summary>
        public void Facebook() {
            // The app link form depends on DeviceInfo.IsAndroid.
            var facebookUrl = DeviceInfo.IsAndroid ? "fb://page/100000000000001" : "fb://profile/100000000000001";
            var webUrl = "http://www.facebook.com/samplebillpay";
            // Both links go through Launch(string), which passes false for
            // navigateToEntryPointIfExternal.
            if (DeviceInfo.HasFacebookApp) {
                Launch(facebookUrl);
            } else {
                Launch(webUrl);
            }
        }

        /// <summary>
        /// Same app-or-web choice as Facebook, decided by DeviceInfo.HasTwitterApp.
        /// </summary>
        public void Twitter() {
            var twitterUrl = "twitter://user?screen_name=samplebillpay";
            var webUrl = "http://twitter.com/samplebillpay";
            if (DeviceInfo.HasTwitterApp) {
                Launch(twitterUrl);
            } else {
                Launch(webUrl);
            }
        }

        public void Review() {
            Launch(DeviceInfo.ReviewUrl);
        }

        /// <summary>
        /// Message is always written; ActionUpsell only when requested.
        /// </summary>
        public void EmailDigestUpsell(string message, bool actionUpsell, Action callback) {
            var parameters = new Dictionary<string, string>();
            parameters["Message"] = message;
            if (actionUpsell) {
                parameters["ActionUpsell"] = "true";
            }
            AddCallbacks(parameters, callback, null);
            NavigatePopup<EmailDigestUpsellPopup>(parameters);
        }

        public void Marketplace() {
            Launch(DeviceInfo.MarketplaceUrl);
        }

        public void RemovePin() {
            Navigate<RemovePinController>();
        }

        /// <summary>
        /// Username is always written, even when null; fromFirstRun adds FirstRun=True.
        /// </summary>
        public void ResetPassword(string username, bool fromFirstRun) {
            var parameters = new Dictionary<string, string>();
            parameters["Username"] = username;
            if (fromFirstRun) {
                parameters["FirstRun"] = "True";
            }
            Navigate<PasswordResetController>(parameters);
        }

        public void ResetPasswordAuthenticated() {
            Navigate<PasswordResetAuthenticatedController>();
        }

        public void SignIn(bool fromFirstRun) {
            var parameters = new Dictionary<string, string>();
            if (fromFirstRun) {
                parameters["FirstRun"] = "True";
            }
            Navigate<SignInController>(parameters);
        }

        public void SignUp() {
            SignUp(false);
        }

        public void SignUp(bool update) {
            var parameters = new Dictionary<string, string>();
            if (update) {
                parameters["Update"] = "True";
            }
            NavigatePopup<SignUpPopup>(parameters);
        }

        /// <summary>
        /// The inline sign-up popup: Description and Inline=True are always written, and both
        /// delegates are registered.
        /// </summary>
        public void SignUp(string description, bool firstRun, Action callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            parameters["Description"] = description;
            parameters["Inline"] = "True";
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<SignUpPopup>(parameters);
        }

        /// <summary>
        /// Reset comes before navigating, so anything that runs during sign-out already sees a
        /// fresh navigator. The Message key is always set, even when it is null.
        /// </summary>
        public void SignOut(bool unregistered = false, string message = null) {
            var parameters = new Dictionary<string, string>();
            parameters["Message"] = message;
            if (unregistered) {
                parameters["Unregistered"] = "True";
            }
            Reset();
            Navigate<SignOutController>(parameters, DorladexControllerAnimation.Fade);
        }

        /// <summary>
        /// Unlike SignOut, nothing is reset here; the reset happens in DeleteAccountCompleted.
        /// </summary>
        public void DeleteAccount(string message) {
            var parameters = new Dictionary<string, string>();
            parameters["Message"] = message;
            Navigate<DeleteAccountController>(parameters, DorladexControllerAnimation.Fade);
        }

        /// <summary>
        /// After deletion the session is reset and the start sequence runs again, which leads to
        /// the sign-in flow.
        /// </summary>
        public void DeleteAccountCompleted() {
            Reset();
            EntryPoint();
        }

        /// <summary>
        /// Builds only the id and type needed to choose the edit screen.
        /// </summary>
        public void UpdateAccount(PayableAccount account) {
            UpdateAccount(new Account {
                Id = account.AccountId,
                Type = account.AccountType
            });
        }

        /// <summary>
        /// Only bank and card accounts have an edit screen. Other types do nothing.
        /// </summary>
        public void UpdateAccount(Account account) {
            switch (account.Type) {
                case AccountType.Bank: {
                    var parameters = new Dictionary<string, string>();
                    parameters["AccountID"] = account.Id;
                    Navigate<UpdateBankAccountController>(parameters);
                    break;
                }
                case AccountType.Card: {
                    var parameters = new Dictionary<string, string>();
                    parameters["AccountID"] = account.Id;
                    Navigate<UpdateCardAccountController>(parameters);
                    break;
                }
            }
        }

        /// <summary>
        /// Other account types leave their callbacks registered without opening any screen.
        /// </summary>
        public void UpdateAccountForPayBill(PayableAccount account, Action<Account> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            parameters["AccountID"] = account.AccountId;
            parameters["PayBill"] = "True";
            AddCallbacks(parameters, callback, callbackCancel);
            switch (account.AccountType) {
                case AccountType.Bank:
                    Navigate<UpdateBankAccountPopupController>(parameters);
                    break;
                case AccountType.Card:
                    Navigate<UpdateCardAccountPopupController>(parameters);
                    break;
            }
        }

        public void UpdateAccountAddress(Account account) {
            var parameters = new Dictionary<string, string>();
            parameters["AccountID"] = account.Id;
            Navigate<UpdateAddressController>(parameters);
        }

        /// <summary>
        /// The biller update screen is opened by the account's ServiceId, not by the account's own
        /// Id.
        /// </summary>
        public void UpdateAccountSync(Account account) {
            var parameters = new Dictionary<string, string>();
            parameters["AccountSync"] = "True";
            parameters["ServiceID"] = account.ServiceId;
            Navigate<UpdateBillerController>(parameters);
        }

        /// <summary>
        /// BillID and BillstubID are each left out when their object is null, and both are written
        /// when both are given.
        /// </summary>
        public void UpdateReminderBillAmountDue(Biller biller, Bill bill, Billstub billstub) {
            var parameters = new Dictionary<string, string>();
            parameters["ReminderID"] = biller.Id;
            if (bill != null) {
                parameters["BillID"] = bill.Id;
            }
            if (billstub != null) {
                parameters["BillstubID"] = billstub.Id;
            }
            Navigate<UpdateAmountDueController>(parameters);
        }

        public void UpdateReminderBillDueDate(Biller biller, Bill bill, Billstub billstub) {
            var parameters = new Dictionary<string, string>();
            parameters["ReminderID"] = biller.Id;
            if (bill != null) {
                parameters["BillID"] = bill.Id;
            }
            if (billstub != null) {
                parameters["BillstubID"] = billstub.Id;
            }
            Navigate<UpdateDueDateController>(parameters);
        }

        public void UpdatePassword() {
            Navigate<ChangePasswordController>();
        }

        public void UpdatePayday(Payday payday) {
            var parameters = new Dictionary<string, string>();
            parameters["PaydayID"] = payday.Id;
            Navigate<UpdatePaydayController>(parameters);
        }

        /// <summary>
        /// Both ids are written unconditionally for the paystub amount and date screens.
        /// </summary>
        public void UpdatePaystubAmount(Payday payday, Paystub stub) {
            var parameters = new Dictionary<string, string>();
            parameters["PaydayID"] = payday.Id;
            parameters["PaystubID"] = stub.Id;
            Navigate<UpdatePaystubAmountController>(parameters);
        }

        public void UpdatePaystubDate(Payday payday, Paystub stub) {
            var parameters = new Dictionary<string, string>();
            parameters["PaydayID"] = payday.Id;
            parameters["PaystubID"] = stub.Id;
            Navigate<UpdatePaystubDateController>(parameters);
        }

        /// <summary>
        /// The reminder update reports a bool through its callback and registers no cancel
        /// delegate.
        /// </summary>
        public void UpdateReminder(Biller biller, bool firstRun, Action<bool> callback) {
            var parameters = new Dictionary<string, string>();
            parameters["ReminderID"] = biller.Id;
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            AddCallbacks(parameters, callback, null);
            Navigate<UpdateReminderController>(parameters);
        }

        /// <summary>
        /// A non-sync update goes to the branded popup. Only a sync update uses the full-screen
        /// controller.
        /// </summary>
        public void UpdateService(Biller biller, bool firstRun, bool sync = false) {
            if (!sync) {
                UpdateServiceBranded(biller, firstRun, sync);
                return;
            }

            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            if (sync) {
                parameters["Sync"] = "True";
            }
            Navigate<UpdateBillerController>(parameters);
        }

        /// <summary>
        /// Fast=True is sent here as in AddServiceBranded; Sync is written only when true.
        /// </summary>
        public void UpdateServiceBranded(Biller biller, bool firstRun, bool sync = false) {
            var parameters = new Dictionary<string, string>();
            parameters["Fast"] = "True";
            parameters["ServiceID"] = biller.Id;
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            if (sync) {
                parameters["Sync"] = "True";
            }
            NavigatePopup<UpdateBillerPopup>(parameters);
        }

        /// <summary>
        /// FromSettings is written only when true, for both the username screen and its code
        /// screen.
        /// </summary>
        public void UpdateUsername(bool fromSettings) {
            var parameters = new Dictionary<string, string>();
            if (fromSettings) {
                parameters["FromSettings"] = "True";
            }
            Navigate<ChangeUsernameController>(parameters);
        }

        public void UpdateUsernameCode(bool fromSettings) {
            var parameters = new Dictionary<string, string>();
            if (fromSettings) {
                parameters["FromSettings"] = "True";
            }
            Navigate<ChangeUsernameCodeController>(parameters);
        }

        public void UpdateBankAutomaticForPayBill(Payable payable) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerID"] = payable.BillerId;
            parameters["SubServiceID"] = payable.SubServiceId;
            if (!payable.Empty) {
                parameters["BillID"] = payable.Id;
            }
            Navigate<PayBillUpdateBankAutomaticController>(parameters);
        }

        public void VerifyPhoneNumber() {
            NavigatePopup<VerifyCodePopup>();
        }

        /// <summary>
        /// The parameterless overload shows the code popup bare; this one adds Inline when
        /// requested and a completion delegate.
        /// </summary>
        public void VerifyPhoneNumber(bool inInlineFlow, Action callback) {
            var parameters = new Dictionary<string, string>();
            if (inInlineFlow) {
                parameters["Inline"] = "True";
            }
            AddCallbacks(parameters, callback, null);
            NavigatePopup<VerifyCodePopup>(parameters);
        }

        public void ViewAbout() {
            Navigate<AboutController>();
        }

        public void ViewAccount(Account account) {
            ViewAccount(account, false);
        }

        public void ViewAccount(Account account, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["AccountID"] = account.Id;
            // ViewNavigationUri passes its own refresh flag through to this and the other detail
            // screens, so a link can ask for a refreshed account.
            if (refresh) {
                parameters["Refresh"] = "true";
            }
            // Namespace-qualified because a Settings AccountController also exists; that one is
            // opened by ViewUserDetails.
            Navigate<Controllers.Accounts.AccountController>(parameters);
        }

        public void ViewAccountNickname(Account account) {
            var parameters = new Dictionary<string, string>();
            parameters["AccountID"] = account.Id;
            Navigate<NicknameController>(parameters);
        }

        public void ViewAccounts() {
            Navigate<AccountsController>();
        }

        public void ViewArticle(Article article) {
            var parameters = new Dictionary<string, string>();
            parameters["ArticleID"] = article.Id;
            Navigate<ArticleController>(parameters);
        }

        public void ViewArticles() {
            Navigate<ArticlesController>();
        }

        public void ViewHelpTopics(HelpTopicType type) {
            var parameters = new Dictionary<string, string>();
            parameters["Type"] = type.ToSerializedString();
            Navigate<HelpTopicsController>(parameters);
        }

        public void ViewHelpTopics(HelpTopicType type, string category) {
            var parameters = new Dictionary<string, string>();
            parameters["Type"] = type.ToSerializedString();
            parameters["Category"] = category;
            Navigate<HelpTopicsController>(parameters);
        }

        public void ViewHelpTopic(HelpTopic topic) {
            var parameters = new Dictionary<string, string>();
            parameters["TopicID"] = topic.Id;
            Navigate<HelpTopicController>(parameters);
        }

        public void ViewHelpTopicPopup(string topicId) {
            var parameters = new Dictionary<string, string>();
            parameters["TopicID"] = topicId;
            NavigatePopup<HelpTopicPopup>(parameters);
        }

        /// <summary>
        /// All three colors are written even when null.
        /// </summary>
        public void ViewHelpTopicPopup(string topicId, string buttonColor, string buttonPressColor, string buttonTextColor) {
            var parameters = new Dictionary<string, string>();
            parameters["TopicID"] = topicId;
            parameters["ButtonColor"] = buttonColor;
            parameters["ButtonPressColor"] = buttonPressColor;
            parameters["ButtonTextColor"] = buttonTextColor;
            NavigatePopup<HelpTopicPopup>(parameters);
        }

        /// <summary>
        /// fallback defaults to true, so FallbackVisible=True is sent unless a caller passes false.
        /// </summary>
        public void ViewAuthenticationPopup(string message, Action callback, Action callbackCancel, bool fallback = true) {
            var parameters = new Dictionary<string, string>();
            parameters["Message"] = message;
            if (fallback) {
                parameters["FallbackVisible"] = "True";
            }
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<AuthenticatePopup>(parameters);
        }

        public void ViewEnterPinPopup(string message, Action callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            parameters["Message"] = message;
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<EnterPinPopup>(parameters);
        }

        public void ViewBill(Biller biller, Bill bill) {
            ViewBill(biller, bill, false);
        }

        public void ViewBill(Biller biller, Bill bill, bool refresh) {
            ViewBill(biller, bill, null, refresh);
        }

        public void ViewBill(Biller biller, Bill bill, Payment payment) {
            ViewBill(biller, bill, payment, false);
        }

        public void ViewBill(Biller biller, Bill bill, Coupon coupon) {
            ViewBill(biller, bill, null, coupon, false);
        }

        public void ViewBill(Biller biller, Bill bill, Payment payment, bool refresh) {
            ViewBill(biller, bill, payment, null, refresh);
        }

        /// <summary>
        /// Every ViewBill overload ends here. ServiceID and BillID are always written; payment,
        /// coupon and refresh are added only when present.
        /// </summary>
        public void ViewBill(Biller biller, Bill bill, Payment payment, Coupon coupon, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            parameters["BillID"] = bill.Id;
            if (payment != null) {
                parameters["PaymentID"] = payment.Id;
            }
            if (coupon != null) {
                parameters["CouponID"] = coupon.Id;
            }
            if (refresh) {
                parameters["Refresh"] = "True";
            }
            // The Services bill controller, as opposed to the Reminders one opened by
            // ViewReminderBill.
            Navigate<Controllers.Services.Bills.PayBillController>(parameters);
        }

        public void ViewBillPrismUpsell(bool fromFirstPayment) {
            var parameters = new Dictionary<string, string>();
            if (fromFirstPayment) {
                parameters["FromFirstPayment"] = "True";
            }
            NavigatePopup<PayBillPrismUpsellPopup>(parameters);
        }

        public void ViewBillCardPaymentsUpsell(Action callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<PayBillCardPaymentsUpsellPopup>(parameters);
        }

        public void ViewBillCouponPaymentsUpsell(Action callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<PayBillCouponPaymentsUpsellPopup>(parameters);
        }

        public void ViewBillCardPaymentsHelp() {
            NavigatePopup<PayBillCardPaymentsHelpPopup>();
        }

        public void ViewBillPromise() {
            NavigatePopup<PayBillPromisePopup>();
        }

        /// <summary>
        /// Coupon payments send CouponID instead of AccountID. The three change callbacks share
        /// this popup's callback id, so the review popup can call them by name while it stays open.
        /// </summary>
        public void ViewBillReview(Payable payable,
            PayableAccount account, PayableAmount amount, PayableDate date,
            Action callback, Action callbackCancel,
            Action<Action<PayableAccount>> changeAccountCallback, Action<Action<PayableAmount>> changeAmountCallback, Action<Action<PayableDate>> changeDateCallback
        ) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerID"] = payable.BillerId;
            // BillID is written even for an empty payable.
            parameters["BillID"] = payable.Id;
            if (account.Type == PayableAccountType.Coupon) {
                parameters["CouponID"] = account.CouponId;
            } else {
                parameters["AccountID"] = account.AccountId;
            }
            // The amount is always sent, in invariant culture.
            parameters["Amount"] = amount.Amount.ToString(CultureInfo.InvariantCulture);
            // Date is left out when the payable date is empty, unlike
            // AddAccountSyncChoiceAfterPayBill, which needs one.
            if (date.Date != null) {
                parameters["Date"] = date.Date.Value.ToString("o");
            }
            AddCallbacks(parameters, callback, callbackCancel);
            AddCustomCallback(parameters, "ChangeAccount", changeAccountCallback);
            AddCustomCallback(parameters, "ChangeAmount", changeAmountCallback);
            AddCustomCallback(parameters, "ChangeDate", changeDateCallback);
            NavigatePopup<PayBillReviewPopup>(parameters);
        }

        /// <summary>
        /// Opens the bill screen without a BillID, keyed only by service and sub-service.
        /// </summary>
        public void ViewMakePayment(Biller biller, SubService sub) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            parameters["SubServiceID"] = sub.Id;
            Navigate<Controllers.Services.Bills.PayBillController>(parameters);
        }

        public void ViewMakePayment(Payable payable) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = payable.BillerId;
            parameters["SubServiceID"] = payable.SubServiceId;
            Navigate<Controllers.Services.Bills.PayBillController>(parameters);
        }

        public void ViewReminderBill(Biller biller, Bill bill) {
            ViewReminderBill(biller, bill, null, false);
        }

        public void ViewReminderBillstub(Biller biller, Billstub billstub) {
            ViewReminderBill(biller, null, billstub, false);
        }

        public void ViewReminderBill(Biller biller, Bill bill, Billstub billstub, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["ReminderID"] = biller.Id;
            if (bill != null) {
                parameters["BillID"] = bill.Id;
            }
            if (billstub != null) {
                parameters["BillstubID"] = billstub.Id;
            }
            if (refresh) {
                parameters["Refresh"] = "True";
            }
            // The Reminders bill controller, chosen by namespace.
            Navigate<Controllers.Reminders.PayBillController>(parameters);
        }

        public void ViewBills(Biller biller, SubService sub) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            parameters["SubServiceID"] = sub.Id;
            Navigate<SubServiceBillsController>(parameters);
        }

        /// <summary>
        /// Reminder bills go to BillsController by ReminderID; service bills go to
        /// SubServiceBillsController instead.
        /// </summary>
        public void ViewReminderBills(Biller biller) {
            var parameters = new Dictionary<string, string>();
            parameters["ReminderID"] = biller.Id;
            Navigate<BillsController>(parameters);
        }

        public void ViewStatements(string billerId, string subServiceId) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = billerId;
            parameters["SubServiceID"] = subServiceId;
            Navigate<SubServiceStatementsController>(parameters);
        }

        public void ViewReminderBillstubs(Biller biller) {
            var parameters = new Dictionary<string, string>();
            parameters["ReminderID"] = biller.Id;
            Navigate<BillstubsController>(parameters);
        }

        /// <summary>
        /// account may be null; the string overload then leaves AccountID out because it skips
        /// empty ids.
        /// </summary>
        public void ViewHomeScreenBill(Payable payable, PayableDate date, PayableAccount account, bool firstBill) {
            // date.Date must have a value.
            ViewHomeScreenBill(payable.Id, date.Date.Value.ToString("o"), firstBill, account?.AccountId, payable.BillerId, payable.SubServiceId, payable.ShowAutoPayUpsell);
        }

        /// <summary>
        /// BillID and BillScheduledDate are always written, even when null; the three optional ids
        /// only when non-empty.
        /// </summary>
        public void ViewHomeScreenBill(string billId, string scheduledDate, bool firstBill, string accountId = null, string serviceId = null, string subServiceId = null, bool showAutoPayUpsell = false) {
            var parameters = new Dictionary<string, string>();
            parameters["BillID"] = billId;
            parameters["BillScheduledDate"] = scheduledDate;
            if (firstBill) {
                parameters["FirstBill"] = "True";
            }
            if (showAutoPayUpsell) {
                parameters["ShowAutoPayUpsell"] = "True";
            }
            if (!string.IsNullOrEmpty(accountId)) {
                parameters["AccountID"] = accountId;
            }
            if (!string.IsNullOrEmpty(serviceId)) {
                parameters["ServiceID"] = serviceId;
            }
            if (!string.IsNullOrEmpty(subServiceId)) {
                parameters["SubServiceID"] = subServiceId;
            }
            // Goes back to home with a backward animation and a summary of the scheduled bill.
            Navigate<HomeScreenController>(parameters, DorladexControllerAnimation.Backward);
        }

        public void ViewDevice(Device device) {
            ViewDevice(device, false);
        }

        public void ViewDevice(Device device, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["DeviceID"] = device.Id;
            if (refresh) {
                parameters["Refresh"] = "true";
            }
            Navigate<DeviceController>(parameters);
        }

        /// <summary>
        /// Opens now if allowed. Otherwise the URL is kept for the next EntryPoint.
        /// </summary>
        public void ViewDeviceUrl(string url) {
            if (CanShowNavigationUrl(url, false)) {
                // Any earlier pending notification link is dropped once this one opens, since only
                // one navigationUrl is kept.
                navigationUrl = null;
                // Not marked as coming from a link, so a popup target opens immediately rather
                // than being queued.
                ViewNavigationUri(url, true);
            } else {
                // A blocked URL overwrites any earlier pending one; EntryPoint or CompletePin
                // opens it once links are allowed.
                navigationUrl = url;
            }
        }

        /// <summary>
        /// Deep links into the app.
        /// </summary>
        /// <returns>Whether the link was opened; false when it waits in deepLinkUrl.</returns>
        public bool ViewDeepLinkUrl(string url) {
            // Opens now if allowed. A popup target is queued in popupUrl, and EntryPoint reaches
            // the home screen, which shows it.
            if (CanShowDeepLinkUrl(url, false)) {
                // An older pending deep link is discarded in favour of this one.
                deepLinkUrl = null;
                ClearStack();
                ViewNavigationUri(url, true, true);
                if (popupUrl != null) {
                    EntryPoint();
                }
                return true;
            }
            // Only the latest blocked deep link is kept; CompletePin or EntryPoint opens it later.
            deepLinkUrl = url;
            return false;
        }

        public bool ViewDeviceNotification(DeviceNotification notification) {
            // The public overload never forces display, so the sign-in, seen-screen and PIN gates
            // in CanShowNavigationUrl all apply.
            return ViewDeviceNotification(notification, false);
        }

        /// <summary>
        /// Opening a notification before first run is finished marks first run complete, without
        /// the sign-in analytics callback that CompleteFirstRun sends. Sign-up analytics go out
        /// here only for the new start-screens test.
        /// </summary>
        private bool ViewDeviceNotification(DeviceNotification notification, bool forceDisplay) {
            var config = client.Settings;
            if (!config.FirstRunViewed) {
                client.UpdateSettings(null, null, null, null, null, null, null, null, null, null, true,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null,
                    FirstRunProgress.Complete, null, null, null, null, null,
                    e => { });
                if (config.HasSplitTestGroup(SplitTestGroups4.SplitTestNewStartScreensMask)) {
                    analytics.OnSignUpCompleted();
                    analytics.OnFirstRunSignUpCompletedOutOfBand();
                }
            }
            // forceDisplay skips the seen-screen and PIN gates, but a signed-in client is still
            // required.
            if (CanShowNavigationUrl(notification.Uri, forceDisplay)) {
                navigationUrl = null;
                ClearStack();
                // A notification without a URI lands on home with the stack cleared.
                if (string.IsNullOrEmpty(notification.Uri)) {
                    ViewHomeScreen();
                    return true;
                } else {
                    // Flagged as coming from a notification, so a popup target is queued when the
                    // current screen cannot host it.
                    ViewNavigationUri(notification.Uri, true, true);
                    // As in ViewDeepLinkUrl: a queued popup is shown by the home screen.
                    if (popupUrl != null) {
                        EntryPoint();
                    }
                    return true;
                }
            } else {
                // A blocked notification replaces any earlier pending navigationUrl. Only the
                // latest is kept.
                navigationUrl = notification.Uri;
                return false;
            }
        }

        public void ViewPayday(Payday payday) {
            ViewPayday(payday, false);
        }

        /// <summary>
        /// refresh adds Refresh=True; the payday and paystub screens otherwise open by id only.
        /// </summary>
        public void ViewPayday(Payday payday, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["PaydayID"] = payday.Id;
            if (refresh) {
                parameters["Refresh"] = "True";
            }
            Navigate<PaydayController>(parameters);
        }

        public void ViewPaystub(Payday payday, Paystub paystub) {
            ViewPaystub(payday, paystub, false);
        }

        public void ViewPaystub(Payday payday, Paystub paystub, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["PaydayID"] = payday.Id;
            parameters["PaystubID"] = paystub.Id;
            if (refresh) {
                parameters["Refresh"] = "True";
            }
            Navigate<ViewPaystubController>(parameters);
        }

        public void ViewPaidPaystubs(Payday payday) {
            ViewPaidPaystubs(payday, false);
        }

        public void ViewPaidPaystubs(Payday payday, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["PaydayID"] = payday.Id;
            if (refresh) {
                parameters["Refresh"] = "true";
            }
            Navigate<PaidPaystubsController>(parameters);
        }

        public void ViewUnpaidPaystubs(Payday payday) {
            ViewUnpaidPaystubs(payday, false);
        }

        public void ViewUnpaidPaystubs(Payday payday, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["PaydayID"] = payday.Id;
            if (refresh) {
                parameters["Refresh"] = "true";
            }
            Navigate<UnpaidPaystubsController>(parameters);
        }

        public void ViewPaydays() {
            Navigate<PaydaysController>();
        }

        public void ViewDevices() {
            Navigate<DevicesController>();
        }

        /// <summary>
        /// Each option is written only when set; the scheduled date uses the round-trip "o" format,
        /// and the payable contributes only its id.
        /// </summary>
        public void ViewShare(bool upsell = false, bool isFirstBill = false, bool isScheduledBill = false, bool fromMenu = false, Payable payable = null, DateTime? scheduled = null) {
            var parameters = new Dictionary<string, string>();
            if (upsell) {
                parameters["Upsell"] = "True";
            }
            if (isFirstBill) {
                parameters["FirstBill"] = "True";
            }
            if (isScheduledBill) {
                parameters["ScheduledBill"] = "True";
            }
            if (fromMenu) {
                parameters["FromMenu"] = "True";
            }
            if (payable != null) {
                parameters["BillID"] = payable.Id;
            }
            if (scheduled != null) {
                parameters["BillScheduledDate"] = scheduled.Value.ToString("o");
            }
            Navigate<ShareController>(parameters);
        }

        /// <summary>
        /// Legal, privacy, security and terms all open fixed help topics by id through
        /// ViewHelpTopic.
        /// </summary>
        public void ViewLegal() {
            ViewHelpTopic(new HelpTopic {
                Id = "0367ddbe0dcf4488832690c90e4c72dd"
            });
        }

        public void ViewPayments(Biller biller, SubService sub) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            parameters["SubServiceID"] = sub.Id;
            Navigate<SubServicePaymentsController>(parameters);
        }

        public void ViewPayments(Payable payable) {
            // Payment ids are packed with SimpleSerializeList into one parameter.
            var payments = Dorladex.Models.StringExtensions.SimpleSerializeList(payable.Payments.Select(bp => bp.Id).ToArray());
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = payable.BillerId;
            parameters["SubServiceID"] = payable.SubServiceId;
            parameters["Payments"] = payments;
            Navigate<SubServicePaymentsController>(parameters);
        }

        public void ViewPrivacy() {
            ViewHelpTopic(new HelpTopic {
                Id = "715bb6f9f39a4c3589e89022926f489a"
            });
        }

        public void ViewSecurity() {
            ViewHelpTopic(new HelpTopic {
                Id = "e4120759448048a5ad2bf2f580f2a586"
            });
        }

        public void ViewSettings() {
            Navigate<SettingsController>();
        }

        public void ViewBillers() {
            Navigate<BillersController>();
        }

        public void ViewAutoPay() {
            Navigate<AutoPayController>();
        }

        public void ViewAutoPayAddSubService() {
            Navigate<AutoPayAddSubServiceController>();
        }

        /// <summary>
        /// sub may be null, which leaves SubServiceID out; the Payable overload always writes it.
        /// </summary>
        public void ViewAutoPaySettings(Biller biller, SubService sub) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            if (sub != null) {
                parameters["SubServiceID"] = sub.Id;
            }
            Navigate<AutoPaySettingsController>(parameters);
        }

        public void ViewAutoPaySettings(Payable payable) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = payable.BillerId;
            parameters["SubServiceID"] = payable.SubServiceId;
            Navigate<AutoPaySettingsController>(parameters);
        }

        public void ViewAutoPayUpsellPopup(string serviceId, string subServiceId) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = serviceId;
            parameters["SubServiceID"] = subServiceId;
            NavigatePopup<AutoPayUpsellPopup>(parameters);
        }

        public void ViewSuggestions(bool firstRun) {
            var parameters = new Dictionary<string, string>();
            if (firstRun) {
                parameters["FirstRun"] = "True";
            }
            Navigate<SuggestionsController>(parameters);
        }

        public void ViewHelp() {
            Navigate<HelpController>();
        }

        /// <summary>
        /// Link routing calls this with only refresh set, so the review and removal flags are left
        /// out there.
        /// </summary>
        public void ViewSupport(bool fromReview = false, bool fromRemoval = false, bool refresh = false) {
            var parameters = new Dictionary<string, string>();
            if (refresh) {
                parameters["Refresh"] = "true";
            }
            if (fromReview) {
                parameters["FromReview"] = "True";
            }
            if (fromRemoval) {
                parameters["FromRemoval"] = "True";
            }
            Navigate<SupportController>(parameters);
        }

        /// <summary>
        /// Unlike most popups here, the cancel delegate also takes a string argument.
        /// </summary>
        public void ViewSupportInputPopup(string message, Action<string> callback, Action<string> callbackCancel) {
            var parameters = new Dictionary<string, string>();
            parameters["Message"] = message;
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<SupportInputPopup>(parameters);
        }

        public void ViewSupportScreenshotPopup() {
            NavigatePopup<SupportScreenshotPopup>();
        }

        public void ViewSupportTree() {
            Navigate<SupportTreeController>();
        }

        public void ViewSupportTree(Payable payable) {
            ViewSupportTree(new Biller {Id = payable.BillerId}, new Bill {Id = payable.Id});
        }

        public void ViewSupportTree(Biller biller, Bill bill) {
            var parameters = new Dictionary<string, string>();
            // BillID is only written inside the biller check, so a bill passed without a biller is
            // ignored.
            if (biller != null) {
                parameters["BillerID"] = biller.Id;
                if (bill != null) {
                    parameters["BillID"] = bill.Id;
                }
            }
            Navigate<SupportTreeController>(parameters);
        }

        /// <summary>
        /// The remaining support-tree overloads each write at most one id key; a null argument
        /// opens the tree with no parameters.
        /// </summary>
        public void ViewSupportTree(Account account) {
            var parameters = new Dictionary<string, string>();
            if (account != null) {
                parameters["AccountID"] = account.Id;
            }
            Navigate<SupportTreeController>(parameters);
        }

        public void ViewSupportTree(Payday payday) {
            var parameters = new Dictionary<string, string>();
            if (payday != null) {
                parameters["PaydayID"] = payday.Id;
            }
            Navigate<SupportTreeController>(parameters);
        }

        public void ViewSupportTree(HelpTopic topic) {
            var parameters = new Dictionary<string, string>();
            if (topic != null) {
                parameters["TopicID"] = topic.Id;
            }
            Navigate<SupportTreeController>(parameters);
        }

        public void ViewSupportTree(BillReceipt receipt) {
            var parameters = new Dictionary<string, string>();
            if (receipt != null) {
                parameters["ReceiptID"] = receipt.Id;
            }
            Navigate<SupportTreeController>(parameters);
        }

        /// <summary>
        /// Coming from the support tree, the stack is cleared so Back does not return into the
        /// finished tree.
        /// </summary>
        public void ViewSupportCase(SupportCase supportCase, bool fromSupportTree) {
            if (fromSupportTree) {
                ClearStack();
            }
            var parameters = new Dictionary<string, string>();
            parameters["CaseID"] = supportCase.Id;
            Navigate<SupportCaseController>(parameters);
        }

        public void ViewSupportCases() {
            Navigate<ViewSupportCasesController>();
        }

        public void ViewSupportNotification(Models.Notification notification, Action callback) {
            var parameters = new Dictionary<string, string>();
            parameters["NotificationID"] = notification.Id;
            AddCallbacks(parameters, callback, null);
            NavigatePopup<ViewSupportNotificationPopup>(parameters);
        }

        /// <summary>
        /// The receipt popup receives the bill, receipt and service ids together.
        /// </summary>
        public void ViewDetailedReceipt(BillReceipt receipt) {
            var parameters = new Dictionary<string, string>();
            parameters["BillID"] = receipt.BillId;
            parameters["ReceiptID"] = receipt.Id;
            parameters["ServiceID"] = receipt.ServiceId;
            NavigatePopup<ViewDetailedPaymentPopup>(parameters);
        }

        public void ViewReceipt(BillReceipt receipt) {
            ViewReceipt(receipt, false);
        }

        public void ViewReceipt(BillReceipt receipt, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["ReceiptID"] = receipt.Id;
            if (refresh) {
                parameters["Refresh"] = "True";
            }
            // The Payments receipt screen, distinct from the Services payment screen opened by
            // ViewPayment.
            Navigate<Controllers.Payments.ViewPaymentController>(parameters);
        }

        public void ViewReceiptFollowUp(BillReceipt receipt, BillReceiptFollowUp followUp, Action callback) {
            var parameters = new Dictionary<string, string>();
            parameters["ReceiptID"] = receipt.Id;
            parameters["ReceiptFollowUpID"] = followUp.Id;
            AddCallbacks(parameters, callback, null);
            NavigatePopup<ViewPaymentFollowUpPopup>(parameters);
        }

        public void ViewReceipts() {
            Navigate<ViewRecentPaymentsController>();
        }

        /// <summary>
        /// Forwards with refresh off.
        /// </summary>
        public void ViewReceiptNotification(Models.Notification notification, Action callback) {
            ViewReceiptNotification(notification, false, callback);
        }

        public void ViewReceiptNotification(Models.Notification notification, bool refresh, Action callback) {
            var parameters = new Dictionary<string, string>();
            parameters["NotificationID"] = notification.Id;
            if (refresh) {
                parameters["Refresh"] = "True";
            }
            AddCallbacks(parameters, callback, null);
            NavigatePopup<ViewPaymentNotificationPopup>(parameters);
        }

        public void ViewReviewPopup() {
            NavigatePopup<ReviewPopup>();
        }

        public void ViewBillerIssue(BillerIssue billerIssue) {
            var parameters = new Dictionary<string, string>();
            parameters["RecordID"] = billerIssue.RecordId;
            parameters["BillerIssueID"] = billerIssue.Id;
            Navigate<BillerIssueController>(parameters);
        }

        /// <summary>
        /// The support pickers send the current choice's id as InitialValue and return the picked
        /// object through callback.
        /// </summary>
        public void ChooseSupportBiller(Biller initialValue, Action<Biller> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Id;
            }
            NavigatePopup<ChooseSupportBillerPopup>(parameters);
        }

        /// <summary>
        /// Balance and bill pickers also receive the biller id, which is always written.
        /// </summary>
        public void ChooseSupportBalance(Biller biller, Balance initialValue, Action<Balance> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerID"] = biller.Id;
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Id;
            }
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<ChooseSupportBalancePopup>(parameters);
        }

        public void ChooseSupportBill(Biller biller, Bill initialValue, Action<Bill> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            parameters["BillerID"] = biller.Id;
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Id;
            }
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<ChooseSupportBillPopup>(parameters);
        }

        public void ChooseSupportPayday(Payday initialValue, Action<Payday> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Id;
            }
            NavigatePopup<ChooseSupportPaydayPopup>(parameters);
        }

        public void ChooseSupportAccount(Account initialValue, Action<Account> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Id;
            }
            NavigatePopup<ChooseSupportAccountPopup>(parameters);
        }

        public void ChooseSupportReceipt(BillReceipt initialValue, Action<BillReceipt> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            if (initialValue != null) {
                parameters["InitialValue"] = initialValue.Id;
            }
            NavigatePopup<ChooseSupportReceiptPopup>(parameters);
        }

        public void ChooseSupportChoice(string[] choices, string initialValue, Action<string> callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            // Same single-parameter list packing as ChooseProofChoice.
            parameters["Choices"] = choices.SimpleSerializeList();
            if (!string.IsNullOrEmpty(initialValue)) {
                parameters["InitialValue"] = initialValue;
            }
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<ChooseSupportChoicePopup>(parameters);
        }

        public void ViewTerms() {
            ViewHelpTopic(new HelpTopic {
                Id = "b3a70c63979047da8e8ab0632545ee1d"
            });
        }

        public void ViewExclusivePaymentOptionsTerms(Action callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<ExclusivePaymentOptionsTermsPopup>(parameters);
        }

        public void ViewCouponPaymentTerms(Action callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<CouponPaymentTermsPopup>(parameters);
        }

        /// <summary>
        /// callbackCancel defaults to null, so a cancel from this popup only logs.
        /// </summary>
        public void ViewNotificationsPrompt(string message, bool actionUpsell, Action callback, Action callbackCancel = null) {
            var parameters = new Dictionary<string, string>();
            parameters["Message"] = message;
            if (actionUpsell) {
                parameters["ActionUpsell"] = "true";
            }
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<NotificationsUpsellPopup>(parameters);
        }

        /// <summary>
        /// A null biller opens the link screen with no BillerID.
        /// </summary>
        public void LinkBillers(Biller biller) {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            if (biller != null) {
                parameters["BillerID"] = biller.Id;
            }
            Navigate<LinkBillersController>(parameters);
        }

        public void ViewLinkBillersSkipPrompt(Action callback, Action callbackCancel) {
            var parameters = new Dictionary<string, string>();
            AddCallbacks(parameters, callback, callbackCancel);
            NavigatePopup<LinkBillersSkipPopup>(parameters);
        }

        public void ViewLinkBillersSyncingPrompt(Biller biller) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            NavigatePopup<LinkBillersSyncingPopup>(parameters);
        }

        public void ViewMessage(Models.Notification notification) {
            ViewMessage(notification, false);
        }

        public void ViewMessage(Models.Notification notification, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["NotificationID"] = notification.Id;
            if (refresh) {
                parameters["Refresh"] = "true";
            }
            Navigate<NotificationController>(parameters);
        }

        /// <summary>
        /// Routes as an ordinary in-app link, so popup targets open at once and are never queued.
        /// </summary>
        public void ViewNavigationUri(string navigationUri, bool refresh) {
            ViewNavigationUri(navigationUri, refresh, false);
        }

        /// <summary>
        /// Maps an in-app path to a screen. Patterns are tried top to bottom, and the first match
        /// wins. A path that matches nothing logs a warning and falls back to EntryPoint. Popup
        /// targets reached from a deep link or notification are queued in popupUrl when the current
        /// screen cannot host them. \w does not match '/', and \w* also matches an empty id, so
        /// "/accounts/" opens an account with an empty id.
        /// </summary>
        public void ViewNavigationUri(string navigationUri, bool refresh, bool fromDeepLinkOrNotification) {
            // match is reused by every test below, and each branch returns as soon as its pattern
            // matches.
            Match match;
            match = Regex.Match(navigationUri, 
                "/home");
            if (match.Success) {
                ViewHomeScreen();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/about/security$");
            if (match.Success) {
                ViewSecurity();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/about/privacy$");
            if (match.Success) {
                ViewPrivacy();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/about/terms$");
            if (match.Success) {
                ViewTerms();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/upcoming$");
            if (match.Success) {
                // The old upcoming path now goes to home.
                logger.LogWarning("NavigatorBase", "Mapping /upcoming to EntryPoint().");
                ViewHomeScreen();
                return;
            }
            // The list paths that follow each map to one screen with no ids; their anchors keep
            // them from matching longer paths.
            match = Regex.Match(navigationUri, 
                @"^/billers$");
            if (match.Success) {
                ViewBillers();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/accounts$");
            if (match.Success) {
                ViewAccounts();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/paydays$");
            if (match.Success) {
                ViewPaydays();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/articles$");
            if (match.Success) {
                ViewArticles();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/devices$");
            if (match.Success) {
                ViewDevices();
                return;
            }
            // Must stay before "/accounts/(\w*)", which would also match "add".
            match = Regex.Match(navigationUri, 
                @"^/accounts/add$");
            if (match.Success) {
                AddAccount();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/accounts/(\w*)$");
            // Group 1 is the id: /accounts/abc123 opens account abc123 with the caller's refresh
            // flag.
            if (match.Success) {
                ViewAccount(new Account {Id = match.Groups[1].Value}, refresh);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/devices/(\w*)$");
            if (match.Success) {
                ViewDevice(new Device {Id = match.Groups[1].Value}, refresh);
                return;
            }
            // The summary, update and sync-id-code paths are popups, so they may be queued. They
            // cannot clash with "/services/(\w*)$" because \w excludes '/'.
            match = Regex.Match(navigationUri, 
                @"^/services/(\w*)/summary$");
            if (match.Success) {
                if (!fromDeepLinkOrNotification || CanShowDeepLinkOrNotificationPopup) {
                    ViewServiceSummaryPopup(new Biller { Id = match.Groups[1].Value }, false);
                } else {
                    // Queueing overwrites any popup link queued earlier, so only the latest is
                    // kept.
                    logger.LogInfo("NavigatorBase", "Queueing popup navigation for {0}", navigationUri);
                    popupUrl = navigationUri;
                }
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/services/(\w*)/update$");
            if (match.Success) {
                if (!fromDeepLinkOrNotification || CanShowDeepLinkOrNotificationPopup) {
                    // With sync false, UpdateService opens the branded update popup.
                    UpdateService(new Biller { Id = match.Groups[1].Value }, false);
                } else {
                    logger.LogInfo("NavigatorBase", "Queueing popup navigation for {0}", navigationUri);
                    popupUrl = navigationUri;
                }
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/services/(\w*)/sync-id-code$");
            if (match.Success) {
                if (!fromDeepLinkOrNotification || CanShowDeepLinkOrNotificationPopup) {
                    // sync true sends this to the full-screen UpdateBillerController with
                    // Sync=True, though the path is queued in the same way as the popup paths.
                    UpdateService(new Biller { Id = match.Groups[1].Value }, false,true);
                } else {
                    logger.LogInfo("NavigatorBase", "Queueing popup navigation for {0}", navigationUri);
                    popupUrl = navigationUri;
                }
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/services/(\w*)/subservices/(\w*)$");
            if (match.Success) {
                // Groups 1 and 2 are the service and sub-service ids: /services/a1/subservices/b2
                // opens sub-service b2 of service a1.
                ViewSubService(
                    new Biller {Id = match.Groups[1].Value},
                    new SubService {Id = match.Groups[2].Value},
                    refresh);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/services/(\w*)$");
            if (match.Success) {
                // Anchored at both ends, so the longer /services paths above never reach this
                // branch.
                ViewService(new Biller {Id = match.Groups[1].Value}, refresh);
                return;
            }
            // Must stay before "/paydays/(\w*)" further down.
            match = Regex.Match(navigationUri, 
                @"^/paydays/add$");
            if (match.Success) {
                AddPayday();
                return;
            }
            // Each settings path opens its own screen; the anchors keep /settings from catching
            // the longer ones below it.
            match = Regex.Match(navigationUri, 
                @"^/settings$");
            if (match.Success) {
                ViewSettings();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/settings/email$");
            if (match.Success) {
                ViewEmailSettings();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/settings/notifications$");
            if (match.Success) {
                ViewNotificationsSetting();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/settings/pin$");
            if (match.Success) {
                ViewPinSettings();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/settings/theme$");
            if (match.Success) {
                ViewThemeSetting();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/settings/sounds$");
            if (match.Success) {
                ViewSoundsSetting();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/settings/subscription$");
            if (match.Success) {
                ViewSubscriptionSetting();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/settings/diagnostics$");
            if (match.Success) {
                ViewDiagnosticsSettings();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/review$");
            if (match.Success) {
                // /review launches the store review link and is queued like a popup when it comes
                // from a link.
                if (!fromDeepLinkOrNotification || CanShowDeepLinkOrNotificationPopup) {
                    Review();
                } else {
                    logger.LogInfo("NavigatorBase", "Queueing popup navigation for {0}", navigationUri);
                    popupUrl = navigationUri;
                }
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/facebook$");
            if (match.Success) {
                Facebook();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/twitter$");
            if (match.Success) {
                Twitter();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/invite$");
            if (match.Success) {
                // Opens the share screen with every option off.
                ViewShare();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/register$");
            if (match.Success) {
                // /register and /verify open home with the same prompt flags EntryPoint uses.
                ViewHomeScreen(showRegister: true);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/register-in-app$");
            if (match.Success) {
                SignUp();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/verify$");
            if (match.Success) {
                ViewHomeScreen(showVerify: true);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/suggestions/(\w*)$");
            if (match.Success) {
                if (!fromDeepLinkOrNotification || CanShowDeepLinkOrNotificationPopup) {
                    // The id becomes a suggestion biller, so AddServiceBranded writes it as
                    // SuggestionID, with all record types.
                    AddService(new Biller {Id = match.Groups[1].Value, Type = BillerType.Suggestion}, RecordType.All, false);
                } else {
                    logger.LogInfo("NavigatorBase", "Queueing popup navigation for {0}", navigationUri);
                    popupUrl = navigationUri;
                }
                return;
            }
            // Checked before the bill path with optional /pay. That pattern ends at the bill id,
            // so it would not match this path anyway.
            match = Regex.Match(navigationUri, 
                @"^/services/(\w*)/bills/(\w*)/payments/(\w*)$");
            // Three groups, service, bill and payment: /services/s1/bills/b1/payments/p1 opens
            // bill b1 of s1 with payment p1.
            if (match.Success) {
                var serviceId = match.Groups[1].Value;
                var billId = match.Groups[2].Value;
                var paymentId = match.Groups[3].Value;
                ViewBill(
                    new Biller {Id = serviceId},
                    new Bill {Id = billId},
                    new Payment {Id = paymentId},
                    refresh);
                return;
            }
            // The optional /pay suffix is ignored, so /services/s1/bills/b1 and
            // /services/s1/bills/b1/pay open the same bill.
            match = Regex.Match(navigationUri,
                @"^/services/(\w*)/bills/(\w*)(/pay)?$");
            if (match.Success) {
                var serviceId = match.Groups[1].Value;
                var billId = match.Groups[2].Value;
                ViewBill(new Biller { Id = serviceId }, new Bill { Id = billId }, refresh);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/services/(\w*)/payments/(\w*)$");
            if (match.Success) {
                var serviceId = match.Groups[1].Value;
                var paymentId = match.Groups[2].Value;
                // This payment screen is opened without refresh, whatever the caller passed.
                ViewPayment(new Biller { Id = serviceId }, new Payment { Id = paymentId });
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/reminders/(\w*)$");
            if (match.Success) {
                ViewReminder(new Biller {Id = match.Groups[1].Value}, refresh);
                return;
            }
            // Same optional /pay handling for reminder bills; no billstub is sent.
            match = Regex.Match(navigationUri,
                @"^/reminders/(\w*)/bills/(\w*)(/pay)?$");
            if (match.Success) {
                var reminderId = match.Groups[1].Value;
                var billId = match.Groups[2].Value;
                ViewReminderBill(new Biller { Id = reminderId }, new Bill { Id = billId }, null, refresh);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/reminders/(\w*)/billstubs/(\w*)$");
            if (match.Success) {
                var reminderId = match.Groups[1].Value;
                var billstubId = match.Groups[2].Value;
                // Billstub links open the reminder bill screen with BillstubID and no BillID.
                ViewReminderBill(new Biller { Id = reminderId }, null, new Billstub { Id = billstubId }, refresh);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/notifications/(\w*)$");
            if (match.Success) {
                ViewMessage(new Models.Notification {Id = match.Groups[1].Value}, refresh);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/support$");
            if (match.Success) {
                ViewSupportTree();
                return;
            }
            // Must stay before "/support/(\w*)", which would otherwise send "problem" to the
            // support screen instead of the tree.
            match = Regex.Match(navigationUri, 
                @"^/support/problem$");
            if (match.Success) {
                ViewSupportTree();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/support/(\w*)$");
            if (match.Success) {
                // The captured word is not passed on; any /support/<word> opens the support screen
                // with only the refresh flag.
                ViewSupport(refresh: refresh);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/billers/connect$");
            if (match.Success) {
                ConnectBillers();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/articles/(\w*)$");
            if (match.Success) {
                ViewArticle(new Article {Id = match.Groups[1].Value});
                return;
            }
            // \w cannot cross '/', so this pattern and /paydays/(\w*) below never match the same
            // path.
            match = Regex.Match(navigationUri, 
                @"^/paydays/(\w*)/paystubs/(\w*)$");
            if (match.Success) {
                ViewPaystub(new Payday {Id = match.Groups[1].Value}, new Paystub {Id = match.Groups[2].Value}, refresh);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/paydays/(\w*)$");
            if (match.Success) {
                ViewPayday(new Payday {Id = match.Groups[1].Value}, refresh);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/help$");
            if (match.Success) {
                ViewHelp();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/help/(\w*)$");
            if (match.Success) {
                ViewHelpTopic(new HelpTopic {Id = match.Groups[1].Value});
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/issues/(\w*)/issue/(\w*)$");
            if (match.Success) {
                // The first group is the record id and the second the issue id.
                ViewBillerIssue(new BillerIssue {RecordId = match.Groups[1].Value, Id = match.Groups[2].Value});
                return;
            }
            // Survey links carry a numeric id, but they only restart the start sequence.
            match = Regex.Match(navigationUri, 
                @"^/survey/(\d+)$");
            if (match.Success) {
                EntryPoint();
                return;
            }
            // This pattern and the receipt one below use + rather than *, so their ids must be
            // non-empty.
            match = Regex.Match(navigationUri, 
                @"^/receipts/([\w_]+)/notifications/(\w+)$");
            if (match.Success) {
                if (!fromDeepLinkOrNotification || CanShowDeepLinkOrNotificationPopup) {
                    // An empty completion delegate is registered, so the popup's completion finds
                    // one and does not throw in debug builds.
                    ViewReceiptNotification(
                        new Models.Notification {ReceiptId = match.Groups[1].Value, Id = match.Groups[2].Value}, refresh,
                        () => { });
                } else {
                    logger.LogInfo("NavigatorBase", "Queueing popup navigation for {0}", navigationUri);
                    popupUrl = navigationUri;
                }
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/receipts/([\w_]+)$");
            if (match.Success) {
                // With +, /receipts/ alone does not match here and falls through to the final
                // warning.
                ViewReceipt(new BillReceipt {Id = match.Groups[1].Value}, refresh);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/billers/linknext$");
            if (match.Success) {
                // The biller's add sheet is a popup: from a link it waits for the home screen.
                if (!fromDeepLinkOrNotification || CanShowDeepLinkOrNotificationPopup) {
                    // LinkNextBiller loads data first and may end in EntryPoint instead of opening
                    // a popup.
                    LinkNextBiller();
                } else {
                    logger.LogInfo("NavigatorBase", "Queueing popup navigation for {0}", navigationUri);
                    popupUrl = navigationUri;
                }
                return;
            }
            match = Regex.Match(navigationUri,
                @"^/inbox$");
            if (match.Success) {
                // /inbox selects the Upcoming view of home; /bills and /money select their own
                // views.
                ViewHomeScreen(view: HomeScreenView.Upcoming);
                return;
            }
            match = Regex.Match(navigationUri,
                @"^/bills$");
            if (match.Success) {
                ViewHomeScreen(view: HomeScreenView.Bills);
                return;
            }
            match = Regex.Match(navigationUri,
                @"^/money$");
            if (match.Success) {
                ViewHomeScreen(view: HomeScreenView.Money);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/bills/nextdue$");
            if (match.Success) {
                // ViewNextDueBill opens its screen from a refresh callback, so nothing is shown
                // until that call returns.
                ViewNextDueBill();
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/cases/(\w*)$");
            if (match.Success) {
                // fromSupportTree is false, so the existing stack is kept.
                ViewSupportCase(new SupportCase {Id = match.Groups[1].Value}, false);
                return;
            }
            match = Regex.Match(navigationUri, 
                @"^/tip$");
            if (match.Success) {
                // Opens tipping with no account id.
                ViewTipping();
                return;
            }
            match = Regex.Match(navigationUri,
                @"^/autopay$");
            if (match.Success) {
                ViewAutoPay();
                return;
            }
            match = Regex.Match(navigationUri,
                @"^/autopay/(\w*)/(\w*)$");
            if (match.Success) {
                // Both groups must be present in the path but may be empty: /autopay/s1/u2 opens
                // settings for service s1 and sub-service u2.
                ViewAutoPaySettings(
                    new Biller { Id = match.Groups[1].Value },
                    new SubService { Id = match.Groups[2].Value });
                return;
            }
            logger.LogWarning("NavigatorBase", "Unable to navigate to navigation URI. URI={0}", navigationUri);
            // No pattern matched, so EntryPoint picks a screen from the session state, which may
            // be home, a prompt or a waiting link.
            EntryPoint();
        }

        public void ViewNotification(Models.Notification notification) {
            // Opened as a plain link with refresh off and not flagged as a notification, so popup
            // targets open directly.
            ViewNavigationUri(notification.Uri, false);
        }

        public void ViewNotificationsSetting() {
            Navigate<NotificationsController>();
        }

        public void ViewPayment(Biller biller, Payment payment) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            parameters["PaymentID"] = payment.Id;
            // The Services payment screen, chosen by namespace.
            Navigate<Controllers.Services.Payments.ViewPaymentController>(parameters);
        }

        public void ViewPinSettings() {
            Navigate<Controllers.Settings.PinController>();
        }

        public void ViewDiagnosticsSettings() {
            Navigate<DiagnosticsController>();
        }

        public void ViewEmailSettings() {
            Navigate<EmailController>();
        }

        public void ViewReminder(Biller biller) {
            ViewReminder(biller, false);
        }

        public void ViewReminder(Biller biller, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["ReminderID"] = biller.Id;
            if (refresh) {
                parameters["Refresh"] = "True";
            }
            Navigate<ReminderController>(parameters);
        }

        public void ViewService(Biller biller) {
            ViewService(biller, false);
        }

        public void ViewService(Biller biller, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            if (refresh) {
                parameters["Refresh"] = "true";
            }
            Navigate<ServiceController>(parameters);
        }

        /// <summary>
        /// Refresh off, with new objects holding only the two ids.
        /// </summary>
        public void ViewSubService(Payable payable) {
            ViewSubService(
                new Biller {Id = payable.BillerId},
                new SubService {Id = payable.SubServiceId});
        }

        public void ViewSubService(Biller biller, SubService sub) {
            ViewSubService(biller, sub, false);
        }

        public void ViewSubService(Biller biller, SubService sub, bool refresh) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            parameters["SubServiceID"] = sub.Id;
            if (refresh) {
                parameters["Refresh"] = "true";
            }
            Navigate<SubServiceController>(parameters);
        }

        public void ViewSubServiceNickname(Biller biller, SubService sub) {
            // With exactly one sub-service, the service nickname screen opens instead and sub is
            // not read.
            if (biller.SubServices.Count == 1) {
                ViewServiceNickname(biller);
                return;
            }
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            parameters["SubServiceID"] = sub.Id;
            Navigate<SubServiceNicknameController>(parameters);
        }

        /// <summary>
        /// FromPayBill=True is the only key this overload adds over the Biller one.
        /// </summary>
        public void ViewSubServiceAdvancedSettings(Payable payable) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = payable.BillerId;
            parameters["SubServiceID"] = payable.SubServiceId;
            parameters["FromPayBill"] = "True";
            Navigate<SubServiceAdvancedSettingsController>(parameters);
        }

        public void ViewSubServiceAdvancedSettings(Biller biller, SubService sub) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            parameters["SubServiceID"] = sub.Id;
            Navigate<SubServiceAdvancedSettingsController>(parameters);
        }

        public void ViewServiceNickname(Biller biller) {
            var parameters = new Dictionary<string, string>();
            parameters["ServiceID"] = biller.Id;
            Navigate<ServiceNicknameController>(parameters);
        }

        public void ViewUserDetails() {
            // The Settings AccountController, the same type BackToSettingsAccountOrEntryPoint
            // unwinds to.
            Navigate<Controllers.Settings.AccountController>();
        }

        public void ViewThemeSetting() {
            Navigate<ThemeController>();
        }

        public void ViewSoundsSetting() {
            Navigate<SoundsController>();
        }

        public void ViewSubscriptionSetting() {
            Navigate<SubscriptionController>();
        }

        public void ViewDebug() {
            Navigate<DebugController>();
        }

        public void ViewCouponPrompt() {
            NavigatePopup<CouponUpsellPopup>();
        }

        /// <summary>
        /// A full controller shown with the popup animation; only a completion delegate is kept.
        /// </summary>
        public void ViewInterstitial(Interstitial interstitial, Action callback) {
            var parameters = new Dictionary<string, string>();
            parameters["Interstitial"] = interstitial.ToSerializedString();
            AddCallbacks(parameters, callback, null);
            Navigate<InterstitialController>(parameters, DorladexControllerAnimation.Popup);
        }

        /// <summary>
        /// Same as ViewInterstitial, plus the payment count as text and an optional flag.
        /// </summary>
        public void ViewNetflixInterstitial(Interstitial interstitial, int payments, bool hasNetflix, Action callback) {
            var parameters = new Dictionary<string, string>();
            parameters["Interstitial"] = interstitial.ToSerializedString();
            parameters["Payments"] = payments.ToString();
            if (hasNetflix) {
                parameters["HasNetflix"] = "True";
            }
            AddCallbacks(parameters, callback, null);
            Navigate<InterstitialController>(parameters, DorladexControllerAnimation.Popup);
        }

        /// <summary>
        /// An empty or null account id is left out, here and in the upsell popup below.
        /// </summary>
        public void ViewTipping(string accountId = null) {
            var parameters = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(accountId)) {
                parameters["AccountID"] = accountId;
            }
            Navigate<TippingController>(parameters);
        }

        public void ViewTippingUpsellPopup(string accountId = null) {
            var parameters = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(accountId)) {
                parameters["AccountID"] = accountId;
            }
            NavigatePopup<TippingUpsellPopup>(parameters);
        }

        public void ViewPayBillPrompt() {
            NavigatePopup<PayBillUpsellPopup>();
        }

        /// <summary>
        /// Loads this month's bill range, then opens the due bill with the earliest due date. Any
        /// error, or no bill due, falls back to EntryPoint.
        /// </summary>
        public void ViewNextDueBill() {
            // DateTime.Now is local time, so the range loaded is the device's current local month.
            var now = DateTime.Now;
            client.RefreshBillShardRange(now.Year, now.Month, (error, cached) => {
                if (error != null) {
                    EntryPoint();
                    return;
                }
                // Among due shards the earliest due date wins: shards due on the 20th and the 5th
                // give the one due on the 5th.
                var nextDue = client.ShardRanges.GetCurrent().Shards.Where(s => s.BillStatus == BillStatus.Due).OrderBy(s => s.BillDueDate).FirstOrDefault();
                if (nextDue != null) {
                    ViewShard(nextDue);
                } else {
                    EntryPoint();
                }
            });
        }

        /// <summary>
        /// Refreshes billers, then opens the add flow for the first suggested sync biller. Errors
        /// or an empty list fall back to EntryPoint.
        /// </summary>
        public void LinkNextBiller() {
            // The suggestion load starts only after the biller refresh succeeds.
            client.RefreshBillers(error => {
                if (error != null) {
                    EntryPoint();
                    return;
                }

                // An error or an empty array sends the user back through EntryPoint.
                client.LoadSuggestedSyncBillers((billers, error2) => {
                    if (error2 != null || billers.Length == 0) {
                        EntryPoint();
                        return;
                    }

                    // Only the first suggestion is used, opened through AddService with all record
                    // types and firstRun off.
                    AddService(billers[0], RecordType.All, false);
                });
            });
        }

        /// <summary>
        /// Called by a popup with its "_CallbackID" when it completes. The entry is removed before
        /// the delegate runs, so each id completes at most once and a callback that opens new
        /// screens does not see its own entry. Argument count and types must match the delegate, or
        /// DynamicInvoke throws. A missing id or delegate throws only in debug builds and is
        /// ignored in release.
        /// </summary>
        public void OnInvokeCallback(string id, params object[] args) {
            NavigatorCallbacks callbacks;
            if (this.callbacks.TryGetValue(id, out callbacks)) {
                this.callbacks.Remove(id);
                if (callbacks.Callback != null) {
                    // args is spread over the delegate's parameters; an Action<decimal> expects
                    // exactly one decimal.
                    callbacks.Callback.DynamicInvoke(args);
                    return;
                }
            }
            if (AppInfo.IsDebug) {
                throw new InvalidOperationException("Callback not assigned");
            }
        }

        /// <summary>
        /// Cancel also removes the entry, so a later completion for the same id finds nothing.
        /// </summary>
        public void OnInvokeCancelCallback(string id, params object[] args) {
            NavigatorCallbacks callbacks;
            // A missing id is ignored here in every build, unlike completion.
            if (this.callbacks.TryGetValue(id, out callbacks)) {
                this.callbacks.Remove(id);
                if (callbacks.CallbackCancel == null) {
                    // NOTE: Not logging as error, because the lack of cancel callback is expected.
                    logger.LogInfo("NavigatorBase", "OnInvokeCancelCallback() invoked, but no callback specified.");
                } else {
                    callbacks.CallbackCancel.DynamicInvoke(args);
                }
            }
        }

        /// <summary>
        /// Custom callbacks leave the entry in place, so they can fire many times while the popup
        /// stays open. The entry is removed only by completion or cancel.
        /// </summary>
        public void OnInvokeCustomCallback(string id, string name, params object[] args) {
            NavigatorCallbacks navCallbacks;
            if (callbacks.TryGetValue(id, out navCallbacks)) {
                var callbackCustom = navCallbacks.CallbackCustom;
                Delegate callback;
                // A known id without the named delegate is treated the same as a missing id.
                if (callbackCustom != null && callbackCustom.TryGetValue(name, out callback)) {
                    callback.DynamicInvoke(args);
                    return;
                }
            }
            if (AppInfo.IsDebug) {
                throw new InvalidOperationException("Custom callback not assigned");
            }
        }

        private void Navigate<T>() where T : DorladexController, new() {
            Navigate<T>(null);
        }

        /// <summary>
        /// The default animation for full screens is Forward; the parameterless form passes null
        /// parameters.
        /// </summary>
        private void Navigate<T>(Dictionary<string, string> parameters) where T : DorladexController, new() {
            Navigate<T>(parameters, DorladexControllerAnimation.Forward);
        }

        private void Navigate<T>(Dictionary<string, string> parameters, DorladexControllerAnimation animation) where T : DorladexController, new() {
            // The subclass owns the stack and performs the push.
            NavigateFull<T>(parameters, animation);
        }

        /// <summary>
        /// Does nothing when no controller is current. Parameters are copied into the popup's own
        /// dictionary, so later changes to the caller's dictionary do not reach it.
        /// </summary>
        private void NavigatePopup<T>(Dictionary<string, string> parameters = null, bool animated = true) where T : DorladexPopup, new() {
            // Reads the static DorladexApplication.Current rather than the application field.
            var controller = DorladexApplication.Current.Controller;
            if (controller != null) {
                var popup = new T();
                if (parameters != null) {
                    foreach (var pair in parameters) {
                        popup.Parameters[pair.Key] = pair.Value;
                    }
                }
                // The log shows the popup type and its parameters in URL form, including any
                // callback id.
                Logger.LogInfo("Navigator", "Navigating to popup. Popup={0}?{1}", typeof(T).Name, parameters?.ToUrlParameters());
                controller.ShowPopup(popup, animated);
            }
        }

        /// <summary>
        /// ClearStack is called before stored links are opened, from CompletePin, and when a
        /// support case is opened from the tree.
        /// </summary>
        protected abstract void ClearStack();
        protected abstract void NavigateFull<T>(Dictionary<string, string> parameters, DorladexControllerAnimation animation) where T : DorladexController, new();
        public abstract bool StackContains<T>();
        public abstract void Back();
        public abstract void BackFromPhysicalButtonPress();
        public abstract void BackToControllerOrEntryPoint<T>();
        /// <summary>
        /// ViewPinEntry relies on this to run its push after the current transition ends.
        /// </summary>
        public abstract void OnNavigationCompleted(Action callback);

        /// <summary>
        /// Offered only in debug builds and only once per session, until Reset.
        /// </summary>
        private bool ShowEnvironmentController() {
            if (!AppInfo.IsDebug) {
                return false;
            }
            if (showedEnvironmentController) {
                return false;
            }
            showedEnvironmentController = true;
            return true;
        }

        /// <summary>
        /// Compares using System.Version, so "2.10" counts as newer than "2.9". The Version
        /// constructor throws on strings it cannot parse.
        /// </summary>
        private static bool ShowUpdate(Update update, string currVersion) {
            if (update == null) {
                return false;
            }
            return new Version(update.AppVersion) > new Version(currVersion);
        }

        private static bool ShowUpdateRequired(Update update) {
            return update != null && update.Required;
        }

        /// <summary>
        /// Returns true once per process when a newer version exists. Reset does not clear this
        /// flag.
        /// </summary>
        private bool ShowUpdateController() {
            if (showedUpdateController) {
                return false;
            }
            // ShowUpdate compares client.Update.AppVersion with AppInfo.Version.
            if (!ShowUpdate(client.Update, AppInfo.Version)) {
                return false;
            }
            showedUpdateController = true;
            return true;
        }

        private bool ShowUpdateControllerRequired() {
            return ShowUpdateController() && ShowUpdateRequired(client.Update);
        }

        /// <summary>
        /// Shares the update flag, so the update notice and the "updated" notice never both show in
        /// one session.
        /// </summary>
        private bool ShowUpdatedController() {
            if (showedUpdateController) {
                return false;
            }
            // client.Updated being set is the only condition besides the shared flag.
            if (client.Updated == null) {
                return false;
            }
            showedUpdateController = true;
            return true;
        }

        /// <summary>
        /// Uses its own once-per-session flag, which Reset clears.
        /// </summary>
        private bool ShowRegisterPhoneNumberController() {
            if (showedRegisterPhoneNumberController) {
                return false;
            }
            // Registration is suggested only for unregistered accounts created more than seven
            // days ago. An account created three days ago is skipped.
            if (client.Settings.IsRegistered || client.Settings.Created.AddDays(7.0) >= DateTime.UtcNow) {
                return false;
            }
            showedRegisterPhoneNumberController = true;
            return true;
        }

        private bool ShowVerifyPhoneNumberController() {
            if (showedVerifyPhoneNumberController) {
                return false;
            }
            // Only a registered, unverified number that was already sent a code qualifies.
            if (!client.Settings.IsRegistered || client.Settings.IsVerified || !client.Settings.VerificationCodeSent) {
                return false;
            }
            showedVerifyPhoneNumberController = true;
            return true;
        }

        /// <summary>
        /// Either the app-level or the client-level requirement forces the PIN.
        /// </summary>
        private bool ShowEnterPinController() {
            return application.PinRequired || client.PinRequired;
        }

        /// <summary>
        /// Reports whether a notification link is waiting and marks it as shown; it does not clear
        /// navigationUrl, which its callers do.
        /// </summary>
        private bool ShowNavigationUrl() {
            if (string.IsNullOrEmpty(navigationUrl)) {
                return false;
            }
            showedNavigationUrl = true;
            return true;
        }

        /// <summary>
        /// Same as ShowNavigationUrl but for deepLinkUrl; callers clear the field after opening it.
        /// </summary>
        private bool ShowDeepLinkUrl() {
            if (string.IsNullOrEmpty(deepLinkUrl)) {
                return false;
            }
            showedDeepLinkUrl = true;
            return true;
        }

        /// <summary>
        /// First run is suppressed for the rest of the session once any link was shown or first run
        /// completed.
        /// </summary>
        private bool ShowFirstRunController() {
            if (showedNavigationUrl || showedDeepLinkUrl || showedFirstRunController) {
                return false;
            }
            // Otherwise first run shows until client.Settings.FirstRunViewed is set.
            return !client.Settings.FirstRunViewed;
        }

        /// <summary>
        /// No recorded acceptance means nothing to compare, so no terms screen. Terms are shown
        /// again only when the accepted version is lower than the published one.
        /// </summary>
        private bool ShowTermsUpdatedController() {
            var update = client.Update;
            if (update != null) {
                var s = client.Settings;
                if (s.TermsAccepted != null) {
                    // For example accepted version 3 against published version 4 shows the screen;
                    // 4 against 4 does not.
                    if (s.TermsAccepted.Value < update.TermsVersion) {
                        showedTermsUpdatedController = true;
                        return true;
                    }
                }
            }
            return false;
        }

        private bool ShowMarketingNotificationController() {
            // Marketing yields to every other one-shot screen seen this session.
            if (showedMarketingNotificationController || showedUpdateController || showedFirstRunController || showedNavigationUrl || showedDeepLinkUrl || showedTermsUpdatedController) {
                return false;
            }
            var marketing = application.Marketing;
            // Without a full marketing notification the flag stays unset, so a later call can
            // still try.
            if (marketing.GetFullNotification() != null) {
                showedMarketingNotificationController = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Links need a signed-in user. Unless forced, they also wait until the sign-in flow or
        /// home has been seen and no PIN is pending or on screen.
        /// </summary>
        private bool CanShowNavigationUrl(string url, bool forceDisplay) {
            logger.LogInfo("Navigator", "CanShowNavigationUrl(); URL={0} ForceDisplay={1}", url, forceDisplay);
            if (client.Status != DorladexClientStatus.SignedIn) {
                logger.LogInfo("Navigator", "CanShowNavigationUrl(); Status != SignedIn");
                return false;
            }
            if (!forceDisplay) {
                // Before any screen of the session has been seen, links wait so that EntryPoint
                // can open them in its own order.
                if (!hasSeenSignInFlow && !hasSeenHomeScreen) {
                    logger.LogInfo("Navigator", "CanShowNavigationUrl(); HasSeenSignInFlow={0} HasSeenHomeScreen={1}", hasSeenSignInFlow, hasSeenHomeScreen);
                    return false;
                }
                if (IsViewingPinEntry || Application.PinRequired) {
                    logger.LogInfo("Navigator", "CanShowNavigationUrl(); IsViewingPinEntry={0} PinRequired={1}", IsViewingPinEntry, Application.PinRequired);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Like CanShowNavigationUrl, but only a visible PIN screen blocks it.
        /// Application.PinRequired is not checked here.
        /// </summary>
        private bool CanShowDeepLinkUrl(string url, bool forceDisplay) {
            if (client.Status != DorladexClientStatus.SignedIn) {
                return false;
            }
            if (!forceDisplay) {
                if (!hasSeenSignInFlow && !hasSeenHomeScreen) {
                    return false;
                }
                if (IsViewingPinEntry) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Calling this again for the same parameters replaces both delegates on the same entry.
        /// </summary>
        private void AddCallbacks(Dictionary<string, string> parameters, Delegate callback, Delegate callbackCancel) {
            // The id is written into parameters under _CallbackID, so callbacks must be added to
            // the same dictionary that is then navigated with.
            var callbacks = GetOrCreateCallbacks(parameters);
            callbacks.Callback = callback;
            callbacks.CallbackCancel = callbackCancel;
        }

        private void AddCustomCallback(Dictionary<string, string> parameters, string id, Delegate callback) {
            var callbacks = GetOrCreateCallbacks(parameters);
            if (callbacks.CallbackCustom == null) {
                callbacks.CallbackCustom = new Dictionary<string, Delegate>();
            }
            // Adding a name again replaces the earlier delegate for that name.
            callbacks.CallbackCustom[id] = callback;
        }

        /// <summary>
        /// One id per parameter dictionary, created on first use. AddCallbacks and
        /// AddCustomCallback therefore share one entry, and the popup finds it through the
        /// "_CallbackID" parameter.
        /// </summary>
        private NavigatorCallbacks GetOrCreateCallbacks(Dictionary<string, string> parameters) {
            const string key = "_CallbackID";
            if (!parameters.ContainsKey(key)) {
                // A fresh GUID string per dictionary keeps ids distinct across open popups.
                parameters[key] = Guid.NewGuid().ToString();
            }
            var id = parameters[key];
            if (!this.callbacks.ContainsKey(id)) {
                this.callbacks[id] = new NavigatorCallbacks();
            }
            return this.callbacks[id];
        }

        /// <summary>
        /// Delegates stay here until the popup completes or cancels. An entry whose popup never
        /// reports back stays in the dictionary.
        /// </summary>
        private class NavigatorCallbacks {
            /// <summary>
            /// Invoked once by OnInvokeCallback with the popup's result arguments.
            /// </summary>
            public Delegate Callback { get; set; }
            /// <summary>
            /// Optional; a null cancel delegate only logs when the popup cancels.
            /// </summary>
            public Delegate CallbackCancel { get; set; }
            public Dictionary<string, Delegate> CallbackCustom { get; set; }
        }
    }
}
