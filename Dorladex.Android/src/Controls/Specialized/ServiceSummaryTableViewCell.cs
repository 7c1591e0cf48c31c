/*
 * Adapts an MBServiceSummaryTableViewCell view to data binding. Each bill, balance, payment and
 * pay-bill display value is a property that reads and writes the view directly, and it is paired
 * with a binding property that owns a Data.Binding aimed at it. The table source calls the
 * Update...Binding methods on every render: the first call creates a binding through the matching
 * property setter, and later calls retarget that same binding to the new source and refresh it.
 * Clicks on the view's buttons are forwarded to the assigned commands, and OnDisposed releases
 * every binding and unhooks those click handlers.
 */
using System;
using System.Windows.Input;

namespace Dorladex.Controls.Specialized
{
	internal class ServiceSummaryTableViewCell : TableViewCell
	{
		/// <summary>
		/// The commands are held here rather than on the view; the click handlers read these fields
		/// when a button on the view is pressed.
		/// </summary>
		private ICommand addNicknameCommand;

		private ICommand payBillCommand;

		/// <summary>
		/// Each binding field is owned by this cell. It is disposed when it is replaced through its
		/// property or when the cell is disposed, and the Update...Binding methods reuse it once it
		/// exists.
		/// </summary>
		private Data.Binding hasBalanceBinding;

		private Data.Binding hasBillBinding;

		private Data.Binding balanceImageBinding;

		private Data.Binding balanceTextBinding;

		private Data.Binding balanceDetailsBinding;

		private Data.Binding billImageBinding;

		private Data.Binding billTextBinding;

		private Data.Binding billDetailsBinding;

		private Data.Binding hasPaymentBinding;

		private Data.Binding paymentImageBinding;

		private Data.Binding paymentTextBinding;

		private Data.Binding paymentDetailsBinding;

		private Data.Binding payBillTextBinding;

		private Data.Binding isPayBillVisibleBinding;

		private Data.Binding isAddNicknameVisibleBinding;

		/// <summary>
		/// The view handed to the base constructor is the MBServiceSummaryTableViewCell that the
		/// View property casts back to. InitializeTheme then hooks that view's click events.
		/// </summary>
		public ServiceSummaryTableViewCell()
			: base(new MBServiceSummaryTableViewCell())
		{
			InitializeTheme();
		}

		/// <summary>
		/// Hides the base View with the concrete view type, so the display properties below can
		/// reach the view's members without a cast at each use.
		/// </summary>
		public new MBServiceSummaryTableViewCell View
		{
			get
			{
				return (MBServiceSummaryTableViewCell)base.View;
			}
		}

		public ICommand AddNicknameCommand
		{
			get
			{
				return addNicknameCommand;
			}
			set
			{
				// ICommand has no overloaded !=, so this is a reference comparison; assigning the
				// same instance again raises no change notification.
				if (addNicknameCommand != value)
				{
					addNicknameCommand = value;
					OnPropertyChanged("AddNicknameCommand");
				}
			}
		}

		public ICommand PayBillCommand
		{
			get
			{
				return payBillCommand;
			}
			set
			{
				if (payBillCommand != value)
				{
					payBillCommand = value;
					OnPropertyChanged("PayBillCommand");
				}
			}
		}

		/// <summary>
		/// Display properties like this one keep no field of their own. The view holds the value,
		/// and the comparison skips the write and the notification when a binding pushes a value
		/// that is already shown.
		/// </summary>
		public bool IsAddNicknameVisible
		{
			get
			{
				return View.IsAddNicknameVisible;
			}
			set
			{
				if (View.IsAddNicknameVisible != value)
				{
					View.IsAddNicknameVisible = value;
					OnPropertyChanged("IsAddNicknameVisible");
				}
			}
		}

		public Data.Binding IsAddNicknameVisibleBinding
		{
			get
			{
				return isAddNicknameVisibleBinding;
			}
			set
			{
				// A replaced binding is disposed before the new one is stored, so a binding
				// assigned here belongs to the cell from then on; assigning null only disposes the
				// old one.
				if (isAddNicknameVisibleBinding != value)
				{
					if (isAddNicknameVisibleBinding != null)
					{
						isAddNicknameVisibleBinding.Dispose();
					}
					isAddNicknameVisibleBinding = value;
					if (isAddNicknameVisibleBinding != null)
					{
						// Target and TargetPath are set before UpdateTarget so that the refresh
						// writes into IsAddNicknameVisible on this cell. The path string must
						// match that property's name exactly.
						isAddNicknameVisibleBinding.Target = this;
						isAddNicknameVisibleBinding.TargetPath = "IsAddNicknameVisible";
						isAddNicknameVisibleBinding.UpdateTarget();
					}
					// Also raised when the binding is set to null, so observers see it removed
					// during disposal.
					OnPropertyChanged("IsAddNicknameVisibleBinding");
				}
			}
		}

		/// <summary>
		/// string != compares contents, so setting equal text from a different string instance
		/// neither rewrites the view nor notifies.
		/// </summary>
		public string PayBillText
		{
			get
			{
				return View.PayBillText;
			}
			set
			{
				if (View.PayBillText != value)
				{
					View.PayBillText = value;
					OnPropertyChanged("PayBillText");
				}
			}
		}

		/// <summary>
		/// Same dispose-then-attach order as IsAddNicknameVisibleBinding, aimed at PayBillText.
		/// </summary>
		public Data.Binding PayBillTextBinding
		{
			get
			{
				return payBillTextBinding;
			}
			set
			{
				if (payBillTextBinding != value)
				{
					if (payBillTextBinding != null)
					{
						payBillTextBinding.Dispose();
					}
					payBillTextBinding = value;
					if (payBillTextBinding != null)
					{
						payBillTextBinding.Target = this;
						payBillTextBinding.TargetPath = "PayBillText";
						payBillTextBinding.UpdateTarget();
					}
					OnPropertyChanged("PayBillTextBinding");
				}
			}
		}

		/// <summary>
		/// Bound from the item's IsPayBillCommandVisible when the table source renders the cell.
		/// </summary>
		public bool IsPayBillVisible
		{
			get
			{
				return View.IsPayBillVisible;
			}
			set
			{
				if (View.IsPayBillVisible != value)
				{
					View.IsPayBillVisible = value;
					OnPropertyChanged("IsPayBillVisible");
				}
			}
		}

		/// <summary>
		/// Attaches its binding to IsPayBillVisible; any earlier binding is disposed before the new
		/// one takes over.
		/// </summary>
		public Data.Binding IsPayBillVisibleBinding
		{
			get
			{
				return isPayBillVisibleBinding;
			}
			set
			{
				if (isPayBillVisibleBinding != value)
				{
					if (isPayBillVisibleBinding != null)
					{
						isPayBillVisibleBinding.Dispose();
					}
					isPayBillVisibleBinding = value;
					if (isPayBillVisibleBinding != null)
					{
						isPayBillVisibleBinding.Target = this;
						isPayBillVisibleBinding.TargetPath = "IsPayBillVisible";
						isPayBillVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged("IsPayBillVisibleBinding");
				}
			}
		}

		/// <summary>
		/// Bound from the item's HasBalance, which is the same flag the table source uses to add 60
		/// to the row height.
		/// </summary>
		public bool HasBalance
		{
			get
			{
				return View.HasBalance;
			}
			set
			{
				if (View.HasBalance != value)
				{
					View.HasBalance = value;
					OnPropertyChanged("HasBalance");
				}
			}
		}

		/// <summary>
		/// Owns the HasBalance binding; UpdateHasBalanceBinding goes through this setter only when
		/// no binding exists yet.
		/// </summary>
		public Data.Binding HasBalanceBinding
		{
			get
			{
				return hasBalanceBinding;
			}
			set
			{
				if (hasBalanceBinding != value)
				{
					if (hasBalanceBinding != null)
					{
						hasBalanceBinding.Dispose();
					}
					hasBalanceBinding = value;
					if (hasBalanceBinding != null)
					{
						hasBalanceBinding.Target = this;
						hasBalanceBinding.TargetPath = "HasBalance";
						hasBalanceBinding.UpdateTarget();
					}
					OnPropertyChanged("HasBalanceBinding");
				}
			}
		}

		/// <summary>
		/// Bound from the item's HasBill, which also adds 60 to the row height in the table source.
		/// </summary>
		public bool HasBill
		{
			get
			{
				return View.HasBill;
			}
			set
			{
				if (View.HasBill != value)
				{
					View.HasBill = value;
					OnPropertyChanged("HasBill");
				}
			}
		}

		/// <summary>
		/// Owns the HasBill binding, with the same dispose-then-attach order as the other binding
		/// properties.
		/// </summary>
		public Data.Binding HasBillBinding
		{
			get
			{
				return hasBillBinding;
			}
			set
			{
				if (hasBillBinding != value)
				{
					if (hasBillBinding != null)
					{
						hasBillBinding.Dispose();
					}
					hasBillBinding = value;
					if (hasBillBinding != null)
					{
						hasBillBinding.Target = this;
						hasBillBinding.TargetPath = "HasBill";
						hasBillBinding.UpdateTarget();
					}
					OnPropertyChanged("HasBillBinding");
				}
			}
		}

		public MBImage BalanceImage
		{
			get
			{
				return View.BalanceImage;
			}
			set
			{
				// Images are compared with the two-argument MBImage.Equals rather than !=. The
				// incoming value comes from BalanceTypeToImageConverter, which the table source
				// supplies.
				if (!MBImage.Equals(View.BalanceImage, value))
				{
					View.BalanceImage = value;
					OnPropertyChanged("BalanceImage");
				}
			}
		}

		/// <summary>
		/// Owns the binding whose source path is the item's BalanceType, which is turned into an
		/// image by the converter on the binding.
		/// </summary>
		public Data.Binding BalanceImageBinding
		{
			get
			{
				return balanceImageBinding;
			}
			set
			{
				if (balanceImageBinding != value)
				{
					if (balanceImageBinding != null)
					{
						balanceImageBinding.Dispose();
					}
					balanceImageBinding = value;
					if (balanceImageBinding != null)
					{
						balanceImageBinding.Target = this;
						balanceImageBinding.TargetPath = "BalanceImage";
						balanceImageBinding.UpdateTarget();
					}
					OnPropertyChanged("BalanceImageBinding");
				}
			}
		}

		/// <summary>
		/// Holds the item's BalanceText, written straight into the view.
		/// </summary>
		public string BalanceText
		{
			get
			{
				return View.BalanceText;
			}
			set
			{
				if (View.BalanceText != value)
				{
					View.BalanceText = value;
					OnPropertyChanged("BalanceText");
				}
			}
		}

		/// <summary>
		/// Owns the BalanceText binding; the previous binding is disposed before the new one is
		/// wired.
		/// </summary>
		public Data.Binding BalanceTextBinding
		{
			get
			{
				return balanceTextBinding;
			}
			set
			{
				if (balanceTextBinding != value)
				{
					if (balanceTextBinding != null)
					{
						balanceTextBinding.Dispose();
					}
					balanceTextBinding = value;
					if (balanceTextBinding != null)
					{
						balanceTextBinding.Target = this;
						balanceTextBinding.TargetPath = "BalanceText";
						balanceTextBinding.UpdateTarget();
					}
					OnPropertyChanged("BalanceTextBinding");
				}
			}
		}

		/// <summary>
		/// Bound from the item's BalanceDetails; equal strings skip both the view write and the
		/// notification.
		/// </summary>
		public string BalanceDetails
		{
			get
			{
				return View.BalanceDetails;
			}
			set
			{
				if (View.BalanceDetails != value)
				{
					View.BalanceDetails = value;
					OnPropertyChanged("BalanceDetails");
				}
			}
		}

		/// <summary>
		/// Owns the BalanceDetails binding and follows the same replace-and-dispose rule.
		/// </summary>
		public Data.Binding BalanceDetailsBinding
		{
			get
			{
				return balanceDetailsBinding;
			}
			set
			{
				if (balanceDetailsBinding != value)
				{
					if (balanceDetailsBinding != null)
					{
						balanceDetailsBinding.Dispose();
					}
					balanceDetailsBinding = value;
					if (balanceDetailsBinding != null)
					{
						balanceDetailsBinding.Target = this;
						balanceDetailsBinding.TargetPath = "BalanceDetails";
						balanceDetailsBinding.UpdateTarget();
					}
					OnPropertyChanged("BalanceDetailsBinding");
				}
			}
		}

		/// <summary>
		/// Fed from the item's BillDueDate through the DateTimeToImageConverter that the table
		/// source supplies.
		/// </summary>
		public MBImage BillImage
		{
			get
			{
				return View.BillImage;
			}
			set
			{
				if (!MBImage.Equals(View.BillImage, value))
				{
					View.BillImage = value;
					OnPropertyChanged("BillImage");
				}
			}
		}

		/// <summary>
		/// Owns the BillImage binding. The converter lives on the binding and is replaced each time
		/// UpdateBillImageBinding runs.
		/// </summary>
		public Data.Binding BillImageBinding
		{
			get
			{
				return billImageBinding;
			}
			set
			{
				if (billImageBinding != value)
				{
					if (billImageBinding != null)
					{
						billImageBinding.Dispose();
					}
					billImageBinding = value;
					if (billImageBinding != null)
					{
						billImageBinding.Target = this;
						billImageBinding.TargetPath = "BillImage";
						billImageBinding.UpdateTarget();
					}
					OnPropertyChanged("BillImageBinding");
				}
			}
		}

		/// <summary>
		/// Bound from the item's BillText.
		/// </summary>
		public string BillText
		{
			get
			{
				return View.BillText;
			}
			set
			{
				if (View.BillText != value)
				{
					View.BillText = value;
					OnPropertyChanged("BillText");
				}
			}
		}

		/// <summary>
		/// Owns the BillText binding, with the same dispose-then-attach order.
		/// </summary>
		public Data.Binding BillTextBinding
		{
			get
			{
				return billTextBinding;
			}
			set
			{
				if (billTextBinding != value)
				{
					if (billTextBinding != null)
					{
						billTextBinding.Dispose();
					}
					billTextBinding = value;
					if (billTextBinding != null)
					{
						billTextBinding.Target = this;
						billTextBinding.TargetPath = "BillText";
						billTextBinding.UpdateTarget();
					}
					OnPropertyChanged("BillTextBinding");
				}
			}
		}

		/// <summary>
		/// Bound from the item's BillDetails; equal strings leave the view untouched.
		/// </summary>
		public string BillDetails
		{
			get
			{
				return View.BillDetails;
			}
			set
			{
				if (View.BillDetails != value)
				{
					View.BillDetails = value;
					OnPropertyChanged("BillDetails");
				}
			}
		}

		/// <summary>
		/// Owns the BillDetails binding.
		/// </summary>
		public Data.Binding BillDetailsBinding
		{
			get
			{
				return billDetailsBinding;
			}
			set
			{
				if (billDetailsBinding != value)
				{
					if (billDetailsBinding != null)
					{
						billDetailsBinding.Dispose();
					}
					billDetailsBinding = value;
					if (billDetailsBinding != null)
					{
						billDetailsBinding.Target = this;
						billDetailsBinding.TargetPath = "BillDetails";
						billDetailsBinding.UpdateTarget();
					}
					OnPropertyChanged("BillDetailsBinding");
				}
			}
		}

		/// <summary>
		/// Bound from HasPayment, the third flag that adds 60 to the row height in the table
		/// source.
		/// </summary>
		public bool HasPayment
		{
			get
			{
				return View.HasPayment;
			}
			set
			{
				if (View.HasPayment != value)
				{
					View.HasPayment = value;
					OnPropertyChanged("HasPayment");
				}
			}
		}

		/// <summary>
		/// Owns the HasPayment binding.
		/// </summary>
		public Data.Binding HasPaymentBinding
		{
			get
			{
				return hasPaymentBinding;
			}
			set
			{
				if (hasPaymentBinding != value)
				{
					if (hasPaymentBinding != null)
					{
						hasPaymentBinding.Dispose();
					}
					hasPaymentBinding = value;
					if (hasPaymentBinding != null)
					{
						hasPaymentBinding.Target = this;
						hasPaymentBinding.TargetPath = "HasPayment";
						hasPaymentBinding.UpdateTarget();
					}
					OnPropertyChanged("HasPaymentBinding");
				}
			}
		}

		/// <summary>
		/// Fed from the item's PaymentDate through DateTimeToImageConverter and compared with
		/// MBImage.Equals, as the other images are.
		/// </summary>
		public MBImage PaymentImage
		{
			get
			{
				return View.PaymentImage;
			}
			set
			{
				if (!MBImage.Equals(View.PaymentImage, value))
				{
					View.PaymentImage = value;
					OnPropertyChanged("PaymentImage");
				}
			}
		}

		/// <summary>
		/// Owns the PaymentImage binding.
		/// </summary>
		public Data.Binding PaymentImageBinding
		{
			get
			{
				return paymentImageBinding;
			}
			set
			{
				if (paymentImageBinding != value)
				{
					if (paymentImageBinding != null)
					{
						paymentImageBinding.Dispose();
					}
					paymentImageBinding = value;
					if (paymentImageBinding != null)
					{
						paymentImageBinding.Target = this;
						paymentImageBinding.TargetPath = "PaymentImage";
						paymentImageBinding.UpdateTarget();
					}
					OnPropertyChanged("PaymentImageBinding");
				}
			}
		}

		/// <summary>
		/// Bound from the item's PaymentText.
		/// </summary>
		public string PaymentText
		{
			get
			{
				return View.PaymentText;
			}
			set
			{
				if (View.PaymentText != value)
				{
					View.PaymentText = value;
					OnPropertyChanged("PaymentText");
				}
			}
		}

		/// <summary>
		/// Owns the PaymentText binding.
		/// </summary>
		public Data.Binding PaymentTextBinding
		{
			get
			{
				return paymentTextBinding;
			}
			set
			{
				if (paymentTextBinding != value)
				{
					if (paymentTextBinding != null)
					{
						paymentTextBinding.Dispose();
					}
					paymentTextBinding = value;
					if (paymentTextBinding != null)
					{
						paymentTextBinding.Target = this;
						paymentTextBinding.TargetPath = "PaymentText";
						paymentTextBinding.UpdateTarget();
					}
					OnPropertyChanged("PaymentTextBinding");
				}
			}
		}

		/// <summary>
		/// Bound from the item's PaymentDetails.
		/// </summary>
		public string PaymentDetails
		{
			get
			{
				return View.PaymentDetails;
			}
			set
			{
				if (View.PaymentDetails != value)
				{
					View.PaymentDetails = value;
					OnPropertyChanged("PaymentDetails");
				}
			}
		}

		/// <summary>
		/// Owns the PaymentDetails binding; it is released in OnDisposed like the others.
		/// </summary>
		public Data.Binding PaymentDetailsBinding
		{
			get
			{
				return paymentDetailsBinding;
			}
			set
			{
				if (paymentDetailsBinding != value)
				{
					if (paymentDetailsBinding != null)
					{
						paymentDetailsBinding.Dispose();
					}
					paymentDetailsBinding = value;
					if (paymentDetailsBinding != null)
					{
						paymentDetailsBinding.Target = this;
						paymentDetailsBinding.TargetPath = "PaymentDetails";
						paymentDetailsBinding.UpdateTarget();
					}
					OnPropertyChanged("PaymentDetailsBinding");
				}
			}
		}

		/// <summary>
		/// Set directly from the item's IsFirstRun in OnRendered rather than bound. The setter
		/// writes to the view with no change check and raises no notification.
		/// </summary>
		public bool IsLinkBillers
		{
			get
			{
				return View.IsLinkBillers;
			}
			set
			{
				View.IsLinkBillers = value;
			}
		}

		/// <summary>
		/// The two-argument overloads pass a null converter, so calling one on an existing binding
		/// also clears any converter that was set earlier.
		/// </summary>
		public void UpdateHasBalanceBinding(object source, string sourcePath)
		{
			UpdateHasBalanceBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Creates the binding on first use and reuses it afterwards. A cell rendered again for a
		/// new item therefore keeps one binding per property instead of disposing and rebuilding it
		/// each time.
		/// </summary>
		public void UpdateHasBalanceBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (hasBalanceBinding == null)
			{
				// Assigning through the HasBalanceBinding property rather than the field is what
				// sets the target, the path and the first refresh.
				HasBalanceBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				// Returns here because the setter has already refreshed the target.
				return;
			}
			// The existing binding is retargeted in place. No HasBalanceBinding notification is
			// raised, because the binding object stays the same.
			hasBalanceBinding.Converter = converter;
			hasBalanceBinding.Source = source;
			hasBalanceBinding.SourcePath = sourcePath;
			// The refresh is explicit on this path because no setter runs to call UpdateTarget.
			hasBalanceBinding.UpdateTarget();
		}

		public void UpdateHasBillBinding(object source, string sourcePath)
		{
			UpdateHasBillBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Same create-or-retarget logic, for HasBill.
		/// </summary>
		public void UpdateHasBillBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (hasBillBinding == null)
			{
				HasBillBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			hasBillBinding.Converter = converter;
			hasBillBinding.Source = source;
			hasBillBinding.SourcePath = sourcePath;
			hasBillBinding.UpdateTarget();
		}

		public void UpdateBalanceImageBinding(object source, string sourcePath)
		{
			UpdateBalanceImageBinding(source, sourcePath, null);
		}

		/// <summary>
		/// OnRendered calls this with a new BalanceTypeToImageConverter on each render, and that
		/// converter replaces the previous one on the reused binding.
		/// </summary>
		public void UpdateBalanceImageBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (balanceImageBinding == null)
			{
				BalanceImageBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			balanceImageBinding.Converter = converter;
			balanceImageBinding.Source = source;
			balanceImageBinding.SourcePath = sourcePath;
			balanceImageBinding.UpdateTarget();
		}

		public void UpdateBalanceTextBinding(object source, string sourcePath)
		{
			UpdateBalanceTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-retarget for BalanceText; OnRendered calls it with no converter.
		/// </summary>
		public void UpdateBalanceTextBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (balanceTextBinding == null)
			{
				BalanceTextBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			balanceTextBinding.Converter = converter;
			balanceTextBinding.Source = source;
			balanceTextBinding.SourcePath = sourcePath;
			balanceTextBinding.UpdateTarget();
		}

		public void UpdateBalanceDetailsBinding(object source, string sourcePath)
		{
			UpdateBalanceDetailsBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-retarget for BalanceDetails.
		/// </summary>
		public void UpdateBalanceDetailsBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (balanceDetailsBinding == null)
			{
				BalanceDetailsBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			balanceDetailsBinding.Converter = converter;
			balanceDetailsBinding.Source = source;
			balanceDetailsBinding.SourcePath = sourcePath;
			balanceDetailsBinding.UpdateTarget();
		}

		public void UpdateBillImageBinding(object source, string sourcePath)
		{
			UpdateBillImageBinding(source, sourcePath, null);
		}

		/// <summary>
		/// OnRendered calls this with a fresh DateTimeToImageConverter and BillDueDate as the
		/// source path.
		/// </summary>
		public void UpdateBillImageBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (billImageBinding == null)
			{
				BillImageBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			billImageBinding.Converter = converter;
			billImageBinding.Source = source;
			billImageBinding.SourcePath = sourcePath;
			billImageBinding.UpdateTarget();
		}

		public void UpdateBillTextBinding(object source, string sourcePath)
		{
			UpdateBillTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-retarget for BillText.
		/// </summary>
		public void UpdateBillTextBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (billTextBinding == null)
			{
				BillTextBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			billTextBinding.Converter = converter;
			billTextBinding.Source = source;
			billTextBinding.SourcePath = sourcePath;
			billTextBinding.UpdateTarget();
		}

		public void UpdateBillDetailsBinding(object source, string sourcePath)
		{
			UpdateBillDetailsBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-retarget for BillDetails.
		/// </summary>
		public void UpdateBillDetailsBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (billDetailsBinding == null)
			{
				BillDetailsBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			billDetailsBinding.Converter = converter;
			billDetailsBinding.Source = source;
			billDetailsBinding.SourcePath = sourcePath;
			billDetailsBinding.UpdateTarget();
		}

		public void UpdateHasPaymentBinding(object source, string sourcePath)
		{
			UpdateHasPaymentBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-retarget for HasPayment.
		/// </summary>
		public void UpdateHasPaymentBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (hasPaymentBinding == null)
			{
				HasPaymentBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			hasPaymentBinding.Converter = converter;
			hasPaymentBinding.Source = source;
			hasPaymentBinding.SourcePath = sourcePath;
			hasPaymentBinding.UpdateTarget();
		}

		public void UpdatePaymentImageBinding(object source, string sourcePath)
		{
			UpdatePaymentImageBinding(source, sourcePath, null);
		}

		/// <summary>
		/// OnRendered calls this with PaymentDate as the source path and a
		/// DateTimeToImageConverter.
		/// </summary>
		public void UpdatePaymentImageBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (paymentImageBinding == null)
			{
				PaymentImageBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			paymentImageBinding.Converter = converter;
			paymentImageBinding.Source = source;
			paymentImageBinding.SourcePath = sourcePath;
			paymentImageBinding.UpdateTarget();
		}

		public void UpdatePaymentTextBinding(object source, string sourcePath)
		{
			UpdatePaymentTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-retarget for PaymentText.
		/// </summary>
		public void UpdatePaymentTextBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (paymentTextBinding == null)
			{
				PaymentTextBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			paymentTextBinding.Converter = converter;
			paymentTextBinding.Source = source;
			paymentTextBinding.SourcePath = sourcePath;
			paymentTextBinding.UpdateTarget();
		}

		public void UpdatePaymentDetailsBinding(object source, string sourcePath)
		{
			UpdatePaymentDetailsBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-retarget for PaymentDetails.
		/// </summary>
		public void UpdatePaymentDetailsBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (paymentDetailsBinding == null)
			{
				PaymentDetailsBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			paymentDetailsBinding.Converter = converter;
			paymentDetailsBinding.Source = source;
			paymentDetailsBinding.SourcePath = sourcePath;
			paymentDetailsBinding.UpdateTarget();
		}

		public void UpdatePayBillTextBinding(object source, string sourcePath)
		{
			UpdatePayBillTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-retarget for PayBillText, sourced from the item's PayBillCommandText.
		/// </summary>
		public void UpdatePayBillTextBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (payBillTextBinding == null)
			{
				PayBillTextBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			payBillTextBinding.Converter = converter;
			payBillTextBinding.Source = source;
			payBillTextBinding.SourcePath = sourcePath;
			payBillTextBinding.UpdateTarget();
		}

		public void UpdateIsPayBillVisibleBinding(object source, string sourcePath)
		{
			UpdateIsPayBillVisibleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-retarget for IsPayBillVisible, sourced from IsPayBillCommandVisible.
		/// </summary>
		public void UpdateIsPayBillVisibleBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (isPayBillVisibleBinding == null)
			{
				IsPayBillVisibleBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			isPayBillVisibleBinding.Converter = converter;
			isPayBillVisibleBinding.Source = source;
			isPayBillVisibleBinding.SourcePath = sourcePath;
			isPayBillVisibleBinding.UpdateTarget();
		}

		public void UpdateIsAddNicknameVisibleBinding(object source, string sourcePath)
		{
			UpdateIsAddNicknameVisibleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-retarget for IsAddNicknameVisible, sourced from IsAddNicknameCommandVisible.
		/// </summary>
		public void UpdateIsAddNicknameVisibleBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			if (isAddNicknameVisibleBinding == null)
			{
				IsAddNicknameVisibleBinding = new Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
				return;
			}
			isAddNicknameVisibleBinding.Converter = converter;
			isAddNicknameVisibleBinding.Source = source;
			isAddNicknameVisibleBinding.SourcePath = sourcePath;
			isAddNicknameVisibleBinding.UpdateTarget();
		}

		/// <summary>
		/// Setting each binding property to null runs its setter, which disposes the binding and
		/// raises a change notification. The click handlers are removed afterwards so the view no
		/// longer calls into this cell, and base disposal runs last.
		/// </summary>
		protected override void OnDisposed()
		{
			HasBalanceBinding = null;
			HasBillBinding = null;
			HasPaymentBinding = null;
			BalanceImageBinding = null;
			BalanceTextBinding = null;
			BalanceDetailsBinding = null;
			BillImageBinding = null;
			BillTextBinding = null;
			BillDetailsBinding = null;
			IsAddNicknameVisibleBinding = null;
			IsPayBillVisibleBinding = null;
			PayBillTextBinding = null;
			PaymentImageBinding = null;
			PaymentTextBinding = null;
			PaymentDetailsBinding = null;
			// Removes the same handlers that InitializeTheme added; the event names must match the
			// ones used there.
			View.AddNicknamedClicked -= OnAddNicknameClicked;
			View.PayBillClicked -= OnPayBillClicked;
			base.OnDisposed();
		}

		/// <summary>
		/// Runs the command that the table source last assigned, with a null parameter; nothing
		/// happens when no command is set.
		/// </summary>
		private void OnAddNicknameClicked(object sender, EventArgs e)
		{
			this.addNicknameCommand?.Execute(null);
		}

		/// <summary>
		/// Forwards the pay-bill button the same way, using the command copied from the item on the
		/// last render.
		/// </summary>
		private void OnPayBillClicked(object sender, EventArgs e)
		{
			this.payBillCommand?.Execute(null);
		}

		/// <summary>
		/// Hooks the view's click events once per cell; OnDisposed is where they are removed.
		/// </summary>
		private void InitializeTheme()
		{
			View.AddNicknamedClicked += OnAddNicknameClicked;
			View.PayBillClicked += OnPayBillClicked;
		}
	}
}
