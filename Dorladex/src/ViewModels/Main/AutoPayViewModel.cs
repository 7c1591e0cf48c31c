/*
 * Builds the autopay screen's two lists of enrolled bills from the client's loaded billers and
 * describes each row for display. AutoPayViewModel starts a biller load when initialized and sorts
 * each biller or sub-service into a Prism autopay list or an other list by its autopay type. It
 * then raises a blanket property change so bindings reread everything; until that load completes
 * the lists are null and IsReady is false. Each AutoPaySubServiceViewModel wraps one biller and an
 * optional sub-service, derives its title, bill name and detail text from them, and lazily loads a
 * logo. Rows subscribe to events on the biller and logo, so the parent disposes every row when it
 * is disposed.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Main
{
    //--------------------------------------------------------------------------------------

    public class AutoPayViewModel : ViewModel
    {
        /// <summary>
        /// The commands are created once in the constructor and exposed through read-only
        /// properties, so bindings see the same instances for the life of the view model.
        /// </summary>
        private readonly ICommand selectCommand;
        private readonly ICommand addCommand;
        private readonly ICommand helpCommand;

        /// <summary>
        /// Both lists stay null until billers load, so IsReady must be checked before reading them.
        /// </summary>
        private ObservableCollection<AutoPaySubServiceViewModel> autoPaySubServices;
        private ObservableCollection<AutoPaySubServiceViewModel> otherSubServices;
        /// <summary>
        /// isReady turns true only after a load callback has rebuilt both lists and goes back to
        /// false on disposal; the two empty flags read false while it is false.
        /// </summary>
        private bool isReady;

        //----------------------------------------------------------------------------------

        public AutoPayViewModel()
        {
            // The select command receives the tapped row as its parameter and hands it to Select.
            selectCommand = new Command<AutoPaySubServiceViewModel>(Select);
            addCommand = new Command(Add);
            helpCommand = new Command(Help);
        }

        //----------------------------------------------------------------------------------

        public ICommand AddCommand => addCommand;

        //----------------------------------------------------------------------------------

        public ICommand SelectCommand => selectCommand;

        //----------------------------------------------------------------------------------

        public ICommand HelpCommand => helpCommand;

        //----------------------------------------------------------------------------------

        public bool AddServiceViewed => Client.Settings.AddServiceViewed;

        //----------------------------------------------------------------------------------

        public ObservableCollection<AutoPaySubServiceViewModel> AutoPayItems => autoPaySubServices;

        //----------------------------------------------------------------------------------

        public ObservableCollection<AutoPaySubServiceViewModel> OtherItems => otherSubServices;

        //----------------------------------------------------------------------------------

        public bool IsReady => isReady;

        //----------------------------------------------------------------------------------

        public bool IsAutoPayEmpty => IsReady && autoPaySubServices.Count == 0;

        //----------------------------------------------------------------------------------

        public bool IsOtherEmpty => IsReady && otherSubServices.Count == 0;

        //----------------------------------------------------------------------------------

        public string[] AutoPaySections => new[] { Resources.Strings.PrismAutoPay };

        //----------------------------------------------------------------------------------

        public string[] OtherSections => new[] { Resources.Strings.AutoPayBillerGroupTitle, Resources.Strings.AutoPayMarkAsPaidGroupTitle };

        //----------------------------------------------------------------------------------

        public Func<AutoPaySubServiceViewModel, string> AutoPaySectionCallback => OnAutoPaySectionCallback;

        //----------------------------------------------------------------------------------

        public Func<AutoPaySubServiceViewModel, string> OtherSectionCallback => OnOtherSectionCallback;

        //----------------------------------------------------------------------------------

        protected override void OnInitialized()
        {
            // The analytics event is recorded on each initialization before the load starts, so it
            // is sent whatever the load later returns.
            Analytics.OnViewAutoPay();

            // IsBusy stays true until the load callback runs, covering the whole time the lists
            // are still null.
            IsBusy = true;

            // Billers load asynchronously; the callback may run after disposal, so IsBusy is
            // cleared first and the lists are built only if the view model is still live.
            Client.LoadBillers((error) =>
            {
                IsBusy = false;

                if (IsDisposed)
                {
                    // Returning here leaves the lists null and IsReady false, which is the same
                    // state that OnDisposed leaves behind.
                    return;
                }

                // The lists are rebuilt from scratch on each load, not merged with earlier items.
                autoPaySubServices = new ObservableCollection<AutoPaySubServiceViewModel>();
                otherSubServices = new ObservableCollection<AutoPaySubServiceViewModel>();

                // Rows keep the order of Client.Billers and, within a biller, the order of its
                // sub-services.
                foreach (var biller in Client.Billers)
                {
                    // A mark-as-paid biller enrolled in mark-as-paid autopay becomes one row
                    // without a sub-service; other billers add one row per enrolled sub-service.
                    if (biller.Type == Models.BillerType.MarkAsPaid && biller.AutoPayType == Models.AutoPayType.MarkAsPaid)
                    {
                        // Passing null as the sub-service makes the row take its title and autopay
                        // settings from the biller itself.
                        otherSubServices.Add(new AutoPaySubServiceViewModel(biller, null));
                    }
                    else
                    {
                        // For example, a biller whose three sub-services are enrolled as Prism, as
                        // Biller and not at all adds one row to each list and skips the third.
                        foreach (var subService in biller.SubServices)
                        {
                            // Prism-enrolled sub-services go to the autopay list; biller, skip and
                            // mark-as-paid enrolments go to the other list; any other type is left
                            // out.
                            if (subService.AutoPayType == Models.AutoPayType.Prism)
                            {
                                autoPaySubServices.Add(new AutoPaySubServiceViewModel(biller, subService));
                            }
                            else if (subService.AutoPayType == Models.AutoPayType.Biller || subService.AutoPayType == Models.AutoPayType.BillerSkip || subService.AutoPayType == Models.AutoPayType.MarkAsPaid)
                            {
                                otherSubServices.Add(new AutoPaySubServiceViewModel(biller, subService));
                            }
                        }
                    }
                }

                // The flag is set only after both lists are filled, so the empty flags report true
                // only for complete lists.
                isReady = true;

                // An empty property name tells bindings that every property may have changed,
                // including the lists and flags.
                OnPropertyChanged("");
            });
        }

        //----------------------------------------------------------------------------------

        protected override void OnDisposed()
        {
            // Dropping the lists and the ready flag makes the empty flags read false again.
            if (autoPaySubServices != null)
            {
                // Disposing each row unhooks it from its biller and its logo; without this, the
                // longer-lived billers would keep the rows alive and keep notifying them.
                foreach (var item in autoPaySubServices)
                {
                    item.Dispose();
                }
            }

            if (otherSubServices != null)
            {
                foreach (var item in otherSubServices)
                {
                    item.Dispose();
                }
            }

            autoPaySubServices = null;
            otherSubServices = null;
            isReady = false;

            // The base class is called last, after this class has released its own state.
            base.OnDisposed();
        }

        //----------------------------------------------------------------------------------

        private void Add()
        {
            // Navigation to the add screen needs no row, so this command takes no parameter.
            Navigator.ViewAutoPayAddSubService();
        }

        //----------------------------------------------------------------------------------

        private void Select(AutoPaySubServiceViewModel model)
        {
            // For a whole-biller mark-as-paid row, SubService is null and is passed on to the
            // settings screen as null.
            Navigator.ViewAutoPaySettings(model.Biller, model.SubService);
        }

        //----------------------------------------------------------------------------------

        private void Help()
        {
            // Opens the help popup for a fixed topic, identified by the id string passed here.
            Navigator.ViewHelpTopicPopup("06b86150d6514f4b8b5ddbfc1f6a43db");
        }

        //----------------------------------------------------------------------------------

        private string OnAutoPaySectionCallback(AutoPaySubServiceViewModel model)
        {
            // Every Prism row falls in the single section listed in AutoPaySections, so the row
            // itself is not read.
            return Resources.Strings.PrismAutoPay;
        }

        //----------------------------------------------------------------------------------

        private string OnOtherSectionCallback(AutoPaySubServiceViewModel model)
        {
            // Splits the other list into the mark-as-paid group and the biller group, matching the
            // two titles in OtherSections.
            if (model.IsMarkAsPaid)
            {
                return Resources.Strings.AutoPayMarkAsPaidGroupTitle;
            }

            // A row whose IsMarkAsPaid is false, such as a sub-service enrolled with Biller or
            // BillerSkip, falls in the biller group.
            return Resources.Strings.AutoPayBillerGroupTitle;
        }

        //----------------------------------------------------------------------------------

        private void OnBillerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Raises a blanket change so that bindings reread every property of this view model.
            OnPropertyChanged("");
        }

        //----------------------------------------------------------------------------------
    }

    //--------------------------------------------------------------------------------------

    public class AutoPaySubServiceViewModel : ViewModel
    {
        /// <summary>
        /// subService is null for rows that stand for a whole mark-as-paid biller, so members that
        /// read it must check for null first.
        /// </summary>
        private readonly Models.SubService subService;
        /// <summary>
        /// The constructor subscribes to biller straight away, so a null biller throws there rather
        /// than later.
        /// </summary>
        private readonly Models.Biller biller;
        /// <summary>
        /// logo is null until the first read of Logo starts a load and the load callback stores the
        /// result.
        /// </summary>
        private Models.Logo logo;
        /// <summary>
        /// logoLoading stops a second read of Logo from starting another load while one is still
        /// pending.
        /// </summary>
        private bool logoLoading;

        //----------------------------------------------------------------------------------

        public AutoPaySubServiceViewModel(Models.Biller biller, Models.SubService subService)
        {
            this.subService = subService;
            this.biller = biller;

            // The row subscribes to the biller so any biller change refreshes every binding;
            // OnDisposed removes the handler.
            this.biller.PropertyChanged += OnBillerPropertyChanged;
        }

        //----------------------------------------------------------------------------------

        public Models.Biller Biller => biller;

        //----------------------------------------------------------------------------------

        public Models.SubService SubService => subService;

        //----------------------------------------------------------------------------------

        public Models.BillCategory BillerCategory => (subService != null) ? subService.BillCategory : default(Models.BillCategory);

        //----------------------------------------------------------------------------------

        public string Title
        {
            // A sub-service row shows the sub-service's display name; a whole-biller row shows the
            // biller's display name.
            get
            {
                return (subService != null) ? subService.DisplayName : biller.DisplayName;
            }
        }

        //----------------------------------------------------------------------------------

        public string BillName
        {
            get
            {
                // Whole-biller rows have no bill name, so their Details text starts directly with
                // the amount and date lines.
                if (subService == null)
                {
                    return string.Empty;
                }

                var billName = string.Empty;

                // Setting bill name for online bills. 
                if (subService.Type == Models.SubServiceType.MerchantBill || subService.Type == Models.SubServiceType.OnlineBill)
                {
                    // A nickname that is null, empty or whitespace falls back to the bill name;
                    // for example, nickname "  " and bill name "Electric" give "Electric".
                    if (string.IsNullOrWhiteSpace(subService.BillNickname))
                    {
                        billName = subService.BillName;
                    }
                    else
                    {
                        billName = subService.BillNickname;
                    }
                }
                else
                {
                    // Sub-service types other than merchant and online bills show the balance name
                    // instead.
                    billName = subService.BalanceName;
                }

                return billName;
            }
        }

        //----------------------------------------------------------------------------------

        public string Details
        {
            get
            {
                // The bill name forms the first line; for whole-biller rows it is empty, so the
                // first added line has no break before it.
                var text = BillName;

                // Unknown marks a setting that is not set, and the checks below use it to leave
                // that line out.
                Models.AutoPayAmountType amountType = Models.AutoPayAmountType.Unknown;
                Models.AutoPayDateType dateType = Models.AutoPayDateType.Unknown;
                decimal? customAmount = null;

                // Autopay settings come from the sub-service when there is one, otherwise from the
                // biller; with neither, both types stay undefined and no amount or date line is
                // added.
                if (subService != null)
                {
                    amountType = subService.AutoPayAmountType;
                    dateType = subService.AutoPayDateType;
                    customAmount = subService.AutoPayCustomAmount;
                }
                else if (biller != null)
                {
                    amountType = biller.AutoPayAmountType;
                    dateType = biller.AutoPayDateType;
                    customAmount = biller.AutoPayCustomAmount;
                }

                // Prism and mark-as-paid rows list amount and date lines; other rows add one
                // enrolled line naming the title.
                if (IsPrismAutoPay || IsMarkAsPaid)
                {
                    if (amountType != Models.AutoPayAmountType.Unknown)
                    {
                        // A line break goes in only between non-empty parts, so the text never
                        // starts with a blank line.
                        if (!string.IsNullOrEmpty(text))
                        {
                            text += "\r\n";
                        }

                        // For example, bill name "Phone" with amount type AmountDue and date type
                        // DueDate gives three lines: the name, the amount-due text and the
                        // due-date text, joined by CRLF.
                        text += GetTextForAmountType(amountType, customAmount);
                    }

                    if (dateType != Models.AutoPayDateType.Unknown)
                    {
                        if (!string.IsNullOrEmpty(text))
                        {
                            text += "\r\n";
                        }

                        text += GetTextForDateType(dateType);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        text += "\r\n";
                    }

                    // Title is placed into the enrolled format string; these rows show no amount
                    // or date lines, even when those settings are set.
                    text += string.Format(Resources.Strings.AutoPayBillerEnrolledFormat, Title);
                }

                return text;
            }
        }

        //----------------------------------------------------------------------------------

        public bool IsPrismAutoPay => (subService != null) && subService.AutoPayType == Models.AutoPayType.Prism;

        //----------------------------------------------------------------------------------

        public bool IsMarkAsPaid => (subService != null) ? (subService.AutoPayType == Models.AutoPayType.MarkAsPaid) : ((biller != null) && biller.AutoPayType == Models.AutoPayType.MarkAsPaid);

        //----------------------------------------------------------------------------------

        public Models.Logo Logo
        {
            get
            {
                // Unlike bill rows, this loads the logo from the biller itself, so no logo id is
                // checked first.
                if (logo == null && !logoLoading && !IsDisposed)
                {
                    // The flag is set before the call, so a repeated or re-entrant read during the
                    // load does not request the logo again.
                    logoLoading = true;

                    // The callback stores the result through the private setter, so subscribing to
                    // the logo and raising the change happen in one place; its parameter hides the
                    // field.
                    Client.LoadLogo(biller, (logo) =>
                    {
                        // The flag is cleared even when the loaded logo is null, so a later read
                        // of Logo tries the load again.
                        logoLoading = false;
                        Logo = logo;
                    });
                }

                // The first read returns null unless the callback has already run; bindings pick
                // up the logo through the change that the setter raises.
                return logo;
            }
            private set
            {
                // Assigning the instance that is already held does nothing, so no duplicate
                // handler is added and no change is raised.
                if (!ReferenceEquals(logo, value))
                {
                    if (logo != null)
                    {
                        // The old logo is unhooked before it is replaced, so it stops notifying
                        // this row.
                        logo.PropertyChanged -= OnLogoPropertyChanged;
                    }

                    logo = value;

                    if (logo != null)
                    {
                        logo.PropertyChanged += OnLogoPropertyChanged;
                    }

                    OnPropertyChanged(nameof(Logo));
                }
            }
        }

        //----------------------------------------------------------------------------------

        protected override void OnDisposed()
        {
            // Unhooks from the biller, which outlives this row, so the row is no longer kept alive
            // or notified.
            biller.PropertyChanged -= OnBillerPropertyChanged;

            // Clearing Logo through the setter removes the logo handler and raises one last
            // change.
            Logo = null;

            base.OnDisposed();
        }

        //----------------------------------------------------------------------------------

        private string GetTextForAmountType(Models.AutoPayAmountType amountType, decimal? customAmount)
        {
            // Maps each amount type to its display text; for example, Custom with an amount of
            // 25.50 fills the other format with that amount written as US dollars.
            switch (amountType)
            {
                case Models.AutoPayAmountType.AmountDue:
                {
                    return Resources.Strings.AutoPayAmountDue;
                }
                case Models.AutoPayAmountType.MinimumDue:
                {
                    return Resources.Strings.AutoPayMinimumDue;
                }
                case Models.AutoPayAmountType.Balance:
                {
                    return Resources.Strings.AutoPayBalance;
                }
                case Models.AutoPayAmountType.Custom:
                {
                    // A custom amount with no value formats as an empty amount in the text.
                    return string.Format(Resources.Strings.AutoPayOtherFormat, customAmount?.ToCurrencyUsdDollars());
                }
            }

            // An undefined or unlisted amount type gives null, which adds nothing to the
            // concatenated text.
            return null;
        }

        //----------------------------------------------------------------------------------

        private string GetTextForDateType(Models.AutoPayDateType dateType)
        {
            // Maps each date type to its display text; Unknown or any value not listed falls
            // through to the null return.
            switch (dateType)
            {
                case Models.AutoPayDateType.ThreeDaysBeforeDueDate:
                {
                    return Resources.Strings.AutoPayThreeDaysText;
                }
                case Models.AutoPayDateType.OneDayBeforeDueDate:
                {
                    return Resources.Strings.AutoPayOneDayText;
                }
                case Models.AutoPayDateType.DueDate:
                {
                    return Resources.Strings.AutoPayDueDate;
                }
            }

            return null;
        }

        //----------------------------------------------------------------------------------

        private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any biller property change is relayed as a blanket change, whatever its name,
            // because the title, details and flags all read from the biller.
            OnPropertyChanged("");
        }

        //----------------------------------------------------------------------------------

        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the logo's Data raises Logo again, so image bindings refresh when
            // its data changes; other logo properties are ignored.
            switch (e.PropertyName)
            {
                case nameof(Models.Logo.Data):
                {
                    OnPropertyChanged(nameof(Logo));
                }
                break;
            }
        }

        //----------------------------------------------------------------------------------
    }

    //--------------------------------------------------------------------------------------
}
