/*
 * Carries user settings in one body: notification and email switches, viewed markers for screens
 * and tutorials, theme and home screen choices, prompt dismissal times, and a few account fields.
 * Every member can hold null, because value types are declared nullable and the rest are strings
 * or a string array, so each setting can be left null independently of the others.
 */
using System;

namespace Dorladex.Models.Requests
{
    public class UpdateSettingsRequest
    {
        public bool? NotificationsEnabled { get; set; }

        // Notifications types.
        public bool? NotificationsMarketingEnabled { get; set; }
        public bool? NotificationsProductNewsEnabled { get; set; }
        public bool? NotificationsOffersEnabled { get; set; }
        public bool? NotificationsTipsEnabled { get; set; }
        public bool? NotificationsTransactionalEnabled { get; set; }
        public bool? NotificationsPaymentConfirmationsEnabled { get; set; }
        public bool? NotificationsBillsEnabled { get; set; }

        /// <summary>
        /// Viewed markers for first-run steps, the demo, tutorials and several add or pay screens,
        /// all nullable bools.
        /// </summary>
        public bool? FirstRunViewed { get; set; }
        public bool? FirstRunPickerViewed { get; set; }
        public bool? FirstRunAddPaydayViewed { get; set; }
        public bool? FirstRunAddAccountViewed { get; set; }
        public bool? FirstRunAddAccountBalanceViewed { get; set; }
        public bool? DemoViewed { get; set; }
        public bool? PayBillViewed { get; set; }
        public bool? AddServiceViewed { get; set; }
        public bool? AddAccountViewed { get; set; }
        public bool? AddReminderViewed { get; set; }
        public bool? AddPaydayViewed { get; set; }
        public bool? Tutorial1Viewed { get; set; }
        public bool? Tutorial2Viewed { get; set; }
        public bool? ShardChangeViewed { get; set; }
        public bool? SurveyViewed { get; set; }
        public bool? SyncBillersViewed { get; set; }
        public bool? ThemeViewed { get; set; }
        /// <summary>
        /// Theme and ThemeEnabled are separate members, so the chosen theme and the enabled switch
        /// can each be sent without the other.
        /// </summary>
        public Theme? Theme { get; set; }
        public bool? ThemeEnabled { get; set; }
        /// <summary>
        /// HomeScreenView is a nullable enum, so null is distinct from its zero value.
        /// </summary>
        public HomeScreenView? HomeScreenView { get; set; }
        public string ZipCode { get; set; }
        public bool? SoundsDisabled { get; set; }
        public bool? VibrationsDisabled { get; set; }
        public bool? CalendarEnabled { get; set; }
        public bool? TextMessagingEnabled { get; set; }
        public bool? HomeScreenEnabled { get; set; }
        public bool? BalanceProtectionEnabled { get; set; }

        // Review Prompt.
        public DateTime? ReviewDismissed { get; set; }
        /// <summary>
        /// ReviewDismissCount is an int? count kept beside the ReviewDismissed time above.
        /// </summary>
        public int? ReviewDismissCount { get; set; }

        /// <summary>
        /// Email address followed by the email switches for digest, marketing, offers, product
        /// news, tips, bills, app reminders and biller problems.
        /// </summary>
        public string EmailAddress { get; set; }
        public bool? EmailDigestEnabled { get; set; }
        public bool? EmailMarketingEnabled { get; set; }
        public bool? EmailOffersEnabled { get; set; }
        public bool? EmailProductNewsEnabled { get; set; }
        public bool? EmailTipsEnabled { get; set; }
        public bool? EmailBillsEnabled { get; set; }
        public bool? EmailAppRemindersEnabled { get; set; }
        public bool? EmailBillerProblemsEnabled { get; set; }
        public bool? EmailDigestDismissed { get; set; }
        public bool? CardPaymentsPromptDismissed { get; set; }
        public bool? PaymentBiometricsRequired { get; set; }

        /// <summary>
        /// Prompt dismissals here are DateTime? timestamps, while prompt views are bool? flags.
        /// </summary>
        public DateTime? NotificationsPromptDismissed { get; set; }
        public bool? WelcomePromptViewed { get; set; }
        public DateTime? CouponPaymentPromptDismissed { get; set; }
        public bool? AskIntentViewed { get; set; }
        /// <summary>
        /// AskIntentChoicesPicked is a string array, which can be empty as well as null.
        /// </summary>
        public string[] AskIntentChoicesPicked { get; set; }
        /// <summary>
        /// Notifications and FirstRunProgress are nullable value types, held beside the single
        /// notification flags above.
        /// </summary>
        public NotificationPreferences? Notifications { get; set; }
        public FirstRunProgress? FirstRunProgress { get; set; }
        public bool? TimelineEnabled { get; set; }
        public bool? TimelineInterstitialSeen { get; set; }
        /// <summary>
        /// SubscriptionLength uses the same enum as EnrollSubscriptionRequest.Length.
        /// </summary>
        public SubscriptionLength? SubscriptionLength { get; set; }
        public bool? WelcomeMessageViewed { get; set; }

        /// <summary>
        /// A social security number is also carried by RegisterUserRequest and
        /// UpdateProfileRequest.
        /// </summary>
        public string SocialSecurityNumber { get; set; }

         public DateTime? TipUpsellSeen { get; set; }
        public bool? EnrolledInStatements { get; set; }
    }
}
