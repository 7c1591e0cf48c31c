using Dorladex.Models.Core;
using Dorladex.Models.Resources;
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;

namespace Dorladex.Models
{
	#region Settings

	/// <summary>
	/// Settings that apply to a user account.
	/// </summary>
	public class Settings : Model, IMergeable<Settings>, ICloneable<Settings>
	{
		#region Constructors

		/// <summary>
		/// Every field starts at its type default. For example, the DateTime fields start at
		/// DateTime.MinValue and the arrays start as null until Merge or a setter assigns them.
		/// </summary>
		public Settings()
		{
		}

		#endregion

		#region Constants

		/// <summary>
		/// The maximum length of a verification code.
		/// </summary>
		public static int MaxVerificationCodeLength
		{
			// This is used as an input limit. IsVerificationCodeValid hard-codes the same length
			// of 5 in its pattern.
			get { return 5; }
		}

		#endregion

		#region Instance Variables

		private string username;
		private bool isVerified;
		private bool notificationsEnabled;
		private bool notificationsMarketingEnabled;
		private bool notificationsProductNewsEnabled;
		private bool notificationsOffersEnabled;
		private bool notificationsTipsEnabled;
		private bool notificationsTransactionsEnabled;
		private bool notificationsPaymentConfirmationsEnabled;
		private bool notificationsBillsEnabled;
		private bool firstRunViewed;
		private bool firstRunPickerViewed;
		private bool firstRunAddPaydayViewed;
		private bool firstRunAddAccountViewed;
		private bool firstRunAddAccountBalanceViewed;
		private bool payBillViewed;
		private bool demoViewed;
		private bool demoAvailable;
		private bool addServiceViewed;
		private bool addAccountViewed;
		private bool addReminderViewed;
		private bool addPaydayViewed;
		private bool shardChangeViewed;
		private int invites;
		private int invitesSent;
		private int invitesAccepted;
		private DateTime updated;
		private string zipCode;
		private string city;
		private string state;
		private bool amountDueDisplayed;
		private bool textMessagingEnabled;
		private bool balanceProtectionEnabled;
		private DateTime created;
		private DateTime accessed;
		private bool payBillInviteRequired;
		private bool isRegistered;
		private bool deleted;
		private bool isTest;
		private bool homeScreenAvailable;
		private bool homeScreenEnabled;
		private DateTime homeScreenMinimumDate;
		private DateTime homeScreenMaximumDate;
		private bool tutorial1Viewed;
		private bool tutorial2Viewed;
		private bool surveyAvailable;
		private bool surveyViewed;
		private bool syncBillersViewed;
		private bool themeAvailable;
		private bool themeEnabled;
		private bool themeViewed;
		private Theme theme;
		private HomeScreenView homeScreenView;
		private bool soundsDisabled;
		private bool vibrationsDisabled;
		private bool calendarEnabled;
		private string usernamePending;
		private DateTime? termsAccepted;
		private string companyName;
		private PricingPlan pricingPlan;
		private SubscriptionStatus subscriptionStatus;
		private DateTime? subscriptionDueDate;
		private string subscriptionAccountId;
		private int paymentsCompleted;
		private int paymentsRemaining;
		private bool addServiceRegistrationRequired;
		private bool addAccountRegistrationRequired;
		private bool payBillRegistrationRequired;
		private bool registrationRequired;
		private FirstRunStep[] firstRunSteps;
		private string[] splitTestGroups;
		private string[] sentOffers;
		private string[] sentTips;
		private DateTime? reviewDismissed;
		private int reviewDismissCount;
		private string partnerId;
		private string partnerUserId;
		private string partnerProfileId;
		private string referrerId;
		private string emailAddress;
		private bool emailDigestEnabled;
		private bool emailMarketingEnabled;
		private bool emailOffersEnabled;
		private bool emailProductNewsEnabled;
		private bool emailTipsEnabled;
		private bool emailBillsEnabled;
		private bool emailAppRemindersEnabled;
		private bool emailBillerProblemsEnabled;
		private bool emailRegistered;
		private bool emailDigestDismissed;
		private Profile profile;
		private bool payAnytimeAvailable;
		private bool cardPaymentsAvailable;
		private bool cardPaymentsPromptDismissed;
		private DateTime? exclusivePaymentOptionsTermsAccepted;
		private bool paymentBiometricsRequired;
		private DateTime? notificationsPromptDismissed;
		private bool welcomePromptViewed;
		private DateTime? couponPaymentPromptDismissed;
		private bool couponPaymentAvailable;
		private DateTime? couponPaymentTermsAccepted;
		private bool askIntentViewed;
		private UserIntent[] askIntentChoices;
		private string[] askIntentChoicesPicked;
		private NotificationPreferences notifications;
		private FirstRunProgress firstRunProgress;
		private bool timelineEnabled;
		private bool timelineInterstitialSeen;

		private bool verificationCodeSent;
		private bool emailInformationalEnabled;
		private bool welcomeMessageViewed;

		private SubscriptionLength subscriptionLength;

		private bool shouldShowPayBillInterstitial;

		private bool shouldShowTipPrompt;
		private DateTime? tipUpsellSeen;
		private int tipMinimum;
		private int tipMaximum;
		private int tipDefaultLow;
		private int tipDefaultMiddle;
		private int tipDefaultHigh;

		private bool enrolledInStatements;

		#endregion

		#region Properties

		/// <summary>
		/// Information on the first run of the app.
		/// </summary>
		public FirstRunProgress FirstRunProgress
		{
			get { return firstRunProgress; }
			set
			{
				// Classes that do not override != are compared by reference, so only assigning
				// another object raises a change. That includes FirstRunProgress and
				// Notifications.
				if (firstRunProgress != value)
				{
					firstRunProgress = value;
					OnPropertyChanged("FirstRunProgress");
				}
			}
		}

		/// <summary>
		/// Notification preferences.
		/// </summary>
		public NotificationPreferences Notifications
		{
			get { return notifications; }
			set
			{
				if (notifications != value)
				{
					notifications = value;
					OnPropertyChanged("Notifications");
				}
			}
		}

		/// <summary>
		/// Gets whether or not the timeline feature is enabled.
		/// </summary>
		public bool TimelineEnabled
		{
			get { return timelineEnabled; }
			set
			{
				if (timelineEnabled != value)
				{
					timelineEnabled = value;
					OnPropertyChanged("TimelineEnabled");
				}
			}
		}

		/// <summary>
		/// Gets whether the timeline interstitial has been seen yet.
		/// </summary>
		public bool TimelineInterstitialSeen
		{
			get { return timelineInterstitialSeen; }
			set
			{
				if (timelineInterstitialSeen != value)
				{
					timelineInterstitialSeen = value;
					OnPropertyChanged("TimelineInterstitialSeen");
				}
			}
		}

		/// <summary>
		/// The profile of the user who owns these settings.
		/// </summary>
		public Profile Profile
		{
			get
			{
				// The profile is created lazily, so this getter never returns null. Reading it on
				// a fresh instance assigns a new empty Profile without raising a property-changed
				// notification.
				if (profile == null)
				{
					profile = new Profile();
				}

				return profile;
			}

			set
			{
				// The check is by reference, so assigning a different Profile object with equal
				// contents still raises a change.
				if (!object.ReferenceEquals(profile, value))
				{
					profile = value;
					OnPropertyChanged("Profile");
				}
			}
		}

		/// <summary>
		/// Gets or sets the username.
		/// </summary>
		/// <value>The username.</value>
		public string Username
		{
			get { return username; }
			set
			{
				if (username != value)
				{
					username = value;

					OnPropertyChanged("Username");
				}
			}
		}

		/// <summary>
		/// Gets or sets the requested username; the user may or may not be able to change this username to the value specified.
		/// </summary>
		/// <value>The username that has been requested by the user.</value>
		public string UsernamePending
		{
			get { return usernamePending; }
			set
			{
				if (usernamePending != value)
				{
					usernamePending = value;

					OnPropertyChanged("UsernamePending");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user is verified.
		/// </summary>
		/// <value>
		/// A value indicating whether the user is verified.
		/// </value>
		public bool IsVerified
		{
			get { return isVerified; }
			set
			{
				if (isVerified != value)
				{
					isVerified = value;

					OnPropertyChanged("IsVerified");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not a verification code has been sent to the user's phone.
		/// </summary>
		public bool VerificationCodeSent
		{
			get { return verificationCodeSent; }
			set
			{
				if (verificationCodeSent != value)
				{
					verificationCodeSent = value;

					OnPropertyChanged("VerificationCodeSent");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has registered each of their bank accounts and financial institution logins.
		/// </summary>
		/// <value>
		/// A value indicating whether the user has been registered for payments.
		/// </value>
		public bool IsRegistered
		{
			get { return isRegistered; }
			set
			{
				if (isRegistered != value)
				{
					isRegistered = value;

					OnPropertyChanged("IsRegistered");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has been deleted.
		/// </summary>
		/// <value>
		/// A value indicating whether the user has been deleted.
		/// </value>
		public bool Deleted
		{
			get { return deleted; }
			set
			{
				if (deleted != value)
				{
					deleted = value;

					OnPropertyChanged("Deleted");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user is a test user.
		/// </summary>
		/// <value>
		/// A value indicating whether the user is a test user.
		/// </value>
		public bool IsTest
		{
			get { return isTest; }
			set
			{
				if (isTest != value)
				{
					isTest = value;

					OnPropertyChanged("IsTest");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not sounds are disabled.
		/// </summary>
		public bool SoundsDisabled
		{
			get { return soundsDisabled; }
			set
			{
				if (soundsDisabled != value)
				{
					soundsDisabled = value;
					OnPropertyChanged("SoundsDisabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not vibrations are disabled.
		/// </summary>
		public bool VibrationsDisabled
		{
			get { return vibrationsDisabled; }
			set
			{
				if (vibrationsDisabled != value)
				{
					vibrationsDisabled = value;
					OnPropertyChanged("VibrationsDisabled");
				}
			}
		}


		/// <summary>
		/// Gets or sets whether or not calendar events are enabled.
		/// </summary>
		public bool CalendarEnabled
		{
			get { return calendarEnabled; }
			set
			{
				if (calendarEnabled != value)
				{
					calendarEnabled = value;
					OnPropertyChanged("CalendarEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has enabled notifications.
		/// </summary>
		/// <value>
		/// A value indicating whether the user has enabled notifications.
		/// </value>
		public bool NotificationsEnabled
		{
			get { return notificationsEnabled; }
			set
			{
				if (notificationsEnabled != value)
				{
					notificationsEnabled = value;

					OnPropertyChanged("NotificationsEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has enabled marketing notifications.
		/// </summary>
		/// <value>
		/// A value indicating whether the user has enabled marketing notifications.
		/// </value>
		public bool NotificationsMarketingEnabled
		{
			get { return notificationsMarketingEnabled; }
			set
			{
				if (notificationsMarketingEnabled != value)
				{
					notificationsMarketingEnabled = value;

					OnPropertyChanged("NotificationsMarketingEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has enabled product news notifications.
		/// </summary>
		/// <value>
		/// A value indicating whether the user has enabled product news notifications.
		/// </value>
		public bool NotificationsProductNewsEnabled
		{
			get { return notificationsProductNewsEnabled; }
			set
			{
				if (notificationsProductNewsEnabled != value)
				{
					notificationsProductNewsEnabled = value;

					OnPropertyChanged("NotificationsProductNewsEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has enabled offer notifications.
		/// </summary>
		/// <value>
		/// A value indicating whether the user has enabled offer notifications.
		/// </value>
		public bool NotificationsOffersEnabled
		{
			get { return notificationsOffersEnabled; }
			set
			{
				if (notificationsOffersEnabled != value)
				{
					notificationsOffersEnabled = value;

					OnPropertyChanged("NotificationsOffersEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has enabled tip notifications.
		/// </summary>
		/// <value>
		/// A value indicating whether the user has enabled tip notifications.
		/// </value>
		public bool NotificationsTipsEnabled
		{
			get { return notificationsTipsEnabled; }
			set
			{
				if (notificationsTipsEnabled != value)
				{
					notificationsTipsEnabled = value;

					OnPropertyChanged("NotificationsTipsEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has enabled transaction notifications.
		/// </summary>
		/// <value>
		/// A value indicating whether the user has enabled transaction notifications.
		/// </value>
		public bool NotificationsTransactionsEnabled
		{
			get { return notificationsTransactionsEnabled; }
			set
			{
				if (notificationsTransactionsEnabled != value)
				{
					notificationsTransactionsEnabled = value;

					OnPropertyChanged("NotificationsTransactionsEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has enabled payment confirmation notifications.
		/// </summary>
		/// <value>
		/// A value indicating whether the user has enabled payment confirmation notifications.
		/// </value>
		public bool NotificationsPaymentConfirmationsEnabled
		{
			get { return notificationsPaymentConfirmationsEnabled; }
			set
			{
				if (notificationsPaymentConfirmationsEnabled != value)
				{
					notificationsPaymentConfirmationsEnabled = value;

					OnPropertyChanged("NotificationsPaymentConfirmationsEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has enabled bill notifications.
		/// </summary>
		/// <value>
		/// A value indicating whether the user has enabled bill notifications.
		/// </value>
		public bool NotificationsBillsEnabled
		{
			get { return notificationsBillsEnabled; }
			set
			{
				if (notificationsBillsEnabled != value)
				{
					notificationsBillsEnabled = value;

					OnPropertyChanged("NotificationsBillsEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has enabled text messaging.
		/// </summary>
		/// <value>
		/// Indicates if the user has text messaging enabled.
		/// </value>
		public bool TextMessagingEnabled
		{
			get { return textMessagingEnabled; }
			set
			{
				if (textMessagingEnabled != value)
				{
					textMessagingEnabled = value;

					OnPropertyChanged("TextMessagingEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not balance protection is enabled.
		/// </summary>
		/// <value>
		/// A value indicating whether or not balance protection is enabled.
		/// </value>
		public bool BalanceProtectionEnabled
		{
			get { return balanceProtectionEnabled; }
			set
			{
				if (balanceProtectionEnabled != value)
				{
					balanceProtectionEnabled = value;

					OnPropertyChanged("BalanceProtectionEnabled");
				}
			}
		}


		/// <summary>
		/// Gets or sets whether or not the user has viewed the first run screen.
		/// </summary>
		public bool FirstRunViewed
		{
			get { return firstRunViewed; }
			set
			{
				if (firstRunViewed != value)
				{
					firstRunViewed = value;
					OnPropertyChanged("FirstRunViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the first run picker.
		/// </summary>
		public bool FirstRunPickerViewed
		{
			get { return firstRunPickerViewed; }
			set
			{
				if (firstRunPickerViewed != value)
				{
					firstRunPickerViewed = value;
					OnPropertyChanged("FirstRunPickerViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the add payday screen as part
		/// of their first run.
		/// </summary>
		public bool FirstRunAddPaydayViewed
		{
			get { return firstRunAddPaydayViewed; }
			set
			{
				if (firstRunAddPaydayViewed != value)
				{
					firstRunAddPaydayViewed = value;
					OnPropertyChanged("FirstRunAddPaydayViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the add account screen as part
		/// of their first run.
		/// </summary>
		public bool FirstRunAddAccountViewed
		{
			get { return firstRunAddAccountViewed; }
			set
			{
				if (firstRunAddAccountViewed != value)
				{
					firstRunAddAccountViewed = value;
					OnPropertyChanged("FirstRunAddAccountViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the add account balance
		/// screen as part of their first run.
		/// </summary>
		public bool FirstRunAddAccountBalanceViewed
		{
			get { return firstRunAddAccountBalanceViewed; }
			set
			{
				if (firstRunAddAccountBalanceViewed != value)
				{
					firstRunAddAccountBalanceViewed = value;
					OnPropertyChanged("FirstRunAddAccountBalanceViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the demo.
		/// </summary>
		public bool DemoViewed
		{
			get { return demoViewed; }
			set
			{
				if (demoViewed != value)
				{
					demoViewed = value;
					OnPropertyChanged("DemoViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the demo is available.
		/// </summary>
		public bool DemoAvailable
		{
			get { return demoAvailable; }
			set
			{
				if (demoAvailable != value)
				{
					demoAvailable = value;
					OnPropertyChanged("DemoAvailable");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the pay bill screen.
		/// </summary>
		public bool PayBillViewed
		{
			get { return payBillViewed; }
			set
			{
				if (payBillViewed != value)
				{
					payBillViewed = value;
					OnPropertyChanged("PayBillViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the add service screen.
		/// </summary>
		public bool AddServiceViewed
		{
			get { return addServiceViewed; }
			set
			{
				if (addServiceViewed != value)
				{
					addServiceViewed = value;
					OnPropertyChanged("AddServiceViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the add account screen.
		/// </summary>
		public bool AddAccountViewed
		{
			get { return addAccountViewed; }
			set
			{
				if (addAccountViewed != value)
				{
					addAccountViewed = value;
					OnPropertyChanged("AddAccountViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the add reminder screen.
		/// </summary>
		public bool AddReminderViewed
		{
			get { return addReminderViewed; }
			set
			{
				if (addReminderViewed != value)
				{
					addReminderViewed = value;
					OnPropertyChanged("AddReminderViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the add payday screen.
		/// </summary>
		public bool AddPaydayViewed
		{
			get { return addPaydayViewed; }
			set
			{
				if (addPaydayViewed != value)
				{
					addPaydayViewed = value;
					OnPropertyChanged("AddPaydayViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the shard change screen.
		/// </summary>
		public bool ShardChangeViewed
		{
			get { return shardChangeViewed; }
			set
			{
				if (shardChangeViewed != value)
				{
					shardChangeViewed = value;
					OnPropertyChanged("ShardChangeViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the first part of the tutorial.
		/// </summary>
		public bool Tutorial1Viewed
		{
			get { return tutorial1Viewed; }
			set
			{
				if (tutorial1Viewed != value)
				{
					tutorial1Viewed = value;
					OnPropertyChanged("Tutorial1Viewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the second part of the tutorial.
		/// </summary>
		public bool Tutorial2Viewed
		{
			get { return tutorial2Viewed; }
			set
			{
				if (tutorial2Viewed != value)
				{
					tutorial2Viewed = value;
					OnPropertyChanged("Tutorial2Viewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the survey has been made available.
		/// </summary>
		public bool SurveyAvailable
		{
			get { return surveyAvailable; }
			set
			{
				if (surveyAvailable != value)
				{
					surveyAvailable = value;
					OnPropertyChanged("SurveyAvailable");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the survey.
		/// </summary>
		public bool SurveyViewed
		{
			get { return surveyViewed; }
			set
			{
				if (surveyViewed != value)
				{
					surveyViewed = value;
					OnPropertyChanged("SurveyViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the sync billers info screen.
		/// </summary>
		public bool SyncBillersViewed
		{
			get { return syncBillersViewed; }
			set
			{
				if (syncBillersViewed != value)
				{
					syncBillersViewed = value;
					OnPropertyChanged("SyncBillersViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not themes are available.
		/// </summary>
		public bool ThemeAvailable
		{
			get { return themeAvailable; }
			set
			{
				if (themeAvailable != value)
				{
					themeAvailable = value;
					OnPropertyChanged("ThemeAvailable");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not themes are enabled.
		/// </summary>
		public bool ThemeEnabled
		{
			get { return themeEnabled; }
			set
			{
				if (themeEnabled != value)
				{
					themeEnabled = value;
					OnPropertyChanged("ThemeEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user has viewed the theme.
		/// </summary>
		public bool ThemeViewed
		{
			get { return themeViewed; }
			set
			{
				if (themeViewed != value)
				{
					themeViewed = value;
					OnPropertyChanged("ThemeViewed");
				}
			}
		}

		/// <summary>
		/// Gets or sets the user's theme.
		/// </summary>
		public Theme Theme
		{
			get { return theme; }
			set
			{
				if (theme != value)
				{
					theme = value;
					OnPropertyChanged("Theme");
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of invitations the user has available.
		/// </summary>
		/// <value>
		/// The number of invitations the user has available.
		/// </value>
		public int Invites
		{
			get { return invites; }
			set
			{
				if (invites != value)
				{
					invites = value;

					OnPropertyChanged("Invites");
					// InvitesEnabled has no setter of its own, so this is the only place that
					// tells bindings it may have changed.
					OnPropertyChanged("InvitesEnabled");
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of invitations the user has sent.
		/// </summary>
		/// <value>
		/// The number of invitations the user has sent.
		/// </value>
		public int InvitesSent
		{
			get { return invitesSent; }
			set
			{
				if (invitesSent != value)
				{
					invitesSent = value;

					OnPropertyChanged("InvitesSent");
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of invitations which have been accepted by new users.
		/// </summary>
		/// <value>
		/// The number of invitations which have been accepted by new users.
		/// </value>
		public int InvitesAccepted
		{
			get { return invitesAccepted; }
			set
			{
				if (invitesAccepted != value)
				{
					invitesAccepted = value;

					OnPropertyChanged("InvitesAccepted");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets what pricing plan the application and website should use.
		/// </summary>
		public PricingPlan PricingPlan
		{
			get { return pricingPlan; }
			set
			{
				if (pricingPlan != value)
				{
					pricingPlan = value;

					OnPropertyChanged("PricingPlan");
				}
			}
		}

		/// <summary>
		/// Gets whether or not the user should be allowed to invite people to build up share rewards.
		/// </summary>
		/// <value>
		/// A value indicating whether the user should be allowed to invite people to build up share rewards.
		/// </value>
		public bool InvitesEnabled
		{
			get
			{
				// Zero available invites still counts as enabled, and only a negative count turns
				// invites off. The Invites setter also raises InvitesEnabled because this value is
				// derived from invites.
				return this.invites >= 0;
			}
		}

		/// <summary>
		/// Gets or sets when the user most recently updated their profile.
		/// </summary>
		/// <value>
		/// When the user most recently updated their profile.
		/// </value>
		public DateTime Updated
		{
			get { return updated; }
			set
			{
				if (updated != value)
				{
					updated = value;
					OnPropertyChanged("Updated");
				}
			}
		}

        /// <summary>
        /// Gets or sets when the user originally registered.
        /// </summary>
        /// <value>
        /// When the user originally registered.
        /// </value>
        public DateTime Created
        {
            get { return created; }
            set
            {
                if (created != value)
                {
                    created = value;
                    OnPropertyChanged("Created");
                }
            }
        }

        /// <summary>
        /// Gets or sets when the user last used the website or application.
        /// </summary>
        /// <value>
        /// When the user last used the website or application.
        /// </value>
        public DateTime Accessed
        {
            get { return accessed; }
            set
            {
                if (accessed != value)
                {
                    accessed = value;
                    OnPropertyChanged("Accessed");
                }
            }
        }

		/// <summary>
		/// Gets or sets the user's ZIP Code.
		/// </summary>
		/// <value>
		/// The user's ZIP Code.
		/// </value>
		public string ZipCode
		{
			get { return zipCode; }
			set
			{
				if (zipCode != value)
				{
					zipCode = value;
					OnPropertyChanged("ZipCode");
				}
			}
		}

		/// <summary>
		/// Gets or sets the user's City.
		/// </summary>
		/// <value>
		/// Gets or sets the user's City.
		/// </value>
		public string City
		{
			get { return city; }
			set
			{
				if (city != value)
				{
					city = value;
					OnPropertyChanged("City");
				}
			}
		}

		/// <summary>
		/// Gets or sets the user's State.
		/// </summary>
		/// <value>
		/// The user's State.
		/// </value>
		public string State
		{
			get { return state; }
			set
			{
				if (state != value)
				{
					state = value;
					OnPropertyChanged("State");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the user wants to display the amount due on their home screen.
		/// </summary>
		/// <value>
		/// A value indicating whether the user wants to display the amount due on their home screen.
		/// </value>
		public bool AmountDueDisplayed
		{
			get { return amountDueDisplayed; }
			set
			{
				if (amountDueDisplayed != value)
				{
					amountDueDisplayed = value;

					OnPropertyChanged("AmountDueDisplayed");
				}
			}
		}

		/// <summary>
		/// True if the user has not yet accepted an invite and cannot yet pay bills.
		/// </summary>
		public bool PayBillInviteRequired
		{
			get { return payBillInviteRequired; }
			set
			{
				if (payBillInviteRequired != value)
				{
					payBillInviteRequired = value;

					OnPropertyChanged("PayBillInviteRequired");
				}
			}
		}

		/// <summary>
		/// True if the home screen feature is available to this user.
		/// </summary>
		public bool HomeScreenAvailable
		{
			get { return homeScreenAvailable; }
			set
			{
				if (homeScreenAvailable != value)
				{
					homeScreenAvailable = value;

					OnPropertyChanged("HomeScreenAvailable");
				}
			}
		}

		/// <summary>
		/// True if the user has chosen to show the home screen feature.
		/// </summary>
		public bool HomeScreenEnabled
		{
			get { return homeScreenEnabled; }
			set
			{
				if (homeScreenEnabled != value)
				{
					homeScreenEnabled = value;

					OnPropertyChanged("HomeScreenEnabled");
				}
			}
		}

		/// <summary>
		/// The earliest usefull date on which to show the the home screen.
		/// </summary>
		public DateTime HomeScreenMinimumDate
		{
			get { return homeScreenMinimumDate; }
			set
			{
				if (homeScreenMinimumDate != value)
				{
					homeScreenMinimumDate = value;

					OnPropertyChanged("HomeScreenMinimumDate");
				}
			}
		}

		/// <summary>
		/// The latest usefull date on which to show the the home screen.
		/// </summary>
		public DateTime HomeScreenMaximumDate
		{
			get { return homeScreenMaximumDate; }
			set
			{
				if (homeScreenMaximumDate != value)
				{
					homeScreenMaximumDate = value;

					OnPropertyChanged("HomeScreenMaximumDate");
				}
			}
		}

		/// <summary>
		/// The home screen widget's current view.
		/// </summary>
		public HomeScreenView HomeScreenView
		{
			get { return homeScreenView; }
			set
			{
				if (homeScreenView != value)
				{
					homeScreenView = value;

					OnPropertyChanged("HomeScreenView");
				}
			}
		}

		/// <summary>
		/// Gets or sets the instant the user accepted the terms of service and privacy policy.
		/// </summary>
		/// <value>
		/// The instant the user accepted the terms of service and privacy policy.
		/// </value>
		public DateTime? TermsAccepted
		{
			get { return termsAccepted; }
			set
			{
				if (termsAccepted != value)
				{
					termsAccepted = value;
					OnPropertyChanged("TermsAccepted");
				}
			}
		}

		/// <summary>
		/// Gets or sets the partner's company name.
		/// </summary>
		/// <value>
		/// The company name.
		/// </value>
		public string CompanyName
		{
			get { return companyName; }
			set
			{
				if (companyName != value)
				{
					companyName = value;
					OnPropertyChanged("CompanyName");
				}
			}
		}

		/// <summary>
		/// Gets or sets the user's subscription status.
		/// </summary>
		public SubscriptionStatus SubscriptionStatus
		{
			get { return subscriptionStatus; }
			set
			{
				if (subscriptionStatus != value)
				{
					subscriptionStatus = value;
					OnPropertyChanged("SubscriptionStatus");
				}
			}
		}

		/// <summary>
		/// Gets or sets when the user's subscription is next due.
		/// </summary>
		public DateTime? SubscriptionDueDate
		{
			get { return subscriptionDueDate; }
			set
			{
				if (subscriptionDueDate != value)
				{
					subscriptionDueDate = value;
					OnPropertyChanged("SubscriptionDueDate");
				}
			}
		}

		/// <summary>
		/// Gets or sets the user's subscription account id.
		/// </summary>
		public string SubscriptionAccountId
		{
			get { return subscriptionAccountId; }
			set
			{
				if (subscriptionAccountId != value)
				{
					subscriptionAccountId = value;
					OnPropertyChanged("SubscriptionAccountId");
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of payments the user has completed of their subscription.
		/// </summary>
		public int PaymentsCompleted
		{
			get { return paymentsCompleted; }
			set
			{
				if (paymentsCompleted != value)
				{
					paymentsCompleted = value;
					OnPropertyChanged("PaymentsCompleted");
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of payments the user has remaining on their subscription.
		/// </summary>
		public int PaymentsRemaining
		{
			get { return paymentsRemaining; }
			set
			{
				if (paymentsRemaining != value)
				{
					paymentsRemaining = value;
					OnPropertyChanged("PaymentsRemaining");
				}
			}
		}

		/// <summary>
		/// True if the add service screen requires the user to register.
		/// </summary>
		public bool AddServiceRegistrationRequired
		{
			get { return addServiceRegistrationRequired; }
			set
			{
				if (addServiceRegistrationRequired != value)
				{
					addServiceRegistrationRequired = value;
					OnPropertyChanged("AddServiceRegistrationRequired");
				}
			}
		}

		/// <summary>
		/// True if the add account screen requires the user to register.
		/// </summary>
		public bool AddAccountRegistrationRequired
		{
			get { return addAccountRegistrationRequired; }
			set
			{
				if (addAccountRegistrationRequired != value)
				{
					addAccountRegistrationRequired = value;
					OnPropertyChanged("AddAccountRegistrationRequired");
				}
			}
		}

		/// <summary>
		/// True if the pay bill screen requires the user to register.
		/// </summary>
		public bool PayBillRegistrationRequired
		{
			get { return payBillRegistrationRequired; }
			set
			{
				if (payBillRegistrationRequired != value)
				{
					payBillRegistrationRequired = value;
					OnPropertyChanged("PayBillRegistrationRequired");
				}
			}
		}

		/// <summary>
		/// True if a user has to register to do anything with the home screen.
		/// </summary>
		public bool RegistrationRequired
		{
			get { return registrationRequired; }
			set
			{
				if (registrationRequired != value)
				{
					registrationRequired = value;
					OnPropertyChanged("RegistrationRequired");
				}
			}
		}

		/// <summary>
		/// Steps of the home screen first run.
		/// </summary>
		public FirstRunStep[] FirstRunSteps
		{
			get { return firstRunSteps; }
			set
			{
				if (firstRunSteps != value)
				{
					firstRunSteps = value;
					OnPropertyChanged("FirstRunSteps");
				}
			}
		}

		/// <summary>
		/// Names of A/B split test groups assigned to the user.
		/// </summary>
		public string[] SplitTestGroups
		{
			get { return splitTestGroups; }
			set
			{
				if (splitTestGroups != value)
				{
					splitTestGroups = value;
					OnPropertyChanged("SplitTestGroups");
				}
			}
		}

		/// <summary>
		/// IDs of offers that have been sent to the user.
		/// </summary>
		public string[] SentOffers
		{
			get { return sentOffers; }
			set
			{
				if (sentOffers != value)
				{
					sentOffers = value;
					OnPropertyChanged("SentOffers");
				}
			}
		}

		/// <summary>
		/// IDs of tips that have been sent to the user.
		/// </summary>
		public string[] SentTips
		{
			get { return sentTips; }
			set
			{
				if (sentTips != value)
				{
					sentTips = value;
					OnPropertyChanged("SentTips");
				}
			}
		}

		/// <summary>
		/// The affiliate partner this user is acting on behalf of.
		/// </summary>
		public string PartnerId
		{
			get { return partnerId; }
			set
			{
				if (partnerId != value)
				{
					partnerId = value;
					OnPropertyChanged("PartnerId");
				}
			}
		}

		/// <summary>
		/// The username this user is using on another affiliate partner's app.
		/// </summary>
		public string PartnerUserId
		{
			get { return partnerUserId; }
			set
			{
				if (partnerUserId != value)
				{
					partnerUserId = value;
					OnPropertyChanged("PartnerUserId");
				}
			}
		}

		/// <summary>
		/// The profile this user is using on another affiliate partner's app.
		/// </summary>
		public string PartnerProfileId
		{
			get { return partnerProfileId; }
			set
			{
				if (partnerProfileId != value)
				{
					partnerProfileId = value;
					OnPropertyChanged("PartnerProfileId");
				}
			}
		}

		/// <summary>
		/// The user who invited this user.
		/// </summary>
		public string ReferrerId
		{
			get { return referrerId; }
			set
			{
				if (referrerId != value)
				{
					referrerId = value;
					OnPropertyChanged("ReferrerId");
				}
			}
		}

		/// <summary>
		/// Gets or sets when the user last dismissed the request to review the app.
		/// </summary>
		/// <value>
		/// When the user last dismissed the request to review the app.
		/// </value>
		public DateTime? ReviewDismissed
		{
			get { return reviewDismissed; }
			set
			{
				if (reviewDismissed != value)
				{
					reviewDismissed = value;
					OnPropertyChanged("ReviewDismissed");
				}
			}
		}

		/// <summary>
		/// Gets or sets how many times the user has dismissed the request to review the app.
		/// </summary>
		/// <value>
		/// How many times the user has dismissed the request to review the app.
		/// </value>
		public int ReviewDismissCount
		{
			get { return reviewDismissCount; }
			set
			{
				if (reviewDismissCount != value)
				{
					reviewDismissCount = value;
					OnPropertyChanged("ReviewDismissCount");
				}
			}
		}

		/// <summary>
		/// The user's email address.
		/// </summary>
		public string EmailAddress
		{
			get { return emailAddress; }
			set
			{
				if (emailAddress != value)
				{
					emailAddress = value;
					OnPropertyChanged("EmailAddress");
				}
			}
		}

		/// <summary>
		/// Whether the user has requested to receive the email digest.
		/// </summary>
		public bool EmailDigestEnabled
		{
			get { return emailDigestEnabled; }
			set
			{
				if (emailDigestEnabled != value)
				{
					emailDigestEnabled = value;
					OnPropertyChanged("EmailDigestEnabled");
				}
			}
		}

		/// <summary>
		/// Whether the user has requested to receive marketing emails.
		/// </summary>
		public bool EmailMarketingEnabled
		{
			get { return emailMarketingEnabled; }
			set
			{
				if (emailMarketingEnabled != value)
				{
					emailMarketingEnabled = value;
					OnPropertyChanged("EmailMarketingEnabled");
				}
			}
		}

		/// <summary>
		/// Whether the user has requested to receive offer emails.
		/// </summary>
		public bool EmailOffersEnabled
		{
			get { return emailOffersEnabled; }
			set
			{
				if (emailOffersEnabled != value)
				{
					emailOffersEnabled = value;
					OnPropertyChanged("EmailOffersEnabled");
				}
			}
		}

		/// <summary>
		/// Whether the user has requested to receive product news emails.
		/// </summary>
		public bool EmailProductNewsEnabled
		{
			get { return emailProductNewsEnabled; }
			set
			{
				if (emailProductNewsEnabled != value)
				{
					emailProductNewsEnabled = value;
					OnPropertyChanged("EmailProductNewsEnabled");
				}
			}
		}

		/// <summary>
		/// Whether the user has requested to receive tip emails.
		/// </summary>
		public bool EmailTipsEnabled
		{
			get { return emailTipsEnabled; }
			set
			{
				if (emailTipsEnabled != value)
				{
					emailTipsEnabled = value;
					OnPropertyChanged("EmailTipsEnabled");
				}
			}
		}

		/// <summary>
		/// Whether the user has requested to receive bill emails.
		/// </summary>
		public bool EmailBillsEnabled
		{
			get { return emailBillsEnabled; }
			set
			{
				if (emailBillsEnabled != value)
				{
					emailBillsEnabled = value;
					OnPropertyChanged("EmailBillsEnabled");
				}
			}
		}

		/// <summary>
		/// Whether the user has requested to receive app reminder emails.
		/// </summary>
		public bool EmailAppRemindersEnabled
		{
			get { return emailAppRemindersEnabled; }
			set
			{
				if (emailAppRemindersEnabled != value)
				{
					emailAppRemindersEnabled = value;
					OnPropertyChanged("EmailAppRemindersEnabled");
				}
			}
		}

		/// <summary>
		/// Whether or not the user has requested to receive biller problem emails.
		/// </summary>
		public bool EmailBillerProblemsEnabled
		{
			get { return emailBillerProblemsEnabled; }
			set
			{
				if (emailBillerProblemsEnabled != value)
				{
					emailBillerProblemsEnabled = value;
					OnPropertyChanged("EmailBillerProblemsEnabled");
				}
			}
		}

		/// <summary>
		/// Whether or not the user has subscribed to email communications.
		/// </summary>
		public bool EmailRegistered
		{
			get { return emailRegistered; }
			set
			{
				if (emailRegistered != value)
				{
					emailRegistered = value;
					OnPropertyChanged("EmailRegistered");
				}
			}
		}

		/// <summary>
		/// Whether or not the user has dismissed the email digest email.
		/// </summary>
		public bool EmailDigestDismissed
		{
			get { return emailDigestDismissed; }
			set
			{
				if (emailDigestDismissed != value)
				{
					emailDigestDismissed = value;
					OnPropertyChanged("EmailDigestDismissed");
				}
			}
		}

        /// <summary>
        /// Whether or not the user has subscribed to email informational emails.
        /// </summary>
        public bool EmailInformationEnabled
        {
            get { return emailInformationalEnabled; }
            set
            {
                if (emailInformationalEnabled != value)
                {
                    emailInformationalEnabled = value;
                    OnPropertyChanged("EmailInformationEnabled");
                }
            }
        }

		/// <summary>
		/// Whether pay anytime payments are available.
		/// </summary>
		public bool PayAnytimeAvailable
		{
			get { return payAnytimeAvailable; }
			set
			{
				if (payAnytimeAvailable != value)
				{
					payAnytimeAvailable = value;
					OnPropertyChanged("PayAnytimeAvailable");
				}
			}
		}

		/// <summary>
		/// Whether or not card payments are available.
		/// </summary>
		public bool CardPaymentsAvailable
		{
			get { return cardPaymentsAvailable; }
			set
			{
				if (cardPaymentsAvailable != value)
				{
					cardPaymentsAvailable = value;
					OnPropertyChanged("CardPaymentsAvailable");
				}
			}
		}

		/// <summary>
        /// Whether the user has dismissed the enable card payments prompt.
		/// </summary>
		public bool CardPaymentsPromptDismissed
		{
			get { return cardPaymentsPromptDismissed; }
			set
			{
				if (cardPaymentsPromptDismissed != value)
				{
					cardPaymentsPromptDismissed = value;
					OnPropertyChanged("CardPaymentsPromptDismissed");
				}
			}
		}

		/// <summary>
		/// Whether the user has accepted the most recent terms for exclusive payment options.
		/// </summary>
		public DateTime? ExclusivePaymentOptionsTermsAccepted
		{
			get { return exclusivePaymentOptionsTermsAccepted; }
			set
			{
				if (exclusivePaymentOptionsTermsAccepted != value)
				{
					this.exclusivePaymentOptionsTermsAccepted = value;
					this.OnPropertyChanged("ExclusivePaymentOptionsTermsAccepted");
				}
			}
		}

		/// <summary>
		/// Whether payment biometrics are required.
		/// </summary>
		public bool PaymentBiometricsRequired
		{
			get { return paymentBiometricsRequired; }
			set
			{
				if (paymentBiometricsRequired != value)
				{
					paymentBiometricsRequired = value;
					OnPropertyChanged("PaymentBiometricsRequired");
				}
			}
		}

		/// <summary>
		/// When the user last dismissed the notifications prompt.
		/// </summary>
		public DateTime? NotificationsPromptDismissed
		{
			get { return notificationsPromptDismissed; }
			set
			{
				if (notificationsPromptDismissed != value)
				{
					notificationsPromptDismissed = value;
					OnPropertyChanged("NotificationsPromptDismissed");
				}
			}
		}

		/// <summary>
		/// Whether or not the user has viewed the welcome prompt.
		/// </summary>
		public bool WelcomePromptViewed
		{
			get { return welcomePromptViewed; }
			set
			{
				if (welcomePromptViewed != value)
				{
					welcomePromptViewed = value;
					OnPropertyChanged("WelcomePromptViewed");
				}
			}
		}

		/// <summary>
		/// When the user last dismissed the coupon payment prompt.
		/// </summary>
		public DateTime? CouponPaymentPromptDismissed
		{
			get { return couponPaymentPromptDismissed; }
			set
			{
				if (couponPaymentPromptDismissed != value)
				{
					couponPaymentPromptDismissed = value;
					OnPropertyChanged("CouponPaymentPromptDismissed");
				}
			}
		}

		/// <summary>
		/// Whether or not coupon payments are available.
		/// </summary>
		public bool CouponPaymentAvailable
		{
			get { return couponPaymentAvailable; }
			set
			{
				if (couponPaymentAvailable != value)
				{
					couponPaymentAvailable = value;
					OnPropertyChanged("CouponPaymentAvailable");
				}
			}
		}

		/// <summary>
		/// Whether the user has accepted the most recent terms for coupon payments.
		/// </summary>
		public DateTime? CouponPaymentTermsAccepted
		{
			get { return couponPaymentTermsAccepted; }
			set
			{
				if (couponPaymentTermsAccepted != value)
				{
					couponPaymentTermsAccepted = value;
					OnPropertyChanged("CouponPaymentTermsAccepted");
				}
			}
		}

		/// <summary>
		/// Whether or not the user has viewed the ask intent prompt.
		/// </summary>
		public bool AskIntentViewed
		{
			get { return askIntentViewed; }
			set
			{
				if (askIntentViewed != value)
				{
					askIntentViewed = value;
					OnPropertyChanged("AskIntentViewed");
				}
			}
		}

		/// <summary>
		/// Whether or not the user has viewed the welcome message on their Home screen.
		/// </summary>
		public bool WelcomeMessageViewed
		{
			get { return welcomeMessageViewed; }
			set
			{
				if (welcomeMessageViewed != value)
				{
					welcomeMessageViewed = value;
					OnPropertyChanged("WelcomeMessageViewed");
				}
			}
		}

		/// <summary>
		/// The user's intent possibilities presented to them.
		/// </summary>
		public UserIntent[] AskIntentChoices
		{
			get { return askIntentChoices; }
			set
			{
				if (askIntentChoices != value)
				{
					askIntentChoices = value;
					OnPropertyChanged("AskIntentChoices");
				}
			}
		}

		/// <summary>
		/// The user's intent answers.
		/// </summary>
		public string[] AskIntentChoicesPicked
		{
			get { return askIntentChoicesPicked; }
			set
			{
				if (askIntentChoicesPicked != value)
				{
					askIntentChoicesPicked = value;
					OnPropertyChanged("AskIntentChoicesPicked");
				}
			}
		}

		/// <summary>
		/// The length of the user's subscription.
		/// </summary>
		public SubscriptionLength SubscriptionLength
		{
			get { return subscriptionLength; }
			set
			{
				if (subscriptionLength != value)
				{
					subscriptionLength = value;
					OnPropertyChanged("SubscriptionLength");
				}
			}
		}

		/// <summary>
		/// Whether or not the user should be shown the blurred Pay Bill screen.
		/// </summary>
		public bool ShouldShowPayBillInterstitial
		{
			get { return shouldShowPayBillInterstitial; }
			set
			{
				if (shouldShowPayBillInterstitial != value)
				{
					shouldShowPayBillInterstitial = value;
					OnPropertyChanged("ShouldShowPayBillInterstitial");
				}
			}
		}

		/// <summary>
		/// Whether or not the tip prompt should be shown.
		/// </summary>
		public bool ShouldShowTipPrompt
		{
			get { return shouldShowTipPrompt; }
			set
			{
				if (shouldShowTipPrompt != value)
				{
					shouldShowTipPrompt = value;
					OnPropertyChanged("ShouldShowTipPrompt");
				}
			}
		}

		/// <summary>
		/// When the user first clicked the starter upgrade button attached to a tip.
		/// </summary>
		public DateTime? TipUpsellSeen
		{
			get { return tipUpsellSeen; }
			set
			{
				if (tipUpsellSeen != value)
				{
					tipUpsellSeen = value;
					OnPropertyChanged("TipUpsellSeen");
				}
			}
		}

		/// <summary>
		/// The minimum amount the user can tip, in cents.
		/// </summary>
		public int TipMinimum
		{
			// All tip amounts are in cents, so TipMinimum = 100 means one unit of currency. The
			// range and the three defaults are set only by the server through Merge and are not
			// checked against each other here.
			get { return tipMinimum; }
			set
			{
				if (tipMinimum != value)
				{
					tipMinimum = value;
					OnPropertyChanged("TipMinimum");
				}
			}
		}

		/// <summary>
		/// The maximum amount the user can tip, in cents.
		/// </summary>
		public int TipMaximum
		{
			get { return tipMaximum; }
			set
			{
				if (tipMaximum != value)
				{
					tipMaximum = value;
					OnPropertyChanged("TipMaximum");
				}
			}
		}

		/// <summary>
		/// The lowest backing tip amount of the three shown on the prompt.
		/// </summary>
		public int TipDefaultLow
		{
			get { return tipDefaultLow; }
			set
			{
				if (tipDefaultLow != value)
				{
					tipDefaultLow = value;
					OnPropertyChanged("TipDefaultLow");
				}
			}
		}

		/// <summary>
		/// The middle backing tip amount of the three shown on the prompt.
		/// </summary>
		public int TipDefaultMiddle
		{
			get { return tipDefaultMiddle; }
			set
			{
				if (tipDefaultMiddle != value)
				{
					tipDefaultMiddle = value;
					OnPropertyChanged("TipDefaultMiddle");
				}
			}
		}

		/// <summary>
		/// The highest backing tip amount of the three shown on the prompt.
		/// </summary>
		public int TipDefaultHigh
		{
			get { return tipDefaultHigh; }
			set
			{
				if (tipDefaultHigh != value)
				{
					tipDefaultHigh = value;
					OnPropertyChanged("TipDefaultHigh");
				}
			}
		}
		
		/// <summary>
		/// Whether or not the user is enrolled in statements.
		/// </summary>
		public bool EnrolledInStatements
		{
			get { return enrolledInStatements; }
			set
			{
				if (enrolledInStatements != value)
				{
					enrolledInStatements = value;
					OnPropertyChanged("EnrolledInStatements");
				}
			}
		}

		#endregion

		#region Operations

		/// <summary>
		/// Returns whether or not the specified verification code has a valid format.
		/// </summary>
		/// <param name="code">
		/// The verification code.
		/// </param>
		/// <param name="message">
		/// The failure message, if false is returned.
		/// </param>
		public static bool IsVerificationCodeValid(string code, out string message)
		{
			// Do not allow null verification codes
			code = (code ?? string.Empty);

			// Check that the code was supplied
			if (code.Length == 0)
			{
				message = Strings.VerificationCodeEmpty;
				return false;
			}

			// Validate the verification code format
			if (!RegexUtility.IsMatch(code, @"^[\d]{5}$"))
			{
				message = Strings.VerificationCodeInvalid;
				return false;
			}

			// No error occurred
			message = null;
			return true;
		}

		/// <summary>
		/// Determines what the next step is for the user during firstrun
		/// </summary>
		public FirstRunStep GetNextFirstRunStep(bool hasBillers, bool hasBank, bool isInFirstRunLinkBillers)
		{
			// When the server has sent no step list there is no onboarding to drive, so the result
			// is None and not an exception.
			if (this.firstRunSteps == null)
			{
                return FirstRunStep.None;
			}

			// Steps are checked in the order the server sent them, and the first one whose
			// condition holds is returned. Reordering FirstRunSteps therefore changes which screen
			// comes next. Step values with no case below never match and are skipped.
			foreach (FirstRunStep item in this.firstRunSteps)
			{
				bool itemHasChanged = false;

				switch (item)
				{
					// Ask intent if it's never been seen
					case FirstRunStep.AskIntent:
						itemHasChanged = !this.askIntentViewed;
						break;
					// Show the biller picker if it's never been seen
					case FirstRunStep.PickBillers:
						itemHasChanged = !this.firstRunPickerViewed;
						break;
					// If they've never seen the add payday screen
					case FirstRunStep.AddPayday:
						// Either the general add-payday screen or its first-run version counts as
						// seen, so a user who reached the screen outside onboarding is not asked
						// again.
						itemHasChanged = !this.addPaydayViewed && !this.firstRunAddPaydayViewed;
						break;
					// If they have no banks and have never seen a screen to add them, go to add account
					case FirstRunStep.AddPaymentAccount:
						// The step is skipped once the user has any bank, even if they never saw
						// the screen.
						itemHasChanged = (!hasBank && !addAccountViewed && !firstRunAddAccountViewed);
						break;
					// If they have viewed add accounts but have not see the add balance screen, show it
					case FirstRunStep.AddPaymentAccountBalance:
						// This depends on addAccountViewed but not on hasBank. A user with a bank
						// who has seen the add-account screen is still sent here until the balance
						// screen is marked viewed.
						itemHasChanged = (this.addAccountViewed && !this.firstRunAddAccountBalanceViewed);
						break;
					// Link billers if they haven't been shown the interstitial already
					case FirstRunStep.SyncBillers:
						// isInFirstRunLinkBillers lets this step show before any billers exist, as
						// long as the caller is in that flow.
						itemHasChanged = ((hasBillers || isInFirstRunLinkBillers) && !this.syncBillersViewed);
						break;
				}

				if (itemHasChanged)
				{
					return item;
				}
			}

			// None means every listed step is already satisfied. An empty step list also ends up
			// here.
			return FirstRunStep.None;
		}

		/// <summary>
		/// Determines whether the user is part of a specific Split Test Group.
		/// </summary>
		/// <param name="group">
		/// The group to check for.
		/// </param>
		public bool HasSplitTestGroup(SplitTestGroups3 group)
		{
			// Enum.GetName returns null for a value that is not a defined member, so such a value
			// is looked up as a null name.
			return this.HasSplitTestGroup(Enum.GetName(typeof(SplitTestGroups3), group));
		}

		/// <summary>
		/// Determines whether the user is part of a specific Split Test Group.
		/// </summary>
		/// <param name="group">
		/// The group to check for.
		/// </param>
		public bool HasSplitTestGroup(SplitTestGroups4 group)
		{
			return this.HasSplitTestGroup(Enum.GetName(typeof(SplitTestGroups4), group));
		}

		public bool HasSplitTestGroup(SplitTestGroups5 group)
		{
			return this.HasSplitTestGroup(Enum.GetName(typeof(SplitTestGroups5), group));
		}

		public bool HasSplitTestGroup(SplitTestGroups6 group)
		{
			return this.HasSplitTestGroup(Enum.GetName(typeof(SplitTestGroups6), group));
		}

		/// <summary>
		/// Determines whether the user is part of a specific Split Test Group.
		/// </summary>
		/// <param name="group">
		/// The group to check for.
		/// </param>
		public bool HasSplitTestGroup(string group)
		{
			// Membership is an exact match on the group name. The enum overloads pass the member
			// name from Enum.GetName, so renaming an enum member changes which server group it
			// matches. A null or empty list always gives false.
			return (this.splitTestGroups != null && this.splitTestGroups.Length > 0 && StringExtensions.Contains(this.splitTestGroups, group));
		}

		/// <summary>
		/// Returns a clone of these settings.
		/// </summary>
		public Settings Clone()
		{
			// The clone is built by merging into an empty instance, so any property that Merge
			// does not copy is left at its default in the clone. A new property has to be added to
			// Merge as well or it will be lost when cloning.
			Settings clone = new Settings();
			clone.Merge(this);

			// Merge copies array references, so without these copies the clone would share its
			// arrays with the source and an in-place edit to one would show in the other.
			// AskIntentChoices goes through Clone, not ClonePrimitive, because its elements are
			// UserIntent objects rather than strings or enum values.
			clone.AskIntentChoices = ArrayUtility.Clone(clone.AskIntentChoices);
			clone.AskIntentChoicesPicked = ArrayUtility.ClonePrimitive(clone.AskIntentChoicesPicked);

			clone.FirstRunSteps = ArrayUtility.ClonePrimitive(clone.FirstRunSteps);
			clone.SplitTestGroups = ArrayUtility.ClonePrimitive(clone.SplitTestGroups);
			clone.SentOffers = ArrayUtility.ClonePrimitive(clone.SentOffers);
			clone.SentTips = ArrayUtility.ClonePrimitive(clone.SentTips);

			return clone;
		}

		/// <summary>
		/// Merges these settings with new information from other settings.
		/// </summary>
		/// <param name="update">The updated settings.</param>
		/// <returns>A value indicating whether the settings were changed.</returns>
		/// <exception cref="System.ArgumentNullException">The update was null.</exception>
		public bool Merge(Settings update)
		{
			// The method throws instead of returning false, so callers cannot confuse a missing
			// update with an update that changed nothing.
			if (update == null)
			{
				throw new ArgumentNullException("update");
			}

			bool changed = false;

			// Merge profile
			if (this.Profile.Merge(update.Profile))
			{
				changed = true;
			}

			// Merge settings
			using (ModelPropertyChangedTracker tracker = GetTracker())
			{
				this.SoundsDisabled = update.SoundsDisabled;
				this.VibrationsDisabled = update.VibrationsDisabled;
				this.CalendarEnabled = update.CalendarEnabled;
				this.NotificationsEnabled = update.NotificationsEnabled;
				this.NotificationsMarketingEnabled = update.NotificationsMarketingEnabled;
				this.NotificationsProductNewsEnabled = update.NotificationsProductNewsEnabled;
				this.NotificationsOffersEnabled = update.NotificationsOffersEnabled;
				this.NotificationsTipsEnabled = update.NotificationsTipsEnabled;
				this.NotificationsTransactionsEnabled = update.NotificationsTransactionsEnabled;
				this.NotificationsPaymentConfirmationsEnabled = update.NotificationsPaymentConfirmationsEnabled;
				this.NotificationsBillsEnabled = update.NotificationsBillsEnabled;
				this.TextMessagingEnabled = update.TextMessagingEnabled;

				this.FirstRunViewed = update.FirstRunViewed;
				this.FirstRunPickerViewed = update.FirstRunPickerViewed;
				this.PayBillViewed = update.PayBillViewed;
				this.AddServiceViewed = update.AddServiceViewed;
				this.AddAccountViewed = update.AddAccountViewed;
				this.AddReminderViewed = update.AddReminderViewed;
				this.AddPaydayViewed = update.AddPaydayViewed;
				this.Tutorial1Viewed = update.Tutorial1Viewed;
				this.Tutorial2Viewed = update.Tutorial2Viewed;
				this.ShardChangeViewed = update.ShardChangeViewed;
				this.DemoViewed = update.DemoViewed;
				this.DemoAvailable = update.DemoAvailable;

				this.IsVerified = update.IsVerified;
				this.IsRegistered = update.IsRegistered;
				this.Username = update.Username;
				this.UsernamePending = update.UsernamePending;
				this.Invites = update.Invites;
				this.InvitesSent = update.InvitesSent;
				this.InvitesAccepted = update.InvitesAccepted;
				this.Updated = update.Updated;
				this.Created = update.Created;
				this.Accessed = update.Accessed;
				this.ZipCode = update.ZipCode;
				this.City = update.City;
				this.State = update.State;
				this.AmountDueDisplayed = update.AmountDueDisplayed;
				this.PayBillInviteRequired = update.PayBillInviteRequired;
				this.BalanceProtectionEnabled = update.BalanceProtectionEnabled;
				this.Deleted = update.Deleted;
				this.IsTest = update.IsTest;
				this.HomeScreenAvailable = update.HomeScreenAvailable;
				this.HomeScreenEnabled = update.HomeScreenEnabled;
				this.HomeScreenMinimumDate = update.HomeScreenMinimumDate;
				this.HomeScreenMaximumDate = update.HomeScreenMaximumDate;
				this.HomeScreenView = update.HomeScreenView;
				this.SurveyViewed = update.SurveyViewed;
				this.SurveyAvailable = update.SurveyAvailable;
				this.ThemeAvailable = update.ThemeAvailable;
				this.ThemeEnabled = update.ThemeEnabled;
				this.Theme = update.Theme;
				this.ThemeViewed = update.ThemeViewed;
				this.TermsAccepted = update.TermsAccepted;
				this.CompanyName = update.CompanyName;
				this.PricingPlan = update.PricingPlan;
				this.SubscriptionStatus = update.SubscriptionStatus;
				this.SubscriptionDueDate = update.SubscriptionDueDate;
				this.SubscriptionAccountId = update.SubscriptionAccountId;
				this.PaymentsCompleted = update.PaymentsCompleted;
				this.PaymentsRemaining = update.PaymentsRemaining;
				this.AddServiceRegistrationRequired = update.AddServiceRegistrationRequired;
				this.AddAccountRegistrationRequired = update.AddAccountRegistrationRequired;
				this.PayBillRegistrationRequired = update.PayBillRegistrationRequired;
				this.RegistrationRequired = update.RegistrationRequired;
				// Array properties are compared by reference in their setters, so assigning a
				// different array that holds the same items still counts as a change. This holds
				// for FirstRunSteps, SplitTestGroups, SentOffers, SentTips and both AskIntent
				// arrays.
				this.FirstRunSteps = update.FirstRunSteps;
				this.FirstRunAddPaydayViewed = update.FirstRunAddPaydayViewed;
				this.FirstRunAddAccountViewed = update.FirstRunAddAccountViewed;
				this.SplitTestGroups = update.SplitTestGroups;
				this.PartnerId = update.PartnerId;
				this.PartnerUserId = update.PartnerUserId;
				this.PartnerProfileId = update.PartnerProfileId;
				this.ReferrerId = update.ReferrerId;
				this.ReviewDismissed = update.ReviewDismissed;
				// This reads the field directly rather than the property. Both give the same value
				// because the getter just returns the field.
				this.ReviewDismissCount = update.reviewDismissCount;
				this.FirstRunAddAccountBalanceViewed = update.FirstRunAddAccountBalanceViewed;
				this.SyncBillersViewed = update.SyncBillersViewed;
				this.EmailAddress = update.EmailAddress;
				this.EmailDigestEnabled = update.EmailDigestEnabled;
				this.EmailMarketingEnabled = update.EmailMarketingEnabled;
				this.EmailOffersEnabled = update.EmailOffersEnabled;
				this.EmailProductNewsEnabled = update.EmailProductNewsEnabled;
				this.EmailTipsEnabled = update.EmailTipsEnabled;
				this.EmailBillsEnabled = update.EmailBillsEnabled;
				this.EmailAppRemindersEnabled = update.EmailAppRemindersEnabled;
				this.EmailBillerProblemsEnabled = update.EmailBillerProblemsEnabled;
				this.EmailRegistered = update.EmailRegistered;
				this.EmailDigestDismissed = update.EmailDigestDismissed;
				this.EmailInformationEnabled = update.EmailInformationEnabled;
				this.PayAnytimeAvailable = update.PayAnytimeAvailable;
				this.CardPaymentsAvailable = update.CardPaymentsAvailable;
				this.CardPaymentsPromptDismissed = update.CardPaymentsPromptDismissed;
				this.ExclusivePaymentOptionsTermsAccepted = update.ExclusivePaymentOptionsTermsAccepted;
				this.PaymentBiometricsRequired = update.PaymentBiometricsRequired;
				this.SentOffers = update.SentOffers;
				this.SentTips = update.SentTips;
				this.NotificationsPromptDismissed = update.NotificationsPromptDismissed;
				this.WelcomePromptViewed = update.WelcomePromptViewed;
				this.CouponPaymentAvailable = update.CouponPaymentAvailable;
				this.CouponPaymentPromptDismissed = update.CouponPaymentPromptDismissed;
				this.CouponPaymentTermsAccepted = update.CouponPaymentTermsAccepted;
				this.AskIntentViewed = update.AskIntentViewed;
				this.AskIntentChoices = update.AskIntentChoices;
				this.AskIntentChoicesPicked = update.AskIntentChoicesPicked;
				// Notifications and FirstRunProgress take the update's object reference, so after
				// a merge both Settings instances share those objects.
				this.Notifications = update.Notifications;
				this.FirstRunProgress = update.FirstRunProgress;
				this.TimelineEnabled = update.TimelineEnabled;
				this.TimelineInterstitialSeen = update.TimelineInterstitialSeen;
				this.WelcomeMessageViewed = update.WelcomeMessageViewed;
				this.VerificationCodeSent = update.VerificationCodeSent;
				this.SubscriptionLength = update.SubscriptionLength;

				this.ShouldShowPayBillInterstitial = update.ShouldShowPayBillInterstitial;

				// Tip Prompt Data
				this.ShouldShowTipPrompt = update.ShouldShowTipPrompt;
				this.TipUpsellSeen = update.TipUpsellSeen;
				this.TipMinimum = update.TipMinimum;
				this.TipMaximum = update.TipMaximum;
				this.TipDefaultLow = update.TipDefaultLow;
				this.TipDefaultMiddle = update.TipDefaultMiddle;
				this.TipDefaultHigh = update.TipDefaultHigh;

				this.EnrolledInStatements = update.EnrolledInStatements;

				// The tracker counts the property-changed notifications raised inside the using
				// block. The setters raise them only when a value really differs, so a merge of
				// identical values leaves the count at zero. The result of the profile merge is
				// ORed in so that a change to the profile alone still reports true.
				changed |= (tracker.ChangeCount > 0);
			}

			return changed;
		}

		/// <summary>
		/// Returns a <see cref="Dictionary{TKey,TValue}" /> containing the name of each property and its value.
		/// </summary>
		public Dictionary<string, object> GetAllSettings()
		{
			var settings = new Dictionary<string, object>();
			// BindingFlags.Default adds nothing here. Public instance properties are read, and
			// that includes Profile, whose getter can create and assign an empty profile as a side
			// effect.
			foreach (var property in this.GetType().GetProperties(BindingFlags.Default | BindingFlags.Public | BindingFlags.Instance))
			{
				// The values are returned as they are, so arrays and objects in the dictionary are
				// the live instances, not copies.
				settings[property.Name] = property.GetValue(this);
			}

			return settings;
		}

		/// <summary>
		/// Returns the value of the setting with the given name.
		/// </summary>
		public object GetSettingValue(string name)
		{
			// The name lookup is case-sensitive and uses the C# property name. An unknown name
			// returns null, and so does a property whose value is null, so the two cannot be told
			// apart.
			var property = this.GetType().GetProperty(name);
			if (property != null)
			{
				return property.GetValue(this);
			}

			return null;
		}

		#endregion
	}

	#endregion
}
