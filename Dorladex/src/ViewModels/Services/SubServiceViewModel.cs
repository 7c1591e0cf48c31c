using System;
using System.ComponentModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services
{
	/// <summary>
	///     Represents a screen that shows a biller sub service.
	/// </summary>
	public class SubServiceViewModel : ViewModel
	{
		#region Constructors

		private readonly Biller biller;
		private readonly SubService sub;
		private bool operationPending;

		/// <summary>
		///     Initializes a new instance of the <see cref="SubServiceViewModel" /> class.
		/// </summary>
		public SubServiceViewModel(Biller biller, SubService sub)
		{
			this.biller = biller;
			this.sub = sub;
			// The constructor subscribes, so every instance must be disposed or the sub-service
			// keeps it alive.
			this.sub.PropertyChanged += OnSubServicePropertyChanged;
		}

		#endregion

		#region Properties

		/// <summary>
		///     Gets the category of the parent biller.
		/// </summary>
		public BillerCategory BillerCategory => biller.Category;

		/// <summary>
		///     Gets the sub service.
		/// </summary>
		public SubService SubService => sub;

		/// <summary>
		///     Gets a value indicating whether this instance is biller hidden.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is biller hidden; otherwise, <c>false</c>.
		/// </value>
		public bool IsHidden => sub.GetIsHidden();

		/// <summary>
		///     Gets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title => sub.DisplayName;

		/// <summary>
		///     Gets the details.
		/// </summary>
		/// <value>The details.</value>
		public string Details
		{
			get
			{
				var value = string.Empty;

				// Bill and credit card entries show the nickname, or the bill name when the
				// nickname is blank, then either the removed text or the latest payment.
				if (sub.Type == SubServiceType.Bill || sub.Type == SubServiceType.CreditCard)
				{
					if (string.IsNullOrWhiteSpace(sub.BillNickname))
					{
						value += sub.BillName;
					}
					else
					{
						value += sub.BillNickname;
					}
					if (sub.Removed != null)
					{
						value += Strings.SubServiceRemoved;
					}
					else
					{
						// The payment with the latest PaidDate for this sub-service is used, and
						// ties keep the later one in source order.
						var lastPayment = biller.Payments
							.Where(p => p.SubServiceId == sub.Id)
							.OrderBy(p => p.PaidDate)
							.LastOrDefault();

						if (lastPayment != null)
						{
							// The line break puts the last-paid text on a second line; none is
							// added before the removed text.
							value += "\r\n";
							value += string.Format(Strings.SubServiceLastPaidFormat, lastPayment.AmountPaidIncludingFees.ToCurrencyUsd(), lastPayment.PaidDate.ToMonthDateOrdinalString());
						}
					}
				}

				if (sub.Type == SubServiceType.Balance)
				{
					// For a balance, the nickname goes on its own line above either the balance
					// name or the removed text.
					if (!string.IsNullOrWhiteSpace(sub.BalanceNickname))
					{
						value += sub.BalanceNickname;
						value += "\r\n";
					}

					if (sub.Removed != null)
					{
						value += Strings.SubServiceRemoved;
					}
					else
					{
						value += sub.BalanceName;
					}
				}

				return value;
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether [operation pending].
		/// </summary>
		/// <value><c>true</c> if [operation pending]; otherwise, <c>false</c>.</value>
		public bool OperationPending
		{
			get { return operationPending; }
			set { operationPending = value; }
		}

		#endregion

		#region View Model

		/// <summary>
		///     Disposes the instance.
		/// </summary>
		protected override void OnDisposed()
		{
			sub.PropertyChanged -= OnSubServicePropertyChanged;

			base.OnDisposed();
		}

		private void OnSubServicePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any change on the sub-service refreshes all bindings, since Title, Details and
			// IsHidden all come from it.
			OnPropertyChanged("");
		}

		#endregion
	}
}
