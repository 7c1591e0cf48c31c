using System;
using System.Collections.Generic;
using System.ComponentModel;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Models.Requests;

namespace Dorladex
{
	public partial class DorladexClient : INotifyPropertyChanged, IDisposable
	{
		#region Fields

		/// <summary>
		/// How long a refresh counts as current: per-item and per-list data, shard ranges, the
		/// version check, record categories and the support tree, and images.
		/// </summary>
		private static readonly TimeSpan TransientCacheTimeWindow = TimeSpan.FromMinutes(5);
		private static readonly TimeSpan LongTermCacheTimeWindow = TimeSpan.FromDays(1);
		private static readonly TimeSpan PersistentCacheTimeWindow = TimeSpan.FromDays(7);
		private static readonly TimeSpan LogoCacheTimeWindow = TimeSpan.FromDays(30);
		private static readonly TimeSpan AgentImageCacheTimeWindow = TimeSpan.FromDays(30);

		private readonly DorladexLogger logger;
		private readonly DorladexConfiguration configuration;
		private readonly DorladexCache cache;
		private readonly IDorladexService service;
		private readonly ActiveSyncManager activeSyncManager;

		/// <summary>
		/// Requests waiting for the token refresh in flight.
		/// </summary>
		private readonly List<DorladexClientWorkItem> workItems = new List<DorladexClientWorkItem>();

		/// <summary>
		/// EnsureInitialized callbacks waiting for the cache to load.
		/// </summary>
		private readonly List<Action> pendingInitializedCallbacks = new List<Action>();

		/// <summary>
		/// Planned amount and date edits per shard id, sent by CommitBillPlannedUpdates.
		/// </summary>
		private readonly Dictionary<string, BillPlannedUpdate> pendingPlannedUpdates = new Dictionary<string, BillPlannedUpdate>();

		/// <summary>
		/// Values the user typed at sign-up, offered again as proofs while linking billers. They are
		/// kept in memory only.
		/// </summary>
		private readonly Dictionary<ProofType, List<string>> proofSuggestions = new Dictionary<ProofType, List<string>>();

		private DorladexClientStatus status = DorladexClientStatus.Uninitialized;
		private bool initializing;
		private bool refreshingToken;
		private bool signingOut;
		private bool everSignedIn;

		/// <summary>
		/// The app version of the previous launch, set when it differs from this one.
		/// </summary>
		private string prevVersion;

		/// <summary>
		/// The screenshot saved for the next support case.
		/// </summary>
		private byte[] screenshot;

		#endregion

		/// <summary>
		/// Creates the client with its cache and service. Nothing is loaded until EnsureInitialized
		/// is first called, and the service reads its address from LocalSettings on every request.
		/// </summary>
		public DorladexClient(DorladexLogger logger)
		{
			this.logger = logger;
			this.cache = new DorladexCache(this, logger);
			this.configuration = new DorladexConfiguration(this);
			this.service = DorladexService.Create(logger, configuration);
			this.activeSyncManager = new ActiveSyncManager(this);
			this.BillPaymentOptions = new BillPaymentOptionsCollection();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised when the server no longer knows this device's session and the cache was cleared.
		/// </summary>
		public event EventHandler<SessionRemovedEventArgs> SessionRemoved;

		#region Properties

		public DorladexClientStatus Status => status;

		public DorladexLogger Logger => logger;

		public Session Session => cache.Session;

		public Settings Settings => cache.Settings;

		public LocalSettings LocalSettings => cache.LocalSettings;

		public Update Update => cache.Update;

		/// <summary>
		/// The update notice to show once after the app moved to a newer major or minor version, or
		/// null.
		/// </summary>
		public Update Updated => ShowUpdated(Update, prevVersion, LocalSettings.UpdateVersionViewed) ? Update : null;

		public Statistics Statistics => cache.Statistics;

		public NotificationCollection Notifications => cache.Notifications;

		public MessageCollection Messages => cache.Messages;

		public ArticleCollection Articles => cache.Articles;

		public HelpTopicCollection HelpTopics => cache.HelpTopics;

		public BillerCollection Billers => cache.Billers;

		/// <summary>
		/// The pick-billers screens read the billers under this name and filter them by type.
		/// </summary>
		public BillerCollection Suggestions => cache.Billers;

		public AccountCollection Accounts => cache.Accounts;

		public DeviceCollection Devices => cache.Devices;

		public PaydayCollection Paydays => cache.Paydays;

		public BillReceiptCollection Receipts => cache.Receipts;

		public CouponCollection Coupons => cache.Coupons;

		public BillerIssueCollection BillerIssues => cache.BillerIssues;

		public SupportCaseCollection SupportCases => cache.SupportCases;

		public SupportTree SupportTree => cache.SupportTree;

		public ShardRangeCollection ShardRanges => cache.ShardRanges;

		public BalanceShardRangeCollection BalanceShardRanges => cache.BalanceShardRanges;

		public bool PinRequired => IsPinRequired();

		private BillPaymentOptionsCollection BillPaymentOptions { get; }

		#endregion

		#region Initialization

		/// <summary>
		/// Runs the callback once the cache is loaded: at once when it already is, otherwise after
		/// the start-up steps. The first call starts the load.
		/// </summary>
		public void EnsureInitialized(Action callback)
		{
			if (status != DorladexClientStatus.Uninitialized)
			{
				callback();
				return;
			}

			pendingInitializedCallbacks.Add(callback);
			if (!initializing)
			{
				initializing = true;
				cache.Initialize(InitializeAfterCache);
			}
		}

		#endregion

		#region Session

		/// <summary>
		/// Creates an anonymous user on this device. A group other than None joins the split-test
		/// groups already held (the environment picker's, or the one drawn at start-up). The request
		/// goes without a session; the reply carries the new one.
		/// </summary>
		public void AddUser(string zipCode, SplitTestGroups4 splitTestGroups4, Action<ServiceError> callback)
		{
			SetStatus(DorladexClientStatus.SigningIn);

			if (splitTestGroups4 != SplitTestGroups4.None)
			{
				UpdateLocalSettings(splitTestGroups4: LocalSettings.SplitTestGroups4 | splitTestGroups4);
			}

			// Attribution and deep link data are read after SigningIn was announced, so values
			// held back until then are already stored.
			var request = new AddUserRequest
			{
				Type = UserType.Anonymous,
				ZipCode = zipCode,
				DeviceType = DeviceInfo.Type,
				DeviceName = DeviceInfo.Name,
				DeviceUniqueId = DeviceInfo.UniqueId,
				Development = AppInfo.IsDevelopment,
				Language = DeviceInfo.Language,
				AppVersion = AppInfo.Version,
				TimeZone = DeviceInfo.TimeZone,
				CarrierName = DeviceInfo.CarrierName,
				AttributedUserId = LocalSettings.AttributedUserId,
				BranchData = LocalSettings.BranchData,
				DeepLinkData = LocalSettings.DeepLinkData,
				SplitTestGroups4 = LocalSettings.SplitTestGroups4
			};

			service.AddUser(request, response =>
			{
				UpdateFromResponse(response);
				UpdateStatus();
				callback(response.Error);
			});
		}

		/// <summary>
		/// Adds this device to an existing user. A wrong username or password comes back as an
		/// error and leaves the client signed out.
		/// </summary>
		public void SignIn(string username, string password, Action<ServiceError> callback)
		{
			SetStatus(DorladexClientStatus.SigningIn);

			var request = new AddDeviceRequest
			{
				Username = username,
				Password = password,
				DeviceType = DeviceInfo.Type,
				DeviceName = DeviceInfo.Name,
				DeviceUniqueId = DeviceInfo.UniqueId,
				Development = AppInfo.IsDevelopment,
				Language = DeviceInfo.Language,
				AppVersion = AppInfo.Version,
				TimeZone = DeviceInfo.TimeZone,
				CarrierName = DeviceInfo.CarrierName
			};

			service.AddDevice(request, response =>
			{
				UpdateFromResponse(response);
				UpdateStatus();
				callback(response.Error);
			});
		}

		/// <summary>
		/// Removes this device from the user and clears every cached file. The local data goes
		/// whatever the server answers, and the callback gets the server's error, if any. The
		/// environment the service points at is kept.
		/// </summary>
		public void SignOut(Action<ServiceError> onCompleted)
		{
			signingOut = true;
			UpdateStatus();

			var deviceId = Session.DeviceId;
			var integration = LocalSettings.Integration;
			var integrationHost = LocalSettings.IntegrationHost;
			Execute(onResponse => service.RemoveDevice(Session, deviceId, onResponse), response =>
			{
				cache.Clear(() =>
				{
					UpdateLocalSettings(integration: integration, integrationHost: integrationHost);
					signingOut = false;
					everSignedIn = false;
					BillPaymentOptions.Clear();
					pendingPlannedUpdates.Clear();
					proofSuggestions.Clear();
					SetStatus(DorladexClientStatus.SignedOut);
					onCompleted(response.Error);
				});
			});
		}

		public void RefreshSettings(Action<ServiceError> callback)
		{
			RefreshSettings(false, callback);
		}

		/// <summary>
		/// Without force, settings inside the transient window (or any settings while no user is
		/// signed in) answer without a request.
		/// </summary>
		public void RefreshSettings(bool force, Action<ServiceError> callback)
		{
			if (!force && IsTransientCacheValid(LocalSettings.SettingsLastRefreshed))
			{
				callback(null);
				return;
			}

			Execute(onResponse => service.GetSettings(Session, onResponse), response =>
			{
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		/// <summary>
		/// Points the service at another environment (the debug environment screen): the preview
		/// flag and host go to Integration and IntegrationHost.
		/// </summary>
		public void UpdateLocalSettings(bool usesPreviewEnvironment, string host, SplitTestGroups4 splitTestGroup)
		{
			UpdateLocalSettings(integration: usesPreviewEnvironment, integrationHost: host, splitTestGroups4: splitTestGroup);
		}

		private void RefreshToken()
		{
			RefreshToken(false);
		}

		private void SetStatus(DorladexClientStatus value)
		{
			status = value;
			OnPropertyChanged(nameof(Status));
		}

		#endregion

		#region Home Screen

		public void RefreshHomeScreen(Action<ServiceError, bool> callback)
		{
			RefreshHomeScreen(false, callback);
		}

		/// <summary>
		/// Fetches the summary of this month. The second callback argument tells that the cache
		/// answered and nothing was sent.
		/// </summary>
		public void RefreshHomeScreen(bool force, Action<ServiceError, bool> callback)
		{
			cache.LoadShardRanges(() => cache.LoadBalanceShardRanges(() =>
			{
				if (!force && IsTransientCacheValid(LocalSettings.HomeScreenLastRefreshed))
				{
					callback(null, true);
					return;
				}

				var now = DateTime.Now;
				var request = new GetSummaryRequest { Year = now.Year, Month = now.Month };
				Execute(onResponse => service.GetSummary(Session, request, onResponse), response =>
				{
					UpdateFromResponse(response);
					// Only a successful summary counts as a refresh of the home screen.
					if (response.Error == null)
					{
						UpdateLocalSettings(homescreenLastRefreshed: DateTime.UtcNow);
					}
					callback(response.Error, false);
				});
			}));
		}

		/// <summary>
		/// A range already in the cache is returned at once with cached set, however old it is;
		/// otherwise it is fetched, and the callback may get null when that fails.
		/// </summary>
		public void LoadBillShardRange(int year, int month, Action<ShardRange, bool> callback)
		{
			cache.LoadShardRanges(() =>
			{
				var range = ShardRanges.GetByDate(year, month);
				if (range != null)
				{
					callback(range, true);
					return;
				}

				RefreshBillShardRange(year, month, (error, cached) =>
				{
					callback(ShardRanges.GetByDate(year, month), false);
				});
			});
		}

		public void RefreshBillShardRange(int year, int month, Action<ServiceError, bool> callback)
		{
			RefreshBillShardRange(false, year, month, callback);
		}

		public void RefreshBillShardRange(bool force, int year, int month, Action<ServiceError, bool> callback)
		{
			cache.LoadShardRanges(() =>
			{
				if (!force && IsCachedBillShardRangeValid(year, month))
				{
					callback(null, true);
					return;
				}

				var request = new GetShardsRequest { Year = year, Month = month };
				Execute(onResponse => service.GetShards(Session, request, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error, false);
				});
			});
		}

		/// <summary>
		/// Same rule as LoadBillShardRange, for one balance view.
		/// </summary>
		public void LoadBalanceShardRange(BalanceShardRangeType type, Action<BalanceShardRange, bool> callback)
		{
			cache.LoadBalanceShardRanges(() =>
			{
				var range = BalanceShardRanges.GetByType(type);
				if (range != null)
				{
					callback(range, true);
					return;
				}

				RefreshBalanceShardRange(type, (error, cached) =>
				{
					callback(BalanceShardRanges.GetByType(type), false);
				});
			});
		}

		public void RefreshBalanceShardRange(BalanceShardRangeType type, Action<ServiceError, bool> callback)
		{
			RefreshBalanceShardRange(false, type, callback);
		}

		public void RefreshBalanceShardRange(bool force, BalanceShardRangeType type, Action<ServiceError, bool> callback)
		{
			cache.LoadBalanceShardRanges(() =>
			{
				if (!force && IsCachedBalanceShardRangeValid(type))
				{
					callback(null, true);
					return;
				}

				var request = new GetBalanceShardsRequest { Type = type };
				Execute(onResponse => service.GetBalanceShards(Session, request, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error, false);
				});
			});
		}

		#endregion

		#region Billers

		/// <summary>
		/// Any earlier refresh, however old, lets the cache answer; only a list never fetched goes
		/// to RefreshBillers.
		/// </summary>
		public void LoadBillers(Action<ServiceError> callback)
		{
			cache.LoadBillers(() =>
			{
				if (LocalSettings.BillersLastRefreshed != DateTime.MinValue)
				{
					callback(null);
					return;
				}

				RefreshBillers(callback);
			});
		}

		public void RefreshBillers(Action<ServiceError> callback)
		{
			RefreshBillers(false, callback);
		}

		public void RefreshBillers(bool force, Action<ServiceError> callback)
		{
			cache.LoadBillers(() =>
			{
				if (!force && IsTransientCacheValid(LocalSettings.BillersLastRefreshed))
				{
					callback(null);
					return;
				}

				Execute(onResponse => service.GetBillers(Session, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		#endregion

		#region Images

		public void LoadLogo(Biller biller, Action<Logo> callback)
		{
			LoadLogo(biller.LogoId, callback);
		}

		public void LoadLogo(Account account, Action<Logo> callback)
		{
			LoadLogo(account.LogoId, callback);
		}

		public void LoadLogo(BillReceipt receipt, Action<Logo> callback)
		{
			LoadLogo(receipt.LogoId, callback);
		}

		public void LoadLogo(Notification notification, Action<Logo> callback)
		{
			LoadLogo(notification.LogoId, callback);
		}

		public void LoadLogo(Shard shard, Action<Logo> callback)
		{
			LoadLogo(shard.LogoId, callback);
		}

		public void LoadLogo(BalanceShard shard, Action<Logo> callback)
		{
			LoadLogo(shard.LogoId, callback);
		}

		/// <summary>
		/// Logos are stored under the id of their record.
		/// </summary>
		public void LoadLogo(Record record, Action<Logo> callback)
		{
			LoadLogo(record.Id, callback);
		}

		/// <summary>
		/// A cached logo younger than the logo window answers at once. Otherwise it is fetched, and
		/// when that fails the cached copy, however old, or null is returned. No id gives null.
		/// </summary>
		public void LoadLogo(string logoId, Action<Logo> callback)
		{
			LoadImage(logoId, cache.LoadLogos, () => cache.Logos.GetById(logoId), IsCachedLogoValid,
				onResponse => service.GetLogo(Session, logoId, onResponse), callback);
		}

		/// <summary>
		/// Same rule as LoadLogo, for the large logos shown when a biller is added or updated.
		/// </summary>
		public void LoadLargeLogo(string logoId, Action<Logo> callback)
		{
			LoadImage(logoId, cache.LoadLargeLogos, () => cache.LargeLogos.GetById(logoId), IsCachedLogoValid,
				onResponse => service.GetLargeLogo(Session, logoId, onResponse), callback);
		}

		/// <summary>
		/// Same rule as LoadLogo, with the agent image window.
		/// </summary>
		public void LoadAgentImage(string agentId, Action<AgentImage> callback)
		{
			LoadImage(agentId, cache.LoadAgentImages, () => cache.AgentImages.GetById(agentId), IsCachedAgentImageValid,
				onResponse => service.GetAgentImage(Session, agentId, onResponse), callback);
		}

		private void LoadImage<T>(string id, Action<Action> load, Func<T> cached, Func<T, bool> isValid,
			Action<Action<ServiceResponse>> fetch, Action<T> callback) where T : class
		{
			if (string.IsNullOrEmpty(id))
			{
				callback(null);
				return;
			}

			load(() =>
			{
				var image = cached();
				if (isValid(image))
				{
					callback(image);
					return;
				}

				Execute(fetch, response =>
				{
					UpdateFromResponse(response);
					callback(cached() ?? image);
				});
			});
		}

		/// <summary>
		/// Marketing images come from their own address, with no session and no cache. Anything
		/// but a JPEG or PNG gives null.
		/// </summary>
		public void LoadMarketingImage(string url, Action<MarketingImage> callback)
		{
			service.GetMarketingImage(url, callback);
		}

		#endregion

		#region Notifications

		public void LoadNotifications(Action<ServiceError> callback)
		{
			cache.LoadNotifications(() =>
			{
				if (LocalSettings.NotificationsLastRefreshed != DateTime.MinValue)
				{
					callback(null);
					return;
				}

				RefreshNotifications(callback);
			});
		}

		public void RefreshNotifications(Action<ServiceError> callback)
		{
			RefreshNotifications(false, callback);
		}

		public void RefreshNotifications(bool force, Action<ServiceError> callback)
		{
			cache.LoadNotifications(() =>
			{
				if (!force && IsTransientCacheValid(LocalSettings.NotificationsLastRefreshed))
				{
					callback(null);
					return;
				}

				Execute(onResponse => service.GetNotifications(Session, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		/// <summary>
		/// A cached notification is returned as it is; a missing one is fetched, and the callback
		/// gets null when it still cannot be found.
		/// </summary>
		public void LoadNotification(string notificationId, Action<Notification> callback)
		{
			cache.LoadNotifications(() =>
			{
				var notification = Notifications.GetById(notificationId);
				if (notification != null)
				{
					callback(notification);
					return;
				}

				Execute(onResponse => service.GetNotification(Session, notificationId, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(Notifications.GetById(notificationId));
				});
			});
		}

		#endregion

		#region Messages and Articles

		public void LoadMessages(Action<ServiceError> callback)
		{
			cache.LoadMessages(() =>
			{
				if (LocalSettings.MessagesLastRefreshed != DateTime.MinValue)
				{
					callback(null);
					return;
				}

				RefreshMessages(callback);
			});
		}

		public void RefreshMessages(Action<ServiceError> callback)
		{
			RefreshMessages(false, callback);
		}

		public void RefreshMessages(bool force, Action<ServiceError> callback)
		{
			cache.LoadMessages(() =>
			{
				if (!force && IsTransientCacheValid(LocalSettings.MessagesLastRefreshed))
				{
					callback(null);
					return;
				}

				Execute(onResponse => service.GetMessages(Session, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		public void LoadArticles(Action<ServiceError> callback)
		{
			cache.LoadArticles(() =>
			{
				if (LocalSettings.ArticlesLastRefreshed != DateTime.MinValue)
				{
					callback(null);
					return;
				}

				RefreshArticles(callback);
			});
		}

		public void RefreshArticles(Action<ServiceError> callback)
		{
			RefreshArticles(false, callback);
		}

		public void RefreshArticles(bool force, Action<ServiceError> callback)
		{
			cache.LoadArticles(() =>
			{
				if (!force && IsTransientCacheValid(LocalSettings.ArticlesLastRefreshed))
				{
					callback(null);
					return;
				}

				Execute(onResponse => service.GetArticles(Session, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		#endregion

		#region Devices

		public void RefreshDevices(Action<ServiceError> callback)
		{
			RefreshDevices(false, callback);
		}

		public void RefreshDevices(bool force, Action<ServiceError> callback)
		{
			cache.LoadDevices(() =>
			{
				if (!force && IsTransientCacheValid(LocalSettings.DevicesLastRefreshed))
				{
					callback(null);
					return;
				}

				Execute(onResponse => service.GetDevices(Session, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		#endregion

		#region Help

		/// <summary>
		/// Loads the cached support cases and biller issues; help never fetched before goes to
		/// RefreshHelp.
		/// </summary>
		public void LoadHelp(Action<ServiceError> callback)
		{
			cache.LoadSupportCases(() => cache.LoadBillerIssues(() =>
			{
				if (LocalSettings.SupportCasesLastRefreshed != DateTime.MinValue)
				{
					callback(null);
					return;
				}

				RefreshHelp(callback);
			}));
		}

		/// <summary>
		/// Always asks the server for the help overview: support cases, biller issues and topics.
		/// </summary>
		public void RefreshHelp(Action<ServiceError> callback)
		{
			cache.LoadSupportCases(() => cache.LoadBillerIssues(() =>
			{
				Execute(onResponse => service.GetHelp(Session, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			}));
		}

		public void LoadHelpTopics(Action<ServiceError> callback)
		{
			cache.LoadHelpTopics(() =>
			{
				if (LocalSettings.HelpTopicsLastRefreshed != DateTime.MinValue)
				{
					callback(null);
					return;
				}

				RefreshHelpTopics(callback);
			});
		}

		public void RefreshHelpTopics(Action<ServiceError> callback)
		{
			RefreshHelpTopics(false, callback);
		}

		public void RefreshHelpTopics(bool force, Action<ServiceError> callback)
		{
			cache.LoadHelpTopics(() =>
			{
				if (!force && IsTransientCacheValid(LocalSettings.HelpTopicsLastRefreshed))
				{
					callback(null);
					return;
				}

				Execute(onResponse => service.GetHelpTopics(Session, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		/// <summary>
		/// Like SearchRecords, the results go to the caller only and are not cached.
		/// </summary>
		public void SearchHelpTopics(string query, Action<HelpTopic[], ServiceError> callback)
		{
			var request = new SearchHelpTopicsRequest { Query = query };
			Execute(onResponse => service.SearchHelpTopics(Session, request, onResponse), response =>
			{
				callback(response.HelpTopicsUpdated ?? new HelpTopic[0], response.Error);
			});
		}

		/// <summary>
		/// The support tree is catalogue data: a cached tree stays current for the persistent
		/// window. The caller reads SupportTree afterwards.
		/// </summary>
		public void GetSupportTree(Action<ServiceError> callback)
		{
			cache.LoadSupportTree(() =>
			{
				if (SupportTree != null && IsPersistentCacheValid(LocalSettings.SupportTreeLastRefreshed))
				{
					callback(null);
					return;
				}

				Execute(onResponse => service.GetSupportTree(Session, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		#endregion

		#region Support Cases

		public void RefreshSupportCases(Action<ServiceError> callback)
		{
			RefreshSupportCases(false, callback);
		}

		public void RefreshSupportCases(bool force, Action<ServiceError> callback)
		{
			cache.LoadSupportCases(() =>
			{
				if (!force && IsTransientCacheValid(LocalSettings.SupportCasesLastRefreshed))
				{
					callback(null);
					return;
				}

				Execute(onResponse => service.GetSupportCases(Session, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		/// <summary>
		/// A cached case is returned as it is; a missing one is fetched. The callback gets either
		/// the case or an error, and ResourceNotFound when the server has no such case.
		/// </summary>
		public void LoadSupportCase(string caseId, Action<SupportCase, ServiceError> callback)
		{
			cache.LoadSupportCases(() =>
			{
				var supportCase = SupportCases.GetById(caseId);
				if (supportCase != null)
				{
					callback(supportCase, null);
					return;
				}

				RefreshSupportCase(true, caseId, error =>
				{
					if (error != null)
					{
						callback(null, error);
						return;
					}

					supportCase = SupportCases.GetById(caseId);
					callback(supportCase, supportCase == null ? ServiceError.ResourceNotFound() : null);
				});
			});
		}

		public void RefreshSupportCase(bool force, string caseId, Action<ServiceError> callback)
		{
			cache.LoadSupportCases(() =>
			{
				if (!force && IsCachedSupportCaseValid(caseId))
				{
					callback(null);
					return;
				}

				Execute(onResponse => service.GetSupportCase(Session, caseId, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		public void UpdateSupportCaseRating(string caseId, int rating, Action<ServiceError> callback)
		{
			var request = new SupportCaseRatingRequest { CaseId = caseId, Rating = rating };
			Execute(onResponse => service.UpdateSupportCaseRating(Session, request, onResponse), response =>
			{
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		#endregion

		#region Biller Issues

		public void LoadBillerIssues(Action<ServiceError> callback)
		{
			cache.LoadBillerIssues(() =>
			{
				if (LocalSettings.BillerIssuesLastRefreshed != DateTime.MinValue)
				{
					callback(null);
					return;
				}

				Execute(onResponse => service.GetBillerIssues(Session, onResponse), response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		/// <summary>
		/// Looks the issue up by its id, or by its record when no id is given; a missing issue is
		/// fetched, and the callback gets null when it still cannot be found.
		/// </summary>
		public void LoadBillerIssue(string recordId, string billerIssueId, Action<BillerIssue> callback)
		{
			cache.LoadBillerIssues(() =>
			{
				var issue = FindBillerIssue(recordId, billerIssueId);
				if (issue != null)
				{
					callback(issue);
					return;
				}

				RefreshBillerIssue(true, recordId, billerIssueId, error =>
				{
					callback(FindBillerIssue(recordId, billerIssueId));
				});
			});
		}

		/// <summary>
		/// Issues are kept per record. With an issue id that issue is fetched, without one the
		/// record's current issue.
		/// </summary>
		public void RefreshBillerIssue(bool force, string recordId, string billerIssueId, Action<ServiceError> callback)
		{
			cache.LoadBillerIssues(() =>
			{
				if (!force && IsCachedBillerIssueValid(recordId))
				{
					callback(null);
					return;
				}

				Action<Action<ServiceResponse>> call;
				if (string.IsNullOrEmpty(billerIssueId))
				{
					var request = new GetCurrentBillerIssueRequest { RecordId = recordId };
					call = onResponse => service.GetCurrentBillerIssue(Session, request, onResponse);
				}
				else
				{
					var request = new GetBillerIssueRequest { RecordId = recordId, BillerIssueId = billerIssueId };
					call = onResponse => service.GetBillerIssue(Session, request, onResponse);
				}

				Execute(call, response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		public void MarkBillerIssueAsRead(BillerIssue billerIssue, Action<ServiceError> callback)
		{
			var request = new MarkBillerIssueAsReadRequest { RecordId = billerIssue.RecordId, BillerIssueId = billerIssue.Id };
			Execute(onResponse => service.MarkBillerIssueAsRead(Session, request, onResponse), response =>
			{
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		public void SubscribeBillerIssue(string recordId, string billerIssueId, Action<ServiceError> callback)
		{
			var request = new UpdateBillerIssueSubscriptionRequest { RecordId = recordId, BillerIssueId = billerIssueId };
			Execute(onResponse => service.SubscribeBillerIssue(Session, request, onResponse), response =>
			{
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		public void UnsubscribeBillerIssue(string recordId, string billerIssueId, Action<ServiceError> callback)
		{
			var request = new UpdateBillerIssueSubscriptionRequest { RecordId = recordId, BillerIssueId = billerIssueId };
			Execute(onResponse => service.UnsubscribeBillerIssue(Session, request, onResponse), response =>
			{
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		private BillerIssue FindBillerIssue(string recordId, string billerIssueId)
		{
			return string.IsNullOrEmpty(billerIssueId) ? BillerIssues.GetByRecordId(recordId) : BillerIssues.GetById(billerIssueId);
		}

		#endregion

		#region Subscription

		/// <summary>
		/// Pays for the subscription from the given account; the device key goes with it, as for a
		/// payment.
		/// </summary>
		public void EnrollSubscription(string accountId, SubscriptionLength length, Action<ServiceError> callback)
		{
			var request = new EnrollSubscriptionRequest
			{
				AccountId = accountId,
				Length = length,
				DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey
			};
			Execute(onResponse => service.EnrollSubscription(Session, request, onResponse), response =>
			{
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		public void CancelSubscription(Action<ServiceError> callback)
		{
			var request = new CancelSubscriptionRequest { UserId = Session.UserId };
			Execute(onResponse => service.CancelSubscription(Session, request, onResponse), response =>
			{
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		public void UpdateSubscriptionAccount(Account account, Action<ServiceError> callback)
		{
			var request = new UpdateSubscriptionAccountRequest { AccountId = account.Id };
			Execute(onResponse => service.UpdateSubscriptionAccount(Session, request, onResponse), response =>
			{
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		#endregion

		#region Proof Suggestions

		/// <summary>
		/// The values kept for this proof type, oldest first; a copy, so later additions do not
		/// show in it.
		/// </summary>
		public string[] GetProofSuggestions(ProofType type)
		{
			List<string> values;
			return proofSuggestions.TryGetValue(type, out values) ? values.ToArray() : new string[0];
		}

		/// <summary>
		/// Empty values and values already kept for the type are ignored.
		/// </summary>
		public void AddProofSuggestion(ProofType type, string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return;
			}

			List<string> values;
			if (!proofSuggestions.TryGetValue(type, out values))
			{
				proofSuggestions[type] = values = new List<string>();
			}

			if (!values.Contains(value))
			{
				values.Add(value);
			}
		}

		public void ClearProofSuggestions()
		{
			proofSuggestions.Clear();
		}

		#endregion

		#region Analytics

		/// <summary>
		/// Reports a bill payment to the ad conversion tracker; the reply is not used.
		/// </summary>
		public void SendAdwordsPayBill(string id, string label, string rdid, string bundleId, string idType, string lat, string appVersion, string amount)
		{
			service.SendAdwordsPayBill(id, label, rdid, bundleId, idType, lat, appVersion, amount, null);
		}

		#endregion
	}
}
