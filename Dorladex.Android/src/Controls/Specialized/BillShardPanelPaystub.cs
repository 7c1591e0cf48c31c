/*
 * Adapts a paystub view for a dynamic table cell, exposing its notice, amount text, date and date
 * text as change-notifying properties that data bindings can drive, and turning the view's two tap
 * events into command runs. Displayed values live only in the wrapped view; the panel keeps just
 * the binding and command references. Each Binding setter points a binding at this panel's
 * same-named property and pushes the source value at once, and the Update*Binding helpers either
 * create such a binding or retarget the existing one. The constructor subscribes to the view's
 * taps, and OnDisposed releases the bindings and unsubscribes.
 */
using System;

namespace Dorladex.Controls.Specialized
{
	class BillShardPanelPaystub : DynamicTableViewPanel
	{
		/// <summary>
		/// Bindings owned by the panel; each is disposed when replaced or when the panel is
		/// disposed.
		/// </summary>
		Dorladex.Data.Binding amountTextBinding;
		Dorladex.Data.Binding dateBinding;
		Dorladex.Data.Binding dateTextBinding;
		Dorladex.Data.Binding noticeBinding;
		/// <summary>
		/// Run when the view reports the matching tap; left null, the tap does nothing.
		/// </summary>
		Dorladex.ICommand commandUpdateAmount;
		Dorladex.ICommand commandUpdateDate;

		/// <summary>
		/// The view is built from the cell's view before the base constructor runs, so the tap
		/// handlers can be attached to it right after.
		/// </summary>
		public BillShardPanelPaystub (DynamicTableViewCell cell)
			: base (new MBBillShardPanelPaystub (cell.View))
		{
			InitializeTheme ();
		}

		public new MBBillShardPanelPaystub View
		{
			get { return ((MBBillShardPanelPaystub)(base.View)); }
		}

		public Dorladex.ICommand UpdateAmountCommand
		{
			get
			{
				return (commandUpdateAmount);
			}

			set
			{
				// Compares references, so reassigning the same command raises no notification.
				if (commandUpdateAmount != value)
				{
					commandUpdateAmount = value;
					OnPropertyChanged ("UpdateAmountCommand");
				}
			}
		}

		public Dorladex.ICommand UpdateDateCommand
		{
			get
			{
				return (commandUpdateDate);
			}

			set
			{
				if (commandUpdateDate != value)
				{
					commandUpdateDate = value;
					OnPropertyChanged ("UpdateDateCommand");
				}
			}
		}

		public string Notice
		{
			get
			{
				return (View.Notice);
			}

			set
			{
				// String equality: reassigning identical text leaves the view alone and raises
				// nothing, while null and empty count as different.
				if (value != View.Notice)
				{
					View.Notice = value;
					OnPropertyChanged ("Notice");
				}
			}
		}

		public Dorladex.Data.Binding NoticeBinding
		{
			get
			{
				return (noticeBinding);
			}

			set
			{
				if (noticeBinding != value)
				{
					// The outgoing binding is disposed first, so assigning null just releases it
					// without wiring a new one, which OnDisposed relies on.
					if (noticeBinding != null)
					{
						noticeBinding.Dispose ();
					}

					noticeBinding = value;

					if (noticeBinding != null)
					{
						// Target and TargetPath must be set before UpdateTarget so the pushed
						// value lands in Notice; the path string has to match the property name
						// exactly.
						noticeBinding.Target = this;
						noticeBinding.TargetPath = "Notice";
						noticeBinding.UpdateTarget ();
					}

					OnPropertyChanged ("NoticeBinding");
				}
			}
		}

		public string AmountText
		{
			get
			{
				return (View.AmountText);
			}

			set
			{
				if (value != View.AmountText)
				{
					View.AmountText = value;
					OnPropertyChanged ("AmountText");
				}
			}
		}

		public Dorladex.Data.Binding AmountTextBinding
		{
			get
			{
				return (amountTextBinding);
			}

			set
			{
				if (amountTextBinding != value)
				{
					if (amountTextBinding != null)
					{
						amountTextBinding.Dispose ();
					}

					amountTextBinding = value;

					if (amountTextBinding != null)
					{
						amountTextBinding.Target = this;
						amountTextBinding.TargetPath = "AmountText";
						amountTextBinding.UpdateTarget ();
					}

					OnPropertyChanged ("AmountTextBinding");
				}
			}
		}

		public DateTime Date
		{
			get
			{
				return (View.Date);
			}

			set
			{
				// DateTime equality compares ticks only, so a value that differs just in Kind
				// counts as unchanged.
				if (value != View.Date)
				{
					View.Date = value;
					OnPropertyChanged ("Date");
				}
			}
		}

		public Dorladex.Data.Binding DateBinding
		{
			get
			{
				return (dateBinding);
			}

			set
			{
				if (dateBinding != value)
				{
					if (dateBinding != null)
					{
						dateBinding.Dispose ();
					}

					dateBinding = value;

					if (dateBinding != null)
					{
						dateBinding.Target = this;
						dateBinding.TargetPath = "Date";
						dateBinding.UpdateTarget ();
					}

					OnPropertyChanged ("DateBinding");
				}
			}
		}

		public string DateText
		{
			get
			{
				return (View.DateText);
			}

			set
			{
				if (value != View.DateText)
				{
					View.DateText = value;
					OnPropertyChanged ("DateText");
				}
			}
		}

		public Dorladex.Data.Binding DateTextBinding
		{
			get
			{
				return (dateTextBinding);
			}

			set
			{
				if (dateTextBinding != value)
				{
					if (dateTextBinding != null)
					{
						dateTextBinding.Dispose ();
					}

					dateTextBinding = value;

					if (dateTextBinding != null)
					{
						dateTextBinding.Target = this;
						dateTextBinding.TargetPath = "DateText";
						dateTextBinding.UpdateTarget ();
					}

					OnPropertyChanged ("DateTextBinding");
				}
			}
		}

		public void UpdateAmountTextBinding (object source, string sourcePath)
		{
			UpdateAmountTextBinding (source, sourcePath, null);
		}

		/// <summary>
		/// On first use the binding is created through the property setter, which wires the target
		/// and pushes the value; later calls reuse the instance, where the setter would see the
		/// same reference and do nothing, so UpdateTarget is called directly. Example: a second
		/// call with a new source updates AmountText but raises no AmountTextBinding notification.
		/// </summary>
		public void UpdateAmountTextBinding (object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (amountTextBinding == null)
			{
				AmountTextBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				// The converter is overwritten too, so the two-argument overload clears any
				// converter passed earlier.
				amountTextBinding.Converter = converter;
				amountTextBinding.Source = source;
				amountTextBinding.SourcePath = sourcePath;
				amountTextBinding.UpdateTarget ();
			}
		}

		public void UpdateDateTextBinding (object source, string sourcePath)
		{
			UpdateDateTextBinding (source, sourcePath, null);
		}

		public void UpdateDateTextBinding (object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (dateTextBinding == null)
			{
				DateTextBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				dateTextBinding.Converter = converter;
				dateTextBinding.Source = source;
				dateTextBinding.SourcePath = sourcePath;
				dateTextBinding.UpdateTarget ();
			}
		}

		public void UpdateDateBinding (object source, string sourcePath)
		{
			UpdateDateBinding (source, sourcePath, null);
		}

		public void UpdateDateBinding (object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (dateBinding == null)
			{
				DateBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				dateBinding.Converter = converter;
				dateBinding.Source = source;
				dateBinding.SourcePath = sourcePath;
				dateBinding.UpdateTarget ();
			}
		}

		public void UpdateNoticeBinding (object source, string sourcePath)
		{
			UpdateNoticeBinding (source, sourcePath, null);
		}

		public void UpdateNoticeBinding (object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (noticeBinding == null)
			{
				NoticeBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				noticeBinding.Converter = converter;
				noticeBinding.Source = source;
				noticeBinding.SourcePath = sourcePath;
				noticeBinding.UpdateTarget ();
			}
		}

		/// <summary>
		/// Nulling each binding property disposes it through its setter and raises its
		/// notification; the tap handlers from InitializeTheme are then removed, and base cleanup
		/// runs last.
		/// </summary>
		protected override void OnDisposed ()
		{
			AmountTextBinding = null;
			DateBinding = null;
			DateTextBinding = null;
			NoticeBinding = null;

			View.UpdateAmountCommandTapped -= OnUpdateAmountCommandTapped;
			View.UpdateDateCommandTapped -= OnUpdateDateCommandTapped;

			base.OnDisposed ();
		}

		void OnUpdateAmountCommandTapped (object sender, EventArgs e)
		{
			// The field is read once so the null check and Execute use the same command; no
			// parameter is passed.
			var command = commandUpdateAmount;

			if (command != null)
			{
				command.Execute (null);
			}
		}

		void OnUpdateDateCommandTapped (object sender, EventArgs e)
		{
			var command = commandUpdateDate;

			if (command != null)
			{
				command.Execute (null);
			}
		}

		/// <summary>
		/// Called only from the constructor; both handlers added here are removed in OnDisposed.
		/// </summary>
		void InitializeTheme ()
		{
			View.UpdateAmountCommandTapped += OnUpdateAmountCommandTapped;
			View.UpdateDateCommandTapped += OnUpdateDateCommandTapped;
		}
	}
}
