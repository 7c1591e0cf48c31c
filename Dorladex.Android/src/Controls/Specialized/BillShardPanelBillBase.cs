/*
 * Presents one bill's amounts, dates, notice text, error flag and confirmation number as
 * change-notifying properties of a table-view panel, storing each value on the wrapped
 * MBBillShardPanelBillBase view instead of in this object. Every view-backed property has a
 * companion Binding property that owns a single Binding, aims it at this panel with a path equal
 * to the property's name, and disposes whichever binding it replaces. The Update...Binding methods
 * either create that binding through the companion property or retarget the existing one in place.
 * The constructor hooks the view's FeesButtonTapped event so taps run FeesCommand, and OnDisposed
 * drops every binding and unhooks that event before the base disposal runs.
 */
using Dorladex.Data;
using System;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Its only constructor is protected, so instances come from subclasses, which pick the
    /// concrete view and pass it up.
    /// </summary>
    internal class BillShardPanelBillBase : DynamicTableViewPanel
    {
        /// <summary>
        /// base(view) runs before InitializeTheme, so the View cast below already sees the view
        /// passed here when the handler is attached; each instance subscribes once and OnDisposed
        /// unsubscribes.
        /// </summary>
        protected BillShardPanelBillBase(MBBillShardPanelBillBase view) : base(view)
        {
            InitializeTheme();
        }

        /// <summary>
        /// Casts base.View back to the type the constructor demanded; the cast holds as long as the
        /// base returns the object given to base(view), otherwise every view-backed property here
        /// throws InvalidCastException.
        /// </summary>
        public MBBillShardPanelBillBase View { get { return (MBBillShardPanelBillBase)base.View; } }

        #region Private fields

        /// <summary>
        /// Each Binding field below is owned by this panel: its property setter disposes the old
        /// instance on replacement, and OnDisposed assigns null through all seventeen setters. The
        /// Update methods read and mutate the fields directly, which skips the setters'
        /// dispose-and-notify logic.
        /// </summary>
        private Binding noticeTextBinding;
        private Binding isErrorNoticeBinding;
        /// <summary>
        /// Value and Text fields come in pairs, such as minimumDue and minimumDueText; each member
        /// binds a different view member, and neither updates the other.
        /// </summary>
        private Binding minimumDueBinding;
        private Binding minimumDueTextBinding;
        private Binding amountDueBinding;
        private Binding amountDueTextBinding;
        private Binding pastDueBinding;
        private Binding pastDueTextBinding;
        private Binding feesBinding;
        private Binding feesTextBinding;
        /// <summary>
        /// Unlike its neighbours, feesCommand is not stored on the view and has no Binding; it is
        /// only kept here, read when the fees button is tapped, and neither disposed nor cleared by
        /// OnDisposed.
        /// </summary>
        private ICommand feesCommand;
        private Binding dueDateBinding;
        private Binding dueDateTextBinding;
        private Binding paidDateBinding;
        private Binding paidDateTextBinding;
        private Binding confirmationNumberBinding;
        private Binding skippedDateBinding;
        private Binding skippedDateTextBinding;

        #endregion

        #region Public properties

        /// <summary>
        /// Like every view-backed property here, the getter reads straight from View, so a value
        /// changed directly on the view shows up here without any notification being raised.
        /// </summary>
        public DateTime? SkippedDate
        {
            get
            {
                return View.SkippedDate;
            }
            set
            {
                // Lifted comparison on DateTime?: null against null counts as equal and raises
                // nothing, while null against any date, or two different dates, writes through and
                // notifies.
                if (value != View.SkippedDate)
                {
                    View.SkippedDate = value;
                    // Raised only after View holds the new value, so a listener reading
                    // SkippedDate in its handler sees the updated date.
                    OnPropertyChanged("SkippedDate");
                }
            }
        }

        /// <summary>
        /// Companion binding for SkippedDate; whichever Binding is assigned here becomes owned by
        /// this panel and is disposed when replaced or when the panel is disposed.
        /// </summary>
        public Binding SkippedDateBinding
        {
            get { return skippedDateBinding; }
            set
            {
                // Guards against reassigning the current instance: without it, setting the same
                // binding twice would dispose it and then keep using the disposed object.
                if (value != skippedDateBinding)
                {
                    // The outgoing binding is disposed before the field is overwritten, so at most
                    // one binding per property is alive; assigning null tears down the old one and
                    // leaves the property unbound.
                    if (skippedDateBinding != null)
                        skippedDateBinding.Dispose();

                    skippedDateBinding = value;

                    if (skippedDateBinding != null)
                    {
                        // Target and TargetPath are set before UpdateTarget, overriding any Target
                        // or TargetPath the caller had put on the binding, so the first update is
                        // aimed at this panel's SkippedDate.
                        skippedDateBinding.Target = this;
                        // The path string must match the property name exactly; renaming
                        // SkippedDate without changing this literal leaves the binding pointed at
                        // a property that does not exist.
                        skippedDateBinding.TargetPath = "SkippedDate";
                        skippedDateBinding.UpdateTarget();
                    }

                    // Notifies listeners of the binding swap itself, separately from any
                    // SkippedDate notification the UpdateTarget call may cause.
                    OnPropertyChanged("SkippedDateBinding");
                }
            }
        }

        /// <summary>
        /// SkippedDateText is stored on the view independently of SkippedDate; nothing in this
        /// class derives one from the other, so a caller that changes the date must set or bind the
        /// text as well.
        /// </summary>
        public string SkippedDateText
        {
            get
            {
                return View.SkippedDateText;
            }
            set
            {
                // String != compares contents, so assigning a new string equal to the current one
                // raises nothing; null and the empty string differ, so switching between them does
                // notify.
                if (value != View.SkippedDateText)
                {
                    View.SkippedDateText = value;
                    OnPropertyChanged("SkippedDateText");
                }
            }
        }

        public Binding SkippedDateTextBinding
        {
            get { return skippedDateTextBinding; }
            set
            {
                if (value != skippedDateTextBinding)
                {
                    if (skippedDateTextBinding != null)
                        skippedDateTextBinding.Dispose();

                    skippedDateTextBinding = value;

                    if (skippedDateTextBinding != null)
                    {
                        skippedDateTextBinding.Target = this;
                        skippedDateTextBinding.TargetPath = "SkippedDateText";
                        skippedDateTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("SkippedDateTextBinding");
                }
            }
        }

        /// <summary>
        /// Same pass-through pattern; IsErrorNotice is a separate flag on the view that this class
        /// never sets from the text.
        /// </summary>
        public string NoticeText
        {
            get
            {
                return View.NoticeText;
            }
            set
            {
                if (value != View.NoticeText)
                {
                    View.NoticeText = value;
                    OnPropertyChanged("NoticeText");
                }
            }
        }

        /// <summary>
        /// Owns the NoticeText binding; UpdateNoticeTextBinding creates it through this setter the
        /// first time and mutates it in place afterwards.
        /// </summary>
        public Binding NoticeTextBinding
        {
            get { return noticeTextBinding; }
            set
            {
                if (value != noticeTextBinding)
                {
                    if (noticeTextBinding != null)
                        noticeTextBinding.Dispose();

                    noticeTextBinding = value;

                    if (noticeTextBinding != null)
                    {
                        noticeTextBinding.Target = this;
                        noticeTextBinding.TargetPath = "NoticeText";
                        noticeTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("NoticeTextBinding");
                }
            }
        }
        
        /// <summary>
        /// A plain bool rather than nullable, so there is no unset state; it starts at whatever
        /// View.IsErrorNotice reports, and only a real flip between true and false raises
        /// IsErrorNotice.
        /// </summary>
        public bool IsErrorNotice
        {
            get
            {
                return View.IsErrorNotice;
            }
            set
            {
                if (value != View.IsErrorNotice)
                {
                    View.IsErrorNotice = value;
                    OnPropertyChanged("IsErrorNotice");
                }
            }
        }

        /// <summary>
        /// Assigning the same Binding instance again is a no-op, so this setter cannot force a
        /// refresh; UpdateIsErrorNoticeBinding calls UpdateTarget for that.
        /// </summary>
        public Binding IsErrorNoticeBinding
        {
            get { return isErrorNoticeBinding; }
            set
            {
                if (value != isErrorNoticeBinding)
                {
                    if (isErrorNoticeBinding != null)
                        isErrorNoticeBinding.Dispose();

                    isErrorNoticeBinding = value;

                    if (isErrorNoticeBinding != null)
                    {
                        isErrorNoticeBinding.Target = this;
                        isErrorNoticeBinding.TargetPath = "IsErrorNotice";
                        isErrorNoticeBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsErrorNoticeBinding");
                }
            }
        }

        /// <summary>
        /// Numeric minimum payment kept on the view; MinimumDueText carries its display string
        /// separately, and the two are bound and updated independently.
        /// </summary>
        public decimal? MinimumDue
        {
            get
            {
                return View.MinimumDue;
            }
            set
            {
                // Decimal equality is numeric, so replacing 0m with 0.00m counts as no change and
                // raises nothing even though the scale differs; null to 0m, by contrast, writes
                // and notifies.
                if (value != View.MinimumDue)
                {
                    View.MinimumDue = value;
                    OnPropertyChanged("MinimumDue");
                }
            }
        }

        /// <summary>
        /// Same ownership rules as the other binding properties: the binding assigned here is
        /// retargeted to this panel's MinimumDue, overriding any Target it carried.
        /// </summary>
        public Binding MinimumDueBinding
        {
            get { return minimumDueBinding; }
            set
            {
                if (value != minimumDueBinding)
                {
                    if (minimumDueBinding != null)
                        minimumDueBinding.Dispose();

                    minimumDueBinding = value;

                    if (minimumDueBinding != null)
                    {
                        minimumDueBinding.Target = this;
                        minimumDueBinding.TargetPath = "MinimumDue";
                        minimumDueBinding.UpdateTarget();
                    }

                    OnPropertyChanged("MinimumDueBinding");
                }
            }
        }

        public string MinimumDueText
        {
            get
            {
                return View.MinimumDueText;
            }
            set
            {
                if (value != View.MinimumDueText)
                {
                    View.MinimumDueText = value;
                    OnPropertyChanged("MinimumDueText");
                }
            }
        }

        public Binding MinimumDueTextBinding
        {
            get { return minimumDueTextBinding; }
            set
            {
                if (value != minimumDueTextBinding)
                {
                    if (minimumDueTextBinding != null)
                        minimumDueTextBinding.Dispose();

                    minimumDueTextBinding = value;

                    if (minimumDueTextBinding != null)
                    {
                        minimumDueTextBinding.Target = this;
                        minimumDueTextBinding.TargetPath = "MinimumDueText";
                        minimumDueTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("MinimumDueTextBinding");
                }
            }
        }

        /// <summary>
        /// AmountDue, PastDue, Fees and MinimumDue are all decimal? on the view, so each can hold
        /// null as a value distinct from 0m.
        /// </summary>
        public decimal? AmountDue
        {
            get
            {
                return View.AmountDue;
            }
            set
            {
                if (value != View.AmountDue)
                {
                    View.AmountDue = value;
                    OnPropertyChanged("AmountDue");
                }
            }
        }

        /// <summary>
        /// Order inside the setter is dispose, assign, wire, UpdateTarget, notify;
        /// OnPropertyChanged comes last so listeners see the new binding already attached to this
        /// panel.
        /// </summary>
        public Binding AmountDueBinding
        {
            get { return amountDueBinding; }
            set
            {
                if (value != amountDueBinding)
                {
                    if (amountDueBinding != null)
                        amountDueBinding.Dispose();

                    amountDueBinding = value;

                    if (amountDueBinding != null)
                    {
                        amountDueBinding.Target = this;
                        amountDueBinding.TargetPath = "AmountDue";
                        amountDueBinding.UpdateTarget();
                    }

                    OnPropertyChanged("AmountDueBinding");
                }
            }
        }

        public string AmountDueText
        {
            get
            {
                return View.AmountDueText;
            }
            set
            {
                if (value != View.AmountDueText)
                {
                    View.AmountDueText = value;
                    OnPropertyChanged("AmountDueText");
                }
            }
        }

        public Binding AmountDueTextBinding
        {
            get { return amountDueTextBinding; }
            set
            {
                if (value != amountDueTextBinding)
                {
                    if (amountDueTextBinding != null)
                        amountDueTextBinding.Dispose();

                    amountDueTextBinding = value;

                    if (amountDueTextBinding != null)
                    {
                        amountDueTextBinding.Target = this;
                        amountDueTextBinding.TargetPath = "AmountDueText";
                        amountDueTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("AmountDueTextBinding");
                }
            }
        }

        /// <summary>
        /// Follows the same comparison rule: null to null is no change, and 5m to 5.0m is also no
        /// change because decimal equality ignores trailing zeros.
        /// </summary>
        public decimal? PastDue
        {
            get
            {
                return View.PastDue;
            }
            set
            {
                if (value != View.PastDue)
                {
                    View.PastDue = value;
                    OnPropertyChanged("PastDue");
                }
            }
        }

        public Binding PastDueBinding
        {
            get { return pastDueBinding; }
            set
            {
                if (value != pastDueBinding)
                {
                    if (pastDueBinding != null)
                        pastDueBinding.Dispose();

                    pastDueBinding = value;

                    if (pastDueBinding != null)
                    {
                        pastDueBinding.Target = this;
                        pastDueBinding.TargetPath = "PastDue";
                        pastDueBinding.UpdateTarget();
                    }

                    OnPropertyChanged("PastDueBinding");
                }
            }
        }

        public string PastDueText
        {
            get
            {
                return View.PastDueText;
            }
            set
            {
                if (value != View.PastDueText)
                {
                    View.PastDueText = value;
                    OnPropertyChanged("PastDueText");
                }
            }
        }

        public Binding PastDueTextBinding
        {
            get { return pastDueTextBinding; }
            set
            {
                if (value != pastDueTextBinding)
                {
                    if (pastDueTextBinding != null)
                        pastDueTextBinding.Dispose();

                    pastDueTextBinding = value;

                    if (pastDueTextBinding != null)
                    {
                        pastDueTextBinding.Target = this;
                        pastDueTextBinding.TargetPath = "PastDueText";
                        pastDueTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("PastDueTextBinding");
                }
            }
        }

        /// <summary>
        /// FeesCommand is compared with != on an interface type, which is reference comparison, so
        /// only assigning a different command object or null raises FeesCommand.
        /// </summary>
        public ICommand FeesCommand
        {
            get { return feesCommand; }
            set
            {
                if (value != feesCommand)
                {
                    // Replacing the command takes effect on the next tap, because
                    // OnFeesButtonTapped reads the field at tap time instead of capturing it when
                    // subscribing.
                    feesCommand = value;
                    OnPropertyChanged("FeesCommand");
                }
            }
        }

        /// <summary>
        /// Numeric fee amount on the view; the fees button that triggers FeesCommand is wired
        /// separately in InitializeTheme and does not read this value.
        /// </summary>
        public decimal? Fees
        {
            get
            {
                return View.Fees;
            }
            set
            {
                if (value != View.Fees)
                {
                    View.Fees = value;
                    OnPropertyChanged("Fees");
                }
            }
        }

        public Binding FeesBinding
        {
            get { return feesBinding; }
            set
            {
                if (value != feesBinding)
                {
                    if (feesBinding != null)
                        feesBinding.Dispose();

                    feesBinding = value;

                    if (feesBinding != null)
                    {
                        feesBinding.Target = this;
                        feesBinding.TargetPath = "Fees";
                        feesBinding.UpdateTarget();
                    }

                    OnPropertyChanged("FeesBinding");
                }
            }
        }

        public string FeesText
        {
            get
            {
                return View.FeesText;
            }
            set
            {
                if (value != View.FeesText)
                {
                    View.FeesText = value;
                    OnPropertyChanged("FeesText");
                }
            }
        }

        public Binding FeesTextBinding
        {
            get { return feesTextBinding; }
            set
            {
                if (value != feesTextBinding)
                {
                    if (feesTextBinding != null)
                        feesTextBinding.Dispose();

                    feesTextBinding = value;

                    if (feesTextBinding != null)
                    {
                        feesTextBinding.Target = this;
                        feesTextBinding.TargetPath = "FeesText";
                        feesTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("FeesTextBinding");
                }
            }
        }

        public DateTime? DueDate
        {
            get
            {
                return View.DueDate;
            }
            set
            {
                // DateTime equality compares ticks only, so a UTC value and a local value with the
                // same tick count are treated as equal and nothing is written, even though their
                // Kind differs.
                if (value != View.DueDate)
                {
                    View.DueDate = value;
                    OnPropertyChanged("DueDate");
                }
            }
        }

        /// <summary>
        /// Owns the DueDate binding; DueDateTextBinding is separate, so both must be set for the
        /// date and its display text to follow a source.
        /// </summary>
        public Binding DueDateBinding
        {
            get { return dueDateBinding; }
            set
            {
                if (value != dueDateBinding)
                {
                    if (dueDateBinding != null)
                        dueDateBinding.Dispose();

                    dueDateBinding = value;

                    if (dueDateBinding != null)
                    {
                        dueDateBinding.Target = this;
                        dueDateBinding.TargetPath = "DueDate";
                        dueDateBinding.UpdateTarget();
                    }

                    OnPropertyChanged("DueDateBinding");
                }
            }
        }

        public string DueDateText
        {
            get
            {
                return View.DueDateText;
            }
            set
            {
                if (value != View.DueDateText)
                {
                    View.DueDateText = value;
                    OnPropertyChanged("DueDateText");
                }
            }
        }

        public Binding DueDateTextBinding
        {
            get { return dueDateTextBinding; }
            set
            {
                if (value != dueDateTextBinding)
                {
                    if (dueDateTextBinding != null)
                        dueDateTextBinding.Dispose();

                    dueDateTextBinding = value;

                    if (dueDateTextBinding != null)
                    {
                        dueDateTextBinding.Target = this;
                        dueDateTextBinding.TargetPath = "DueDateText";
                        dueDateTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("DueDateTextBinding");
                }
            }
        }

        /// <summary>
        /// PaidDate, DueDate and SkippedDate are each DateTime? on the view and can be null
        /// independently; this class enforces no ordering between them.
        /// </summary>
        public DateTime? PaidDate
        {
            get
            {
                return View.PaidDate;
            }
            set
            {
                if (value != View.PaidDate)
                {
                    View.PaidDate = value;
                    OnPropertyChanged("PaidDate");
                }
            }
        }

        public Binding PaidDateBinding
        {
            get { return paidDateBinding; }
            set
            {
                if (value != paidDateBinding)
                {
                    if (paidDateBinding != null)
                        paidDateBinding.Dispose();

                    paidDateBinding = value;

                    if (paidDateBinding != null)
                    {
                        paidDateBinding.Target = this;
                        paidDateBinding.TargetPath = "PaidDate";
                        paidDateBinding.UpdateTarget();
                    }

                    OnPropertyChanged("PaidDateBinding");
                }
            }
        }

        public string PaidDateText
        {
            get
            {
                return View.PaidDateText;
            }
            set
            {
                if (value != View.PaidDateText)
                {
                    View.PaidDateText = value;
                    OnPropertyChanged("PaidDateText");
                }
            }
        }

        public Binding PaidDateTextBinding
        {
            get { return paidDateTextBinding; }
            set
            {
                if (value != paidDateTextBinding)
                {
                    if (paidDateTextBinding != null)
                        paidDateTextBinding.Dispose();

                    paidDateTextBinding = value;

                    if (paidDateTextBinding != null)
                    {
                        paidDateTextBinding.Target = this;
                        paidDateTextBinding.TargetPath = "PaidDateText";
                        paidDateTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("PaidDateTextBinding");
                }
            }
        }

        /// <summary>
        /// The only view-backed property without a value/Text pair; it is held as a string and not
        /// parsed, so its content passes through unchanged.
        /// </summary>
        public string ConfirmationNumber
        {
            get
            {
                return View.ConfirmationNumber;
            }
            set
            {
                if (value != View.ConfirmationNumber)
                {
                    View.ConfirmationNumber = value;
                    OnPropertyChanged("ConfirmationNumber");
                }
            }
        }

        /// <summary>
        /// The literal ConfirmationNumber path must stay in step with the property name, as with
        /// every other TargetPath in this class.
        /// </summary>
        public Binding ConfirmationNumberBinding
        {
            get { return confirmationNumberBinding; }
            set
            {
                if (value != confirmationNumberBinding)
                {
                    if (confirmationNumberBinding != null)
                        confirmationNumberBinding.Dispose();

                    confirmationNumberBinding = value;

                    if (confirmationNumberBinding != null)
                    {
                        confirmationNumberBinding.Target = this;
                        confirmationNumberBinding.TargetPath = "ConfirmationNumber";
                        confirmationNumberBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ConfirmationNumberBinding");
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Convenience overload: forwards a null converter, so on an existing binding it also
        /// clears any converter set by an earlier three-argument call.
        /// </summary>
        public void UpdateNoticeTextBinding(object source, string sourcePath)
        {
            UpdateNoticeTextBinding(source, sourcePath, null);
        }

        /// <summary>
        /// Creates the NoticeText binding on first use and reuses the same Binding object
        /// afterwards. Example: calling with (a, Msg, c) and then the two-argument form with (b,
        /// Note) leaves one binding with Source b, SourcePath Note and no converter.
        /// </summary>
        public void UpdateNoticeTextBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (noticeTextBinding == null)
            {
                // Going through the property setter rather than the field gives the new binding
                // its Target, TargetPath, initial UpdateTarget and the NoticeTextBinding
                // notification; the initializer fills Converter, Source and SourcePath first, so
                // they are in place when UpdateTarget runs.
                NoticeTextBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                // Reuse path: all three members are overwritten in place, including Converter,
                // which becomes null when the two-argument overload was used.
                noticeTextBinding.Converter = converter;
                noticeTextBinding.Source = source;
                noticeTextBinding.SourcePath = sourcePath;
                // The setter is bypassed here, so UpdateTarget has to be called explicitly; no
                // NoticeTextBinding notification is raised because the instance has not changed.
                noticeTextBinding.UpdateTarget();
            }
        }

        /// <summary>
        /// Every Update...Binding pair below repeats this shape: a two-argument overload forwarding
        /// null and a three-argument overload that creates or retargets.
        /// </summary>
        public void UpdateIsErrorNoticeBinding(object source, string sourcePath)
        {
            UpdateIsErrorNoticeBinding(source, sourcePath, null);
        }

        public void UpdateIsErrorNoticeBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (isErrorNoticeBinding == null)
            {
                IsErrorNoticeBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                isErrorNoticeBinding.Converter = converter;
                isErrorNoticeBinding.Source = source;
                isErrorNoticeBinding.SourcePath = sourcePath;
                isErrorNoticeBinding.UpdateTarget();
            }
        }

        public void UpdateMinimumDueBinding(object source, string sourcePath)
        {
            UpdateMinimumDueBinding(source, sourcePath, null);
        }

        /// <summary>
        /// Retargeting keeps the same Binding object, so anything holding a reference obtained from
        /// MinimumDueBinding sees the new Source and SourcePath.
        /// </summary>
        public void UpdateMinimumDueBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (minimumDueBinding == null)
            {
                MinimumDueBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                minimumDueBinding.Converter = converter;
                minimumDueBinding.Source = source;
                minimumDueBinding.SourcePath = sourcePath;
                minimumDueBinding.UpdateTarget();
            }
        }

        public void UpdateMinimumDueTextBinding(object source, string sourcePath)
        {
            UpdateMinimumDueTextBinding(source, sourcePath, null);
        }

        public void UpdateMinimumDueTextBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (minimumDueTextBinding == null)
            {
                MinimumDueTextBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                minimumDueTextBinding.Converter = converter;
                minimumDueTextBinding.Source = source;
                minimumDueTextBinding.SourcePath = sourcePath;
                minimumDueTextBinding.UpdateTarget();
            }
        }

        public void UpdateAmountDueBinding(object source, string sourcePath)
        {
            UpdateAmountDueBinding(source, sourcePath, null);
        }

        /// <summary>
        /// Checks the field, not the property; a binding removed by assigning null to
        /// AmountDueBinding is therefore recreated from scratch on the next call.
        /// </summary>
        public void UpdateAmountDueBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (amountDueBinding == null)
            {
                AmountDueBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                amountDueBinding.Converter = converter;
                amountDueBinding.Source = source;
                amountDueBinding.SourcePath = sourcePath;
                amountDueBinding.UpdateTarget();
            }
        }

        public void UpdateAmountDueTextBinding(object source, string sourcePath)
        {
            UpdateAmountDueTextBinding(source, sourcePath, null);
        }

        public void UpdateAmountDueTextBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (amountDueTextBinding == null)
            {
                AmountDueTextBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                amountDueTextBinding.Converter = converter;
                amountDueTextBinding.Source = source;
                amountDueTextBinding.SourcePath = sourcePath;
                amountDueTextBinding.UpdateTarget();
            }
        }

        public void UpdatePastDueBinding(object source, string sourcePath)
        {
            UpdatePastDueBinding(source, sourcePath, null);
        }

        /// <summary>
        /// A null source or path is not filtered here; it is stored on the binding as given,
        /// whether the binding is new or reused.
        /// </summary>
        public void UpdatePastDueBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (pastDueBinding == null)
            {
                PastDueBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                pastDueBinding.Converter = converter;
                pastDueBinding.Source = source;
                pastDueBinding.SourcePath = sourcePath;
                pastDueBinding.UpdateTarget();
            }
        }

        public void UpdatePastDueTextBinding(object source, string sourcePath)
        {
            UpdatePastDueTextBinding(source, sourcePath, null);
        }

        public void UpdatePastDueTextBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (pastDueTextBinding == null)
            {
                PastDueTextBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                pastDueTextBinding.Converter = converter;
                pastDueTextBinding.Source = source;
                pastDueTextBinding.SourcePath = sourcePath;
                pastDueTextBinding.UpdateTarget();
            }
        }

        public void UpdateFeesBinding(object source, string sourcePath)
        {
            UpdateFeesBinding(source, sourcePath, null);
        }

        /// <summary>
        /// Only the fees value is bound here; FeesCommand has no binding and is set solely through
        /// its property.
        /// </summary>
        public void UpdateFeesBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (feesBinding == null)
            {
                FeesBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                feesBinding.Converter = converter;
                feesBinding.Source = source;
                feesBinding.SourcePath = sourcePath;
                feesBinding.UpdateTarget();
            }
        }

        public void UpdateFeesTextBinding(object source, string sourcePath)
        {
            UpdateFeesTextBinding(source, sourcePath, null);
        }

        public void UpdateFeesTextBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (feesTextBinding == null)
            {
                FeesTextBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                feesTextBinding.Converter = converter;
                feesTextBinding.Source = source;
                feesTextBinding.SourcePath = sourcePath;
                feesTextBinding.UpdateTarget();
            }
        }

        public void UpdateDueDateBinding(object source, string sourcePath)
        {
            UpdateDueDateBinding(source, sourcePath, null);
        }

        public void UpdateDueDateBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (dueDateBinding == null)
            {
                DueDateBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                dueDateBinding.Converter = converter;
                dueDateBinding.Source = source;
                dueDateBinding.SourcePath = sourcePath;
                dueDateBinding.UpdateTarget();
            }
        }

        public void UpdateDueDateTextBinding(object source, string sourcePath)
        {
            UpdateDueDateTextBinding(source, sourcePath, null);
        }

        public void UpdateDueDateTextBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (dueDateTextBinding == null)
            {
                DueDateTextBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                dueDateTextBinding.Converter = converter;
                dueDateTextBinding.Source = source;
                dueDateTextBinding.SourcePath = sourcePath;
                dueDateTextBinding.UpdateTarget();
            }
        }

        public void UpdatePaidDateBinding(object source, string sourcePath)
        {
            UpdatePaidDateBinding(source, sourcePath, null);
        }

        public void UpdatePaidDateBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (paidDateBinding == null)
            {
                PaidDateBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                paidDateBinding.Converter = converter;
                paidDateBinding.Source = source;
                paidDateBinding.SourcePath = sourcePath;
                paidDateBinding.UpdateTarget();
            }
        }

        public void UpdatePaidDateTextBinding(object source, string sourcePath)
        {
            UpdatePaidDateTextBinding(source, sourcePath, null);
        }

        public void UpdatePaidDateTextBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (paidDateTextBinding == null)
            {
                PaidDateTextBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                paidDateTextBinding.Converter = converter;
                paidDateTextBinding.Source = source;
                paidDateTextBinding.SourcePath = sourcePath;
                paidDateTextBinding.UpdateTarget();
            }
        }

        public void UpdateConfirmationNumberBinding(object source, string sourcePath)
        {
            UpdateConfirmationNumberBinding(source, sourcePath, null);
        }

        /// <summary>
        /// ConfirmationNumber gets the same create-or-retarget treatment as the other sixteen
        /// bindings, with no special handling of its string content.
        /// </summary>
        public void UpdateConfirmationNumberBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (confirmationNumberBinding == null)
            {
                ConfirmationNumberBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                confirmationNumberBinding.Converter = converter;
                confirmationNumberBinding.Source = source;
                confirmationNumberBinding.SourcePath = sourcePath;
                confirmationNumberBinding.UpdateTarget();
            }
        }

        public void UpdateSkippedDateBinding(object source, string sourcePath)
        {
            UpdateSkippedDateBinding(source, sourcePath, null);
        }

        public void UpdateSkippedDateBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (skippedDateBinding == null)
            {
                SkippedDateBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                skippedDateBinding.Converter = converter;
                skippedDateBinding.Source = source;
                skippedDateBinding.SourcePath = sourcePath;
                skippedDateBinding.UpdateTarget();
            }
        }

        public void UpdateSkippedDateTextBinding(object source, string sourcePath)
        {
            UpdateSkippedDateTextBinding(source, sourcePath, null);
        }

        /// <summary>
        /// Like the other Update methods, it never disposes the binding it reuses, so disposal
        /// happens only through the SkippedDateTextBinding setter or OnDisposed.
        /// </summary>
        public void UpdateSkippedDateTextBinding(object source, string sourcePath, IValueConverter converter)
        {
            if (skippedDateTextBinding == null)
            {
                SkippedDateTextBinding = new Binding() { Converter = converter, Source = source, SourcePath = sourcePath };
            }
            else
            {
                skippedDateTextBinding.Converter = converter;
                skippedDateTextBinding.Source = source;
                skippedDateTextBinding.SourcePath = sourcePath;
                skippedDateTextBinding.UpdateTarget();
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Teardown order: bindings are released first while View is still usable, then the fees
        /// handler is removed, and base.OnDisposed runs last, after this class has finished using
        /// View.
        /// </summary>
        protected override void OnDisposed()
        {
            // Assigning null through each setter disposes the current binding, clears the field
            // and raises the matching Binding notification; a property that was never bound is
            // skipped because null equals null.
            AmountDueBinding = null;
            AmountDueTextBinding = null;
            ConfirmationNumberBinding = null;
            DueDateBinding = null;
            DueDateTextBinding = null;
            FeesBinding = null;
            FeesTextBinding = null;
            IsErrorNoticeBinding = null;
            MinimumDueBinding = null;
            MinimumDueTextBinding = null;
            NoticeTextBinding = null;
            PaidDateBinding = null;
            PaidDateTextBinding = null;
            PastDueBinding = null;
            PastDueTextBinding = null;
            SkippedDateBinding = null;
            SkippedDateTextBinding = null;

            // Removes the handler added in InitializeTheme so the view's event no longer refers to
            // this panel and a later tap cannot run FeesCommand through a disposed panel.
            View.FeesButtonTapped -= OnFeesButtonTapped;

            base.OnDisposed();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handler for the view's fees button; it ignores sender and e and does nothing when no
        /// command has been assigned.
        /// </summary>
        private void OnFeesButtonTapped(object sender, EventArgs e)
		{
            // Copying the field to a local makes the null check and the Execute call use the same
            // reference even if FeesCommand is reassigned between them.
            var command = feesCommand;
            if (command != null)
                command.Execute(null);
		}
		
        /// <summary>
        /// Called only from the constructor, so the subscription is added once per instance and
        /// matches the single removal in OnDisposed.
        /// </summary>
        private void InitializeTheme()
        {
            View.FeesButtonTapped += OnFeesButtonTapped;
        }

        #endregion
    }
}
