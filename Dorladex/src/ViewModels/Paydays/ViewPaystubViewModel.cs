using System;
using System.Windows.Input;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Paydays
{
	/// <summary>
	///   Represents a view model for viewing details for a specific paystub.
	/// </summary>
	public class ViewPaystubViewModel : FollowUpCapableViewModel
	{
		readonly ICommand updateAmountCommand;
		readonly ICommand updateDateCommand;
		readonly ICommand skipCommand;
		readonly ICommand unskipCommand;

		/// <summary>
		/// Set once the payday has loaded; the view also needs paystub and isReady before IsReady
		/// turns true.
		/// </summary>
		Payday payday;
		Paystub paystub;
		bool isReady;
		/// <summary>
		/// markedAsRead stops a second server call after the first attempt; markAsReadScheduled
		/// stops a second timer while one is pending.
		/// </summary>
		bool markedAsRead, markAsReadScheduled;

		public ViewPaystubViewModel()
		{
			updateAmountCommand = new Command(UpdateAmount);
			updateDateCommand = new Command(UpdateDate);
			skipCommand = new Command(Skip);
			unskipCommand = new Command(Unskip);
		}

		/// <summary>
		///   Gets the command for updating the amount.
		/// </summary>
		/// 
		/// <value>
		///   An <see cref="ICommand" />.
		/// </value>
		public ICommand UpdateAmountCommand
		{
			get { return updateAmountCommand; }
		}

		/// <summary>
		///   Gets the command for updating the date.
		/// </summary>
		/// 
		/// <value>
		///   An <see cref="ICommand" />.
		/// </value>
		public ICommand UpdateDateCommand
		{
			get { return updateDateCommand; }
		}

		/// <summary>
		///   Gets the command for skipping.
		/// </summary>
		/// 
		/// <value>
		///   An <see cref="ICommand" />.
		/// </value>
		public ICommand SkipCommand
		{
			get { return skipCommand; }
		}

		/// <summary>
		///   Gets the command for unskipping.
		/// </summary>
		/// 
		/// <value>
		///   An <see cref="ICommand" />.
		/// </value>
		public ICommand UnskipCommand
		{
			get { return unskipCommand; }
		}

		/// <summary>
		///   Gets a value whether all the properties are set and the view can be shown.
		/// </summary>
		/// 
		/// <value>
		///   <b>true</b> if if ready; otherwise, <b>false</b>.
		/// </value>
		public Boolean IsReady
		{
			// All three must hold, so the view stays hidden until the paystub is found and the
			// half-second delay after refresh has passed.
			get { return payday != null && paystub != null && isReady; }
		}

		/// <summary>
		///   Gets a value whether the paystub has been paid.
		/// </summary>
		/// 
		/// <value>
		///   <b>true</b> if the paystub has been paid; otherwise, <b>false</b>.
		/// </value>
		public Boolean IsPaid
		{
			// A skipped paystub never counts as paid, even when its status is Paid.
			get { return paystub != null && paystub.Status == PaystubStatus.Paid && !paystub.Skipped; }
		}

		/// <summary>
		///   Gets a value whether the paystub has been skipped.
		/// </summary>
		/// 
		/// <value>
		///   <b>true</b> if the paystub has been skipped; otherwise, <b>false</b>.
		/// </value>
		public Boolean IsSkipped
		{
			get { return paystub != null && paystub.Skipped; }
		}

		/// <summary>
		///   Gets a user-facing name for the payday.
		/// </summary>
		/// 
		/// <value>
		///   The display name as a <see cref="String" />.
		/// </value>
		public String PaydayDisplayName
		{
			get { return payday == null ? null : payday.DisplayName; }
		}

		/// <summary>
		///   Gets the pay schedule for the payday.
		/// </summary>
		public String PaydayDetails
		{
			get
			{
				if(payday != null)
				{
					switch(payday.Frequency)
					{
						case PaydayFrequency.Biweekly:
							return String.Format(Strings.PaydayDetailsBiweekly, payday.DayOfWeek.ToDayOfWeek());

						case PaydayFrequency.Monthly:
							// Unknown means no named day applies, so the numeric DayOfMonth1 is
							// shown as an ordinal; this assumes DayOfMonth1 has a value in that
							// case.
							return payday.DayOfMonth == PaydayDayOfMonth.Unknown ?
								String.Format(Strings.PaydayDetailsMonthly, payday.DayOfMonth1.Value.ToOrdinal()) :
								String.Format(Strings.PaydayDetailsMonthly, payday.DayOfMonth.GetDescription());

						case PaydayFrequency.Semimonthly:
							// Both DayOfMonth1 and DayOfMonth2 must have values for a semimonthly
							// payday, or Value throws.
							return String.Format(Strings.PaydayDetailsSemimonthly, payday.DayOfMonth1.Value.ToOrdinal(), payday.DayOfMonth2.Value.ToOrdinal());

						case PaydayFrequency.Weekly:
							return String.Format(Strings.PaydayDetailsWeekly, payday.DayOfWeek.ToDayOfWeek());

						case PaydayFrequency.OneTime:
							return Strings.PaydayDetailsOneTime;
					}
				}

				// Also reached for a frequency with no case above.
				return null;
			}
		}

		/// <summary>
		///   Gets the paystub amount.
		/// </summary>
		/// 
		/// <value>
		///   The paystub amount as a <see cref="String" />.
		/// </value>
		public String Amount
		{
			get { return paystub != null && paystub.Amount.HasValue ? paystub.Amount.Value.ToCurrencyUsd() : null; }
		}

		/// <summary>
		///   Gets a formatted form of the amount.
		/// </summary>
		/// 
		/// <value>
		///   A <see cref="string" />.
		/// </value>
		public string AmountText
		{
			get
			{
				if(paystub != null)
				{
					if(paystub.Amount.HasValue)
					{
						var amount = paystub.Amount.Value;
						return String.Format(Strings.PaystubAmountFormat, amount.ToCurrencyUsd());
					}

					// A paystub without an amount still gets a line, so the view shows text
					// instead of a blank.
					return String.Format(Strings.PaystubAmountFormat, "(not specified)");
				}

				return null;
			}
		}

		/// <summary>
		///   Gets the paystub date.
		/// </summary>
		/// 
		/// <value>
		///   The paystub date as a <see cref="DateTime" />.
		/// </value>
		public DateTime? Date
		{
			get { return paystub == null ? (DateTime?)null : paystub.Date; }
		}

		/// <summary>
		///   Gets a formatted form of the paystub date.
		/// </summary>
		/// 
		/// <value>
		///   The paystub date as a <see cref="string" />.
		/// </value>
		public string DateText
		{
			get
			{
				if(paystub != null)
				{
					var date = paystub.Date;

					// Paid paystubs use the paid subtitle; every other status uses the plain date
					// format.
					if(paystub.Status == PaystubStatus.Paid)
					{
						return String.Format(Strings.PaystubPaidSubtitle, date.ToMonthDateOrdinalString());
					}

					return String.Format(Strings.PaystubDateFormat, date.ToMonthDateOrdinalString());
				}

				return null;
			}
		}

		/// <summary>
		///   Gets the skipped date.
		/// </summary>
		/// 
		/// <value>
		///   The skipped date.
		/// </value>
		public DateTime? SkippedDate
		{
			get { return paystub == null ? (DateTime?)null : paystub.SkippedDate; }
		}

		/// <summary>
		///   Gets the skipped date text.
		/// </summary>
		/// 
		/// <value>
		///   The skipped date text.
		/// </value>
		public String SkippedDateText
		{
			get
			{
				return paystub != null && paystub.SkippedDate.HasValue ? String.Format(Strings.PaystubSkippedFormat, paystub.SkippedDate.Value.ToMonthDateOrdinalString()) : null;
			}
		}

		/// <summary>
		///   Executed when the view model is initialized.
		/// </summary>
		protected override void OnInitialized()
		{
			var paydayID = GetParameter("PaydayID");

			IsBusy = true;
			// The payday is loaded before the paystub can be looked up, because the paystub comes
			// from the payday.
			Client.LoadPayday(paydayID, payday =>
			{
				IsBusy = false;
				// The callback can arrive after the view has gone; IsBusy is cleared first so the
				// flag is reset either way.
				if(IsDisposed)
				{
					return;
				}

				if(payday == null)
				{
 					// An unknown payday ID leaves nothing to show, so the view goes back.
 					Close();
					return;
				}

				this.payday = payday;
				RefreshPayday();
			});

			base.OnInitialized();
		}

		/// <summary>
		///   Executed when the view model is disposed.
		/// </summary>
		protected override void OnDisposed()
		{
			// The handler is removed so the paystub no longer calls into this disposed view model.
			if(paystub != null)
			{
				paystub.PropertyChanged -= OnPaystubPropertyChanged;
				paystub = null;
			}

			payday = null;

			base.OnDisposed();
		}

		/// <summary>
		///   Refreshes the payday upon load.
		/// </summary>
		void RefreshPayday()
		{
			// The presence of a "Refresh" parameter alone sets force, whatever its value.
			var force = HasParameter("Refresh");
			RefreshPayday(force);
		}

		/// <summary>
		///   Refreshes the payday.
		/// </summary>
		void RefreshPayday(Boolean force)
		{
			IsBusy = true;
			// Uses the payday loaded in OnInitialized, so this must run only after payday is set.
			Client.RefreshPayday(payday.Id, error =>
			{
				IsBusy = false;
				if(IsDisposed)
				{
					return;
				}

				if(error != null)
				{
					MessageBox.ShowError(error, Close);
					return;
				}

				// The paystub is looked up after the refresh so it reflects the server's current
				// data.
				paystub = payday.GetPaystubById(GetParameter("PaystubID"));
				if(paystub == null)
				{
					Close();
					return;
				}

				// Subscribing here pairs with the unsubscribe in OnDisposed; the empty name in
				// OnPropertyChanged refreshes every binding.
				paystub.PropertyChanged += OnPaystubPropertyChanged;
				OnPropertyChanged("");

				// Marked as read before the ready delay starts; MarkAsRead waits one second on its
				// own.
				MarkAsRead();
				Defer(TimeSpan.FromMilliseconds(500), () =>
				{
					if(IsDisposed)
					{
						return;
					}

					isReady = true;
					OnPropertyChanged("IsReady");
				});
			});
		}

		/// <summary>
		///   Closes the view.
		/// </summary>
		void Close()
		{
			Navigator.Back();
		}

		/// <summary>
		///   Updates the amount.
		/// </summary>
		void UpdateAmount()
		{
			Navigator.UpdatePaystubAmount(payday, paystub);
		}

		/// <summary>
		///   Updates the date.
		/// </summary>
		void UpdateDate()
		{
			Navigator.UpdatePaystubDate(payday, paystub);
		}

		/// <summary>
		///   Skips the paystub.
		/// </summary>
		void Skip()
		{
			IsBusy = true;
			// IsBusy is raised before the deferred work so the UI shows it at once; it stays set
			// if the view is disposed first.
			Defer(() =>
			{
				if(IsDisposed)
				{
					return;
				}

				Client.SkipPaystub(payday, paystub, error =>
				{
					if(IsDisposed)
					{
						return;
					}

					IsBusy = false;

					if(error != null)
					{
						LogWarning("Unable to mark paystub as skipped. PaystubID={0}", paystub.Id);
					}

					// The view closes whether or not the skip succeeded; a failure is only logged.
					Close();
				});
			});
		}

		/// <summary>
		///   Unskips the paystub.
		/// </summary>
		void Unskip()
		{
			// DeferActionStart marks an operation as pending; IsOperationPending is cleared below
			// once the call returns.
			DeferActionStart(null, () =>
			{
				if(IsDisposed)
				{
					return;
				}

				Client.UnskipPaystub(payday, paystub, error =>
				{
					if(IsDisposed)
					{
						return;
					}

					if(error != null)
					{
						LogWarning("Unable to mark paystub as skipped. PaystubID={0}", paystub.Id);
					}

					Defer(() =>
					{
						// Deferred so bindings refresh and the pending flag clears after the
						// unskip callback returns.
						OnPropertyChanged("");
						IsOperationPending = false;
					});
				});
			});
		}

		/// <summary>
		///   Marks the paystub as read.
		/// </summary>
		void MarkAsRead()
		{
			if(markedAsRead || markAsReadScheduled)
			{
				return;
			}

			markAsReadScheduled = true;
			// After one second the paystub is marked read only if the view is still open and in
			// the foreground; otherwise the schedule flag clears and a later call can try again.
			Defer(TimeSpan.FromSeconds(1), () =>
			{
				markAsReadScheduled = false;
				if(IsDisposed)
				{
					return;
				}

				if(IsInBackground)
				{
					return;
				}

				// Set before the call, so a failed request is not retried by this instance.
				markedAsRead = true;
				Client.MarkPaystubAsRead(payday, paystub, error =>
				{
					if (IsDisposed)
					{
						return;
					}

					if(error != null)
					{
						LogWarning("Unable to mark paystub as read. PaystubID={0}", paystub.Id);
					}
				});
			});
		}

		/// <summary>
		///   Called when the paystub property has changed.
		/// </summary>
		void OnPaystubPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Assume any property has changed
			OnPropertyChanged("");
		}
	}
}
