/*
 * Presents one bill receipt as a help row: a biller or bill name as Title, then a Details line
 * built from the date and the receipt's hold flag and status. It also gives an amount that is
 * hidden for canceled or aborted payments. Any receipt change re-raises every property. The logo
 * is requested lazily and only when the receipt has a LogoId. Disposing unsubscribes from both the
 * receipt and the logo.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Help
{
	public class HelpPaymentViewModel : ViewModel
	{
		#region Fields
		
		private readonly BillReceipt receipt;
		private Logo logo;
		private Boolean logoLoading;
		
		#endregion
		#region Constructors
		
		public HelpPaymentViewModel(BillReceipt receipt)
			: base()
		{
			this.receipt = receipt;
			this.receipt.PropertyChanged += this.OnReceiptPropertyChanged;
		}
		#endregion
		#region Properties

		public BillReceipt Receipt
		{
			get { return this.receipt; }
		}
		
		public String Title
		{
			get
			{
				// Falls back to the bill's name when the biller name is null or empty.
				if (String.IsNullOrEmpty(this.receipt.BillerDisplayName))
				{
					return this.receipt.BillDisplayName;
				}
				
				return this.receipt.BillerDisplayName;
			}
		}
		
		public String Details
		{
			get
			{
				// Details holds two lines: the formatted display date, a CRLF, then one status
				// phrase.
				var details = this.receipt.DisplayDate.ToDayMonthDateOrdinalString();
				details += "\r\n";
				
				// A held payment shows the on-hold text whatever its Status is.
				if (this.receipt.Hold)
				{
					details += Strings.RecentPaymentOnHold;
				}
				else
				{
					switch (this.receipt.Status)
					{
						case BillReceiptStatus.Aborted:
						{
							details += Strings.RecentPaymentAborted;
							break;
						}
						case BillReceiptStatus.Canceled:
						{
							details += Strings.RecentPaymentCanceled;
							break;
						}
						case BillReceiptStatus.Completed:
						{
							details += Strings.RecentPaymentCompleted;
							break;
						}
						case BillReceiptStatus.Processing:
						{
							details += Strings.RecentPaymentProcessing;
							break;
						}
						case BillReceiptStatus.Scheduled:
						{
							details += Strings.RecentPaymentScheduled;
							break;
						}
						default:
						{
							// Any status without a case here makes the getter throw, so a new
							// status value needs its own case and string.
							throw new ArgumentOutOfRangeException("status");
						}
					}
				}
				
				return details;
			}
		}
		
		public BillReceiptStatus Status
		{
			get { return this.receipt.Status; }
		}
		
		public Logo Logo
		{
			get
			{
				// Skips the request when the receipt has no LogoId, so such rows keep a null logo.
				// Otherwise the first read starts one request and logoLoading blocks duplicates
				// until the callback sets the logo.
				if (this.logo == null && !this.logoLoading && !this.IsDisposed && !String.IsNullOrEmpty(this.receipt.LogoId))
				{
					this.logoLoading = true;
					Client.LoadLogo
					(
						this.receipt,
						(logo) =>
						{
							this.logoLoading = false;
							this.Logo = logo;
						}
					);
				}
				
				return this.logo;
			}
			private set
			{
				if (this.logo != value)
				{
					if (this.logo != null)
					{
						this.logo.PropertyChanged -= this.OnLogoPropertyChanged;
					}
					
					this.logo = value;
					
					if (this.logo != null)
					{
						this.logo.PropertyChanged += this.OnLogoPropertyChanged;
					}
					
					this.OnPropertyChanged("Logo");
				}
			}
		}
		
		public Decimal? Amount
		{
			get
			{
				// Canceled and aborted payments show no amount; every other status shows the
				// amount paid including fees, which may itself be null.
				switch (this.receipt.Status)
				{
					case BillReceiptStatus.Canceled:
					case BillReceiptStatus.Aborted:
					{
						return null;
					}
					default:
					{
						return this.receipt?.AmountPaidIncludingFees;
					}
				}
			}
		}

		public String AmountText
		{
			get
			{
				// Same status rule as Amount. A present value is formatted with ToCurrencyUsd; a
				// missing value yields null.
				switch (this.receipt.Status)
				{
					case BillReceiptStatus.Canceled:
					case BillReceiptStatus.Aborted:
					{
						return null;
					}
					default:
					{
						var amt = this.receipt.AmountPaidIncludingFees;
							
						if (amt.HasValue)
						{
							return amt.Value.ToCurrencyUsd();
						}
							
						return null;
					}
				}
			}
		}
		#endregion
		#region Methods
		
		protected override void OnDisposed()
		{
			this.receipt.PropertyChanged -= this.OnReceiptPropertyChanged;
			
			this.Logo = null;
			
			base.OnDisposed();
		}
		#endregion
		#region Handlers
		
		/// <summary>
		/// Re-raises every property, because Title, Details, Status, Amount and AmountText all
		/// derive from receipt fields.
		/// </summary>
		private void OnReceiptPropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			this.OnPropertyChanged("");
		}

		private void OnLogoPropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Data":
				{
					this.OnPropertyChanged("Logo");
					break;
				}
			}
		}
		#endregion
	}
}
