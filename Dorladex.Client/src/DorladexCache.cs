/*
 * Keeps the client's local copies of server data in a set of file-backed stores and exposes them
 * through properties and Load methods. Each store is built with the same logger and the same cloud
 * and local backups. Initialize loads eight core stores up front, while most collection properties
 * start an asynchronous load on every read and return the store's current Item. UpdateFromResponse
 * applies a server response to the stores section by section, and Clear deletes the stores one
 * after another through a callback chain. Every store reports failures to OnOperationFailed, which
 * forwards unexpected reasons to the client; collection stores whose load fails also reset their
 * refresh times in the local settings.
 */
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Serialization;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Dorladex
{
  /// <summary>
  /// Holds one instance of each store. All store fields are private, so callers reach store
  /// contents only through the properties and methods below.
  /// </summary>
  internal sealed class DorladexCache
  {
    /// <summary>
    /// Used only to receive error text from OnOperationFailed through AddError.
    /// </summary>
    private readonly DorladexClient client;
    private readonly DorladexLogger logger;
    /// <summary>
    /// Shared, together with backupLocal, by every file store built in the constructor. The
    /// statement cache is the one store that receives neither.
    /// </summary>
    private readonly DorladexCloudBackup backupCloud;
    private readonly DorladexLocalBackup backupLocal;

    private readonly SessionFile session;
    private readonly SettingsFile settings;
    private readonly LocalSettingsFile localSettings;
    private readonly CrashFile crash;
    private readonly ExtensionCrashFile crashExtension;
    private readonly UpdateFile update;
    private readonly NotificationCollectionFile notifications;
    private readonly HelpTopicCollectionFile helpTopics;
    private readonly BillerCollectionFile billers;
    private readonly ServiceCollectionFile services;
    private readonly AccountCollectionFile accounts;
    private readonly DeviceCollectionFile devices;
    private readonly PaydayCollectionFile paydays;
    private readonly SuggestedRecordCollectionFile suggestedRecords;
    private readonly RecordCategoryCollectionFile recordCategories;
    private readonly LogoCollectionFile logos;
    private readonly LargeLogoCollectionFile logosLarge;
    private readonly AgentImageCollectionFile agentImages;
    private readonly MessageCollectionFile messages;
    private readonly ArticleCollectionFile articles;
    private readonly ShardRangeCollectionFile billShardRanges;
    private readonly BalanceShardRangeCollectionFile balanceShardRanges;
    private readonly SupportTreeFile supportTree;
    private readonly SupportCaseCollectionFile supportCases;
    private readonly BillReceiptCollectionFile receipts;
    private readonly BillerIssueCollectionFile billerIssues;
    private readonly StatisticsFile statistics;
    private readonly CouponCollectionFile coupons;
    /// <summary>
    /// Holds PDF statements named by document id plus ".pdf". Unlike the other stores it has no
    /// single Item and takes a file name on each load or save.
    /// </summary>
    private readonly StatementCache statements;

    /// <summary>
    /// Marker file that IsNewInstall creates the first time it finds it missing.
    /// </summary>
    private static readonly string TokenFileName = "dorladex.dat";
    private static readonly string LocalSettingsFileName = "local.dat";
    /// <summary>
    /// Failure reasons containing either phrase anywhere in the text, for example "disk out of
    /// space", are treated as expected and are not forwarded to the client. IsMatch searches the
    /// whole string, not just its start.
    /// </summary>
    private static readonly Regex CacheKnownReasonsPattern = RegexUtility.CreateCaseInsensitive(@"(out of space|file not found)");

    public DorladexCache(DorladexClient client, DorladexLogger logger)
    {
      this.client = client;
      this.logger = logger;

      // --- Backup
      this.backupCloud = DorladexCloudBackup.CreateBackup(client, logger);
      // Both backups are created before any store because every store constructor below receives
      // them.
      this.backupLocal = DorladexLocalBackup.CreateBackup(client, logger);

      // --- Session
      this.session = new SessionFile(this.logger, this.backupCloud, this.backupLocal);
      // Single-object stores use the generic handler, which only reports the error. Most
      // collection stores get their own handler, which also resets refresh times after a failed
      // load.
      this.session.OperationFailed += OnOperationFailed;

      // --- Settings
      this.settings = new SettingsFile(this.logger, this.backupCloud, this.backupLocal);
      this.settings.OperationFailed += OnOperationFailed;

      // --- Settings (Local)
      this.localSettings = new LocalSettingsFile(this.logger, this.backupCloud, this.backupLocal);
      this.localSettings.OperationFailed += OnOperationFailed;

      // --- Crash
      this.crash = new CrashFile(this.logger, this.backupCloud, this.backupLocal);
      this.crash.OperationFailed += OnOperationFailed;

      this.crashExtension = new ExtensionCrashFile(this.logger, this.backupCloud, this.backupLocal);
      this.crashExtension.OperationFailed += OnOperationFailed;

      // --- Update
      this.update = new UpdateFile(this.logger, this.backupCloud, this.backupLocal);
      this.update.OperationFailed += OnOperationFailed;

      // --- SupportTree
      this.supportTree = new SupportTreeFile(this.logger, this.backupCloud, this.backupLocal);
      this.supportTree.OperationFailed += OnOperationFailed;

      // --- Notifications
      this.notifications = new NotificationCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.notifications.OperationFailed += OnNotificationsOperationFailed;

      this.billers = new BillerCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.billers.OperationFailed += OnBillersOperationFailed;

      // --- HelpTopics
      this.helpTopics = new HelpTopicCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.helpTopics.OperationFailed += OnHelpTopicsOperationFailed;

      this.services = new ServiceCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.services.OperationFailed += OnServicesOperationFailed;

      this.accounts = new AccountCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.accounts.OperationFailed += OnAccountsOperationFailed;

      this.devices = new DeviceCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.devices.OperationFailed += OnDevicesOperationFailed;

      this.paydays = new PaydayCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.paydays.OperationFailed += OnPaydaysOperationFailed;

      this.logos = new LogoCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      // Logo, large logo and agent image stores share the generic handler, so a failed load of any
      // of them leaves local settings untouched.
      this.logos.OperationFailed += OnOperationFailed;

      this.logosLarge = new LargeLogoCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.logosLarge.OperationFailed += OnOperationFailed;

      this.agentImages = new AgentImageCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.agentImages.OperationFailed += OnOperationFailed;

      this.suggestedRecords = new SuggestedRecordCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.suggestedRecords.OperationFailed += OnSuggestedRecordsOperationFailed;

      this.recordCategories = new RecordCategoryCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.recordCategories.OperationFailed += OnRecordCategoriesOperationFailed;

      this.messages = new MessageCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.messages.OperationFailed += OnMessagesOperationFailed;

      this.articles = new ArticleCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.articles.OperationFailed += OnArticlesOperationFailed;

      this.billShardRanges = new ShardRangeCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.billShardRanges.OperationFailed += OnBillShardRangesOperationFailed;

      this.balanceShardRanges = new BalanceShardRangeCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.balanceShardRanges.OperationFailed += OnBalanceShardRangesOperationFailed;

      this.supportCases = new SupportCaseCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.supportCases.OperationFailed += OnSupportCasesOperationFailed;

      this.receipts = new BillReceiptCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.receipts.OperationFailed += OnReceiptsOperationFailed;

      this.billerIssues = new BillerIssueCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.billerIssues.OperationFailed += OnBillerIssuesOperationFailed;

      this.statistics = new StatisticsFile(this.logger, this.backupCloud, this.backupLocal);
      this.statistics.OperationFailed += OnStatisticsOperationFailed;

      this.coupons = new CouponCollectionFile(this.logger, this.backupCloud, this.backupLocal);
      this.coupons.OperationFailed += OnCouponsOperationFailed;

      // --- Statement Cache
      this.statements = new StatementCache(this.logger);
      // The statement cache receives only the logger, not the two backups passed to every other
      // store.
      this.statements.OperationFailed += OnStatementOperationFailed;
    }

    // --- Public Properties

    public Session Session
    {
      // Returns the Item as it stands without starting a load. Initialize is what loads the
      // session, settings, update, local settings and statistics stores read by these first five
      // properties.
      get { return this.session.Item; }
    }

    public Settings Settings
    {
      get { return this.settings.Item; }
    }

    public Update Update
    {
      get { return this.update.Item; }
    }

    public LocalSettings LocalSettings
    {
      get { return this.localSettings.Item; }
    }

    public Statistics Statistics
    {
      get { return this.statistics.Item; }
    }

    public NotificationCollection Notifications
    {
      get
      {
        // Starts a load with an empty callback and returns at once without waiting for it, so the
        // value is whatever Item holds when LoadAsync returns. Callers that need the loaded data
        // should call LoadNotifications with a real callback. Every collection property below
        // follows the same pattern except SupportTree.
        LoadNotifications(delegate { });

        return this.notifications.Item;
      }
    }

    public HelpTopicCollection HelpTopics
    {
      get
      {
        LoadHelpTopics(delegate { });

        return this.helpTopics.Item;
      }
    }

    public MessageCollection Messages
    {
      get
      {
        LoadMessages(delegate { });

        return this.messages.Item;
      }
    }

    public ArticleCollection Articles
    {
      get
      {
        LoadArticles(delegate { });

        return this.articles.Item;
      }
    }

    public ShardRangeCollection ShardRanges
    {
      get
      {
        LoadShardRanges(delegate { });

        return this.billShardRanges.Item;
      }
    }
    
    public BalanceShardRangeCollection BalanceShardRanges
    {
      get
      {
        LoadBalanceShardRanges(delegate { });

        return this.balanceShardRanges.Item;
      }
    }

    public BillerCollection Billers
    {
      get
      {
        LoadBillers(delegate { });

        return this.billers.Item;
      }
    }

    public ServiceCollection Services
    {
      get
      {
        LoadServices(delegate { });

        return this.services.Item;
      }
    }

    public SuggestedRecordCollection SuggestedRecords
    {
      get
      {
        LoadSuggestedRecords(delegate { });

        return this.suggestedRecords.Item;
      }
    }

    public AccountCollection Accounts
    {
      get
      {
        LoadAccounts(delegate { });

        return this.accounts.Item;
      }
    }

    public DeviceCollection Devices
    {
      get
      {
        LoadDevices(delegate { });

        return this.devices.Item;
      }
    }

    public PaydayCollection Paydays
    {
      get
      {
        LoadPaydays(delegate { });

        return this.paydays.Item;
      }
    }

    public LogoCollection Logos
    {
      get
      {
        LoadLogos(delegate { });

        return this.logos.Item;
      }
    }

    public LogoCollection LargeLogos
    {
      get
      {
        LoadLargeLogos(delegate { });

        return this.logosLarge.Item;
      }
    }

    public AgentImageCollection AgentImages
    {
      get
      {
        LoadAgentImages(delegate { });

        return this.agentImages.Item;
      }
    }

    public SupportTree SupportTree
    {
      get
      {
        // Unlike its neighbours this property starts no load. In this class the support tree store
        // is loaded only by LoadSupportTree.
        return this.supportTree.Item;
      }
    }

    public SupportCaseCollection SupportCases
    {
      get
      {
        LoadSupportCases(delegate { });

        return this.supportCases.Item;
      }
    }

    public BillReceiptCollection Receipts
    {
      get
      {
        LoadReceipts(delegate { });

        return this.receipts.Item;
      }
    }

    public BillerIssueCollection BillerIssues
    {
      get
      {
        LoadBillerIssues(delegate { });

        return this.billerIssues.Item;
      }
    }

    public CouponCollection Coupons
    {
      get
      {
        LoadCoupons(delegate { });

        return this.coupons.Item;
      }
    }

    // --- Public Methods

    public void LoadCoupons(Action callback)
    {
      // Each Load method forwards to its store's LoadAsync. The callback takes no arguments, so
      // the caller reads the result from the matching property afterwards.
      this.coupons.LoadAsync(callback);
    }

    public void LoadReceipts(Action callback)
    {
      this.receipts.LoadAsync(callback);
    }

    public void LoadMessages(Action callback)
    {
      this.messages.LoadAsync(callback);
    }

    public void LoadArticles(Action callback)
    {
      this.articles.LoadAsync(callback);
    }

    public void LoadShardRanges(Action callback)
    {
      this.billShardRanges.LoadAsync(callback);
    }

    public void LoadBalanceShardRanges(Action callback)
    {
      this.balanceShardRanges.LoadAsync(callback);
    }

    public void LoadNotifications(Action callback)
    {
      this.notifications.LoadAsync(callback);
    }

    public void LoadHelpTopics(Action callback)
    {
      this.helpTopics.LoadAsync(callback);
    }

    public void LoadLogos(Action callback)
    {
      this.logos.LoadAsync(callback);
    }

    public void LoadLargeLogos(Action callback)
    {
      this.logosLarge.LoadAsync(callback);
    }

    public void LoadAgentImages(Action callback)
    {
      this.agentImages.LoadAsync(callback);
    }

    public void LoadBillers(Action callback)
    {
      this.billers.LoadAsync(callback);
    }

    public void LoadServices(Action callback)
    {
      this.services.LoadAsync(callback);
    }

    public void LoadAccounts(Action callback)
    {
      this.accounts.LoadAsync(callback);
    }

    public void LoadDevices(Action callback)
    {
      this.devices.LoadAsync(callback);
    }

    public void LoadPaydays(Action callback)
    {
      this.paydays.LoadAsync(callback);
    }

    public void LoadRecordCategories(Action<RecordCategoryCollection> callback)
    {
      // Wraps the callback so it receives the store's Item once the load callback fires. This is
      // the only Load method here that hands the data over, and there is no RecordCategories
      // property.
      this.recordCategories.LoadAsync(delegate { callback(this.recordCategories.Item); });
    }

    public void LoadSuggestedRecords(Action callback)
    {
      this.suggestedRecords.LoadAsync(callback);
    }

    public void LoadSupportTree(Action callback)
    {
      this.supportTree.LoadAsync(callback);
    }

    public void LoadSupportCases(Action callback)
    {
      this.supportCases.LoadAsync(callback);
    }

    public void LoadBillerIssues(Action callback)
    {
      this.billerIssues.LoadAsync(callback);
    }

    public void LoadStatement(string documentId, Action<string> callback)
    {
      // The file name is the document id with ".pdf" appended, so "A17" becomes "A17.pdf".
      // SaveStatement builds the same name, so a statement saved under an id is found again by
      // that id. A null id formats as the empty string and gives ".pdf".
      string name = string.Format("{0}.pdf", documentId);

      this.statements.LoadAsync(name, callback);
    }

    public void SaveStatement(string documentId, byte[] data, Action callback)
    {
      string name = string.Format("{0}.pdf", documentId);

      this.statements.SaveAsync(name, data, callback);
    }

    /// <summary>
    /// Deletes the stores one at a time. Each Delete receives cb as its completion callback, and cb
    /// starts the next Delete only when the previous one calls it. With the 26 entries listed, cb
    /// runs 27 times; the 27th finds the list empty and invokes callback if one was given. A Delete
    /// that never calls its callback stops the chain there, so the remaining stores and the
    /// callback are not reached.
    /// </summary>
    public void Clear(Action callback = null)
    {
      // Built fresh on each call, so two overlapping Clear calls each work through their own list.
      var delete = new List<Action<Action>>();

      delete.AddRange(new Action<Action>[]
                      { this.notifications.Delete, this.billers.Delete, this.services.Delete,
                        this.accounts.Delete, this.devices.Delete, this.paydays.Delete,
                        this.logos.Delete, this.crash.Delete, this.crashExtension.Delete,
                        this.recordCategories.Delete, this.suggestedRecords.Delete, this.messages.Delete,
                        this.articles.Delete, this.billShardRanges.Delete, this.balanceShardRanges.Delete,
                        this.helpTopics.Delete, this.update.Delete, this.supportCases.Delete,
                        this.receipts.Delete, this.billerIssues.Delete, this.supportTree.Delete,
                        this.localSettings.Delete, this.settings.Delete, this.session.Delete,
                        this.coupons.Delete, this.statistics.Delete
                      });

      // cb is assigned null first because the lambda refers to itself, and C# requires the
      // variable to be definitely assigned before the lambda can use it.
      Action cb = null;
      cb = delegate
      {
        if (delete.Count > 0)
        {
          var next = delete[0];
          // Removing the entry before calling it means a Delete that completes synchronously,
          // calling cb inside next, moves on to the following entry instead of running the same
          // one again.
          delete.RemoveAt(0);
          next(cb);
        }
        else
        {
          if(callback != null)
            callback();
        }
      };

      // This first call starts the chain. Clear returns as soon as the first Delete returns, which
      // may be before the chain has finished.
      cb();
    }

    public void UpdateShard(ShardRange range, Shard shard)
    {
      // Forwards to the bill shard range store only; balanceShardRanges is not changed.
      this.billShardRanges.UpdateShard(range, shard);
    }

    /// <summary>
    /// Applies each non-null section of the response to its store and skips null ones, so a
    /// response that omits a section leaves that store as it was. For each collection the full list
    /// is merged first and the added, removed and updated deltas follow. The delta order differs by
    /// collection: articles, help topics, receipts and coupons apply updated before removed, while
    /// the others apply removed before updated.
    /// </summary>
    public void UpdateFromResponse(ServiceResponse response)
    {
      if (response.Settings != null)
      {
        this.settings.Merge(response.Settings);
      }

      if (response.Update != null)
      {
        this.update.Update(response.Update);
      }

      if (response.Notifications != null)
      {
        this.notifications.Merge(response.Notifications);
      }

      if (response.NotificationsAdded != null)
      {
        this.notifications.Add(response.NotificationsAdded);
      }

      if (response.NotificationsRemoved != null)
      {
        this.notifications.Remove(response.NotificationsRemoved);
      }
      
      if (response.NotificationsUpdated != null)
      {
        this.notifications.Update(response.NotificationsUpdated);
      }

      if (response.Messages != null)
      {
        this.messages.Merge(response.Messages);
      }

      if (response.MessagesAdded != null)
      {
        this.messages.Add(response.MessagesAdded);
      }

      if (response.MessagesRemoved != null)
      {
        this.messages.Remove(response.MessagesRemoved);
      }
      
      if (response.MessagesUpdated != null)
      {
        this.messages.Update(response.MessagesUpdated);
      }
      
      if (response.Articles != null)
      {
        this.articles.Merge(response.Articles);
      }

      if (response.ArticlesAdded != null)
      {
        this.articles.Add(response.ArticlesAdded);
      }

      if (response.ArticlesUpdated != null)
      {
        this.articles.Update(response.ArticlesUpdated);
      }

      if (response.ArticlesRemoved != null)
      {
        this.articles.Remove(response.ArticlesRemoved);
      }

      if (response.Billers != null)
      {
        this.billers.Merge(response.Billers);
      }

      if (response.BillersAdded != null)
      {
        this.billers.Add(response.BillersAdded);
      }

      if (response.BillersRemoved != null)
      {
        this.billers.Remove(response.BillersRemoved);
      }
      
      if (response.BillersUpdated != null)
      {
        this.billers.Update(response.BillersUpdated);
      }

      if (response.Services != null)
      {
        this.services.Merge(response.Services);
      }

      if (response.ServicesAdded != null)
      {
        this.services.Add(response.ServicesAdded);
      }

      if (response.ServicesRemoved != null)
      {
        this.services.Remove(response.ServicesRemoved);
      }
      
      if (response.ServicesUpdated != null)
      {
        this.services.Update(response.ServicesUpdated);
      }

      if (response.Accounts != null)
      {
        this.accounts.Merge(response.Accounts);
      }

      if (response.AccountsAdded != null)
      {
        this.accounts.Add(response.AccountsAdded);
      }

      if (response.AccountsRemoved != null)
      {
        this.accounts.Remove(response.AccountsRemoved);
      }
      
      if (response.AccountsUpdated != null)
      {
        this.accounts.Update(response.AccountsUpdated);
      }

      if (response.Devices != null)
      {
        this.devices.Merge(response.Devices);
      }
      
      if (response.DevicesAdded != null)
      {
        this.devices.Add(response.DevicesAdded);
      }
      
      if (response.DevicesRemoved != null)
      {
        this.devices.Remove(response.DevicesRemoved);
      }
      
      if (response.DevicesUpdated != null)
      {
        this.devices.Update(response.DevicesUpdated);
      }

      if (response.Paydays != null)
      {
        this.paydays.Merge(response.Paydays);
      }
      
      if (response.PaydaysAdded != null)
      {
        this.paydays.Add(response.PaydaysAdded);
      }

      if (response.PaydaysRemoved != null)
      {
        this.paydays.Remove(response.PaydaysRemoved);
      }

      if (response.PaydaysUpdated != null)
      {
        this.paydays.Update(response.PaydaysUpdated);
      }

      // Logos, large logos and agent images read only their Updated sections here; no full list or
      // add/remove section is applied to them.
      if (response.LogosUpdated != null)
      {
        this.logos.Update(response.LogosUpdated);
      }

      if (response.LargeLogosUpdated != null)
      {
        this.logosLarge.Update(response.LargeLogosUpdated);
      }

      if (response.AgentImagesUpdated != null)
      {
        this.agentImages.Update(response.AgentImagesUpdated);
      }

      if (response.Session != null)
      {
        this.session.Merge(response.Session);
      }

      // Record categories and both shard range sets take their full list through Update rather
      // than Merge.
      if (response.RecordCategories != null)
      {
        this.recordCategories.Update(response.RecordCategories);
      }

      if (response.SuggestedRecords != null)
      {
        this.suggestedRecords.Merge(response.SuggestedRecords);
      }

      if (response.ShardRanges != null)
      {
        this.billShardRanges.Update(response.ShardRanges);
      }

      if (response.BalanceShardRanges != null)
      {
        this.balanceShardRanges.Update(response.BalanceShardRanges);
      }

      if (response.HelpTopics != null)
      {
        this.helpTopics.Merge(response.HelpTopics);
      }
      
      if (response.HelpTopicsAdded != null)
      {
        this.helpTopics.Add(response.HelpTopicsAdded);
      }
      
      if (response.HelpTopicsUpdated != null)
      {
        this.helpTopics.Update(response.HelpTopicsUpdated);
      }
      
      if (response.HelpTopicsRemoved != null)
      {
        this.helpTopics.Remove(response.HelpTopicsRemoved);
      }

      if (response.SupportTree != null)
      {
        this.supportTree.Merge(response.SupportTree);
      }

      if (response.SupportCases != null)
      {
        this.supportCases.Merge(response.SupportCases);
      }

      if (response.SupportCasesAdded != null)
      {
        this.supportCases.Add(response.SupportCasesAdded);
      }

      if (response.SupportCasesRemoved != null)
      {
        this.supportCases.Remove(response.SupportCasesRemoved);
      }

      if (response.SupportCasesUpdated != null)
      {
        this.supportCases.Update(response.SupportCasesUpdated);
      }

      if (response.Receipts != null)
      {
        this.receipts.Merge(response.Receipts);
      }

      if (response.ReceiptsAdded != null)
      {
        this.receipts.Add(response.ReceiptsAdded);
      }

      if (response.ReceiptsUpdated != null)
      {
        this.receipts.Update(response.ReceiptsUpdated);
      }

      if (response.ReceiptsRemoved != null)
      {
        this.receipts.Remove(response.ReceiptsRemoved);
      }

      if (response.BillerIssues != null)
      {
        this.billerIssues.Merge(response.BillerIssues);
      }

      if (response.BillerIssuesUpdated != null)
      {
        this.billerIssues.Update(response.BillerIssuesUpdated);
      }

      if (response.Coupons != null)
      {
        this.coupons.Merge(response.Coupons);
      }

      if (response.CouponsAdded != null)
      {
        this.coupons.Add(response.CouponsAdded);
      }

      if (response.CouponsUpdated != null)
      {
        this.coupons.Update(response.CouponsUpdated);
      }

      if (response.CouponsRemoved != null)
      {
        this.coupons.Remove(response.CouponsRemoved);
      }
    }

    public void UpdateLocalSettings(LocalSettings update)
    {
      // Every refresh-time reset in the error handlers goes through this method, each passing a
      // cloned LocalSettings.
      this.localSettings.Merge(update);
    }

    public void UpdateStatistics(Statistics update)
    {
      this.statistics.Merge(update);
    }

    public Crash[] GetCrashes()
    {
      // Collects up to two crashes, the main one first and the extension one second, skipping
      // whichever store holds null. With neither present the result is an empty array rather than
      // null.
      var list = new List<Crash>();

      var crash = this.crash.Item;
      if (crash != null)
        list.Add(crash);

      var crashex = this.crashExtension.Item;
      if (crashex != null)
        list.Add(crashex);

      return list.ToArray();
    }

    public void SaveCrash(Crash crash)
    {
      // Writes only the main crash store. This class never writes the extension crash store; it
      // only loads, reads and deletes it.
      this.crash.Update(crash);
    }

    public void ClearCrashes()
    {
      this.crash.Delete(null);
      this.crashExtension.Delete(null);
    }

    public void ClearRecords()
    {
      // Calls each store's own Clear, which takes no callback, unlike the Delete chain in
      // Clear(Action).
      this.recordCategories.Clear();
      this.suggestedRecords.Clear();
    }

    public void Initialize(Action callback)
    {
      // Captured by the check closure so callback fires at most once, even if more than one
      // completion finds every store loaded.
      bool initialized = false;

      // All eight loads below share this check. Whichever completion first sees all eight stores
      // loaded invokes callback. For example, if statistics completes last, the first seven checks
      // return false and the eighth runs callback.
      var check = new Action(delegate
                  {
                    if (!initialized && CheckInitialized(callback))
                      initialized = true;
                  });

      // Of the collection stores, only devices is loaded here. The others load on first access
      // through their properties or Load methods.
      this.session.LoadAsync(check);
      this.settings.LoadAsync(check);
      this.localSettings.LoadAsync(check);
      this.devices.LoadAsync(check);
      this.crash.LoadAsync(check);
      this.crashExtension.LoadAsync(check);
      this.update.LoadAsync(check);
      this.statistics.LoadAsync(check);
    }

    // --- Private Methods

    private bool CheckInitialized(Action callback)
    {
      // Tests the same eight stores that Initialize loads. Adding a store to Initialize without
      // adding it here would let callback run before that store is loaded.
      if (this.session.IsLoaded &&
          this.settings.IsLoaded &&
          this.localSettings.IsLoaded &&
          this.devices.IsLoaded &&
          this.crash.IsLoaded &&
          this.crashExtension.IsLoaded &&
          this.update.IsLoaded &&
          this.statistics.IsLoaded
        )
      {
        // callback runs before true is returned, so Initialize sets its flag only after callback
        // has returned.
        callback();

        return true;
      }

      return false;
    }

    private void OnOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      string reason = e.Reason;

      // Null reasons and reasons matching CacheKnownReasonsPattern are dropped. Any other reason,
      // for example "access denied", is passed to the client with AddError. The operation type is
      // not checked, so load, save and delete failures are all treated alike.
      if (reason != null && CacheKnownReasonsPattern.IsMatch(reason) == false)
      {
        this.client.AddError(reason);
      }
    }

    public bool IsNewInstall()
    {
      // Only Exists and Create are used on the marker file; its content is never read.
      var token = DorladexFileManager.Create(TokenFileName, this.logger);

      // This method has a side effect: the first call on a device creates the marker, so a second
      // call returns false. On a fresh install with neither file the result is true. If local.dat
      // already exists but the marker does not, the marker is still created and the result is
      // false.
      if (token.Exists() == false)
      {
        token.Create();

        if (DorladexFileManager.Create(LocalSettingsFileName, this.logger).Exists())
          return false;
        
        return true;
      }

      return false;      
    }

    #region File Error Handlers

    /// <summary>
    /// Reports the error, then, on a failed load only, resets NotificationsLastRefreshed to
    /// DateTime.MinValue, the earliest DateTime value. The change is made on a clone of
    /// LocalSettings and stored through UpdateLocalSettings. Save and delete failures are only
    /// reported.
    /// </summary>
    void OnNotificationsOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        // Reads the property each time rather than keeping a copy, so the clone carries any
        // changes that earlier handlers already merged.
        var update = this.LocalSettings.Clone();
        update.NotificationsLastRefreshed = DateTime.MinValue;
        UpdateLocalSettings(update);
      }
    }

    void OnHelpTopicsOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        update.HelpTopicsLastRefreshed = DateTime.MinValue;
        // Besides the collection-wide time, the per-item refresh record is cleared, so no single
        // help topic keeps a refresh time from before the failed load.
        update.HelpTopicLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnBillersOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Same pattern as help topics: both the collection time and the per-biller times are
        // reset.
        update.BillersLastRefreshed = DateTime.MinValue;
        update.BillerLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnServicesOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Resets the collection time and clears the per-service times.
        update.ServicesLastRefreshed = DateTime.MinValue;
        update.ServiceLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnAccountsOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Resets the collection time and clears the per-account times.
        update.AccountsLastRefreshed = DateTime.MinValue;
        update.AccountLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnDevicesOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Devices have only a collection-wide refresh time here, so nothing else is cleared.
        update.DevicesLastRefreshed = DateTime.MinValue;
        UpdateLocalSettings(update);
      }
    }

    void OnPaydaysOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Resets the collection time and clears the per-payday times.
        update.PaydaysLastRefreshed = DateTime.MinValue;
        update.PaydayLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnInvitesOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        update.InvitesLastRefreshed = DateTime.MinValue;
        UpdateLocalSettings(update);
      }
    }

    void OnArticlesOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Resets the collection time and clears the per-article times.
        update.ArticlesLastRefreshed = DateTime.MinValue;
        update.ArticleLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnBillShardRangesOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // No collection-wide time is reset for bill shard ranges; only the per-range refresh
        // entries are cleared.
        update.BillShardRangeLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnBalanceShardRangesOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // As with bill shard ranges, only the per-range entries are cleared.
        update.BalanceShardRangeLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnMessagesOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Messages have only a collection-wide time here, so nothing else is cleared.
        update.MessagesLastRefreshed = DateTime.MinValue;
        UpdateLocalSettings(update);
      }
    }

    void OnRecordCategoriesOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Only the per-category refresh entries are cleared; no collection-wide time is reset.
        update.RecordCategoryLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnSuggestedRecordsOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Only the collection-wide time is reset for suggested records.
        update.SuggestedRecordsLastRefreshed = DateTime.MinValue;
        UpdateLocalSettings(update);
      }
    }

    void OnSupportCasesOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Resets the collection time and clears the per-case times.
        update.SupportCasesLastRefreshed = DateTime.MinValue;
        update.SupportCaseLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnReceiptsOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Resets the collection time and clears the per-receipt times.
        update.ReceiptsLastRefreshed = DateTime.MinValue;
        update.ReceiptLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnBillerIssuesOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Resets the collection time and clears the per-issue times.
        update.BillerIssuesLastRefreshed = DateTime.MinValue;
        update.BillerIssueLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnStatisticsOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      // Statistics failures are only reported; no refresh time is reset.
      OnOperationFailed(sender, e);
    }

    void OnCouponsOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      OnOperationFailed(sender, e);

      if (e.Operation == CacheFileOperation.Load)
      {
        var update = this.LocalSettings.Clone();
        // Resets the collection time and clears the per-coupon times.
        update.CouponsLastRefreshed = DateTime.MinValue;
        update.CouponLastRefreshed.Clear();
        UpdateLocalSettings(update);
      }
    }

    void OnStatementOperationFailed(object sender, CacheFileOperationFailedEventArgs e)
    {
      // Statement failures are only reported; no refresh time is reset.
      OnOperationFailed(sender, e);
    }
    #endregion

  }
}
