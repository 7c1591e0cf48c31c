using System;
using Android.Views;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized {

	/// <summary>
	/// Reusable panel that is instantiated as a table view panel within a cell displaying bills.
	/// </summary>
	internal class MBBillShardPanelBillBase : MBDynamicTableViewPanel {

		#region Constants

		/// <summary>
		/// The converter for converting <see cref="DateTime"/> to a <see cref="MBImage"/> that is displayed next to the date.
		/// </summary>
		private static readonly DateTimeToImageConverter ConverterDateTime = new DateTimeToImageConverter();

		#endregion

		#region Variables

		/// <summary>
		/// The label that displays the notice.
		/// </summary>
		private MBDynamicTableViewPanelLongItem itemNotice;

		/// <summary>
		/// The <see cref="MBDynamicTableViewPanelShortItem"/> displaying <see cref="MinimumDue"/>.
		/// </summary>
		private MBDynamicTableViewPanelShortItem itemMinimumDue;

		/// <summary>
		/// The <see cref="MBDynamicTableViewPanelShortItem"/> displaying <see cref="AmountDue"/>.
		/// </summary>
		private MBDynamicTableViewPanelShortItem itemAmountDue;

		/// <summary>
		/// The <see cref="MBDynamicTableViewPanelShortItem"/> displaying <see cref="PastDue"/>.
		/// </summary>
		private MBDynamicTableViewPanelShortItem itemPastDue;

		/// <summary>
		/// The <see cref="MBDynamicTableViewPanelShortItem"/> displaying <see cref="Fees"/>.
		/// </summary>
		private MBDynamicTableViewPanelShortItem itemFees;

		/// <summary>
		/// The <see cref="MBDynamicTableViewPanelShortItem"/> displaying <see cref="DueDate"/>.
		/// </summary>
		private MBDynamicTableViewPanelShortItem itemDueDate;

		/// <summary>
		/// The <see cref="MBDynamicTableViewPanelShortItem"/> displaying <see cref="PaidDate"/>.
		/// </summary>
		private MBDynamicTableViewPanelShortItem itemPaidDate;

		/// <summary>
		/// The <see cref="MBDynamicTableViewPanelShortItem"/> displaying <see cref="PaidWith"/>.
		/// </summary>
		private MBDynamicTableViewPanelShortItem itemPaidWith;

		/// <summary>
		/// The <see cref="MBDynamicTableViewPanelShortItem"/> displaying <see cref="ConfirmationNumber"/>.
		/// </summary>
		private MBDynamicTableViewPanelShortItem itemConfirmation;

		/// <summary>
		/// The <see cref="MBDynamicTableViewPanelShortItem"/> displaying <see cref="SkippedDate"/>.
		/// </summary>
		private MBDynamicTableViewPanelShortItem itemSkippedDate;

		/// <summary>
		/// The notice displayed on the panel.
		/// </summary>
		private string noticeText;

		/// <summary>
		/// Whether the notice should be displayed as an error.
		/// </summary>
		private bool isErrorNotice;

		/// <summary>
		/// The minimum due amount.
		/// </summary>
		private decimal? minimumDue;

		/// <summary>
		/// The text for <see cref="MinimumDue"/>.
		/// </summary>
		private string minimumDueText;

		/// <summary>
		/// The amount due.
		/// </summary>
		private decimal? amountDue;

		/// <summary>
		/// The text for <see cref="AmountDue"/>.
		/// </summary>
		private string amountDueText;

		/// <summary>
		/// The past due amount.
		/// </summary>
		private decimal? pastDue;

		/// <summary>
		/// The text for <see cref="PastDue"/>.
		/// </summary>
		private string pastDueText;

		/// <summary>
		/// The fees.
		/// </summary>
		private decimal? fees;

		/// <summary>
		/// The text for <see cref="Fees"/>.
		/// </summary>
		private string feesText;

		/// <summary>
		/// The due date.
		/// </summary>
		private DateTime? dueDate;

		/// <summary>
		/// The text for <see cref="DueDate"/>.
		/// </summary>
		private string dueDateText;

		/// <summary>
		/// The paid date.
		/// </summary>
		private DateTime? paidDate;

		/// <summary>
		/// The text for <see cref="PaidDate"/>.
		/// </summary>
		private string paidDateText;

		/// <summary>
		/// The paid with text.
		/// </summary>
		private string paidWith;

		/// <summary>
		/// The confirmation number text.
		/// </summary>
		private string confirmationNumber;

		/// <summary>
		/// The skipped bill date.
		/// </summary>
		private DateTime? skippedDate;

		/// <summary>
		/// The text for <see cref="SkippedDate"/>.
		/// </summary>
		private string skippedDateText;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MBBillShardPanelBillBase" /> class.
		/// </summary>
		/// <param name="cell">The cell that owns this panel. Can be <c>null</c>.</param>
		public MBBillShardPanelBillBase(MBDynamicTableViewCell cell)
			: base(cell) {
			// The items are added in this order, which is presumably the order in which they are
			// stacked in the panel.
			InitializeTheme();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MBBillShardPanelBillBase" /> class. This constructor is required
		/// for Xamarin.
		/// </summary>
		public MBBillShardPanelBillBase(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership) {
		}

		#endregion

		#region Events

		#region FeesButtonTapped

		/// <summary>
		/// Occurs when the <see cref="FeesButtonTapped"/> button is tapped.
		/// </summary>
		public event EventHandler FeesButtonTapped {
			// Handlers are forwarded straight to the fees item. This works only after
			// InitializeTheme has created the item, so it fails on an instance built through the
			// Java handle constructor.
			add { itemFees.ButtonTapped += value; }
			remove { itemFees.ButtonTapped -= value; }
		}

		#endregion

		#endregion

		#region Properties

		#region SkippedDate

		/// <summary>
		/// Gets or sets the date when the bill was skipped.
		/// </summary>
		public DateTime? SkippedDate {
			get { return skippedDate; }
			set {
				if (value != skippedDate) {
					skippedDate = value;

					// An image is converted only for a valid date, because value.Value would throw
					// for null. MinValue is also excluded here.
					if (IsValidDate(value)) {
						itemSkippedDate.SetVisibility(true);
						itemSkippedDate.Image = (MBImage)ConverterDateTime.Convert(value.Value, typeof(MBImage), null, null);
					}
					else {
						itemSkippedDate.SetVisibility(false);
					}
				}
			}
		}

		#endregion

		#region SkippedDateText

		/// <summary>
		/// Gets or sets the text for <see cref="SkippedDate"/>.
		/// </summary>
		public string SkippedDateText {
			get { return skippedDateText; }
			set {
				if (value != skippedDateText) {
					skippedDateText = value;
					itemSkippedDate.Text = value;
				}
			}
		}

		#endregion

		#region NoticeText

		/// <summary>
		/// Gets or sets the notice.
		/// </summary>
		public string NoticeText {
			get { return noticeText; }
			set {
				if (value != noticeText) {
					noticeText = value;
					itemNotice.SetVisibility(!string.IsNullOrEmpty(value));
					itemNotice.Text = value;
				}
			}
		}

		#endregion

		#region IsErrorNotice

		/// <summary>
		/// Gets or sets whether <see cref="NoticeText"/> should be displayed as an error.
		/// </summary>
		public bool IsErrorNotice {
			get { return isErrorNotice; }
			set {
				if (value != isErrorNotice) {
					// Only the flag is stored. Nothing in this panel reads it to change how the
					// notice looks.
					isErrorNotice = value;
				}
			}
		}

		#endregion

		#region Amounts

		#region MinimumDue

		/// <summary>
		/// Gets or sets the minimum due.
		/// </summary>
		public decimal? MinimumDue {
			get { return minimumDue; }
			set {
				if (value != minimumDue) {
					minimumDue = value;
					// Visibility follows the numeric amount, while the displayed string comes from
					// MinimumDueText. Both must be set for the item to appear with content.
					itemMinimumDue.SetVisibility(IsValidAmount(value));
				}
			}
		}

		#endregion

		#region MinimumDueText

		/// <summary>
		/// Gets or sets the text for <see cref="MinimumDue"/>.
		/// </summary>
		public string MinimumDueText {
			get { return minimumDueText; }
			set {
				if (value != minimumDueText) {
					minimumDueText = value;
					itemMinimumDue.Text = value;
				}
			}
		}

		#endregion

		#region AmountDue

		/// <summary>
		/// Gets or sets the amount due.
		/// </summary>
		public decimal? AmountDue {
			get { return amountDue; }
			set {
				if (value != amountDue) {
					amountDue = value;
					itemAmountDue.SetVisibility(IsValidAmount(value));
				}
			}
		}

		#endregion

		#region AmountDueText

		/// <summary>
		/// Gets or sets the text for <see cref="AmountDue"/>.
		/// </summary>
		public string AmountDueText {
			get { return amountDueText; }
			set {
				if (value != amountDueText) {
					amountDueText = value;
					itemAmountDue.Text = value;
				}
			}
		}

		#endregion

		#region PastDue

		/// <summary>
		/// Gets or sets the past due amount.
		/// </summary>
		public decimal? PastDue {
			get { return pastDue; }
			set {
				if (value != pastDue) {
					pastDue = value;
					itemPastDue.SetVisibility(IsValidAmount(value));
				}
			}
		}

		#endregion

		#region PastDueText

		/// <summary>
		/// Gets or sets the text for <see cref="PastDue"/>.
		/// </summary>
		public string PastDueText {
			get { return pastDueText; }
			set {
				if (value != pastDueText) {
					pastDueText = value;
					itemPastDue.Text = value;
				}
			}
		}

		#endregion

		#region Fees

		/// <summary>
		/// Gets or sets the fees.
		/// </summary>
		public decimal? Fees {
			get { return fees; }
			set {
				if (value != fees) {
					fees = value;
					itemFees.SetVisibility(IsValidAmount(value));
				}
			}
		}

		#endregion

		#region FeesText

		/// <summary>
		/// Gets or sets the text for <see cref="Fees"/>.
		/// </summary>
		public string FeesText {
			get { return feesText; }
			set {
				if (value != feesText) {
					feesText = value;
					itemFees.Text = value;
				}
			}
		}

		#endregion

		#endregion

		#region Dates

		#region DueDate

		/// <summary>
		/// Gets or sets the due date.
		/// </summary>
		public DateTime? DueDate {
			get { return dueDate; }
			set {
				if (value != dueDate) {
					dueDate = value;

					// Unlike PaidDate and SkippedDate, this property never changes visibility. The
					// due date item is shown or hidden by DueDateText instead. An invalid date
					// also keeps the image from the previous valid date.
					if (IsValidDate(value)) {
						itemDueDate.Image = (MBImage)ConverterDateTime.Convert(dueDate.Value, typeof(MBImage), null, null);
					}
				}
			}
		}

		#endregion

		#region DueDateText

		/// <summary>
		/// Gets or sets the text for <see cref="DueDate"/>.
		/// </summary>
		public string DueDateText {
			get { return dueDateText; }
			set {
				if (value != dueDateText) {
					dueDateText = value;
					// The visibility of the due date item follows its text rather than DueDate.
					// The date setter only updates the image.
					itemDueDate.SetVisibility(!string.IsNullOrEmpty(value));
					itemDueDate.Text = value;
				}
			}
		}

		#endregion

		#region PaidDate

		/// <summary>
		/// Gets or sets the paid date.
		/// </summary>
		public DateTime? PaidDate {
			get { return paidDate; }
			set {
				if (value != paidDate) {
					paidDate = value;

					if (IsValidDate(value)) {
						itemPaidDate.SetVisibility(true);
						itemPaidDate.Image = (MBImage)ConverterDateTime.Convert(value.Value, typeof(MBImage), null, null);
					}
					else {
						itemPaidDate.SetVisibility(false);
					}
				}
			}
		}

		#endregion

		#region PaidDateText

		/// <summary>
		/// Gets or sets the text for <see cref="PaidDate"/>.
		/// </summary>
		public string PaidDateText {
			get { return paidDateText; }
			set {
				if (value != paidDateText) {
					paidDateText = value;
					itemPaidDate.Text = value;
				}
			}
		}

		#endregion

		#endregion

		#region Details

		#region PaidWith

		/// <summary>
		/// Gets or sets the account or method used fo payment.
		/// </summary>
		public string PaidWith {
			get { return paidWith; }
			set {
				if (value != paidWith) {
					paidWith = value;
					itemPaidWith.SetVisibility(!string.IsNullOrEmpty(value));
					itemPaidWith.Text = value;
				}
			}
		}

		#endregion

		#region ConfirmationNumber

		/// <summary>
		/// Gets or sets the confirmation number of the paid bill.
		/// </summary>
		public string ConfirmationNumber {
			get { return confirmationNumber; }
			set {
				if (value != confirmationNumber) {
					confirmationNumber = value;
					itemConfirmation.SetVisibility(!string.IsNullOrEmpty(value));
					itemConfirmation.Text = value;
				}
			}
		}

		#endregion

		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Determines whether the specified <paramref name="amount"/> is valid.
		/// </summary>
		/// <param name="amount">The amount to assess.</param>
		/// <returns>Whether the <paramref name="amount"/> is valid.</returns>
		protected bool IsValidAmount(decimal? amount) {
			// Zero and negative amounts count as invalid, so their items are hidden rather than
			// showing a zero amount.
			return amount.HasValue && amount.Value > 0;
		}

		/// <summary>
		/// Determines whether the specified <paramref name="date"/> is valid.
		/// </summary>
		/// <param name="date">The date to assess.</param>
		/// <returns>Whether the <paramref name="date"/> is valid.</returns>
		protected bool IsValidDate(DateTime? date) {
			// DateTime.MinValue is treated as "no date", the same as null, so a default DateTime
			// never produces a date image.
			return date.HasValue && date.Value != DateTime.MinValue;
		}

		/// <summary>
		/// Initializes the theme for this panel based upon its <see cref="MBDynamicTableViewCell" />.
		/// </summary>
		private void InitializeTheme() {
			// Every item is added up front. Each property setter then toggles visibility only, so
			// the items are never recreated.
			itemNotice = AddLongItem(true);
			itemMinimumDue = AddShortItem("Images/bill_amount", true);
			itemAmountDue = AddShortItem("Images/bill_amount", true);
			itemPastDue = AddShortItem("Images/bill_amount", true);
			itemFees = AddShortItem("Images/bill_fees_amount", true);
			// The fees item is the only one given a button, and the FeesButtonTapped event is
			// wired to it.
			itemFees.ButtonText = Strings.CommandWhatsThis;
			itemDueDate = AddShortItem(true);
			itemPaidDate = AddShortItem(true);
			itemPaidWith = AddShortItem("Images/bill_account", true);
			itemSkippedDate = AddShortItem(true);
			itemConfirmation = AddShortItem("Images/bill_code", true);
		}

		#endregion

	}

	/// <summary>
	/// Reusable panel that is instantiated as a table view panel within a cell displaying paid bills.
	/// </summary>
	internal class MBBillShardPanelPaidBill : MBBillShardPanelBillBase {

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MBBillShardPanelPaidBill" /> class.
		/// </summary>
		/// <param name="cell">The cell that owns this panel. Can be <c>null</c>.</param>
		public MBBillShardPanelPaidBill(MBDynamicTableViewCell cell)
			: base(cell) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MBBillShardPanelPaidBill" /> class. This constructor is required
		/// for Xamarin.
		/// </summary>
		public MBBillShardPanelPaidBill(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership) {
		}

		#endregion

	}

	/// <summary>
	/// Reusable panel that is instantiated as a table view panel within a cell displaying paystubs.
	/// </summary>
	internal class MBBillShardPanelPaystub : MBDynamicTableViewPanel {

		#region Constants

		/// <summary>
		/// The converter for converting <see cref="DateTime"/> to a <see cref="MBImage"/> that is displayed next to the date.
		/// </summary>
		private static readonly DateTimeToImageConverter ConverterDateTime = new DateTimeToImageConverter();

		#endregion

		#region Variables

		/// <summary>
		/// The label that displays the notice.
		/// </summary>
		private MBDynamicTableViewPanelLongItem itemNotice;

		/// <summary>
		/// The amount that was earned in the pay period that ends at <see cref="Date"/>.
		/// </summary>
		private MBDynamicTableViewPanelShortItem itemAmount;

		/// <summary>
		/// The item displaying <see cref="Date"/>.
		/// </summary>
		private MBDynamicTableViewPanelShortItem itemDate;

		/// <summary>
		/// The payday for this paystub.
		/// </summary>
		private System.DateTime date;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MBBillShardPanelPaystub" /> class.
		/// </summary>
		/// <param name="cell">The cell that owns this panel. Can be <c>null</c>.</param>
		public MBBillShardPanelPaystub(MBDynamicTableViewCell cell)
			: base(cell) {
			InitializeTheme();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MBBillShardPanelPaystub" /> class. This constructor is required
		/// for Xamarin.
		/// </summary>
		public MBBillShardPanelPaystub(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership) {
		}

		#endregion

		#region Events

		#region UpdateAmountCommandTapped

		/// <summary>
		/// Occurs when the update amount command is tapped.
		/// </summary>
		public event EventHandler UpdateAmountCommandTapped {
			// Handlers are forwarded to the item button. They are valid only after InitializeTheme
			// has run.
			add { itemAmount.ButtonTapped += value; }
			remove { itemAmount.ButtonTapped -= value; }
		}

		#endregion

		#region UpdateDateCommandTapped

		/// <summary>
		/// Occurs when the update date command is tapped.
		/// </summary>
		public event EventHandler UpdateDateCommandTapped {
			add { itemDate.ButtonTapped += value; }
			remove { itemDate.ButtonTapped -= value; }
		}

		#endregion

		#endregion

		#region Properties

		#region Notice

		/// <summary>
		/// Gets or sets the notice that the paystub is not accurate.
		/// </summary>
		public string Notice {
			// This panel has no backing fields, so the items hold the state, and every getter
			// reads from them.
			get { return itemNotice.Text; }
			set {
				if (itemNotice.Text != value) {
					itemNotice.SetVisibility(!string.IsNullOrEmpty(value));
					itemNotice.Text = value;
				}
			}
		}

		#endregion

		#region AmountText

		/// <summary>
		/// Gets or sets the amount text displayed.
		/// </summary>
		public string AmountText {
			get { return itemAmount.Text; }
			set {
				if (itemAmount.Text != value) {
					itemAmount.Text = value;
				}
			}
		}

		#endregion

		#region Date

		/// <summary>
		/// Gets or sets the date.
		/// </summary>
		public DateTime Date {
			get { return date; }
			set {
				if (date != value) {
					date = value;
					// Every change refreshes the image, including one to DateTime.MinValue,
					// because this panel does not use the IsValidDate guard.
					itemDate.Image = (MBImage)ConverterDateTime.Convert(value, typeof(MBImage), null, null);
				}
			}
		}

		#endregion

		#region DateText

		/// <summary>
		/// Gets or sets the date text displayed for deposit.
		/// </summary>
		public string DateText {
			get { return itemDate.Text; }
			set {
				if (itemDate.Text != value) {
					itemDate.Text = value;
				}
			}
		}

		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Initializes the theme for this panel based upon its <see cref="MBDynamicTableViewCell" />.
		/// </summary>
		private void InitializeTheme() {
			itemNotice = AddLongItem(true);
			itemNotice.IsSeparatorVisible = true;

			// The false passed here differs from the true used by the bill panel items. The update
			// buttons are placed on a new line below each item.
			itemDate = AddShortItem(false);
			itemDate.ButtonPlacement = MBDynamicTableViewPanelShortItemButtonPlacement.Newline;
			itemDate.ButtonText = Strings.CommandUpdateDate;

			itemAmount = AddShortItem("Images/bill_amount", false);
			itemAmount.ButtonPlacement = MBDynamicTableViewPanelShortItemButtonPlacement.Newline;
			itemAmount.ButtonText = Strings.CommandUpdateAmount;
		}

		#endregion

	}

	/// <summary>
	/// Reusable panel that is instantiated as a table view panel within a cell displaying a bill in a cycle.
	/// </summary>
	internal class MBBillShardPanelScheduledBill : MBBillShardPanelBillBase {

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MBBillShardPanelScheduledBill" /> class.
		/// </summary>
		/// <param name="cell">The cell that owns this panel. Can be <c>null</c>.</param>
		public MBBillShardPanelScheduledBill(MBDynamicTableViewCell cell)
			: base(cell) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MBBillShardPanelScheduledBill" /> class. This constructor is required
		/// for Xamarin.
		/// </summary>
		public MBBillShardPanelScheduledBill(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership) {
		}

		#endregion

	}

	/// <summary>
	/// Reusable panel that is instantiated as a table view panel within a cell displaying a suggested bill.
	/// </summary>
	internal class MBBillShardPanelSuggestion : MBDynamicTableViewPanel {

		#region Constants

		/// <summary>
		/// The height of <see cref="buttonConnect"/> and <see cref="buttonDelete"/>.
		/// </summary>
		private static readonly float ButtonsHeight = MBMetrics.Scale(120);

		/// <summary>
		/// The spacing between <see cref="buttonConnect"/> and <see cref="buttonDelete"/> and the edges of this instance.
		/// </summary>
		private static readonly float ButtonsPadding = MBMetrics.Scale(20);

		/// <summary>
		/// The spacing where <see cref="buttonConnect"/> and <see cref="buttonDelete"/> would be if they were displayed.
		/// </summary>
		private static readonly float ButtonsHiddenSpacing = MBMetrics.Scale(20);

		#endregion

		#region Variables

		private MBLabel label;

		private MBButton buttonConnect;

		private MBTextButton buttonDelete;

		private MBProgressCircle progress;

		private bool isDeleting;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MBBillShardPanelSuggestion" /> class.
		/// </summary>
		/// <param name="cell">The cell that owns this panel. Can be <c>null</c>.</param>
		public MBBillShardPanelSuggestion(MBDynamicTableViewCell cell)
			: base(cell) {
			InitializeTheme();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MBBillShardPanelSuggestion" /> class. This constructor is required
		/// for Xamarin.
		/// </summary>
		public MBBillShardPanelSuggestion(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership) {
		}

		#endregion

		#region Events

		#region ConnectCommandTapped

		/// <summary>
		/// Occurs when the connect command is tapped.
		/// </summary>
		public event EventHandler ConnectCommandTapped {
			// Subscriptions go straight to the button, so they fail once OnDisposed has nulled it
			// or when the Java handle constructor skipped InitializeTheme.
			add { buttonConnect.Clicked += value; }
			remove { buttonConnect.Clicked -= value; }
		}

		#endregion

		#region DeleteCommandTapped

		/// <summary>
		/// Occurs when the delete command is tapped.
		/// </summary>
		public event EventHandler DeleteCommandTapped {
			add { buttonDelete.Clicked += value; }
			remove { buttonDelete.Clicked -= value; }
		}

		#endregion

		#endregion

		#region Properties

		#region Details

		/// <summary>
		/// Gets or sets the details displayed above the buttons.
		/// </summary>
		public string Details {
			get { return label.Text; }
			set {
				if (label.Text != value) {
					label.Text = value;
				}
			}
		}

		#endregion

		#region ConnectCommandText

		/// <summary>
		/// Gets or sets the text displayed on the connect command.
		/// </summary>
		public string ConnectCommandText {
			get { return buttonConnect.Text; }
			set {
				if (buttonConnect.Text != value) {
					buttonConnect.Text = value;
				}
			}
		}

		#endregion

		#region IsConnectCommandVisible

		/// <summary>
		/// Gets or sets whether the connect command is visible.
		/// </summary>
		public bool IsConnectCommandVisible {
			get { return buttonConnect.GetVisibility(); }
			set {
				if (buttonConnect.GetVisibility() != value) {
					buttonConnect.SetVisibility(value);
				}
			}
		}

		#endregion

		#region IsDeleteCommandVisible

		/// <summary>
		/// Gets or sets whether the delete command is visible.
		/// </summary>
		public bool IsDeleteCommandVisible {
			get { return buttonDelete.GetVisibility(); }
			set {
				if (buttonDelete.GetVisibility() != value) {
					buttonDelete.SetVisibility(value);
				}
			}
		}

		#endregion

		#region IsDeleting

		/// <summary>
		/// Gets or sets whether a package deletion is in-progress.
		/// </summary>
		public bool IsDeleting {
			get { return isDeleting; }
			set {
				if (isDeleting != value) {
					isDeleting = value;
					// Entering the deleting state swaps both buttons for the progress circle.
					// Leaving it shows both buttons again, whatever IsConnectCommandVisible or
					// IsDeleteCommandVisible was set to before.
					progress.SetVisibility(value);
					buttonConnect.SetVisibility(!value);
					buttonDelete.SetVisibility(!value);
				}
			}
		}

		#endregion

		#endregion

		#region Methods

		/// <inheritdoc/>
		protected override MBSizeF MeasureViews(MBSizeF size) {
			MBSizeF maxSizeLabel = size;
			maxSizeLabel.Width -= ContentPaddingWidth;
			MBSizeF actualLabel = label.Measure(maxSizeLabel);
			// The label is measured with the content padding removed, matching the width that
			// PositionViews gives it. If the two widths differed, the measured height and the
			// laid-out height would disagree.
			MBSizeF actual = base.MeasureViews(size);

			// The label height is added on top of the base measurement because the label is a
			// direct subview and not one of the base panel items.
			actual.Height += actualLabel.Height;
			// The button band takes its full height whenever any of its three views is visible.
			// When none is, only a small gap is kept so the label does not run into the items
			// below it.
			if (buttonConnect.GetVisibility() || buttonDelete.GetVisibility() || progress.GetVisibility()) {
				actual.Height += ButtonsHeight;
			}
			else {
				actual.Height += ButtonsHiddenSpacing;
			}
			return actual;
		}

		/// <inheritdoc/>
		protected override void PositionViews(MBSizeF size, float x, float y) {
			// The left content padding sets the x offset, and ContentPaddingWidth is removed from
			// the available width, keeping this layout in line with MeasureViews.
			var itemsX = x + ContentPaddingLeft;

			MBSizeF maxSize = size;
			maxSize.Width -= ContentPaddingWidth;

			// This is measured again here rather than cached from MeasureViews, because the size
			// passed in may differ between measuring and positioning.
			MBSizeF actualLabel = label.Measure(maxSize);
			label.SetFrame(new MBRectangleF(itemsX, y, actualLabel.Width, actualLabel.Height), false);
			y += actualLabel.Height;

			var actualConnect = MBSizeF.Empty;
			var actualDelete = MBSizeF.Empty;
			// The progress circle is always measured, even when it is hidden, because its frame is
			// set on every layout. It is made visible only through IsDeleting.
			var actualProgress = progress.Measure(maxSize);
			if (buttonConnect.GetVisibility()) {
				actualConnect = buttonConnect.Measure(maxSize);
			}
			if (buttonDelete.GetVisibility()) {
				actualDelete = buttonDelete.Measure(maxSize);
			}
			// The connect button is anchored ButtonsPadding below the top of the band and
			// stretched to the full content width. When it is hidden, its height stays zero, so
			// the frame takes no space.
			buttonConnect.SetFrame(new MBRectangleF(itemsX, y + ButtonsPadding, maxSize.Width, actualConnect.Height), false);
			// The delete button is anchored to the bottom of the band, ButtonsPadding above its
			// lower edge. For example, with a band of 120 scaled units, padding of 20 and a delete
			// height of 30, its top is y + 70. A hidden button has a zero height, which gives y +
			// 100.
			buttonDelete.SetFrame(new MBRectangleF(itemsX, y + ButtonsHeight - actualDelete.Height - ButtonsPadding, maxSize.Width, actualDelete.Height), false);
			// The progress circle is centered both ways inside the ButtonsHeight band, so it sits
			// where the two buttons would be. IsDeleting hides both buttons, so the circle never
			// overlaps them.
			progress.SetFrame(new MBRectangleF(itemsX + maxSize.Width.Center(actualProgress.Width), y + ButtonsHeight.Center(actualProgress.Height), actualProgress.Width, actualProgress.Height), false);
			// The full band height is always consumed here, even when MeasureViews reserved only
			// ButtonsHiddenSpacing because nothing in the band is visible.
			y += ButtonsHeight;

			// The base items are laid out below the label and the button band, so the base must
			// receive the advanced y.
			base.PositionViews(size, x, y);
		}

		/// <inheritdoc/>
		protected override void OnDisposed() {
			// Each subview is removed, disposed and then nulled, so a second call does nothing.
			// The base cleanup runs last, after the subviews owned by this panel are gone.
			if (label != null) {
				label.RemoveFromSuperviewAndDispose();
				label = null;
			}

			if (buttonConnect != null) {
				buttonConnect.RemoveFromSuperviewAndDispose();
				buttonConnect = null;
			}

			if (buttonDelete != null) {
				buttonDelete.RemoveFromSuperviewAndDispose();
				buttonDelete = null;
			}

			if (progress != null) {
				progress.RemoveFromSuperviewAndDispose();
				progress = null;
			}

			base.OnDisposed();
		}

		/// <summary>
		/// Initializes the theme for this panel based upon its <see cref="MBDynamicTableViewCell" />.
		/// </summary>
		private void InitializeTheme() {
			this.SetBackground(Colors.Transparent);
			label = new MBLabel {
				Font = Fonts.FontSmall,
				TextColor = Colors.TableViewPanelText,
				TextFlow = MBTextFlow.WordWrap
			};
			AddSubview(label);
			// Cell is read here, so this constructor requires a non-null cell, even though the
			// cell parameter is documented as allowing null.
			var buttonPaletteColor = Cell.PaletteColor;
			// The connect button is filled with a faint tint of the cell palette color and gets a
			// stronger tint while pressed. The border and text keep the full palette color.
			var buttonPaletteColorBackground = buttonPaletteColor.Transparent(0.1f);
			var buttonPaletteColorBackgroundPress = buttonPaletteColor.Transparent(0.35f);
			buttonConnect = new MBButton {
				BackgroundColor = buttonPaletteColorBackground,
				BackgroundPressColor = buttonPaletteColorBackgroundPress,
				BorderColor = buttonPaletteColor,
				BorderPressColor = buttonPaletteColor,
				BorderThickness = new MBThickness(2, 2, 2, 2),
				TextFont = Fonts.FontMediumBold,
				Padding = new MBThickness(10,0,10,0),
				TextColor = buttonPaletteColor,
				TextPressColor = buttonPaletteColor
			};
			// Both buttons start hidden and are shown only through the visibility properties. The
			// progress circle is left at its default visibility.
			buttonConnect.SetVisibility(false);
			AddSubview(buttonConnect);
			buttonDelete = new MBTextButton {
				Font = Fonts.FontSmallBold,
				Text = Strings.CommandDontNeedThisAnymore,
				TextColor = buttonPaletteColor,
				TextPressColor = buttonPaletteColorBackgroundPress
			};
			buttonDelete.SetVisibility(false);
			AddSubview(buttonDelete);
			progress = new MBProgressCircle {
				ColorStart = buttonPaletteColor,
				ColorEnd = buttonPaletteColor.Transparent(0.25f),
				SquareSize = MBMetrics.Scale(40)
			};
			AddSubview(progress);
		}

		#endregion

	}
}
