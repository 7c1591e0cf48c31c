/*
 * Runs a step-by-step support questionnaire. It first loads accounts, billers, help topics,
 * paydays, receipts and biller issues, then fetches the support tree and appends item view models
 * one at a time, starting from the tree's first item. Each new item is pre-filled from the
 * selections carried by earlier items and from the navigation parameters. When an item's
 * IsCompleted becomes true, its selection is recorded in the shared selected fields and the item
 * named by NextId is appended; when it becomes false, every later item is removed and the
 * selections are rolled back. Completing a final item submits all answers as a support case.
 */
namespace Dorladex.ViewModels.Support
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using Dorladex.Models;

	public class SupportTreeViewModel : ViewModel
    {
		/// <summary>
		/// Id given to the extra BillerIssue step that is inserted after choosing a biller that has
		/// an open issue.
		/// </summary>
		private const string BillerIssueId = "issue";

		private ICommand commandCancel;
		private ObservableCollection<SupportTreeItemViewModel> items;
		private Account selectedAccount;
		private Balance selectedBalance;
		private Biller selectedBiller;
		private Bill selectedBill;
		private Payday selectedPayday;
		private BillReceipt selectedReceipt;
		/// <summary>
		/// Blocks Submit and Cancel while a case submission is in flight; the submit callback
		/// resets it on both success and error.
		/// </summary>
		private bool submitting;
		/// <summary>
		/// Read once at initialization, before the parameters are cleared, so it is still available
		/// when the support case is sent.
		/// </summary>
		private string helpTopicId;
		
		public SupportTreeViewModel() : base()
		{
			this.commandCancel = new Command(this.Cancel);
		}

		public ICommand CancelCommand
		{
			get { return this.commandCancel; }
		}

        public ObservableCollection<SupportTreeItemViewModel> Items
        {
            get { return items; }
        }

        public bool IsReady
        {
            // True only after PopulateSupportTree has created the collection and added at least
            // the first item.
            get { return items != null && items.Count > 0; }
        }

        protected override void OnInitialized()
		{
            this.helpTopicId = this.GetParameter("TopicID");
            this.Analytics.OnSupportTreeViewed
            (
                this.GetParameter("AccountID"), 
                this.GetParameter("BillID"), 
                this.GetParameter("BillerID"), 
                this.GetParameter("PaydayID"), 
                this.GetParameter("ReceiptID")
            );

            // All six data sets are loaded before the tree is built because pre-filling looks up
            // accounts, billers, paydays and receipts, and biller selection checks open issues.
            // Load errors are handed to PopulateSupportTree rather than stopping it.
            this.GetLoader()
			.With(Client.LoadAccounts)
			.With(Client.LoadBillers)
			.With(Client.LoadHelpTopics)
			.With(Client.LoadPaydays)
			.With(Client.LoadReceipts)
			.With(Client.LoadBillerIssues)
			.Load(PopulateSupportTree);
		}

		/// <summary>
		/// The errors come from the loader. Only network-type errors stop the tree from being
		/// built; other load failures are ignored here.
		/// </summary>
		private void PopulateSupportTree(ServiceError[] errors)
        {
            this.IsBusy = false;

            Client.GetSupportTree
            (
                (error) =>
                {
					this.IsBusy = false;

					// The view model may have been disposed while the request was pending; in that
					// case no dialog is shown and items are not touched.
					if (this.IsDisposed)
					{
						return;
					}

					if (error != null)
					{
            			MessageBox.ShowError(error, Navigator.Back);
					}
					else
					{
						var networkError = errors.FirstOrDefault(e => e.Code == "ClientNetworkUnavailable" || e.Code == "NetworkError");
						if (networkError != null)
						{
							MessageBox.ShowError(networkError, Navigator.Back);
						}
						else
						{
							this.items = new ObservableCollection<SupportTreeItemViewModel>();
							// AddItem can recurse through CompleteItem, so parameters that
							// complete steps may advance through several steps during this one
							// call.
							this.AddItem(Client.SupportTree.GetFirstItem());

							// Parameters are cleared only after the whole recursive AddItem chain
							// has finished using them for pre-filling.
							this.ClearParameters();
							this.OnPropertyChanged("");	//	First item visibility has already been set, so we need to notify that it has been updated
						}
					}
                }
            );
		}

		protected override void OnDisposed()
		{
			if (this.items != null)
			{
				foreach (var item in this.items)
				{
					item.Dispose();
				}
				this.items = null;
			}
			base.OnDisposed();
		}

		/// <summary>
		/// The order matters. Carried-forward selections are copied first, then Initialize runs,
		/// then parameters may override the selections and set IsCompleted. The handler is attached
		/// only after pre-filling, so IsCompleted changes made during pre-filling do not reach
		/// OnItemPropertyChanged; the explicit check at the end advances instead.
		/// </summary>
		private void AddItem(SupportTreeItem item)
        {
            var model = new SupportTreeItemViewModel(item);

            this.PopulateItemWithSelected(model);

            model.Initialize(this);

            this.PopulateItemWithParameters(model, model.Type);

            model.PropertyChanged += OnItemPropertyChanged;
            this.items.Add(model);

            if (model.IsCompleted)
            {
                this.CompleteItem(model);
            }
        }

        /// <summary>
        /// Stores the item's chosen value in the matching shared field so that items added later
        /// inherit it, then moves on.
        /// </summary>
        private void CompleteItem(SupportTreeItemViewModel model)
		{
            switch (model.Type)
			{
				case SupportTreeItemType.Account:
                    this.selectedAccount = model.SelectedAccount;
					break;
                case SupportTreeItemType.Balance:
                    this.selectedBalance = model.SelectedBalance;
                    break;
				case SupportTreeItemType.Bill:
                    this.selectedBill = model.SelectedBill;
					break;
				case SupportTreeItemType.Payday:
                    this.selectedPayday = model.SelectedPayday;
					break;
				case SupportTreeItemType.BillerSelection:
                    this.selectedBiller = model.SelectedBiller;
					break;
				case SupportTreeItemType.Receipt:
                    this.selectedReceipt = model.SelectedReceipt;
					break;
            }

            // If the chosen biller's RecordId has an open issue, a BillerIssue step with the same
            // NextId is added before the model's own next step is looked up.
            if (model.Type == SupportTreeItemType.BillerSelection)
            {
				if (this.Client.BillerIssues.GetOpenByRecordId(this.selectedBiller.RecordId) != null)
				{
                    var issue = new SupportTreeItem { Id = BillerIssueId, Type = SupportTreeItemType.BillerIssue, NextId = model.NextId };
                    this.AddItem(issue);
				}
			}

            // A final item submits instead of advancing. If NextId matches no tree item, the chain
            // simply stops without submitting.
            if (model.IsFinal)
			{
				this.Submit();			
			}
			else
			{
                var nextItem = this.Client.SupportTree.GetById(model.NextId);
				if (nextItem != null)
				{
					this.AddItem(nextItem);
				}
			}
		}

        /// <summary>
        /// Runs when an item becomes incomplete. Later items are removed from the end backwards,
        /// with their handlers detached, so they no longer drive the tree. For example, with four
        /// items and the second rewound, indices 3 and 2 are removed and the selections are taken
        /// from index 0. When the first item is rewound, all selections are cleared instead. The
        /// rewound item is then reset to those selections, with its choice cleared.
        /// </summary>
        private void RewindItem(SupportTreeItemViewModel model)
		{
            var modelIndex = this.items.IndexOf(model);

            for (int i = this.items.Count - 1; i > modelIndex; i--)
			{
				var modelToRemove = this.items[i];
                modelToRemove.PropertyChanged -= OnItemPropertyChanged;
				this.items.RemoveAt(i);
			}

			if (modelIndex > 0)
			{
				var previousModel = this.items[modelIndex - 1];
                this.selectedAccount = previousModel.SelectedAccount;
                this.selectedBalance = previousModel.SelectedBalance;
				this.selectedBill = previousModel.SelectedBill;
				this.selectedBiller = previousModel.SelectedBiller;
				this.selectedPayday = previousModel.SelectedPayday;
                this.selectedReceipt = previousModel.SelectedReceipt;
			}
			else
			{
                this.selectedAccount = null;
                this.selectedBalance = null;
				this.selectedBill = null;
				this.selectedBiller = null;
				this.selectedPayday = null;
                this.selectedReceipt = null;
			}
            
            model.SelectedAccount = this.selectedAccount;
			model.SelectedBalance = this.selectedBalance;
			model.SelectedBill = this.selectedBill;
			model.SelectedBiller = this.selectedBiller;
			model.SelectedChoice = null;
			model.SelectedPayday = this.selectedPayday;
			model.SelectedReceipt = this.selectedReceipt;
		}

        private void PopulateItemWithSelected(SupportTreeItemViewModel model)
        {
            model.SelectedAccount = this.selectedAccount;
            model.SelectedBalance = this.selectedBalance;
            model.SelectedBill = this.selectedBill;
            model.SelectedBiller = this.selectedBiller;
            model.SelectedPayday = this.selectedPayday;
            model.SelectedReceipt = this.selectedReceipt;
        }

		/// <summary>
		/// Pre-selects values from the navigation IDs and returns whether the item is now
		/// completed. The bill is looked up through the item's selected biller, so a BillID only
		/// applies once a biller is already selected.
		/// </summary>
		private bool PopulateItemWithParameters(SupportTreeItemViewModel model, SupportTreeItemType type)
		{
			switch (type)
			{
				case SupportTreeItemType.Account:
					model.SelectedAccount = this.Client.Accounts.GetById(this.GetParameter("AccountID"));
					model.IsCompleted = model.SelectedAccount != null;
					break;
				case SupportTreeItemType.Bill:
					model.SelectedBill = model.SelectedBiller?.GetBillById(this.GetParameter("BillID"));
					model.IsCompleted = model.SelectedBill != null;
					break;
				case SupportTreeItemType.BillerSelection:
					model.SelectedBiller = this.Client.Billers.GetById(this.GetParameter("BillerID"));
					model.IsCompleted = model.SelectedBiller != null;
					break;
				case SupportTreeItemType.Payday:
					model.SelectedPayday = this.Client.Paydays.GetById(this.GetParameter("PaydayID"));
					model.IsCompleted = model.SelectedPayday != null;
					break;
                case SupportTreeItemType.Receipt:
                    model.SelectedReceipt = this.Client.Receipts.GetById(this.GetParameter("ReceiptID"));
                    model.IsCompleted = model.SelectedReceipt != null;
                    break;
				case SupportTreeItemType.Selection:
					this.PopulatePickerItemWithParameters(model);
					break;
				default:
					model.IsCompleted = false;
					break;
			}

			return model.IsCompleted;
		}

		/// <summary>
		/// Applies only to the start item and chooses the branch whose picker steps can be
		/// completed from the parameters. It probes by calling PopulateItemWithParameters on this
		/// same model, which overwrites its selections and IsCompleted; that is why the selections
		/// are cleared at the end. The queries are lazy, so every Count() call runs the lookups and
		/// probes again.
		/// </summary>
		private void PopulatePickerItemWithParameters(SupportTreeItemViewModel model)
		{
			if (model.IsStart)
			{
                var supportTree = this.Client.SupportTree;

				var stepsWithParameters = 
					model.Choices
                        .ToDictionary(c => c, c => supportTree.GetById(c.NextId))
						.Where(kvp => kvp.Value != null)
						.Where(kvp => kvp.Value.Type.IsPicker() && kvp.Value.Type != SupportTreeItemType.Selection)
						.Where(kvp => this.PopulateItemWithParameters(model, kvp.Value.Type));

				// When several choices qualify, each branch is followed one step further. A branch
				// is kept if its next step is a Selection or also completes from the parameters,
				// and this repeats until at most one branch remains.
				if (stepsWithParameters.Count() > 1)
				{
					//	Remove the selections leading to non-completing pickers
					while (stepsWithParameters.Count() > 1)
					{
						stepsWithParameters =
                            stepsWithParameters
                                .ToDictionary(kvp => kvp.Key, kvp => supportTree.GetById(kvp.Value.NextId))
                                .Where(kvp => kvp.Value != null)
							    .Where(kvp => kvp.Value.Type == SupportTreeItemType.Selection || this.PopulateItemWithParameters(model, kvp.Value.Type));
					}
				}

				// The remaining choice becomes the item's selection and the item is marked
				// completed.
				if (stepsWithParameters.Count() > 0)
				{
					var step = stepsWithParameters.FirstOrDefault();
					model.IsCompleted = true;
					model.SelectedChoice = step.Key;
				}

                // Clears the selections left behind by the probes above.
                model.SelectedAccount = null;
                model.SelectedBill = null;
				model.SelectedBiller = null;
				model.SelectedPayday = null;
                model.SelectedReceipt = null;
            }
		}

        private void Cancel()
        {
            if (this.submitting)
            {
                return;
            }

            // Confirmation is asked only when the user is past the first step and the last step is
            // not a help step whose help has been viewed. Analytics receives the number of steps
            // after the first.
            if (this.items != null && this.items.Count > 1)
			{
				var item = this.items.Last();
				if (item.Type != SupportTreeItemType.Help || !item.HelpViewed)
				{
                    MessageBox.ShowConfirmation
                    (
                        Resources.Strings.SupportProblemCancelTitle,
                        Resources.Strings.SupportProblemCancelDescription,
                        Resources.Strings.CommandYes,
                        Resources.Strings.CommandCancel,
                        (result) =>
                        {
                            if (result)
                            {
                                this.Analytics.OnSupportTreeCancelled(this.items.Count - 1);
                                Navigator.Back();
                            }
                        }
                    );
					return;
				}
			}
            Navigator.Back();
        }

        private void Submit()
        {
            if (this.submitting)
            {
                return;
            }
            this.submitting = true;

			string message = null;
            var answers = new List<SupportTreeItemAnswer>();
			// The message is taken from the final item. Items whose ToAnswer returns null
			// contribute no answer.
			foreach (var model in this.items)
			{
				if (model.IsFinal)
				{
					message = model.SupportMessage;
				}
                var answer = model.ToAnswer();
				if (answer != null)
				{
					answers.Add(answer);
				}
			}

            this.IsBusy = true;
			Client.AddSupportCase
            (
                Client.SupportTree.Id, 
				message,
                answers.ToArray(), 
                this.helpTopicId,
                (supportCase, error) =>
                {
					this.IsBusy = false;
					this.submitting = false;

					if (this.IsDisposed)
					{
						return;
					}

					if (error != null)
					{
            			// Dismissing the error marks the last item incomplete, which triggers
            			// RewindItem so the user can answer again and resubmit.
            			MessageBox.ShowError(error, () => this.items.Last().IsCompleted = false);
					}
					else
					{
                        this.Analytics.OnSupportTreeSubmitted();

                        if (supportCase != null)
                        {
                            Navigator.ViewSupportCase(supportCase, true);
                        }
                        else
                        {
                            // A successful call that returns no case goes back to help or the
                            // entry point instead of opening a case.
                            Navigator.BackToHelpOrEntryPoint();
                        }
					}
                }
            );
        }
		
		/// <summary>
		/// Only IsCompleted changes move the tree forward or back; all other property changes are
		/// ignored.
		/// </summary>
		private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "IsCompleted":
					var model = (SupportTreeItemViewModel)sender;
					if (model.IsCompleted)
					{
						this.CompleteItem(model);
					}
					else
					{
						this.RewindItem(model);
					}
					break;
			}
		}
    }
}
