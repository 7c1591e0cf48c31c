/*
 * Builds the list of in-app notices from the client's notifications, articles, settings and local
 * settings, plus the marketing and authentication services, and records the user's dismissals of
 * those notices. Change events from those sources and the callbacks of each dismissal all go to
 * ScheduleUpdateNotices, which posts a single deferred UpdateNotices to the current
 * synchronization context. UpdateNotices builds a fresh list through the Populate methods in a
 * fixed order, filters it and merges it into the exposed NoticeCollection. Each notice's Id ties
 * it back to its source, so Dismiss can route it to the matching notification, article or settings
 * flag. The constructor adds the event subscriptions and Dispose removes them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dorladex.Authentication;
using Dorladex.Marketing;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex
{
    public sealed class NoticeManager : IDisposable
    {
        /// <summary>
        /// Both flags are false, so every `ForceAll || ...` test below comes down to its right-hand
        /// side and FilterNotices always runs its removal. With ForceAll true, every notice would
        /// be built regardless of state and the filter would be skipped.
        /// </summary>
        private static readonly bool ForceAll = false;
        private static readonly bool ForceNoFilter = false;

        /// <summary>
        /// These ids belong to notices that no notification or article backs. DismissCustom matches
        /// on these strings, so a notice's Id and its dismissal branch must use the same constant.
        /// </summary>
        private const string BillersId = "Billers";
        private const string HomeScreenId = "HomeScreen";
        private const string AddAccountId = "Account";
        private const string AddPaydayId = "Payday";
        private const string RegisterId = "Register";
        private const string Tutorial1Id = "Tutorial1";
        private const string Tutorial2Id = "Tutorial2";
        private const string VerifyId = "Verify";
        private const string FacebookId = "Facebook";
        private const string TwitterId = "Twitter";
        private const string InviteId = "Invite";
        private const string SurveyId = "Survey";
        private const string ThemeId = "Theme";
        private const string PinTouchId = "PinTouch";
        private const string MarketingNotificationId = "MarketingNotification";
        private const string EmailId = "Emails";

        private readonly DorladexClient client;
        private readonly IMarketingService marketing;
        private readonly IAuthenticationService authentication;

        /// <summary>
        /// Set while a deferred UpdateNotices is queued, so any number of change events before it
        /// runs produce one rebuild.
        /// </summary>
        private bool updateScheduled;
        /// <summary>
        /// Drawn once per instance, so the first-run wording chosen from it stays the same across
        /// every rebuild for the life of this manager.
        /// </summary>
        private int random;

        /// <summary>
        /// Only the constructor assigns this field. After that it is merged into and never
        /// replaced, so a caller holding the collection from Notices keeps seeing updates.
        /// </summary>
        private NoticeCollection notices;

        /// <summary>
        /// Each handler subscribed here only schedules a rebuild. No rebuild runs in the
        /// constructor, so Notices stays empty until Refresh is called or one of these events
        /// fires.
        /// </summary>
        public NoticeManager(DorladexClient client, IMarketingService marketing, IAuthenticationService authentication)
        {
            notices = new NoticeCollection();
            random = new Random().Next();

            this.client = client;

            client.Articles.CollectionChanged += OnArticlesCollectionChanged;
            client.Billers.CollectionChanged += OnBillersCollectionChanged;
            client.LocalSettings.PropertyChanged += OnLocalSettingsPropertyChanged;
            client.Notifications.CollectionChanged += OnNotificationsCollectionChanged;
            client.Settings.PropertyChanged += OnSettingsPropertyChanged;
            client.LocalSettings.MarketingMiniNotification.PropertyChanged += OnMarketingNotificationPropertyChanged;
            client.Articles.PropertyChanged += OnArticlesPropertyChanged;

            this.marketing = marketing;
            this.authentication = authentication;
        }

        #region Public Members

        public NoticeCollection Notices
        {
            get { return notices; }
        }

        /// <summary>
        /// Rebuilds at once, unlike the event path, and leaves updateScheduled alone, so a deferred
        /// rebuild that is already queued still runs afterwards.
        /// </summary>
        public void Refresh()
        {
            UpdateNotices();
        }

        public void Dismiss(Notice notice)
        {
            // Dismissing Low notices also stamps lowNoticeLastDismissed in the local settings, in
            // addition to the per-notice handling below.
            switch (notice.Priority)
            {
                case NoticePriority.Low:
                    client.UpdateLocalSettings(lowNoticeLastDismissed: DateTime.UtcNow);
                    break;
            }

            // Dismissal decides where the dismissal is recorded. A value outside these three cases
            // records nothing beyond the Low stamp above and schedules no rebuild here.
            switch (notice.Dismissal)
            {
                case NoticeDismissal.Notification:
                    DismissNotification(notice);
                    break;

                case NoticeDismissal.Article:
                    DismissArticle(notice);
                    break;

                case NoticeDismissal.Custom:
                    DismissCustom(notice);
                    break;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Removes exactly the handlers the constructor adds. Any event added there must also be
        /// removed here, or the client's events keep a reference to this manager and keep calling
        /// it after disposal.
        /// </summary>
        public void Dispose()
        {
            client.Articles.CollectionChanged -= OnArticlesCollectionChanged;
            client.Billers.CollectionChanged -= OnBillersCollectionChanged;
            client.LocalSettings.PropertyChanged -= OnLocalSettingsPropertyChanged;
            client.Notifications.CollectionChanged -= OnNotificationsCollectionChanged;
            client.Settings.PropertyChanged -= OnSettingsPropertyChanged;
            client.LocalSettings.MarketingMiniNotification.PropertyChanged -= OnMarketingNotificationPropertyChanged;
            client.Articles.PropertyChanged -= OnArticlesPropertyChanged;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Builds a new list each time rather than editing the live collection, and the populate
        /// order sets the order of notices handed to Merge. This local list shadows the field,
        /// hence this.notices on the merge. The capacity of 15 is only an initial size, and the
        /// list grows past it.
        /// </summary>
        private void UpdateNotices()
        {
            var notices = new List<Notice>(15);

            PopulatePaymentNotices(notices);
            PopulateArticleNotices(notices);
            PopulateServiceNotices(notices);
            PopulateAccountNotices(notices);
            PopulatePaydayNotices(notices);
            PopulateFirstRunNotices(notices);
            PopulateSocialNotices(notices);
            PopulateSurveyNotices(notices);
            PopulateThemeNotices(notices);
            PopulatePinTouchNotices(notices);
            PopulateMarketingNotices(notices);
            PopulateEmailNotices(notices);

            FilterNotices(notices);

            this.notices.Merge(notices);
        }

        /// <summary>
        /// With both force flags false, this drops every Background notice: the pin, survey, theme,
        /// payday, add-account, article and social notices built above. Notices of the other
        /// priorities go on to Merge.
        /// </summary>
        private void FilterNotices(List<Notice> notices)
        {
            if (ForceAll || ForceNoFilter)
            {
                return;
            }

            notices.Remove(n => n.Priority == NoticePriority.Background);
        }

        private void PopulateEmailNotices(List<Notice> notices)
        {
            var settings = client.Settings;
            // && binds tighter than ||, so this reads ForceAll || (no email address && digest not
            // dismissed). The notice goes away once an address is set or once DismissCustom
            // records emailDigestDismissed.
            if (ForceAll || string.IsNullOrEmpty(settings.EmailAddress) && !settings.EmailDigestDismissed)
            {
                var notice = new Notice
                {
                    Action = Strings.CommandAddEmail,
                    AnalyticsId = NoticeAnalyticsId.AddEmail,
                    Behavior = NoticeBehavior.Modal,
                    Description = Strings.NoticeAddEmailDescription,
                    Dismissal = NoticeDismissal.Custom,
                    Icon = NoticeIcon.Email,
                    Id = EmailId,
                    Level = NoticeLevel.Low,
                    Priority = NoticePriority.Low,
                    Title = Strings.NoticeAddEmailTitle,
                    Type = NoticeType.Ok,
                    Updated = client.Settings.Updated,
                    Uri = "/settings/email",
                };

                notices.Add(notice);
            }
        }

        private void PopulateMarketingNotices(List<Notice> notices)
        {
            // A null result means no mini notification is pending, and no marketing notice is
            // built.
            var notification = marketing.GetMiniNotification();
            if (notification != null)
            {
                var content = notification.Content;
                var title = Strings.NoticeMarketingDefaultTitle;

                // Splits the content at the first '|'. "Sale|Half price today" gives the title
                // "Sale" and the description "Half price today". Without a '|', the whole content
                // becomes the description and the default title is used.
                var titleEndIndex = content.IndexOf('|');
                if (titleEndIndex != -1)
                {
                    title = content.Substring(0, titleEndIndex);
                    content = content.Substring(titleEndIndex + 1);
                }

                var uri = notification.ActionUrl;

                // An empty or null ActionUrl gets the "got it" action and any other URL gets
                // "learn more". The fixed Id routes the dismissal to MarkMiniNotificationAsSeen.
                var notice = new Notice
                {
                    Action = string.IsNullOrEmpty(uri) ? Strings.CommandGotIt : Strings.CommandLearnMore,
                    AnalyticsId = NoticeAnalyticsId.MarketingNotification,
                    Behavior = NoticeBehavior.Modal,
                    Description = content,
                    Dismissal = NoticeDismissal.Custom,
                    Icon = notification.NoticeIcon,
                    Id = MarketingNotificationId,
                    Level = NoticeLevel.Low,
                    Priority = NoticePriority.Low,
                    Title = title,
                    Type = NoticeType.Ok,
                    Updated = client.Settings.Updated,
                    Uri = uri
                };

                notices.Add(notice);
            }
        }

        private void PopulatePinTouchNotices(List<Notice> notices)
        {
            var settings = client.LocalSettings;

            // Shown only when a PIN is on, biometrics are supported but not yet enabled, and this
            // notice was not dismissed. Dismissing it sets biometricsNoticeDismissed, which fails
            // the last condition on the next rebuild.
            if (ForceAll || (settings.PinEnabled && !settings.BiometricsNoticeDismissed && !settings.BiometricsEnabled && authentication.BiometricsSupported))
            {
                // The biometrics type name fills both format strings, so the title and the
                // description name the same kind of biometrics.
                var name = authentication.BiometricsType.ToName();

                var notice = new Notice
                {
                    Title = string.Format(Strings.NoticeFingerprintTitle, name),
                    Description = string.Format(Strings.NoticeFingerprintDescription, name),
                    Action = Strings.CommandLearnMore,
                    Id = PinTouchId,
                    Icon = NoticeIcon.Fingerprint,
                    Level = NoticeLevel.Low,
                    Priority = NoticePriority.Background,
                    Dismissal = NoticeDismissal.Custom,
                    Behavior = NoticeBehavior.Modal,
                    Uri = "/settings/pin",
                    Type = NoticeType.Ok,
                    Updated = client.Settings.Updated,
                    AnalyticsId = NoticeAnalyticsId.PinTouchNotice
                };

                notices.Add(notice);
            }
        }

        private void PopulateSurveyNotices(List<Notice> notices)
        {
            var settings = client.Settings;

            // Shown while a survey is available and not yet viewed. Dismissing it sets
            // surveyViewed through UpdateSettings.
            if (ForceAll || (settings.SurveyAvailable && !settings.SurveyViewed))
            {
                // The survey link carries the session's user id as a query parameter.
                var notice = new Notice
                {
                    Title = Strings.NoticeSurveyTitle,
                    Description = Strings.NoticeSurveyDescription,
                    Action = Strings.CommandTakeSurvey,
                    Id = SurveyId,
                    Icon = NoticeIcon.Survey,
                    Level = NoticeLevel.Normal,
                    Priority = NoticePriority.Background,
                    Dismissal = NoticeDismissal.Custom,
                    Behavior = NoticeBehavior.Modal,
                    Uri = "https://www.survey.example/survey?user_id=" + client.Session.UserId,
                    Type = NoticeType.Ok,
                    Updated = settings.Updated,
                    AnalyticsId = NoticeAnalyticsId.SurveyNotice,
                };

                notices.Add(notice);
            }
        }

        private void PopulateThemeNotices(List<Notice> notices)
        {
            var settings = client.Settings;

            // Offered only while the theme is Light. Any other theme, a theme not yet available,
            // or a recorded themeViewed hides it on the next rebuild.
            if (ForceAll || (settings.ThemeAvailable && !settings.ThemeViewed && settings.Theme == Theme.Light))
            {
                var notice = new Notice
                {
                    Title = Strings.NoticeThemeTitle,
                    Description = Strings.NoticeThemeDescription,
                    Action = Strings.CommandLearnMore,
                    Id = ThemeId,
                    Icon = NoticeIcon.Fingerprint,
                    Level = NoticeLevel.Low,
                    Priority = NoticePriority.Background,
                    Dismissal = NoticeDismissal.Custom,
                    Behavior = NoticeBehavior.Modal,
                    Uri = "/settings/theme",
                    Type = NoticeType.Ok,
                    Updated = settings.Updated,
                    AnalyticsId = NoticeAnalyticsId.ThemeNotice
                };

                notices.Add(notice);
            }
        }

        private void PopulatePaydayNotices(List<Notice> notices)
        {
            var settings = client.Settings;

            // Shown until AddPaydayViewed is set, which DismissCustom does for the Payday id.
            if (ForceAll || !settings.AddPaydayViewed)
            {
                var notice = new Notice
                {
                    Title = Strings.NoticePaydaysTitle,
                    Description = Strings.NoticePaydaysDescription,
                    Action = Strings.CommandAddPayday,
                    Id = AddPaydayId,
                    Icon = NoticeIcon.Payday,
                    Level = NoticeLevel.Low,
                    Priority = NoticePriority.Background,
                    Dismissal = NoticeDismissal.Custom,
                    Behavior = NoticeBehavior.Modal,
                    Uri = "/paydays/add",
                    Type = NoticeType.Ok,
                    Updated = settings.Updated,
                    AnalyticsId = NoticeAnalyticsId.AddPaydayNotice
                };

                notices.Add(notice);
            }
        }

        private void PopulateAccountNotices(List<Notice> notices)
        {
            var allNotifications = client.Notifications;

            for (var i = 0; i < allNotifications.Count; i++)
            {
                var notification = allNotifications[i];

                // Only manual-account notifications of Normal or High level become notices. Any
                // other type or level is skipped.
                if (notification.Type != NotificationType.ManualAccounts)
                {
                    continue;
                }

                if (notification.Level != NotificationLevel.Normal && notification.Level != NotificationLevel.High)
                {
                    continue;
                }

                if (ForceAll || !notification.Dismissed)
                {
                    // High maps to Critical level and High priority, and Normal maps to High level
                    // and Low priority, so only the Normal ones stamp lowNoticeLastDismissed when
                    // dismissed. The notification's Id is reused so DismissNotification can find
                    // it again, and an empty Content falls back to Subtitle.
                    var notice = new Notice
                    {
                        Title = notification.Title,
                        Description = string.IsNullOrEmpty(notification.Content) ? notification.Subtitle : notification.Content,
                        Action = Strings.CommandUpdateAccount,
                        Id = notification.Id,
                        Icon = NoticeIcon.Account,
                        Level = notification.Level == NotificationLevel.High ? NoticeLevel.Critical : NoticeLevel.High,
                        Priority = notification.Level == NotificationLevel.High ? NoticePriority.High : NoticePriority.Low,
                        Dismissal = NoticeDismissal.Notification,
                        Uri = notification.Uri,
                        Type = NoticeType.Ok,
                        Updated = notification.Updated,
                        AnalyticsId = NoticeAnalyticsId.ManualAccountsNotice
                    };

                    notices.Add(notice);
                }
            }

            // The add-account prompt does not depend on the loop above and shows until
            // AddAccountViewed is set.
            if (ForceAll || !client.Settings.AddAccountViewed)
            {
                var notice = new Notice
                {
                    Title = Strings.NoticeAddPaymentAccountTitle,
                    Description = Strings.NoticeAddPaymentAccountDescription,
                    Action = Strings.CommandAddAccount,
                    Id = AddAccountId,
                    Icon = NoticeIcon.Bank,
                    Level = NoticeLevel.Low,
                    Priority = NoticePriority.Background,
                    Dismissal = NoticeDismissal.Custom,
                    Behavior = NoticeBehavior.Modal,
                    Uri = "/accounts/add",
                    Type = NoticeType.Ok,
                    Updated = client.Settings.Updated,
                    AnalyticsId = NoticeAnalyticsId.AddAccountsNotice
                };

                notices.Add(notice);
            }
        }

        private void PopulatePaymentNotices(List<Notice> notices)
        {
            var allNotifications = client.Notifications;

            for (var i = 0; i < allNotifications.Count; i++)
            {
                var notification = allNotifications[i];

                if (notification.Type != NotificationType.ScheduledPayment)
                {
                    continue;
                }

                // Only High-level scheduled-payment notifications qualify. They are the only
                // notices given Critical priority in this class, and their Subtitle serves as the
                // title and their Content as the description.
                if (notification.Level != NotificationLevel.High)
                {
                    continue;
                }

                if (ForceAll || !notification.Dismissed)
                {
                    var notice = new Notice
                    {
                        Title = notification.Subtitle,
                        Description = notification.Content,
                        Action = Strings.CommandLearnMore,
                        Id = notification.Id,
                        Icon = NoticeIcon.Account,
                        Level = NoticeLevel.Critical,
                        Priority = NoticePriority.Critical,
                        Dismissal = NoticeDismissal.Notification,
                        Uri = notification.Uri,
                        Type = NoticeType.Ok,
                        Updated = notification.Updated,
                        AnalyticsId = NoticeAnalyticsId.NotificationBase
                    };

                    notices.Add(notice);
                }
            }
        }

        private void PopulateServiceNotices(List<Notice> notices)
        {
            var allNotifications = client.Notifications;

            for (var i = 0; i < allNotifications.Count; i++)
            {
                var notification = allNotifications[i];

                if (notification.Type != NotificationType.Service)
                {
                    continue;
                }

                if (notification.Level != NotificationLevel.High)
                {
                    continue;
                }

                if (ForceAll || !notification.Dismissed)
                {
                    // A ServiceSynced value that is present and reports IsEmpty() drops the
                    // notification. A notification with no value is kept.
                    if (notification.ServiceSynced.HasValue)
                    {
                        if (notification.ServiceSynced.Value.IsEmpty())
                        {
                            continue;
                        }
                    }

                    var uri = notification.Uri;
                    var action = Strings.CommandLearnMore;

                    // A required sync id takes precedence: the action becomes "sync now" and a
                    // sync-id path is appended to the uri. Otherwise an update-required or
                    // expired-OTP status appends "/update" unless the uri already ends with it,
                    // and the action stays "learn more".
                    if (notification.SyncExtendedStatus == SyncExtendedStatus.SyncIdRequired)
                    {
                        if (!uri.EndsWith("/sync-id-codes"))
                        {
                            uri = uri + "/sync-id-code";
                        }

                        action = Strings.CommandSyncNow;
                    }
                    else if (notification.SyncStatus == SyncStatus.UpdateRequired || notification.SyncStatus == SyncStatus.ExpiredOtp)
                    {
                        if (!uri.EndsWith("/update"))
                        {
                            uri = uri + "/update";
                        }
                    }

                    // Every notice that passes here gets Critical level and High priority,
                    // whatever the sync status.
                    var notice = new Notice
                    {
                        Title = notification.Title,
                        Description = string.IsNullOrEmpty(notification.Content) ? notification.Subtitle : notification.Content,
                        Action = action,
                        Id = notification.Id,
                        Icon = NoticeIcon.Account,
                        Level = NoticeLevel.Critical,
                        Priority = NoticePriority.High,
                        Dismissal = NoticeDismissal.Notification,
                        Uri = uri,
                        Type = NoticeType.Ok,
                        Updated = notification.Updated,
                        AnalyticsId = NoticeAnalyticsId.ServiceMessage
                    };

                    notices.Add(notice);
                }
            }
        }

        private void PopulateArticleNotices(List<Notice> notices)
        {
            var articles = client.Articles;
            if (articles.Count > 0)
            {
                // Only the first article is considered. If it has been read or dismissed, no
                // article notice appears even when later articles are unread.
                var article = articles[0];

                if (ForceAll || (!article.Read && !article.Dismissed))
                {
                    // The article's Id becomes the notice Id, which DismissArticle uses to look
                    // the article up again.
                    var notice = new Notice
                    {
                        Title = article.Subject,
                        Description = article.Summary,
                        Action = Strings.CommandReadMore,
                        Id = article.Id,
                        Icon = NoticeIcon.Magazine,
                        Level = NoticeLevel.Low,
                        Priority = NoticePriority.Background,
                        Dismissal = NoticeDismissal.Article,
                        Uri = "/articles/" + article.Id,
                        Type = NoticeType.Ok,
                        Updated = article.Updated,
                        AnalyticsId = NoticeAnalyticsId.MagazineNotice
                    };

                    notices.Add(notice);
                }
            }
        }

        private void PopulateSocialNotices(List<Notice> notices)
        {
            var settings = client.Settings;
            var localSettings = client.LocalSettings;

            // Social prompts start only after more than 15 launches, so the 16th launch is the
            // first that qualifies.
            if (localSettings.Launches > 15 || ForceAll)
            {
                // Each platform prompt also needs its app on the device, as DeviceInfo reports,
                // and needs its protip not to be disabled by an earlier dismissal.
                if (ForceAll || (!localSettings.FacebookProtipDisabled && DeviceInfo.HasFacebookApp))
                {
                    var notice = new Notice
                    {
                        Title = Strings.NoticeFacebookTitle,
                        Description = Strings.NoticeSocialMediaDescription,
                        Action = Strings.CommandFollowUs,
                        Id = FacebookId,
                        Icon = NoticeIcon.Facebook,
                        Level = NoticeLevel.Low,
                        Priority = NoticePriority.Background,
                        Dismissal = NoticeDismissal.Custom,
                        Behavior = NoticeBehavior.Modal,
                        Uri = "/facebook",
                        Type = NoticeType.Ok,
                        Updated = settings.Updated,
                        AnalyticsId = NoticeAnalyticsId.FacebookNotice
                    };

                    notices.Add(notice);
                }

                if (ForceAll || (!localSettings.TwitterProtipDisabled && DeviceInfo.HasTwitterApp))
                {
                    var notice = new Notice
                    {
                        Title = Strings.NoticeTwitterTitle,
                        Description = Strings.NoticeSocialMediaDescription,
                        Action = Strings.CommandFollowUs,
                        Id = TwitterId,
                        Icon = NoticeIcon.Twitter,
                        Level = NoticeLevel.Low,
                        Priority = NoticePriority.Background,
                        Dismissal = NoticeDismissal.Custom,
                        Behavior = NoticeBehavior.Modal,
                        Uri = "/twitter",
                        Type = NoticeType.Ok,
                        Updated = settings.Updated,
                        AnalyticsId = NoticeAnalyticsId.TwitterNotice
                    };

                    notices.Add(notice);
                }

                // The invite prompt needs fewer than 3 invites sent and fewer than 3 accepted.
                // With 2 sent and 0 accepted it shows; with 3 sent it is hidden.
                if (ForceAll || (!localSettings.InviteProtipDisabled && settings.InvitesSent < 3 && settings.InvitesAccepted < 3))
                {
                    var notice = new Notice
                    {
                        Title = Strings.NoticeInviteTitle,
                        Description = Strings.NoticeInviteDescription,
                        Action = Strings.CommandInviteFriends,
                        Id = InviteId,
                        Icon = NoticeIcon.Friends,
                        Level = NoticeLevel.Low,
                        Priority = NoticePriority.Background,
                        Dismissal = NoticeDismissal.Custom,
                        Behavior = NoticeBehavior.Modal,
                        Uri = "/invite",
                        Type = NoticeType.Ok,
                        Updated = settings.Updated,
                        AnalyticsId = NoticeAnalyticsId.InviteNotice
                    };

                    notices.Add(notice);
                }
            }
        }

        private void PopulateFirstRunNotices(List<Notice> notices)
        {
            var settings = client.Settings;
            // Computed once and passed to both visibility checks, so they judge the same biller
            // state.
            var hasIncompleteBillers = HasIncompleteBillers();

            if (ForceAll || IsRegisterNoticeVisible(hasIncompleteBillers))
            {
                var title = string.Empty;
                var description = string.Empty;

                // Next() returns a non-negative value, so the remainder is 0, 1 or 2 and one case
                // always matches. A random value of 7 gives 1 and the second wording.
                switch (random % 3)
                {
                    case 0:
                        title = Strings.NoticeFirstRunTitle1;
                        description = Strings.NoticeFirstRunDescription1;
                        break;

                    case 1:
                        title = Strings.NoticeFirstRunTitle2;
                        description = Strings.NoticeFirstRunDescription2;
                        break;

                    case 2:
                        title = Strings.NoticeFirstRunTitle3;
                        description = Strings.NoticeFirstRunDescription3;
                        break;
                }

                var registerNotice = new Notice
                {
                    Title = title,
                    Description = description,
                    Action = Strings.CommandAddPhoneNumber,
                    Id = RegisterId,
                    Icon = NoticeIcon.Phone,
                    Level = NoticeLevel.Low,
                    Priority = NoticePriority.Low,
                    Dismissal = NoticeDismissal.Custom,
                    Type = NoticeType.Ok,
                    Uri = "/register-in-app",
                    Updated = settings.Updated,
                    AnalyticsId = NoticeAnalyticsId.RegisterNotice
                };

                notices.Add(registerNotice);

                // Once the register notice is added, the verify check is skipped. The two checks
                // already exclude each other, since register needs an unregistered user and verify
                // needs a registered one.
                if (ForceAll == false)
                {
                    return;
                }
            }

            if (ForceAll || IsVerifyNoticeVisible(hasIncompleteBillers))
            {
                var verifyNotice = new Notice
                {
                    Title = Strings.NoticeVerifyPhoneNumberTitle,
                    Description = Strings.NoticeVerifyPhoneNumberDescription,
                    Action = Strings.CommandVerifyNow,
                    Id = VerifyId,
                    Icon = NoticeIcon.Phone,
                    Level = NoticeLevel.Low,
                    Priority = NoticePriority.Low,
                    Dismissal = NoticeDismissal.Custom,
                    Type = NoticeType.Ok,
                    Uri = "/verify",
                    Updated = settings.Updated,
                    AnalyticsId = NoticeAnalyticsId.VerifyNotice
                };

                notices.Add(verifyNotice);
            }
        }

        private bool IsRegisterNoticeVisible(bool hasIncompleteBillers)
        {
            var settings = client.Settings;

            // A registered user never sees the register notice, whatever the billers or dismissal
            // time.
            if (settings.IsRegistered)
            {
                return false;
            }

            // Rule: within two days of settings.Created, the register notice stays hidden for the 24
            // hours after its last dismissal. After two days it shows whenever no biller is still
            // incomplete, whatever the dismissal time.
            var timeSinceFirstLaunch = DateTime.UtcNow - settings.Created;

            // A settings record created three days ago gives 3 > 2, so visibility then depends
            // only on hasIncompleteBillers. Exactly two days is still inside the first window.
            if (timeSinceFirstLaunch.TotalDays > 2)
            {
                return !hasIncompleteBillers;
            }

            var timeSinceLastDismissed = DateTime.UtcNow - client.LocalSettings.RegisterNoticeLastDismissed;
            // A 1.5 day gap since the last dismissal gives true, and 0.5 days gives false.
            return timeSinceLastDismissed.TotalDays >= 1;
        }

        private bool IsVerifyNoticeVisible(bool hasIncompleteBillers)
        {
            var settings = client.Settings;

            // Verify is offered only after registration, and only while the number is unverified
            // and no biller is incomplete.
            if (!settings.IsRegistered || settings.IsVerified || hasIncompleteBillers)
            {
                return false;
            }

            // Same 24 hour window as the register notice: a verify dismissal recorded 0.5 days ago
            // gives false and 1.5 days ago gives true.
            var timeSinceLastDismissed = DateTime.UtcNow - client.LocalSettings.VerifyNoticeLastDismissed;
            return timeSinceLastDismissed.TotalDays >= 1;
        }

        private bool HasIncompleteBillers()
        {
            var localSettings = client.LocalSettings;
            var allBillers = client.Billers;

            // Billers that were never refreshed count as complete, so a list that has not loaded
            // never reports incomplete billers.
            if (localSettings.BillersLastRefreshed == DateTime.MinValue)
            {
                return false;
            }

            var progress = 0;

            for (var i = 0; i < allBillers.Count; i++)
            {
                var biller = allBillers[i];

                // An unknown-type biller waiting for an OTP makes the method return true at once,
                // without checking the rest.
                if (biller.Type == BillerType.Unknown && biller.SyncStatus == SyncStatus.OtpRequired)
                {
                    return true;
                }

                // Every biller that is neither Connected nor Processed counts. For billers that
                // are Connected, Processed and UpdateRequired, progress ends at 1 and the result
                // is true. An empty list returns false.
                if (biller.SyncStatus != SyncStatus.Connected && biller.SyncStatus != SyncStatus.Processed)
                {
                    ++progress;
                }
            }

            return progress > 0;
        }

        private void DismissNotification(Notice notice)
        {
            // A notification that is no longer in the collection is ignored, and no rebuild is
            // scheduled.
            var dismissedNotification = client.Notifications.GetById(notice.Id);
            if (dismissedNotification != null)
            {
                // The callback ignores its ServiceError and schedules a rebuild either way, so a
                // failed dismissal still rebuilds from the client's current state.
                client.DismissNotifications(new[] { dismissedNotification }, false, delegate(ServiceError error)
                {
                    ScheduleUpdateNotices();
                });
            }
        }

        private void DismissArticle(Notice notice)
        {
            // As with notifications, a missing article records nothing, and the rebuild after the
            // client call runs whatever the error.
            var dismissedArticle = client.Articles.GetById(notice.Id);
            if (dismissedArticle != null)
            {
                client.DismissArticle(dismissedArticle, delegate(ServiceError error)
                {
                    ScheduleUpdateNotices();
                });
            }
        }

        private void DismissCustom(Notice notice)
        {
            // Server-side flags are written through UpdateSettings, and the rebuild waits for its
            // callback. Local flags are written in the final switch, and the rebuild is scheduled
            // right after it.
            if (notice.Id == AddPaydayId)
            {
                client.UpdateSettings(addPaydayViewed: true, callback: delegate(ServiceError error)
                {
                    ScheduleUpdateNotices();
                });
            }
            else if (notice.Id == AddAccountId)
            {
                client.UpdateSettings(addAccountViewed: true, callback: delegate(ServiceError error)
                {
                    ScheduleUpdateNotices();
                });
            }
            else if (notice.Id == Tutorial1Id)
            {
                client.UpdateSettings(tutorial1Viewed: true, callback: delegate(ServiceError error)
                {
                    ScheduleUpdateNotices();
                });
            }
            else if (notice.Id == Tutorial2Id)
            {
                client.UpdateSettings(tutorial2Viewed: true, callback: delegate(ServiceError error)
                {
                    ScheduleUpdateNotices();
                });
            }
            else if (notice.Id == SurveyId)
            {
                client.UpdateSettings(surveyViewed: true, callback: delegate(ServiceError error)
                {
                    ScheduleUpdateNotices();
                });
            }
            else if (notice.Id == ThemeId)
            {
                client.UpdateSettings(themeViewed: true, callback: delegate(ServiceError error)
                {
                    ScheduleUpdateNotices();
                });
            }
            else if (notice.Id == MarketingNotificationId)
            {
                // The marketing service marks the mini notification as seen and then calls back,
                // and the callback schedules the rebuild.
                marketing.MarkMiniNotificationAsSeen(() => ScheduleUpdateNotices());
            }
            else if (notice.Id == EmailId)
            {
                client.UpdateSettings(emailDigestDismissed: true, callback: delegate(ServiceError error)
                {
                    ScheduleUpdateNotices();
                });
            }
            else
            {
                // Any id that matches none of these cases, including an unknown one, still reaches
                // the rebuild below without recording anything.
                switch (notice.Id)
                {
                    case HomeScreenId:
                        client.UpdateLocalSettings(homeScreenNoticeDismissed: true);
                        break;

                    case RegisterId:
                        // Register, verify and billers store a timestamp rather than a flag. The
                        // visibility checks compare it against a one-day window, so those notices
                        // can come back later.
                        client.UpdateLocalSettings(registerNoticeLastDismissed: DateTime.UtcNow);
                        break;

                    case VerifyId:
                        client.UpdateLocalSettings(verifyNoticeLastDismissed: DateTime.UtcNow);
                        break;

                    case BillersId:
                        client.UpdateLocalSettings(billersNoticeLastDismissed: DateTime.UtcNow);
                        break;

                    case FacebookId:
                        client.UpdateLocalSettings(facebookProtipDisabled: true);
                        break;

                    case TwitterId:
                        client.UpdateLocalSettings(twitterProtipDisabled: true);
                        break;

                    case InviteId:
                        client.UpdateLocalSettings(inviteProtipDisabled: true);
                        break;

                    case PinTouchId:
                        client.UpdateLocalSettings(biometricsNoticeDismissed: true);
                        break;
                }

                // If UpdateLocalSettings raises LocalSettings.PropertyChanged, that handler's
                // request finds updateScheduled already set and adds no second rebuild.
                ScheduleUpdateNotices();
            }
        }

        private void ScheduleUpdateNotices()
        {
            // A rebuild that is already queued will read the latest state when it runs, so further
            // requests are dropped.
            if (updateScheduled)
            {
                return;
            }

            updateScheduled = true;

            Defer(() =>
            {
                // The flag is cleared before rebuilding, so change events raised during
                // UpdateNotices queue one more pass instead of being dropped.
                updateScheduled = false;
                UpdateNotices();
            });
        }

        private void Defer(Action callback)
        {
            // Posts to the synchronization context that is current at the time of the call, so the
            // rebuild runs later on that context rather than inside the event or callback that
            // asked for it.
            SynchronizationContext.Current.Post(callback);
        }

        #endregion

        #region Event Handlers

        private void OnBillersCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Billers feed HasIncompleteBillers, so any change to them can show or hide the
            // register and verify notices.
            ScheduleUpdateNotices();
        }

        private void OnSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Settings changes are not filtered by property name, so each one schedules a rebuild.
            ScheduleUpdateNotices();
        }

        private void OnLocalSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Local settings hold the dismissal stamps and protip flags, so each change here can
            // alter visibility.
            ScheduleUpdateNotices();
        }

        private void OnNotificationsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Payment, service and manual-account notices all come from this collection, so any
            // add, remove or reset schedules a rebuild.
            ScheduleUpdateNotices();
        }

        private void OnArticlesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ScheduleUpdateNotices();
        }

        private void OnArticlesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only UnreadCount changes trigger a rebuild; other article property changes are
            // ignored.
            if (e.PropertyName == "UnreadCount")
            {
                ScheduleUpdateNotices();
            }
        }

        private void OnMarketingNotificationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the Available and Updated properties of the mini notification trigger a
            // rebuild.
            if (e.PropertyName == "Available" || e.PropertyName == "Updated")
            {
                ScheduleUpdateNotices();
            }
        }

        #endregion
    }
}
