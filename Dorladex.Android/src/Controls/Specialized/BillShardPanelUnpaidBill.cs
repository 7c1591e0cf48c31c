/*
 * A panel that puts a bill's amounts, dates and notice texts onto an MBBillShardPanelUnpaidBill
 * view and keeps a data binding for each of those values. A caller usually calls an UpdateXBinding
 * helper with a source object and path. That helper either builds a new Binding through the
 * matching XBinding property or changes the one it already holds. The XBinding setter points the
 * binding at this panel under the property's name and calls UpdateTarget, and the plain property
 * setter writes the value into the view and raises PropertyChanged. View events for the notice tap
 * and for planned amount and date changes are hooked in the constructor and unhooked in
 * OnDisposed, which also disposes all twelve bindings.
 */
using System;
using System.Collections.Generic;
using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
	internal class BillShardPanelUnpaidBill : DynamicTableViewPanel
	{
		/// <summary>
		/// Each binding field holds the one Binding this panel owns for that property. It is
		/// replaced only through its XBinding property, which disposes the old instance first, so
		/// no other object should dispose it.
		/// </summary>
		private Binding amountDueBinding;
		private Binding plannedAmountBinding;
		private Binding minimumPaymentAmountBinding;
		private Binding minimumDueBinding;
		private Binding dueDateBinding;
		private Binding paydayDatesBinding;
		private Binding minimumPaymentDateBinding;
		private Binding hardMaximumPaymentDateBinding;
		private Binding softMaximumPaymentDateBinding;
		private Binding plannedDateBinding;
		private Binding amountNoticeTextBinding;
		private Binding amountNoticeCommandTextBinding;
		
		/// <summary>
		/// Runs when the view reports a tap on the amount notice. It is a plain field with no
		/// binding, it is never passed to the view, and the panel does not dispose it.
		/// </summary>
		private ICommand amountNoticeCommand;
		
		/// <summary>
		/// The view is built from the cell's own view and handed to the base panel before any
		/// handler exists. InitializeTheme then wires the view's events, so every handler
		/// OnDisposed removes was added here.
		/// </summary>
		public BillShardPanelUnpaidBill (DynamicTableViewCell cell)
			: base(new MBBillShardPanelUnpaidBill (cell.View))
		{
			InitializeTheme ();
		}

		/// <summary>
		/// Hides the base View so callers get the typed view. The cast assumes base.View is still
		/// the MBBillShardPanelUnpaidBill created in the constructor.
		/// </summary>
		public new MBBillShardPanelUnpaidBill View { get { return (MBBillShardPanelUnpaidBill)base.View; } }
		
		#region AmountNoticeText property

		/// <summary>
		/// Stores nothing itself and reads and writes straight through to the view. The setter
		/// compares against the view's current text, so writing the same string again raises no
		/// PropertyChanged.
		/// </summary>
		public String AmountNoticeText
		{
			get { return View.AmountNoticeText; }
			set
			{
				if (value != View.AmountNoticeText)
				{ 
					View.AmountNoticeText = value;
					OnPropertyChanged("AmountNoticeText");
				}
			}
		}
		
		/// <summary>
		/// Every XBinding property below follows this pattern: dispose the old binding, attach the
		/// new one to this panel under a fixed property name, refresh it, then announce the change.
		/// </summary>
		public Binding AmountNoticeTextBinding
		{
			get { return amountNoticeTextBinding; }
			
			set
			{
				// Assigning the instance already held does nothing at all: no dispose, no refresh
				// and no event. UpdateXBinding depends on this when it changes an existing binding
				// in place.
				if (value != amountNoticeTextBinding)
				{
					// The old binding is disposed before the field is overwritten, because after
					// that line nothing in this class still refers to it.
					if (amountNoticeTextBinding != null)
						amountNoticeTextBinding.Dispose();
					
					amountNoticeTextBinding = value;
					
					if (amountNoticeTextBinding != null)
					{
						// Target and TargetPath must be set before UpdateTarget, so the refresh
						// knows which object and which property name to write to. The name string
						// must match the property above exactly.
						amountNoticeTextBinding.Target = this;
						amountNoticeTextBinding.TargetPath = "AmountNoticeText";
						amountNoticeTextBinding.UpdateTarget();
					}

					// Raised for a null assignment too, so clearing a binding, as OnDisposed does,
					// is also announced.
					OnPropertyChanged("AmountNoticeTextBinding");
				}
			}
		}

		#endregion
		
		#region AmountNoticeCommand property
		
		/// <summary>
		/// Unlike the other properties, the command lives only in this panel and not in the view.
		/// The view only raises AmountNoticeCommandTapped, and OnAmountNoticeCommandTapped looks up
		/// this field when that happens.
		/// </summary>
		public ICommand AmountNoticeCommand
		{
			get { return amountNoticeCommand; }

			set
			{
				if (value != amountNoticeCommand)
				{
					amountNoticeCommand = value;
					
					OnPropertyChanged("AmountNoticeCommand");
				}
			}
		}

		#endregion
		
		#region AmountNoticeCommandText property

		/// <summary>
		/// Works like AmountNoticeText, but for the label of the notice's command. Writing an
		/// unchanged string is ignored.
		/// </summary>
		public String AmountNoticeCommandText
		{
			get { return View.AmountNoticeCommandText; }
			set
			{
				if (value != View.AmountNoticeCommandText)
				{ 
					View.AmountNoticeCommandText = value;
					OnPropertyChanged("AmountNoticeCommandText");
				}
			}
		}
		
		/// <summary>
		/// Same attach and dispose pattern as AmountNoticeTextBinding, with the target path
		/// "AmountNoticeCommandText".
		/// </summary>
		public Binding AmountNoticeCommandTextBinding
		{
			get { return amountNoticeCommandTextBinding; }
			
			set
			{
				if (value != amountNoticeCommandTextBinding)
				{
					if (amountNoticeCommandTextBinding != null)
						amountNoticeCommandTextBinding.Dispose();
					
					amountNoticeCommandTextBinding = value;
					
					if (amountNoticeCommandTextBinding != null)
					{
						amountNoticeCommandTextBinding.Target = this;
						amountNoticeCommandTextBinding.TargetPath = "AmountNoticeCommandText";
						amountNoticeCommandTextBinding.UpdateTarget();
					}

					OnPropertyChanged("AmountNoticeCommandTextBinding");
				}
			}
		}
		
		#endregion

		#region AmountDue property

		/// <summary>
		/// Nullable decimal comparison is lifted: null against null counts as equal, so nothing is
		/// raised, but null against 0m counts as a change. Decimal equality ignores scale, so
		/// writing 10.00m over 10m raises nothing and leaves the view's old value in place.
		/// </summary>
		public decimal? AmountDue
		{
			get { return View.AmountDue; }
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
		/// The refresh in this setter sends the bound value through the AmountDue setter above, so
		/// a value unchanged from the view's current one causes no PropertyChanged for AmountDue.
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

		#endregion
		
		#region PlannedAmount property

		/// <summary>
		/// PropertyChanged for PlannedAmount can come from this setter or from
		/// OnPlannedAmountValueChanged when the view changes its own value. Listeners cannot tell
		/// the two apart.
		/// </summary>
		public decimal? PlannedAmount
		{
			get { return View.PlannedAmount; }
			set
			{
				if (value != View.PlannedAmount)
				{ 
					View.PlannedAmount = value;
					OnPropertyChanged("PlannedAmount");
				}
			}
		}
		
		public Binding PlannedAmountBinding
		{
			get { return plannedAmountBinding; }
			
			set
			{
				if (value != plannedAmountBinding)
				{
					if (plannedAmountBinding != null)
						plannedAmountBinding.Dispose();
					
					plannedAmountBinding = value;
					
					if (plannedAmountBinding != null)
					{
						plannedAmountBinding.Target = this;
						plannedAmountBinding.TargetPath = "PlannedAmount";
						plannedAmountBinding.UpdateTarget();
					}

					OnPropertyChanged("PlannedAmountBinding");
				}
			}
		}

		#endregion
		
		#region MinimumPaymentAmount property

		/// <summary>
		/// Plain forwarding property. Null and zero are different values here, so switching between
		/// them updates the view.
		/// </summary>
		public decimal? MinimumPaymentAmount
		{
			get { return View.MinimumPaymentAmount; }
			set
			{
				if (value != View.MinimumPaymentAmount)
				{ 
					View.MinimumPaymentAmount = value;
					OnPropertyChanged("MinimumPaymentAmount");
				}
			}
		}
		
		public Binding MinimumPaymentAmountBinding
		{
			get { return minimumPaymentAmountBinding; }
			
			set
			{
				if (value != minimumPaymentAmountBinding)
				{
					if (minimumPaymentAmountBinding != null)
						minimumPaymentAmountBinding.Dispose();
					
					minimumPaymentAmountBinding = value;
					
					if (minimumPaymentAmountBinding != null)
					{
						minimumPaymentAmountBinding.Target = this;
						minimumPaymentAmountBinding.TargetPath = "MinimumPaymentAmount";
						minimumPaymentAmountBinding.UpdateTarget();
					}

					OnPropertyChanged("MinimumPaymentAmountBinding");
				}
			}
		}

		#endregion
		
		#region MinimumDue property

		/// <summary>
		/// Same forwarding and change check as MinimumPaymentAmount, against the view's MinimumDue.
		/// </summary>
		public decimal? MinimumDue
		{
			get { return View.MinimumDue; }
			set
			{
				if (value != View.MinimumDue)
				{ 
					View.MinimumDue = value;
					OnPropertyChanged("MinimumDue");
				}
			}
		}
		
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

		#endregion
		
		#region DueDate property

		/// <summary>
		/// DateTime equality compares only ticks and ignores Kind. A UTC and a local value with the
		/// same ticks therefore count as equal, and the view keeps its old one.
		/// </summary>
		public DateTime? DueDate
		{
			get { return View.DueDate; }
			set
			{
				if (value != View.DueDate)
				{ 
					View.DueDate = value;
					OnPropertyChanged("DueDate");
				}
			}
		}
		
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

		#endregion
		
		#region PaydayDates property

		/// <summary>
		/// The change check compares references, not contents. A new collection holding the same
		/// dates is passed to the view and raises PropertyChanged, but changing the collection
		/// already held raises nothing.
		/// </summary>
		public IEnumerable<DateTime> PaydayDates
		{
			get { return View.PaydayDates; }
			set
			{
				if (value != View.PaydayDates)
				{ 
					View.PaydayDates = value;
					OnPropertyChanged("PaydayDates");
				}
			}
		}
		
		public Binding PaydayDatesBinding
		{
			get { return paydayDatesBinding; }
			
			set
			{
				if (value != paydayDatesBinding)
				{
					if (paydayDatesBinding != null)
						paydayDatesBinding.Dispose();
					
					paydayDatesBinding = value;
					
					if (paydayDatesBinding != null)
					{
						paydayDatesBinding.Target = this;
						paydayDatesBinding.TargetPath = "PaydayDates";
						paydayDatesBinding.UpdateTarget();
					}

					OnPropertyChanged("PaydayDatesBinding");
				}
			}
		}

		#endregion
		
		#region MinimumPaymentDate property

		/// <summary>
		/// Forwarding date property, with the same nullable comparison as DueDate.
		/// </summary>
		public DateTime? MinimumPaymentDate
		{
			get { return View.MinimumPaymentDate; }
			set
			{
				if (value != View.MinimumPaymentDate)
				{ 
					View.MinimumPaymentDate = value;
					OnPropertyChanged("MinimumPaymentDate");
				}
			}
		}
		
		public Binding MinimumPaymentDateBinding
		{
			get { return minimumPaymentDateBinding; }
			
			set
			{
				if (value != minimumPaymentDateBinding)
				{
					if (minimumPaymentDateBinding != null)
						minimumPaymentDateBinding.Dispose();
					
					minimumPaymentDateBinding = value;
					
					if (minimumPaymentDateBinding != null)
					{
						minimumPaymentDateBinding.Target = this;
						minimumPaymentDateBinding.TargetPath = "MinimumPaymentDate";
						minimumPaymentDateBinding.UpdateTarget();
					}

					OnPropertyChanged("MinimumPaymentDateBinding");
				}
			}
		}

		#endregion
		
		#region HardMaximumPaymentDate property

		/// <summary>
		/// HardMaximumPaymentDate and SoftMaximumPaymentDate below are separate view values.
		/// Neither setter checks one against the other or against any other date.
		/// </summary>
		public DateTime? HardMaximumPaymentDate
		{
			get { return View.HardMaximumPaymentDate; }
			set
			{
				if (value != View.HardMaximumPaymentDate)
				{ 
					View.HardMaximumPaymentDate = value;
					OnPropertyChanged("HardMaximumPaymentDate");
				}
			}
		}
		
		public Binding HardMaximumPaymentDateBinding
		{
			get { return hardMaximumPaymentDateBinding; }
			
			set
			{
				if (value != hardMaximumPaymentDateBinding)
				{
					if (hardMaximumPaymentDateBinding != null)
						hardMaximumPaymentDateBinding.Dispose();
					
					hardMaximumPaymentDateBinding = value;
					
					if (hardMaximumPaymentDateBinding != null)
					{
						hardMaximumPaymentDateBinding.Target = this;
						hardMaximumPaymentDateBinding.TargetPath = "HardMaximumPaymentDate";
						hardMaximumPaymentDateBinding.UpdateTarget();
					}

					OnPropertyChanged("HardMaximumPaymentDateBinding");
				}
			}
		}

		#endregion
		
		#region SoftMaximumPaymentDate property

		public DateTime? SoftMaximumPaymentDate
		{
			get { return View.SoftMaximumPaymentDate; }
			set
			{
				if (value != View.SoftMaximumPaymentDate)
				{ 
					View.SoftMaximumPaymentDate = value;
					OnPropertyChanged("SoftMaximumPaymentDate");
				}
			}
		}
		
		public Binding SoftMaximumPaymentDateBinding
		{
			get { return softMaximumPaymentDateBinding; }
			
			set
			{
				if (value != softMaximumPaymentDateBinding)
				{
					if (softMaximumPaymentDateBinding != null)
						softMaximumPaymentDateBinding.Dispose();
					
					softMaximumPaymentDateBinding = value;
					
					if (softMaximumPaymentDateBinding != null)
					{
						softMaximumPaymentDateBinding.Target = this;
						softMaximumPaymentDateBinding.TargetPath = "SoftMaximumPaymentDate";
						softMaximumPaymentDateBinding.UpdateTarget();
					}

					OnPropertyChanged("SoftMaximumPaymentDateBinding");
				}
			}
		}

		#endregion
		
		#region PlannedDate property

		/// <summary>
		/// Like PlannedAmount, this can also be announced from OnPlannedDateValueChanged without
		/// passing through this setter.
		/// </summary>
		public DateTime? PlannedDate
		{
			get { return View.PlannedDate; }
			set
			{
				if (value != View.PlannedDate)
				{ 
					View.PlannedDate = value;
					OnPropertyChanged("PlannedDate");
				}
			}
		}
		
		public Binding PlannedDateBinding
		{
			get { return plannedDateBinding; }
			
			set
			{
				if (value != plannedDateBinding)
				{
					if (plannedDateBinding != null)
						plannedDateBinding.Dispose();
					
					plannedDateBinding = value;
					
					if (plannedDateBinding != null)
					{
						plannedDateBinding.Target = this;
						plannedDateBinding.TargetPath = "PlannedDate";
						plannedDateBinding.UpdateTarget();
					}

					OnPropertyChanged("PlannedDateBinding");
				}
			}
		}

		#endregion


		#region Public Helpers

		/// <summary>
		/// Shorthand for the overload below with no converter. When a binding already exists, this
		/// clears any converter that was set on it earlier.
		/// </summary>
		public void UpdateAmountDueBinding(Object source, String sourcePath)
		{
			UpdateAmountDueBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Creates the binding through the AmountDueBinding property only the first time, so the
		/// setter attaches and refreshes it. Later calls change the binding already held and
		/// refresh it directly. No AmountDueBinding PropertyChanged is raised then, because the
		/// instance stays the same.
		/// </summary>
		public void UpdateAmountDueBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (amountDueBinding == null)
			{
				AmountDueBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				// The converter is always overwritten, even with null, so each call fully restates
				// converter, source and path. These are changed in place before the explicit
				// UpdateTarget, so the refresh reads the new source.
				amountDueBinding.Converter = converter;
				amountDueBinding.Source = source;
				amountDueBinding.SourcePath = sourcePath;
				amountDueBinding.UpdateTarget();
			}
		}
		
		public void UpdatePlannedAmountBinding(Object source, String sourcePath)
		{
			UpdatePlannedAmountBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Same create-or-update flow as UpdateAmountDueBinding, for the planned amount.
		/// </summary>
		public void UpdatePlannedAmountBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (plannedAmountBinding == null)
			{
				PlannedAmountBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				plannedAmountBinding.Converter = converter;
				plannedAmountBinding.Source = source;
				plannedAmountBinding.SourcePath = sourcePath;
				plannedAmountBinding.UpdateTarget();
			}
		}
		
		public void UpdateMinimumPaymentAmountBinding(Object source, String sourcePath)
		{
			UpdateMinimumPaymentAmountBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Same create-or-update flow, for the minimum payment amount.
		/// </summary>
		public void UpdateMinimumPaymentAmountBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (minimumPaymentAmountBinding == null)
			{
				MinimumPaymentAmountBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				minimumPaymentAmountBinding.Converter = converter;
				minimumPaymentAmountBinding.Source = source;
				minimumPaymentAmountBinding.SourcePath = sourcePath;
				minimumPaymentAmountBinding.UpdateTarget();
			}
		}
		
		public void UpdateMinimumDueBinding(Object source, String sourcePath)
		{
			UpdateMinimumDueBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Same create-or-update flow, for MinimumDue.
		/// </summary>
		public void UpdateMinimumDueBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (minimumDueBinding == null)
			{
				MinimumDueBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				minimumDueBinding.Converter = converter;
				minimumDueBinding.Source = source;
				minimumDueBinding.SourcePath = sourcePath;
				minimumDueBinding.UpdateTarget();
			}
		}
		
		public void UpdateDueDateBinding(Object source, String sourcePath)
		{
			UpdateDueDateBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Same create-or-update flow, for DueDate.
		/// </summary>
		public void UpdateDueDateBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (dueDateBinding == null)
			{
				DueDateBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				dueDateBinding.Converter = converter;
				dueDateBinding.Source = source;
				dueDateBinding.SourcePath = sourcePath;
				dueDateBinding.UpdateTarget();
			}
		}
		
		public void UpdatePaydayDatesBinding(Object source, String sourcePath)
		{
			UpdatePaydayDatesBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Same create-or-update flow. What the source path yields must be usable as
		/// IEnumerable&lt;DateTime&gt; for PaydayDates, unless the converter turns it into one.
		/// </summary>
		public void UpdatePaydayDatesBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (paydayDatesBinding == null)
			{
				PaydayDatesBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				paydayDatesBinding.Converter = converter;
				paydayDatesBinding.Source = source;
				paydayDatesBinding.SourcePath = sourcePath;
				paydayDatesBinding.UpdateTarget();
			}
		}
		
		public void UpdateMinimumPaymentDateBinding(Object source, String sourcePath)
		{
			UpdateMinimumPaymentDateBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Same create-or-update flow, for MinimumPaymentDate.
		/// </summary>
		public void UpdateMinimumPaymentDateBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (minimumPaymentDateBinding == null)
			{
				MinimumPaymentDateBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				minimumPaymentDateBinding.Converter = converter;
				minimumPaymentDateBinding.Source = source;
				minimumPaymentDateBinding.SourcePath = sourcePath;
				minimumPaymentDateBinding.UpdateTarget();
			}
		}
		
		public void UpdateHardMaximumPaymentDateBinding(Object source, String sourcePath)
		{
			UpdateHardMaximumPaymentDateBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Same create-or-update flow, for HardMaximumPaymentDate.
		/// </summary>
		public void UpdateHardMaximumPaymentDateBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (hardMaximumPaymentDateBinding == null)
			{
				HardMaximumPaymentDateBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				hardMaximumPaymentDateBinding.Converter = converter;
				hardMaximumPaymentDateBinding.Source = source;
				hardMaximumPaymentDateBinding.SourcePath = sourcePath;
				hardMaximumPaymentDateBinding.UpdateTarget();
			}
		}
		
		public void UpdateSoftMaximumPaymentDateBinding(Object source, String sourcePath)
		{
			UpdateSoftMaximumPaymentDateBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Same create-or-update flow, for SoftMaximumPaymentDate.
		/// </summary>
		public void UpdateSoftMaximumPaymentDateBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (softMaximumPaymentDateBinding == null)
			{
				SoftMaximumPaymentDateBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				softMaximumPaymentDateBinding.Converter = converter;
				softMaximumPaymentDateBinding.Source = source;
				softMaximumPaymentDateBinding.SourcePath = sourcePath;
				softMaximumPaymentDateBinding.UpdateTarget();
			}
		}
		
		public void UpdatePlannedDateBinding(Object source, String sourcePath)
		{
			UpdatePlannedDateBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Same create-or-update flow, for PlannedDate.
		/// </summary>
		public void UpdatePlannedDateBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (plannedDateBinding == null)
			{
				PlannedDateBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				plannedDateBinding.Converter = converter;
				plannedDateBinding.Source = source;
				plannedDateBinding.SourcePath = sourcePath;
				plannedDateBinding.UpdateTarget();
			}
		}
		
		public void UpdateAmountNoticeTextBinding(Object source, String sourcePath)
		{
			UpdateAmountNoticeTextBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Same create-or-update flow, for the notice text.
		/// </summary>
		public void UpdateAmountNoticeTextBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (amountNoticeTextBinding == null)
			{
				AmountNoticeTextBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				amountNoticeTextBinding.Converter = converter;
				amountNoticeTextBinding.Source = source;
				amountNoticeTextBinding.SourcePath = sourcePath;
				amountNoticeTextBinding.UpdateTarget();
			}
		}
		
		public void UpdateAmountNoticeCommandTextBinding(Object source, String sourcePath)
		{
			UpdateAmountNoticeCommandTextBinding(source, sourcePath, null);
		}
		
		/// <summary>
		/// Same create-or-update flow, for the notice command's label.
		/// </summary>
		public void UpdateAmountNoticeCommandTextBinding(Object source, String sourcePath, IValueConverter converter)
		{
			if (amountNoticeCommandTextBinding == null)
			{
				AmountNoticeCommandTextBinding = new Binding
							{
								Converter = converter,
								Source = source,
								SourcePath = sourcePath
							};
			}
			else
			{
				amountNoticeCommandTextBinding.Converter = converter;
				amountNoticeCommandTextBinding.Source = source;
				amountNoticeCommandTextBinding.SourcePath = sourcePath;
				amountNoticeCommandTextBinding.UpdateTarget();
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Each binding is cleared through its property rather than its field, so the setter
		/// disposes it and raises a PropertyChanged for it. Clearing one that is already null does
		/// nothing.
		/// </summary>
		protected override void OnDisposed ()
		{
			AmountDueBinding = null;
			AmountNoticeTextBinding = null;
			AmountNoticeCommandTextBinding = null;
			PlannedAmountBinding = null;
			PlannedDateBinding = null;
			DueDateBinding = null;
			PaydayDatesBinding = null;
			MinimumPaymentAmountBinding = null;
			MinimumPaymentDateBinding = null;
			HardMaximumPaymentDateBinding = null;
			SoftMaximumPaymentDateBinding = null;
			MinimumDueBinding = null;
			
			// These remove exactly the three handlers InitializeTheme added. After this the view
			// can no longer run the command or raise PropertyChanged on this panel.
			View.AmountNoticeCommandTapped -= OnAmountNoticeCommandTapped;
			View.PlannedAmountChanged -= OnPlannedAmountValueChanged;
			View.PlannedDateChanged -= OnPlannedDateValueChanged;
			
			// Called last, after the bindings are disposed and the handlers removed.
			base.OnDisposed ();
		}
		
		#endregion
		
		#region Helper Methods

		/// <summary>
		/// Reads the field once, so the null check and the call use the same command. A tap when no
		/// command is set is ignored, and the command always receives a null parameter.
		/// </summary>
		private void OnAmountNoticeCommandTapped(Object sender, EventArgs e)
		{
			var command = amountNoticeCommand;
			
			if (command != null)
				command.Execute(null);
		}

		/// <summary>
		/// The view already holds the new planned amount. Only the notice is raised here, since
		/// setting PlannedAmount would find the values equal and stay silent.
		/// </summary>
		private void OnPlannedAmountValueChanged (object sender, EventArgs e)
		{
			OnPropertyChanged ("PlannedAmount");
		}

		/// <summary>
		/// Same as OnPlannedAmountValueChanged, for the planned date.
		/// </summary>
		private void OnPlannedDateValueChanged (object sender, EventArgs e)
		{
			OnPropertyChanged ("PlannedDate");
		}

		#endregion

		/// <summary>
		/// Despite its name, this only subscribes to three view events. It runs once from the
		/// constructor, and OnDisposed mirrors it, so any handler added here must also be removed
		/// there.
		/// </summary>
		private void InitializeTheme()
		{
			View.AmountNoticeCommandTapped += OnAmountNoticeCommandTapped;
			View.PlannedAmountChanged += OnPlannedAmountValueChanged;
			View.PlannedDateChanged += OnPlannedDateValueChanged;
		}
	}
}
