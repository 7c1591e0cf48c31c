using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Billers
{
	/// <summary>
	/// Updates the login details of a service the user already has, named by the "ServiceID"
	/// parameter. It is the add screen's service form on an existing biller: submitting sends the
	/// new details with UpdateService and follows the sync the same way.
	/// </summary>
	public class UpdateBillerViewModel : AddBillerViewModel
	{
		public ICommand UpdateServiceCommand
		{
			get { return AddServiceCommand; }
		}

		public string UpdateServiceCommandText
		{
			get { return Strings.UpdateServiceTitle; }
		}

		public override string Title
		{
			get { return Strings.UpdateServiceTitle; }
		}

		public override string BillerTitle
		{
			get { return string.Format(Strings.UpdateServiceServicesLoginDetailsTitle, BillerName); }
		}

		/// <summary>
		/// Tells the user what the biller needs: details that were refused, or details still
		/// missing.
		/// </summary>
		public override string Description
		{
			get
			{
				if (Biller != null && Biller.SyncStatus == SyncStatus.MissingProofs)
				{
					return Strings.UpdateBillerProofsMissingDescription;
				}
				if (Biller != null && Biller.SyncStatus == SyncStatus.InvalidProofs)
				{
					return Strings.UpdateServiceProofsInvalidDescription;
				}
				return Strings.UpdateServiceLinkingDescription;
			}
		}

		protected override string PendingTitle
		{
			get { return Strings.UpdateServiceOperationPendingTitle; }
		}

		protected override string PendingText
		{
			get { return Strings.UpdateServiceOperationPending; }
		}

		protected override string CompletedTitle
		{
			get { return Strings.UpdateServiceCompleted; }
		}

		protected override string CompletedText
		{
			get { return Strings.UpdateServiceCompletedSummary; }
		}

		/// <summary>
		/// An account sync returns to the accounts; any other update returns to where it started.
		/// </summary>
		protected override void Complete()
		{
			if (HasParameter("AccountSync"))
			{
				Navigator.BackToAccountsOrEntryPoint();
				return;
			}

			InvokeCallback();
			Navigator.Back();
		}
	}
}
